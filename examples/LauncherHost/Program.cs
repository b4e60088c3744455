// The start: does the Unity host's part for the launcher's scene and no more. It builds the scene
// in code, sends Awake and Start, then Update once a frame with the frame's time, and prints what
// the screen and its dialog show whenever they change, until the launcher closes itself or the
// time limit passes. Arguments: the time limit in seconds, the server's URL, the root folder.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

internal static class Program
{
    private const int FrameMilliseconds = 100;

    private static int Main(string[] args)
    {
        // Defaults to 5 seconds when no argument is given; the invariant culture means "2.5"
        // parses the same on every machine.
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 5d;
        bool closed = false;
        // This is set before Awake and Start are sent, so the launcher sees the root folder from
        // its first call; it stays null when the third argument is missing.
        Application.persistentDataPath = args.Length > 2 ? args[2] : null;
        Application.quitting += () => closed = true;

        GameObject scene = new GameObject("Launcher");
        LauncherData data = scene.AddComponent<LauncherData>();
        data.RemoteFileUrl = args.Length > 1 ? args[1] : "http://127.0.0.1:8000/";
        data.LauncherFileName = "Launcher";
        data.FileName = "Game";
        data.Dispatcher = scene.AddComponent<Dispatcher>();
        data.ProgressBarPrefab = new GameObject("ProgressBar").AddComponent<ProgressBar>();
        data.DialogPrefab = new GameObject("Dialog").AddComponent<Dialog>();
        data.ProgressNumberPrefab = Text("ProgressNumber");
        data.ProgressDownloadSpeedPrefab = Text("ProgressDownloadSpeed");
        data.ProgressTimePrefab = Text("ProgressTime");
        data.InfoTextPrefab = Text("InfoText");
        data.ProgressSizePrefab = Text("ProgressSize");
        data.ProgressLastWritingPrefab = Text("ProgressLastWriting");
        // The dialog starts inactive, so Screen leaves out the dialog line until the launcher
        // turns it on.
        data.DialogPrefab.gameObject.SetActive(false);
        BackgroundLauncherUpdater updater = scene.AddComponent<BackgroundLauncherUpdater>();
        updater.Data = data;
        updater.debugInfo = new GameObject("DebugInfo");
        updater.closeBackgroundLauncherUpdater = new UnityEvent();
        updater.closeBackgroundLauncherUpdater.AddListener(() => closed = true);

        // SendMessage reaches each component on the scene object; Awake must come before Start,
        // and both before the first Update.
        scene.SendMessage("Awake");
        scene.SendMessage("Start");

        // Starting from null makes the first frame's screen always print.
        string shown = null;
        Stopwatch clock = Stopwatch.StartNew();
        Stopwatch frame = Stopwatch.StartNew();
        // Closing the launcher and reaching the time limit both end the loop and return 0.
        while (!closed && clock.Elapsed.TotalSeconds < seconds)
        {
            // This is the real time since the previous restart, including the sleep: a 100 ms
            // sleep plus 3 ms of Update gives about 0.103.
            Time.deltaTime = (float)frame.Elapsed.TotalSeconds;
            frame.Restart();
            scene.SendMessage("Update");
            string screen = Screen(data);
            // Only changed screens print, so a static screen appears once.
            if (screen != shown)
            {
                Console.WriteLine(screen);
                shown = screen;
            }
            Thread.Sleep(FrameMilliseconds);
        }
        return 0;
    }

    private static TextMeshProUGUI Text(string name)
    {
        return new GameObject(name).AddComponent<TextMeshProUGUI>();
    }

    private static string Screen(LauncherData data)
    {
        // Progress is shown with two decimals, so 0.456 prints as "bar 0.46".
        string bar = data.ProgressBarPrefab.gameObject.activeSelf
            ? string.Format(CultureInfo.InvariantCulture, "bar {0:0.00}", data.ProgressBarPrefab.Progress)
            : "bar hidden";
        // The dialog's title and message are added on a second line only while the dialog is
        // active.
        return string.Format("[{0}] {1} | {2} | {3} | {4} | status: {5}", bar, data.ProgressNumberPrefab.text,
            data.ProgressDownloadSpeedPrefab.text, data.ProgressTimePrefab.text, data.ProgressSizePrefab.text,
            data.InfoTextPrefab.text) + (data.DialogPrefab.gameObject.activeSelf
            ? string.Format("\n  dialog: {0} | {1}", data.DialogPrefab.Title, data.DialogPrefab.Message) : "");
    }
}
