/*
 * An application folder, plus closing of text writers and deleting of files done through the
 * storage.
 */
using System.IO;

namespace CommonTools.IO
{
    public interface IStorage
    {
        IDirectory ApplicationDirectory { get; }

        void CloseStream(StreamWriter streamWriter);

        void DeleteFile(IFile file);
    }
}
