/*
 * Builds a Unity object that carries LauncherData and a Dispatcher, and fills its prefab fields
 * with fresh TextMeshPro labels and a ProgressBar. Start and Update are invoked through
 * SendMessage, so each test steps frames by hand. Screen leaves a half-full bar and stale info
 * text before Start, so the reset can be seen. Status pushed between frames is expected to appear
 * only after the next Update.
 */
using System.Threading;
using Launcher;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;
using Xunit;

public class LauncherDataTests
{
    private static LauncherData Screen(out GameObject scene)
    {
        scene = new GameObject("Launcher");
        LauncherData data = scene.AddComponent<LauncherData>();
        data.Dispatcher = scene.AddComponent<Dispatcher>();
        data.ProgressBarPrefab = new GameObject("Bar").AddComponent<ProgressBar>();
        data.ProgressNumberPrefab = new GameObject("Number").AddComponent<TextMeshProUGUI>();
        data.ProgressDownloadSpeedPrefab = new GameObject("Speed").AddComponent<TextMeshProUGUI>();
        data.ProgressTimePrefab = new GameObject("Time").AddComponent<TextMeshProUGUI>();
        data.InfoTextPrefab = new GameObject("Info").AddComponent<TextMeshProUGUI>();
        data.ProgressSizePrefab = new GameObject("Size").AddComponent<TextMeshProUGUI>();
        // Non-default values set before Start, so the assertions can see Start reset them.
        data.ProgressBarPrefab.Progress = 0.5f;
        data.InfoTextPrefab.text = "old";
        // Calls Start by name, as Unity would on the first frame.
        scene.SendMessage("Start");
        return data;
    }

    [Fact]
    public void StartShowsTheResetScreen()
    {
        LauncherData data = Screen(out _);

        Assert.Equal("0%", data.ProgressNumberPrefab.text);
        Assert.Equal("0B/s", data.ProgressDownloadSpeedPrefab.text);
        Assert.Equal("00:00", data.ProgressTimePrefab.text);
        Assert.Equal(string.Empty, data.InfoTextPrefab.text);
        Assert.Equal("0B/0B", data.ProgressSizePrefab.text);
        Assert.Equal(0f, data.ProgressBarPrefab.Progress);
    }

    [Fact]
    public void DownloadStatusReachesTheScreenOnTheNextFrame()
    {
        LauncherData data = Screen(out GameObject scene);
        DownloadProgress progress = new DownloadProgress { Size = 2048, DownloadedBytes = 512 };

        // ShowDownloadStatus doesn't change the screen right away: it still shows 0% until a frame
        // runs.
        data.ShowDownloadStatus(progress);
        Assert.Equal("0%", data.ProgressNumberPrefab.text);
        scene.SendMessage("Update");

        // 512 of 2048 bytes is 0.25, shown as 25% and as the sizes 512B/2KB.
        Assert.Equal(0.25f, data.ProgressBarPrefab.Progress);
        Assert.Equal("25%", data.ProgressNumberPrefab.text);
        Assert.Equal("512B/2KB", data.ProgressSizePrefab.text);
        Assert.Equal(progress.ToDisplayString(), data.InfoTextPrefab.text);
    }

    [Fact]
    public void UnknownSizeKeepsTheBarEmpty()
    {
        LauncherData data = Screen(out GameObject scene);

        // A default DownloadProgress carries no size, so the bar must stay at 0 and the text at
        // 0%.
        data.ShowDownloadStatus(new DownloadProgress());
        scene.SendMessage("Update");

        Assert.Equal(0f, data.ProgressBarPrefab.Progress);
        Assert.Equal("0%", data.ProgressNumberPrefab.text);
    }

    [Fact]
    public void ElapsedTimeTicksEverySecondUntilStopped()
    {
        LauncherData data = Screen(out GameObject scene);
        int speedUpdates = 0;

        data.StartDownloadStatusUpdate(() => speedUpdates++);
        // Steps a frame every 50 ms until two seconds are shown. The 200-frame limit, about 10 s,
        // keeps the test from hanging.
        for (int frame = 0; frame < 200 && data.ProgressTimePrefab.text != "00:02"; frame++)
        {
            Thread.Sleep(50);
            scene.SendMessage("Update");
        }
        data.StopDownloadStatusUpdate();
        // One more frame after stopping. The time shown then may read 00:02 or 00:03, so both are
        // allowed below.
        Thread.Sleep(200);
        scene.SendMessage("Update");
        string shown = data.ProgressTimePrefab.text;
        int updates = speedUpdates;

        Assert.Contains(shown, new[] { "00:02", "00:03" });
        // The speed callback runs once per elapsed second, so its count matches the seconds shown.
        Assert.Equal(int.Parse(shown.Substring(3)), updates);
        // Over a second later a new frame changes nothing, which shows that both the clock and the
        // callback stopped.
        Thread.Sleep(1200);
        scene.SendMessage("Update");
        Assert.Equal(shown, data.ProgressTimePrefab.text);
        Assert.Equal(updates, speedUpdates);
    }
}
