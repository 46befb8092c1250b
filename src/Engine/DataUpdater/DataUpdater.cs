/*
 * Keeps a set of configuration files in the file cache in step with the versions the server
 * announces. The constructor reads the list of tracked file names from a JSON resource. update
 * first seeds each missing tracked file from bundled defaults with version "0". It then runs a
 * coroutine that, when online, backs up every tracked file, asks the server facade for file
 * versions, stores the init values from the reply in public properties, and downloads each listed
 * file whose server version is above the cached one. Progress on the returned AsyncProcess runs
 * from 0.25 through 0.5 toward 1, and isDone is set at the end in every case.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Engine.Cache;
using Engine.Guid;
using Engine.Net;
using externalLib;
using LitJson;
using Net;
using utils;

namespace Engine.DataUpdater {
    public class DataUpdater : IDataUpdater {

        readonly IResourceManager  _resourceManager;
        readonly IFileCache        _cache;
        readonly ICoroutineHost    _coroutineHost;
        readonly IReachability     _reachability;
        readonly Net.IDownloadManager _downloadManager;
        readonly global::Net.IServerFacade _serverFacade;
        /// <summary>
        /// Cache-relative paths read from the config resource at construction; they drive seeding,
        /// backup and restore.
        /// </summary>
        string[]                        _filesToUpdate;
        /// <summary>
        /// Retry count handed to the download manager for each file download.
        /// </summary>
        const int                       REQUEST_ATTEMPTS = 3;

        /// <summary>
        /// Данные о версиях файлов
        /// </summary>
        VersionsData _vData;
        string _statUrl;
        string _deviceID = "noId"; //Защита от ошибки, мб важнее присвоить и пользоваться sandbox id как deviceId?
        string _userID = "";

        const string DEFAULT_DATA_LOCATION = "defaultConfig/";
        private readonly IHTTPService _httpService;

        public string logsUrl { get; private set; }
        public string installsUrl { get; private set; }
        public string[] testerAccounts { get; private set; }
        public string activeClientVersion { get; private set; }
        public string signatureKey { get; private set; }
        public object userReward { get; private set; }
        public bool succeeded { get; private set; }
        public string session { get; private set; }

        public void resetReward() {
            userReward = null;
        }

        /// <summary>
        /// Конструктор, передаем путь к конфигу, список файлов для обновления запихиваем в конфиг
        /// </summary>
        public DataUpdater(string configPath,
                    IResourceManager resourceManager,
                    IFileCache cache,
                    ICoroutineHost coroutineHost,
                    IReachability reachability,
                    global::Net.IServerFacade serverFacade,
                    Net.IDownloadManager downloadManager,
                    IUserGuidProvider guidProvider,
                    FlashVars flashVars,
                    IHTTPService httpService) {
            _resourceManager = resourceManager;
            _cache = cache;
            _coroutineHost = coroutineHost;
            _reachability = reachability;
            _serverFacade = serverFacade;
            _downloadManager = downloadManager;
            // The device ID and user ID are sent with the versions request in
            // CheckForNewFilesVersion.
            _deviceID = guidProvider.getGuid();
            _httpService = httpService;
            _userID = flashVars.getVar(FlashVars.USER_ID, null).ToString();
            // The config resource must hold a JSON array of strings. Each entry is a path relative
            // to both the cache and the defaultConfig/ resource folder.
            _filesToUpdate = externalLib.Json.ToObject<string[]>(_resourceManager.loadText(configPath));
        }

        /// <summary>
        /// Установка адресанта для запросов
        /// </summary>
        public void setServerUrl(string serverUrl) {
            _statUrl = serverUrl;
        }

        /// <summary>
        /// Обновление конфигов если нет кеша то заливаем конфиги с билда.
        /// </summary>
        public AsyncProcess update() {
            AsyncProcess ap = new AsyncProcess();

            // Runs synchronously before the coroutine starts, so every tracked file is in the
            // cache even if the update never gets online.
            checkForEmptyCache();

            _coroutineHost.StartCoroutine(update(ap));

            return ap;
        }

        /// <summary>
        /// Восстановление из бэкапа
        /// </summary>
        public void restoreAll() {
            // Copies from the backup folder, so it relies on backupFile having run during an
            // earlier update.
            for (int i = 0; i < _filesToUpdate.Length; i++) {
                _cache.restoreFile(_filesToUpdate[i]);
            }
        }

        IEnumerator update(AsyncProcess ap) {
            succeeded = false;
            bool isOnline = false;

            // isOnline turns true only if this callback has already run by the time the next lines
            // read it; there is no wait in between.
            OnlineChecker.checkOnline(() => isOnline = true, true);

            Debug.LogFormat("[ DATA UPDATER ] Start update configs, connection is online = {0}", isOnline);

            //Ожидание загрузки настроек посетителя:
            if (isOnline) {
                ap.progress = 0.25f;
                // Backups are taken before any download, so restoreAll can roll the tracked files
                // back to their state at the start of this run.
                yield return backupFiles(ap, 0.25f, 0.5f);

                // Pauses one frame between the backup and the versions request.
                yield return null;

                yield return _coroutineHost.StartCoroutine(CheckForNewFilesVersion(ap, 0.5f, 1f));
            }

            // Set on the offline path and after failed requests too; callers can read succeeded to
            // tell the outcomes apart.
            ap.isDone = true;
        }

        IEnumerator CheckForNewFilesVersion(AsyncProcess ap, float startProgress, float endProgress) {
            bool isOver = false;
            // The request is asynchronous; both callbacks set isOver, which ends the polling loop
            // below.
            _serverFacade.filesVersionsGet(res => {
                    isOver = true;
                    succeeded = true;
                    // processing
                    processResponse(res as JsonData);

                    //Очищаем кеш, если версия приложения не совпадает со значением, полученным с сервера в ответе на запрос в .../p/i
                    if (!VersionComparer.isCurrentVersionActual(activeClientVersion, Application.version)) {
                        // When VersionComparer reports that the server's active client version
                        // does not match the running application version, the top-level cached
                        // files are deleted. Files the server lists are then downloaded by
                        // updateFiles because they are missing, and the rest are reseeded by the
                        // next checkForEmptyCache.
                        _cache.cleanUpCacheDirectory();
                        Debug.LogFormat("[ DATA UPDATER ] CACHE CLEANED UP");
                    }

                    Debug.LogFormat("[ DATA UPDATER ] URL : {0} ", _vData.u);
                }, err => {
                    isOver = true;
                    succeeded = false;
                    Debug.LogError("[ DATA UPDATER ] onFilesConfigLoadError " + err);
            }, _deviceID, _userID);
            ap.progress = startProgress;
            while (!isOver) {
                // Moves a tenth of the remaining gap each second, e.g. 0.5, 0.55, 0.595, so
                // progress approaches endProgress without reaching it while waiting.
                ap.progress = Mathf.Lerp(ap.progress, endProgress, 0.1f);
                yield return new WaitForSeconds(1f);
            }

            // Runs after the wait even when the request failed, and then works from whatever
            // _vData holds, which may come from an earlier run.
            yield return _coroutineHost.StartCoroutine(updateFiles());
        }

        /// <summary>
        /// Обработка ответа с данными о версиях
        /// </summary>
        /// <param name="dataVO"></param>
        private void processResponse(JsonData dataVO) {
            JsonData result = dataVO;

            //read path url and files
            if (JsonDataAdapter.hasOwnProperty(result, "w")) {
                // _vData is replaced only when the reply has "w"; each element is copied into a
                // fresh JSON array.
                _vData = new VersionsData();
                _vData.w = new JsonData();
                _vData.w.SetJsonType(JsonType.Array);
                foreach (var file in (IList)result["w"])
                    _vData.w.Add(file);
            }

            if (JsonDataAdapter.hasOwnProperty(result, "u")) 
                _vData.u = result["u"].ToString();


            // init
            if (JsonDataAdapter.hasOwnProperty(result, "init")) {
                // Each init key is optional; a key that is absent leaves the property's previous
                // value.
                var initResult = result["init"];

                if (JsonDataAdapter.hasOwnProperty(initResult, "URL_FOR_LOGGING")) {
                    logsUrl = initResult["URL_FOR_LOGGING"].ToString();
                }
                if (JsonDataAdapter.hasOwnProperty(initResult, "URL_FOR_INSTALLS_DATA_RECEIVE")) {
                    installsUrl = initResult["URL_FOR_INSTALLS_DATA_RECEIVE"].ToString();
                }
                if (JsonDataAdapter.hasOwnProperty(initResult, "TESTERS")) {
                    testerAccounts = JsonDataAdapter.toStringArray(initResult["TESTERS"]);
                }
                if (JsonDataAdapter.hasOwnProperty(initResult, "SIGNATURE")) {
                    signatureKey = initResult["SIGNATURE"].ToString();
                }
                if (JsonDataAdapter.hasOwnProperty(initResult, "ACTIVE_CLIENT_VERSION")) {
                    activeClientVersion = initResult["ACTIVE_CLIENT_VERSION"].ToString();
                }
                if (JsonDataAdapter.hasOwnProperty(initResult, "USER_REWARD")) {
                    userReward = initResult["USER_REWARD"];
                }
                if (JsonDataAdapter.hasOwnProperty(initResult, "SESSION")) {
                    session = initResult["SESSION"].ToString();
                    Debug.Log("DataUpdater >> session received");
                    // The session is also handed to the HTTP service, whose setter parses it as an
                    // unsigned integer.
                    _httpService.session = session;
                }
            }
        }

        /// <summary>
        /// Обновление(перезаливка) файлов обновления клиента.
        /// </summary>
        private IEnumerator updateFiles() {
            bool finished = false;
            if (_vData != null)
            {
                Debug.Log("[ DATA UPDATER ] start update files ");

                // Each element of w needs an "e" version number and a "p" server path.
                for (int i = 0, filesCount = _vData.w.Count; i < filesCount; i++) {
                    int versionFile = JsonDataAdapter.toInt(_vData.w[i]["e"]);
                    
                    string filePath = _vData.w[i]["p"].ToString();
                    string[] pathParts = filePath.Split('/');
                    // Files are cached under their bare file name, e.g. "cfg/a/b.xml" is cached as
                    // "b.xml". Paths must have at least two segments because the parent segment is
                    // read next.
                    string cacheFile = pathParts[pathParts.Length - 1];
                    // файлы офферов храним вместе с их папкой
                    if (pathParts[pathParts.Length - 2].IndexOf("offers") != -1) {
                        // When the parent folder name contains "offers", the folder is kept:
                        // "x/offers_1/c.json" is cached as "offers_1/c.json".
                        cacheFile = pathParts[pathParts.Length - 2] + "/" + pathParts[pathParts.Length - 1];
                    }

                    bool containsFile = _cache.containsFile(cacheFile);
                    // The cached version text must parse as an int. A seeded file has "0", so any
                    // server version of 1 or more replaces it. For example, server 3 against cache
                    // 2 triggers an update, but server 2 against cache 2 does not.
                    int  cacheFileVersion = containsFile ? int.Parse(_cache.getVersion(cacheFile)) : 0;
                    bool requireFileUpdate = (versionFile > cacheFileVersion);

                    Debug.Log(string.Format("[ DATA UPDATER ] file : {0} | server_ver : {1} / exists : {2} || need to update : {3} | cache_ver : {4}", 
                        cacheFile, versionFile, containsFile ? _cache.getVersion(cacheFile) : "NO_FILE", requireFileUpdate, cacheFileVersion));   
                    
                    if (!containsFile || requireFileUpdate) {
                        bool fileLoaded = false;
                        // The version is appended as a query string, e.g. "cfg/b.xml?3", and
                        // joined to the base URL taken from u.
                        string serverFilePath = filePath + "?" + versionFile;
                        string url = Path.Combine(_vData.u, serverFilePath);

                        _downloadManager.load(res => {
                            fileLoaded = true;
                            // The result is cast to string to match type "text". The version is
                            // stored only after a successful download, so after a failed one the
                            // old version stays and the file is fetched again on the next run.
                            _cache.addFile(cacheFile, (string)res, versionFile.ToString());
                        }, err => {
                            fileLoaded = true;
                            // The error is logged and the loop moves on to the next file.
                            Debug.LogError("[ DATA UPDATER ] loading error " + err);
                        }, url, type: "text", requestAttempts: REQUEST_ATTEMPTS);

                        // Downloads run one at a time; the next file starts only after this one
                        // finishes.
                        yield return new WaitUntil(() => fileLoaded);
                    }
                }
                finished = true;
            }
            else
            {
                Debug.Log("[ DATA UPDATER ] files not updated ");
                finished = true;
            }
            Debug.Log("[ DATA UPDATER ] All files successfully updated ");
            yield return   new WaitUntil(() => finished);
        }

        private IEnumerator backupFiles(AsyncProcess ap, float startProgress, float endProgress) {
            yield return null;

            for (int i = 0; i < _filesToUpdate.Length; i++) {
                yield return new WaitForSeconds(0.2f);
                // Progress is spread evenly over the range before each backup, with a 0.2 second
                // pause per file; 4 files from 0.25 to 0.5 give 0.25, 0.3125, 0.375, 0.4375.
                ap.progress = startProgress + (endProgress - startProgress) * i / _filesToUpdate.Length;
                _cache.backupFile(_filesToUpdate[i]);
            }

            yield return null;
        }

        /// <summary>
        /// Если не обнаружен кеш то заливем с билда
        /// </summary>
        public void checkForEmptyCache() {
            for (int i = 0; i < _filesToUpdate.Length; i++) {
                string fileName = _filesToUpdate[i];

                // Only absent files are seeded, so a cached file keeps its version. A seeded file
                // gets version "0", so any positive server version replaces it.
                if (!_cache.containsFile(fileName)) {
                    // Если файл не в кеше то берем с билда.
                    var data = _resourceManager.loadText(DEFAULT_DATA_LOCATION + fileName);

                    _cache.addFile(fileName, data, "0");
                }
            }
        }

        /// <summary>
        /// Очищаем файлы кеша для последующей заливки с билда.
        /// </summary>
        public void removeXMLFromCache() {
            // Removes the top-level cached files; checkForEmptyCache reseeds them from the build
            // on the next update.
            _cache.cleanUpCacheDirectory();
        }
    }

    /// <summary>
    /// Данные о версиях, то что приходит из консоли
    /// </summary>
    public class VersionsData {

        /// <summary>
        /// Адрес для обновления файлов 
        /// </summary>
        public string u;

        /// <summary>
        /// Список файлов которые нужно обновить 
        /// </summary>
        public JsonData w; 
    }
}
