/*
 * Base for log codecs that store text in files. Writes are buffered in a 128-slot in-memory array
 * under a lock, subclasses supply flush to persist the buffer and getContent to read a file back,
 * and init creates the target folder.
 */
using System.IO;

namespace LogSupport
{
    public abstract class LogCodecFile : LogCodec
    {
        protected int _cacheUsed = 0;
        protected string[] _cache = new string[128];
        private object _cacheLock = new object();

        public abstract string getContent(string file);
        public abstract void flush(string file);
        
        public void init(string file)
        {
            string folder = Path.GetDirectoryName(file);
            if(!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
        }

        public void deleteLog(string fileName)
        {
            File.Delete(fileName);
        }

        public void write(string file, string text)
        {
            lock (_cacheLock)
            {
                // flush runs when every slot is taken, and the store below indexes _cacheUsed, so
                // flush must bring that count below 128.
                if (_cacheUsed >= _cache.Length)
                    flush(file);
                _cache[_cacheUsed] = text;
                _cacheUsed++;
            }
        }
    }
}
