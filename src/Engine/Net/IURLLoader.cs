/*
 * Declares sending a URLRequest with a completion callback and an error callback.
 */
using System;

namespace Engine.Net {

    public interface IURLLoader {
        void sendRequest(URLRequest request, Action<object> onComplete, Action<string> onError);
    }
}
