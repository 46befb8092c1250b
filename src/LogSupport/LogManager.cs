/*
 * Unity component that routes log traffic into two loggers, a full log and a resources log, and
 * flushes both when the app pauses, loses focus, quits or is destroyed. Awake hooks Unity's log
 * callback and the user-resource event, loads one send list per logger, then dumps device info,
 * which comes back through the log callback as the first full-log message. Error-level messages
 * and every resource change put the current file on its logger's send list, and sendLogs hands the
 * chosen logger and list to the send controller as a coroutine.
 */
using UnityEngine;
using Zenject;
using Engine;
using Engine.FileSystem;

namespace LogSupport
{
    public class LogManager : MonoBehaviour
    {
        private LogConfiguration _configuration;
        private LogConfiguration _configurationRes;
        [Inject(Id = "fullLogsLogger")]
        private readonly Logger _fullLogger;
        [Inject(Id = "resLogsLogger")]
        private readonly Logger _resLogger;
        [Inject]
        private readonly Engine.Time.ITime _time;
        [Inject]
        private readonly IFileSystem _fileSystem;
        [Inject]
        private readonly SendLogController _sendLogController;

        private long _startTick;
        /// <summary>
        /// Static, so message numbering and the blank-line divider carry on across LogManager
        /// instances in the same process.
        /// </summary>
        private static int _messagesWritten;
        private static int _resMessagesWritten;

        public void Awake()
        {
            // An empty header makes writeLine create the log file name and return without writing,
            // so the full log has a file before anything is marked for sending.
            _fullLogger.writeLine("", "", "");
            // Writes an "initialize" header with empty content and no stacktrace, which also
            // creates the resources log file.
            _resLogger.writeLine("initialize", "", null);

            // Subscribed before dumpSystemAndApplicationInfo runs, so that dump is recorded as a
            // full-log message.
            Application.logMessageReceived += handleLog;
            LocalDataManager.onUserResourseChanged.AddListener(onUserResourseChanged);
            // Reference point for the elapsed time printed in every message header.
            _startTick = _time.getTimer();

            _configuration = new LogConfiguration(_fullLogger.getLogsFolder(), _fileSystem);
            _configuration.load();

            _configurationRes = new LogConfiguration(_resLogger.getLogsFolder(), _fileSystem);
            _configurationRes.load();
            dumpSystemAndApplicationInfo();
        }

        public Logger getFullLogsLogger()
        {
            return _fullLogger;
        }

        public Logger getResLogsLogger()
        {
            return _resLogger;
        }

        public void OnDestroy()
        {
            // Flushes before unsubscribing so cached lines reach the files.
            flush();
            Application.logMessageReceived -= handleLog;
            LocalDataManager.onUserResourseChanged.RemoveListener(onUserResourseChanged);
        }

