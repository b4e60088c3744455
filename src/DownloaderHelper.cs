/*
 * Adapts file system operations to the FilePath type. Most methods read FullPath from their
 * FilePath arguments and pass the strings to FileSystemHelper, DirectoryHelper, PathHelper, or the
 * System.IO File, Directory and FileStream APIs. Any path string that comes back is wrapped again
 * with FilePath.FromString. Many methods repeat another method's body under a numbered name, so
 * changing one copy leaves the others as they were. No fields are declared here, and only
 * ReplaceWithCopy chains several calls in an order that matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public partial class DownloaderHelper : FileSystemBase
{
    /// <summary>
    /// Passes the full path string to FileSystemHelper.Exists and returns its answer unchanged, so
    /// callers get the same result as calling the helper on the path text.
    /// </summary>
    public bool Exists(FilePath path)
    {
        return FileSystemHelper.Exists(path.FullPath);
    }

    public void SetLastWriteTime(FilePath path, DateTime time)
    {
        File.SetLastWriteTime(path.FullPath, time);
        File.SetLastWriteTimeUtc(path.FullPath, time);
    }

    /// <summary>
    /// Returns the LocalFileInfo that FileSystemHelper builds for the full path; the same
    /// forwarding appears in GetFileInfo, GetFileInfo3 and GetFileInfo4.
    /// </summary>
    public LocalFileInfo GetFileInfo2(FilePath path)
    {
        return FileSystemHelper.GetFileInfo(path.FullPath);
    }

    public void RenameFile(FilePath source, FilePath destination)
    {
        FileSystemHelper.RenameFile(source.FullPath, destination.FullPath);
    }

    /// <summary>
    /// The pattern goes through to FileSystemHelper.CountFiles untouched, so its matching rules,
    /// and whether subfolders are searched, are the helper's. The named counters below only fix
    /// this argument.
    /// </summary>
    public int CountFiles(FilePath path, string pattern)
    {
        return FileSystemHelper.CountFiles(path.FullPath, pattern);
    }

    /// <summary>
    /// File.ReadAllText reads the whole file into one string and closes it before returning. It
    /// throws if the file is missing or cannot be opened.
    /// </summary>
    public string ReadAllText(FilePath path)
    {
        return File.ReadAllText(path.FullPath);
    }

    public void CreateDirectory(FilePath path)
    {
        DirectoryHelper.CreateDirectory(path.FullPath);
    }

    public long GetFileSize(FilePath path)
    {
        return FileSystemHelper.GetFileSize(path.FullPath);
    }

    /// <summary>
    /// File.ReadAllBytes loads the entire file into memory at once, so its size bounds the array
    /// returned.
    /// </summary>
    public byte[] ReadAllBytes(FilePath path)
    {
        return File.ReadAllBytes(path.FullPath);
    }

    /// <summary>
    /// The returnValue argument, false unless given, goes to FileSystemHelper.FileExistsWithDefault
    /// together with the full path. The helper alone decides when that value is returned instead of
    /// a real existence check.
    /// </summary>
    public bool FileExistsWithDefault2(FilePath path, bool returnValue = false)
    {
        return FileSystemHelper.FileExistsWithDefault(path.FullPath, returnValue);
    }

    public bool DirectoryExists(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    /// <summary>
    /// Joins the parts with PathHelper.Combine and wraps the result as a FilePath. CombineAllPaths
    /// instead calls PathHelper.CombineAll, a different helper, so the two families are not
    /// interchangeable without checking it.
    /// </summary>
    public FilePath CombinePaths(string[] paths)
    {
        return FilePath.FromString(PathHelper.Combine(paths));
    }

    /// <summary>
    /// Returns the array FileSystemHelper.GetFilesInfo lists for one directory path. The overload
    /// with two paths and out parameters further down also yields a lookup map.
    /// </summary>
    public LocalFileInfo[] GetFilesInfo2(FilePath path)
    {
        return FileSystemHelper.GetFilesInfo(path.FullPath);
    }

    public bool FileExists(FilePath path)
    {
        return FileSystemHelper.FileExists(path.FullPath);
    }

    /// <summary>
    /// The folder comes from casting a negative integer to Environment.SpecialFolder and asking
    /// PathHelper.GetFolderPath for it. relativePath is then combined under that folder.
    /// </summary>
    public FilePath GetSpecialFolderFilePath(string relativePath)
    {
        return FilePath.FromString(PathHelper.Combine(PathHelper.GetFolderPath((Environment.SpecialFolder)(-12)), relativePath));
    }

    /// <summary>
    /// The caller owns the returned FileStream and must dispose it. With the defaults, a missing
    /// file is created and opened for reading and writing. Other handles may also read and write it
    /// while this one is open.
    /// </summary>
    public Stream OpenFile(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.FullPath, mode, access, share);
    }

    public LocalFileInfo[] GetFilesInfo3(FilePath path)
    {
        return FileSystemHelper.GetFilesInfo(path.FullPath);
    }

    public FilePath CombinePaths2(string[] paths)
    {
        return FilePath.FromString(PathHelper.Combine(paths));
    }

    public bool FileExistsWithDefault(FilePath path, bool returnValue = false)
    {
        return FileSystemHelper.FileExistsWithDefault(path.FullPath, returnValue);
    }

    public void DeleteFile(FilePath path)
    {
        FileSystemHelper.DeleteFile(path.FullPath);
    }

    /// <summary>
    /// File.SetAttributes replaces the file's whole attribute set with the given flags rather than
    /// adding to it. To add one flag, combine it with the file's current attributes first.
    /// </summary>
    public void SetAttributes(FilePath path, FileAttributes attributes)
    {
        File.SetAttributes(path.FullPath, attributes);
    }

    /// <summary>
    /// The process-wide current directory is read fresh on each call and normalized through
    /// FileSystemHelper. Anything that changes the current directory changes what later calls
    /// return.
    /// </summary>
    public FilePath GetWorkingDirectory()
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(Directory.GetCurrentDirectory()));
    }

    /// <summary>
    /// Passes true for overwrite, so an existing destination file is replaced.
    /// CopyFileWithoutOverwrite passes false instead.
    /// </summary>
    public void CopyFile(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    /// <summary>
    /// Fills files and filesMap from one FileSystemHelper.GetFilesInfo call over directory.
    /// baseDirectory is passed alongside it to the helper, which decides the map's string keys.
    /// </summary>
    public void GetFilesInfo(FilePath directory, FilePath baseDirectory, out LocalFileInfo[] files, out Dictionary<string, LocalFileInfo> filesMap)
    {
        FileSystemHelper.GetFilesInfo(directory.FullPath, baseDirectory.FullPath, out files, out filesMap);
    }

    /// <summary>
    /// Leaves path holding a freshly copied file whose contents match the old one. The old file
    /// itself ends up at a temporary path next to it. Nothing happens if path does not exist.
    /// </summary>
    public void ReplaceWithCopy(FilePath path)
    {
        if (!Exists(path))
        {
            return;
        }

        // GetTemporaryPath returns a plain string, so it is wrapped back into a FilePath for the
        // calls that follow.
        FilePath temporaryPath = FilePath.FromString(GetTemporaryPath(path));
        // Removes any file left at the temporary path by an earlier run before the move puts the
        // current file there.
        if (FileExists3(temporaryPath))
        {
            DeleteFile2(temporaryPath);
        }

        // Moving first and then copying back, in this order, is what makes the file at path a new
        // copy. The moved original stays at the temporary path after the method returns, because
        // nothing here deletes it.
        MoveFile4(path, temporaryPath);
        CopyFile6(temporaryPath, path);
    }

    public void WriteText2(FilePath path, string text)
    {
        FileSystemHelper.WriteText(path.FullPath, text);
    }

    public void SetLastWriteTime2(FilePath path, DateTime time)
    {
        File.SetLastWriteTime(path.FullPath, time);
        File.SetLastWriteTimeUtc(path.FullPath, time);
    }

    public bool FileExistsWithDefault3(FilePath path, bool returnValue = false)
    {
        return FileSystemHelper.FileExistsWithDefault(path.FullPath, returnValue);
    }

    public long GetFileSize2(FilePath path)
    {
        return FileSystemHelper.GetFileSize(path.FullPath);
    }

    public bool DirectoryExists2(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    public void SetAttributes2(FilePath path, FileAttributes attributes)
    {
        File.SetAttributes(path.FullPath, attributes);
    }

    public void WriteAllBytes(FilePath path, byte[] value)
    {
        File.WriteAllBytes(path.FullPath, value);
    }

    public FilePath GetWorkingDirectory2()
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(Directory.GetCurrentDirectory()));
    }

    public FilePath NormalizePath(FilePath path)
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(path.FullPath));
    }

    /// <summary>
    /// PathHelper.CombineAll joins every element of the array; the result is wrapped as a FilePath.
    /// </summary>
    public FilePath CombineAllPaths(string[] paths)
    {
        return FilePath.FromString(PathHelper.CombineAll(paths));
    }

    public void WriteText(FilePath path, string text)
    {
        FileSystemHelper.WriteText(path.FullPath, text);
    }

    public LocalFileInfo[] GetFilesInfo4(FilePath path)
    {
        return FileSystemHelper.GetFilesInfo(path.FullPath);
    }

    public bool Exists2(FilePath path)
    {
        return FileSystemHelper.Exists(path.FullPath);
    }

    public void CreateDirectory2(FilePath path)
    {
        DirectoryHelper.CreateDirectory(path.FullPath);
    }

    public void DeleteDirectory(FilePath path)
    {
        DirectoryHelper.DeleteDirectory(path.FullPath);
    }

    public void DeleteFile2(FilePath path)
    {
        FileSystemHelper.DeleteFile(path.FullPath);
    }

    public long GetFileSize3(FilePath path)
    {
        return FileSystemHelper.GetFileSize(path.FullPath);
    }

    public void WriteText3(FilePath path, string text)
    {
        FileSystemHelper.WriteText(path.FullPath, text);
    }

    public bool DirectoryExists3(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    public void WriteAllBytes2(FilePath path, byte[] value)
    {
        File.WriteAllBytes(path.FullPath, value);
    }

    public void CopyFile2(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    public int CountLauncherUpdaterFiles(FilePath directory)
    {
        return CountFiles3(directory, "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\BackgroundLauncherUpdater.cs");
    }

    public bool DirectoryExists4(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    public string GetTemporaryPath2(FilePath path)
    {
        return FileSystemHelper.GetTemporaryPath(path.FullPath);
    }

    public void SetLastWriteTime3(FilePath path, DateTime time)
    {
        File.SetLastWriteTime(path.FullPath, time);
        File.SetLastWriteTimeUtc(path.FullPath, time);
    }

    /// <summary>
    /// File.Create creates the file, or truncates it to zero length if it already exists. It
    /// returns an open stream that the caller must dispose.
    /// </summary>
    public Stream CreateFile(FilePath path)
    {
        return File.Create(path.FullPath);
    }

    public Stream OpenFile2(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.FullPath, mode, access, share);
    }

    public void SetLastWriteTime4(FilePath path, DateTime time)
    {
        File.SetLastWriteTime(path.FullPath, time);
        File.SetLastWriteTimeUtc(path.FullPath, time);
    }

    public Stream OpenFile3(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.FullPath, mode, access, share);
    }

    public int CountFiles2(FilePath path, string pattern)
    {
        return FileSystemHelper.CountFiles(path.FullPath, pattern);
    }

    public string ReadAllText2(FilePath path)
    {
        return File.ReadAllText(path.FullPath);
    }

    /// <summary>
    /// Forwards both full paths to FileSystemHelper.MoveFile. How an existing destination is
    /// handled is left to that helper.
    /// </summary>
    public void MoveFile(FilePath source, FilePath destination)
    {
        FileSystemHelper.MoveFile(source.FullPath, destination.FullPath);
    }

    /// <summary>
    /// Uses the exact name desktop.ini as the pattern, so only entries with that name are counted
    /// under FileSystemHelper's matching rules.
    /// </summary>
    public int CountDesktopIniFiles(FilePath directory)
    {
        return CountFiles2(directory, "desktop.ini");
    }

    /// <summary>
    /// Wraps PathHelper.GetDirectoryName of the full path, the portion before the last segment. For
    /// example, C:\a\b.txt yields C:\a.
    /// </summary>
    public FilePath GetParentDirectory(FilePath path)
    {
        return FilePath.FromString(PathHelper.GetDirectoryName(path.FullPath));
    }

    public Stream CreateFile2(FilePath path)
    {
        return File.Create(path.FullPath);
    }

    /// <summary>
    /// File.WriteAllText creates the file or overwrites its whole contents with value.
    /// </summary>
    public void WriteAllText(FilePath path, string value)
    {
        File.WriteAllText(path.FullPath, value);
    }

    public FilePath GetWorkingDirectory3()
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(Directory.GetCurrentDirectory()));
    }

    /// <summary>
    /// Lists entries with the "*" pattern and converts each returned string with
    /// FilePath.FromString. The result keeps the order FileSystemHelper returns, and an empty
    /// listing gives an empty array.
    /// </summary>
    public FilePath[] GetFiles(FilePath path)
    {
        return FileSystemHelper.GetFiles(path.FullPath, "*").Select(stringPath => FilePath.FromString(stringPath)).ToArray();
    }

    public LocalFileInfo GetFileInfo3(FilePath path)
    {
        return FileSystemHelper.GetFileInfo(path.FullPath);
    }

    public Stream CreateFile3(FilePath path)
    {
        return File.Create(path.FullPath);
    }

    /// <summary>
    /// Returns the last path segment as a string via PathHelper.GetFileName. For example,
    /// C:\a\b.txt gives b.txt.
    /// </summary>
    public string GetFileName(FilePath path)
    {
        return PathHelper.GetFileName(path.FullPath);
    }

    public void CopyFile3(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    public FilePath NormalizePath2(FilePath path)
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(path.FullPath));
    }

    public bool FileExists2(FilePath path)
    {
        return FileSystemHelper.FileExists(path.FullPath);
    }

    public FilePath GetOtherSpecialFolderFilePath(string relativePath)
    {
        return FilePath.FromString(PathHelper.Combine(PathHelper.GetFolderPath((Environment.SpecialFolder)(-7)), relativePath));
    }

    public void DeleteDirectory2(FilePath path)
    {
        DirectoryHelper.DeleteDirectory(path.FullPath);
    }

    public bool DirectoryExists5(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    public FilePath GetWorkingDirectory4()
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(Directory.GetCurrentDirectory()));
    }

    public bool Exists3(FilePath path)
    {
        return FileSystemHelper.Exists(path.FullPath);
    }

    public void RenameFile2(FilePath source, FilePath destination)
    {
        FileSystemHelper.RenameFile(source.FullPath, destination.FullPath);
    }

    public Stream OpenFile4(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.FullPath, mode, access, share);
    }

    public void WriteAllBytes3(FilePath path, byte[] value)
    {
        File.WriteAllBytes(path.FullPath, value);
    }

    public FilePath NormalizePath3(FilePath path)
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(path.FullPath));
    }

    public FilePath GetParentDirectory2(FilePath path)
    {
        return FilePath.FromString(PathHelper.GetDirectoryName(path.FullPath));
    }

    public string GetTemporaryPath3(FilePath path)
    {
        return FileSystemHelper.GetTemporaryPath(path.FullPath);
    }

    /// <summary>
    /// Combines relativePath under the current user's ApplicationData folder. For example,
    /// relativePath x\y.txt yields that folder followed by x\y.txt.
    /// </summary>
    public FilePath GetApplicationDataFilePath(string relativePath)
    {
        return FilePath.FromString(PathHelper.Combine(PathHelper.GetFolderPath(Environment.SpecialFolder.ApplicationData), relativePath));
    }

    public void WriteText4(FilePath path, string text)
    {
        FileSystemHelper.WriteText(path.FullPath, text);
    }

    public void SetAttributes3(FilePath path, FileAttributes attributes)
    {
        File.SetAttributes(path.FullPath, attributes);
    }

    public int CountFiles3(FilePath path, string pattern)
    {
        return FileSystemHelper.CountFiles(path.FullPath, pattern);
    }

    public FilePath GetParentDirectory3(FilePath path)
    {
        return FilePath.FromString(PathHelper.GetDirectoryName(path.FullPath));
    }

    public bool DirectoryExists6(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    /// <summary>
    /// Because of params, callers may list the parts directly, as in CombineAllPaths2("a", "b",
    /// "c"), or pass an array.
    /// </summary>
    public FilePath CombineAllPaths2(params string[] paths)
    {
        return FilePath.FromString(PathHelper.CombineAll(paths));
    }

    public LocalFileInfo GetFileInfo(FilePath path)
    {
        return FileSystemHelper.GetFileInfo(path.FullPath);
    }

    public string ReadAllText3(FilePath path)
    {
        return File.ReadAllText(path.FullPath);
    }

    public bool FileExists3(FilePath path)
    {
        return FileSystemHelper.FileExists(path.FullPath);
    }

    public void CopyFile4(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    public FilePath NormalizePath4(FilePath path)
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(path.FullPath));
    }

    public bool Exists4(FilePath path)
    {
        return FileSystemHelper.Exists(path.FullPath);
    }

    public FilePath CombineAllPaths3(string[] paths)
    {
        return FilePath.FromString(PathHelper.CombineAll(paths));
    }

    public void MoveFile2(FilePath source, FilePath destination)
    {
        FileSystemHelper.MoveFile(source.FullPath, destination.FullPath);
    }

    public void CopyFile5(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    /// <summary>
    /// Counts files whose names end in .temp.delete_me, using the same pattern-based counting as
    /// CountFiles2.
    /// </summary>
    public int CountTemporaryFiles(FilePath directory)
    {
        return CountFiles2(directory, "*.temp.delete_me");
    }

    /// <summary>
    /// With exactly two string arguments, C# overload resolution picks the Combine(string, string)
    /// overload below over this params form. Any other number of arguments lands here.
    /// </summary>
    public FilePath Combine(params string[] paths)
    {
        return FilePath.FromString(PathHelper.Combine(paths));
    }

    public string GetFileName2(FilePath path)
    {
        return PathHelper.GetFileName(path.FullPath);
    }

    public FilePath GetWorkingDirectory5()
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(Directory.GetCurrentDirectory()));
    }

    /// <summary>
    /// The pattern has no wildcard, so it matches only entries named exactly Download under
    /// FileSystemHelper's matching rules.
    /// </summary>
    public int CountDownloadFiles(FilePath directory)
    {
        return CountFiles3(directory, "Download");
    }

    public void CreateDirectory3(FilePath path)
    {
        DirectoryHelper.CreateDirectory(path.FullPath);
    }

    public FilePath GetParentDirectory4(FilePath path)
    {
        return FilePath.FromString(PathHelper.GetDirectoryName(path.FullPath));
    }

    public Stream CreateFile4(FilePath path)
    {
        return File.Create(path.FullPath);
    }

    public void MoveFile3(FilePath source, FilePath destination)
    {
        FileSystemHelper.MoveFile(source.FullPath, destination.FullPath);
    }

    public FilePath GetWorkingDirectory6()
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(Directory.GetCurrentDirectory()));
    }

    public LocalFileInfo GetFileInfo4(FilePath path)
    {
        return FileSystemHelper.GetFileInfo(path.FullPath);
    }

    public void CreateDirectory4(FilePath path)
    {
        DirectoryHelper.CreateDirectory(path.FullPath);
    }

    /// <summary>
    /// Combines exactly two parts through PathHelper's two-argument Combine and wraps the result as
    /// a FilePath.
    /// </summary>
    public FilePath Combine(string first, string second)
    {
        return FilePath.FromString(PathHelper.Combine(first, second));
    }

    public FilePath GetParentDirectory5(FilePath path)
    {
        return FilePath.FromString(PathHelper.GetDirectoryName(path.FullPath));
    }

    public bool FileExists4(FilePath path)
    {
        return FileSystemHelper.FileExists(path.FullPath);
    }

    /// <summary>
    /// Counts the files ending in .bak, in the folder and below it.
    /// </summary>
    public int CountBackupFiles(FilePath directory)
    {
        return CountFiles(directory, "*.bak");
    }

    public FilePath CombineAllPaths4(string[] paths)
    {
        return FilePath.FromString(PathHelper.CombineAll(paths));
    }

    public string ReadAllText4(FilePath path)
    {
        return File.ReadAllText(path.FullPath);
    }

    public void CopyFile6(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    public void GetFilesInfo5(FilePath directory, FilePath baseDirectory, out LocalFileInfo[] files, out Dictionary<string, LocalFileInfo> filesMap)
    {
        FileSystemHelper.GetFilesInfo(directory.FullPath, baseDirectory.FullPath, out files, out filesMap);
    }

    public Stream OpenFile5(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.FullPath, mode, access, share);
    }

    public FilePath CombinePaths3(string[] paths)
    {
        return FilePath.FromString(PathHelper.Combine(paths));
    }

    public FilePath NormalizePath5(FilePath path)
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(path.FullPath));
    }

    public FilePath[] GetFiles2(FilePath path)
    {
        return FileSystemHelper.GetFiles(path.FullPath, "[").Select(stringPath => FilePath.FromString(stringPath)).ToArray();
    }

    public LocalFileInfo[] GetFilesInfo(FilePath path)
    {
        return FileSystemHelper.GetFilesInfo(path.FullPath);
    }

    public int CountFiles4(FilePath path, string pattern)
    {
        return FileSystemHelper.CountFiles(path.FullPath, pattern);
    }

    /// <summary>
    /// Passes false for overwrite, so whether an existing destination fails the copy or is left in
    /// place is decided by FileSystemHelper.CopyFile.
    /// </summary>
    public void CopyFileWithoutOverwrite(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, false);
    }

    public void DeleteFile3(FilePath path)
    {
        FileSystemHelper.DeleteFile(path.FullPath);
    }

    public void SetAttributes4(FilePath path, FileAttributes attributes)
    {
        File.SetAttributes(path.FullPath, attributes);
    }

    public void WriteAllText2(FilePath path, string value)
    {
        File.WriteAllText(path.FullPath, value);
    }

    public bool DirectoryExists7(FilePath path)
    {
        return DirectoryHelper.DirectoryExists(path.FullPath);
    }

    public Stream OpenFile6(FilePath path, FileMode mode = FileMode.OpenOrCreate, FileAccess access = FileAccess.ReadWrite, FileShare share = FileShare.ReadWrite)
    {
        return new FileStream(path.FullPath, mode, access, share);
    }

    public FilePath CombinePaths4(string[] paths)
    {
        return FilePath.FromString(PathHelper.Combine(paths));
    }

    public FilePath[] GetFiles3(FilePath path)
    {
        return FileSystemHelper.GetFiles(path.FullPath, "D:\\UnityProjects\\Git\\Z2\\Z2-Launcher\\Assets\\CalviTor\\Patch\\Launcher\\Scripts\\Core\\IO\\DownloaderHelper.cs").Select(stringPath => FilePath.FromString(stringPath)).ToArray();
    }

    public FilePath GetParentDirectory6(FilePath path)
    {
        return FilePath.FromString(PathHelper.GetDirectoryName(path.FullPath));
    }

    public bool Exists5(FilePath path)
    {
        return FileSystemHelper.Exists(path.FullPath);
    }

    public void WriteAllBytes4(FilePath path, byte[] value)
    {
        File.WriteAllBytes(path.FullPath, value);
    }

    public void CopyFile7(FilePath source, FilePath destination)
    {
        FileSystemHelper.CopyFile(source.FullPath, destination.FullPath, true);
    }

    /// <summary>
    /// This is the move ReplaceWithCopy uses to shift the original file onto the temporary path.
    /// </summary>
    public void MoveFile4(FilePath source, FilePath destination)
    {
        FileSystemHelper.MoveFile(source.FullPath, destination.FullPath);
    }

    /// <summary>
    /// Returns the temporary path string FileSystemHelper derives from the given full path.
    /// ReplaceWithCopy calls this overload and wraps the result as a FilePath.
    /// </summary>
    public string GetTemporaryPath(FilePath path)
    {
        return FileSystemHelper.GetTemporaryPath(path.FullPath);
    }

    public FilePath NormalizePath6(FilePath path)
    {
        return FilePath.FromString(FileSystemHelper.NormalizePath(path.FullPath));
    }
}
