/*
 * Keeps every text the launcher shows as a public string field with an English default, so a
 * caller can replace any text on its own instance. The texts are built for string.Format: patch
 * texts take two arguments for {0}_{1}, file texts take one for {0}, and the rest take none.
 */
namespace Launcher.Core.Localization
{
    /// <summary>
    /// The texts the launcher shows and logs, in English. Patch texts take the patch's From and To,
    /// file texts the file's path.
    /// </summary>
    public class LocalizedMessages
    {
        public string NotAvailableNetwork = "The network is not available. Please check your connection.";
        public string NotAvailableServers = "The update servers are not available. Please try again later.";
        public string LogsFileNotWritable = "The launcher cannot write into its logs folder.";
        /// <summary>
        /// These texts carry no placeholders, so string.Format returns them unchanged; any literal
        /// braces added to them later would need doubling.
        /// </summary>
        public string UpdateProcessCompleted = "The update process completed.";
        public string UpdateProcessFailed = "The update process failed.";
        public string UpdateRestartNeeded = "The launcher has been updated and needs a restart.";
        /// <summary>
        /// string.Format(UpdateDownloadingPatch, from, to) gives "Downloading patch " followed by
        /// both versions joined by an underscore, which is the stem LauncherSettings gives patch
        /// files. Passing only one argument throws FormatException.
        /// </summary>
        public string UpdateDownloadingPatch = "Downloading patch {0}_{1}...";
        public string UpdateDownloadedPatch = "Downloaded patch {0}_{1}.";
        public string UpdateDecompressingPatch = "Decompressing patch {0}_{1}...";
        public string UpdateDecompressedPatch = "Decompressed patch {0}_{1}.";
        public string UpdateDownloadingArchive = "Downloading patch archive {0}_{1}...";
        public string UpdateDownloadedArchive = "Downloaded patch archive {0}_{1}.";
        public string UpdateDecompressingArchive = "Decompressing patch archive {0}_{1}...";
        public string UpdateDecompressedArchive = "Decompressed patch archive {0}_{1}.";
        public string ValidatingPatch = "Checking patch {0}_{1}...";
        public string DatFileValidated = "Downloaded and checked patch {0}_{1}.";
        public string ValidatingArchive = "Unpacking patch archive {0}_{1}...";
        public string ValidatingEntries = "Applying the files of patch {0}_{1}...";
        /// <summary>
        /// A path passed as the argument is inserted as it is, so braces inside it are not read as
        /// placeholders.
        /// </summary>
        public string AddingFile = "Adding file {0}...";
        public string FileAdded = "Added file {0}.";
        public string DeletingFile = "Deleting file {0}...";
        public string FileDeleted = "Deleted file {0}.";
        public string UpdatingFile = "Updating file {0}...";
        public string FileUpdated = "Updated file {0}.";
        public string ChangingAttributes = "Changing the attributes of {0}...";
        public string AttributesChanged = "Changed the attributes of {0}.";
    }
}
