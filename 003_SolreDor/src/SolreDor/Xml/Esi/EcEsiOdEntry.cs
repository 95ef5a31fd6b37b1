/*
 * Defines one runtime dictionary entry and its flags. The constructor creates the value, limit and
 * flag objects up front, so the creator can fill them through nested initializers and direct
 * property writes without null checks. The protected setters keep outside code from replacing
 * these objects. EcEsiOdFlags holds PDO mapping, per-state access, SDO access and backup and
 * setting markers, and renders them as one summary string.
 */
using App.Strings;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Single OD entry
    /// </summary>
    public class EcEsiOdEntry : IEcEsiOdEntry
    {
        /// <summary>
        /// Index of the entry
        /// </summary>
        public uint SubIndex { get; set; }

        /// <summary>
        /// Name of the entry
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Attempt to determine the datatype
        /// </summary>
        public uint DataTypeIdx { get; set; }

        /// <summary>
        /// Enumeration description if any
        /// </summary>
        public EcEsiOdEnumDtor OdEnumDescription { get; set; }

        /// <summary>
        /// Bit length of the entry
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Raw value of the entry (if available)
        /// </summary>
        public EcEsiOdValue Value { get; protected set; }

        /// <summary>
        /// Minimal value of the entry (if available)
        /// </summary>
        public EcEsiOdValue MinValue { get; protected set; }

        /// <summary>
        /// Maximal value of the entry (if available)
        /// </summary>
        public EcEsiOdValue MaxValue { get; protected set; }

        /// <summary>
        /// Value unit (if available)
        /// </summary>
        public uint? Unit { get; set; }

        /// <summary>
        /// Flags describing the OD entry
        /// </summary>
        public EcEsiOdFlags Flags { get; protected set; }
        
        /// <summary>
        /// Get enum value representation if any
        /// </summary>
        public EcEsiOdEnumDtor EnumDescription
        {
            // Read-only alias of OdEnumDescription, which stays null unless the creator attaches
            // enum constants.
            get { return this.OdEnumDescription; }
        }
        
        public EcEsiOdEntry()
        {
            Value       = new EcEsiOdValue();
            MinValue    = new EcEsiOdValue();
            MaxValue    = new EcEsiOdValue();

            Flags       = new EcEsiOdFlags();
        }

        public override string ToString()
        {
            return Name;
        }

    }

    /// <summary>
    /// Single OD entry flags
    /// </summary>
    public class EcEsiOdFlags
    {
        public bool RxPdoMapping { get; set; }
        public bool TxPdoMapping { get; set; }

        public EcEsiOdAccessFlags PreOpAccess { get; set; }
        public EcEsiOdAccessFlags SafeOpAccess { get; set; }
        public EcEsiOdAccessFlags OpAccess { get; set; }

        /// <summary>
        /// Nullable, so an absent declaration stays distinct from an explicit value.
        /// </summary>
        public EcEsiInfoOdSdoAccess? SdoAccess { get; set; }
        public bool? Backup { get; set; }
        public bool? Setting { get; set; }

        /// <summary>
        /// Get formatted string of the flags
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Pieces are appended in a fixed order: Rx and Tx mapping, backup, setting, then the
            // PreOp, SafeOp and Op access names separated by the same string table text. A null
            // Backup or Setting is shown the same as false.
            string attributes = StringTable.GetString58();
            attributes += RxPdoMapping ? StringTable.GetString331() : StringTable.GetString330();
            attributes += TxPdoMapping ? StringTable.GetString332() : StringTable.GetString330();

            attributes += ((Backup ?? false) == false ) ? StringTable.GetString333() : StringTable.GetString334();
            attributes += ((Setting ?? false) == false ) ? StringTable.GetString333() : StringTable.GetString335();

            attributes += StringTable.GetString336();

            attributes += EcEsiOdAccessFlagsHelper.GetName(PreOpAccess);
            attributes += StringTable.GetString59();
            attributes += EcEsiOdAccessFlagsHelper.GetName(SafeOpAccess);
            attributes += StringTable.GetString59();
            attributes += EcEsiOdAccessFlagsHelper.GetName(OpAccess);

            attributes += StringTable.GetString337();

            return attributes;
        }
    }
}
