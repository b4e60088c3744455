using Launcher.Core;

namespace Launcher
{
    /// <summary>
    /// What a patch worker works with: the launcher's context.
    /// </summary>
    public abstract class PatchWorker
    {
        protected readonly UpdatingContext WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW;

        protected PatchWorker(UpdatingContext context)
        {
            WVVVVVVWWWVWVVWWWWWWVWVWWVVWVWWVVVVVWWVVWVVWWWW = context;
        }
    }

    public partial class ClientPatchWorker
    {
        private readonly Updater updater;

        public ClientPatchWorker(UpdatingContext context) : base(context)
        {
            updater = new Updater(context);
        }
    }
}
