/*
 * Round-trips a folder through each create and extract routine paired in Pairs. The tree holds one
 * file the filter drops; it is zipped with a trailing separator on the folder path and an optional
 * password, then extracted and compared file by file. Reading /proc/self/fd checks that the
 * process keeps no descriptor on the archive, so the test needs procfs. A hand-built archive whose
 * names climb out of the target must yield only its inside entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

public class ZipTests
{
    /// <summary>
    /// Arguments are the archive path, password, source folder, compression level and a filter
    /// returning true for each path to keep.
    /// </summary>
    public delegate void Create(string zipPath, string password, string folder, int level, Func<string, bool> filter);

    public delegate void Extract(string zipPath, string password, string folder);

    /// <summary>
    /// Each row pairs a creator with an extractor and a password, null for an unprotected archive;
    /// rows with a password also check that extracting without it throws.
    /// </summary>
    public static IEnumerable<object[]> Pairs() => new[]
    {
        new object[] { (Create)ZipUtility.CreateZip, (Extract)ZipUtility.ExtractZip, null },
        new object[] { (Create)ZipHelper.CreateZipDefaultCodePage, (Extract)ZipHelper.ExtractZipIn181ByteChunks, "secret" },
        new object[] { (Create)DontUseMePlease.CreateZipNotOwningFile, (Extract)DontUseMePlease.ExtractZip, "secret" },
        new object[] { (Create)EasyMobile.Internal.ZipHelper.CompressFolder, (Extract)EasyMobile.Internal.ZipHelper.ExtractZipFile, null },
        new object[] { (Create)ZipUtility.CreateZipArchive, (Extract)ZipUtility.ExtractZipIn197ByteChunks, null },
        new object[] { (Create)ZipUtility.CompressDirectory, (Extract)EasyMobile.Internal.ZipHelper.ExtractZip, null },
        new object[] { (Create)EasyMobile.Internal.ZipHelper.CompressFolderTo, (Extract)EasyMobile.Internal.ZipHelper.UncompressZip, null },
        new object[] { (Create)ZipUtility.CreateZip, (Extract)EasyMobile.Internal.ZipHelper.UnzipArchive, null },
        new object[] { (Create)DontUseMePlease.CreateZipPastSeparatorOwningFile, (Extract)DontUseMePlease.ExtractZipIn4096ByteChunks, "secret" },
        new object[] { (Create)DontUseMePlease.CreateZipPastSeparatorNotOwningFile, (Extract)DontUseMePlease.ExtractZipIn159ByteChunks, null },
        new object[] { (Create)DontUseMePlease.ZipFolderPastSeparatorOwningFile, (Extract)DontUseMePlease.ExtractZipIn4096ByteChunks, null },
        new object[] { (Create)DontUseMePlease.CreateZipOwningFile, (Extract)DontUseMePlease.ExtractZipIn159ByteChunks, null },
        new object[] { (Create)DontUseMePlease.ZipFolderPastSeparatorNotOwningFile, (Extract)DontUseMePlease.ExtractZip, null },
    };

    [Theory]
    [MemberData(nameof(Pairs))]
    public void ExtractRestoresTheFilteredTreeAndSkipsEntriesClimbingOut(Create create, Extract extract, string password)
    {
        string root = Directory.CreateTempSubdirectory("zip").FullName;
        try
        {
            string source = Path.Combine(root, "source");
            var expected = new Dictionary<string, string>
            {
                ["top.txt"] = "top",
                ["big.txt"] = new string('x', 5000),
                ["a/one.txt"] = "one",
                ["a/b/two.txt"] = "two",
                ["c/three.txt"] = "three",
            };
            // skip.log gets text that appears nowhere in expected, so the comparison passes only
            // if the filter kept it out.
            foreach (var file in expected.Keys.Append("skip.log"))
            {
                string path = Path.Combine(source, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, expected.GetValueOrDefault(file, "left out"));
            }

            string zip = Path.Combine(root, "out.zip");
            // The folder is given with a trailing separator; the entry names must still be whole.
            create(zip, password, source + Path.DirectorySeparatorChar, 6, path => !path.EndsWith(".log"));
            string target = Path.Combine(root, "target");
            extract(zip, password, target);
            // The archive is closed once extracted: no descriptor of this process points at it.
            Assert.DoesNotContain(zip, Directory.GetFiles("/proc/self/fd").Select(fd => { try { return new FileInfo(fd).LinkTarget; } catch (IOException) { return null; } }));

            // Keys use forward slashes so they compare with expected whatever the separator.
            var restored = Directory.GetFiles(target, "*", SearchOption.AllDirectories).ToDictionary(
                path => Path.GetRelativePath(target, path).Replace(Path.DirectorySeparatorChar, '/'),
                File.ReadAllText);
            // Ordering both sides removes enumeration order; a missing or extra file fails the
            // comparison.
            Assert.Equal(expected.OrderBy(pair => pair.Key), restored.OrderBy(pair => pair.Key));
            if (password != null)
            {
                Assert.ThrowsAny<Exception>(() => extract(zip, null, Path.Combine(root, "nopassword")));
            }

            string climbing = Path.Combine(root, "climbing.zip");
            // Written directly with the zip stream, each entry's content being its own name.
            using (var stream = new ZipOutputStream(File.Create(climbing)))
            {
                foreach (string name in new[] { "../x.txt", "../inner2/y.txt", "ok.txt" })
                {
                    stream.PutNextEntry(new ZipEntry(name));
                    stream.Write(Encoding.UTF8.GetBytes(name));
                }
            }
            string inner = Path.Combine(root, "inner");
            // Extracted into root/inner, the climbing names would resolve to root itself.
            extract(climbing, null, inner);
            Assert.False(File.Exists(Path.Combine(root, "x.txt")));
            Assert.False(Directory.Exists(Path.Combine(root, "inner2")));
            // The one entry that stays inside is still extracted.
            Assert.Equal("ok.txt", File.ReadAllText(Path.Combine(inner, "ok.txt")));
        }
        finally
        {
            // Deleted in finally so a failed assertion still removes the temp tree.
            Directory.Delete(root, true);
        }
    }
}
