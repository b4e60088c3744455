namespace Launcher.Core
{
    /// <summary>
    /// What a patch does to one file. Documents store it as its number, so the order stays.
    /// </summary>
    public enum PatchOperation
    {
        Added,
        Deleted,
        Updated,
        ChangedAttributes
    }
}
