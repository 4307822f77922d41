/*
 * Wraps a DirectoryInfo as an IDirectory, handing out CFile objects for names inside it and
 * CDirectory objects for created subfolders.
 */
using System.IO;

using CommonTools.IO;

namespace HistorySaverWpfGui.IO
{
    class CDirectory : IDirectory
    {
        private DirectoryInfo mDirectory;

        public CDirectory(string path)
        {
            mDirectory = new DirectoryInfo(path);
        }

        public CDirectory(DirectoryInfo directoryInfo)
        {
            mDirectory = directoryInfo;
        }

        public string Name
        {
            get
            {
                return mDirectory.Name;
            }
        }

        /// <summary>
        /// Only builds the path, so nothing exists on disk until the file is opened for writing;
        /// FullName C:\h with name a.txt gives C:\h/a.txt.
        /// </summary>
        public IFile CreateFile(string name)
        {
            return new CFile(mDirectory.FullName + "/" + name);
        }

        public IFile GetFile(string name)
        {
            return new CFile(mDirectory.FullName + "/" + name);
        }

        public IDirectory CreateSubDirectory(string name)
        {
            return new CDirectory(mDirectory.CreateSubdirectory(name));
        }
    }
}
