/*
 * Plain-text codec: flush appends each cached line to the file as its own text line and empties
 * the cache, and getContent returns the whole file, or an empty string when it is missing.
 */
using System.IO;

namespace LogSupport
{
    public class LogCodecText : LogCodecFile
    {
        public override void flush(string file)
        {
            using (var sw = new StreamWriter(file, true))
            {
                for (var i = 0; i < _cacheUsed; i++)
                {
                    sw.WriteLine(_cache[i]);
                }
                _cacheUsed = 0;
            }
        }

        public override string getContent(string file)
        {
            if (!File.Exists(file))
            {
                return "";
            }
            return File.ReadAllText(file);
        }
    }
}
