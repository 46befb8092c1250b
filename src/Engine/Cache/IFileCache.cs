/*
 * Contract for a cache of text files kept by path with a version each, plus backup, restore and
 * cleanup.
 */
namespace Engine.Cache {

    public interface IFileCache {
        void addFile(string path, string data, string version);
        string getText(string path);
        string getVersion(string path);
        bool containsFile(string path);
        void backupFile(string path);
        void restoreFile(string path);
        void cleanUpCacheDirectory();
    }
}
