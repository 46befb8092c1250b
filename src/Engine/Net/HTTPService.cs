/*
 * Normally sends requests one after another from a queue, choosing for each request between the
 * network loader and a local server. A URL that matches any whitelist entry goes to the network
 * when online mode is on, or fails at once with "connection error" when it is off; any other URL
 * goes to _localServer. Unless a request is marked preconfigured, its data first gets the session
 * number, a per-URL counter and an MD5 signature. A reply reaches the request's onComplete only if
 * it is a string of JSON with a "response" object that has no "errorCode". Every failure goes to
 * both the request's onError and the global onError.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using Zenject;

namespace Engine.Net {
    /// <summary>
    /// Итоговый класс, собираем все требуемые компоненты и обеспечиваем
    /// очередь запросов и возможность запуска запроса сразу.
    /// </summary>
    public class HTTPService : IHTTPService {
        public const int REQUEST_ATTEMPTS = 3;

        /// <summary>
        /// Filled by Zenject injection after construction, so it is null inside the constructor.
        /// </summary>
        [Inject]
        Server.ILocalServer _localServer;

        /// <summary>
        /// Sent in every configured request's data; it stays 0 until the session setter gets a
        /// value.
        /// </summary>
        private uint _sessionKey;
        private string _secretKey;
        private int _requestAttempts;
        string[] _whiteList;

        /// <summary>
        /// Defaults to false, so whitelisted requests fail as offline until setOnlineMode(true) is
        /// called.
        /// </summary>
        private bool _isOnline;
        /// <summary>
        /// Идентификатор последнего запроса для распознавания в дампе
        /// </summary>
        private int _requestId = 0;

        public string session {
            get { return _sessionKey.ToString(); }
            // uint.Parse throws on text that is not an unsigned 32-bit number, such as "-1" or an
            // empty string, and the old key is then kept.
            set { _sessionKey = uint.Parse(value); }
        }
        public Action<string> onError { get; set; }
        public Action<string> onServerResponse { get; set; }

        public void updateSignature(string signatureKey) {
            _secretKey = signatureKey;
        }

        /// <summary>
        /// Счетчики сообщений
        /// </summary>
        private RequestCounter _counter = new RequestCounter();

        /// <summary>
        /// Сюда складываем запросы
        /// </summary>
        private List<URLRequest> _queue = new List<URLRequest>();

        /// <summary>
        /// Создание сервиса с загрузчиком запросов и логом
        /// </summary>
        public HTTPService(IURLLoader urlLoader, ILog log) {
            _urlLoader = urlLoader;
            _log = log;
        }

        /// <summary>
        /// Указываем количество попыток выполнения запроса
        /// </summary>
        public void init(string key, int requestAttempts) {
            // A value of 0 or less becomes 1, so each request is tried at least once;
            // configureRequest copies the value onto each request.
            if (requestAttempts > 0) {
                _requestAttempts = requestAttempts;
            } else {
                _requestAttempts = 1;
            }
        }

        /// <summary>
        /// Обрабатывает запрос, добавляет в очередь и запускает при необходимости
        /// </summary>
        public void sendRequest(URLRequest request, bool startImmediatelly = false) {
            // URLs containing "/p/e" are left out of the log; the request is queued either way.
            if (request.url.IndexOf("/p/e") == -1) {
                UnityEngine.Debug.LogFormat("sendRequest: id={0}, url={1}", request.id, request.url);
            }
            _queue.Add(request);

            // A request starts at once only when forced or when it is the only one queued.
            // Otherwise it waits until a running request finishes and calls sendNextRequest. A
            // forced start runs alongside anything already in flight.
            if (startImmediatelly || _queue.Count == 1) {
                startRequest(request);
            }
        }

        /// <summary>
        ///  Отправляет запрос и инициализирует корректную обработку ответа
        /// </summary>
        private void startRequest(URLRequest request) {
            // The whitelist decides routing: true means the real network path.
            var isRouted = sendOnline(request.url);
            if (request.url.IndexOf("/p/e") == -1) {
                UnityEngine.Debug.LogFormat("startRequest: id={0}, url={1}, _isOnline={2}, sendOnline={3}", request.id, request.url, _isOnline, isRouted);
            }

            if (isRouted) {
                if (_isOnline) {
                    configureRequest(request);
                    _urlLoader.sendRequest(request, res => {
                            UnityEngine.Debug.LogFormat("startRequest.success: id={0}, url={1}", request.id, request.url);
                            processSuccess(res, request);
                            clearRequest(request);
                            sendNextRequest();
                        }, err => {
                            UnityEngine.Debug.LogFormat("startRequest.fail: id={0}, url={1}", request.id, request.url);
                            processError(err, request);
                            clearRequest(request);
                            sendNextRequest();
                        }
                    );
                } else {
                    UnityEngine.Debug.LogWarning("OFFLINE " + request.url);
                    // Offline whitelisted requests fail synchronously, and the queue moves on
                    // within the same call stack.
                    processError("connection error", request);
                    clearRequest(request);
                    sendNextRequest();
                }
            } else {
                configureRequest(request);
                // The local server's reply goes through the same validation as a network reply.
                _localServer.call(request, (resultObj, requestObj) => {
                    processSuccess(resultObj, requestObj);
                    clearRequest(request);
                    sendNextRequest();
                });
            }
        }

        /// <summary>
        /// Добавляет требуемые служебные поля для правильного запроса.
        /// </summary>
        private void configureRequest(URLRequest request) {
            // Preconfigured requests keep the data, headers and method the caller set, but still
            // get a fresh id and the attempt count.
            if (!request.isPreconfigured) {

                if (request.data == null) {
                    request.data = new Dictionary<string, object>();
                }

                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("mobile-device", AppConstants.PLATFORM);
                headers.Add("mobile-device-version", UnityEngine.Application.version);

                request.data["session"] = _sessionKey;
                // The counter is added before signing, so the session and the counter are both
                // covered by the signature. Each call advances that URL's counter, giving 0, 1 and
                // 2 for three requests to the same URL.
                request.data["counter"] = _counter.getRequestCount(request.url);
                request.data["md5"] = RequestSigner.getRequestSignature(request.data, _secretKey);

                request.method = HttpMethod.POST;
                request.headers = headers;
                request.timestamp = Utils.unixTime();
            }

            // Ids rise by one per configured request over the service's lifetime, and
            // URLRequestExecutor uses the same id in its log lines.
            request.id = ++_requestId;
            request.requestAttempts = _requestAttempts;
        }


        /// <summary>
        /// Обрабатывает результат выполнения запроса, отдает результат потребителям.
        /// </summary>
        private void processSuccess(object result, URLRequest request) {

            //  Данные нулевые
            if (result == null) {
                processError("resultNoData", request);
                return;
            }

            // Данные не строка
            string data = result as string;
            if (data == null) {
                processError("resultNotString", request);
                return;
            }

            // Gets every string reply before validation, including replies that later fail.
            if (onServerResponse != null) {
                onServerResponse(data);
            }

            // Json невалидируется
            JsonData json = null;
            string errorStringData = null;
            // A parse error is caught and turned into an error message that includes the full
            // reply text.
            try { json = externalLib.Json.ToObject(data); } catch (Exception exception) { errorStringData = string.Format("parseJsonException: text = \"{0}\", ex=\"{1}\"", data, exception.ToString()); }
            if (errorStringData != null) {
                processError(errorStringData, request);
                return;
            }

            // Нет тега "ответ"
            var responseObject = (IDictionary)json;
            if (!responseObject.Contains("response")) {
                processError("noResponse: ", request);
                return;
            } else {

                // Ответ содержит код ошибки
                var dicObject = (IDictionary)responseObject["response"];
                // A reply such as {"response":{"errorCode":5}} is reported as "errorCode: 5", and
                // onComplete is not called.
                if (dicObject.Contains("errorCode")) {
                    processError("errorCode: " + dicObject["errorCode"], request);
                    return;
                }
            }

            // Если коллбек определен то выполняем его
            if (request.onComplete != null) {
                // An exception thrown by the callback is logged and swallowed, so the queue still
                // advances.
                try {
                    request.onComplete(json["response"]);
                }
                catch (Exception e) {
                    _log.logErrorFormat("exception in callback: {0}, request.id={1}", "success", request.id);
                    _log.logException(e);
                }
            }
        }

        /// <summary>
        /// Обработка ошибок
        /// </summary>
        private void processError(string error, URLRequest request) {
            // The per-request handler runs first, then the global one. Each is guarded on its own,
            // so one that throws does not stop the other.
            if (request.onError != null) {
                try {
                    request.onError(error);
                }
                catch (Exception e) {
                    _log.logErrorFormat("exception in callback: {0}, request.id={1}", "fail", request.id);
                    _log.logException(e);
                }
            }
            if (onError != null) {
                try {
                    onError(error);
                }
                catch (Exception e) {
                    _log.logErrorFormat("exception in global callback: {0}, request.id={1}", "fail", request.id);
                    _log.logException(e);
                }
            }
        }

        /// <summary>
        /// Удаляет запрос из очереди
        /// </summary>
        private void clearRequest(URLRequest request) {
            _queue.Remove(request);
        }

        /// <summary>
        /// Если есть запросы то отправляем следующий
        /// </summary>
        private void sendNextRequest() {
            // Picks the first queued request not marked in progress; URLLoader sets that flag when
            // it starts a network send.
            URLRequest request = _queue.Find(x => !x.inProgress);
            if (request != null) {
                startRequest(request);
            }
        }

        private IURLLoader _urlLoader;
        private readonly ILog _log;

        public void setOnlineMode(bool value) {
            _isOnline = value;
        }

        public void setWhiteListCommands(string[] value) {
            _whiteList = value;
        }

        private bool sendOnline(string url) {
            // A plain substring match: an entry found anywhere in the URL routes it to the
            // network. _whiteList must be set before the first request.
            for (int idx = 0; idx < _whiteList.Length; idx++) {
                if (url.IndexOf(_whiteList[idx]) != -1) {
                    return true;
                }
            }
            return false;
        }
    }

   
}
