/*
 * Runs a periodic background check for launcher updates in a Unity scene and, when one is found,
 * runs it and then asks the user to restart. Unity's per-frame Update adds up elapsed time, and
 * every `speed` seconds, if `canCheckForUpdates` is set, it starts StartCheckingForLauncherUpdates
 * on a thread-pool task. That method checks the network, the remote service and update
 * availability, then starts RunUpdate on a further task. The `canCheckForUpdates` flag gates the
 * cycle: it is cleared while a check or update runs, set again on failure, on no update or on
 * completion, and left cleared once a restart is requested. UI work from background threads goes
 * through Data.Dispatcher.
 */
using Launcher.Core;
using Launcher.Core.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace Launcher.Launcher.Scripts
{
    public class BackgroundLauncherUpdater : LauncherBase
    {
        protected override string Log { get { return "Background Launcher Updating"; } }

        public GameObject debugInfo;
        public UnityEvent closeBackgroundLauncherUpdater;

        /// <summary>
        /// The update step registered with the context in Initialize and queried again on each
        /// check.
        /// </summary>
        private Updater updater;
        /// <summary>
        /// Seconds since the last interval boundary, advanced by Time.deltaTime in Update.
        /// </summary>
        private float timer;
        /// <summary>
        /// Gate read by Update before it starts a new check, so that checks and updates never run
        /// at the same time.
        /// </summary>
        private bool canCheckForUpdates;
        /// <summary>
        /// Interval between checks, in seconds, because `timer` accumulates Time.deltaTime.
        /// </summary>
        public float speed = 60f;

        protected override void Initialize(UpdatingContext context)
        {
            // Only DebugMode and PatcherUpdaterSafeMode are taken from the override; other
            // settings keep their original values.
            context.OverrideSettings<SettingsOverride>((originalSettings, settingsOverride) =>
            {
                originalSettings.DebugMode = settingsOverride.DebugMode;
                originalSettings.PatcherUpdaterSafeMode = settingsOverride.PatcherUpdaterSafeMode;
            });
            Context.Downloader.DownloadComplete += Data.ShowDownloadStatus;

            NetworkChecker = new NetworkChecker();
            updater = new Updater(context);
            context.RegisterUpdateStep(updater);

            // When the runner finishes and the context reports replaced files, the updater cannot
            // continue in place, so a restart is requested.
            context.Runner.Completed += (sender, completedUpdater) =>
            {
                List<string> files;
                List<object> definitions;
                if (context.IsDirty(out files, out definitions))
                {
                    string filesList = "";
                    foreach (string file in files)
                    {
                        filesList = filesList + file + ", ";
                    }
                    // Drops the trailing ", " from the list; for example, files a.dll and b.dll
                    // build "a.dll, b.dll, ", which becomes "a.dll, b.dll".
                    filesList = filesList.Substring(0, filesList.Length - 2);

                    context.Logger.Warning(string.Format("Context is set to dirty: updater restart required. The files {0} have been replaced.", filesList));

                    // Only the first definition is inspected; a safe-mode definition makes the
                    // restart run its executable instead of the launcher.
                    if (definitions.Count > 0 && definitions[0] is UpdaterSafeModeDefinition)
                    {
                        UpdaterSafeModeDefinition definition = (UpdaterSafeModeDefinition)definitions[0];
                        UpdateRestartNeeded(definition.ExecutableToRun);
                        return;
                    }

                    UpdateRestartNeeded("");
                }
            };

            // Starting at `speed` makes the first Update call meet the interval at once, so the
            // first check runs without waiting a full interval.
            timer = speed;
            canCheckForUpdates = true;
            Data.ProgressBarPrefab.gameObject.SetActive(false);
        }

        protected override void OverrideSettings(LauncherSettings settings)
        {
            // Picks the first usable root in order: Unity's persistent data path, then a
            // "SampleApp" folder under Documents, then the same folder under the user profile.
            string rootPath = string.Empty;
            if (!string.IsNullOrEmpty(Application.persistentDataPath))
            {
                rootPath = Application.persistentDataPath;
            }
            else if (!string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)))
            {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SampleApp");
            }
            else
            {
                rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SampleApp");
            }

            settings.RootPath = FileSystemHelper.NormalizePath(rootPath);
        }

        private void StartCheckingForLauncherUpdates()
        {
            // Cleared first because this runs on a thread-pool task while Update keeps ticking on
            // the main thread.
            canCheckForUpdates = false;

            if (DirectoryHelper.IsDirectoryWritable(Context.Settings.GetLogsDirectoryPath(), false))
            {
                try
                {
                    Context.Logger.Info(string.Format("===> [{0}] process STARTED! <===", Log));

                    // The network and server failure branches allow the next periodic check, so
                    // the launcher tries again once the network or the server is back.
                    if (!IsInternetAvailable())
                    {
                        canCheckForUpdates = true;
                        Data.Dispatcher.Dispatch(ShowNetworkNotAvailable);
                        return;
                    }

                    if (!IsRemoteServiceAvailable())
                    {
                        canCheckForUpdates = true;
                        Data.Dispatcher.Dispatch(ShowServersNotAvailable);
                        return;
                    }

                    // The context is initialized only after the network and the server have both
                    // responded.
                    Context.Initialize();

                    // With nothing to update, the gate reopens and the progress bar stays hidden
                    // until the next interval.
                    if (!updater.IsUpdateAvailable())
                    {
                        canCheckForUpdates = true;
                        Data.Dispatcher.Dispatch(HideProgressBar);
                        return;
                    }

                    // The gate stays closed here; UpdateCompleted, UpdateFailed or
                    // UpdateRestartNeeded decide whether it reopens.
                    Task.Run(() => RunUpdate());
                }
                catch (Exception e)
                {
                    // UpdateFailed shows the error and reopens the gate, so a failed check is
                    // retried on the next interval.
                    UpdateFailed(e);
                }
            }
            else
            {
                // Without a writable logs folder no check is attempted, but the gate reopens so
                // the next interval tries again.
                Data.Dispatcher.Dispatch(ShowLogsNotWritable);
                Context.Logger.Error(null, "Updating process FAILED! The Launcher has not enough privileges to write into its folder!");
                canCheckForUpdates = true;
            }
        }

        private void ShowNetworkNotAvailable()
        {
            Data.DialogPrefab.ShowCloseDialog(Context.LocalizedMessages.NotAvailableNetwork, string.Empty, CloseDialog);
        }

        private void ShowServersNotAvailable()
        {
            Data.DialogPrefab.ShowCloseDialog(Context.LocalizedMessages.NotAvailableServers, string.Empty, CloseDialog);
        }

        private void ShowLogsNotWritable()
        {
            Data.StatusLogText(Context.LocalizedMessages.LogsFileNotWritable);
            // Shows the logs directory path as the dialog detail so the user can see which folder
            // needs write access.
            Data.DialogPrefab.ShowDialog(Context.LocalizedMessages.LogsFileNotWritable, Context.Settings.GetLogsDirectoryPath(), () => Data.DialogPrefab.Confirm(), () => Data.DialogPrefab.Cancel());
            Data.ProgressBarPrefab.gameObject.SetActive(false);
        }

        private void HideProgressBar()
        {
            Data.ProgressBarPrefab.gameObject.SetActive(false);
        }

        private void CloseDialog()
        {
            Data.DialogPrefab.CloseDialog();
        }

        protected override void UpdateStarted()
        {
            // Keeps the gate closed for the whole download and starts the periodic refresh that
            // calls UpdateDownloadMetrics.
            canCheckForUpdates = false;
            Data.Dispatcher.Dispatch(() =>
            {
                Data.StartDownloadStatusUpdate(UpdateDownloadMetrics);
                Data.ProgressBarPrefab.gameObject.SetActive(true);
            });
        }

        protected override void UpdateProgress()
        {
        }

        /// <summary>
        /// Refreshes the metrics and shows the speed text only while bytes per second is above
        /// zero; otherwise the label is cleared.
        /// </summary>
        protected override void UpdateDownloadMetrics()
        {
            Context.Downloader.Metrics.Update();
            if (Context.Downloader.Metrics.BytesPerSecond > 0L)
            {
                Data.Dispatcher.Dispatch(() => { Data.ProgressDownloadSpeedPrefab.text = Context.Downloader.Metrics.SpeedText; });
                return;
            }

            Data.Dispatcher.Dispatch(() => { Data.ProgressDownloadSpeedPrefab.text = string.Empty; });
        }

        protected override void UpdateCompleted()
        {
            Data.Dispatcher.Dispatch(() =>
            {
                // The bar is forced to 100% before the follow-up checks, which may still end in a
                // restart request.
                Data.ProgressBarPrefab.Progress = 1f;
                Data.ProgressNumberPrefab.text = "100%";
            });

            var patcherUpdater = new PatcherUpdater(Context);
            var launcherUpdater = new LauncherUpdater(Context);
            // Even after a successful update, a pending patcher or launcher update means the
            // running program must restart.
            if (patcherUpdater.IsUpdateNeeded() || launcherUpdater.IsUpdateAvailable())
            {
                UpdateRestartNeeded("");
                return;
            }

            Data.Dispatcher.Dispatch(() => Data.StatusLogText(Context.LocalizedMessages.UpdateProcessCompleted));
            Context.Logger.Info(string.Format("===> [{0}] process COMPLETED! <===", Log));
            canCheckForUpdates = true;
        }

        /// <summary>
        /// Shows the failure dialog on the main thread, logs the message with its stack trace, and
        /// reopens the gate.
        /// </summary>
        protected override void UpdateFailed(Exception e)
        {
            Data.Dispatcher.Dispatch(() =>
            {
                Data.StatusLogText(Context.LocalizedMessages.UpdateProcessFailed);
                Data.DialogPrefab.ShowDialog(Context.LocalizedMessages.UpdateProcessFailed, e.Message, CloseDialog, CloseDialog);
                Data.ProgressBarPrefab.gameObject.SetActive(false);
                Debug.LogException(e);
            });
            Context.Logger.Error(e, string.Format("===> [{0}] process FAILED! <=== - {1} - {2}", Log, e.Message, e.StackTrace));
            canCheckForUpdates = true;
        }

        protected override void UpdateRestartNeeded(string executableToRun = "")
        {
            Data.Dispatcher.Dispatch(() => Data.StatusLogText(Context.LocalizedMessages.UpdateRestartNeeded));
            Context.Logger.Info(string.Format("===> [{0}] process INCOMPLETE: restart is needed! <===", Log));

            string filePath;
            // For example, an executableToRun of "x" gives RootPath combined with "x"; an empty or
            // whitespace value falls back to the launcher executable.
            if (!string.IsNullOrWhiteSpace(executableToRun))
            {
                filePath = PathHelper.Combine(Context.Settings.RootPath, executableToRun);
            }
            else
            {
                filePath = PathHelper.Combine(Context.Settings.RootPath, Data.LauncherExecutableName);
            }
            // Execute permission is set before the dialog appears, so confirming can launch the
            // file straight away.
            EnsureExecutePermissions(filePath);

            Data.Dispatcher.Dispatch(() =>
            {
                // The confirm action restarts through StartLauncher with the chosen executable.
                Data.DialogPrefab.ShowDialog("Pending update!", Context.LocalizedMessages.UpdateRestartNeeded, CloseDialog, () => StartLauncher(filePath));
                // The close event fires right after the dialog is shown, without waiting for the
                // user's choice.
                closeBackgroundLauncherUpdater?.Invoke();
            });

            // Left cleared so that no further periodic checks start while a restart is pending.
            canCheckForUpdates = false;
        }

        /// <summary>
        /// Starts the chosen executable and then quits this application on the main thread; if
        /// starting fails, the error is logged and handled as a failed update.
        /// </summary>
        private void StartLauncher(string filePath)
        {
            try
            {
                ApplicationStarter.StartApplication(filePath, "");
                Data.Dispatcher.Dispatch(Application.Quit);
            }
            catch (Exception e)
            {
                Context.Logger.Error(null, string.Format("Unable to start the Launcher at {0}.", filePath));
                UpdateFailed(e);
            }
        }

        private void SyncDebugMode()
        {
            Context.Settings.DebugMode = Data.DebugMode;
            // Debug info is visible only when debug mode is on and the progress bar is active,
            // that is, while an update is showing progress.
            debugInfo.SetActive(Context.Settings.DebugMode && Data.ProgressBarPrefab.gameObject.activeSelf);
        }

        private void Update()
        {
            SyncDebugMode();
            timer += Time.deltaTime;

            if (timer >= speed)
            {
                if (canCheckForUpdates)
                {
                    System.Threading.Tasks.Task.Run(() => { StartCheckingForLauncherUpdates(); });
                }

                // Reset even when the gate is closed, so a busy period skips that interval instead
                // of retrying on every frame.
                timer = 0.0f;
            }
        }

        private void OnDisable()
        {
            // Cancels any download in progress when the component is disabled.
            Context.Downloader.Cancel();
        }
    }
}
