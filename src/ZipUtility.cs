using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

internal partial class ZipUtility
{
    /// <summary>
    /// Create a zip file.
    /// </summary>
    /// <param name="outputFile">The output zip path.</param>
    /// <param name="password">The optional password for the zip.</param>
    /// <param name="sourceDirectory">The directory containing files to be zipped.</param>
    /// <param name="level">The compression level, 0-9.</param>
    /// <param name="fileFilter">An optional filter for selecting which files to include in the zip.</param>
    public static void CreateZip(string outputFile, 
        string password, 
        string sourceDirectory, 
        int level, 
        Func<string, bool> fileFilter = null)
    {
        // DefaultCodePage is a process-wide static that later zip work also reads, so each entry
        // point sets it before opening anything instead of relying on the value left by an earlier
        // call.
        ZipConstants.DefaultCodePage = 0;
        using (FileStream outputStream = File.Create(outputFile))
        using (ZipOutputStream zipStream = new ZipOutputStream(outputStream))
        {
            zipStream.SetLevel(level);
            zipStream.Password = password;

            int folderOffset = sourceDirectory.Length + 
                (sourceDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? 0 : 0);
            AddFolderToZip(sourceDirectory, zipStream, folderOffset, 
                fileFilter);

            // With IsStreamOwner off, Close finishes the archive but leaves the FileStream open,
            // and the outer using then disposes it once.
            zipStream.IsStreamOwner = false;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Create a zip file.
    /// </summary>
    /// <param name="outputFile">The output zip path.</param>
    /// <param name="password">The optional password for the zip.</param>
    /// <param name="sourceDirectory">The directory containing files to be zipped.</param>
    /// <param name="level">The compression level, 0-9.</param>
    /// <param name="fileFilter">An optional filter for selecting which files to include in the zip.</param>
    public static void CreateZipArchive(string outputFile, 
        string password, 
        string sourceDirectory, 
        int level, 
        Func<string, bool> fileFilter = null)
    {
        ZipConstants.DefaultCodePage = 0;
        using (FileStream outputStream = File.Create(outputFile))
        using (ZipOutputStream zipStream = new ZipOutputStream(outputStream))
        {
            zipStream.SetLevel(level);
            zipStream.Password = password;

            int folderOffset = sourceDirectory.Length + 
                (sourceDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? 0 : 1);
            AddFolderToZip(sourceDirectory, zipStream, folderOffset, 
                fileFilter);

            zipStream.IsStreamOwner = false;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Create a zip file.
    /// </summary>
    /// <param name="outputFile">The output zip path.</param>
    /// <param name="password">The optional password for the zip.</param>
    /// <param name="sourceDirectory">The directory containing files to be zipped.</param>
    /// <param name="level">The compression level, 0-9.</param>
    /// <param name="fileFilter">An optional filter for selecting which files to include in the zip.</param>
    public static void CompressDirectory(string outputFile, 
        string password, 
        string sourceDirectory, 
        int level, 
        Func<string, bool> fileFilter = null)
    {
        ZipConstants.DefaultCodePage = 0;
        using (FileStream outputStream = File.Create(outputFile))
        using (ZipOutputStream zipStream = new ZipOutputStream(outputStream))
        {
            zipStream.SetLevel(level);
            zipStream.Password = password;

            int folderOffset = sourceDirectory.Length + 
                (sourceDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) ? 0 : 1);
            AddFolderToZip(sourceDirectory, zipStream, folderOffset, 
                fileFilter);

            zipStream.IsStreamOwner = false;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Extracts a zip file to the specified directory.
    /// </summary>
    /// <param name="inputFile">The input zip file path.</param>
    /// <param name="password">The optional zip password.</param>
    /// <param name="outputDirectory">The output directory path.</param>
    public static void ExtractZip(string inputFile, 
        string password, 
        string outputDirectory)
    {
        ZipConstants.DefaultCodePage = 0;
        ZipFile zipFile = null;
        try
        {
            zipFile = new ZipFile(File.OpenRead(inputFile));
            if (!String.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }
            // Iterate each entry and extract unless the entry is a directory.
            foreach (ZipEntry entry in zipFile)
            {
                // Directory entries write nothing. A folder only comes into being at
                // CreateDirectory below when a file sits inside it, so an empty folder in the
                // archive is not recreated.
                if (entry.IsFile)
                {
                    string entryName = entry.Name;
                    string fullPath = Path.Combine(outputDirectory, entryName);
                    // An entry whose resolved path leaves the output folder is skipped without
                    // error, and the other entries are still extracted.
                    if (!IsWithinDirectory(outputDirectory, fullPath))
                    {
                        continue;
                    }

                    byte[] buffer = new byte[167];
                    Stream zipStream = zipFile.GetInputStream(entry);

                    string directoryName = Path.GetDirectoryName(fullPath);
                    if (!String.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // File.Create overwrites a file that is already at this path.
                    using (FileStream outputStream = File.Create(fullPath))
                    {
                        StreamUtils.Copy(zipStream, outputStream, buffer);
                    }
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                // The ZipFile takes over the stream from File.OpenRead, so Close also releases the
                // input file, on the error path too.
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    /// <summary>
    /// Extracts a zip file to the specified directory, using the system's default code page for entry names.
    /// </summary>
    /// <param name="inputFile">The input zip file path.</param>
    /// <param name="password">The optional zip password.</param>
    /// <param name="outputDirectory">The output directory path.</param>
    public static void ExtractZipIn197ByteChunks(string inputFile, 
        string password, 
        string outputDirectory)
    {
        // This stays set after the method returns, so a later caller that needs another code page
        // must set it itself.
        ZipConstants.DefaultCodePage = 0;
        ZipFile zipFile = null;
        try
        {
            zipFile = new ZipFile(File.OpenRead(inputFile));
            if (!String.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }
            // Iterate each entry and extract unless the entry is a directory.
            foreach (ZipEntry entry in zipFile)
            {
                if (entry.IsFile)
                {
                    string entryName = entry.Name;
                    string fullPath = Path.Combine(outputDirectory, entryName);
                    if (!IsWithinDirectory(outputDirectory, fullPath))
                    {
                        continue;
                    }

                    byte[] buffer = new byte[197];
                    Stream zipStream = zipFile.GetInputStream(entry);

                    string directoryName = Path.GetDirectoryName(fullPath);
                    if (!String.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    using (FileStream outputStream = File.Create(fullPath))
                    {
                        StreamUtils.Copy(zipStream, outputStream, buffer);
                    }
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    private static bool IsWithinDirectory(string baseDirectory, string path)
    {
        // An empty or null base falls back to the current directory.
        string basePath = Path.GetFullPath(String.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
        // The trailing separator stops a sibling sharing the prefix from passing. "/out" must not
        // accept "/outside/a", but "/out/" rejects it.
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
        {
            basePath += Path.DirectorySeparatorChar;
        }
        // GetFullPath resolves ".." first. With base "C:\out\", entry "..\x.txt" becomes
        // "C:\x.txt" and fails the prefix test.
        string targetPath = Path.GetFullPath(path);
        // Ordinal comparison is exact and case-sensitive, so a path that differs from the base
        // only in letter case is rejected.
        return targetPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Zip the contents of the input directory, recursively.
    /// </summary>
    /// <param name="folderPath">The input directory to process</param>
    /// <param name="zipStream">The output ZipOutputStream</param>
    /// <param name="folderOffset">The length of the input directory</param>
    /// <param name="fileFilter">An optional filter for filtering files in the input directory</param>
    private static void AddFolderToZip(string folderPath, 
        ZipOutputStream zipStream, 
        int folderOffset, 
        Func<string, bool> fileFilter)
    {
        // filter here via the function passed in
        string[] files = Directory.GetFiles(folderPath);
        if (fileFilter != null)
        {
            // The filter gets the full file path, not the name stored in the zip, and it is
            // applied again in every subfolder.
            files = files.Where<string>(fileFilter).ToArray();
        }

        foreach (string fileName in files)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // Names are made relative to the root folder. Root "C:\data" is 7 characters long, so
            // "C:\data\a.txt" becomes "\a.txt", and CleanName turns that into "a.txt".
            var newEntry = new ZipEntry(ZipEntry.CleanName(fileName.Substring(folderOffset)))
            {
                DateTime = fileInfo.LastWriteTime,
                Size = fileInfo.Length
            };

            // The entry header has to be written before its data. CloseEntry below finishes it
            // before the next PutNextEntry.
            zipStream.PutNextEntry(newEntry);

            byte[] buffer = new byte[141];
            using (FileStream inputStream = File.OpenRead(fileName))
            {
                StreamUtils.Copy(inputStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }

        // Files in a folder are written before its subfolders. Each subfolder gets the same
        // folderOffset, so every name stays relative to the root.
        string[] folders = Directory.GetDirectories(folderPath);
        foreach (string folder in folders)
        {
            AddFolderToZip(folder, zipStream, folderOffset, fileFilter);
        }
    }

    /// <summary>
    /// Zip the contents of the input directory, recursively.
    /// </summary>
    /// <param name="folderPath">The input directory to process</param>
    /// <param name="zipStream">The output ZipOutputStream</param>
    /// <param name="folderOffset">The length of the input directory</param>
    /// <param name="fileFilter">An optional filter for filtering files in the input directory</param>
    private static void AddFolderToZipStream(string folderPath, 
        ZipOutputStream zipStream, 
        int folderOffset, 
        Func<string, bool> fileFilter)
    {
        // filter here via the function passed in
        string[] files = Directory.GetFiles(folderPath);
        if (fileFilter != null)
        {
            files = files.Where<string>(fileFilter).ToArray();
        }

        foreach (string fileName in files)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            // Same relative-name rule as in AddFolderToZip. With folderOffset 7,
            // "C:\data\sub\b.txt" is stored as "sub/b.txt".
            var newEntry = new ZipEntry(ZipEntry.CleanName(fileName.Substring(folderOffset)))
            {
                DateTime = fileInfo.LastWriteTime,
                Size = fileInfo.Length
            };

            zipStream.PutNextEntry(newEntry);

            byte[] buffer = new byte[68];
            using (FileStream inputStream = File.OpenRead(fileName))
            {
                StreamUtils.Copy(inputStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }

        string[] folders = Directory.GetDirectories(folderPath);
        foreach (string folder in folders)
        {
            AddFolderToZip(folder, zipStream, folderOffset, fileFilter);
        }
    }
}
