using System.IO;
using DeltaCompression;

namespace Launcher.Core
{
    internal static partial class DeltaApplier
    {
        /// <summary>
        /// Writes to outputPath the file that the delta at deltaPath makes of the basis file: copy
        /// commands take their range from the basis, data commands bring their own bytes. The
        /// result is then checked against the hash that the delta carries.
        /// </summary>
        public static void Apply(string basisPath, string deltaPath, string outputPath)
        {
            using (FileStream basis = File.OpenRead(basisPath))
            using (FileStream delta = File.OpenRead(deltaPath))
            using (FileStream output = File.Create(outputPath))
            {
                global::CalviTor.Patch.Launcher.UpdatingContext reader = new global::CalviTor.Patch.Launcher.UpdatingContext(delta, new NoProgress());
                reader.ReadCommands(data => output.Write(data, 0, data.Length), (offset, length) => new DataRange(offset, length).Copy(basis, output));
                output.Seek(0L, SeekOrigin.Begin);
                if (!ByteArrayComparer.AreEqual(reader.GetHashAlgorithm().ComputeHash(output), reader.GetExpectedHash()))
                {
                    throw new CorruptFileFormatException("The file made from the delta does not have the hash the delta expects");
                }
            }
        }

        private sealed class NoProgress : IProgressReporter
        {
            public void ReportProgress(string operation, long currentPosition, long total)
            {
            }
        }
    }
}