        public void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                flush();
            }
        }

        public void OnApplicationFocus(bool isFocused)
        {
            if (!isFocused)
            {
                flush();
            }
        }

        public void OnApplicationQuit()
        {
            flush();
        }

        /// <summary>
        /// Each logger is flushed on its own; a missing one only produces a warning.
        /// </summary>
        private void flush()
        {
            if (_fullLogger != null)
            {
                _fullLogger.flush();
            }
            else
            {
                Debug.LogWarning("Log Manager, _fullLogger is null");
            }

            if (_resLogger != null)
            {
                _resLogger.flush();
            }
            else
            {
                Debug.LogWarning("Log Manager, _resLogger is null");
            }
        }

        #region SEND

        private string _userId = "noId";

        public void setUserId(string id)
        {
            if(!string.IsNullOrEmpty(id))
            {
                _userId = id;
            }
        }

        /// <summary>
        /// Empty strings are ignored. The current resources file goes on its send list and is
        /// flushed before the new entry is written, so the file that receives this entry is already
        /// listed.
        /// </summary>
        private void onUserResourseChanged(string log)
        {
            if (log != "")
            {
                var lastMessageDividerMarker = "\n\n";
                if (_resMessagesWritten == 0)
                {
                    lastMessageDividerMarker = "";
                }
                long time = _time.getTimer() - _startTick;
                // The first entry at 250 after start gets the header "0(resources), 250ms:"; later
                // entries begin with two newlines, as in "1(resources), 900ms:".
                var messageHeader = string.Format("{3}{0}({1}), {2}ms:", _resMessagesWritten, "resources", time, lastMessageDividerMarker);

                _configurationRes.addLog(_resLogger.getFileName());
                _resLogger.flush();
                _resLogger.writeLine(messageHeader, log, null);
                _resMessagesWritten++;
            }
        }

        private void handleLog(string condition, string stacktrace, LogType type)
        {
            var lastMessageDividerMarker = "\n\n";
            if (_messagesWritten == 0)
            {
                lastMessageDividerMarker = "";
            }

            long time = _time.getTimer() - _startTick;
            // Example: the third message, of type Error, at 1500 after start gives two newlines
            // followed by "2(Error), 1500ms:".
            var messageHeader = string.Format("{3}{0}({1}), {2}ms:", _messagesWritten, type, time, lastMessageDividerMarker);

            // Plain logs drop their stacktrace, but the empty string still reaches the stacktrace
            // writer, which records an empty marker. Warnings keep their trace, and every other
            // type (errors, asserts, exceptions) also marks the current full log for sending.
            if (type == LogType.Log)
            {
                stacktrace = "";
            }
            else if (type != LogType.Warning)
            {
                markCurrentFullLogToSend();
            }

            _fullLogger.writeLine(messageHeader, condition, stacktrace);
            _messagesWritten++;
        }

        /// <summary>
        /// Adds the current full-log file to the send list and flushes it so its contents are on
        /// disk, then deletes the stored next-send times from PlayerPrefs; a SendLogController that
        /// already exists keeps the times it read when it was constructed.
        /// </summary>
        public void markCurrentFullLogToSend()
        {
            if (_fullLogger != null)
            {
                _configuration.addLog(_fullLogger.getFileName());
                _fullLogger.flush();
            }
            SendLogController.resetSendTimes();
        }

        /// <summary>
        /// Full logs are sent only when not on cellular, other types over cellular as well. The
        /// coroutine marks the returned AsyncProcess done when it ends, whether it sent or skipped.
        /// </summary>
        public AsyncProcess sendLogs(SendLogController.SendLogType logType = SendLogController.SendLogType.FULL)
        {
            var ap = new AsyncProcess();
            if (logType == SendLogController.SendLogType.FULL)
            {
                _sendLogController.setup(_fullLogger, _configuration, _userId, logType);

            }
            else
            {
                _sendLogController.setup(_resLogger, _configurationRes, _userId, logType);
            }
            StartCoroutine(_sendLogController.sendLogs(ap, logType == SendLogController.SendLogType.FULL ? false : true));
            return ap;
        }

        #endregion SEND

        private void dumpSystemAndApplicationInfo()
        {
            // Logged through Debug.Log, so handleLog writes it into the full log like any other
            // message.
            Debug.Log(string.Format(
                "Application:\n  bundleIdentifier: {0}\n  appVersion: {1}\n  unityVersion: {2}\n"
                    + "  genuine: {3}\n  genuineCheckAvailable: {4}\n  sandboxType: {21}\n  cachePath: {22}\nPlatform:\n  platform: {5}\n"
                    + "  deviceModel: {6}\n  operatingSystem: {20}\n  deviceName: {7}\n  deviceType: {8}\n  processorCount: {9}\n"
                    + "  processorType: {10}\n  systemMemorySize: {11}\n  graphicsDeviceID: {12}\n  graphicsDeviceName: {13}\n"
                    + "  graphicsDeviceVendor: {14}\n  graphicsDeviceVendorID: {15}\n  graphicsDeviceVersion: {16}\n"
                    + "  graphicsMemorySize: {17}\n  screenSize = {18}x{19}\n  systemLanguage = {23}",
                Application.identifier,
                Application.version,
                Application.unityVersion,
                Application.genuine,
                Application.genuineCheckAvailable,
                Application.platform,
                SystemInfo.deviceModel,
                SystemInfo.deviceName,
                SystemInfo.deviceType,
                SystemInfo.processorCount,
                SystemInfo.processorType,
                SystemInfo.systemMemorySize,
                SystemInfo.graphicsDeviceID,
                SystemInfo.graphicsDeviceName,
                SystemInfo.graphicsDeviceVendor,
                SystemInfo.graphicsDeviceVendorID,
                SystemInfo.graphicsDeviceVersion,
                SystemInfo.graphicsMemorySize,
                Screen.width,
                Screen.height,
                SystemInfo.operatingSystem,
                Application.sandboxType,
                Application.temporaryCachePath,
                    Application.systemLanguage
                )
            );
        }
    }
}
