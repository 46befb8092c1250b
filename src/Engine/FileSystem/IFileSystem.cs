/*
 * Contract for path-based file work: copying, creating directories, listing by pattern, deleting,
 * existence checks, and reading or writing whole files as bytes or text.
 */
namespace Engine.FileSystem {

    public interface IFileSystem {
        void copyFile(string pathFrom, string pathTo, bool overwrite);
        void createDirectory(string path);
        string[] getFiles(string path, string pattern);
        void deleteFile(string path);
        bool directoryExists(string path);
        bool fileExists(string path);
        byte[] readAllBytes(string path);
        string readAllText(string path);
        void writeAllBytes(string path, byte[] data);
        void writeAllText(string path, string data);
    }
}
