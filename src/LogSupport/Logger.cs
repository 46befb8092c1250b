/*
 * Writes header, content and stacktrace lines for one log file through a codec, and manages that
 * logger's folder under the temporary cache path. The file is named from the UTC time on the first
 * writeLine call and stays fixed for the logger's life. flush, getFileName and the stacktrace
 * writer all depend on that first call having happened.
 */
using System;
using System.Globalization;
using System.IO;

namespace LogSupport
{
    public class Logger
    {
        private string _logFile;
        private string _logPath;

        private readonly LogCodec _codec;
        private readonly Engine.FileSystem.IFileSystem _fileSystem;
        private readonly string _dir;
        private StacktraceWriter _stacktraceWriter;

        public Logger(string directory, LogCodec codec, Engine.FileSystem.IFileSystem fileSystem)
        {
            _codec = codec;
            _fileSystem = fileSystem;
            _dir = directory;
        }

        public void writeLine(string header, string content, string stacktrace)
        {
            // The first call, even with an empty header, creates the file name, initialises the
            // codec for it and creates the stacktrace writer.
            if (string.IsNullOrEmpty(_logFile))
            {
                createFileName();
                _stacktraceWriter = new StacktraceWriter(_logPath, _codec);
            }

            if (string.IsNullOrEmpty(header))
            {
                return;
            }

            _codec.write(_logPath, header);
            _codec.write(_logPath, content);
            // A null stacktrace writes nothing; an empty one is passed on and written as the empty
            // marker.
            if (stacktrace != null)
            {
                _stacktraceWriter.writeStacktrace(stacktrace);
            }
        }

        public void flush()
        {
            _codec.flush(_logPath);
        }

        public string getLogContent(string fileName)
        {
            return _codec.getContent(fileName);
        }

        public void deleteLog(string fileName)
        {
            _codec.deleteLog(fileName);
        }

        public string getFileName()
        {
            return _logFile;
        }

        public string getLogsFolder()
        {
            return Path.Combine(UnityEngine.Application.temporaryCachePath, _dir);
        }

        private void createFileName()
        {
            // The name is the UTC time as year_month_day_hour_minute_second plus ".log";
            // isOlderThan parses the same pattern back.
            _logFile = DateTime.UtcNow.ToString("yyyy_MM_dd_hh_mm_ss") + ".log";
            _logPath = Path.Combine(getLogsFolder(), _logFile);
            _codec.init(_logPath);
        }

        /// <summary>
        /// Lists the folder's .log files, skips the current file, and deletes those whose
        /// name-encoded time is more than the given number of days ago; names that do not parse are
        /// kept.
        /// </summary>
        public void deleteLogsOlderThan(int days)
        {
            var files = _fileSystem.getFiles(getLogsFolder(), "*.log");
            foreach (var file in files)
            {
                var fileName = Path.GetFileName(file);
                if (fileName == getFileName())
                {
                    continue;
                }
                if (isOlderThan(fileName, days))
                {
                    var fullPath = Path.Combine(getLogsFolder(), fileName);
                    deleteLog(fullPath);
                }
            }
        }

        private bool isOlderThan(string fn, int days)
        {
            if (DateTime.TryParseExact(
                Path.GetFileNameWithoutExtension(fn),
                "yyyy_MM_dd_hh_mm_ss",
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal,
                out var dt))
            {
                // Example: with days = 30, a file stamped 30.5 days ago gives 30.5 > 30 and is
                // deleted, while one exactly 30 days old is kept.
                return (DateTime.UtcNow - dt).TotalDays > days;
            }
            return false;
        }
    }
}
