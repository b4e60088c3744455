namespace Launcher.Core
{
    /// <summary>
    /// A version of the software, as the builds index lists them.
    /// </summary>
    public interface IVersion
    {
    }
}
