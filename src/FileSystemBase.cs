using System.IO;

/// <summary>
/// The file system as FileStreamStore reaches it; DownloaderHelper is the local one.
/// </summary>
public interface FileSystemBase
{
    void CreateDirectory(FilePath path);

    FilePath GetParentDirectory(FilePath path);

    Stream OpenFile(FilePath path, FileMode mode, FileAccess access, FileShare share);
}
