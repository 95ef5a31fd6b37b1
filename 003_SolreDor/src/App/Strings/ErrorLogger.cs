using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace App.Strings
{
    /// <summary>
    /// Collects the exceptions of reading one XML document against several schema versions, each
    /// with the line and position where reading stopped. The most relevant one is the exception of
    /// the try that got furthest into the document: that schema version fits the document best.
    /// </summary>
    internal class ErrorLogger
    {
        private class Entry
        {
            public int Line;
            public int Position;
            public Exception Exception;
        }

        private readonly List<Entry> entries = new List<Entry>();

        /// <summary>Forgets all collected exceptions.</summary>
        public void Reset()
        {
            entries.Clear();
        }

        public void Add(int line, int position, Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            entries.Add(new Entry { Line = line, Position = position, Exception = exception });
        }

        public void Insert(int line, int position, Exception exception)
        {
            Add(line, position, exception);
        }

        public void SetException(int line, int position, Exception exception)
        {
            Add(line, position, exception);
        }

        /// <summary>
        /// The exception of the try that got furthest into the document (the latest one on a tie);
        /// 0, 0 and null if nothing was collected.
        /// </summary>
        public void GetException(out int line, out int position, out Exception exception)
        {
            Entry best = FindFurthest();
            line = best != null ? best.Line : 0;
            position = best != null ? best.Position : 0;
            exception = best != null ? best.Exception : null;
        }

        public void FindBestWarn(out int line, out int position, out Exception exception)
        {
            GetException(out line, out position, out exception);
        }

        /// <summary>
        /// The position of the try that got furthest, and an exception whose message lists the
        /// different messages of all tries with their positions; its inner exception is the one
        /// of the furthest try. With a single message, that exception itself is returned.
        /// </summary>
        public void GetCombined(out int line, out int position, out Exception exception)
        {
            GetException(out line, out position, out exception);
            if (exception == null)
            {
                return;
            }

            var messages = entries.GroupBy(e => e.Exception.Message).Select(g => g.Last()).ToList();
            if (messages.Count < 2)
            {
                return;
            }

            var text = new StringBuilder();
            foreach (Entry entry in messages)
            {
                if (text.Length > 0)
                {
                    text.AppendLine();
                }
                text.AppendFormat("({0},{1}) {2}", entry.Line, entry.Position, entry.Exception.Message);
            }
            exception = new Exception(text.ToString(), exception);
        }

        private Entry FindFurthest()
        {
            Entry best = null;
            foreach (Entry entry in entries)
            {
                if (best == null
                    || entry.Line > best.Line
                    || (entry.Line == best.Line && entry.Position >= best.Position))
                {
                    best = entry;
                }
            }
            return best;
        }
    }
}
