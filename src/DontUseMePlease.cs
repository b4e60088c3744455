/*
 * Packs a directory tree into a zip archive and unpacks zip archives into a folder, using
 * SharpZipLib. Each create method opens the target file, configures a ZipOutputStream, computes
 * how many leading characters to strip from source paths, and hands off to a recursive helper that
 * writes each file as an entry and then descends into subdirectories. Each extract method walks a
 * ZipFile's entries, maps file entries to disk paths through GetEntryPath, and copies their data
 * out. The public methods vary in that offset, the stream ownership set before closing, and buffer
 * size.
 */
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

static partial class DontUseMePlease
{
    /// <summary>
    /// Writes each file directly in folderPath that passes the filter as one entry, then recurses
    /// into each subdirectory with the same stream, offset and filter. Directory.GetFiles and
    /// GetDirectories return paths beginning with the folderPath they were given, so the offset
    /// computed from the root folder strips the same prefix at every depth. The filter sees each
    /// file's full path and is not applied to directories, so every subdirectory is visited even
    /// when none of its files pass.
    /// </summary>
    static void CompressFolderTreeIn4096ByteChunks(string folderPath, ZipOutputStream zipStream, int folderOffset, System.Func<string, bool> filter)
    {
        int bufferSize = 4096;

        // Only files at this level are listed, in an order the file system decides, so entry order
        // can differ between systems.
        string[] paths = Directory.GetFiles(folderPath);

        // A null filter keeps every file.
        if (filter is not null)
        {
            paths = paths.Where(filter).ToArray();
        }

        for (int i=0; i<paths.Length; i++)
        {
            string filePath = paths[i];
            // Example: with root "/data" and offset 6, "/data/sub/a.txt" gives the entry name
            // "sub/a.txt" below; the FileInfo supplies the timestamp and length recorded in the
            // entry header.
            FileInfo fileInfo = new(filePath);

            // Make the name in zip based on the working directory
            ZipEntry entry = new(ZipEntry.CleanName(filePath.Substring(folderOffset)));

            // Note old dates can fail to be stored due to a known problem in the SharpZipLib, discussed here:
            // https://github.com/icsharpcode/SharpZipLib/issues/282
            entry.DateTime = fileInfo.LastWriteTime;

            // Note the zip format stores 2 second granularity
            entry.Size = fileInfo.Length;

            // Starts the entry with the header fields set above; everything written to zipStream
            // from here belongs to this entry until CloseEntry.
            zipStream.PutNextEntry(entry);

            // A fresh buffer is allocated per file; its size only bounds each read and write
            // during the copy.
            byte[] buffer = new byte[bufferSize];

            // Zip the file in buffered chunks
            // the "using" will close the stream even if an exception occurs
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                // Copy reads the file through the buffer until end of stream and writes each chunk
                // to zipStream, which compresses at the configured level.
                StreamUtils.Copy(fileStream, zipStream, buffer);
            }

            // Finishes this entry so the next PutNextEntry can start; an exception during the copy
            // skips this call and propagates out of the whole traversal.
            zipStream.CloseEntry();
        }

        // Add subdirectories
        paths = Directory.GetDirectories(folderPath);
        
