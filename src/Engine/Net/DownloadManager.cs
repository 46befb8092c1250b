/*
 * Wraps each load in one GET request stamped with the current Unix time in seconds and hands it,
 * with both callbacks, to the URL loader.
 */
using System;

namespace Engine.Net {

    /// <summary>
    /// Загружает файлы по url (GET) через IURLLoader
    /// </summary>
    public class DownloadManager : IDownloadManager {

        private readonly IURLLoader _urlLoader;

        public DownloadManager(IURLLoader urlLoader) {
            _urlLoader = urlLoader;
        }

        /// <summary>
        /// type defaults to "text" and requestAttempts to 1; both go into the request unchanged.
        /// </summary>
        public void load(Action<object> onComplete, Action<string> onError, string url, string type = "text", int requestAttempts = 1) {
            URLRequest request = new URLRequest {
                url = url,
                method = HttpMethod.GET,
                type = type,
                requestAttempts = requestAttempts,
                timestamp = Utils.unixTime()
            };

            _urlLoader.sendRequest(request, onComplete, onError);
        }
    }
}
