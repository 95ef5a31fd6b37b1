/*
 * Grouped (FMMU-mapped) category entries that are sent together in one logical cyclic command.
 * The layout pass opens a bucket with the kind and working counter of its first entry, adds the
 * entries and the bits they take (padding included), and turns the bucket into a command of the
 * frame when the next frame is opened.
 */
using System.Collections.Generic;
using System.Linq;
using App.Configuration;

namespace App.Layout
{
    internal class Bucket
    {
        public Bucket(CodeSetTwo priority, int groupLength)
        {
            this.Priority = priority;
            this.GroupLength = groupLength;
            this.Entries = new List<CategoryEntry>();
        }

        /// <summary>The kind of command: Value1 read-write, Value2 write, Value3 read.</summary>
        public CodeSetTwo Priority { get; private set; }

        /// <summary>The working counter the command expects from the slaves in it.</summary>
        public int GroupLength { get; set; }

        /// <summary>Bits of the command data, padding included.</summary>
        public uint BitSize { get; set; }

        /// <summary>The entries in the order they were added.</summary>
        public List<CategoryEntry> Entries { get; private set; }

        /// <summary>The bit offset of the first entry in the process image; 0 for an empty bucket.</summary>
        public uint Offset
        {
            get
            {
                CategoryEntry first = this.Entries.FirstOrDefault();
                return first != null ? first.Offset : 0u;
            }
        }

        /// <summary>The position of the first entry in the logical address space, in bits.</summary>
        public ulong LogicalStart
        {
            get
            {
                CategoryEntry first = this.Entries.FirstOrDefault();
                return first != null ? first.Marker.A() : 0ul;
            }
        }

        /// <summary>The entries of the bucket.</summary>
        public List<CategoryEntry> c()
        {
            return this.Entries;
        }
    }
}
