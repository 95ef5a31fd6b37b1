/*
 * Holds the data of one slave node in an Ebi XML document: identity attributes, optional nested
 * settings objects, and many sub-element groups built from string-to-string dictionaries.
 * GenericDataList pairs a Settings dictionary with add, remove and edit lists, while
 * TypeSpecificDataList keeps settings, input and output lists. The constructor creates every
 * list-based group and both dictionaries, but PreviousPort, HotConnectInfo and DcInfo start as
 * null. GetNodeName labels the slave by its station address and falls back to Index when the
 * address is zero.
 */
using System.Collections.Generic;

namespace SolreDor.Xml.Ebi
{
    public class EcEbiSlave : EcEbiNode
    {
        // Attributes
        public uint   Index          { get; set; }
        public string Name           { get; set; }
        public string Comment        { get; set; }
        public uint   StationAddress { get; set; }
        public uint   VendorId       { get; set; }
        public uint   ProductCode    { get; set; }
        public uint   RevisionNo     { get; set; }
        public bool   PreferSci      { get; set; }
        public string SciName        { get; set; }

        public class SlavePreviousPort
        {
            public uint   PhysAddr  { get; set; }
            public string Port      { get; set; }
        }
        /// <summary>
        /// The constructor leaves this null, so callers must assign it before reading its members.
        /// </summary>
        public SlavePreviousPort PreviousPort { get; set; }

        internal class HotConnectSettings
        {
            public uint          Delay   { get { return _delay; } set { _delay = value; } }
            /// <summary>
            /// GroupId stays null until it is assigned.
            /// </summary>
            public ushort?       GroupId { get { return _groupId; } set { _groupId = value; } }
            /// <summary>
            /// Port2 and Port3 share the single _port field: Port3 can only be written and Port2
            /// can only be read. A value set through Port3 is therefore read back through Port2,
            /// and Port2 returns 0 until Port3 has been set.
            /// </summary>
            public ushort        Port2   { get { return _port; } }
            public ushort        Port3   { set { _port = value; } }
            private uint         _delay;
            private ushort?      _groupId;
            private ushort       _port;
        }
        /// <summary>
        /// This is internal, so only code in the same assembly can set or read it, and it stays
        /// null until it is assigned.
        /// </summary>
        internal HotConnectSettings HotConnectInfo { get; set; }

        public class SlaveDcInfo
        {
            public string OperationMode { get; set; }
            public bool   OverwriteMode { get; set; }
            public uint   CycleTimeSync0 { get; set; }
            public int    ShiftTimeSync0 { get; set; }
            public uint   CycleTimeSync1 { get; set; }
            public int    ShiftTimeSync1 { get; set; }
        }
        /// <summary>
        /// This stays null until it is assigned, unlike the device's DcInfo, which the device
        /// constructor creates.
        /// </summary>
        public SlaveDcInfo DcInfo { get; set; }

        public class GenericDataList
        {
            /// <summary>
            /// All four collections are created here, but their setters are public, so callers can
            /// still replace any of them, including with null.
            /// </summary>
            public GenericDataList()
            {
                Settings   = new Dictionary<string, string>();
                DataToAdd  = new List<Dictionary<string, string>>();
                DataToRemove = new List<Dictionary<string, string>>();
                DataToEdit = new List<Dictionary<string, string>>();
            }
            public Dictionary<string, string>           Settings    { get; set; }
            public List<Dictionary<string, string>>    DataToAdd   { get; set; }
            public List<Dictionary<string, string>>    DataToRemove { get; set; }
            public List<Dictionary<string, string>>    DataToEdit  { get; set; }
        }

        public class TypeSpecificDataList
        {
            public TypeSpecificDataList()
            {
                Settings = new List<Dictionary<string, string>>();
                Inputs   = new List<Dictionary<string, string>>();
                Outputs  = new List<Dictionary<string, string>>();
            }
            public List<Dictionary<string, string>> Settings { get; set; }
            public List<Dictionary<string, string>> Inputs   { get; set; }
            public List<Dictionary<string, string>> Outputs  { get; set; }
        }

        /// <summary>
        /// Each group gets its own GenericDataList in the constructor and has a private setter, so
        /// outside code fills the lists inside a group rather than swapping the group.
        /// </summary>
        public GenericDataList    Pdos           { get; private set; }
        public GenericDataList    PdoEntries     { get; private set; }
        public GenericDataList    Variables      { get; private set; }
        public GenericDataList    AliasVariables { get; private set; }
        public GenericDataList    ExcludePdos    { get; private set; }
        public GenericDataList    Mdp            { get; private set; }
        public GenericDataList    InitCmds       { get; private set; }
        public GenericDataList    SoeInitCmds    { get; private set; }
        public GenericDataList    CopyLinks      { get; private set; }

        public Dictionary<string, string> Eoe          { get; private set; }
        public Dictionary<string, string> Settings     { get; private set; }
        public TypeSpecificDataList       TypeSpecific  { get; private set; }

        public EcEbiSlave()
        {
            Pdos       = new GenericDataList();
            PdoEntries = new GenericDataList();
            Variables  = new GenericDataList();
            AliasVariables = new GenericDataList();
            ExcludePdos    = new GenericDataList();
            Mdp            = new GenericDataList();
            InitCmds       = new GenericDataList();
            SoeInitCmds    = new GenericDataList();
            CopyLinks      = new GenericDataList();
            Eoe            = new Dictionary<string, string>();
            Settings       = new Dictionary<string, string>();
            TypeSpecific   = new TypeSpecificDataList();
        }

        /// <summary>
        /// Returns Name unchanged, so it returns null until Name is assigned.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        public override string GetNodeName()
        {
            // A zero station address falls back to Index. With StationAddress 0 and Index 3, the
            // Index format is filled with 3; with StationAddress 1001, that value fills the
            // station-address format instead.
            if (StationAddress == 0)
                return string.Format(App.Strings.StringTable.GetIndexFormat(), Index);
            return string.Format(App.Strings.StringTable.GetStationAddressFormat(), StationAddress);
        }
    }
}
