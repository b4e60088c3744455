namespace Launcher.Core
{
    /// <summary>
    /// Marks a definition the launcher's self-update works from.
    /// </summary>
    public interface IUpdaterDefinition
    {
    }
}
