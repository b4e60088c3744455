/*
 * Exercises the core patching classes without any scene. Each test builds an UpdatingContext on a
 * root under its own temp folder, initializes it against a FolderServer and runs Updater,
 * PatcherUpdater or PatchInstaller. Folder writes a one-patch server from 0.1.0 to 1.0.0 whose
 * archive, index and definition agree, unless a test passes a wrong hash or entries the archive
 * can't satisfy. The assertions read the files, attributes and version file left in the root, the
 * requests the server counted, and whether the context reports itself dirty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Launcher.Core;
using SimpleJSON;
using Xunit;

/// <summary>
/// Shares the Downloads collection with the launcher tests, so these don't run alongside them.
/// </summary>
[Collection("Downloads")]
public class PatchingTests : IDisposable
{
    /// <summary>
    /// One folder per instance holds the game roots, the served folder and the archive content.
    /// </summary>
    private readonly string temp = Path.Combine(Path.GetTempPath(), "patching-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        if (Directory.Exists(temp))
            Directory.Delete(temp, true);
    }

    /// <summary>
    /// Each call makes a fresh context, so a later call sees the version and files an earlier
    /// update left; root names a separate game folder under temp.
    /// </summary>
    private UpdatingContext Context(string url, string root = "root", bool safeMode = false)
    {
        UpdatingContext context = new UpdatingContext(new LauncherSettings
        {
            RootPath = Path.Combine(temp, root), RemoteUrl = url, LauncherExecutableName = "Launcher.exe", PatcherUpdaterSafeMode = safeMode
        });
        // The tests read CurrentVersion and PatchDefinitions only after this call.
        context.Initialize();
        return context;
    }

    private string Hash(string path)
    {
        // The same Hashing call that gives Folder its archive hash, so results compare directly
        // with definition hashes.
        return Hashing.GetFileHash(path, new DownloaderHelper());
    }

    /// <summary>
    /// A served folder with one patch from 0.1.0 to 1.0.0 whose archive holds the files given.
    /// </summary>
    private string Folder(Dictionary<string, string> files, string hash, params PatchDefinitionEntry[] entries)
    {
        // Fixed names under temp, so each test builds at most one served folder.
        string folder = Path.Combine(temp, "server");
        string content = Path.Combine(temp, "content");
        foreach (KeyValuePair<string, string> file in files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(content, file.Key)));
            File.WriteAllText(Path.Combine(content, file.Key), file.Value);
        }
        Directory.CreateDirectory(folder);
        string archive = Path.Combine(folder, "0.1.0_1.0.0.zip");
        // The archive mirrors the content tree, its entry names coming from the dictionary keys.
        ZipFile.CreateFromDirectory(content, archive);
        File.WriteAllText(Path.Combine(folder, "index.json"), "{\"Patches\":[{\"From\":\"0.1.0\",\"To\":\"1.0.0\"}]}");
        PatchDefinition definition = new PatchDefinition
        {
            From = new Launcher.Core.Versioning.Version(), To = new Launcher.Core.Versioning.Version(1, 0, 0),
            Hash = hash ?? Hash(archive), TotalSize = 100, Entries = new List<PatchDefinitionEntry>(entries)
        };
        File.WriteAllText(Path.Combine(folder, "0.1.0_1.0.0.json"), definition.RenderToJsonString());
        return folder;
    }

    private static PatchDefinitionEntry Added(string path)
    {
        // Hash is empty, and every Added entry shares one fixed UTC write time.
        return new PatchDefinitionEntry { Operation = PatchOperation.Added, RelativePath = path, Hash = "", Attributes = FileAttributes.Normal, LastWriting = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc) };
    }

    [Fact]
    public void UpdaterBringsAnEmptyRootToTheLastServedVersion()
    {
        using FolderServer server = new FolderServer(FolderServer.Sample);
        UpdatingContext context = Context(server.Url);
        // An empty root reads as 0.1.0, and the sample serves two patches.
        Assert.Equal("0.1.0", context.CurrentVersion.ToString());
        Assert.Equal(2, context.PatchDefinitions.Count);
        PatchDefinition last = context.PatchDefinitions[1];
        Updater updater = new Updater(context);

        Assert.True(updater.IsUpdateAvailable());
        updater.Update();

        string root = context.Settings.RootPath;
        // Every entry of the last patch is checked: deleted paths must be gone, others must match
        // the listed hash and write time.
        foreach (PatchDefinitionEntry entry in last.Entries)
        {
            string file = Path.Combine(root, entry.RelativePath);
            if (entry.Operation == PatchOperation.Deleted)
            {
                Assert.False(File.Exists(file));
                continue;
            }
            Assert.Equal(entry.Hash, Hash(file));
            Assert.Equal(entry.LastWriting, File.GetLastWriteTimeUtc(file));
        }
        // The ReadOnly bit of config.ini must be set after the update.
        Assert.Equal(FileAttributes.ReadOnly, File.GetAttributes(Path.Combine(root, "config.ini")) & FileAttributes.ReadOnly);
        Assert.True(File.Exists(Path.Combine(root, "readme.txt")));
        // The temporary working folder is gone once the update ends.
        Assert.False(Directory.Exists(context.Settings.GetTempPath()));
        Assert.Equal("1.1.0", File.ReadAllText(Path.Combine(root, VersionFile.FileName)));

        // A new context reads the version file back and finds nothing left to apply.
        UpdatingContext next = Context(server.Url);
        Assert.Equal("1.1.0", next.CurrentVersion.ToString());
        Assert.False(new Updater(next).IsUpdateAvailable());
    }

    [Fact]
    public void PatcherUpdaterAppliesTheServedPatchesAndSavesTheVersion()
    {
        using FolderServer server = new FolderServer(FolderServer.Sample);
        UpdatingContext context = Context(server.Url);
        PatcherUpdater patcher = new PatcherUpdater(context);

        Assert.True(patcher.IsUpdateNeeded());
        patcher.Update();

        Assert.False(patcher.IsUpdateNeeded());
        // Entry 2 of the last patch is Data/level1.dat, so its hash shows the second patch was
        // applied.
        Assert.Equal(context.PatchDefinitions[1].Entries[2].Hash, Hash(Path.Combine(context.Settings.RootPath, "Data", "level1.dat")));
        Assert.Equal("1.1.0", Context(server.Url).CurrentVersion.ToString());
    }

    [Fact]
    public void PatchInstallerAnswersAsTheUpdaterAndSumsTheSizes()
    {
        using FolderServer server = new FolderServer(FolderServer.Sample);
        UpdatingContext context = Context(server.Url);
        Updater updater = new Updater(context);
        PatchInstaller installer = new PatchInstaller(context);

        // The expected total starts at 1 and adds each patch's TotalSize and every entry's Size.
        long expected = 1;
        foreach (PatchDefinition definition in context.PatchDefinitions)
        {
            expected += definition.TotalSize;
            definition.Entries.ForEach(entry => expected += entry.Size);
        }
        Assert.Equal(expected, installer.GetTotalSize());

        // The first pass expects all three queries true and updates; the second expects all of
        // them false.
        foreach (bool available in new[] { true, false })
        {
            Assert.Equal(available, updater.IsUpdateAvailable());
            Assert.Equal(available, installer.IsUpdateAvailable());
            Assert.Equal(available, installer.HasPatchFromCurrentVersion());
            if (available)
                updater.Update();
        }
    }

    [Fact]
    public void ReplacingTheLauncherExecutableLeavesTheContextDirty()
    {
        // Both files are Added; Launcher.exe matches the executable name set in Context.
        string folder = Folder(new Dictionary<string, string> { ["Launcher.exe"] = "new launcher", ["game.txt"] = "game" }, null, Added("Launcher.exe"), Added("game.txt"));
        using FolderServer server = new FolderServer(folder);

        UpdatingContext context = Context(server.Url);
        new Updater(context).Update();
        // Only the launcher executable makes the context dirty; game.txt is not listed.
        Assert.True(context.IsDirty(out List<string> files, out List<object> definitions));
        Assert.Equal(new[] { "Launcher.exe" }, files);
        Assert.Equal("Launcher.exe", Assert.IsType<PatchDefinitionEntry>(Assert.Single(definitions)).RelativePath);

        // The safe-mode file joins the same served folder, and this context works in its own root.
        File.WriteAllText(Path.Combine(folder, "updater_safemode.json"), "{\"ArchiveName\":\"safe.zip\",\"ExecutableToRun\":\"SafeLauncher.exe\"}");
        UpdatingContext safe = Context(server.Url, "safe", safeMode: true);
        new Updater(safe).Update();
        Assert.True(safe.IsDirty(out files, out definitions));
        // In safe mode the pending definition is the safe-mode one naming the executable to run.
        Assert.Equal("SafeLauncher.exe", Assert.IsType<UpdaterSafeModeDefinition>(Assert.Single(definitions)).ExecutableToRun);

        // A context that never updated reports clean.
        Assert.False(Context(server.Url, "clean").IsDirty(out files, out definitions));
    }

    [Fact]
    public void ArchiveThatNeverMatchesItsHashFailsAfterTheAttempts()
    {
        // The definition carries a hash the archive doesn't have, so every download fails its
        // check.
        string folder = Folder(new Dictionary<string, string> { ["game.txt"] = "game" }, "not the hash", Added("game.txt"));
        using FolderServer server = new FolderServer(folder);
        UpdatingContext context = Context(server.Url);

        Assert.Throws<PatcherException>(() => new Updater(context).Update());
        // The server counts exactly as many archive requests as the configured attempts.
        Assert.Equal(context.Settings.PatchDownloadAttempts, server.Count("/0.1.0_1.0.0.zip"));
        // The failed archive isn't kept, and nothing reaches the root.
        Assert.False(File.Exists(context.Settings.GetDownloadedPatchArchivePath(new Launcher.Core.Versioning.Version(), new Launcher.Core.Versioning.Version(1, 0, 0))));
        Assert.False(File.Exists(Path.Combine(context.Settings.RootPath, "game.txt")));
    }

    [Fact]
    public void DeltaThatCannotBeAppliedFailsTheUpdateAndKeepsTheOriginalFile()
    {
        // The Updated entry for game.txt can't be applied from what the archive holds, so the
        // update must throw.
        string folder = Folder(new Dictionary<string, string> { ["game.txtFixed metadata for {0}"] = "not a delta" }, null,
            new PatchDefinitionEntry { Operation = PatchOperation.Updated, RelativePath = "game.txt", Hash = "", Attributes = FileAttributes.Normal });
        using FolderServer server = new FolderServer(folder);
        Directory.CreateDirectory(Path.Combine(temp, "root"));
        // The root already holds game.txt, whose contents must survive the failure.
        File.WriteAllText(Path.Combine(temp, "root", "game.txt"), "old game");
        UpdatingContext context = Context(server.Url);

        Assert.ThrowsAny<Exception>(() => new Updater(context).Update());
        Assert.Equal("old game", File.ReadAllText(Path.Combine(temp, "root", "game.txt")));
        // The version file isn't advanced, so the next context still reads 0.1.0.
        Assert.Equal("0.1.0", Context(server.Url).CurrentVersion.ToString());
    }

    [Fact]
    public void EntryPathLeavingTheGameFolderIsRefused()
    {
        // The entry path climbs one level above the root, into temp itself.
        string folder = Folder(new Dictionary<string, string> { ["outside.txt"] = "x" }, null, Added("../outside.txt"));
        using FolderServer server = new FolderServer(folder);
        UpdatingContext context = Context(server.Url);

        Assert.Throws<PatcherException>(() => new Updater(context).Update());
        // Nothing may be written where that path points.
        Assert.False(File.Exists(Path.Combine(temp, "outside.txt")));
    }
}
