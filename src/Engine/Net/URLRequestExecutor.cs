/*
 * Holds the network pieces beneath HTTPService. URLLoader runs a request through
 * IURLRequestExecutor up to request.requestAttempts times, stopping at the first success and
 * reporting only the last error. URLRequestExecutor builds a Unity WWW from the request, either as
 * a GET with optional headers or as a form POST in which FileData values become binary parts. It
 * waits for the WWW and returns its property named by request.type. RequestCounter numbers
 * requests per URL, and Reachability reads Unity's network reachability state.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Engine.Net {

    /// <summary>
    /// getData returns the same array the constructor was given, so later changes to that array
    /// show up in the upload.
    /// </summary>
    public class FileData {
        public readonly string name;
        readonly byte[] data;

        public byte[] getData() {
            return data;
        }

        public FileData(string name, byte[] data) {
            this.name = name;
            this.data = data;
        }
    }


    /// <summary>
    /// Reflects only the device's network state; no server is contacted.
    /// </summary>
    public class Reachability : IReachability {
        public bool isOnline() { return Application.internetReachability != NetworkReachability.NotReachable; }
        public bool isWifi() { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
        public bool isCellular() { return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork; }
    }

    /// <summary>
    /// Счетчик сообщений.
    /// </summary>
    public class RequestCounter {

        private Dictionary<string, int> _counter = new Dictionary<string, int>();

        /// <summary>
        /// Получает текущее значение счетчика по url
        /// </summary>
        public int getRequestCount(string url) {
            // The first call for a URL returns 0 and later calls return 1, 2 and so on; the seed
            // of -1 makes the first result 0.
            int count;
            if (!_counter.TryGetValue(url, out count)) {
                count = -1;
            }
            _counter[url] = count + 1;

            return count + 1;
        }
    }


    /// <summary>
    /// Обработчик запроса, использует IURLRequestExecutor для выполения запроса
    /// и обрабатывает возможные ошибки, повтороные запросы и т.д.
    /// </summary>
    public class URLLoader : IURLLoader {
        private IURLRequestExecutor _requestExecutor;
        private ICoroutineHost _coroutineHost;

        public URLLoader(IURLRequestExecutor requestExecutor, ICoroutineHost coroutineHost) {
            _requestExecutor = requestExecutor;
            _coroutineHost = coroutineHost;
        }

        /// <summary>
        /// Запускает обработку запроса (с несколькими попытками)
        /// </summary>
        public void sendRequest(URLRequest request, Action<object> onComplete, Action<string> onError) {
            _coroutineHost.StartCoroutine(sendRequestImp(request, onComplete, onError));
        }

        /// <summary>
        /// Запускает обработку запроса (с несколькими попытками)
        /// </summary>
        private IEnumerator sendRequestImp(URLRequest request, Action<object> onComplete, Action<string> onError) {
            // Marks the request so HTTPService.sendNextRequest does not start it a second time.
            request.inProgress = true;
            // делаем количество определенных попыток запроса на сервер
            string err = "";
            // With requestAttempts 3, the executor is called up to three times; if attempts 1 and
            // 2 fail and attempt 3 succeeds, only onComplete runs. A value of 0 skips the loop and
            // reports an empty error.
            for (int iRequestAttempts = 0; iRequestAttempts < request.requestAttempts; iRequestAttempts++) {
                object res = null;
                bool success = false;
                bool finished = false;
                // запрос
                _requestExecutor.excuteRequest(request, result => {
                    res = result;
                    success = true;
                    finished = true;
                }, error => {
                    err = error;
                    finished = true;
                });

                // Yields one frame at a time until the executor calls back; the attempts follow
                // one another with no delay.
                while (!finished) {
                    yield return null;
                }

                // если прилетел успешный ответ, тогда сообщаем об успехе
                if (success) {
                    if (onComplete != null) {
                        onComplete(res);
                    }
                    yield break;
                }
            }

            // все попытки исчерпаны, сообщаем об ошибке
            if (onError != null) {
                // err holds the message from the last failed attempt.
                onError(err);
            }
        }
    }

    /// <summary>
    /// Выполняет запрос
    /// </summary>
    public class URLRequestExecutor : IURLRequestExecutor {

        private readonly ICoroutineHost _coroutineHost;
        readonly ILog _log;
        readonly bool _logNetworking;

        public URLRequestExecutor(bool logNetworking, ICoroutineHost coroutineHost, ILog log) {
            _coroutineHost = coroutineHost;
            _log = log;
            _logNetworking = logNetworking;
        }

        /// <summary>
        /// Выполняем реальный запрос
        /// </summary>
        public void excuteRequest(URLRequest request, Action<object> onComplete, Action<string> onError) {
            _coroutineHost.StartCoroutine(excuteRequestImp(request, onComplete, onError));
        }

        /// <summary>
        /// Выполняем реальный запрос
        /// </summary>
        private IEnumerator excuteRequestImp(URLRequest request, Action<object> onComplete, Action<string> onError) {

            if (_logNetworking) {
                // The whole request object is serialised for the log, including its data.
                string requestForLog = externalLib.Json.ToJson(request, false, false);
                _log.log("NET_REQUEST: " + requestForLog);
            }

            WWW nativeRequest;
            // запрос
            if (request.method == HttpMethod.GET) {
                // GET sends no body, and headers are added only when they are set.
                nativeRequest = request.headers == null ? new WWW(request.url) : new WWW(request.url, null, request.headers);
            } else {
                WWWForm requestForm = new WWWForm();
                if (request.data != null) {
                    foreach (KeyValuePair<string, object> keyValue in request.data) {
                        object value = keyValue.Value;
                        FileData fileData = value as FileData;
                        // A FileData value turns the form into a multipart upload.
                        if (fileData != null) {
                            // скрываем хеддер если добавляем изображение
                            request.headers = null;
                            // добавляем файл к запросу
                            requestForm.AddBinaryData(keyValue.Key, fileData.getData(), fileData.name);
                        } else {
                            // Other values are sent as their ToString text, so a null value throws
                            // here.
                            requestForm.AddField(keyValue.Key, value.ToString());
                        }
                    }
                }

                // With headers null, WWW takes its content headers from the form; otherwise the
                // raw form bytes are sent with the custom headers.
                nativeRequest = request.headers == null ? new WWW(request.url, requestForm) : new WWW(request.url, requestForm.data, request.headers);
            }

            // wait, до успеха или ошибки
            AsyncProcess async = new AsyncProcess();
            // The callback runs once Utils.waitForWWW has finished with the request, and this
            // coroutine waits for that to happen.
            yield return _coroutineHost.StartCoroutine(Utils.waitForWWW(nativeRequest, async, () => {
                // если нет ошибки
                if (string.IsNullOrEmpty(async.error)) {
                    // Дальше есть вариант ошибки получения запрошенного ресурса
                    object resObject = ReflectionHelper.getPropertyFromObject(async.result, request.type);

                    // A long body is cut to 100 characters plus "..." only when
                    // suppressResultLogging is set.
                    if(_logNetworking) {
                        string resourceText = resObject is String ? (string) resObject : "not a string";
                        if(request.suppressResultLogging && resourceText.Length > 100) {
                            resourceText = resourceText.Substring(0, 100) + "...";
                        }
                        var requestTime = Utils.unixTime() - request.timestamp;
                        _log.logFormat("NET_SUCCESS: requestId={0}, response(ms) = {1}, text={2}", request.id, requestTime, resourceText);
                    }

                    // Успешный запрос
                    if (onComplete != null) {
                        // The result may not be a string; HTTPService reports that case as
                        // resultNotString.
                        onComplete(resObject);
                    }
                }
                    // Ошибка
                else {
                    if (_logNetworking) {
                        _log.logFormat("NET_ERROR: requestId={0}, text={1}", request.id, async.error);
                    }

                    // если нет соединения(нет интернета) то возвращаем ошибку подключения
                    if (onError != null) {
                        // WWW errors, including a missing connection, arrive here as the
                        // async.error text.
                        onError(async.error);
                    }
                }
            }));
        }
    }
}
