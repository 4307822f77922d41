namespace CommonTools.IO
{
    public interface IDirectory
    {
        string Name { get; }

        IFile CreateFile(string Name);

        IFile GetFile(string Name);

        IDirectory CreateSubDirectory(string Name);
    }
}
