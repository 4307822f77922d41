/*
 * Supplies the storage helpers: the process's current working directory as the application
 * directory, plus close and delete calls that do nothing when given null.
 */
using System.IO;

using CommonTools.IO;

namespace HistorySaverWpfGui.IO
{
    class CStorage : IStorage
    {
        public IDirectory ApplicationDirectory
        {
            get
            {
                return new CDirectory(Directory.GetCurrentDirectory());
            }
        }

        public void CloseStream(StreamWriter streamWriter)
        {
            streamWriter?.Close();
        }

        public void DeleteFile(IFile file)
        {
            file?.Delete();
        }
    }
}
