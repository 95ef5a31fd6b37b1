/*
 * The PDOs of one sync unit of one slave that travel in one direction and are either mapped by an
 * FMMU of the slave (referenced: read and written with logical commands) or not (read and written
 * with the station address). The layout pass places a range as part of a CategoryEntry; the
 * range then knows its bit offset in the process image. The FMMU init commands ask a range where
 * the data of one sync manager starts in it and how long it is.
 */
using System.Collections.Generic;
using System.Linq;
using App.Options;
using Configuration;
using Slaves;

namespace App.Configuration
{
    internal class SlotRange
    {
        public SlotRange(LayoutItem item, int syncUnit)
        {
            this.Item = item;
            this.SyncUnit = syncUnit;
            this.Pdos = new List<Pdo2>();
            this.Settings = new SyncUnitSettings(this);
        }

        /// <summary>The slave the PDOs belong to.</summary>
        public LayoutItem Item { get; private set; }

        /// <summary>The sync unit of the PDOs: a position in the slave's sync unit list.</summary>
        public int SyncUnit { get; private set; }

        /// <summary>The PDOs, ordered by sync manager.</summary>
        public List<Pdo2> Pdos { get; set; }

        /// <summary>The PDOs are mapped by an FMMU of the slave.</summary>
        public bool IsReferenced { get; set; }

        /// <summary>The entry the range was placed with; null until it is added to one.</summary>
        public CategoryEntry Owner { get; set; }

        /// <summary>The bit offset of the range in the process image.</summary>
        public uint BitOffset { get; set; }

        /// <summary>The settings of the sync unit the range belongs to.</summary>
        public SyncUnitSettings Settings { get; private set; }

        /// <summary>Input (Ascending) or output (Descending), taken from the PDOs.</summary>
        public SortOrder Direction
        {
            get
            {
                Pdo2 first = this.Pdos.FirstOrDefault();
                return first != null ? first.Direction : SortOrder.Ascending;
            }
        }

        /// <summary>Bits of all PDOs of the range.</summary>
        public uint BitLength
        {
            get { return (uint)this.Pdos.Sum(pdo => (long)pdo.BitLength); }
        }

        /// <summary>
        /// The longest entry of the range; 1 when the range holds only single bits, which can be
        /// packed without alignment.
        /// </summary>
        public uint EntryBitLength
        {
            get
            {
                List<PdoEntry2> entries = this.Pdos.SelectMany(pdo => pdo.Entries).ToList();
                return entries.Count == 0 ? 0u : entries.Max(entry => entry.Offset);
            }
        }

        /// <summary>The sync unit entry of the slave the range belongs to.</summary>
        public EntryRef A()
        {
            List<EntryRef> syncUnits = this.Item.Slave.GetMailboxes();
            return syncUnits != null && this.SyncUnit >= 0 && this.SyncUnit < syncUnits.Count ? syncUnits[this.SyncUnit] : null;
        }

        /// <summary>Bits the PDOs of the given sync managers take up in the range.</summary>
        public uint A(List<int> syncManagerIndices)
        {
            return (uint)this.Pdos
                .Where(pdo => pdo.SyncManagerIndex.HasValue && syncManagerIndices.Contains((int)pdo.SyncManagerIndex.Value))
                .Sum(pdo => (long)pdo.BitLength);
        }

        /// <summary>Bits the PDOs of one sync manager take up in the range.</summary>
        public uint A(int syncManagerIndex)
        {
            return this.A(new List<int> { syncManagerIndex });
        }

        /// <summary>
        /// Bit offset in the range where the data of the given sync manager starts: the bits of
        /// the PDOs before it whose sync manager has the given type. E.g. PDOs of 16 bits on sync
        /// manager 2 and 8 bits on sync manager 3, both inputs, put sync manager 3 at bit 16.
        /// </summary>
        public uint A(LogLevel syncManagerType, int syncManagerIndex)
        {
            List<CyclicTaskInfo> syncManagers = this.Item.Slave.GetDataTypes();
            uint offset = 0u;
            foreach (Pdo2 pdo in this.Pdos)
            {
                if (!pdo.SyncManagerIndex.HasValue || pdo.SyncManagerIndex.Value >= syncManagerIndex)
                {
                    continue;
                }
                if (pdo.SyncManagerIndex.Value < syncManagers.Count && ((IDirectional)syncManagers[(int)pdo.SyncManagerIndex.Value]).Type == syncManagerType)
                {
                    offset += pdo.BitLength;
                }
            }
            return offset;
        }

        /// <summary>The PDOs of the range.</summary>
        public IEnumerable<Pdo2> a()
        {
            return this.Pdos;
        }

        /// <summary>True when the range holds PDOs of the given sync manager.</summary>
        public bool a(int syncManagerIndex)
        {
            return this.Pdos.Any(pdo => pdo.SyncManagerIndex.HasValue && pdo.SyncManagerIndex.Value == syncManagerIndex);
        }

        /// <summary>The slave the PDOs belong to.</summary>
        public LayoutItem B()
        {
            return this.Item;
        }

        /// <summary>The entry the range was placed with.</summary>
        public CategoryEntry b()
        {
            return this.Owner;
        }

        /// <summary>The direction of the range.</summary>
        public SortOrder C()
        {
            return this.Direction;
        }

        /// <summary>The bit offset of the range in the process image.</summary>
        public uint D()
        {
            return this.BitOffset;
        }

        /// <summary>The sync manager the PDOs of the range are assigned to first, null without one.</summary>
        public uint? GetSyncManager()
        {
            Pdo2 first = this.Pdos.FirstOrDefault(pdo => pdo.SyncManagerIndex.HasValue);
            return first != null ? first.SyncManagerIndex : null;
        }

        /// <summary>The frame settings of the sync unit a range belongs to.</summary>
        internal class SyncUnitSettings
        {
            private readonly SlotRange range;

            public SyncUnitSettings(SlotRange range)
            {
                this.range = range;
            }

            /// <summary>The sync unit wants a frame of its own; null when the description does not say.</summary>
            public bool? SeparateFrame
            {
                get
                {
                    EntryRef syncUnit = this.range.A();
                    return syncUnit != null ? syncUnit.get_SeparateFrame() : null;
                }
            }

            /// <summary>The section a group starting with this sync unit opens: the sync unit number.</summary>
            public uint SectionIndex
            {
                get { return (uint)this.range.SyncUnit; }
            }
        }
    }
}
