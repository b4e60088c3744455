using System;
using System.Collections.Generic;

namespace Launcher.Core
{
    /// <summary>
    /// Runs the registered update steps in order; Completed follows each step that finished.
    /// </summary>
    public class UpdateRunner
    {
        internal readonly List<IUpdater> Steps = new List<IUpdater>();

        public event EventHandler<IUpdater> Completed;

        public void Run()
        {
            foreach (IUpdater step in Steps)
            {
                step.Update();
                Completed?.Invoke(this, step);
            }
        }
    }
}
