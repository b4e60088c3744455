/*
 * Drives the launcher's components by hand the way the host would. Start fills a LauncherData with
 * fresh UI objects, attaches a BackgroundLauncherUpdater and sends Start to the scene. Each test
 * then sends Update frames with a chosen Time.deltaTime: Frame moves the check timer by its delta,
 * while Until polls with zero-delta frames so background work can finish without starting a new
 * check. Every instance uses its own temporary root as the persistent data path, and the quitting
 * hook and the close event set flags the tests read. The tests share the Downloads collection with
 * the patching tests, so they don't run alongside them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using Launcher.Core;
using Launcher.Core.Localization;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// The launcher's scene driven as the host drives it, against a served folder.
/// </summary>
[Collection("Downloads")]
public class LauncherTests : IDisposable
{
    /// <summary>
    /// One shared set of localized texts; tests compare the info text and dialog titles against its
    /// members rather than against literal strings.
    /// </summary>
    private static readonly LocalizedMessages Messages = new LocalizedMessages();
    /// <summary>
    /// A fresh folder name per instance, so runs don't share version files, logs or downloads.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "launcher-" + Guid.NewGuid().ToString("N"));
    private readonly GameObject scene = new GameObject("Launcher");
    private LauncherData data;
    private BackgroundLauncherUpdater launcher;
    /// <summary>
    /// Set only by the closeBackgroundLauncherUpdater listener wired in Start.
    /// </summary>
    private bool closed;
    /// <summary>
    /// Set by OnQuit when Application.quitting fires; the restart test waits on it.
    /// </summary>
    private bool quit;

    public LauncherTests()
    {
        Directory.CreateDirectory(root);
        // Subscribed per instance and removed in Dispose, so a quit in one test doesn't set the
        // flag of another.
        Application.quitting += OnQuit;
    }

    public void Dispose()
    {
        Application.quitting -= OnQuit;
        // The recursive delete also removes the downloads, logs and marker files the launcher or
        // its scripts wrote.
        Directory.Delete(root, true);
    }

    private void OnQuit()
    {
        quit = true;
    }

    private static TextMeshProUGUI Text()
    {
        // Each call makes a separate object, so the five progress labels can be told apart.
        return new GameObject("Text").AddComponent<TextMeshProUGUI>();
    }

    private void Start(string url, float speed = 60f)
    {
        // Everything the launcher keeps under its data path then lands in this test's root, which
        // is where the file assertions look.
        Application.persistentDataPath = root;
        data = scene.AddComponent<LauncherData>();
        data.RemoteFileUrl = url;
        data.LauncherFileName = "Launcher";
        // The Dispatcher sits on the same scene object, so the Update messages sent by Frame reach
        // it as well.
        data.Dispatcher = scene.AddComponent<Dispatcher>();
        data.ProgressBarPrefab = new GameObject("Bar").AddComponent<ProgressBar>();
        data.DialogPrefab = new GameObject("Dialog").AddComponent<Dialog>();
        // Starts hidden, so Dialog reports true only once the launcher has shown it.
        data.DialogPrefab.gameObject.SetActive(false);
        data.ProgressNumberPrefab = Text();
        data.ProgressDownloadSpeedPrefab = Text();
        data.ProgressTimePrefab = Text();
        data.InfoTextPrefab = Text();
        data.ProgressSizePrefab = Text();
        launcher = scene.AddComponent<BackgroundLauncherUpdater>();
        launcher.Data = data;
        // The check period in seconds; tests sum their frame deltas against it.
        launcher.speed = speed;
        launcher.debugInfo = new GameObject("Debug");
        launcher.closeBackgroundLauncherUpdater = new UnityEvent();
        // The listener only records that the close event fired.
        launcher.closeBackgroundLauncherUpdater.AddListener(() => closed = true);
        // SendMessage calls Start on every component of the scene object that has one.
        scene.SendMessage("Start");
    }

    private void Frame(float deltaTime = 0.1f)
    {
        // The launcher's timer moves by this value on the Update below; a zero delta lets Update
        // run without moving it.
        Time.deltaTime = deltaTime;
        scene.SendMessage("Update");
    }

    /// <summary>
    /// Sends frames without moving the timer until the condition holds.
    /// </summary>
    private void Until(Func<bool> condition)
    {
        // The 20-second limit turns a condition that is never reached into a failed assertion
        // instead of a hung test.
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            Thread.Sleep(20);
            // Sleeping between zero-delta frames gives background downloads time while only
            // explicit Frame calls can bring on a check.
            Frame(0f);
        }
    }

    private bool Dialog(string title)
    {
        // Both parts are needed: a hidden dialog may still hold the title from an earlier showing.
        return data.DialogPrefab.gameObject.activeSelf && data.DialogPrefab.Title == title;
    }

    [Fact]
    public void FirstFrameUpdatesAnEmptyRootToCompletedAndTheNextCheckFindsNothing()
    {
        using FolderServer server = new FolderServer(FolderServer.Sample) { Delay = 300 };
        // With a speed of 5, the Frame(5f) further down is the one that starts the second check.
        Start(server.Url, speed: 5f);
        // The bar stays hidden after Start; only a running update shows it.
        Assert.False(data.ProgressBarPrefab.gameObject.activeSelf);

        Frame();
        Until(() => data.InfoTextPrefab.text == Messages.UpdateProcessCompleted);

        // The sample's patches take the empty root to 1.1.0, which ends up in the version file.
        Assert.Equal("1.1.0", File.ReadAllText(Path.Combine(root, VersionFile.FileName)));
        Assert.True(data.ProgressBarPrefab.gameObject.activeSelf);
        Assert.Equal(1f, data.ProgressBarPrefab.Progress);
        Assert.Equal("100%", data.ProgressNumberPrefab.text);
        // Size and speed labels must differ from their zero forms, proving the transfer was
        // measured.
        Assert.NotEqual("0B/0B", data.ProgressSizePrefab.text);
        Assert.NotEqual("0B/s", data.ProgressDownloadSpeedPrefab.text);
        // The time label is read once it leaves 00:00; after 1.5 seconds and another frame it must
        // be unchanged, so the clock stops when the update completes.
        Until(() => data.ProgressTimePrefab.text != "00:00");
        string time = data.ProgressTimePrefab.text;
        Thread.Sleep(1500);
        Frame(0f);
        Assert.Equal(time, data.ProgressTimePrefab.text);

        // A 5-second delta reaches the speed, so this frame starts a second check, which finds
        // nothing to do and hides the bar.
        Frame(5f);
        Until(() => !data.ProgressBarPrefab.gameObject.activeSelf);
        // Two checks mean two index requests, but only the first fetches the archive.
        Assert.Equal(2, server.Count("/index.json"));
        Assert.Equal(1, server.Count("/0.1.0_1.0.0.zip"));
        Assert.False(data.DialogPrefab.gameObject.activeSelf);
    }

    [Fact]
    public void ChecksComeEverySpeedSecondsAndAFailedUpdateAllowsTheNext()
    {
        string folder = Path.Combine(root, "server");
        Directory.CreateDirectory(folder);
        foreach (string file in Directory.GetFiles(FolderServer.Sample))
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        // Three bytes don't match the archive hash in the patch definition, so applying the first
        // patch fails on every check.
        File.WriteAllBytes(Path.Combine(folder, "0.1.0_1.0.0.zip"), new byte[] { 1, 2, 3 });
        using FolderServer server = new FolderServer(folder);
        Start(server.Url, speed: 1f);

        Frame();
        Until(() => Dialog(Messages.UpdateProcessFailed));
        // The failure message names the patch that failed.
        Assert.Contains("0.1.0_1.0.0", data.DialogPrefab.Message);
        Assert.Equal(Messages.UpdateProcessFailed, data.InfoTextPrefab.text);
        Assert.False(data.ProgressBarPrefab.gameObject.activeSelf);
        Assert.Equal(1, server.Count("/index.json"));

        // 0.5 and 0.4 sum to 0.9, short of the 1-second speed; the sleep gives any request that
        // did start time to reach the server, which must still count one index request.
        Frame(0.5f);
        Frame(0.4f);
        Thread.Sleep(300);
        Assert.Equal(1, server.Count("/index.json"));
        // Confirming hides the dialog; the 0.2 frame then takes the sum to 1.1, past the speed, so
        // a second check runs and fails the same way.
        data.DialogPrefab.Confirm();
        Assert.False(data.DialogPrefab.gameObject.activeSelf);
        Frame(0.2f);
        Until(() => Dialog(Messages.UpdateProcessFailed));
        Assert.Equal(2, server.Count("/index.json"));
    }

    [Fact]
    public void LogsFolderThatCannotBeWrittenAndServerThatDoesNotAnswerShowTheirDialogs()
    {
        // A plain file at the Logs path keeps the launcher from creating its logs folder there.
        File.WriteAllText(Path.Combine(root, "Logs"), "a file where the logs folder should be");
        // Nothing is expected to answer on port 1 of the loopback address, so every check reaches
        // no server.
        Start("http://127.0.0.1:1/");
        Frame();
        Until(() => Dialog(Messages.LogsFileNotWritable));
        // The dialog message is the path that could not be written.
        Assert.Equal(Path.Combine(root, "Logs"), data.DialogPrefab.Message);
        Assert.Equal(Messages.LogsFileNotWritable, data.InfoTextPrefab.text);
        data.DialogPrefab.Confirm();
        Assert.False(data.DialogPrefab.gameObject.activeSelf);

        File.Delete(Path.Combine(root, "Logs"));
        // 60 matches the default speed in Start, so this frame starts the next check, which now
        // gets past the logs folder.
        Frame(60f);
        Until(() => Dialog(Messages.NotAvailableServers));
        // Cancelling only hides the dialog; the next 60-second frame checks again and shows it
        // anew.
        data.DialogPrefab.Cancel();
        Assert.False(data.DialogPrefab.gameObject.activeSelf);
        Frame(60f);
        Until(() => Dialog(Messages.NotAvailableServers));
    }

    /// <summary>
    /// Normal mode must start Launcher.exe, safe mode the executable named in
    /// updater_safemode.json.
    /// </summary>
    [Theory]
    [InlineData(false, "Launcher.exe")]
    [InlineData(true, "LauncherSafe.exe")]
    public void ReplacedLauncherAsksForARestartThatStartsItAndQuits(bool safeMode, string started)
    {
        string folder = Path.Combine(root, "server");
        string content = Path.Combine(root, "content");
        Directory.CreateDirectory(folder);
        Directory.CreateDirectory(content);
        List<PatchDefinitionEntry> entries = new List<PatchDefinitionEntry>();
        foreach (string name in new[] { "Launcher.exe", "LauncherSafe.exe" })
        {
            // Each script touches a file named after its own path plus .started, so the test can
            // tell which one the restart ran.
            File.WriteAllText(Path.Combine(content, name), "#!/bin/sh\ntouch \"$0.started\"\n");
            entries.Add(new PatchDefinitionEntry
            {
                Operation = PatchOperation.Added, RelativePath = name, Attributes = FileAttributes.Normal,
                LastWriting = DateTime.UtcNow, Hash = Hashing.GetFileHash(Path.Combine(content, name), new DownloaderHelper())
            });
        }
        // Both executables go in as Added entries of a patch from 0.1.0 to 1.0.0, its hash being
        // that of the zip.
        ZipFile.CreateFromDirectory(content, Path.Combine(folder, "0.1.0_1.0.0.zip"));
        File.WriteAllText(Path.Combine(folder, "index.json"), "{\"Patches\":[{\"From\":\"0.1.0\",\"To\":\"1.0.0\"}]}");
        PatchDefinition definition = new PatchDefinition
        {
            From = new Launcher.Core.Versioning.Version(), To = new Launcher.Core.Versioning.Version(1, 0, 0),
            Hash = Hashing.GetFileHash(Path.Combine(folder, "0.1.0_1.0.0.zip"), new DownloaderHelper()), Entries = entries
        };
        File.WriteAllText(Path.Combine(folder, "0.1.0_1.0.0.json"), definition.RenderToJsonString());
        // updater.json lists only Launcher.exe as the launcher file being replaced.
        File.WriteAllText(Path.Combine(folder, "updater.json"), "{\"Entries\":[" + entries[0].ToJsonString() + "]}");
        File.WriteAllText(Path.Combine(folder, "updater_safemode.json"), "{\"ArchiveName\":\"safe.zip\",\"ExecutableToRun\":\"LauncherSafe.exe\"}");
        // The override file in the root picks the mode for this run.
        File.WriteAllText(Path.Combine(root, UpdatingContext.SettingsOverrideFileName), "{\"PatcherUpdaterSafeMode\":" + (safeMode ? "true" : "false") + "}");
        using FolderServer server = new FolderServer(folder);
        Start(server.Url);

        Frame();
        // Replacing the launcher ends in the pending-update dialog, and the close event has fired
        // by then.
        Until(() => Dialog("Pending update!"));
        Assert.Equal(Messages.UpdateRestartNeeded, data.DialogPrefab.Message);
        Assert.True(closed);
        // A later frame must not overwrite the restart message in the info text.
        Thread.Sleep(300);
        Frame(0f);
        Assert.Equal(Messages.UpdateRestartNeeded, data.InfoTextPrefab.text);

        data.DialogPrefab.Confirm();
        Until(() => quit);
        Until(() => File.Exists(Path.Combine(root, started + ".started")));
        // Exactly one marker means the other executable was not started.
        Assert.Single(Directory.GetFiles(root, "*.started"));
    }

    [Fact]
    public void SettingsOverrideFileSetsTheModesAndTheDebugPanelFollowsTheBar()
    {
        // Both flags from the override file are in the context's settings as soon as Start
        // returns.
        File.WriteAllText(Path.Combine(root, UpdatingContext.SettingsOverrideFileName), "{\"DebugMode\":true,\"PatcherUpdaterSafeMode\":true}");
        Start("http://127.0.0.1:1/");
        Assert.True(launcher.Context.Settings.DebugMode);
        Assert.True(launcher.Context.Settings.PatcherUpdaterSafeMode);

        // The debug panel must be shown only while DebugMode is on and the bar is visible, as the
        // three frames below check.
        data.DebugMode = true;
        data.ProgressBarPrefab.gameObject.SetActive(true);
        Frame(0f);
        Assert.True(launcher.debugInfo.activeSelf);
        data.ProgressBarPrefab.gameObject.SetActive(false);
        Frame(0f);
        Assert.False(launcher.debugInfo.activeSelf);
        data.DebugMode = false;
        data.ProgressBarPrefab.gameObject.SetActive(true);
        Frame(0f);
        Assert.False(launcher.debugInfo.activeSelf);
        // With an unreachable server the check still ends in its dialog.
        Until(() => Dialog(Messages.NotAvailableServers));
    }

    [Fact]
    public void LauncherUpdateIsAvailableWhileAListedFileIsMissingOrDiffers()
    {
        using FolderServer server = new FolderServer(FolderServer.Sample);
        // The updater is built straight on a context, with no scene or UI.
        LauncherUpdater updater = new LauncherUpdater(new UpdatingContext(new LauncherSettings { RootPath = root, RemoteUrl = server.Url }));

        // launcher.cfg is missing from the empty root, so an update is available.
        Assert.True(updater.IsUpdateAvailable());
        File.WriteAllText(Path.Combine(root, "launcher.cfg"), "channel=stable\n");
        // With the stable contents the file matches the served listing and nothing is due; other
        // contents make it differ again.
        Assert.False(updater.IsUpdateAvailable());
        File.WriteAllText(Path.Combine(root, "launcher.cfg"), "channel=beta\n");
        Assert.True(updater.IsUpdateAvailable());
    }
}
