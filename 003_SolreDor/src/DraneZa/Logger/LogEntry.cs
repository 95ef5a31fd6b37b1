using System;

namespace DraneZa.Logger
{
    /// <summary>
    /// One message handed to the registered loggers.
    /// </summary>
    public class LogEntry
    {
        public LogLevel LogLevel { get; set; }
        public string Msg { get; set; }
        public DateTime Time { get; set; }

        public override string ToString()
        {
            DateTime time = Time == default(DateTime) ? DateTime.Now : Time;
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", time, LogLevel, Msg);
        }
    }
}
