using System.Collections.Generic;
using App.Options;
using Configuration;

namespace SolreDor
{
    /// <summary>
    /// A PDO built from a slave description XML: direction, index, name, flags, the sync manager
    /// and sync unit it is assigned to, and its entries in mapping order. <see cref="ToPdo2"/> gives
    /// the PDO of the slave configuration.
    /// </summary>
    internal class EcPdo
    {
        public EcPdo(EcPdoDirection direction)
        {
            Direction = direction;
            Entries = new List<EcPdoEntry>();
        }

        public EcPdoDirection Direction { get; private set; }
        public uint Index { get; set; }
        public string Name { get; set; }
        public bool IsFixed { get; set; }

        /// <summary>The PDO must be assigned; null when the description does not say.</summary>
        public bool? IsMandatory { get; set; }

        /// <summary>The PDO is virtual; null when the description does not say.</summary>
        public bool? IsVirtual { get; set; }

        /// <summary>The sync manager the PDO is assigned to, null when unassigned.</summary>
        public uint? SyncManager { get; set; }

        /// <summary>The sync unit of the PDO, null for the default one.</summary>
        public uint? SyncUnit { get; set; }

        public List<EcPdoEntry> Entries { get; private set; }

        /// <summary>
        /// Gives every entry its bit offset in the PDO, the entries packed in list order.
        /// </summary>
        public void UpdateOffsets()
        {
            uint bit = 0u;
            foreach (EcPdoEntry entry in Entries)
            {
                entry.BitOffset = bit;
                bit += entry.BitLen;
            }
        }

        /// <summary>
        /// The PDO as the slave configuration keeps it (inputs are the Ascending direction). The
        /// display name of an entry becomes its user-defined variable name.
        /// </summary>
        public Pdo2 ToPdo2()
        {
            var pdo = new Pdo2(Direction == EcPdoDirection.Input ? SortOrder.Ascending : SortOrder.Descending);
            pdo.PdoIndex = Index;
            pdo.Name = Name ?? string.Empty;
            pdo.Fixed = IsFixed;
            pdo.Mandatory = IsMandatory;
            pdo.Virtual = IsVirtual;
            pdo.SyncManagerIndex = SyncManager;
            pdo.SyncUnitIndex = SyncUnit;
            foreach (EcPdoEntry entry in Entries)
            {
                pdo.Entries.Add(new PdoEntry2
                {
                    Index = entry.Index,
                    SubIndex = entry.SubIndex,
                    BitLen = entry.BitLen,
                    DataType = entry.DataType,
                    Name = entry.Name,
                    Group = entry.Name,
                    ShortName = entry.DisplayName,
                    BitOffset = entry.BitOffset
                });
            }
            return pdo;
        }
    }
}
