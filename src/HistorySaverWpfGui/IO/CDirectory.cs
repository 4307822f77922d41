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

        public IFile CreateFile(string Name)
        {
            return new CFile(mDirectory.FullName + "/" + Name);
        }

        public IFile GetFile(string Name)
        {
            return new CFile(mDirectory.FullName + "/" + Name);
        }

        public IDirectory CreateSubDirectory(string Name)
        {
            return new CDirectory(mDirectory.CreateSubdirectory(Name));
        }
    }
}
