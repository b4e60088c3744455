// The start: does the Unity host's part for the launcher's scene and no more. It builds the scene
// in code, sends Awake and Start, then Update once a frame, and prints what the screen shows
// whenever it changes, until the time limit (first argument, in seconds) passes.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Launcher.Launcher.Scripts;
using Launcher.Launcher.Scripts.UI;
using TMPro;
using UnityEngine;

internal static class Program
{
    private const int FrameMilliseconds = 100;

    private static int Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 5d;

        GameObject scene = new GameObject("Launcher");
        LauncherData data = scene.AddComponent<LauncherData>();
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

        scene.SendMessage("Awake");
        scene.SendMessage("Start");

        string shown = null;
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            scene.SendMessage("Update");
            string screen = Screen(data);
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
        string bar = data.ProgressBarPrefab.gameObject.activeSelf
            ? string.Format(CultureInfo.InvariantCulture, "bar {0:0.00}", data.ProgressBarPrefab.Progress)
            : "bar hidden";
        return string.Format("[{0}] {1} | {2} | {3} | {4} | status: {5}", bar, data.ProgressNumberPrefab.text,
            data.ProgressDownloadSpeedPrefab.text, data.ProgressTimePrefab.text, data.ProgressSizePrefab.text,
            data.InfoTextPrefab.text);
    }
}
