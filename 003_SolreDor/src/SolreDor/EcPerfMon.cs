using System;
using System.Diagnostics;

namespace SolreDor
{
    /// <summary>
    /// Measures how long a piece of work takes and writes the time to the debug log.
    /// </summary>
    internal static class EcPerfMon
    {
        /// <summary>
        /// Runs the action and logs "label: time"; the time is logged also when the action throws.
        /// </summary>
        public static void Trace(string label, Action action)
        {
            if (action == null)
            {
                return;
            }
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                action();
            }
            finally
            {
                watch.Stop();
                DraneZa.Logger.LogManager.GlobalLogger.LogDebug(string.Format("{0}: {1} ms", label, watch.ElapsedMilliseconds));
            }
        }
    }
}
