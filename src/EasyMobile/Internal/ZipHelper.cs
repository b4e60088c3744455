/*
 * Packs a directory tree into a zip archive and unpacks zip archives into a folder, using
 * SharpZipLib. The compress methods open the output file, configure a ZipOutputStream and pass it
 * to recursive private walkers that write one entry per file, naming each entry by cutting a
 * fixed-length prefix off the file's full path. The extract methods walk a ZipFile's entries, skip
 * those that are not files or whose target path resolves outside the output folder, and stream the
 * rest to disk. Every public method first writes the static ZipConstants.DefaultCodePage, so that
 * setting is shared with any other zip code running in the same process.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;


namespace EasyMobile.Internal
{
    internal static partial class ZipHelper
    {
	
        /// <summary>
        /// Writes each kept file directly inside folderPath as one entry, then recurses into every
        /// subdirectory with the same offset and filter, so entry names stay relative to the
        /// original root. The filter receives full file paths and only drops files: directories are
        /// always descended, and a directory with no kept files adds no entry at all. Because names
        /// come from text.Substring(folderOffset), folderOffset must not exceed the length of any
        /// file path in the tree.
        /// </summary>
        private static void AddFolderRecursive(string folderPath, ZipOutputStream
			zipStream, int folderOffset, Func<string, bool> filter) {
            // Directory.GetFiles returns paths prefixed with folderPath exactly as passed, in no
            // guaranteed order, so entry order in the archive follows the file system listing.
            string[] files = Directory.GetFiles(folderPath);
            if (filter != null) {
                files = files.Where(filter).ToArray();
            }
            string[] array = files;
            foreach (string text in array)
            {
                FileInfo fileInfo = new FileInfo(text);
                // Example with root "/tmp/data" and offset 10: "/tmp/data/sub/b.txt" becomes
                // "sub/b.txt", which CleanName then puts into zip entry-name form.
                ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(text.Substring(folderOffset)));
                zipEntry.DateTime = fileInfo.LastWriteTime;
                zipEntry.Size = fileInfo.Length;
                // The date and size must be set before PutNextEntry, which writes the entry
                // header; CloseEntry finishes the entry before the next one can start.
                zipStream.PutNextEntry(zipEntry);
                byte[] array2 = new byte[4096];
                // Each source file is open only while its bytes are copied, so at most one source
                // handle is held at a time.
                using (FileStream fileStream = File.OpenRead(text))
                {
                    StreamUtils.Copy(fileStream, zipStream, array2);
                }
                zipStream.CloseEntry();
            }
            string[] directories = Directory.GetDirectories(folderPath);
            foreach (string obj in directories)
            {
                AddFolderRecursive(obj, zipStream, folderOffset, filter);
            }
        }
        
        /// <summary>
        /// Runs the same per-file loop as AddFolderRecursive on folderPath, but hands
        /// subdirectories to AddFolderFiles, which passes deeper levels back to AddFolderRecursive.
        /// For the same arguments the entries and their names match those AddFolderRecursive would
        /// produce.
        /// </summary>
        private static void AddFolderEntries(string folderPath, ZipOutputStream
			zipStream, int folderOffset, Func<string, bool> filter) {
            string[] files = Directory.GetFiles(folderPath);
            if (filter != null) {
                files = files.Where(filter).ToArray();
            }
            string[] array = files;
            for (int k = 0; k < array.Length; k++)
            {
                string text = array[k];
                FileInfo fileInfo = new FileInfo(text);
                ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(text.Substring(folderOffset)));
                zipEntry.DateTime = fileInfo.LastWriteTime;
                zipEntry.Size = fileInfo.Length;
                zipStream.PutNextEntry(zipEntry);
                byte[] array2 = new byte[4096];
                using (FileStream fileStream = File.OpenRead(text))
                {
                    StreamUtils.Copy(fileStream, zipStream, array2);
                }
                zipStream.CloseEntry();
            }
            array = Directory.GetDirectories(folderPath);
            for (int k = 0; k < array.Length; k++)
            {
                AddFolderFiles(array[k], zipStream, folderOffset, filter);
            }
            
        }
        
        /// <summary>
        /// Creates outPathname, overwriting any existing file, and zips the whole tree under
        /// folderName into it at compressionLevel with the given password on the stream. Only files
        /// selected by filter are stored; with a null filter every file is included.
        /// </summary>
        public static void CompressFolder(string outPathname, string password,
			string folderName, int compressionLevel, Func<string, bool> filter = null)
        {
            ZipConstants.DefaultCodePage = 0;
            using (FileStream fileStream = File.Create(outPathname))
            {
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(fileStream))
                {
                    zipOutputStream.SetLevel(compressionLevel);
                    zipOutputStream.Password = password;
                    // Both branches add zero, so the offset is exactly folderName.Length: for
                    // "/tmp/data" the file "/tmp/data/a.txt" yields "/a.txt", a name still
                    // starting with the separator when handed to CleanName.
                    int num = folderName.Length +
						(folderName.EndsWith(Path.DirectorySeparatorChar.ToString()) ? 0 : 0);
                    AddFolderRecursive(folderName, zipOutputStream, num, filter);
                    // Marking the stream as owner makes Close also close fileStream, so the
                    // finished archive is flushed to disk here; the enclosing using blocks then
                    // dispose streams that are already closed.
                    zipOutputStream.IsStreamOwner = true;
                    zipOutputStream.Close();
                }
            }
        }


        /// <summary>
        /// Resolves both paths to absolute form before a prefix test, so ".." segments are
        /// evaluated first: folder "out" with path "out/../evil.txt" resolves beside "out" rather
        /// than under it and returns false. A separator is appended to the base so that "/out" does
        /// not accept "/out2/x". A null or empty folder means the current directory. The comparison
        /// is ordinal, hence case-sensitive even on file systems that are not.
        /// </summary>
        private static bool IsInsideFolder(string folder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(baseFull, StringComparison.Ordinal);
        }

        /// <summary>
        /// Extracts each file entry of archivePath under outFolder, creating parent directories as
        /// needed and overwriting existing files. Directory entries are skipped, so folders appear
        /// only as parents of extracted files, and empty folders in the archive are not recreated.
        /// Entries whose combined path escapes outFolder are silently skipped instead of raising an
        /// error. An exception while reading or writing leaves already extracted files in place and
        /// propagates once the finally block has closed the archive.
        /// </summary>
        public static void ExtractZip(string archivePath, string password, string outFolder)
        {
            int bufferSize = 4096;
            ZipConstants.DefaultCodePage = 0;
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(File.OpenRead(archivePath));
                // A null or empty password leaves the archive's password unset.
                if (!string.IsNullOrEmpty(password))
                {
                    zipFile.Password = password;
                }
                foreach (ZipEntry item in zipFile)
                {
                    if (item.IsFile)
                    {
                        string name = item.Name;
                        // When name is rooted, Path.Combine returns name itself, and
                        // IsInsideFolder rejects it unless it happens to lie under outFolder.
                        string text = Path.Combine(outFolder, name);
                        if (!IsInsideFolder(outFolder, text))
                        {
                            continue;
                        }
                        byte[] buffer = new byte[bufferSize];
                        // The entry stream decodes data as it is read, so a data error surfaces
                        // during the copy below, after the output file has already been created.
                        Stream inputStream = zipFile.GetInputStream(item);
                        string directoryName = Path.GetDirectoryName(text);
                        if (!string.IsNullOrEmpty(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        // File.Create truncates an existing file, so when two entries map to the
                        // same path the later one wins.
                        using (FileStream fileStream = File.Create(text))
                        {
                            StreamUtils.Copy(inputStream, fileStream, buffer);
                        }
                    }
                }
            }
            finally
            {
                if (zipFile != null)
                {
                    // Setting IsStreamOwner before Close makes the ZipFile also close the
                    // FileStream opened by File.OpenRead.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();
                }
            }
        }
		
        /// <summary>
        /// Performs the same extraction as ExtractZip; only the copy buffer size differs, which
        /// changes how many bytes move per read but not what is written.
        /// </summary>
        public static void ExtractZipFile(string archivePath, 
			string password, string outFolder)
        {
            ZipConstants.DefaultCodePage = 0;
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(File.OpenRead(archivePath));
                if (!string.IsNullOrEmpty(password))
                {
                    zipFile.Password = password;
                }
                foreach (ZipEntry item in zipFile)
                {
                    if (item.IsFile)
                    {
                        string name = item.Name;
                        string text = Path.Combine(outFolder, name);
                        if (!IsInsideFolder(outFolder, text))
                        {
                            continue;
                        }
                        byte[] buffer = new byte[141];
                        Stream inputStream = zipFile.GetInputStream(item);
                        string directoryName = Path.GetDirectoryName(text);
                        if (!string.IsNullOrEmpty(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        using (FileStream fileStream = File.Create(text))
                        {
                            StreamUtils.Copy(inputStream, fileStream, buffer);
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
        /// Runs the per-file loop on folderPath and hands subdirectories to AddFolderRecursive; for
        /// the same arguments the resulting entries match those of AddFolderRecursive.
        /// </summary>
        private static void AddFolderFiles(string folderPath,
			ZipOutputStream zipStream, int folderOffset, Func<string, bool> filter)
        {
            int bufferSize = 4096;
            string[] files = Directory.GetFiles(folderPath);
            if (filter != null) {
                files = files.Where(filter).ToArray();
            }
            string[] array = files;
            for (int k = 0; k < array.Length; k++)
            {
                string text = array[k];
                FileInfo fileInfo = new FileInfo(text);
                ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(text.Substring(folderOffset)));
                zipEntry.DateTime = fileInfo.LastWriteTime;
                zipEntry.Size = fileInfo.Length;
                zipStream.PutNextEntry(zipEntry);
                byte[] array2 = new byte[bufferSize];
                using (FileStream fileStream = File.OpenRead(text))
                {
                    StreamUtils.Copy(fileStream, zipStream, array2);
                }
                zipStream.CloseEntry();
            }
            array = Directory.GetDirectories(folderPath);
            for (int k = 0; k < array.Length; k++)
            {
                AddFolderRecursive(array[k], zipStream, folderOffset, filter);
            }
            
        }
		
		/// <summary>
		/// Same steps as AddFolderFiles; the different copy buffer size only changes chunking, not
		/// entry names or contents.
		/// </summary>
		private static void AddFolderContents(string folderPath, ZipOutputStream
			zipStream, int folderOffset, Func<string, bool> filter)
        {
            int bufferSize = 187;
            string[] files = Directory.GetFiles(folderPath);
            if (filter != null) {
                files = files.Where(filter).ToArray();
            }
            string[] array = files;
			int i = 0;
            for (; i < array.Length; i++) {
                string text = array[i];
                FileInfo fileInfo = new FileInfo(text);
                ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(text.Substring(folderOffset)));
                zipEntry.DateTime = fileInfo.LastWriteTime;
                zipEntry.Size = fileInfo.Length;
                zipStream.PutNextEntry(zipEntry);
                byte[] array2 = new byte[bufferSize];
                using (FileStream fileStream = File.OpenRead(text))
                {
                    StreamUtils.Copy(fileStream, zipStream, array2);
                }
                zipStream.CloseEntry();
            }
            array = Directory.GetDirectories(folderPath);
            for (int k = 0; k < array.Length; k++) {
                AddFolderRecursive(array[k], zipStream, folderOffset, filter);
            }
            
        }
		
        /// <summary>
        /// Same steps as AddFolderFiles again, differing only in the copy buffer size.
        /// </summary>
        private static void AddFolderTree(string folderPath, ZipOutputStream
			zipStream, int folderOffset, Func<string, bool> filter)
        {
            string[] files = Directory.GetFiles(folderPath);
            if (filter != null) {
                files = files.Where(filter).ToArray();
            }
            string[] array = files;
            for (int k = 0; k < array.Length; k++) {
                string text = array[k];
                FileInfo fileInfo = new FileInfo(text);
                ZipEntry zipEntry = new ZipEntry(ZipEntry.CleanName(text.Substring(folderOffset)));
                zipEntry.DateTime = fileInfo.LastWriteTime;
                zipEntry.Size = fileInfo.Length;
                zipStream.PutNextEntry(zipEntry);
                byte[] array2 = new byte[177];
                using (FileStream fileStream = File.OpenRead(text))
                {
                    StreamUtils.Copy(fileStream, zipStream, array2);
                }
                zipStream.CloseEntry();
            }
            array = Directory.GetDirectories(folderPath);
            for (int k = 0; k < array.Length; k++) {
                AddFolderRecursive(array[k], zipStream, folderOffset, filter);
            }
            
        }
		
        /// <summary>
        /// Like CompressFolder, creating or overwriting outPathname, but the offset here also skips
        /// the separator that follows folderName, so entry names start directly with the file or
        /// subfolder name.
        /// </summary>
        public static void CompressFolderTo(string outPathname, string password,
			string folderName, int compressionLevel, Func<string, bool> filter = null)
        {
            ZipConstants.DefaultCodePage = 0;
            using (FileStream fileStream = File.Create(outPathname))
            {
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(fileStream))
                {
                    zipOutputStream.SetLevel(compressionLevel);
                    zipOutputStream.Password = password;
                    // Example: "/tmp/data" (length 9) gives offset 10, so "/tmp/data/a.txt"
                    // becomes "a.txt"; "/tmp/data/" (length 10) ends with the separator, also
                    // gives offset 10, and yields the same name.
                    int num = folderName.Length +
						(folderName.EndsWith(Path.DirectorySeparatorChar.ToString()) ? 0 : 1);
                    AddFolderRecursive(folderName, zipOutputStream, num, filter);
                    // Closing with ownership set also closes fileStream, so the archive on disk is
                    // complete when this method returns.
                    zipOutputStream.IsStreamOwner = true;
                    zipOutputStream.Close();
                }
            }
        }
		
        /// <summary>
        /// Performs the same extraction steps as ExtractZip with the same copy buffer size,
        /// including skipping directory entries and entries that resolve outside outFolder.
        /// </summary>
        public static void UncompressZip(string archivePath, string password, string outFolder)
        {
            int bufferSize = 4096;
            ZipConstants.DefaultCodePage = 0;
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(File.OpenRead(archivePath));
                if (!string.IsNullOrEmpty(password))
                {
                    zipFile.Password = password;
                }
                foreach (ZipEntry item in zipFile)
                {
                    if (item.IsFile)
                    {
                        string name = item.Name;
                        string text = Path.Combine(outFolder, name);
                        if (!IsInsideFolder(outFolder, text))
                        {
                            continue;
                        }
                        byte[] buffer = new byte[bufferSize];
                        Stream inputStream = zipFile.GetInputStream(item);
                        string directoryName = Path.GetDirectoryName(text);
                        if (!string.IsNullOrEmpty(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        using (FileStream fileStream = File.Create(text))
                        {
                            StreamUtils.Copy(inputStream, fileStream, buffer);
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
        /// Performs the same extraction again, differing only in the copy buffer size; output files
        /// and skip rules are unchanged.
        /// </summary>
        public static void UnzipArchive(string archivePath, string password, string outFolder)
        {
            ZipConstants.DefaultCodePage = 0;
            ZipFile zipFile = null;
            try
            {
                zipFile = new ZipFile(File.OpenRead(archivePath));
                if (!string.IsNullOrEmpty(password))
                {
                    zipFile.Password = password;
                }
                foreach (ZipEntry item in zipFile)
                {
                    if (item.IsFile)
                    {
                        string name = item.Name;
                        string text = Path.Combine(outFolder, name);
                        if (!IsInsideFolder(outFolder, text))
                        {
                            continue;
                        }
                        byte[] buffer = new byte[138];
                        Stream inputStream = zipFile.GetInputStream(item);
                        string directoryName = Path.GetDirectoryName(text);
                        if (!string.IsNullOrEmpty(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }
                        using (FileStream fileStream = File.Create(text))
                        {
                            StreamUtils.Copy(inputStream, fileStream, buffer);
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
    }
}
