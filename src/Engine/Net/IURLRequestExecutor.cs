/*
 * Declares executing a URLRequest, reporting an object result or an error string.
 */
using System;

namespace Engine.Net {

    public interface IURLRequestExecutor {
        void excuteRequest(URLRequest request, Action<object> onComplete, Action<string> onError);
    }
}
