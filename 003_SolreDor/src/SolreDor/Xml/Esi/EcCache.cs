using System.Collections.Generic;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Cache of a bounded number of entries, the most recently used first. An entry decides itself
    /// whether it matches a key; when the cache is full, adding drops the least recently used
    /// entry.
    /// </summary>
    internal class EcCache
    {
        /// <summary>An entry of the cache.</summary>
        public interface IEntry
        {
            /// <summary>True if the entry belongs to the key.</summary>
            bool IsMatch(object key);
        }

        private readonly int capacity;
        private readonly LinkedList<IEntry> entries = new LinkedList<IEntry>();

        /// <param name="capacity">maximum number of entries (at least one)</param>
        public EcCache(int capacity)
        {
            this.capacity = capacity < 1 ? 1 : capacity;
        }

        /// <summary>Adds an entry as the most recently used one.</summary>
        public void Add(IEntry entry)
        {
            if (entry == null)
            {
                return;
            }
            lock (entries)
            {
                entries.Remove(entry);
                entries.AddFirst(entry);
                while (entries.Count > capacity)
                {
                    entries.RemoveLast();
                }
            }
        }

        public void Clear()
        {
            lock (entries)
            {
                entries.Clear();
            }
        }

        /// <summary>
        /// The most recently used entry matching the key, which then becomes the most recently
        /// used one; null if no entry matches.
        /// </summary>
        public IEntry Find(object key)
        {
            lock (entries)
            {
                for (LinkedListNode<IEntry> node = entries.First; node != null; node = node.Next)
                {
                    if (node.Value.IsMatch(key))
                    {
                        if (node != entries.First)
                        {
                            entries.Remove(node);
                            entries.AddFirst(node);
                        }
                        return node.Value;
                    }
                }
            }
            return null;
        }
    }
}
