/*
 * An internal contract: init receives a Zenject DiContainer, and call answers a URLRequest through
 * a handler given the result and the request.
 */
using System;
using Engine.Net;

using Zenject;

namespace Server
{
    interface ILocalServer {
        void init(DiContainer container);

        void call(URLRequest request, Action<object, URLRequest> completeHandler);
    }
}
