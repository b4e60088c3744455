namespace Launcher.Core
{
    /// <summary>
    /// Marks the documents the launcher reads from and writes to JSON.
    /// </summary>
    public interface IJsonSerializable
    {
    }
}
