/*
 * A named folder that creates or finds files and creates subfolders.
 */
namespace CommonTools.IO
{
    public interface IDirectory
    {
        string Name { get; }

        IFile CreateFile(string name);

        IFile GetFile(string name);

        IDirectory CreateSubDirectory(string name);
    }
}
