namespace Launcher.Core.Localization
{
    public static class Constants
    {
        /// <summary>
        /// How a version's spec is written out for its server and display names: on one line.
        /// </summary>
        public const JSONTextMode VersionSeparator = JSONTextMode.Compact;
    }
}