        for (int i=0; i<paths.Length; i++)
        {
            // Recursion depth equals directory nesting depth, and a subfolder's entries follow all
            // files of the current folder.
            CompressFolderTreeIn4096ByteChunks(paths[i], zipStream, folderOffset, filter);
        }
    }

    /// <summary>
    /// Zips folderPath into a new file at zipPath, with the offset equal to folderPath.Length
    /// whether or not it ends in a separator: "/data" gives 5, so "/data/sub/a.txt" is named from
    /// "/sub/a.txt" before cleaning, while "/data/" gives 6 and the name starts at "sub".
    /// </summary>
    public static void CreateZipNotOwningFile(string zipPath, string password, string folderPath, int level, System.Func<string, bool> filter = null)
    {
        // This static setting is process-wide; every method here assigns the same value, so
        // calls running in parallel leave each other's entry name encoding as it is.
        ZipConstants.DefaultCodePage = 0;

        // File.Create truncates any existing file at zipPath.
        using (FileStream fileStream = File.Create(zipPath))
        {
            using var zipStream = new ZipOutputStream(fileStream);
            // The level is passed through unchanged; SharpZipLib accepts 0 (store only) to 9 (best
            // compression).
            zipStream.SetLevel(level);
            zipStream.Password = password;

            // Offset of the entry names within the source paths
            int folderOffset = folderPath.Length + (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())? 0 : 0);

            CompressFolderTreeIn4096ByteChunks(
                folderPath,
                zipStream,
                folderOffset,
                filter);

            // With IsStreamOwner false, Close finishes the archive, writing its central directory,
            // but leaves fileStream open for the enclosing using to close.
            zipStream.IsStreamOwner = false;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Same flow as CreateZipNotOwningFile but the offset also skips the separator: "/data" gives 5
    /// + 1 = 6 and "/data/" gives 6 + 0 = 6, so "/data/sub/a.txt" becomes "sub/a.txt" either way.
    /// </summary>
    public static void CreateZipPastSeparatorOwningFile(string zipPath, string password, string folderPath, int level, System.Func<string, bool> filter = null)
    {
        ZipConstants.DefaultCodePage = 0;

        using (FileStream fileStream = File.Create(zipPath))
        {
            using var zipStream = new ZipOutputStream(fileStream);
            zipStream.SetLevel(level);
            zipStream.Password = password;

            // Offset of the entry names within the source paths
            int folderOffset = folderPath.Length + (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())? 0 : 1);

            CompressFolderTreeIn4096ByteChunks(
                folderPath,
                zipStream,
                folderOffset,
                filter);

            // IsStreamOwner true makes Close also close fileStream; the outer using then disposes
            // an already closed stream.
            zipStream.IsStreamOwner = true;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Maps an entry name to an absolute path under outputFolder, or returns null when it would
    /// land outside it; a null or empty outputFolder means the current directory.
    /// </summary>
    private static string GetEntryPath(string outputFolder, string entryName)
    {
        string baseFolder = Path.GetFullPath(string.IsNullOrEmpty(outputFolder) ? "." : outputFolder);
        // The prefix ends in a separator so a sibling such as "/out2/x" does not count as inside
        // "/out".
        string basePrefix = baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseFolder : baseFolder + Path.DirectorySeparatorChar;
        // GetFullPath resolves ".." segments: with base "/out", "a/b.txt" becomes "/out/a/b.txt"
        // and is kept, while "../x.txt" becomes "/x.txt" and fails the prefix test; a rooted entry
        // name replaces the base in Path.Combine and is checked the same way.
        string fullPath = Path.GetFullPath(Path.Combine(baseFolder, entryName));
        // The ordinal comparison is case-sensitive, so a path differing from the base only in
        // letter case is rejected.
        return fullPath.StartsWith(basePrefix, System.StringComparison.Ordinal) ? fullPath : null;
    }

    /// <summary>
    /// Unpacks every file entry of the archive at zipPath into outputFolder, creating subfolders as
    /// needed and overwriting files of the same name.
    /// </summary>
    public static void ExtractZip(string zipPath, string password, string outputFolder)
    {
        ZipConstants.DefaultCodePage = 0;

        ZipFile zipFile = null;
        try
        {
            zipFile = new ZipFile(File.OpenRead(zipPath));

            // An empty password is treated as none, leaving the property at its default.
            if (!string.IsNullOrEmpty(password))
                zipFile.Password = password;

            foreach (ZipEntry entry in zipFile)
            {
                // Ignore directories
                if (entry.IsFile)
                {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[4096];

                    // Entries whose names resolve outside outputFolder are skipped rather than
                    // stopping the extraction.
                    string fullPath = GetEntryPath(outputFolder, entryName);
                    if (fullPath == null)
                        continue;

                    Stream entryStream = zipFile.GetInputStream(entry);
                    // Parent folders come from the resolved path, because directory entries are
                    // skipped and need not be present in the archive.
                    string directoryName = Path.GetDirectoryName(fullPath);

                    if (!string.IsNullOrEmpty(directoryName))
                        Directory.CreateDirectory(directoryName);

                    // File.Create truncates an existing file, so a later entry with the same
                    // resolved path replaces an earlier one.
                    using (FileStream outputStream = File.Create(fullPath))
                    {
                        StreamUtils.Copy(entryStream, outputStream, buffer);
                    }
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                // Setting ownership before Close makes it also close the stream from
                // File.OpenRead; this runs whenever the ZipFile was constructed, even if copying
                // throws.
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    /// <summary>
    /// Same steps as ExtractZip, with the buffer size held in a local.
    /// </summary>
    public static void ExtractZipIn4096ByteChunks(string zipPath, string password, string outputFolder)
    {
        int bufferSize = 4096;

        ZipConstants.DefaultCodePage = 0;

        ZipFile zipFile = null;
        try
        {
            zipFile = new ZipFile(File.OpenRead(zipPath));

            if (!string.IsNullOrEmpty(password))
                zipFile.Password = password;

            foreach (ZipEntry entry in zipFile)
            {
                // Ignore directories
                if (entry.IsFile)
                {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[bufferSize];

                    string fullPath = GetEntryPath(outputFolder, entryName);
                    if (fullPath == null)
                        continue;

                    Stream entryStream = zipFile.GetInputStream(entry);
                    string directoryName = Path.GetDirectoryName(fullPath);

                    if (!string.IsNullOrEmpty(directoryName))
                        Directory.CreateDirectory(directoryName);

                    using (FileStream outputStream = File.Create(fullPath))
                    {
                        StreamUtils.Copy(entryStream, outputStream, buffer);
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

    /// <summary>
    /// Same as CreateZipPastSeparatorOwningFile, except Close leaves the file stream open for the
    /// enclosing using to close.
    /// </summary>
    public static void CreateZipPastSeparatorNotOwningFile(string zipPath, string password, string folderPath, int level, System.Func<string, bool> filter = null)
    {
        ZipConstants.DefaultCodePage = 0;

        using (FileStream fileStream = File.Create(zipPath))
        {
            using var zipStream = new ZipOutputStream(fileStream);
            zipStream.SetLevel(level);
            zipStream.Password = password;

            // Offset of the entry names within the source paths
            int folderOffset = folderPath.Length + (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())? 0 : 1);

            CompressFolderTreeIn4096ByteChunks(
                folderPath,
                zipStream,
                folderOffset,
                filter);

            zipStream.IsStreamOwner = false;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Same per-file steps as CompressFolderTreeIn4096ByteChunks with a 185-byte copy buffer for
    /// files directly in folderPath; subdirectories are handed to
    /// CompressFolderTreeIn4096ByteChunks, so deeper files are copied with 4096-byte buffers.
    /// </summary>
    static void CompressFolderFilesIn185ByteChunks(string folderPath, ZipOutputStream zipStream, int folderOffset, System.Func<string, bool> filter)
    {
        int bufferSize = 185;

        string[] paths = Directory.GetFiles(folderPath);

        if (filter is not null)
        {
            paths = paths.Where(filter).ToArray();
        }

        for (int i=0; i<paths.Length; i++)
        {
            string filePath = paths[i];
            FileInfo fileInfo = new(filePath);

            // Make the name in zip based on the working directory
            ZipEntry entry = new(ZipEntry.CleanName(filePath.Substring(folderOffset)));

            // Note old dates can fail to be stored due to a known problem in the SharpZipLib, discussed here:
            // https://github.com/icsharpcode/SharpZipLib/issues/282
            entry.DateTime = fileInfo.LastWriteTime;

            // Note the zip format stores 2 second granularity
            entry.Size = fileInfo.Length;

            zipStream.PutNextEntry(entry);

            byte[] buffer = new byte[bufferSize];

            // Zip the file in buffered chunks
            // the "using" will close the stream even if an exception occurs
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                StreamUtils.Copy(fileStream, zipStream, buffer);
            }

            zipStream.CloseEntry();
        }

        // Add subdirectories
        paths = Directory.GetDirectories(folderPath);
        
        for (int i=0; i<paths.Length; i++)
        {
            CompressFolderTreeIn4096ByteChunks(paths[i], zipStream, folderOffset, filter);
        }
    }

    /// <summary>
    /// Matches CreateZipPastSeparatorOwningFile step for step: the offset skips the separator and
    /// Close also closes the file stream.
    /// </summary>
    public static void ZipFolderPastSeparatorOwningFile(string zipPath, string password, string folderPath, int level, System.Func<string, bool> filter = null)
    {
        ZipConstants.DefaultCodePage = 0;

        using (FileStream fileStream = File.Create(zipPath))
        {
            using var zipStream = new ZipOutputStream(fileStream);
            zipStream.SetLevel(level);
            zipStream.Password = password;

            // Offset of the entry names within the source paths
            int folderOffset = folderPath.Length + (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())? 0 : 1);

            CompressFolderTreeIn4096ByteChunks(
                folderPath,
                zipStream,
                folderOffset,
                filter);

            zipStream.IsStreamOwner = true;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Uses the folder-length offset of CreateZipNotOwningFile, but Close also closes the file
    /// stream.
    /// </summary>
    public static void CreateZipOwningFile(string zipPath, string password, string folderPath, int level, System.Func<string, bool> filter = null)
    {
        ZipConstants.DefaultCodePage = 0;

        using (FileStream fileStream = File.Create(zipPath))
        {
            using var zipStream = new ZipOutputStream(fileStream);
            zipStream.SetLevel(level);
            zipStream.Password = password;

            // Offset of the entry names within the source paths
            int folderOffset = folderPath.Length + (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())? 0 : 0);

            CompressFolderTreeIn4096ByteChunks(
                folderPath,
                zipStream,
                folderOffset,
                filter);

            zipStream.IsStreamOwner = true;
            zipStream.Close();
        }
    }

    /// <summary>
    /// Writes the files directly in folderPath with 4096-byte buffers, then passes each
    /// subdirectory to CompressFolderFilesIn185ByteChunks, which in turn uses
    /// CompressFolderTreeIn4096ByteChunks for anything deeper.
    /// </summary>
    static void CompressFolderFilesIn4096ByteChunks(string folderPath, ZipOutputStream zipStream, int folderOffset, System.Func<string, bool> filter)
    {
        string[] paths = Directory.GetFiles(folderPath);

        if (filter is not null)
        {
            paths = paths.Where(filter).ToArray();
        }

        for (int i=0; i<paths.Length; i++)
        {
            string filePath = paths[i];
            FileInfo fileInfo = new(filePath);

            // Make the name in zip based on the working directory
            ZipEntry entry = new(ZipEntry.CleanName(filePath.Substring(folderOffset)));

            // Note old dates can fail to be stored due to a known problem in the SharpZipLib, discussed here:
            // https://github.com/icsharpcode/SharpZipLib/issues/282
            entry.DateTime = fileInfo.LastWriteTime;

            // Note the zip format stores 2 second granularity
            entry.Size = fileInfo.Length;

            zipStream.PutNextEntry(entry);

            byte[] buffer = new byte[4096];

            // Zip the file in buffered chunks
            // the "using" will close the stream even if an exception occurs
            using (FileStream fileStream = File.OpenRead(filePath))
            {
                StreamUtils.Copy(fileStream, zipStream, buffer);
            }

            zipStream.CloseEntry();
        }

        // Add subdirectories
        paths = Directory.GetDirectories(folderPath);
        
        for (int i=0; i<paths.Length; i++)
        {
            CompressFolderFilesIn185ByteChunks(paths[i], zipStream, folderOffset, filter);
        }
    }

    /// <summary>
    /// Same steps as ExtractZip with a 159-byte buffer, so each read and write moves at most 159
    /// bytes.
    /// </summary>
    public static void ExtractZipIn159ByteChunks(string zipPath, string password, string outputFolder)
    {
        int bufferSize = 159;

        ZipConstants.DefaultCodePage = 0;

        ZipFile zipFile = null;
        try
        {
            zipFile = new ZipFile(File.OpenRead(zipPath));

            if (!string.IsNullOrEmpty(password))
                zipFile.Password = password;

            foreach (ZipEntry entry in zipFile)
            {
                // Ignore directories
                if (entry.IsFile)
                {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[bufferSize];

                    string fullPath = GetEntryPath(outputFolder, entryName);
                    if (fullPath == null)
                        continue;

                    Stream entryStream = zipFile.GetInputStream(entry);
                    string directoryName = Path.GetDirectoryName(fullPath);

                    if (!string.IsNullOrEmpty(directoryName))
                        Directory.CreateDirectory(directoryName);

                    using (FileStream outputStream = File.Create(fullPath))
                    {
                        StreamUtils.Copy(entryStream, outputStream, buffer);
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

    /// <summary>
    /// Same as CreateZipPastSeparatorNotOwningFile: the offset skips the separator after the folder
    /// path, and Close leaves the file stream for the using block.
    /// </summary>
    public static void ZipFolderPastSeparatorNotOwningFile(string zipPath, string password, string folderPath, int level, System.Func<string, bool> filter = null)
    {
        ZipConstants.DefaultCodePage = 0;

        using (FileStream fileStream = File.Create(zipPath))
        {
            using var zipStream = new ZipOutputStream(fileStream);
            zipStream.SetLevel(level);
            zipStream.Password = password;

            // Offset of the entry names within the source paths
            int folderOffset = folderPath.Length + (folderPath.EndsWith(Path.DirectorySeparatorChar.ToString())? 0 : 1);

            CompressFolderTreeIn4096ByteChunks(
                folderPath,
                zipStream,
                folderOffset,
                filter);

            zipStream.IsStreamOwner = false;
            zipStream.Close();
        }
    }
}
