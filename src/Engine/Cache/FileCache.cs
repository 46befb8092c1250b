/*
 * Stores text and binary files under a base directory through an injected IFileSystem, and writes
 * beside each one a sibling file, named with ".version" appended, that holds its version string.
 * Every public path argument is relative and is joined to the base directory with Path.Combine,
 * and every write creates the parent directory first. backupFile and restoreFile copy a file and
 * its version file between the base directory and its "backup" subfolder, overwriting the target.
 * The two cleanup methods skip IFileSystem and delete straight from
 * Application.temporaryCachePath.
 */
using UnityEngine;
using System.IO;
using Engine.FileSystem;

namespace Engine.Cache {
    /// <summary>
    /// Реализация файлового кэша, основанная на файловой системе устройства
    /// </summary>
    public class FileCache : IFileCache {

        IFileSystem _fileSystem;
        /// <summary>
        /// Root for all relative cache paths. When the constructor gets null or an empty string, it
        /// defaults to a "cache/" folder inside Application.temporaryCachePath.
        /// </summary>
        string _baseDirectory;
        /// <summary>
        /// Backups mirror the cache layout under this folder, so "sub/a.txt" is saved as
        /// base/backup/sub/a.txt.
        /// </summary>
        string _backupDirectory;
        
        public FileCache(string baseDirectory, IFileSystem fileSystem) {
            
            if (string.IsNullOrEmpty(baseDirectory)) {
                baseDirectory = Path.Combine(Application.temporaryCachePath, "cache/");
            }

            _baseDirectory = baseDirectory;
            _fileSystem = fileSystem;
            _backupDirectory = Path.Combine(_baseDirectory, "backup");
        }

        /// <summary>
        /// Добавляет файл в кэш
        /// </summary>
        public void addFile(string path, string data, string version) {
            string fileName = Path.Combine(_baseDirectory, path);
            
            // The directory must exist before the write; for path "sub/a.txt" this creates
            // base/sub.
            checkDirectoryForFile(fileName);
            _fileSystem.writeAllText(fileName, data);
            // The version is written after the data, so if the data write throws, the old version
            // file stays as it was.
            _fileSystem.writeAllText(makeVersionFileName(fileName), version);
        }

        /// <summary>
        /// Добавляет бинарный файл в кэш
        /// </summary>
        public void addFile(string path, byte[] data, string version) {
            string fileName = Path.Combine(_baseDirectory, path);
            checkDirectoryForFile(fileName);
            _fileSystem.writeAllBytes(fileName, data);
            _fileSystem.writeAllText(makeVersionFileName(fileName), version);
        }

        /// <summary>
        /// Полчает текст из кэша
        /// </summary>
        public string getText(string path) {
            string fileName = Path.Combine(_baseDirectory, path);
            return _fileSystem.readAllText(fileName);
        }

        public string getFullPath(string path) {
            return Path.Combine(_baseDirectory, path);
        }

        /// <summary>
        /// Полчает бинарный файл из кэша
        /// </summary>
        public byte[] getBytes(string path) {
            string fileName = Path.Combine(_baseDirectory, path);
            return _fileSystem.readAllBytes(fileName);
        }

        /// <summary>
        /// Получает версию файла
        /// </summary>
        public string getVersion(string path) {
            string fileName = Path.Combine(_baseDirectory, path);
            // Reads the sibling .version text; DataUpdater parses it as an int.
            return _fileSystem.readAllText(makeVersionFileName(fileName));
        }

        /// <summary>
        /// Проверяет наличие файла в кэше
        /// </summary>
        public bool containsFile(string path) {
            string fileName = Path.Combine(_baseDirectory, path);
            // Only the data file is checked here; the .version file is not looked at.
            return _fileSystem.fileExists(fileName);
        }
        
        public void backupFile(string path) {
            // сохранение файла в бекап
            copyFile(path, _baseDirectory, _backupDirectory);
            // сохранение .version
            copyFile(makeVersionFileName(path), _baseDirectory, _backupDirectory);
        }

        public void restoreFile(string path) {
            // восстановление из бекапа файла
            copyFile(path, _backupDirectory, _baseDirectory);
            // восстановление из бекапа .version
            copyFile(makeVersionFileName(path), _backupDirectory, _baseDirectory);
        }
        
        private void checkDirectoryForFile(string path) {
            string dir = Path.GetDirectoryName(path);

            if (!_fileSystem.directoryExists(dir)) {
                _fileSystem.createDirectory(dir);
            }
        }
        
        private void copyFile(string path, string folderFrom, string folderTo) {
            string fileFrom = Path.Combine(folderFrom, path);
            string fileTo = Path.Combine(folderTo, path);
            checkDirectoryForFile(fileTo);
            // Overwrite is true, so a repeated backup or restore replaces the earlier copy.
            _fileSystem.copyFile(fileFrom, fileTo, true);
        }

        private static string makeVersionFileName(string path) {
            return path + ".version";
        }


        public void cleanUpCache() {
            // Empties the whole temporary cache folder, not only the base directory: top-level
            // files are deleted and every subfolder is removed recursively.
            var dir = new DirectoryInfo(Application.temporaryCachePath);

            foreach (FileInfo file in dir.GetFiles()) file.Delete();
            foreach (DirectoryInfo subDirectory in dir.GetDirectories()) subDirectory.Delete(true);
        }

        /// <summary>
        /// Очистка только файлов в папке cache
        /// </summary>
        public void cleanUpCacheDirectory() {
            // Deletes only the top-level files of the default cache folder, so subfolders such as
            // backup and their contents stay. The path is fixed, so a custom baseDirectory given
            // to the constructor is not affected.
            var dir = new DirectoryInfo(Path.Combine(Application.temporaryCachePath, "cache/"));

            foreach (FileInfo file in dir.GetFiles()) file.Delete();
        }
    }
}
