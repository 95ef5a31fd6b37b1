using System;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Progress of a long running loop (building the ESI cache, creating an object dictionary).
    /// Each step calls <see cref="Update"/>; a registered handler sees the progress and can
    /// cancel the loop by returning false.
    /// </summary>
    internal class EcProgressBar : IDisposable
    {
        /// <summary>Receives the steps done and the total count; false cancels the loop.</summary>
        public delegate bool ProgressHandler(int current, int total);

        /// <summary>The handler of the application, null if nobody watches the progress.</summary>
        public static ProgressHandler Handler { get; set; }

        private readonly int total;
        private int current;
        private bool cancelled;
        private bool disposed;

        private EcProgressBar(int total)
        {
            this.total = total < 0 ? 0 : total;
        }

        public static EcProgressBar Create(int total)
        {
            var progress = new EcProgressBar(total);
            progress.Report();
            return progress;
        }

        /// <summary>Counts one step done.</summary>
        /// <returns>false if the loop is to be cancelled</returns>
        public bool Update()
        {
            if (current < total)
            {
                current++;
            }
            Report();
            return !cancelled;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (!cancelled)
            {
                current = total;
                Report();
            }
        }

        private void Report()
        {
            ProgressHandler handler = Handler;
            if (handler != null && !cancelled && !handler(current, total))
            {
                cancelled = true;
            }
        }
    }
}
