/*
 * One block of process data in the layout: a range of PDOs of one slave and direction, or, for a
 * slave whose inputs and outputs are read and written with one command, an input range and an
 * output range at the same place. The layout pass gives it a bit offset in the process image and,
 * for FMMU-mapped (grouped) data, a position in the logical address space; the FMMU init commands
 * and the copy infos are computed from those. The short names are the ones the PDO mappers and
 * the FMMU commands use.
 */
using System.Collections.Generic;
using App.Layout;
using App.Options;

namespace App.Configuration
{
    internal class CategoryEntry
    {
        private readonly bool combined;
        private uint offset;
        private bool priorityFromRanges = true;
        private CodeSetTwo priority;

        /// <summary>
        /// An entry made as combined takes the input and the output range of a slave together.
        /// </summary>
        public CategoryEntry(bool combined)
        {
            this.combined = combined;
            this.Marker = new LogicalMarker();
        }

        /// <summary>The first range added.</summary>
        public SlotRange Range { get; private set; }

        /// <summary>The other direction of a combined entry; null for an entry of one direction.</summary>
        public SlotRange SecondRange { get; private set; }

        /// <summary>The slave the data belongs to.</summary>
        public LayoutItem Item
        {
            get { return this.Range != null ? this.Range.Item : null; }
        }

        /// <summary>The position of the entry in the logical address space, in bits.</summary>
        public LogicalMarker Marker { get; private set; }

        /// <summary>
        /// The kind of command the entry is sent with: Value1 reads and writes, Value2 only writes
        /// (outputs), Value3 only reads (inputs). Until set, it follows the ranges.
        /// </summary>
        public CodeSetTwo Priority
        {
            get
            {
                if (!this.priorityFromRanges)
                {
                    return this.priority;
                }
                if (this.SecondRange != null)
                {
                    return CodeSetTwo.Value1;
                }
                return this.Range != null && this.Range.Direction == SortOrder.Descending ? CodeSetTwo.Value2 : CodeSetTwo.Value3;
            }
            set
            {
                this.priority = value;
                this.priorityFromRanges = false;
            }
        }

        /// <summary>The data is mapped by an FMMU and sent in a shared logical command.</summary>
        public bool IsGrouped
        {
            get { return this.Range != null && this.Range.IsReferenced; }
        }

        /// <summary>
        /// How much the slave adds to the working counter of the command: 1 for reading, 1 for
        /// writing alone, 2 for writing in a read-write command, 3 for reading and writing.
        /// </summary>
        public int GroupLength
        {
            get
            {
                if (this.SecondRange != null)
                {
                    return 3;
                }
                if (this.Range != null && this.Range.Direction == SortOrder.Descending)
                {
                    return this.Priority == CodeSetTwo.Value1 ? 2 : 1;
                }
                return 1;
            }
        }

        /// <summary>Bits the entry takes up; a combined entry takes the longer of its two ranges.</summary>
        public uint Size
        {
            get
            {
                uint size = this.Range != null ? this.Range.BitLength : 0u;
                if (this.SecondRange != null && this.SecondRange.BitLength > size)
                {
                    size = this.SecondRange.BitLength;
                }
                return size;
            }
        }

        /// <summary>The bit offset in the process image; the ranges are placed there too.</summary>
        public uint Offset
        {
            get { return this.offset; }
            set
            {
                this.offset = value;
                if (this.Range != null)
                {
                    this.Range.BitOffset = value;
                }
                if (this.SecondRange != null)
                {
                    this.SecondRange.BitOffset = value;
                }
            }
        }

        /// <summary>
        /// Adds a range: the first becomes Range; a second one is taken only by a combined entry.
        /// </summary>
        public void Add(SlotRange range)
        {
            if (this.Range == null)
            {
                this.Range = range;
            }
            else if (this.combined && this.SecondRange == null)
            {
                this.SecondRange = range;
            }
            else
            {
                return;
            }
            range.Owner = this;
            range.BitOffset = this.offset;
        }

        /// <summary>The slave the data belongs to.</summary>
        public LayoutItem A()
        {
            return this.Item;
        }

        /// <summary>The kind of command the entry is sent with.</summary>
        public CodeSetTwo a()
        {
            return this.Priority;
        }

        /// <summary>The bit offset in the process image.</summary>
        public uint D()
        {
            return this.offset;
        }

        /// <summary>The first range.</summary>
        public SlotRange d()
        {
            return this.Range;
        }

        /// <summary>The second range, null for an entry of one direction.</summary>
        public SlotRange E()
        {
            return this.SecondRange;
        }

        /// <summary>The position in the logical address space.</summary>
        public LogicalMarker e()
        {
            return this.Marker;
        }

        public LayoutItem GetDevice()
        {
            return this.Item;
        }

        /// <summary>The first range with its sync manager.</summary>
        public SlotRange GetGroup()
        {
            return this.Range;
        }

        public uint GetOffset()
        {
            return this.offset;
        }

        public void SetOffset(uint value)
        {
            this.Offset = value;
        }

        /// <summary>The place of the entry in the layout order; -1 when it is not laid out.</summary>
        public int GetPosition()
        {
            LayoutItem item = this.Item;
            if (item == null)
            {
                return -1;
            }
            List<CategoryEntry> categories = item.C().C().Categories;
            return categories.IndexOf(this);
        }

        /// <summary>A bit position in the logical address space.</summary>
        internal class LogicalMarker
        {
            private ulong position;

            public void SetPosition(ulong value)
            {
                this.position = value;
            }

            public ulong A()
            {
                return this.position;
            }
        }
    }
}
