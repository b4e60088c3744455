internal partial class ZipHelper {
    /// <summary>
    /// Writes each file directly in folderPath as its own entry, copying it in 104-byte chunks.
    /// Each subfolder then goes to CompressFolderTreeIn155ByteChunks, so files below this level are
    /// copied with 155-byte buffers instead.
    /// </summary>
    private static void CompressFolderFilesIn104ByteChunks(string folderPath, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream, int pathOffset, System.Func<string, bool> filter) {
        string[] files = System.IO.Directory.GetFiles(folderPath);
        if (filter != null) {
            // The filter sees the full paths returned by GetFiles and only decides which files are
            // kept. Subfolders are walked whatever the filter returns, and a null filter keeps
            // every file.
            files = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Where<string>(files, filter));
        }
        string[] paths = files;
        int index = 0;
        for (; index < paths.Length; index++) {
            string filePath = paths[index];
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            // pathOffset removes the source-folder prefix. For example, with source C:\data the
            // offset is 8, so C:\data\a\b.txt becomes a\b.txt. CleanName then turns that into a
            // zip-style relative name, a/b.txt.
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(filePath.Substring(pathOffset)));
            entry.DateTime = fileInfo.LastWriteTime;
            // Size and DateTime are set before PutNextEntry so the header written for this entry
            // carries them.
            entry.Size = fileInfo.Length;
            // The order matters: PutNextEntry, then the file's bytes, then CloseEntry. Whatever is
            // written in between belongs to this entry.
            zipStream.PutNextEntry(entry);
            // The buffer only sets how much is read per pass. A 1000-byte file takes ten reads
            // here: nine full 104-byte reads (936 bytes) and a last one of 64.
            byte[] buffer = new byte[104];
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath)) {
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
        // Subfolders are handled only after all of this folder's files, so a folder's files
        // precede its subfolders' files in the archive.
        paths = System.IO.Directory.GetDirectories(folderPath);
        index = 0;
        for (; index < paths.Length; index++) {
            CompressFolderTreeIn155ByteChunks(paths[index], zipStream, pathOffset, filter);
        }
    }
    /// <summary>
    /// Opens the archive at zipPath and writes each file entry under targetFolder, copying through
    /// a 195-byte buffer. Entries whose resolved path falls outside targetFolder are skipped.
    /// </summary>
    public static void ExtractZipOemCodePageIn195ByteChunks(string zipPath, string password, string targetFolder) {
        // DefaultCodePage is a static library setting and is not restored afterwards. It therefore
        // also applies to every later zip operation in the process, including ones in the other
        // methods here.
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 1;
        ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
        try {
            // The FileStream opened here is not held in its own variable. It is released only by
            // the Close in the finally block, which runs with IsStreamOwner set to true.
            zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(System.IO.File.OpenRead(zipPath));
            // A null or empty password leaves the archive's password unset.
            if (!string.IsNullOrEmpty(password)) {
                zipFile.Password = password;
            }
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile) {
                // Directory entries are skipped, so empty folders stored in the archive are not
                // recreated. Folders appear only as parents of extracted files.
                if (entry.IsFile) {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[195];
                    // If entryName is rooted, Path.Combine returns it unchanged. The check below
                    // then rejects it unless it happens to lie inside targetFolder.
                    string outputPath = System.IO.Path.Combine(targetFolder, entryName);
                    // For example, an entry named ../x.txt resolves above targetFolder and is
                    // skipped without any error.
                    if (!IsWithinFolder(targetFolder, outputPath)) {
                        continue;
                    }
                    System.IO.Stream entryStream = zipFile.GetInputStream(entry);
                    string directoryName = System.IO.Path.GetDirectoryName(outputPath);
                    // GetDirectoryName can return null or an empty string for a root-level path,
                    // so CreateDirectory runs only when there is a parent to create.
                    if (!string.IsNullOrEmpty(directoryName)) {
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                    // File.Create overwrites an existing file at outputPath.
                    using (System.IO.FileStream outputStream = System.IO.File.Create(outputPath)) {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(entryStream, outputStream, buffer);
                    }
                }
            }
        } finally {
            if (zipFile != null) {
                // Setting ownership first makes Close also close the FileStream passed to the
                // constructor. This runs on both success and exception.
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }
    /// <summary>
    /// Does the same work as CompressFolderFilesIn104ByteChunks, but with 126-byte buffers for this
    /// folder's files. Subfolders still go through CompressFolderTreeIn155ByteChunks.
    /// </summary>
    private static void CompressFolderFilesIn126ByteChunks(string folderPath, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream, int pathOffset, System.Func<string, bool> filter) {
        int bufferSize = 126;
        string[] files = System.IO.Directory.GetFiles(folderPath);
        if (filter != null) {
            files = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Where<string>(files, filter));
        }
        string[] paths = files;
        int index = 0;
        for (; index < paths.Length; index++) {
            string filePath = paths[index];
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(filePath.Substring(pathOffset)));
            entry.DateTime = fileInfo.LastWriteTime;
            entry.Size = fileInfo.Length;
            zipStream.PutNextEntry(entry);
            byte[] buffer = new byte[bufferSize];
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath)) {
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
        paths = System.IO.Directory.GetDirectories(folderPath);
        index = 0;
        for (; index < paths.Length; index++) {
            CompressFolderTreeIn155ByteChunks(paths[index], zipStream, pathOffset, filter);
        }
    }
    /// <summary>
    /// Does the same work as CompressFolderFilesIn104ByteChunks, with 90-byte buffers for this
    /// folder's own files only.
    /// </summary>
    private static void CompressFolderFilesIn90ByteChunks(string folderPath, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream, int pathOffset, System.Func<string, bool> filter) {
        string[] files = System.IO.Directory.GetFiles(folderPath);
        if (filter != null) {
            files = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Where<string>(files, filter));
        }
        string[] paths;
        int index;
        // Same order as CompressFolderFilesIn104ByteChunks: this folder's files first, then each subfolder.
        foreach (string filePath in files) {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(filePath.Substring(pathOffset)));
            entry.DateTime = fileInfo.LastWriteTime;
            entry.Size = fileInfo.Length;
            zipStream.PutNextEntry(entry);
            byte[] buffer = new byte[90];
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath)) {
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
        paths = System.IO.Directory.GetDirectories(folderPath);
        for (index = 0; index < paths.Length; index++) {
            CompressFolderTreeIn155ByteChunks(paths[index], zipStream, pathOffset, filter);
        }
    }
    /// <summary>
    /// Does the same work as ExtractZipOemCodePageIn195ByteChunks, but sets DefaultCodePage to 0
    /// and copies each entry through a 181-byte buffer.
    /// </summary>
    public static void ExtractZipIn181ByteChunks(string zipPath, string password, string targetFolder) {
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 0;
        ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
        try {
            zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(System.IO.File.OpenRead(zipPath));
            if (!string.IsNullOrEmpty(password)) {
                zipFile.Password = password;
            }
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile) {
                if (entry.IsFile) {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[181];
                    string outputPath = System.IO.Path.Combine(targetFolder, entryName);
                    if (!IsWithinFolder(targetFolder, outputPath)) {
                        continue;
                    }
                    System.IO.Stream entryStream = zipFile.GetInputStream(entry);
                    string directoryName = System.IO.Path.GetDirectoryName(outputPath);
                    if (!string.IsNullOrEmpty(directoryName)) {
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                    using (System.IO.FileStream outputStream = System.IO.File.Create(outputPath)) {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(entryStream, outputStream, buffer);
                    }
                }
            }
        } finally {
            if (zipFile != null) {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }
    /// <summary>
    /// Does the same work as ExtractZipOemCodePageIn195ByteChunks, with a 190-byte buffer.
    /// </summary>
    public static void ExtractZipOemCodePageIn190ByteChunks(string zipPath, string password, string targetFolder) {
        int bufferSize = 190;
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 1;
        ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
        try {
            zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(System.IO.File.OpenRead(zipPath));
            if (!string.IsNullOrEmpty(password)) {
                zipFile.Password = password;
            }
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile) {
                if (entry.IsFile) {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[bufferSize];
                    string outputPath = System.IO.Path.Combine(targetFolder, entryName);
                    if (!IsWithinFolder(targetFolder, outputPath)) {
                        continue;
                    }
                    System.IO.Stream entryStream = zipFile.GetInputStream(entry);
                    string directoryName = System.IO.Path.GetDirectoryName(outputPath);
                    if (!string.IsNullOrEmpty(directoryName)) {
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                    using (System.IO.FileStream outputStream = System.IO.File.Create(outputPath)) {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(entryStream, outputStream, buffer);
                    }
                }
            }
        } finally {
            if (zipFile != null) {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }
    /// <summary>
    /// Does the same work as ExtractZipIn181ByteChunks, with a 139-byte buffer and the same code
    /// page 0.
    /// </summary>
    public static void ExtractZipIn139ByteChunks(string zipPath, string password, string targetFolder) {
        int bufferSize = 139;
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 0;
        ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = null;
        try {
            zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(System.IO.File.OpenRead(zipPath));
            if (!string.IsNullOrEmpty(password)) {
                zipFile.Password = password;
            }
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile) {
                if (entry.IsFile) {
                    string entryName = entry.Name;
                    byte[] buffer = new byte[bufferSize];
                    string outputPath = System.IO.Path.Combine(targetFolder, entryName);
                    if (!IsWithinFolder(targetFolder, outputPath)) {
                        continue;
                    }
                    System.IO.Stream entryStream = zipFile.GetInputStream(entry);
                    string directoryName = System.IO.Path.GetDirectoryName(outputPath);
                    if (!string.IsNullOrEmpty(directoryName)) {
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                    using (System.IO.FileStream outputStream = System.IO.File.Create(outputPath)) {
                        ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(entryStream, outputStream, buffer);
                    }
                }
            }
        } finally {
            if (zipFile != null) {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }
    /// <summary>
    /// This is the recursive worker both Create methods call. Every file in the tree is copied in
    /// 155-byte chunks, and the same pathOffset and filter are passed down to every level. For
    /// example, 1000 bytes take seven reads: six full ones (930 bytes) and a last one of 70.
    /// </summary>
    private static void CompressFolderTreeIn155ByteChunks(string folderPath, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream, int pathOffset, System.Func<string, bool> filter) {
        string[] files = System.IO.Directory.GetFiles(folderPath);
        if (filter != null) {
            files = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Where<string>(files, filter));
        }
        string[] paths = files;
        int index = 0;
        for (; index < paths.Length; index++) {
            string filePath = paths[index];
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(filePath.Substring(pathOffset)));
            entry.DateTime = fileInfo.LastWriteTime;
            entry.Size = fileInfo.Length;
            zipStream.PutNextEntry(entry);
            byte[] buffer = new byte[155];
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath)) {
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
        paths = System.IO.Directory.GetDirectories(folderPath);
        index = 0;
        for (; index < paths.Length; index++) {
            // The recursion goes one call deeper per folder level, so its depth equals the tree's
            // depth.
            CompressFolderTreeIn155ByteChunks(paths[index], zipStream, pathOffset, filter);
        }
    }
    /// <summary>
    /// Does the same work as CompressFolderFilesIn104ByteChunks, with 6-byte buffers. A 1000-byte
    /// file here takes 167 reads: 166 of six bytes and a final one of 4.
    /// </summary>
    private static void CompressFolderFilesIn6ByteChunks(string folderPath, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream, int pathOffset, System.Func<string, bool> filter) {
        int bufferSize = 6;
        string[] files = System.IO.Directory.GetFiles(folderPath);
        if (filter != null) {
            files = System.Linq.Enumerable.ToArray<string>(System.Linq.Enumerable.Where<string>(files, filter));
        }
        string[] paths;
        int index;
        foreach (string filePath in files) {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(ICSharpCode.SharpZipLib.Zip.ZipEntry.CleanName(filePath.Substring(pathOffset)));
            entry.DateTime = fileInfo.LastWriteTime;
            entry.Size = fileInfo.Length;
            zipStream.PutNextEntry(entry);
            byte[] buffer = new byte[bufferSize];
            using (System.IO.FileStream fileStream = System.IO.File.OpenRead(filePath)) {
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
        paths = System.IO.Directory.GetDirectories(folderPath);
        for (index = 0; index < paths.Length; index++) {
            CompressFolderTreeIn155ByteChunks(paths[index], zipStream, pathOffset, filter);
        }
    }
    /// <summary>
    /// Creates or overwrites zipPath and fills it with sourceFolder's tree, keeping names relative
    /// to sourceFolder. The static DefaultCodePage is set to 0 first.
    /// </summary>
    public static void CreateZipDefaultCodePage(string zipPath, string password, string sourceFolder, int compressionLevel, System.Func<string, bool> filter = null) {
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 0;
        using (System.IO.FileStream fileStream = System.IO.File.Create(zipPath)) {
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fileStream)) {
                // SharpZipLib accepts levels 0 through 9 and throws for any other value.
                zipStream.SetLevel(compressionLevel);
                // A null password writes unencrypted entries.
                zipStream.Password = password;
                // The extra 1 skips the separator after the folder name. Both C:\data and C:\data\
                // yield an offset of 8, so entry names never start with a separator.
                int pathOffset = sourceFolder.Length + (sourceFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? 0 : 1);
                CompressFolderTreeIn155ByteChunks(sourceFolder, zipStream, pathOffset, filter);
                // With ownership off, Close finishes the archive but leaves fileStream open. The
                // outer using block closes it afterwards.
                zipStream.IsStreamOwner = false;
                zipStream.Close();
            }
        }
    }
    /// <summary>
    /// Does the same work as CreateZipDefaultCodePage with DefaultCodePage set to 1. The one other
    /// difference is that the output stream's ownership is turned on before closing.
    /// </summary>
    public static void CreateZipOemCodePage(string zipPath, string password, string sourceFolder, int compressionLevel, System.Func<string, bool> filter = null) {
        ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = 1;
        using (System.IO.FileStream fileStream = System.IO.File.Create(zipPath)) {
            using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fileStream)) {
                zipStream.SetLevel(compressionLevel);
                zipStream.Password = password;
                int pathOffset = sourceFolder.Length + (sourceFolder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? 0 : 1);
                CompressFolderTreeIn155ByteChunks(sourceFolder, zipStream, pathOffset, filter);
                // With ownership on, Close also closes fileStream. The outer using then disposes a
                // stream that is already closed.
                zipStream.IsStreamOwner = true;
                zipStream.Close();
            }
        }
    }
    /// <summary>
    /// Returns whether path, once resolved to a full path, lies strictly under folder. GetFullPath
    /// removes . and .. segments before the comparison.
    /// </summary>
    private static bool IsWithinFolder(string folder, string path) {
        // An empty or null folder is treated as the current directory.
        string basePath = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        // The trailing separator stops sibling names from matching by prefix. For example, C:\out
        // must not accept C:\output\x.txt, which it would without the separator.
        if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) {
            basePath += System.IO.Path.DirectorySeparatorChar;
        }
        string fullPath = System.IO.Path.GetFullPath(path);
        // The comparison is ordinal and therefore case-sensitive. A path that differs from folder
        // only in letter case is treated as outside it.
        return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
    }
}
