/*
 * Holds the runtime object dictionary that EcEsiOdCreator produces. An EcEsiOd keeps its objects
 * keyed and sorted by index, and each EcEsiOdObject keeps its entries keyed and sorted by
 * sub-index, so enumeration is always in ascending order. Objects point back to their dictionary,
 * which carries the engine, the slave and the offline source that the creator uses for
 * notifications.
 */
using System.Collections.Generic;
using App.Strings;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Single Object dictionary based on ESI (file) based Od
    /// </summary>
    public class EcEsiOd
    {
        /// <summary>
        /// Objects of the OD
        /// </summary>
        public SortedDictionary<uint, EcEsiOdObject> Objects { get; private set; }

        internal EcEsiEngineApp AppInstance { get; set; }
        internal EcEsiConfigSlave Slave { get; private set; }
        internal EcEsiInfoOd OfflineOd { get; private set; }

        internal EcEsiOd(EcEsiEngineApp appInstance, EcEsiConfigSlave slave, EcEsiInfoOd info)
        {
            Objects = new SortedDictionary<uint, EcEsiOdObject>();

            AppInstance = appInstance;
            Slave = slave;
            OfflineOd = info;
        }
    }

    /// <summary>
    /// Single OD object
    /// </summary>
    public class EcEsiOdObject
    {
        /// <summary>
        /// Back-reference set by the constructor; the creator reaches the engine and slave through
        /// it.
        /// </summary>
        internal EcEsiOd Od { get; set; }

        /// <summary>
        /// OD index 
        /// </summary>
        public uint Index {get;set;}

        /// <summary>
        /// Name of the entry
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Bit size of the object
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// The objects depends on the slot IDx
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// The object depends on the slot group (module object used multiple times)
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// Entries of the OD object
        /// </summary>
        public SortedDictionary<uint, EcEsiOdEntry> Entries { get; private set; }
        
        public EcEsiOdObject(EcEsiOd od)
        {
            Od = od;
            Entries = new SortedDictionary<uint, EcEsiOdEntry>();
        }

        /// <summary>
        /// Get string representation of OD entry
        /// </summary> 
        /// <returns></returns>
        public override string ToString()
        {
            // Formats index, name and entry count with a format string from the string table.
            return string.Format(StringTable.GetString329(),
                                 this.Index,
                                 this.Name,
                                 this.Entries.Count);
        }

    }
}
