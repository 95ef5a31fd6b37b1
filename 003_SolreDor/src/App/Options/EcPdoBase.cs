/*
 * One PDO of a slave as the configuration keeps it: direction, index and name, the entries in
 * mapping order, the sync manager and sync unit it is assigned to, the sync managers it must not
 * go to, and its flags from the description (fixed, mandatory, virtual, oversampling, slot
 * dependency). Pdo2 adds the start bit in the process image. The short names are the ones the
 * callers use; each comment names the value it reads or writes.
 */
using System.Collections.Generic;
using System.Linq;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
    internal class EcPdoBase
    {
        private readonly SortOrder direction;
        private List<PdoEntry2> entries = new List<PdoEntry2>();
        private List<uint> excludedSm = new List<uint>();
        private List<ItemFlags> excludes = new List<ItemFlags>();
        private bool? mandatory;
        private bool? isVirtual;
        private uint? syncManager;
        private uint? osFactor;
        private int? osIndexIncrement;
        private string userTag;
        private bool mdpGenerated;

        public EcPdoBase(SortOrder direction)
        {
            this.direction = direction;
            this.Name = string.Empty;
        }

        #region Identity

        /// <summary>Input or output; Descending is an output (RxPDO).</summary>
        public SortOrder Direction
        {
            get { return direction; }
        }

        public SortOrder dnw()
        {
            return direction;
        }

        public uint PdoIndex { get; set; }

        /// <summary>The PDO index, the same as PdoIndex.</summary>
        public uint Index
        {
            get { return PdoIndex; }
            set { PdoIndex = value; }
        }

        public uint H()
        {
            return PdoIndex;
        }

        public uint GetPdoNumber()
        {
            return PdoIndex;
        }

        public void A(uint index)
        {
            PdoIndex = index;
        }

        public string Name { get; set; }

        public string i()
        {
            return Name;
        }

        public void A(string name)
        {
            Name = name;
        }

        /// <summary>Free text the user attached to the PDO.</summary>
        public string k()
        {
            return userTag;
        }

        public void k(string value)
        {
            userTag = value;
        }

        #endregion

        #region Entries

        public List<PdoEntry2> Entries
        {
            get { return entries; }
            set { entries = value ?? new List<PdoEntry2>(); }
        }

        public List<PdoEntry2> PdoEntryList
        {
            get { return entries; }
        }

        public List<PdoEntry2> A()
        {
            return entries;
        }

        public List<PdoEntry2> GetEntries()
        {
            return entries;
        }

        /// <summary>Length of the PDO in bits: the sum of its entries' lengths.</summary>
        public uint BitLength
        {
            get { return (uint)entries.Sum(entry => (long)entry.Offset); }
        }

        public int j()
        {
            return (int)BitLength;
        }

        /// <summary>The entries by their bit offset in the PDO; equal offsets keep their order.</summary>
        public IEnumerable<PdoEntry2> GetAllPdoEntriesOrdered()
        {
            return entries.OrderBy(entry => entry.BitOffset);
        }

        /// <summary>Gives every entry its bit offset in the PDO, the entries packed in list order.</summary>
        public void RecalculateLength()
        {
            uint bit = 0u;
            foreach (PdoEntry2 entry in entries)
            {
                entry.BitOffset = bit;
                bit += entry.Offset;
            }
        }

        #endregion

        #region Assignment

        /// <summary>The sync manager the PDO is assigned to, null when unassigned.</summary>
        public uint? SyncManagerIndex
        {
            get { return syncManager; }
            set { syncManager = value; }
        }

        /// <summary>The assigned sync manager; uint.MaxValue when unassigned, so it matches none.</summary>
        public uint SyncManager
        {
            get { return syncManager ?? uint.MaxValue; }
            set { syncManager = value; }
        }

        public uint? c()
        {
            return syncManager;
        }

        public uint? GetSyncManager()
        {
            return syncManager;
        }

        public void A(uint? value)
        {
            syncManager = value;
        }

        /// <summary>
        /// True when the PDO is assigned to a sync manager. Setting it marks a PDO as assigned
        /// before its sync manager is known (e.g. padding PDOs); clearing it unassigns the PDO.
        /// </summary>
        public bool IsAssigned
        {
            get { return syncManager.HasValue || assigned; }
            set
            {
                assigned = value;
                if (!value)
                {
                    syncManager = null;
                }
            }
        }

        private bool assigned;

        /// <summary>The sync unit of the PDO, null for the default one.</summary>
        public uint? SyncUnitIndex { get; set; }

        /// <summary>The sync unit of the PDO as a position in the slave's sync units, null for the default one.</summary>
        public int? GetEntryIndex()
        {
            return SyncUnitIndex.HasValue ? (int?)SyncUnitIndex.Value : null;
        }

        public uint? D()
        {
            return SyncUnitIndex;
        }

        /// <summary>Sync managers the PDO must not be assigned to.</summary>
        public List<uint> a()
        {
            return excludedSm;
        }

        /// <summary>PDOs that cannot be assigned together with this one.</summary>
        public List<ItemFlags> Excludes
        {
            get { return excludes; }
            set { excludes = value ?? new List<ItemFlags>(); }
        }

        public IEnumerable<ItemFlags> J()
        {
            return excludes;
        }

        #endregion

        #region Flags

        /// <summary>The PDO's content cannot be changed.</summary>
        public bool Fixed { get; set; }

        public bool IsFixed
        {
            get { return Fixed; }
            set { Fixed = value; }
        }

        public bool B()
        {
            return Fixed;
        }

        public void A(bool value)
        {
            Fixed = value;
        }

        /// <summary>The PDO must be assigned; null when the description does not say.</summary>
        public bool? b()
        {
            return mandatory;
        }

        public void A(bool? value)
        {
            mandatory = value;
        }

        public bool IsMandatory
        {
            get { return mandatory == true; }
            set { mandatory = value; }
        }

        /// <summary>The PDO is virtual (not transferred); null when the description does not say.</summary>
        public bool? C()
        {
            return isVirtual;
        }

        public void a(bool? value)
        {
            isVirtual = value;
        }

        /// <summary>Oversampling factor, null without oversampling.</summary>
        public uint? d()
        {
            return osFactor;
        }

        /// <summary>Index increment per oversampled PDO, null without oversampling.</summary>
        public int? E()
        {
            return osIndexIncrement;
        }

        /// <summary>
        /// Virtual PDOs carry no process data, so the process data layout leaves them out.
        /// </summary>
        public bool IsExcluded
        {
            get { return isVirtual == true; }
        }

        /// <summary>The PDO was rebuilt by the module layout and its data must be written again.</summary>
        public bool IsDirty { get; set; }

        /// <summary>The PDO index depends on the slot of a modular device.</summary>
        public bool DependOnSlot { get; set; }

        public bool h()
        {
            return DependOnSlot;
        }

        /// <summary>The PDO index depends on the slot group of a modular device.</summary>
        public bool DependOnSlotGroup { get; set; }

        public bool I()
        {
            return DependOnSlotGroup;
        }

        public bool IsSlaveIndex { get; set; }

        public bool IsSlotIndex { get; set; }

        /// <summary>The PDO was generated from a module of a modular device.</summary>
        public bool K()
        {
            return mdpGenerated;
        }

        public void K(bool value)
        {
            mdpGenerated = value;
        }

        #endregion

        #region Sizes

        /// <summary>
        /// Length in bytes of the sync manager that carries the PDOs assigned to it: their bits
        /// rounded up to whole bytes (the value of the sync manager's length register).
        /// </summary>
        public static uint A(List<Pdo2> pdos, uint syncManagerIndex)
        {
            return (uint)((pdos.Where(pdo => pdo.SyncManagerIndex == syncManagerIndex).Sum(pdo => (long)pdo.BitLength) + 7) / 8);
        }

        /// <summary>
        /// Bit length of the PDOs assigned to the sync manager with the given index whose
        /// direction matches the sync manager's (an output sync manager carries output PDOs).
        /// </summary>
        public static uint A(List<Pdo2> pdos, IDirectional syncManager, uint syncManagerIndex)
        {
            SortOrder wanted = syncManager.Type == LogLevel.Fatal ? SortOrder.Ascending : SortOrder.Descending;
            return (uint)pdos.Where(pdo => pdo.SyncManagerIndex == syncManagerIndex && pdo.Direction == wanted).Sum(pdo => (long)pdo.BitLength);
        }

        #endregion

        #region Creation from the description

        /// <summary>
        /// One PDO from its description: direction from the index range (0x1A00 and up are
        /// inputs), entries in mapping order with their bit offsets, and all flags.
        /// </summary>
        public static Pdo2 Create(EcSerializationInfo info, EcEsiInfoPdo esiPdo)
        {
            Pdo2 pdo = new Pdo2(esiPdo.Index >= 0x1A00u ? SortOrder.Ascending : SortOrder.Descending);
            pdo.PdoIndex = esiPdo.Index;
            pdo.Name = info != null ? EcEsiText.Get(info, esiPdo.Name) : (esiPdo.Name != null ? esiPdo.Name.ToString() : string.Empty);
            pdo.SyncManagerIndex = esiPdo.Sm;
            pdo.SyncUnitIndex = esiPdo.Su;
            pdo.Fixed = esiPdo.Fixed ?? false;
            pdo.mandatory = esiPdo.Mandatory;
            pdo.isVirtual = esiPdo.Virtual;
            pdo.osFactor = esiPdo.OsFac.HasValue ? (uint?)esiPdo.OsFac.Value : null;
            pdo.osIndexIncrement = esiPdo.OsIndexInc;
            pdo.DependOnSlot = esiPdo.DependOnSlot;
            pdo.DependOnSlotGroup = esiPdo.DependOnSlotGroup;
            if (esiPdo.ExcludedSm != null)
            {
                pdo.excludedSm.AddRange(esiPdo.ExcludedSm);
            }

            if (esiPdo.Exclude != null)
            {
                foreach (EcEsiInfoPdoExclude esiExclude in esiPdo.Exclude)
                {
                    ItemFlags exclude = new ItemFlags();
                    exclude.Index = esiExclude.Index;
                    exclude.DependOnSlot = esiExclude.DependOnSlot;
                    exclude.DependOnSlotGroup = esiExclude.DependOnSlotGroup;
                    pdo.excludes.Add(exclude);
                }
            }

            if (esiPdo.PdoEntries != null)
            {
                foreach (EcEsiInfoPdoEntry esiEntry in esiPdo.PdoEntries)
                {
                    PdoEntry2 entry = new PdoEntry2();
                    entry.Width = esiEntry.Index;
                    entry.MaxSize = esiEntry.Subindex;
                    entry.Offset = esiEntry.BitLen;
                    entry.Format = esiEntry.Datatype;
                    entry.Group = info != null ? EcEsiText.Get(info, esiEntry.Name) : (esiEntry.Name != null ? esiEntry.Name.ToString() : null);
                    entry.Name = entry.Group;
                    entry.Unit = esiEntry.Comment;
                    entry.Signed = esiEntry.Fixed;
                    entry.Context = (FilterKind)esiEntry.SwapData;
                    entry.DependOnSlot = esiEntry.DependOnSlot;
                    entry.DependOnSlotGroup = esiEntry.DependOnSlotGroup;
                    pdo.entries.Add(entry);
                }
            }

            pdo.RecalculateLength();
            return pdo;
        }

        public static List<Pdo2> CreatePdos(EcSerializationInfo info, List<EcEsiInfoPdo> esiPdos)
        {
            return FromEsi(info, esiPdos).ToList();
        }

        public static List<Pdo2> A(EcSerializationInfo info, List<EcEsiInfoPdo> esiPdos)
        {
            return CreatePdos(info, esiPdos);
        }

        /// <summary>The PDOs of the description in their order; none for a missing list.</summary>
        public static IEnumerable<Pdo2> FromEsi(EcSerializationInfo info, List<EcEsiInfoPdo> esiPdos)
        {
            if (esiPdos == null)
            {
                yield break;
            }

            foreach (EcEsiInfoPdo esiPdo in esiPdos)
            {
                yield return Create(info, esiPdo);
            }
        }

        #endregion
    }
}
