using System;
using System.IO;
using System.Text;

namespace DraneZa.Logger
{
    /// <summary>
    /// Writes log entries as lines of text into a file.
    /// </summary>
    public class FileLogger
    {
        private readonly string fileName;
        private readonly int maxFileSize;
        private readonly object sync = new object();

        /// <param name="fileName">path of the log file</param>
        /// <param name="append">false: an existing file is started anew</param>
        /// <param name="maxFileSize">size in bytes at which the file is started anew, 0: no limit</param>
        public FileLogger(string fileName, bool append, int maxFileSize)
        {
            this.fileName = fileName;
            this.maxFileSize = maxFileSize;
            if (!append && File.Exists(fileName))
            {
                File.WriteAllText(fileName, string.Empty);
            }
        }

        public void LogMsg(LogEntry entry)
        {
            if (entry == null)
                return;
            lock (sync)
            {
                if (maxFileSize > 0 && File.Exists(fileName) && new FileInfo(fileName).Length >= maxFileSize)
                {
                    File.WriteAllText(fileName, string.Empty);
                }
                File.AppendAllText(fileName, entry.ToString() + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}
