using Launcher.Core;

namespace Launcher
{
    /// <summary>
    /// What a patch worker works with: the launcher's context.
    /// </summary>
    public abstract class PatchWorker
    {
        protected readonly UpdatingContext context;

        protected PatchWorker(UpdatingContext context)
        {
            this.context = context;
        }
    }
}
