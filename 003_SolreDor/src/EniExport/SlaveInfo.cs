/*
 * Reads one slave's entry from an XML device description into a flat object, through XPath queries
 * whose paths all come from StringTable. Load is the single entry point: it fills identity fields,
 * converts input and output PDOs and CoE/SoE init commands into the configuration types, derives
 * flags and a Kind from the names of init commands, and, for one input format only, also reads a
 * default image and a numbered parameter list. The nested types hold sub-records that Load builds
 * or that other code sets through internal setters. Most setters are private, so every value here
 * comes from Load except ImagePath, Parameters and the Links list.
 */
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor;
using SolreDor.Xml.Eni;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace EniExport
{
    /// <summary>
    /// Each instance is filled by one call to Load. Fields whose XML node is missing keep their
    /// previous value, which on a fresh instance is null, zero or false.
    /// </summary>
    internal class SlaveInfo
    {
        private string name;
        private uint vendorId;
        /// <summary>
        /// Stays null unless the alias attribute is present and non-empty, which is also the only
        /// case in which ProfileNo is read.
        /// </summary>
        private ushort? aliasAddress;
        private ushort profileNo;
        private string description;
        private uint productCode;
        private uint revisionNumber;
        private uint serialNumber;
        /// <summary>
        /// Created only when its mode node exists, so readers must allow null.
        /// </summary>
        private PreviousPortInfo processData;
        private List<Pdo2> outputs;
        private List<Pdo2> inputs;
        private ValueRange outputRange;
        private ValueRange inputRange;
        private List<CoeInitCommand> coeInitCommands;
        private List<Options2> soeInitCommands;
        private bool hasCoe;
        private bool hasSoe;
        private CheckTypeTable kind;
        private bool hasDistributedClock;
        private bool hasPdiConfig;
        private ProfileInfo profile;
        /// <summary>
        /// Set in Load from the first image marked as default; the setter is public, so outside
        /// code may also assign it.
        /// </summary>
        private string imagePath;
        /// <summary>
        /// Null unless Load finds at least one parameter node; then it holds only the complete
        /// entries, numbered by their position in the document.
        /// </summary>
        private List<ParameterEntry> parameters;
        private List<SlaveLink> links;

        public string Name
        {
            get { return this.name; }
            private set { this.name = value; }
        }

        public uint VendorId
        {
            get { return this.vendorId; }
            private set { this.vendorId = value; }
        }

        public ushort? AliasAddress
        {
            get { return this.aliasAddress; }
            private set { this.aliasAddress = value; }
        }

        public ushort ProfileNo
        {
            get { return this.profileNo; }
            private set { this.profileNo = value; }
        }

        public string Description
        {
            get { return this.description; }
            private set { this.description = value; }
        }

        public uint ProductCode
        {
            get { return this.productCode; }
            private set { this.productCode = value; }
        }

        public uint RevisionNumber
        {
            get { return this.revisionNumber; }
            private set { this.revisionNumber = value; }
        }

        public uint SerialNumber
        {
            get { return this.serialNumber; }
            private set { this.serialNumber = value; }
        }

        public PreviousPortInfo ProcessData
        {
            get { return this.processData; }
            private set { this.processData = value; }
        }

        public List<Pdo2> Outputs
        {
            get { return this.outputs; }
            private set { this.outputs = value; }
        }

        public List<Pdo2> Inputs
        {
            get { return this.inputs; }
            private set { this.inputs = value; }
        }

        public ValueRange OutputRange
        {
            get { return this.outputRange; }
            private set { this.outputRange = value; }
        }

        public ValueRange InputRange
        {
            get { return this.inputRange; }
            private set { this.inputRange = value; }
        }

        public List<CoeInitCommand> CoeInitCommands
        {
            get { return this.coeInitCommands; }
            private set { this.coeInitCommands = value; }
        }

        public List<Options2> SoeInitCommands
        {
            get { return this.soeInitCommands; }
            private set { this.soeInitCommands = value; }
        }

        public bool HasCoe
        {
            get { return this.hasCoe; }
            private set { this.hasCoe = value; }
        }

        public bool HasSoe
        {
            get { return this.hasSoe; }
            private set { this.hasSoe = value; }
        }

        public CheckTypeTable Kind
        {
            get { return this.kind; }
            private set { this.kind = value; }
        }

        public bool HasDistributedClock
        {
            get { return this.hasDistributedClock; }
            private set { this.hasDistributedClock = value; }
        }

        public bool HasPdiConfig
        {
            get { return this.hasPdiConfig; }
            private set { this.hasPdiConfig = value; }
        }

        public ProfileInfo Profile
        {
            get { return this.profile; }
            private set { this.profile = value; }
        }

        /// <summary>
        /// One of the few public setters in this class, unlike the identity fields, which only Load
        /// writes.
        /// </summary>
        public string ImagePath
        {
            get { return this.imagePath; }
            set { this.imagePath = value; }
        }

        public List<ParameterEntry> Parameters
        {
            get { return this.parameters; }
            set { this.parameters = value; }
        }

        /// <summary>
        /// Starts empty from the constructor and is never filled by Load; owners append SlaveLink
        /// items through this list.
        /// </summary>
        public List<SlaveLink> Links
        {
            get { return this.links; }
            private set { this.links = value; }
        }

        /// <summary>
        /// Only Links is initialised here; the other reference properties stay null until Load
        /// finds their nodes.
        /// </summary>
        public SlaveInfo()
        {
            this.Links = new List<SlaveLink>();
        }

        /// <summary>
        /// The station address of the slave; it is the value the import also sets as the
        /// configured address.
        /// </summary>
        public uint GetAddress()
        {
            // Returns the value Load parsed as a hex number into VendorId; no separate field is
            // kept for it.
            return this.VendorId;
        }

        /// <summary>
        /// Reads every field of this slave from the node under navigator; info is handed to each
        /// parser, and format decides whether the image and parameter sections are read.
        /// </summary>
        public void Load(EcEsiSerializationInfo info, XPathNavigator navigator, SolreDor.Xml.Eni.SyvoLioImport.EFormat format)
        {
            // A missing name node leaves Name null, while the vendor value below is parsed even
            // when its node is null, so it is the parser that handles a missing node.
            XPathNavigator node = navigator.SelectSingleNode(StringTable.GetString1144());
            if (node != null)
            {
                this.Name = node.Value;
            }
            node = navigator.SelectSingleNode(StringTable.GetString1145());
            this.VendorId = (uint)EcXmlUtility.ParseHexInt(info, node);
            // The alias comes from an attribute, not from the node's text; an empty attribute is
            // treated the same as no alias, and ProfileNo stays 0 then.
            node = navigator.SelectSingleNode(StringTable.GetString1146());
            if (node != null)
            {
                string aliasText = node.GetAttribute(StringTable.GetString1019(), StringTable.GetString58());
                if (aliasText != string.Empty)
                {
                    // The alias is parsed from the attribute text with no context arguments and
                    // narrowed to ushort.
                    this.AliasAddress = new ushort?((ushort)EcXmlUtility.ParseHexInt(aliasText, null, null));
                    node = navigator.SelectSingleNode(StringTable.GetString1147());
                    this.ProfileNo = (ushort)EcXmlUtility.ParseHexInt(info, node);
                }
            }
            node = navigator.SelectSingleNode(StringTable.GetString1148());
            if (node != null)
            {
                this.Description = node.Value;
            }
            // The global default chooses between hex and plain integer parsing for all three
            // identity numbers, so the same XML text can give different values depending on that
            // setting.
            if (SolreDorDefaults.ProcessDeviceIdentifierAsUnsignedInEni)
            {
                node = navigator.SelectSingleNode(StringTable.GetString1149());
                this.ProductCode = EcXmlUtility.ParseHexInt(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1150());
                this.RevisionNumber = EcXmlUtility.ParseHexInt(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1151());
                this.SerialNumber = (uint)EcXmlUtility.ParseHexInt(info, node);
            }
            else
            {
                node = navigator.SelectSingleNode(StringTable.GetString1149());
                this.ProductCode = (uint)EcXmlUtility.ParseInt(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1150());
                this.RevisionNumber = (uint)EcXmlUtility.ParseInt(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1151());
                this.SerialNumber = (uint)EcXmlUtility.ParseInt(info, node);
            }

            // Both PDO lists are converted one to one in document order and are rebuilt on every
            // Load; EcPdoBase.Create receives no parent.
            XPathNodeIterator outputNodes = navigator.Select(StringTable.GetString1152());
            List<EcEsiInfoPdo> outputPdos = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(info, outputNodes, EcEsiPdoType.EOutput);
            this.Outputs = outputPdos.Select(pdo => EcPdoBase.Create(null, pdo)).ToList();
            XPathNodeIterator inputNodes = navigator.Select(StringTable.GetString1153());
            List<EcEsiInfoPdo> inputPdos = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(info, inputNodes, EcEsiPdoType.EInput);
            this.Inputs = inputPdos.Select(pdo => EcPdoBase.Create(null, pdo)).ToList();
            // Each range is created only when its node exists; otherwise the property keeps its
            // earlier value.
            node = navigator.SelectSingleNode(StringTable.GetString1154());
            if (node != null)
            {
                this.OutputRange = new ValueRange();
                this.OutputRange.Load(info, node);
            }
            node = navigator.SelectSingleNode(StringTable.GetString1155());
            if (node != null)
            {
                this.InputRange = new ValueRange();
                this.InputRange.Load(info, node);
            }
            // CoE commands are converted item by item with CoeConverter.Convert, and SoE commands
            // are first collected into a list by DeserializeList and then mapped through
            // EntryCollection.
            XPathNodeIterator coeNodes = navigator.Select(StringTable.GetString1156());
            List<EcEsiInfoCoeInitCommand> coeCommands = EcEsiSerializeableList<EcEsiInfoCoeInitCommand>.DeserializeXml(info, coeNodes);
            this.CoeInitCommands = coeCommands.Select(CoeConverter.Convert).ToList();
            XPathNodeIterator soeNodes = navigator.Select(StringTable.GetString1157());
            List<EcEsiInfoSoeInitCommand> soeCommands = new List<EcEsiInfoSoeInitCommand>();
            EcEsiInfoSoeInitCommand.DeserializeList(info, soeCommands, soeNodes);
            this.SoeInitCommands = soeCommands.Select(EntryCollection.CreateSoeInitCommand).ToList();
            // Only the name of each init-command node is kept; these names drive HasCoe, HasSoe,
            // Kind and HasDistributedClock below.
            List<InitCmdData> initCommands = new List<InitCmdData>();
            XPathNodeIterator initNodes = navigator.Select(StringTable.GetString1158());

            // A node without a name child still adds an entry, with a null Name, which every name
            // test below skips through IsNullOrEmpty.
            while (initNodes.MoveNext())
            {
                XPathNavigator current = initNodes.Current;
                InitCmdData initCommand = new InitCmdData();
                XPathNavigator nameNode = current.SelectSingleNode(StringTable.GetString1018());
                if (nameNode != null)
                {
                    initCommand.Name = nameNode.Value;
                }
                initCommands.Add(initCommand);
            }
            // HasCoe and HasSoe each need a name that exactly equals its table string; a prefix or
            // a partial match does not count.
            this.HasCoe = initCommands.Any(command => !string.IsNullOrEmpty(command.Name) && command.Name.Equals(StringTable.GetString1948()));
            this.HasSoe = initCommands.Any(command => !string.IsNullOrEmpty(command.Name) && command.Name.Equals(StringTable.GetString1949()));
            // Kind is changed only when at least one name starts with the shared prefix; otherwise
            // it keeps its earlier value.
            if (initCommands.Any(command => !string.IsNullOrEmpty(command.Name) && command.Name.StartsWith(StringTable.GetString1159())))
            {
                // Each flag records that some prefixed name matched one substring; an unmatched
                // prefixed name sets hasOther.
                bool hasFirst = false;
                bool hasSecond = false;
                bool hasThird = false;
                bool hasFourth = false;
                bool hasOther = false;
                bool hasFifth = false;
                foreach (InitCmdData command in initCommands)
                {
                    if (!string.IsNullOrEmpty(command.Name) && command.Name.StartsWith(StringTable.GetString1159()))
                    {
                        // The Contains tests run in this order, so a name holding several of the
                        // substrings sets only the first flag it matches.
                        if (command.Name.Contains(StringTable.GetString1160()))
                        {
                            hasFirst = true;
                        }
                        else if (command.Name.Contains(StringTable.GetString1161()))
                        {
                            hasSecond = true;
                        }
                        else if (command.Name.Contains(StringTable.GetString1162()))
                        {
                            hasThird = true;
                        }
                        else if (command.Name.Contains(StringTable.GetString1163()))
                        {
                            hasFourth = true;
                        }
                        else if (command.Name.Contains(StringTable.GetString1164()))
                        {
                            hasFifth = true;
                        }
                        else
                        {
                            hasOther = true;
                        }
                    }
                }
                // The kinds are those whose device-mode commands the slave builder writes back:
                // one kind per found combination, in the numbering of CheckTypeTable.
                if (hasOther)
                {
                    // The branches are tried in order: hasOther wins over all the others, and
                    // hasFifth wins over the remaining four.
                    this.Kind = CheckTypeTable.PrimaryAlt;
                }
                else if (hasFifth)
                {
                    this.Kind = CheckTypeTable.Tertiary;
                }
                else if (hasFirst && !hasSecond && !hasFourth)
                {
                    // For example, names that set only hasFirst and hasThird pass this test and
                    // give Secondary, because neither hasSecond nor hasFourth is set.
                    this.Kind = CheckTypeTable.Secondary;
                }
                else if (hasFirst & hasFourth)
                {
                    this.Kind = CheckTypeTable.TertiaryAlt;
                }
                else if (hasSecond && !hasFirst && !hasThird)
                {
                    this.Kind = CheckTypeTable.SecondaryAlt;
                }
                else if (hasSecond & hasThird)
                {
                    // Some combinations match no branch, for example hasFirst with hasSecond but
                    // neither hasThird nor hasFourth; Kind then keeps its earlier value.
                    this.Kind = CheckTypeTable.Quaternary;
                }
            }
            // HasDistributedClock also needs an exact name match.
            this.HasDistributedClock = initCommands.Any(command => !string.IsNullOrEmpty(command.Name) && command.Name.Equals(StringTable.GetString1950()));
            // The image and parameter sections are read only for this one format value; for any
            // other format ImagePath and Parameters are left untouched.
            if (format == SolreDor.Xml.Eni.SyvoLioImport.EFormat.EBeckhoffXmlSlaveDescription)
            {
                node = navigator.SelectSingleNode(StringTable.GetString1165());
                if (node != null)
                {
                    // The image list is read only when the same node that is tested later for the
                    // PDI flags exists.
                    XPathNodeIterator imageNodes = navigator.Select(StringTable.GetString1166());
                    while (imageNodes.MoveNext())
                    {
                        bool isDefault = false;
                        // A missing default attribute reads as an empty string and counts as not
                        // default.
                        string defaultText = imageNodes.Current.GetAttribute(StringTable.GetString1167(), StringTable.GetString58());
                        if (defaultText != string.Empty)
                        {
                            isDefault = EcXmlUtility.ParseBoolean(info, defaultText);
                        }
                        string imageName = null;
                        node = imageNodes.Current.SelectSingleNode(StringTable.GetString909());
                        if (node != null)
                        {
                            imageName = node.Value;
                        }
                        // The loop stops at the first image that is both marked default and has a
                        // non-empty name; if there is none, ImagePath is unchanged.
                        if (isDefault && !string.IsNullOrEmpty(imageName))
                        {
                            this.ImagePath = imageName;
                            break;
                        }
                    }
                }
                // The same path is used first as an existence test and then to iterate, so
                // Parameters is created only when at least one node exists.
                node = navigator.SelectSingleNode(StringTable.GetString1168());
                if (node != null)
                {
                    this.Parameters = new List<ParameterEntry>();
                    // The index counts positions starting at 1, not accepted entries.
                    uint index = 1U;
                    XPathNodeIterator parameterNodes = navigator.Select(StringTable.GetString1168());
                    while (parameterNodes.MoveNext())
                    {
                        string parameterName = null;
                        node = parameterNodes.Current.SelectSingleNode(StringTable.GetString909());
                        if (node != null)
                        {
                            parameterName = node.Value;
                        }
                        string parameterType = null;
                        node = parameterNodes.Current.SelectSingleNode(StringTable.GetString1169());
                        if (node != null)
                        {
                            parameterType = node.Value;
                        }
                        uint? parameterValue;
                        parameterValue = null;
                        node = parameterNodes.Current.SelectSingleNode(StringTable.GetString1170());
                        if (node != null)
                        {
                            parameterValue = EcXmlUtility.ParseHexUInt32B(node.Value, info, node);
                        }
                        // An entry is added only when name, type and value are all present, and
                        // each is taken from its own child node.
                        if (parameterName != null && parameterType != null && parameterValue.HasValue)
                        {
                            ParameterEntry entry = new ParameterEntry();
                            entry.Index = index;
                            entry.Name = parameterName;
                            entry.Type = parameterType;
                            entry.Value = parameterValue.Value;
                            ParameterEntry parameter = entry;
                            this.Parameters.Add(parameter);
                        }
                        // The index advances even for skipped nodes, so positions stay stable. For
                        // example, with three nodes where the second lacks its type, the list
                        // holds entries with Index 1 and Index 3.
                        ++index;
                    }
                }
            }
            // ProcessData is created only when its mode node exists; its numeric value is read
            // only when the second node also exists.
            node = navigator.SelectSingleNode(StringTable.GetString1171());
            if (node != null)
            {
                this.ProcessData = new PreviousPortInfo();
                // The new instance's own Mode is passed to FromLabel together with the node text.
                this.ProcessData.Mode = ModeExtensions.FromLabel(this.ProcessData.Mode, node.Value);
                node = navigator.SelectSingleNode(StringTable.GetString1172());
                if (node != null)
                {
                    this.ProcessData.Value = EcXmlUtility.ParseUint(info, node);
                }
            }
            // The result of ProfileInfo.Load is ignored, so Profile is non-null even when that
            // Load returns false.
            node = navigator.SelectSingleNode(StringTable.GetString1173());
            if (node != null)
            {
                this.Profile = new ProfileInfo();
                this.Profile.Load(info, node);
            }
            // HasPdiConfig becomes true if either child node exists; Load never sets it back to
            // false.
            node = navigator.SelectSingleNode(StringTable.GetString1165());
            if (node != null)
            {
                bool hasFirstConfig = node.SelectSingleNode(StringTable.GetString1174()) != null;
                bool hasSecondConfig = node.SelectSingleNode(StringTable.GetString1175()) != null;
                if (hasFirstConfig | hasSecondConfig)
                {
                    this.HasPdiConfig = true;
                }
            }
        }

        public override string ToString()
        {
            // VendorId and SerialNumber use the default decimal text, while ProductCode and
            // RevisionNumber use the format string from the table; the parts are joined with table
            // separators and Name comes last.
            return this.VendorId + StringTable.GetString307() + this.ProductCode.ToString(StringTable.Text565()) + StringTable.GetString309() + this.RevisionNumber.ToString(StringTable.Text565()) + StringTable.GetString309() + this.SerialNumber + StringTable.GetString271() + this.Name + StringTable.GetString57();
        }

        /// <summary>
        /// Three hex values read in a fixed order from one node. The accessor names differ from the
        /// property names they return, so follow the bodies.
        /// </summary>
        public class MailboxInfo : ConfigBase
        {
            public uint Start { get; internal set; }
            public uint Size { get; internal set; }
            public uint Status { get; internal set; }

            /// <summary>
            /// The three values in the order they are read: address, offset and size of the link.
            /// </summary>
            public new uint GetAddress()
            {
                // Declared with new, this hides ConfigBase.GetAddress, so a call through a
                // ConfigBase reference runs the base method and not this one. It returns Start.
                return this.Start;
            }

            public uint GetOffset()
            {
                // Returns Size, the second value read by Load.
                return this.Size;
            }

            public uint GetSize()
            {
                // Returns Status, the third value read by Load.
                return this.Status;
            }

            internal void Load(EcEsiSerializationInfo info, XPathNavigator navigator)
            {
                // Each value is parsed as hex, and the node goes to the parser even when it is
                // null.
                XPathNavigator node = navigator.SelectSingleNode(StringTable.GetString1346());
                this.Start = EcXmlUtility.ParseHexInt(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1347());
                this.Size = EcXmlUtility.ParseHexInt(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1181());
                this.Status = EcXmlUtility.ParseHexInt(info, node);
            }
        }

        /// <summary>
        /// Owner is fixed at construction, while the linked slave and both mailbox records are
        /// assigned later through internal setters.
        /// </summary>
        public class SlaveLink
        {
            private SlaveInfo slave;
            private SlaveInfo owner;
            private MailboxInfo mailbox;
            private MailboxInfo other;

            public SlaveInfo Slave
            {
                get { return this.slave; }
                internal set { this.slave = value; }
            }

            public SlaveInfo Owner
            {
                get { return this.owner; }
                private set { this.owner = value; }
            }

            public MailboxInfo Mailbox
            {
                get { return this.mailbox; }
                internal set { this.mailbox = value; }
            }

            public MailboxInfo Other
            {
                get { return this.other; }
                internal set { this.other = value; }
            }

            /// <summary>
            /// The owner is the only value the constructor takes; Slave, Mailbox and Other remain
            /// null until they are assigned.
            /// </summary>
            public SlaveLink(SlaveInfo owner)
            {
                this.Owner = owner;
            }

            public override string ToString()
            {
                // An unlinked entry prints a fixed table string instead of throwing on the null
                // Slave.
                if (this.Slave == null)
                {
                    return StringTable.GetString265();
                }
                return this.Slave.ToString();
            }
        }

        /// <summary>
        /// A pair of unsigned values read from two child nodes of one range node.
        /// </summary>
        public class ValueRange
        {
            private uint start;
            private uint end;

            public uint Start
            {
                get { return this.start; }
                internal set { this.start = value; }
            }

            public uint End
            {
                get { return this.end; }
                internal set { this.end = value; }
            }

            internal void Load(EcEsiSerializationInfo info, XPathNavigator navigator)
            {
                // Both bounds are parsed even when their node is null, so the parser decides what
                // a missing bound becomes.
                XPathNavigator node = navigator.SelectSingleNode(StringTable.GetString1229());
                this.Start = EcXmlUtility.ParseUint(info, node);
                node = navigator.SelectSingleNode(StringTable.GetString1941());
                this.End = EcXmlUtility.ParseUint(info, node);
            }

            public override string ToString()
            {
                // Start and End are printed in decimal around a table separator.
                return this.Start.ToString() + StringTable.GetString1942() + this.End;
            }
        }

        /// <summary>
        /// Holds the identification data read from the profile node. Its accessors return these
        /// fields under other names: GetAddressOffset returns Index, GetTotalAddressOffset returns
        /// Flags, GetDescription returns Size and GetComment returns Label.
        /// </summary>
        public class ProfileInfo
        {
            private uint flags;
            private ushort index;
            private ushort size;
            private string label;

            public uint Flags
            {
                get { return this.flags; }
                internal set { this.flags = value; }
            }

            public ushort Index
            {
                get { return this.index; }
                internal set { this.index = value; }
            }

            public ushort Size
            {
                get { return this.size; }
                internal set { this.size = value; }
            }

            public string Label
            {
                get { return this.label; }
                internal set { this.label = value; }
            }

            /// <summary>
            /// Register offset the identification value is read from.
            /// </summary>
            public ushort GetAddressOffset()
            {
                // Returns Index, the entry index Load stored last, or 308 when that entry was 304.
                return this.Index;
            }

            /// <summary>
            /// Number of slaves that follow this one in its group.
            /// </summary>
            public uint GetTotalAddressOffset()
            {
                // Returns Flags, parsed from the node whose presence decides the result of Load.
                return this.Flags;
            }

            public string GetComment()
            {
                return this.Label;
            }

            /// <summary>
            /// The identification value read from the register at GetAddressOffset().
            /// </summary>
            public ushort GetDescription()
            {
                // Returns Size, the 16-bit value Load decoded from the entry's bytes.
                return this.Size;
            }

            /// <summary>
            /// Returns true only when the flags node exists; Label is read whether or not it does.
            /// </summary>
            public bool Load(EcEsiSerializationInfo info, XPathNavigator navigator)
            {
                // Label comes from the navigator's ToString result rather than its Value property.
                XPathNavigator labelNode = navigator.SelectSingleNode(StringTable.GetString1943());
                if (labelNode != null)
                {
                    this.Label = labelNode.ToString();
                }
                XPathNavigator node = navigator.SelectSingleNode(StringTable.GetString1944());
                if (node != null)
                {
                    this.Flags = EcXmlUtility.ParseUint(info, node);
                    // Entries are scanned in order, and a later qualifying entry overwrites Index
                    // and Size from an earlier one, so the last match wins.
                    XPathNodeIterator entries = navigator.Select(StringTable.GetString1945());
                    while (entries.MoveNext())
                    {
                        node = entries.Current.SelectSingleNode(StringTable.GetString1184());
                        // Only entries whose selected child parses to exactly 1 are considered;
                        // all others are skipped without changes.
                        if (node != null && EcXmlUtility.ParseUint(info, node) == 1U)
                        {
                            node = entries.Current.SelectSingleNode(StringTable.GetString1946());
                            if (node != null)
                            {
                                ushort entryIndex = (ushort)EcXmlUtility.ParseUint(info, node);
                                node = entries.Current.SelectSingleNode(StringTable.GetString1947());
                                if (node != null)
                                {
                                    byte[] data = EcXmlUtility.ParseHexBinary(node.Value);
                                    // Index 304 needs exactly 6 bytes, and the value is taken from
                                    // bytes 4 and 5; any other index needs exactly 2 bytes. A
                                    // wrong length skips the entry and leaves earlier values in
                                    // place.
                                    if (entryIndex == 304)
                                    {
                                        if (data == null || data.Length != 6)
                                        {
                                            continue;
                                        }
                                        // The bytes are little-endian: data[4] = 0x34 and data[5]
                                        // = 0x12 give 0x1234, which is 4660, and the stored index
                                        // becomes 308 instead of 304.
                                        this.Size = (ushort)(data[5] << 8 | data[4]);
                                        entryIndex = 308;
                                    }
                                    else
                                    {
                                        if (data == null || data.Length != 2)
                                        {
                                            continue;
                                        }
                                        // For example, the bytes {0x34, 0x12} give (0x12 << 8) |
                                        // 0x34 = 0x1234.
                                        this.Size = (ushort)(data[1] << 8 | data[0]);
                                    }
                                    // The index is stored only after a value with a valid length
                                    // has been decoded, so Index and Size always come from the
                                    // same entry.
                                    this.Index = entryIndex;
                                }
                            }
                        }
                    }
                    // True means the flags node was present, even when no entry qualified and
                    // Index and Size stayed 0.
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A plain record filled by SlaveInfo.Load. All of its setters are public, so later code
        /// may renumber or edit entries.
        /// </summary>
        public class ParameterEntry
        {
            private uint index;
            private string name;
            private uint value;
            private string type;

            /// <summary>
            /// The 1-based position of the source node among all parameter nodes, including skipped
            /// ones.
            /// </summary>
            public uint Index
            {
                get { return this.index; }
                set { this.index = value; }
            }

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public uint Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            public string Type
            {
                get { return this.type; }
                set { this.type = value; }
            }
        }
    }
}
