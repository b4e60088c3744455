/// <summary>
/// A path on the local file system, as DownloaderHelper takes and returns it.
/// </summary>
public partial class FilePath
{
    private readonly string fullPath;

    private FilePath(string path)
    {
        fullPath = path;
    }

    public string FullPath
    {
        get { return fullPath; }
    }

    public override string ToString()
    {
        return fullPath;
    }

    public static FilePath FromString(string path)
    {
        return new FilePath(path);
    }
}
