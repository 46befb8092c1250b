/*
 * Fetches the platform advertising identifier through Unity's asynchronous request and passes the
 * id, the tracking flag and the error text to the caller's callback. A non-empty stored id is
 * returned at once; otherwise Unity is asked, and the return value reports whether the request
 * could start.
 */
using System;
using UnityEngine;

namespace Engine.Guid {

    public class AdvertisingIdentifierProvider : IAdvertisingIdentifierProvider {

        readonly ILog _log;
        string _advertisingId;
        bool _trackingEnabled;

        public AdvertisingIdentifierProvider(ILog log) {
            _log = log;
        }

        /// <summary>
        /// Асинхронно получает идентификатор
        /// </summary>
        public bool getGuidAsync(Action<string, bool, string> callback) {

            // Если обработка уже завершена и параметры получены, то сразу вызываем функцию с результатом в виде параметров
            if (!string.IsNullOrEmpty(_advertisingId)) {
                execCallback(callback, _advertisingId, _trackingEnabled, "");
                // True here means the callback has already been invoked synchronously.
                return true;
            }

            // Запрос идентификатора
            bool res = Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error) => {
                execCallback(callback, advertisingId, trackingEnabled, error);
            });

            // Невозможно получить идентификатор, ошибка
            if (!res) {
                _log.logError("can't to get idfa");
            }

            // When the request cannot start, false is returned and logged.
            return res;
        }

        /// <summary>
        /// A null callback is allowed and ignored.
        /// </summary>
        private static void execCallback(Action<string, bool, string> callback, string advertisingId, bool trackingEnabled, string error) {
            if (callback != null) {
                callback(advertisingId, trackingEnabled, error);
            }
        }
    }

}
