using System;
using System.IO;
using Launcher.Core;
using UnityEngine;

namespace Launcher.Launcher.Scripts
{
    /// <summary>
    /// What a launcher component does around its update: on Start it makes the settings from the
    /// LauncherData beside it and the context from them; it checks the network and the server, and
    /// runs the context's update steps, telling the subclass how the update goes.
    /// </summary>
    public abstract class LauncherBase : MonoBehaviour
    {
        public LauncherData Data;

        public UpdatingContext Context { get; private set; }

        protected NetworkChecker NetworkChecker { get; set; }

        protected abstract string Log { get; }

        private void Start()
        {
            LauncherSettings settings = new LauncherSettings
            {
                RemoteUrl = Data.RemoteFileUrl,
                LauncherExecutableName = Data.LauncherExecutableName,
                DebugMode = Data.DebugMode
            };
            OverrideSettings(settings);
            Context = new UpdatingContext(settings);
            Initialize(Context);
        }

        protected bool IsInternetAvailable()
        {
            return NetworkChecker.IsNetworkAvailable();
        }

        protected bool IsRemoteServiceAvailable()
        {
            return NetworkChecker.IsRemoteServiceAvailable(Context.Settings.RemoteUrl);
        }

        protected void RunUpdate()
        {
            try
            {
                UpdateStarted();
                Context.Runner.Run();
                if (!Context.IsDirty(out _, out _))
                {
                    UpdateCompleted();
                }
            }
            catch (Exception e)
            {
                UpdateFailed(e);
            }
            Data.Dispatcher.Dispatch(Data.StopDownloadStatusUpdate);
        }

        /// <summary>
        /// Makes the file executable where the system keeps execute bits.
        /// </summary>
        protected void EnsureExecutePermissions(string path)
        {
            if (!OperatingSystem.IsWindows() && File.Exists(path))
            {
                File.SetUnixFileMode(path, File.GetUnixFileMode(path) | UnixFileMode.UserExecute | UnixFileMode.GroupExecute | UnixFileMode.OtherExecute);
            }
        }

        protected abstract void Initialize(UpdatingContext context);

        protected abstract void OverrideSettings(LauncherSettings settings);

        protected abstract void UpdateStarted();

        protected abstract void UpdateProgress();

        protected abstract void UpdateDownloadMetrics();

        protected abstract void UpdateCompleted();

        protected abstract void UpdateFailed(Exception e);

        protected abstract void UpdateRestartNeeded(string executableToRun = "");
    }
}
