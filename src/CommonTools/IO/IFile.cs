/*
 * One file: its folder, name and existence, deletion, and opening it for text or binary reading
 * and writing.
 */
using System.IO;

namespace CommonTools.IO
{
    public interface IFile
    {
        IDirectory Directory { get; }

        bool IsExists { get; }

        string Name { get; }

        void Delete();

        StreamWriter OpenWriteText();

        Stream OpenWrite();

        Stream OpenRead();

        StreamReader OpenReadText();
    }
}
