using Launcher.Core;

/// <summary>
/// What a patch installer works with: the launcher's context.
/// </summary>
public abstract class PatchInstallerBase
{
    protected readonly UpdatingContext context;

    protected PatchInstallerBase(UpdatingContext context)
    {
        this.context = context;
    }
}
