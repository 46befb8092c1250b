/*
 * Writes stacktraces compactly: the first time a text appears it is written in full and gets the
 * next index, and repeats write only that index. The dictionary is static, so all writers share it
 * and numbering runs on across files and loggers in the process.
 */
using System.Collections.Generic;

namespace LogSupport
{
    public class StacktraceWriter
    {
        private readonly string _logPath;
        private readonly LogCodec _codec;
        private static Dictionary<string, int> _stringsDictionary = new Dictionary<string, int>();
        private static int _maxDictionarySize = 2048;

        public StacktraceWriter(string logPath, LogCodec codec)
        {
            _logPath = logPath;
            _codec = codec;
        }

        public void writeStacktrace(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                _codec.write(_logPath, "STACKTRACE_EMPTY");
            }
            else
            {
                int index;
                if (!_stringsDictionary.TryGetValue(text, out index))
                {
                    // At 2048 entries the dictionary is emptied and a marker written, so indexes
                    // after the marker count from 0 again.
                    if (_stringsDictionary.Count >= _maxDictionarySize)
                    {
                        _stringsDictionary.Clear();
                        _codec.write(_logPath, "STACKTRACE_CLEAR_DICTIONARY");
                    }

                    // The index follows insertion order: the first new trace gets 0 and the second
                    // 1, and a repeat of the first writes "STACKTRACE_INDEX 0".
                    index = _stringsDictionary.Count;
                    _stringsDictionary.Add(text, index);
                    _codec.write(_logPath, "STACKTRACE_NEW" + "\n" + text);
                }
                else
                {
                    _codec.write(_logPath, "STACKTRACE_INDEX " + index);
                }
            }
        }
    }
}
