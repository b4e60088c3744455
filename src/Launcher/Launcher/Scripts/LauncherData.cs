/*
 * Holds the launcher's settings and the progress UI elements assigned in the Unity inspector, and
 * writes download status into those elements. Updates that may come from other threads are wrapped
 * in Dispatcher.Dispatch, so the text and bar changes happen inside the dispatched callback. A
 * one-second timer started by StartDownloadStatusUpdate counts elapsed seconds, shows them as
 * mm:ss and calls a caller-supplied speed updater. StopDownloadStatusUpdate disposes the timer
 * that the start call created.
 */
using System;
using UnityEngine;

namespace Launcher.Launcher.Scripts 
{
    public sealed class LauncherData : MonoBehaviour
    {
        public string RemoteFileUrl;
        public string LauncherFileName;
        public string FileName;
        public bool LaunchOnError;
        public bool DebugMode;
        public Dispatcher Dispatcher;
        public UI.ProgressBar ProgressBarPrefab;
        public TMPro.TextMeshProUGUI ProgressDownloadSpeedPrefab;
        public TMPro.TextMeshProUGUI ProgressNumberPrefab;
        public TMPro.TextMeshProUGUI InfoTextPrefab;
        public TMPro.TextMeshProUGUI ProgressTimePrefab;
        public UI.Dialog DialogPrefab;
        public TMPro.TextMeshProUGUI ProgressSizePrefab;
        public TMPro.TextMeshProUGUI ProgressLastWritingPrefab;
        public const string CacheFolder = "PATCHWorkspace";
        
        // Status
        private System.Threading.Timer _timer;
        private int updateCounter = 0;

        /// <summary>
        /// Appends the executable suffix to the configured name, so a LauncherFileName of
        /// "Launcher" gives "Launcher.exe".
        /// </summary>
        public string LauncherExecutableName
        {
            get { return LauncherFileName + ".exe"; }
        }

        public string MainExecutableName
        {
            get { return FileName + ".exe"; }
        }
        
        /// <summary>
        /// Unity calls this once before the first frame, so every widget starts from the zeroed
        /// values below.
        /// </summary>
        private void Start()
        {
            ResetComponents();
        }

        /// <summary>
        /// Resets the progress components to their initial state.
        /// </summary>
        public void ResetComponents()
        {
            ProgressNumberPrefab.text = "0%";
            ProgressDownloadSpeedPrefab.text = "0B/s";
            ProgressTimePrefab.text = "00:00";
            InfoTextPrefab.text = string.Empty;
            ProgressSizePrefab.text = "0B/0B";
            // The bar takes a fraction, where 0 is empty and 1 is full.
            ProgressBarPrefab.Progress = 0f;
        }
        
        /// <summary>
        /// Updates the status text.
        /// </summary>
        public void StatusLogText(string message)
        {
            Dispatcher.Dispatch(() =>
            {
                InfoTextPrefab.text = message;
            });
        }
        
        public void ShowDownloadStatus(DownloadProgress progress)
        {
            Dispatcher.Dispatch(() =>
                                         {
                                             // Clamping to at least 1 avoids dividing by zero when
                                             // the total size is 0. For example, 512 bytes
                                             // downloaded out of 2048 gives 0.25.
                                             long size = Math.Max(progress.Size, 1L);
                                             ProgressBarPrefab.Progress = (float)progress.DownloadedBytes / (float)size;
                                             ProgressNumberPrefab.text =
                                                 progress.DownloadedPercentage.ToString() + "%";
                                             ProgressSizePrefab.text =
                                                 progress.DownloadedBytes.HumanReadableSize(2)
                                                 + "/"
                                                 + progress.Size.HumanReadableSize(2);
                                         });
            // This runs outside the lambda above; StatusLogText queues its own dispatch for the
            // info text.
            StatusLogText(progress.ToDisplayString());
        }
        
        public void StartDownloadStatusUpdate(Action updateDownloadSpeed)
        {
            // A due time of zero fires the first tick at once, and later ticks follow every second
            // after that.
            _timer = new System.Threading.Timer(delegate(object state)
                                                {
                                                    // This runs on the timer's thread, not in the
                                                    // dispatched callback, so each tick adds one elapsed
                                                    // second.
                                                    updateCounter = updateCounter + 1;
                                                    Dispatcher.Dispatch(() =>
                                                    {
                                                        // For example, 125 ticks give 2 minutes and 5
                                                        // seconds, which are shown as "02:05".
                                                        int minutes = updateCounter / 60; // Compute minutes
                                                        int seconds = updateCounter % 60;
                                                        ProgressTimePrefab.text = string.Format("{0}:{1}", minutes.ToString("00"), seconds.ToString("00"));
                                                        updateDownloadSpeed.Invoke();
                                                    });
                                                }, null, TimeSpan.Zero, TimeSpan.FromSeconds(1)); // Updates every second
        }
        
        public void StopDownloadStatusUpdate()
        {
            _timer.Dispose();
        }
    }
}
