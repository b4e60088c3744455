using System;
using System.IO;

namespace Launcher.Core
{
    /// <summary>
    /// Appends timestamped lines to the launcher's log file in the logs folder.
    /// </summary>
    public class Logger
    {
        public const string FileName = "launcher.log";

        private readonly string directory;
        private readonly object writing = new object();

        public Logger(string directory)
        {
            this.directory = directory;
        }

        public void Info(string message)
        {
            Write("INFO", message);
        }

        public void Warning(string message)
        {
            Write("WARNING", message);
        }

        public void Warning(string message, string file, long line, string member)
        {
            Write("WARNING", string.Format("{0} ({1}:{2}, {3})", message, file, line, member));
        }

        public void Error(Exception exception, string message)
        {
            Write("ERROR", exception == null ? message : message + Environment.NewLine + exception);
        }

        private void Write(string level, string message)
        {
            lock (writing)
            {
                try
                {
                    Directory.CreateDirectory(directory);
                    File.AppendAllText(Path.Combine(directory, FileName), string.Format("{0:u} {1} {2}{3}", DateTime.UtcNow, level, message, Environment.NewLine));
                }
                catch (IOException)
                {
                    // A logs folder that cannot be written loses the line; the launcher tells the
                    // user so through its own dialog.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
