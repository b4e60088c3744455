namespace Launcher.Core.Versioning
{
    /// <summary>
    /// Marks a type that hands out its value as a spec (a JSON node) and reads it back from one.
    /// </summary>
    public interface IVersionSpecSource
    {
    }
}
