/*
 * Exercises DownloaderHelper's file operations inside a fresh temporary folder. Dispose removes
 * the folder after clearing every file's attributes, so a read-only file can't block the delete.
 * At builds each path by joining the root with the given parts through CombineAllPaths2, and At()
 * with no parts is the root itself. The last test feeds ranges from DownloadRangeQueue.Pack into
 * FileStreamStore. It checks that ranges of one file share one stream sized to the whole file, and
 * that CloseAll writes the data through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class FileSystemTests : IDisposable
{
    /// <summary>
    /// Each instance gets its own GUID. xUnit creates a new instance for every test, so no two
    /// tests share a folder.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "launcher-fs-" + Guid.NewGuid().ToString("N"));
    private readonly DownloaderHelper fileSystem = new DownloaderHelper();

    public void Dispose()
    {
        // Resets every file to Normal first, because a recursive Directory.Delete can refuse
        // read-only files such as the one the listing test creates.
        foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            File.SetAttributes(file, FileAttributes.Normal);
        Directory.Delete(root, true);
    }

    private FilePath At(params string[] parts)
    {
        return fileSystem.CombineAllPaths2(new[] { root }.Concat(parts).ToArray());
    }

    [Fact]
    public void FilesAreWrittenCopiedMovedAndDeleted()
    {
        // Creating sub/deep in one call also creates sub, so the writes into sub below need no
        // separate call.
        fileSystem.CreateDirectory(At("sub", "deep"));
        Assert.True(fileSystem.DirectoryExists(At("sub", "deep")));
        fileSystem.WriteAllText(At("sub", "a.txt"), "hello");
        fileSystem.WriteAllBytes(At("b.bin"), new byte[] { 1, 2, 3 });
        Assert.Equal("hello", fileSystem.ReadAllText(At("sub", "a.txt")));
        Assert.Equal(new byte[] { 1, 2, 3 }, fileSystem.ReadAllBytes(At("b.bin")));
        Assert.Equal(3, fileSystem.GetFileSize(At("b.bin")));
        Assert.Equal(At("sub").FullPath, fileSystem.GetParentDirectory(At("sub", "a.txt")).FullPath);

        // CopyFile overwrites the existing b.bin, so its three bytes are replaced by the text
        // "hello".
        fileSystem.CopyFile(At("sub", "a.txt"), At("b.bin"));
        Assert.Equal("hello", fileSystem.ReadAllText(At("b.bin")));
        // b.bin exists at this point, so the no-overwrite copy must throw IOException.
        Assert.Throws<IOException>(() => fileSystem.CopyFileWithoutOverwrite(At("sub", "a.txt"), At("b.bin")));
        fileSystem.MoveFile(At("b.bin"), At("sub", "deep", "c.txt"));
        fileSystem.RenameFile(At("sub", "deep", "c.txt"), At("sub", "deep", "d.txt"));
        // Exists answers for files and directories alike. It is used again at the end to check the
        // removed folder.
        Assert.False(fileSystem.Exists(At("b.bin")));
        Assert.True(fileSystem.FileExists(At("sub", "deep", "d.txt")));
        fileSystem.DeleteFile(At("sub", "deep", "d.txt"));
        Assert.False(fileSystem.FileExists(At("sub", "deep", "d.txt")));

        // The original is moved to its temporary name and a copy takes its place.
        fileSystem.ReplaceWithCopy(At("sub", "a.txt"));
        Assert.Equal("hello", fileSystem.ReadAllText(At("sub", "a.txt")));
        // The count searches from the root, so it finds the one temporary file that
        // ReplaceWithCopy left beside a.txt.
        Assert.Equal(1, fileSystem.CountTemporaryFiles(At()));
        fileSystem.WriteAllText(At("sub", "a.bak"), "");
        fileSystem.WriteAllText(At("sub", "deep", "b.bak"), "");
        // The two .bak files sit at different depths, so a count of 2 shows the search includes
        // subfolders.
        Assert.Equal(2, fileSystem.CountBackupFiles(At()));

        // Removes sub with everything still inside it.
        fileSystem.DeleteDirectory(At("sub"));
        Assert.False(fileSystem.Exists(At("sub")));
    }

    [Fact]
    public void ListingGivesRelativeNamesSizesAttributesAndWriteTimes()
    {
        // A UTC time in whole seconds, so the value read back can be compared exactly.
        DateTime written = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
        fileSystem.CreateDirectory(At("sub"));
        fileSystem.WriteAllText(At("top.txt"), "12345");
        fileSystem.WriteAllText(At("sub", "low.txt"), "1");
        fileSystem.SetLastWriteTime(At("sub", "low.txt"), written);
        // Set after the text and the write time, because a read-only flag applied earlier could
        // block those writes.
        fileSystem.SetAttributes(At("sub", "low.txt"), FileAttributes.ReadOnly);

        FileBrowser.FileEntry[] files;
        Dictionary<string, FileBrowser.FileEntry> filesMap;
        // Lists only the files under sub, but names them relative to the root. The map key is
        // therefore sub/low.txt, and top.txt is left out.
        fileSystem.GetFilesInfo(At("sub"), At(), out files, out filesMap);
        FileBrowser.FileEntry low = files.Single();
        // The array and the map must refer to the same entry.
        Assert.Same(low, filesMap[Path.Combine("sub", "low.txt")]);
        Assert.Equal(1, low.Size);
        Assert.Equal(written, low.LastWriteTime);
        Assert.True(low.Attributes.HasFlag(FileAttributes.ReadOnly));

        // Without a second path, the listing covers the root and its subfolders, so both files
        // appear.
        Assert.Equal(new[] { "low.txt", "top.txt" }, fileSystem.GetFilesInfo(At()).Select(file => Path.GetFileName(file.Name)).OrderBy(name => name));
        Assert.Equal(5, fileSystem.GetFileInfo(At("top.txt")).Size);
        // GetFiles returns only files directly in the root: low.txt under sub is not included.
        Assert.Equal(new[] { At("top.txt").FullPath }, fileSystem.GetFiles(At()).Select(file => file.FullPath));
    }

    [Fact]
    public void StoreOpensOneSizedStreamPerFileAndClosesThemAll()
    {
        // One 10-byte file that ChunkCount 2 cuts into two 5-byte ranges. Its out folder doesn't
        // exist yet, so the store has to create it.
        DownloadFile file = new DownloadFile { Name = At("out", "data.bin").FullPath, Info = new FileBrowser.FileEntry { Size = 10 } };
        DownloadRangeQueue queue = DownloadRangeQueue.Pack(new List<DownloadFile> { file },
            new DownloadSettings { ChunkCount = 2, MinChunkSize = 1, MaxChunkSize = 10 });
        FileStreamStore store = new FileStreamStore(new StorageContext(), new byte[4]);

        DownloadRangeQueue.Item item;
        List<Stream> streams = new List<Stream>();
        while (queue.TryDequeue(out item))
        {
            // Each call returns a stream already as long as the file's declared size. The second
            // range of the same file gets the same stream back.
            Stream stream = store.GetStream(item.Range, fileSystem);
            Assert.Equal(10, stream.Length);
            stream.Position = item.Range.Start;
            // Writes only this range's slice of the digits at its own position, so together the
            // two ranges fill all ten bytes.
            stream.Write(Encoding.ASCII.GetBytes("0123456789"), (int)item.Range.Start, (int)(item.Range.End - item.Range.Start + 1));
            streams.Add(stream);
        }

        Assert.Equal(2, streams.Count);
        // Both ranges shared one stream, and the store tracks just that one.
        Assert.Same(streams[0], streams[1]);
        Assert.Single(store.Streams);
        DownloadFile appended = new DownloadFile { Name = At("out", "appended.bin").FullPath, Info = new FileBrowser.FileEntry { Size = 6 } };
        // For a file that doesn't exist yet, the append stream is sized to the declared 6 bytes.
        Assert.Equal(6, store.GetAppendStream(new ByteRange(0, 5, appended), fileSystem).Length);
        File.WriteAllText(At("out", "short.bin").FullPath, "abc");
        DownloadFile shorter = new DownloadFile { Name = At("out", "short.bin").FullPath, Info = new FileBrowser.FileEntry { Size = 6 } };
        // The read stream reports the 3 bytes on disk, not the declared size of 6.
        Assert.Equal(3, store.GetReadStream(new ByteRange(0, 5, shorter), fileSystem).Length);
        store.CloseAll();
        // CloseAll closed the shared stream, and the file on disk now holds both halves.
        Assert.False(streams[0].CanWrite);
        Assert.Equal("0123456789", File.ReadAllText(file.Name));
    }
}
