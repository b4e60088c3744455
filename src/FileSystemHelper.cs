using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// The file operations behind DownloaderHelper, on plain path strings.
/// </summary>
public static class FileSystemHelper
{
    public static bool Exists(string path)
    {
        return File.Exists(path) || Directory.Exists(path);
    }

    public static bool FileExists(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// Gives returnValue for an empty path instead of asking the disk.
    /// </summary>
    public static bool FileExistsWithDefault(string path, bool returnValue)
    {
        return string.IsNullOrEmpty(path) ? returnValue : File.Exists(path);
    }

    public static long GetFileSize(string path)
    {
        return new FileInfo(path).Length;
    }

    public static LocalFileInfo GetFileInfo(string path)
    {
        return GetFileInfo(path, Path.GetFileName(path));
    }

    /// <summary>
    /// Every file under the directory, named by its path relative to the directory.
    /// </summary>
    public static LocalFileInfo[] GetFilesInfo(string path)
    {
        LocalFileInfo[] files;
        Dictionary<string, LocalFileInfo> filesMap;
        GetFilesInfo(path, path, out files, out filesMap);
        return files;
    }

    /// <summary>
    /// Every file under directory, named by its path relative to baseDirectory; filesMap is keyed by that name.
    /// </summary>
    public static void GetFilesInfo(string directory, string baseDirectory, out LocalFileInfo[] files, out Dictionary<string, LocalFileInfo> filesMap)
    {
        files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Select(file => GetFileInfo(file, Path.GetRelativePath(baseDirectory, file))).ToArray();
        filesMap = files.ToDictionary(file => file.Name);
    }

    private static LocalFileInfo GetFileInfo(string path, string name)
    {
        var info = new FileInfo(path);
        return new LocalFileInfo
        {
            Name = name,
            Size = info.Length,
            LastWriteTime = info.LastWriteTimeUtc,
            Attributes = info.Attributes
        };
    }

    public static string[] GetFiles(string path, string pattern)
    {
        return Directory.GetFiles(path, pattern);
    }

    /// <summary>
    /// Counts the files matching pattern in the directory and all folders below it.
    /// </summary>
    public static int CountFiles(string path, string pattern)
    {
        return Directory.GetFiles(path, pattern, SearchOption.AllDirectories).Length;
    }

    public static string NormalizePath(string path)
    {
        return Path.GetFullPath(path);
    }

    /// <summary>
    /// The name ReplaceWithCopy moves a file to; CountTemporaryFiles finds what it leaves.
    /// </summary>
    public static string GetTemporaryPath(string path)
    {
        return path + ".temp.delete_me";
    }

    public static void WriteText(string path, string text)
    {
        File.WriteAllText(path, text);
    }

    public static void CopyFile(string source, string destination, bool overwrite)
    {
        File.Copy(source, destination, overwrite);
    }

    /// <summary>
    /// Creates the destination's folder when it is not there yet.
    /// </summary>
    public static void MoveFile(string source, string destination)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
        File.Move(source, destination);
    }

    public static void RenameFile(string source, string destination)
    {
        File.Move(source, destination);
    }

    /// <summary>
    /// A missing file, or a missing folder on its path, is left alone.
    /// </summary>
    public static void DeleteFile(string path)
    {
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
