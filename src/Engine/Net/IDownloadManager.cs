/*
 * Declares a download by URL with success and error callbacks, defaulting to text and one attempt.
 */
using System;

namespace Engine.Net {

    public interface IDownloadManager {
        void load(Action<object> onComplete, Action<string> onError, string url, string type = "text", int requestAttempts = 1);
    }
}
