using System.Collections.Generic;

namespace SolreDor
{
    /// <summary>
    /// Represents an OD-Object object inside the COE cycle data sets
    /// </summary>
    public class SyvoLioCoeOdObject
    {
        /// <summary>
        /// Gets or sets the index of the object
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Gets or sets the object name, can be empty or null if the string name can not be retrieved
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the support-data type, used for PDO mapping
        /// </summary>
        public uint CoEDataTypeIdx { get; set; }

        /// <summary>
        /// Gets or sets the bit size of the object or the whole record, 0 if no object data is available at the slave (no size setting found)
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the object depends on the slot
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the object depends on the slot group
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// The object entries (can be only the index row or all subindex rows)
        /// </summary>
        public SortedDictionary<uint, SyvoLioCoeOdEntry> Entries { get; private set; }

        /// <summary>
        /// Initializes a new instance of the SyvoLioCoeOdObject class.
        /// </summary>
        public SyvoLioCoeOdObject()
        {
            Entries = new SortedDictionary<uint, SyvoLioCoeOdEntry>();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("0x{0:X4}, {1}, {2} Entries", Index, Name, Entries.Count);
        }

        /// <summary>
        /// Updates the existing entry by information from the slave, all objects must exist in the slave already
        /// </summary>
        public virtual void UpdateEntriesFromSlave()
        {
        }
    }
}
