/*
 * Declares per-file log storage: init, write, flush, read content and delete, each selected by a
 * file name.
 */
namespace LogSupport
{
    public interface LogCodec
    {
        void init(string file);
        void write(string file, string text);
        void flush(string file);
        string getContent(string file);
        void deleteLog(string fileName);
    }
}
