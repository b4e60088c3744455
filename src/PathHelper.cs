using System;
using System.IO;

public static class PathHelper
{
    /// <summary>
    /// A rooted segment starts the path again, as Path.Combine does.
    /// </summary>
    public static string Combine(params string[] paths)
    {
        return Path.Combine(paths);
    }

    /// <summary>
    /// Keeps every segment, rooted or not, joined by separators.
    /// </summary>
    public static string CombineAll(string[] paths)
    {
        return Path.Join(paths);
    }

    public static string GetFolderPath(Environment.SpecialFolder folder)
    {
        return Environment.GetFolderPath(folder);
    }

    public static string GetDirectoryName(string path)
    {
        return Path.GetDirectoryName(path);
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }
}
