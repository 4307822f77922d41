/*
 * Wraps a FileInfo as an IFile, opening, checking and deleting the file by its full path.
 */
using System.IO;

using CommonTools.IO;

namespace HistorySaverWpfGui.IO
{
    class CFile : IFile
    {
        private FileInfo mFile;

        public CFile(string fileName)
        {
            mFile = new FileInfo(fileName);
        }

        public IDirectory Directory
        {
            get
            {
                // Builds a new CDirectory from the parent path on each access.
                return new CDirectory(mFile.DirectoryName);
            }
        }

        public bool IsExists
        {
            get
            {
                // FileInfo caches its state after the first read, so this can lag behind later
                // changes on disk.
                return mFile.Exists;
            }
        }

        public string Name
        {
            get
            {
                return mFile.Name;
            }
        }

        public void Delete()
        {
            File.Delete(mFile.FullName);
        }

        public StreamWriter OpenWriteText()
        {
            return new StreamWriter(mFile.FullName);
        }

        public Stream OpenWrite()
        {
            // FileInfo.OpenWrite opens or creates the file without truncating it, whereas
            // OpenWriteText's StreamWriter replaces existing content.
            return mFile.OpenWrite();
        }

        public Stream OpenRead()
        {
            return mFile.OpenRead();
        }

        public StreamReader OpenReadText()
        {
            return new StreamReader(mFile.FullName);
        }
    }
}
