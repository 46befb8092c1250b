/*
 * Implements IFileSystem by passing each call straight to the matching System.IO File or Directory
 * method. It adds no checks or exception handling of its own, so those methods' exceptions reach
 * the caller.
 */
using System.IO;

namespace Engine.FileSystem {

    /// <summary>
    /// Обертка над файловой системой устройства
    /// </summary>
    public class StdFileSystem : IFileSystem {

        public void copyFile(string pathFrom, string pathTo, bool overwrite) {
            // With overwrite false, File.Copy throws if the target already exists.
            File.Copy(pathFrom, pathTo, overwrite);
        }

        public void createDirectory(string path) {
            Directory.CreateDirectory(path);
        }
        
        public void deleteDirectory(string path) {
            // Without the recursive flag, Directory.Delete throws IOException if the directory is
            // not empty.
            Directory.Delete(path);
        }

        public string[] getFiles(string path, string pattern) {
            return Directory.GetFiles(path, pattern);
        }

        public void deleteFile(string path) {
            File.Delete(path);
        }

        public bool directoryExists(string path) {
            return Directory.Exists(path);
        }

        public bool fileExists(string path) {
            return File.Exists(path);
        }

        public byte[] readAllBytes(string path) {
            return File.ReadAllBytes(path);
        }

        public string readAllText(string path) {
            return File.ReadAllText(path);
        }

        public void writeAllBytes(string path, byte[] data) {
            File.WriteAllBytes(path, data);
        }

        public void writeAllText(string path, string data) {
            File.WriteAllText(path, data);
        }

        public Stream openRead(string file){
            return File.OpenRead(file);
        }

        public Stream openWrite(string file){
            // File.OpenWrite does not truncate, so writing fewer bytes than the existing file
            // holds leaves its old tail in place.
            return File.OpenWrite(file);
        }

        public void closeWrite(Stream stream) {
            // Null is ignored.
            if(stream != null)
            {
                stream.Close();
                stream.Dispose();
            }
        }
    }
}
