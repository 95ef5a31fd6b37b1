using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace DraneZa.Logger
{
    /// <summary>
    /// Hands log messages to the registered loggers, filtered by the log level.
    /// Without a registered logger the messages go to the trace listeners.
    /// </summary>
    public class LogManager
    {
        private static readonly LogManager globalLogger = new LogManager();

        private readonly List<FileLogger> loggers = new List<FileLogger>();
        private LogLevel logLevel = LogLevel.Debug;

        /// <summary>The logger of the application.</summary>
        public static LogManager GlobalLogger
        {
            get { return globalLogger; }
        }

        public void RegisterLogger(FileLogger logger)
        {
            if (logger == null)
                return;
            lock (loggers)
            {
                if (!loggers.Contains(logger))
                    loggers.Add(logger);
            }
        }

        public void SetLogLevel(LogLevel level)
        {
            logLevel = level;
        }

        public void LogMsg(LogLevel level, string msg)
        {
            if (level < logLevel)
                return;

            var entry = new LogEntry { LogLevel = level, Msg = msg, Time = DateTime.Now };
            FileLogger[] targets;
            lock (loggers)
            {
                targets = loggers.ToArray();
            }
            if (targets.Length == 0)
            {
                Trace.WriteLine(entry.ToString());
                return;
            }
            foreach (var logger in targets)
            {
                try
                {
                    logger.LogMsg(entry);
                }
                catch (Exception e)
                {
                    // a failing log file must not stop the application
                    Trace.WriteLine(entry.ToString() + " (" + e.Message + ")");
                }
            }
        }

        public void LogDebug(string msg)
        {
            LogMsg(LogLevel.Debug, msg);
        }

        public void LogInternal(string msg)
        {
            LogMsg(LogLevel.Internal, msg);
        }

        public void LogWarn(string msg)
        {
            LogMsg(LogLevel.Warning, msg);
        }

        public void LogError(string msg)
        {
            LogMsg(LogLevel.EError, msg);
        }

        public void LogException(object context, Exception e)
        {
            if (e == null)
            {
                LogMsg(LogLevel.EError, Convert.ToString(context));
                return;
            }
            LogMsg(LogLevel.EError, string.Format("{0} {1}", context, e));
        }
    }
}
