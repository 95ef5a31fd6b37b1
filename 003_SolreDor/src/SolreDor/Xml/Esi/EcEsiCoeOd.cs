using System;
using System.Collections.Generic;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Class represents a local CoE object dictionary
    /// </summary>
    public class EcEsiCoeOd
    {
        /// <summary>
        /// Contains the objects
        /// </summary>
        public SortedDictionary<uint, EcEsiCoeOdObject> Objects { get; private set; }

        /// <summary>
        /// Contains the slave this dictionary belongs to
        /// </summary>
        internal EcEsiConfigSlave Slave { get; private set; }

        /// <summary>
        /// Contains the object from the esi file
        /// </summary>
        internal EcEsiInfoOd OfflineOd { get; private set; }

        internal EcEsiEngineApp AppInstance { get; set; }

        /// <summary>
        /// Constructor of class EcEsiCoeOd
        /// </summary>
        /// <param name="appInstance">The instance of the engine</param>
        /// <param name="slave">Slave this OD belongs to</param>
        /// <param name="esiInfoOd">OD as read from the ESI file</param>
        internal EcEsiCoeOd(EcEsiEngineApp appInstance, EcEsiConfigSlave slave, EcEsiInfoOd esiInfoOd)
        {
            Objects = new SortedDictionary<uint, EcEsiCoeOdObject>();
            AppInstance = appInstance;
            Slave = slave;
            OfflineOd = esiInfoOd;
        }
    }
    /// <summary>
    /// Class represents an object in the local CoE object dictionary
    /// </summary>
    public class EcEsiCoeOdObject
    {
        /// <summary>
        /// Container of the object
        /// </summary>
        internal EcEsiCoeOd Od { get; set; }

        /// <summary>
        /// Index of the object in CoE object dictionary
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Name of the object
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// CoE data type index of the object
        /// </summary>
        public uint CoEDataTypeIdx { get; set; }

        /// <summary>
        /// Bit size of the object
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Object depends on the slot the slave is position in the bus
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Object depends on the slot group the slave is position in the bus
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// The entries of the object
        /// </summary>
        public SortedDictionary<uint, EcEsiCoeOdEntry> Entries { get; private set; }

        /// <summary>
        /// Constructor of class EcEsiCoeOdObject
        /// </summary>
        /// <param name="od">Container of the object</param>
        public EcEsiCoeOdObject(EcEsiCoeOd od)
        {
            Od = od;
            Entries = new SortedDictionary<uint, EcEsiCoeOdEntry>();
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>ToString string</returns>
        public override string ToString()
        {
            return String.Format("0x{0:X4}: {1} (#{2})", Index, Name, Entries.Count);
        }
    }
    /// <summary>
    /// Class represents an entry in the local CoE object dictionary
    /// </summary>
    public class EcEsiCoeOdEntry
    {
        /// <summary>
        /// Subindex of the entry
        /// </summary>
        public uint SubIndex { get; set; }

        /// <summary>
        /// Name of the entry
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Datatype of the CoE object dictionary the entry is referring to
        /// </summary>
        public uint CoEDataTypeIdx { get; set; }

        /// <summary>
        /// Enum base of an enum entry
        /// </summary>
        public EcEsiCoeOdEnumDtor CoeOdEnumDescription { get; set; }

        /// <summary>
        /// Bit size of an entry
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Value of an entry
        /// </summary>
        public EcEsiCoeOdValue Value { get; protected set; }

        /// <summary>
        /// Minimum value of an entry
        /// </summary>
        public EcEsiCoeOdValue MinValue { get; protected set; }

        /// <summary>
        /// Maximum value of an entry
        /// </summary>
        public EcEsiCoeOdValue MaxValue { get; protected set; }

        /// <summary>
        /// Unit of the entry
        /// </summary>
        public uint? Unit { get; set; }

        /// <summary>
        /// Flags of the entry
        /// </summary>
        public EcEsiCoeOdFlags Flags { get; protected set; }

        /// <summary>
        /// Constructor of class EcEsiCoeOdEntry
        /// </summary>
        public EcEsiCoeOdEntry()
        {
            Value = new EcEsiCoeOdValue();
            MinValue = new EcEsiCoeOdValue();
            MaxValue = new EcEsiCoeOdValue();
            Flags = new EcEsiCoeOdFlags();
        }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>ToString string</returns>
        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// Class represents the flags of an entry in the local CoE object dictionary
    /// </summary>
    public class EcEsiCoeOdFlags
    {
        /// <summary>
        /// The entry is mapable for Rx process data
        /// </summary>
        public bool RxPdoMapping { get; set; }

        /// <summary>
        /// The entry is mapable for Tx process data
        /// </summary>
        public bool TxPdoMapping { get; set; }

        /// <summary>
        /// Access rights during pre operational state
        /// </summary>
        public EcEsiCoeOdAccessFlags PreOpAccess { get; set; }

        /// <summary>
        /// Access rights during safe operational state
        /// </summary>
        public EcEsiCoeOdAccessFlags SafeOpAccess { get; set; }

        /// <summary>
        /// Access rights during operational state
        /// </summary>
        public EcEsiCoeOdAccessFlags OpAccess { get; set; }

        /// <summary>
        /// The entry is stored during a backup
        /// </summary>
        public Boolean? Backup { get; set; }

        /// <summary>
        /// For ENI & flags: The entry is a setting value
        /// </summary>
        public Boolean? Setting { get; set; }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>ToString string</returns>
        public override string ToString()
        {
            var result = "{";
            result += (RxPdoMapping ? "RxPdo //" : "!RxPdo //");
            result += (TxPdoMapping ? "TxPdo //" : "!TxPdo //");
            result += " ";
            result += EcEsiCoeOdAccessFlagsHelper.GetName(PreOpAccess) + " //";
            result += EcEsiCoeOdAccessFlagsHelper.GetName(SafeOpAccess) + " //";
            result += EcEsiCoeOdAccessFlagsHelper.GetName(OpAccess) + "}";
            return result;
        }
    }
    /// <summary>
    /// Class represents an enumeration constant of a value in the local CoE object dictionary
    /// </summary>
    public class EcEsiCoeOdEnumConstant
    {
        /// <summary>
        /// Name of the enumeration constant
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of the enumeration constant
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// ToString method
        /// </summary>
        /// <returns>ToString string</returns>
        public override string ToString()
        {
            return Name;
        }
    }
    /// <summary>
    /// Class represents an enumeration descriptor of a value in the local CoE object dictionary
    /// </summary>
    public class EcEsiCoeOdEnumDtor
    {
        /// <summary>
        /// Constants
        /// </summary>
        public List<EcEsiCoeOdEnumConstant> Constants { get; set; }

        /// <summary>
        /// Constructor of class EcEsiCoeOdEnumDtor
        /// </summary>
        public EcEsiCoeOdEnumDtor()
        {
            Constants = new List<EcEsiCoeOdEnumConstant>();
        }
    }
}
