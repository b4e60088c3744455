using System;
using System.IO;

public static class DirectoryHelper
{
    public static bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    public static void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Deletes the directory with everything in it; a missing directory is left alone.
    /// </summary>
    public static void DeleteDirectory(string path)
    {
        if (Directory.Exists(path))
        {
            Directory.Delete(path, true);
        }
    }

    /// <summary>
    /// Creates the directory when it is missing, then writes and deletes a file in it. A failure
    /// gives false, or is thrown when throwIfFails.
    /// </summary>
    public static bool IsDirectoryWritable(string path, bool throwIfFails)
    {
        try
        {
            Directory.CreateDirectory(path);
            string probe = Path.Combine(path, Path.GetRandomFileName());
            File.WriteAllText(probe, string.Empty);
            File.Delete(probe);
            return true;
        }
        catch (Exception e) when (!throwIfFails && (e is IOException || e is UnauthorizedAccessException))
        {
            return false;
        }
    }
}
