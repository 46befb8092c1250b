/*
 * Uploads the files on one logger's send list. setup binds a logger, its send list, a user id and
 * the matching server call, and must run before the sendLogs coroutine. sendLogs first deletes
 * logs older than 30 days and drops list entries whose files are gone. It then stops if offline,
 * on cellular when that is not allowed, before the stored next-send time, or when the list is
 * empty. Otherwise it gzips files up to about 2 MiB, sends them in one call, and on success
 * deletes those files and their list entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Engine;
using Engine.FileSystem;
using Engine.Net;
using LogSupport.helpers;
using Engine.Time;
using LitJson;
using UnityEngine;
using utils;
using Zenject;

namespace LogSupport
{

    public class SendLogController
    {
        public enum SendLogType 
        { 
            NONE,
            FULL,
            RESOURSES
        }
        /// <summary>
        /// PlayerPrefs keys that hold the next allowed send time for each log type; they are read
        /// only in the constructor.
        /// </summary>
        private const string LOG_KEY_RESOURSES_NEXT_SEND = "LOG_KEY_RESOURSES_NEXT_SEND";
        private const string LOG_KEY_FULL_NEXT_SEND = "LOG_KEY_FULL_NEXT_SEND";

        /// <summary>
        /// Signature shared by the server's full and resources send calls, so sendLogs can call
        /// either one.
        /// </summary>
        private delegate void SendLogDelegate(System.Action<object> res
                                             , System.Action<string> err
                                             , string id
                                             , List<FileData> data);
        private SendLogDelegate _sendLog;
        [Inject]
        private readonly ICoroutineHost _coroutineProvider;
        private readonly Net.IServerFacade _serverFacade;
        private readonly IReachability _reachability;
        private readonly ITime _time;
        private Logger _logger;
        private LogConfiguration _configuration;
        private readonly IFileSystem _fileSystem;

        private SendLogType _logType;
        private int _nextResSendTimestamp;
        private int _nextFullSendTimestamp;
        private string _userId = "noId";

        public SendLogController(IReachability reachability
                                ,IFileSystem fileSystem
                                ,Net.IServerFacade serverFacade
                                ,ITime time)
        {
            _reachability = reachability;
            _fileSystem = fileSystem;
            _serverFacade = serverFacade;
            _time = time;
            _nextResSendTimestamp = PlayerPrefs.GetInt(LOG_KEY_RESOURSES_NEXT_SEND, 0);
            _nextFullSendTimestamp = PlayerPrefs.GetInt(LOG_KEY_FULL_NEXT_SEND, 0);
        }

        public void setup(Logger logger, LogConfiguration configuration, string userId, SendLogType logType)
        {
            terminate();
            _logType = logType;
            _logger = logger;
            _configuration = configuration;
            _userId = userId;
            // Every type other than FULL, NONE included, uses the resources send call.
            if(logType == SendLogType.FULL)
            {
                _sendLog = _serverFacade.sendFullLog;
            }
            else
            {
                _sendLog = _serverFacade.sendResLog;
            }
        }

        /// <summary>
        /// Only removes the stored times from PlayerPrefs; the fields loaded by an existing
        /// instance stay as they are until a new instance reads the keys.
        /// </summary>
        public static void resetSendTimes()
        {
            PlayerPrefs.DeleteKey(LOG_KEY_RESOURSES_NEXT_SEND);
            PlayerPrefs.DeleteKey(LOG_KEY_FULL_NEXT_SEND);
        }

        private void terminate()
        {
            _logger = null;
            _configuration = null;
            _userId = "noId";
        }

        public IEnumerator sendLogs(AsyncProcess ap, bool sendByCellular)
        {
            ap.progress = 0f;

            // Clean-up runs on every call, even when the send is skipped later.
            _logger.deleteLogsOlderThan(30);
            clearConfiguration();


            Debug.LogFormat("[SendLogs] _reachability.isOnline = {0}, _reachability.isCellular = {1}, sendByCellular = {2}",
                _reachability.isOnline(), _reachability.isCellular(), sendByCellular);

            if (!_reachability.isOnline()
                || (_reachability.isCellular() && !sendByCellular))
            {
                Debug.Log("send logs discarded by connection type");
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            var unixTimeStamp = _time.unixTimeStamp();
            var nextSendTimeStamp = _logType == SendLogType.FULL ? _nextFullSendTimestamp : _nextResSendTimestamp;
            // Equal times pass: with a next-send time of 500, a call at 500 goes ahead.
            if (unixTimeStamp < nextSendTimeStamp)
            {
                Debug.LogFormat("send logs discarded by send time: unixTimeStamp={0}, _nextSendTimestamp={1}", unixTimeStamp, nextSendTimeStamp);
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            if (_configuration.logsToSend.Count == 0)
            {
                ap.progress = 1f;
                ap.isDone = true;
                yield break;
            }

            var filesToSend = new List<FileData>();
            var logsToRemove = new List<string>();

            var totalSize = 0;
            // 2 MiB is 2,097,152 bytes and is checked after a file is added, so a batch can exceed
            // it: compressed files of 1.5 MiB and 1 MiB are both sent, then the loop stops and
            // later entries wait for the next send.
            var maxTotalSize = 1024*1024*2;

            for (var i = 0; i < _configuration.logsToSend.Count; i++)
            {
                var fileName = _configuration.logsToSend[i];
                // The file still being written is skipped for full logs but included for resources
                // logs.
                if (fileName == _logger.getFileName() && _logType != SendLogType.RESOURSES)
                {
                    continue;
                }
                // Recorded before the content check, so empty or uncompressable files are also
                // removed after a successful send.
                logsToRemove.Add(fileName);

                var fullPath = Path.Combine(_logger.getLogsFolder(), fileName);
                var externalName = LogExternalNameBuilder.getExternalName(_userId, fileName);
                var content = _logger.getLogContent(fullPath);
                if (string.IsNullOrEmpty(content))
                {
                    continue;
                }

                // Yielding around compression spreads the work over several frames.
                yield return null;
                var compressed = compress(content);
                yield return null;

                if (compressed == null || compressed.Length == 0)
                {
                    continue;
                }
                filesToSend.Add(new FileData(externalName, compressed));

                totalSize += compressed.Length;
                if (totalSize > maxTotalSize)
                {
                    break;
                }
            }

            ap.progress = 0.5f;

            if (filesToSend.Count > 0)
            {
                var finished = false;
                var isError = false;
                _sendLog((res) =>
                {
                    finished = true;
                    processResponse(res);
                }, (err) =>
                {
                    finished = true;
                    isError = true;

                },  _userId, filesToSend);

                // ожидание ответа сервера
                while (!finished)
                {
                    yield return null;
                }

                // On error nothing is removed and no new time is stored, so the same files are
                // tried on the next send.
                if (!isError)
                {
                    for (var i = 0; i < logsToRemove.Count; i++)
                    {
                        _configuration.removeLog(logsToRemove[i]);
                        _logger.deleteLog(Path.Combine(_logger.getLogsFolder(), logsToRemove[i]));
                    }
                }
            }
            ap.progress = 1f;
            ap.isDone = true;
        }

        private string getFileNameSafeProductName()
        {
            return Application.productName.Replace(' ', '_').Replace(':', '_');
        }

        /// <summary>
        /// Drops send-list entries whose files no longer exist, except the logger's current file.
        /// </summary>
        private void clearConfiguration()
        {
            for (var i = 0; i < _configuration.logsToSend.Count; i++)
            {
                var fileName = _configuration.logsToSend[i];
                if (fileName == _logger.getFileName())
                {
                    continue;
                }

                var fullPath = Path.Combine(_logger.getLogsFolder(), fileName);
                if (!_fileSystem.fileExists(fullPath))
                {
                    _configuration.removeLog(fileName);
                }
            }
        }

        /// <summary>
        /// Returns null when compression throws, so the caller skips that file instead of giving up
        /// on the whole batch.
        /// </summary>
        private byte[] compress(string data)
        {
            try
            {
                return GZIP.compressString(data);
            }
            catch (Exception e)
            {
                Debug.LogError("compression exception: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Only "t" is read; it becomes the next allowed send time for the current log type and is
        /// saved to PlayerPrefs.
        /// </summary>
        private void processResponse(object res)
        {
            var data = res as JsonData;
            if (JsonDataAdapter.hasOwnProperty(data, "t"))
            {
                if(_logType == SendLogType.FULL)
                {
                    _nextFullSendTimestamp = (int)data["t"];
                    PlayerPrefs.SetInt(LOG_KEY_FULL_NEXT_SEND, _nextFullSendTimestamp);
                }
                else
                {
                    _nextResSendTimestamp = (int)data["t"];
                    PlayerPrefs.SetInt(LOG_KEY_RESOURSES_NEXT_SEND, _nextResSendTimestamp);
                }
            }
        }
    }
}
