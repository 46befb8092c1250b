/*
 * Keeps pending purchase receipts as one text file per entry in a directory, so they survive
 * restarts until validated. Files are named by a rising zero-padded counter; getFirstCommand
 * returns the lowest name for the processor to work on, and removeElement deletes it once handled.
 * init must run before addElement, since it seeds the counter from the highest existing file name.
 */
using System;
using Engine.FileSystem;
using LitJson;
using Purchases.Validators;
using System.Threading;
using System.IO;
using Engine;
using UnityEngine;
using Zenject;

namespace Purchases.Validators
{
    public class ValidationQueue : IValidationQueue
    {
        private string _baseDirectory;
        private readonly IFileSystem _fileSystem;
        /// <summary>
        /// -1 means init hasn't run yet; after init it holds the last index used.
        /// </summary>
        private int _freeCommandIndex = -1;

        public ValidationQueue(string baseDirectory, IFileSystem fileSystem)
        {
            if (string.IsNullOrEmpty(baseDirectory))
            {
                // Without a given directory, entries go into a vlq folder under the app's
                // temporary cache path.
                baseDirectory = System.IO.Path.Combine(Application.temporaryCachePath, "vlq/");
            }
            _baseDirectory = baseDirectory;
            _fileSystem = fileSystem;
        }


        public void init()
        {
            if (_freeCommandIndex >= 0)
            {
                return;
            }
            checkDirectory();
            string lastCommand = getLastCommand();

            if (string.IsNullOrEmpty(lastCommand))
            {
                lastCommand = "0";
            }
            // Every file name in the directory must parse as an integer, or Int32.Parse throws.
            // With files 0003 and 0005 present the counter becomes 5; with none it becomes 0.
            _freeCommandIndex = Int32.Parse(lastCommand);
        }

        public void removeElement(string fileName)
        {
            _fileSystem.deleteFile(Path.Combine(_baseDirectory, fileName));
        }

        public void addElement(string content)
        {
            // Incremented before use, so after init the next file is the last index plus one, for
            // example 0006 after 0005, or 0001 in an empty directory; Interlocked keeps two
            // concurrent adds from taking the same number.
            int newIndex = Interlocked.Increment(ref _freeCommandIndex);
            // Four-digit padding keeps string order equal to numeric order while indices stay
            // below 10000, which getFirstCommand and getLastCommand rely on.
            string filename = newIndex.ToString("0000");
            _fileSystem.writeAllText(Path.Combine(_baseDirectory, filename), content);
        }

        public string getCommandContent(string fileName)
        {
            return _fileSystem.readAllText(Path.Combine(_baseDirectory, fileName));
        }

        /// <summary>
        /// Returns an empty string when the directory has no files, which ends the processor's
        /// loop.
        /// </summary>
        public string getFirstCommand()
        {
            string firstFile = "";
            string[] files = _fileSystem.getFiles(_baseDirectory, "*");
            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);
                if (string.IsNullOrEmpty(firstFile))
                {
                    firstFile = fileName;
                }
                else
                {
                    if (firstFile.CompareTo(fileName) > 0)
                    {
                        firstFile = fileName;
                    }
                }
            }

            return firstFile;
        }

        public string getLastCommand()
        {
            string lastFile = "";
            string[] files = _fileSystem.getFiles(_baseDirectory, "*");
            foreach (string file in files)
            {
                string fileName = Path.GetFileName(file);
                if (string.IsNullOrEmpty(lastFile))
                {
                    lastFile = fileName;
                }
                else
                {
                    if (lastFile.CompareTo(fileName) < 0)
                    {
                        lastFile = fileName;
                    }
                }
            }
            return lastFile;
        }

        private void checkDirectory()
        {
            if (!_fileSystem.directoryExists(_baseDirectory))
            {
                _fileSystem.createDirectory(_baseDirectory);
            }
        }
    }
}
