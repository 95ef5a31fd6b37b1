/*
 * Reads a builder configuration XML file into a Device description and a Slaves list, and writes
 * such a configuration back out as XML. LoadConfiguration reads through the file and hands each
 * header, device and slave element to its parser, which fills Device and Slaves; it then derives
 * hot connect groups from the loaded slaves. Parsers log through the static helpers and return
 * false to stop loading. SaveConfiguration(Stream) stores an XmlWriter in _xmlWriter and walks
 * Device and Slaves, so every private write method needs that field set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.IO;
using DraneZa.Logger;
using SolreDor;
using EniExport;
using App.Strings;
using App.Layout;

namespace SolreDor.Xml.Ebi
{
    /// <summary>
    /// Represents the information from a builder configuration xml file. This is used
    /// for the batch creation of ENI files.
    /// </summary>
    public class SyvoLioBuilderConfig
    {
        /// <summary>
        /// ENI file name a new builder configuration refers to.
        /// </summary>
        public const string DefEniFileName = "eni.xml";

        /// <summary>
        /// DC operation mode label of a slave whose sync times are set by the user.
        /// </summary>
        public const string CAttrInputSync = "InputSync";

        /// <summary>
        /// Holds the writer of the save in progress. SaveConfiguration(Stream) assigns it before it
        /// calls the parameterless SaveConfiguration, and every private write method writes through
        /// it, directly or through WriteList, WriteParameterList or WriteTypeSpecificList. None of
        /// those methods can run outside that call.
        /// </summary>
        private XmlWriter _xmlWriter;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SyvoLioBuilderConfig class.
        /// </summary>
        public SyvoLioBuilderConfig()
        {
            // Device and Slaves start non-null so the parsers can set Device members and append to
            // Slaves without checks. CurrentVersion and EniFileName stay null until a header
            // element is parsed.
            Device  = new EcEbiDevice();
            Slaves  = new List<EcEbiSlave>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the version of the builder XML.
        /// </summary>
        public Version CurrentVersion
        {
            // Set by ParseEniInformation from the header element. SaveConfiguration writes a
            // version string taken from the table, not this value.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the ENI file name to generate from the builder xml.
        /// </summary>
        public string EniFileName
        {
            // Once LoadConfiguration has parsed the file, a relative name here is replaced by one
            // rooted in the builder file's directory. SaveConfiguration writes the value back as
            // it stands.
            get;
            set;
        }

        /// <summary>
        /// Gets the device for which an ENI file is created.
        /// </summary>
        public EcEbiDevice Device
        {
            get;
            // The setter is private because LoadConfiguration puts in a fresh device before it
            // retries the file with the next schema set.
            private set;
        }

        /// <summary>
        /// Gets the slaves included in the ENI file.
        /// </summary>
        public List<EcEbiSlave> Slaves
        {
            get;
            // ParseSlave fills this list in document order, and a slave whose parsing fails is
            // never added. PostParseHotConnectGroups and AddGroupMember search it by station
            // address.
            private set;
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a builder configuration from the given ENI device.
        /// </summary>
        public static SyvoLioBuilderConfig CreateConfiguration(
            SyvoLioDevice device)
        {
            // Hands the whole construction to EniConfigBuilder.Build and returns its result
            // directly.
            return EniConfigBuilder.Build(device);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Loads a builder configuration from the given xml file.
        /// </summary>
        public bool LoadConfiguration(string filename, bool ignoreEbiSchema = false)
        {
            // create an exception log to make iterating through different schemas easier later
            ErrorLogger exceptions = new ErrorLogger();

            // fetch and loop all available schemas
            XmlSchemaSet[] schemaSets = SchemaRegistry.GetInstance().GetSchemaSets(SchemaRegistry.SchemaKind.Dict);
            // Each schema set gets a full, fresh attempt at reading the file. The first attempt
            // that finishes without an exception returns its result. A schema validation exception
            // on any set except the last resets the parsed state and moves on to the next set. An
            // empty array skips the loop, so the method returns false.
            foreach (XmlSchemaSet set in schemaSets)
            {
                // No ValidationEventHandler is attached, so validation errors surface as
                // XmlSchemaValidationException and reach the catch below. Whitespace and comments
                // are dropped, so only elements and their text reach the parsers.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.Schema,
                    ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };
                // With ignoreEbiSchema the set is not added, so nothing is validated against it.
                // The loop over sets still drives the attempts.
                if (!ignoreEbiSchema)
                {
                    settings.Schemas.Add(set);
                }

                // now try load the config with this schemas
                XmlReader reader = null;
                try
                {
                    // The reader opens the file itself. The finally block closes it on every exit
                    // from the attempt, including the continue that moves on to the next schema
                    // set.
                    reader = XmlReader.Create(filename, settings);

                    // Moves to the element representing the begin of the ENI file
                    reader.MoveToContent();

                    // Once a parser returns false, this flag ends the loop, and no further header,
                    // device or slave elements are parsed. The hot connect pass and the path fix
                    // still run before false is returned.
                    bool parsingSuccessful = true;

                    // Counts only slave elements that parsed successfully, so ParseSlave receives
                    // 0, 1, 2 and so on in document order. A failing slave stops the loop before
                    // the counter moves.
                    uint currentSlaveIndex = 0;
                    // Parse over the childs, reads the subtree and parses the subtree with schema validation.
                    while (reader.Read() && parsingSuccessful)
                    {
                        // Only element starts are dispatched. An element with any other name is
                        // stepped into, and its children reach this same test, so a matching name
                        // at any depth gets parsed.
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            string elementName = reader.Name;
                            if (elementName == StringTable.GetString926())
                            {
                                // ReadSubtree hands the element and all its descendants to an
                                // XPathDocument. Reading that subtree through to its closing tag
                                // also moves the outer reader, so the loop goes on after the
                                // element, and the content still passes through the validating
                                // reader. SelectSingleNode then steps from the document root to
                                // the element itself, which is the context the parser expects.
                                XPathNavigator nav = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                nav = nav.SelectSingleNode(StringTable.GetString926());

                                if (!ParseEniInformation(nav))
                                {
                                    // The continue goes straight back to the loop condition, and
                                    // the false flag ends the loop there.
                                    parsingSuccessful = false;
                                    continue;
                                }
                            }
                            else if (elementName == StringTable.GetString252())
                            {
                                XPathNavigator nav = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                nav = nav.SelectSingleNode(StringTable.GetString252());

                                // ParseDevice returns false only when ParseDeviceDcInfo does. It
                                // fills the existing Device object, which a retry replaces.
                                if (!ParseDevice(nav))
                                {
                                    parsingSuccessful = false;
                                    continue;
                                }
                            }
                            else if (elementName == StringTable.GetString254())
                            {
                                XPathNavigator nav = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                nav = nav.SelectSingleNode(StringTable.GetString254());

                                // The slave gets the count of earlier successful slaves as its
                                // index. It is appended to Slaves only when all of its sections
                                // parse.
                                if (!ParseSlave(nav, currentSlaveIndex))
                                {
                                    parsingSuccessful = false;
                                    continue;
                                }

                                currentSlaveIndex++;
                            }
                        }
                    }

                    // hot connect groups require additional postcheck to ensure all are defined first
                    if (!PostParseHotConnectGroups())
                    {
                        // Group derivation needs every slave loaded first, because AddGroupMember
                        // follows previous-port links to slaves that may appear later in the file.
                        // A failure here makes the load return false but keeps what was parsed.
                        parsingSuccessful = false;
                    }

                    // Fix the pathnames, if we have an ENI File Name.
                    EniFileName = EcXmlUtility.FixPlatformPath(EniFileName);
                    // A relative ENI name is resolved against the builder file's folder, not the
                    // working directory. For example, a builder file at /cfg/builder.xml naming
                    // eni.xml gives /cfg/eni.xml, while a rooted name is kept. FixPlatformPath
                    // runs first, so the rooted test sees its output.
                    if (!Path.IsPathRooted(EniFileName))
                    {
                        string path = Path.GetDirectoryName(filename);
                        EniFileName = Path.Combine(path, EniFileName);
                    }
                    // The first schema set whose attempt does not throw decides the result, even
                    // when parsing reported errors. Later sets are tried only after a schema
                    // validation exception.
                    return parsingSuccessful;
                }
                catch (Exception exception)
                {
                    // Line and position stay 0 when the reader was never created, for example when
                    // the file cannot be opened, or when it has no line information.
                    int lineNo = 0;
                    int linePos = 0;
                    IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                    if (lineInfo != null && lineInfo.HasLineInfo())
                    {
                        lineNo = lineInfo.LineNumber;
                        linePos = lineInfo.LinePosition;
                    }
                    // Every failed attempt is recorded, so the final report can choose among the
                    // exceptions of all schema sets tried.
                    exceptions.Insert(lineNo, linePos, exception);

                    // if an error as been thrown and there are other schema left to probe, 
                    // then give it another try...
                    if (set != schemaSets[schemaSets.Length - 1] && exception is XmlSchemaValidationException)
                    {
                        // Another set remains and the failure came from schema validation, so the
                        // slaves and the device filled by this attempt are dropped and the next
                        // attempt starts empty. CurrentVersion and EniFileName are assigned again
                        // when the next attempt reaches the header. The test against the last set
                        // compares references with the array's final element.
                        Slaves.Clear();
                        Device = new EcEbiDevice();
                        continue;
                    }

                    // otherwise report the most relevant exception
                    exceptions.FindBestWarn(out lineNo, out linePos, out exception);
                    // Any other exception, or a validation exception on the last set, ends the
                    // load. FindBestWarn replaces the current exception, line and position with
                    // the ones the ErrorLogger selects among all attempts, and those are logged
                    // together.
                    LogError(StringTable.GetString1231() + exception.Message + StringTable.GetString1232() + lineNo + StringTable.GetString1233() + linePos + StringTable.GetString57());
                    return false;
                }
                finally
                {
                    // Runs before the continue and before each return, so the file opened by one
                    // attempt is closed before the next attempt opens it again.
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
            // Reached only when there are no schema sets, because the last set always returns and
            // earlier sets either return or continue.
            return false;
        }
        #endregion

        #region Private Parser Functions

        /// <summary>
        /// Parses the identification of the slave.
        /// </summary>
        private bool ParseSlaveIdentification(
            EcEbiSlave slave,
            XPathNavigator slaveNav)
        {
            // vendor is obligatory
            XPathNavigator node = slaveNav.SelectSingleNode(StringTable.GetString853());
            // Vendor, product code and revision number are read in turn, each through ParseHexInt.
            // The first one that is missing logs a missing-node message, and the first that fails
            // to parse logs a node error; either way the slave fails. uint.MaxValue is treated as
            // the failure result, so an identifier equal to it is rejected too.
            if (node == null)
            {
                LogNodeMissing(slave, StringTable.GetString1234(), false);
                return false;
            }
            slave.VendorId = EcXmlUtility.ParseHexInt(node.Value);
            if (slave.VendorId == uint.MaxValue)
            {
                LogNodeError(slave, StringTable.GetString1234(), false);
                return false;
            }

            // product code is obligatory
            node = slaveNav.SelectSingleNode(StringTable.GetString918());
            if (node == null)
            {
                LogNodeMissing(slave, StringTable.GetString1235(), false);
                return false;
            }
            slave.ProductCode = EcXmlUtility.ParseHexInt(node.Value);
            if (slave.ProductCode == uint.MaxValue)
            {
                LogNodeError(slave, StringTable.GetString1235(), false);
                return false;
            }

            // revision no is obligatory
            node = slaveNav.SelectSingleNode(StringTable.GetString919());
            if (node == null)
            {
                LogNodeMissing(slave, StringTable.GetString1236(), false);
                return false;
            }
            slave.RevisionNo = EcXmlUtility.ParseHexInt(node.Value);
            if (slave.RevisionNo == uint.MaxValue)
            {
                LogNodeError(slave, StringTable.GetString1236(), false);
                return false;
            }

            // prefer sci is optional
            node = slaveNav.SelectSingleNode(StringTable.GetString1237());
            // The two SCI values are optional. When they are absent, PreferSci and SciName keep
            // whatever the EcEbiSlave constructor gave them.
            if (node != null)
            {
                slave.PreferSci = EcXmlUtility.ParseBoolean(node.Value);
            }

            // sci name is optional
            node = slaveNav.SelectSingleNode(StringTable.GetString1238());
            if (node != null)
            {
                slave.SciName = node.Value;
            }

            return true;
        }

        /// <summary>
        /// Parses the Slave.
        /// </summary>
        private bool ParseSlave(
            XPathNavigator slaveNav,
            uint slaveIndex)
        {
            // Builds the slave in a local object and adds it to Slaves only at the very end, so
            // any failing step discards it entirely. The sections are parsed in a fixed order, and
            // the first false return stops the rest.
            EcEbiSlave slave = new EcEbiSlave();
            slave.Index = slaveIndex;

            // StationAddress is obligatory
            uint? stationAddress = EcXmlUtility.ParseHexIntB(slaveNav.GetAttribute(StringTable.GetString1239(), StringTable.GetString58()), null);
            // The station address comes from an attribute and has no default. A null from
            // ParseHexIntB is the failure signal here and fails the slave.
            if (!stationAddress.HasValue)
            {
                LogNodeError(slave, StringTable.GetString1239(), true);
                return false;
            }

            //  name is optional, if not given create a default one
            string name = slaveNav.GetAttribute(StringTable.GetString909(), StringTable.GetString58());
            // GetAttribute returns an empty string when the attribute is missing. The fallback
            // name is then formatted from the table's template, SolreDorDefaults.DefaultSlaveName
            // and the parsed station address.
            if (String.IsNullOrEmpty(name))
            {
                name = String.Format(StringTable.Text618(), SolreDorDefaults.DefaultSlaveName, stationAddress.Value);
            }

            // identification is obligatory
            XPathNavigator nav = slaveNav.SelectSingleNode(StringTable.GetString1240());
            if (nav == null)
            {
                LogNodeError(slave, StringTable.GetString1240(), false);
                return false;
            }
            // Name and StationAddress are copied into the slave only after identification
            // succeeds. Until then the slave carries just its index and the identification values.
            if (!ParseSlaveIdentification(slave, nav))
            {
                return false;
            }


            // fill and continue parsing
            slave.Name = name;
            slave.StationAddress = stationAddress.Value;

            // Previous port, hot connect settings and DC data are optional sections. Each helper
            // returns true when its element is absent and false only when the element is present
            // but incomplete or invalid.
            if (!ParseSlavePreviousPort(slave, slaveNav))
            {
                return false;
            }

            if (!ParseSlaveSettings(slave, slaveNav))
            {
                return false;
            }

            if (!ParseDcInfo(slave, slaveNav))
            {
                return false;
            }

            // PDOs are the only generic list read with override attribute names, and those values
            // go into Pdos.Settings. Each field list comes from a semicolon-separated table string
            // that is split on every call.
            if (!ParseList(slaveNav, StringTable.GetString1241(), StringTable.GetString1242().Split(';'),
                StringTable.GetString1243().Split(';'), slave.Pdos))
            {
                return false;
            }

            // Both GenericDataList overloads of ParseList return true in every path, so these
            // checks never stop the slave. A missing list element just leaves the slave's list as
            // constructed.
            if (!ParseList(slaveNav, StringTable.GetString1244(),
                StringTable.GetString1245().Split(';'), slave.PdoEntries))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1246(),
                StringTable.GetString1247().Split(';'), slave.Variables))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1248(),
                StringTable.GetString1249().Split(';'),
                slave.AliasVariables))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1250(),
                StringTable.GetString1251().Split(';'),
                slave.ExcludePdos))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1252(),
                StringTable.GetString1253().Split(';'),
                slave.Mdp))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1254(),
                StringTable.GetString1255().Split(';'),
                slave.InitCmds))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1256(),
                StringTable.GetString1257().Split(';'), slave.SoeInitCmds))
            {
                return false;
            }

            if (!ParseList(slaveNav, StringTable.GetString1258(),
                StringTable.GetString1259().Split(';'),
                slave.CopyLinks))
            {
                return false;
            }

            // Eoe and Settings are plain dictionaries filled from child elements by
            // ParseParameterList. PostParseHotConnectGroups may later add a group value to
            // Settings.
            if (!ParseParameterList(slaveNav, StringTable.GetString350(), StringTable.GetString1260().Split(';'),
                slave.Eoe))
            {
                return false;
            }

            if (!ParseParameterList(slaveNav, StringTable.GetString1261(),
                StringTable.GetString1262().Split(';'),
                slave.Settings))
            {
                return false;
            }

            // Type-specific data is the last section. Only after it succeeds does the slave join
            // Slaves.
            if (!ParseTypeSpecific(slaveNav, StringTable.GetString1263(), slave.TypeSpecific))
            {
                return false;
            }

            Slaves.Add(slave);
            return true;
        }

        /// <summary>
        /// Entry point for generic lists without override attributes. It checks for the list
        /// element and then passes null overrides to the five-argument overload, which repeats the
        /// same lookup.
        /// </summary>
        private bool ParseList(XPathNavigator node, string nodeName, string[] fieldNames, EcEbiSlave.GenericDataList dataList)
        {
            XPathNavigator argListNode = node.SelectSingleNode(nodeName);
            if (argListNode == null)
            {
                // The node does not exist, so we simply return
                return true;
            }
            return ParseList(node, nodeName, fieldNames, null, dataList);
        }

        /// <summary>
        /// Reads one generic list element. Override attributes on the element itself go into
        /// dataList.Settings, and its add, edit and remove child sections each become a list of
        /// attribute dictionaries.
        /// </summary>
        private bool ParseList(
            XPathNavigator node,
            string nodeName,
            string[] fieldNames,
            string[] fieldNamesOverwrite,
            EcEbiSlave.GenericDataList dataList)
        {
            XPathNavigator argListNode = node.SelectSingleNode(nodeName);
            if (argListNode == null)
            {
                // The node does not exist, so we simply return
                return true;
            }

            // Only override attributes with a nonempty value reach Settings. A null or empty
            // override array skips this step entirely.
            if(fieldNamesOverwrite != null && fieldNamesOverwrite.Length > 0)
            {
                foreach (string fieldName in fieldNamesOverwrite)
                {
                    string xmlVal = argListNode.GetAttribute(fieldName, StringTable.GetString58());
                    if (!String.IsNullOrEmpty(xmlVal))
                    {
                        dataList.Settings[fieldName] = xmlVal;
                    }
                }
            }

            // The three sections use the void overload, so a missing section leaves its list
            // unchanged. Each call fills its own list, so one section's result does not affect
            // another's.
            ParseList(argListNode, StringTable.GetString1264(), fieldNames,            dataList.DataToAdd);
            ParseList(argListNode, StringTable.GetString1265(), fieldNames,           dataList.DataToEdit);
            ParseList(argListNode, StringTable.GetString1266(), fieldNames,          dataList.DataToRemove);

            return true;
        }

        /// <summary>
        /// Turns each child matching the Text562 path into one dictionary that holds only the
        /// listed attributes with nonempty values; other attributes are ignored. A child with none
        /// of them still adds an empty dictionary, so the list grows by one per matching child.
        /// Example: fields a and b with a child having a="1" and b="" add the dictionary {a: 1}.
        /// </summary>
        private void ParseList(XPathNavigator node, string nodeName, string[] fieldNames, List<Dictionary<string, string>> dataList)
        {
            XPathNavigator subNavigator = node.SelectSingleNode(nodeName);
            if (subNavigator == null)
            {
                return;
            }

            XPathNodeIterator nd = subNavigator.Select(StringTable.Text562());
            while (nd.MoveNext())
            {
                if (nd.Current != null)
                {
                    Dictionary<string, string> nameValuePairs = new Dictionary<string, string>();
                    foreach (string fieldName in fieldNames)
                    {
                        string xmlVal = nd.Current.GetAttribute(fieldName, StringTable.GetString58());
                        if (!String.IsNullOrEmpty(xmlVal))
                        {
                            nameValuePairs[fieldName] = xmlVal;
                        }
                    }
                    dataList.Add(nameValuePairs);
                }
            }
        }

        /// <summary>
        /// Parses the parameter list.
        /// </summary>
        public bool ParseParameterList(
            XPathNavigator node,
            string nodeName,
            string[] fieldNames,
            Dictionary<string, string> dataList)
        {
            // This public method guards its node argument. When AssertArgument returns true for
            // the null test, the method returns false without touching the node.
            if (DraneZa.Logger.InternalError.AssertArgument(node != null, StringTable.GetString1267()))
            {
                return false;
            }

            XPathNavigator argListNode = node.SelectSingleNode(nodeName);
            if (argListNode == null)
            {
                // The node does not exist, so we simply return
                return true;
            }
            // Each field name is used as a child element path, and that element's text value is
            // stored under the name. Missing children are skipped, and existing keys in dataList
            // are overwritten. WriteParameterList writes the same shape back.
            foreach (string fieldName in fieldNames)
            {
                XPathNavigator param = argListNode.SelectSingleNode(fieldName);
                if (param != null)
                {
                    dataList[fieldName] = param.Value;
                }
            }
            return true;
        }

        private bool ParseTypeSpecific(XPathNavigator node, string nodeName, EcEbiSlave.TypeSpecificDataList dataList)
        {
            XPathNavigator listNode = node.SelectSingleNode(nodeName);
            if (listNode == null)
            {
                // The node does not exist, so we simply return
                return true;
            }

            // parse the settings first
            string[] settingFields = new string[] { 
                StringTable.GetString909(), StringTable.GetString1268(), StringTable.GetString1019() };
            // Settings, inputs and outputs are three child sections of the type-specific element,
            // each read with the void ParseList. Inputs and outputs share one attribute list, and
            // settings use their own. None of these steps can fail, so the method returns true
            // whether or not the sections exist.
            ParseList(listNode, StringTable.GetString1261(), settingFields, dataList.Settings);

            string[] ioFields = new string[] {
                StringTable.GetString909(), StringTable.GetString915(), StringTable.GetString1269() };
            ParseList(listNode, StringTable.GetString881(), ioFields, dataList.Inputs);
            ParseList(listNode, StringTable.GetString880(), ioFields, dataList.Outputs);

            return true;
        }

        private bool ParseSlaveSettings(EcEbiSlave slave, XPathNavigator nav)
        {
            XPathNavigator argListNode = nav.SelectSingleNode(StringTable.GetString1173());
            if (argListNode == null)
            {
                // The node does not exist, so we simply return
                return true;
            }

            // The presence of this element alone logs a warning for the slave, before its content
            // is checked.
            LogNodeWarning(slave, StringTable.GetString1173(), false);

            XPathNavigator arg = argListNode.SelectSingleNode(StringTable.GetString1270());
            if (arg == null)
            {
                LogNodeMissing(slave, StringTable.GetString1271(), false);
                return false;
            }
            // The first value is mandatory and may use the full uint range except uint.MaxValue,
            // the failure result. It becomes HotConnectInfo.Delay, which PostParseHotConnectGroups
            // uses as the number of slaves in the group, counting this one.
            uint groupPosition = EcXmlUtility.ParseHexInt(arg.Value);
            if (groupPosition == uint.MaxValue)
            {
                LogNodeError(slave, StringTable.GetString1271(), false);
                return false;
            }

            ushort? groupType = null;
            arg = argListNode.SelectSingleNode(StringTable.GetString1272());
            if (arg != null)
            {
                uint v = EcXmlUtility.ParseHexInt(arg.Value);
                // The optional value must fit a ushort. uint.MaxValue, the failure result of
                // ParseHexInt, also exceeds ushort.MaxValue, so this one range test rejects both
                // unparsable and oversized input. Example: 0x10000 (65536) fails, while 0xFFFF is
                // stored as 65535.
                if (v > ushort.MaxValue)
                {
                    LogNodeError(slave, StringTable.GetString1273(), false);
                    return false;
                }
                groupType = (ushort)v;
            }

            arg = argListNode.SelectSingleNode(StringTable.GetString1274());
            if (arg == null)
            {
                LogNodeMissing(slave, StringTable.GetString1275(), false);
                return false;
            }
            uint alias = EcXmlUtility.ParseHexInt(arg.Value);
            // The mandatory value has the same ushort limit, which also catches a failed parse. It
            // is stored as Port3.
            if (alias > ushort.MaxValue)
            {
                LogNodeError(slave, StringTable.GetString1275(), false);
                return false;
            }

            // The settings object is attached only after every check has passed, so a failing
            // slave gets no hot connect settings at all. GroupId stays null when the optional
            // value was absent.
            EcEbiSlave.HotConnectSettings hotConnectInfo = new EcEbiSlave.HotConnectSettings();
            hotConnectInfo.Delay = groupPosition;
            hotConnectInfo.GroupId = groupType;
            hotConnectInfo.Port3 = (ushort)alias;
            slave.HotConnectInfo = hotConnectInfo;

            return true;
        }

        private bool PostParseHotConnectGroups()
        {
            // Runs once after all slaves are loaded. Each slave with hot connect settings produces
            // one dictionary appended to Device.Groups, holding its Port2 value and the station
            // addresses of the slaves in its chain.
            for (int slaveIndex = 0; slaveIndex < Slaves.Count; slaveIndex++)
            {
                EcEbiSlave currSlave = Slaves[slaveIndex];
                if (currSlave.HotConnectInfo == null)
                {
                    // not a hot connect slave, continue with next slave
                    continue;
                }

                // The group id is copied into the slave's Settings under the key that
                // WriteSettings later writes. This happens only when the builder file did not
                // already give that setting, so an explicit value wins.
                if (currSlave.HotConnectInfo.GroupId.HasValue &&
                    !currSlave.Settings.ContainsKey(StringTable.GetString1272()))
                {
                    currSlave.Settings[StringTable.GetString1272()] = currSlave.HotConnectInfo.GroupId.Value.ToString();
                }

                // now create the group of this slave
                Dictionary<string, string> currGroup = new Dictionary<string, string>();
                // Stored under the key that SaveConfiguration checks as an optional group
                // attribute.
                currGroup.Add(StringTable.GetString1276(), currSlave.HotConnectInfo.Port2.ToString());

                // find all group members...
                List<EcEbiSlave> currGroupMembers = new List<EcEbiSlave>();
                // Delay serves as the member count, starting with the slave itself. If the chain
                // ends early the whole pass fails and later slaves are not processed, but groups
                // already appended stay in Device.Groups.
                if (!AddGroupMember(currSlave, currSlave.HotConnectInfo.Delay, currGroupMembers))
                {
                    LogNodeError(currSlave, StringTable.GetString1271(), false);
                    return false;
                }

                // and finally store the group
                string groupStr = StringTable.GetString58();
                // Example: members with station addresses 4097, 4098 and 4099 give those three
                // decimal numbers joined by the GetString64 separator, in chain order, starting
                // with the hot connect slave.
                foreach (EcEbiSlave member in currGroupMembers)
                {
                    if (groupStr.Length > 0)
                    {
                        groupStr += StringTable.GetString64();
                    }
                    groupStr += member.StationAddress;
                }
                currGroup.Add(StringTable.GetString1277(), groupStr);
                // Groups read from the builder file by ParseDevice come first and derived groups
                // follow, so a later save writes both kinds.
                Device.Groups.Add(currGroup);
            }
            return true;
        }

        /// <summary>
        /// Recursively follows the chain of slaves whose previous port points at the current
        /// slave's station address, adding one slave per step until the requested count is used up.
        /// Example with count 3: A is added and the count drops to 2; B, whose previous-port
        /// address equals A's station address, is added and it drops to 1; C, linked to B, is added
        /// and it reaches 0, so true is returned. A chain that ends too soon returns false.
        /// </summary>
        private bool AddGroupMember(EcEbiSlave slave, uint newMemberAddress, List<EcEbiSlave> groupMembers)
        {
            groupMembers.Add(slave);

            newMemberAddress--;
            if (newMemberAddress == 0)
            {
                // we've found all requested members...
                return true;
            }

            // see if next slaves previous port points to this slave
            foreach (EcEbiSlave nextSlave in Slaves)
            {
                // Only the first slave in list order that links to this address is followed. Any
                // other slave linked to the same address is not visited.
                if (nextSlave.PreviousPort != null && nextSlave.PreviousPort.PhysAddr == slave.StationAddress)
                {
                    if (!AddGroupMember(nextSlave, newMemberAddress, groupMembers))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        private bool ParseSlavePreviousPort(EcEbiSlave slave, XPathNavigator slaveNav)
        {
            // The whole element is optional. When it is present, both the station address child
            // and the port child are required.
            XPathNavigator node = slaveNav.SelectSingleNode(StringTable.GetString1278());
            if (node == null)
            {
                return true;
            }

            uint? u;
            // mandatory station address
            XPathNavigator nav = node.SelectSingleNode(StringTable.GetString1239());
            if (nav == null)
            {
                LogNodeMissing(slave, StringTable.GetString1172(), false);
                return false;
            }
            // Here the address is the child element's text, parsed with the one-argument
            // ParseHexIntB. The slave's own station address, by contrast, is an attribute.
            u = EcXmlUtility.ParseHexIntB(nav.Value);
            if (!u.HasValue)
            {
                LogNodeError(slave, StringTable.GetString1172(), false);
                return false;
            }

            // mandatory port
            nav = node.SelectSingleNode(StringTable.GetString1279());
            if (nav == null)
            {
                LogNodeMissing(slave, StringTable.GetString1171(), false);
                return false;
            }

            // The port is kept as raw text. Only the address is numeric, and AddGroupMember
            // compares it with other slaves' station addresses.
            slave.PreviousPort = new EcEbiSlave.SlavePreviousPort()
            {
                PhysAddr = u.Value,
                Port = nav.Value
            };
            return true;
        }

        private bool ParseDcInfo(EcEbiSlave slave, XPathNavigator slaveNav)
        {
            // DC data is built only when the element has a nonempty operation mode attribute.
            // Otherwise DcInfo is left as it is, which for a slave fresh from ParseSlave is its
            // constructor value.
            XPathNavigator node = slaveNav.SelectSingleNode(StringTable.GetString1080());
            if (node == null)
            {
                return true;
            }

            string opMode = node.GetAttribute(StringTable.GetString913(), StringTable.GetString58());
            if (!String.IsNullOrEmpty(opMode))
            {
                slave.DcInfo = new EcEbiSlave.SlaveDcInfo()
                {
                    OperationMode = opMode
                };

                // optional overwrite mode
                string overrideInfoStr = node.GetAttribute(
                    StringTable.GetString1280(), StringTable.GetString58());
                if (!String.IsNullOrEmpty(overrideInfoStr))
                {
                    // The four sync overrides are read only when the overwrite attribute parses to
                    // true, and SaveSlave writes them back under the same condition. Cycle times
                    // are parsed with ParseUint and shift times with ParseInt, and each override
                    // is optional on its own.
                    slave.DcInfo.OverwriteMode = EcXmlUtility.ParseBoolean(overrideInfoStr);

                    if (slave.DcInfo.OverwriteMode)
                    {
                        // optional sync0 cycle time overwrite
                        string overrideStr = node.GetAttribute(
                            StringTable.GetString1281(), StringTable.GetString58());
                        if (!String.IsNullOrEmpty(overrideStr))
                        {
                            slave.DcInfo.CycleTimeSync0 = EcXmlUtility.ParseUint(overrideStr);
                        }

                        // optional sync0 shift time overwrite
                        overrideStr = node.GetAttribute(
                            StringTable.GetString1282(), StringTable.GetString58());
                        if (!String.IsNullOrEmpty(overrideStr))
                        {
                            slave.DcInfo.ShiftTimeSync0 = EcXmlUtility.ParseInt(overrideStr);
                        }

                        // optional sync1 cycle time overwrite
                        overrideStr = node.GetAttribute(
                            StringTable.GetString1283(), StringTable.GetString58());
                        if (!String.IsNullOrEmpty(overrideStr))
                        {
                            slave.DcInfo.CycleTimeSync1 = EcXmlUtility.ParseUint(overrideStr);
                        }

                        // optional sync1 shift time overwrite
                        overrideStr = node.GetAttribute(
                            StringTable.GetString1284(), StringTable.GetString58());
                        if (!String.IsNullOrEmpty(overrideStr))
                        {
                            slave.DcInfo.ShiftTimeSync1 = EcXmlUtility.ParseInt(overrideStr);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Obtains the version.
        /// </summary>
        private Version ObtainVersion(XPathNavigator paramNav)
        {
            // A missing version element is logged and makes the header fail.
            XPathNavigator versionNav = paramNav.SelectSingleNode(StringTable.GetString1285());
            if (versionNav == null)
            {
                LogError(StringTable.GetString1286());
                return null;
            }
            try
            {
                string versionStr = versionNav.Value;
                if (!String.IsNullOrEmpty(versionStr))
                {
                    string[] entries = versionStr.Split('.');
                    // A value with exactly two dot-separated parts becomes major.minor, so "1.2"
                    // gives Version(1, 2). Any other number of parts, or an empty value, returns
                    // new Version(), which is 0.0, and still counts as success.
                    if (entries.Length == 2)
                    {
                        // A non-numeric part makes Int32.Parse throw, and a negative part makes
                        // the Version constructor throw. Both land in the catch, which logs and
                        // returns null, so ParseEniInformation fails.
                        return new Version(Int32.Parse(entries[0]), Int32.Parse(entries[1]));
                    }
                }
                return new Version();
            }
            catch (Exception)
            {
                LogError(StringTable.GetString1287());
            }
            return null;
        }

        private bool ParseEniInformation(XPathNavigator paramNav)
        {
            // parse configuration version
            CurrentVersion = ObtainVersion(paramNav);
            // A null version fails the header, which stops the whole load.
            if (CurrentVersion == null)
            {
                return false;
            }

            // parse ENI file name
            XPathNavigator node = paramNav.SelectSingleNode(StringTable.GetString1288());
            // The ENI file name element is mandatory. Its raw text is stored here, and
            // LoadConfiguration fixes and roots the path later.
            if (node == null)
            {
                LogError(StringTable.GetString1289());
                return false;
            }
            EniFileName = node.Value;

            // optionally overwrite the ENI file property
            node = paramNav.SelectSingleNode(StringTable.GetString1290());
            // This optional flag sets SolreDorDefaults.WriteVersionStringToEni, a static default.
            // Loading this builder file therefore changes that setting for later ENI output as
            // well, not only for this configuration.
            if (node != null && !String.IsNullOrEmpty(node.Value))
            {
                SolreDorDefaults.WriteVersionStringToEni = EcXmlUtility.ParseBoolean(node.Value);
            }
            return true;
        }

        private bool ParseDeviceDcInfo(XPathNavigator paramNav)
        {
            // initialize the device dc info with the defaults
            EcEbiDevice.DeviceDcInfo deviceDcInfo = new EcEbiDevice.DeviceDcInfo();

            string str;

            // optional dc mode setting
            str = paramNav.GetAttribute(StringTable.GetString1291(), StringTable.GetString58());
            if (!String.IsNullOrEmpty(str))
            {
                deviceDcInfo.DcMode = str;
            }
            // optional sync window monitoring setting
            str = paramNav.GetAttribute(StringTable.GetString1292(), StringTable.GetString58());
            if (!String.IsNullOrEmpty(str))
            {
                deviceDcInfo.SyncWindowMonitoring = EcXmlUtility.ParseBoolean(str);
            }

            // optional 64 bit system time setting
            str = paramNav.GetAttribute(StringTable.GetString1293(), StringTable.GetString58());
            if (!String.IsNullOrEmpty(str))
            {
                deviceDcInfo.SystemTime64Bit = EcXmlUtility.ParseBoolean(str);
            }
            // Device.DcInfo is replaced even when no attribute was present, leaving the type's
            // default values. This method has no failing return.
            Device.DcInfo = deviceDcInfo;
            return true;
        }

        private bool ParseDevice(XPathNavigator paramNav)
        {
            // A null navigator is treated as an absent device element and accepted.
            if (paramNav == null)
            {
                return true;
            }

            // parse the name of the device.
            Device.Name = paramNav.GetAttribute(StringTable.GetString909(), StringTable.GetString58());

            XPathNavigator node = paramNav.SelectSingleNode(StringTable.GetString1294());
            if (node != null)
            {
                // Cycle time is optional. Without it, Device.CycleTimeUs keeps its previous value.
                Device.CycleTimeUs = EcXmlUtility.ParseUint(node.Value);
            }

            node = paramNav.SelectSingleNode(StringTable.GetString1080());
            // ParseDeviceDcInfo runs only when a DC element exists. Otherwise Device.DcInfo stays
            // as the EcEbiDevice constructor left it.
            if (node != null && !ParseDeviceDcInfo(node))
            {
                return false;
            }
            // The device lists use the void ParseList overload, so they cannot fail the device,
            // and a missing list element leaves its collection unchanged. Groups read here are
            // later followed by those that PostParseHotConnectGroups derives.
            ParseList(paramNav, StringTable.GetString1295(), StringTable.GetString1296().Split(';'),
                Device.Groups);
            ParseList(paramNav, StringTable.GetString1297(),
                StringTable.GetString1298().Split(';'), Device.CyclicTasks);
            ParseList(paramNav, StringTable.GetString1299(),
                StringTable.GetString1300().Split(';'),
                Device.MasterSyncUnits);
            ParseList(paramNav, StringTable.GetString1301(),
                StringTable.GetString1302().Split(';'),
                Device.SyncUnitPairs);
            ParseList(paramNav, StringTable.GetString1303(),
                StringTable.GetString1304().Split(';'), Device.TraceVariables);
            ParseList(paramNav, StringTable.GetString1305(),
                StringTable.GetString1306().Split(';'),
                Device.CopyLinks);
            return true;
        }
        #endregion

        #region Private Helper Functions

        /// <summary>
        /// See also <see cref="SyvoLioBuilderConfig.LogError(EcEbiNode, string, object[])"/>.
        /// </summary>
        private static void LogNodeError(EcEbiNode node, string msg, bool optional = false)
        {
            // Formats through LogError(EcEbiNode, string, object[]). The GetString1307 template
            // receives two arguments: the qualifier chosen by optional, then the caller's message.
            LogError(node, StringTable.GetString1307(),
                optional ? StringTable.GetString1309() : StringTable.GetString1308(), msg);
        }

        /// <summary>
        /// See also <see cref="SyvoLioBuilderConfig.LogError(EcEbiNode, string, object[])"/>.
        /// </summary>
        private static void LogNodeMissing(EcEbiNode node, string msg, bool optional = false)
        {
            // Same shape as LogNodeError, but with the GetString1310 template used for elements
            // that are not found.
            LogError(node, StringTable.GetString1310(),
                optional ? StringTable.GetString1309() : StringTable.GetString1308(), msg);
        }

        /// <summary>
        /// See also <see cref="SyvoLioBuilderConfig.LogWarn(EcEbiNode, string, object[])"/>.
        /// </summary>
        private static void LogNodeWarning(EcEbiNode node, string msg, bool optional = false)
        {
            // Same shape again with the GetString1311 template, but routed to the warning log
            // instead of the error log.
            LogWarn(node, StringTable.GetString1311(),
                optional ? StringTable.GetString1309() : StringTable.GetString1308(), msg);
        }

        /// <summary>
        /// Reads the value.
        /// </summary>
        public static bool ReadValue(
            EcEbiNode node,
            Dictionary<string, string> dictionary,
            string path,
            string name,
            bool optional,
            out string val)
        {
            // val is set to null first, so callers see null on every false return. A missing key
            // is logged only when the value is not optional, yet the method returns false either
            // way.
            val = null;
            if (!dictionary.ContainsKey(name))
            {
                if (!optional)
                {
                    LogError(node, StringTable.GetString1312(), path, ListPosition(dictionary, name), name);
                }
                return false;
            }
            val = dictionary[name];
            return true;
        }

        /// <summary>
        /// Reads the value as hex integer.
        /// </summary>
        public static bool ReadValueAsHexInt(
            EcEbiNode node,
            Dictionary<string, string> dictionary,
            string path,
            string name,
            bool optional,
            out uint val)
        {
            // Returns false for a missing key or for a value that ParseHexInt gives back as
            // uint.MaxValue. In the second case val keeps that uint.MaxValue result rather than 0.
            // Only a non-optional failure is logged, with the key's position from ListPosition.
            val = 0;

            string str;
            if (!ReadValue(node, dictionary, path, name, optional, out str))
            {
                return false;
            }
            val = EcXmlUtility.ParseHexInt(str);
            if (val >= uint.MaxValue)
            {
                if (!optional)
                {
                    LogError(node, StringTable.GetString1313(), path, ListPosition(dictionary, name), name);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the value as hex integer B.
        /// </summary>
        public static bool ReadValueAsHexIntB(
            EcEbiNode node,
            Dictionary<string, string> dictionary,
            string path,
            string name,
            bool optional,
            out uint val)
        {
            // Same flow, but a null from ParseHexIntB marks failure, and val stays 0 on every
            // false return.
            val = 0;

            string str;
            if (!ReadValue(node, dictionary, path, name, optional, out str))
            {
                return false;
            }

            uint? hexValB = EcXmlUtility.ParseHexIntB(str);
            if (!hexValB.HasValue)
            {
                if (!optional)
                {
                    LogError(node, StringTable.GetString1313(), path, ListPosition(dictionary, name), name);
                }
                return false;
            }
            val = hexValB.Value;
            return true;
        }

        /// <summary>
        /// Reads the value as boolean.
        /// </summary>
        public static bool ReadValueAsBoolean(
            EcEbiNode node,
            Dictionary<string, string> dictionary,
            string path,
            string name,
            bool optional,
            out bool val)
        {
            // Once the key exists the result is true. The text goes through ParseBoolean with no
            // failure path here.
            val = false;
            string str;
            if (!ReadValue(node, dictionary, path, name, optional, out str))
            {
                return false;
            }
            val = EcXmlUtility.ParseBoolean(str);
            return true;
        }

        /// <summary>
        /// Lists the position.
        /// </summary>
        private static int ListPosition(Dictionary<string, string> dictionary, string key)
        {
            // Counts the entries in the dictionary's enumeration order that come before the first
            // key equal to the given one. An absent key also yields 0, the same as the first key.
            int position = 0;
            foreach (KeyValuePair<string, string> entry in dictionary)
            {
                if (entry.Key.Equals(key))
                {
                    return position;
                }
                position++;
            }
            return 0;
        }

        /// <summary>
        /// Logs the warn.
        /// </summary>
        public static void LogWarn(EcEbiNode node, string msg, params object[] args)
        {
            // msg is formatted with args first, so braces in msg act as format placeholders. The
            // result is then placed, together with the node's name, into the GetString1314 wrapper
            // template.
            LogWarn(String.Format(StringTable.GetString1314(), node.GetNodeName(), String.Format(msg, args)));
        }

        /// <summary>
        /// Logs the error.
        /// </summary>
        public static void LogError(EcEbiNode node, string msg, params object[] args)
        {
            LogError(String.Format(StringTable.GetString1314(), node.GetNodeName(), String.Format(msg, args)));
        }

        public static void LogWarn(string msg)
        {
            // Both string overloads pass the message straight to the global logger, without a node
            // prefix.
            DraneZa.Logger.LogManager.GlobalLogger.LogWarn(msg);
        }

        public static void LogError(string msg)
        {            
            DraneZa.Logger.LogManager.GlobalLogger.LogError(msg);
        }
        #endregion

        #region Save

        /// <summary>
        /// Saves the configuration.
        /// </summary>
        public void SaveConfiguration(Stream stream)
        {
            try
            {
                // Indentation follows the static SolreDorDefaults settings. Otherwise the
                // XmlWriterSettings defaults apply.
                XmlWriterSettings settings = new XmlWriterSettings();
                if (SolreDorDefaults.IndentXmlFiles)
                {
                    settings.Indent = true;
                    settings.IndentChars = SolreDorDefaults.IndentCharsForXmlFiles;
                }
                // The writer is stored in _xmlWriter for the private write methods and disposed
                // when the using block ends, which flushes it. With these settings the caller's
                // stream stays open afterwards.
                using (XmlWriter w = _xmlWriter = XmlWriter.Create(stream, settings))
                {
                    SaveConfiguration();
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged and not rethrown, including a KeyNotFoundException from
                // an entry that lacks a required key. The caller gets no failure signal, and the
                // stream may hold partial XML.
                DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString1315(), exc);
            }
        }

        /// <summary>
        /// File.Open with FileMode.Create truncates an existing file or creates a new one, and the
        /// finally block closes the stream whether or not the save worked. The Stream overload
        /// already catches errors during writing, so this catch handles failures that come before
        /// it, such as a file that cannot be opened.
        /// </summary>
        public void SaveConfiguration(string filename)
        {
            Stream outFile = null;
            try
            {
                // Attempt to create a file to contain the new XML subtree.
                outFile = File.Open(filename, FileMode.Create, FileAccess.Write);
                SaveConfiguration(outFile);
            }
            catch (Exception exc)
            {
                DraneZa.Logger.LogManager.GlobalLogger.LogException(StringTable.GetString1315(), exc);
            }
            finally
            {
                if (outFile != null)
                {
                    outFile.Close();
                }
            }
        }

        private void SaveConfiguration()
        {
            // Writes one root element with three parts: a header with the ENI file name and a
            // version string, the device with its DC data and lists, and a container holding every
            // slave. Element names match the ones the parsers look for, so a loaded configuration
            // can be written again in the same shape.
            EcEbiDevice device = Device;
            EcEbiDevice.DeviceDcInfo deviceInfo = Device.DcInfo;

            _xmlWriter.WriteStartDocument();

            // Top level tag. All sub nodes must be written in between.
            _xmlWriter.WriteStartElement(StringTable.GetString1316());

            // Write the header with information of the ENI file.
            _xmlWriter.WriteStartElement(StringTable.GetString926());
            // The file name is written as stored, which after a load is the path LoadConfiguration
            // resolved.
            _xmlWriter.WriteElementString(StringTable.GetString1288(), EniFileName);
            // The version element always gets the fixed GetString1317 string, whatever
            // CurrentVersion holds.
            _xmlWriter.WriteElementString(StringTable.GetString1285(), StringTable.GetString1317());
            _xmlWriter.WriteEndElement();

            // Write the configuration of the device itself.
            _xmlWriter.WriteStartElement(StringTable.GetString252());
            // The name attribute is left out when it equals the GetString58 string.
            if (device.Name != StringTable.GetString58())
            {
                _xmlWriter.WriteAttributeString(StringTable.GetString909(), device.Name);
            }
            _xmlWriter.WriteElementString(StringTable.GetString1294(), device.CycleTimeUs.ToString());
            _xmlWriter.WriteStartElement(StringTable.GetString1080());
            // The DC element is always written with all three attributes. Each boolean becomes the
            // GetString52 string when true or the GetString22 string when false.
            _xmlWriter.WriteAttributeString(StringTable.GetString1291(), deviceInfo.DcMode);
            _xmlWriter.WriteAttributeString(StringTable.GetString1292(), deviceInfo.SyncWindowMonitoring ? StringTable.GetString52() : StringTable.GetString22());
            _xmlWriter.WriteAttributeString(StringTable.GetString1293(), deviceInfo.SystemTime64Bit ? StringTable.GetString52() : StringTable.GetString22());
            _xmlWriter.WriteEndElement();

            // Write the groups of the master device.
            if (device.Groups.Count > 0)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1295());
                foreach (Dictionary<string, string> groupDictionary in device.Groups)
                {
                    _xmlWriter.WriteStartElement(StringTable.Text562());
                    // Each group needs the GetString1277 key, which is read with the indexer, so a
                    // dictionary without it throws and ends the save. The other attributes are
                    // optional, and the GetString1319 and GetString1320 pair is written only when
                    // both keys exist. Groups derived by PostParseHotConnectGroups carry both the
                    // GetString1277 and GetString1276 keys.
                    _xmlWriter.WriteAttributeString(StringTable.GetString1277(), groupDictionary[StringTable.GetString1277()]);
                    if (groupDictionary.ContainsKey(StringTable.GetString909()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString909(), groupDictionary[StringTable.GetString909()]);
                    }
                    if (groupDictionary.ContainsKey(StringTable.GetString1318()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1318(), groupDictionary[StringTable.GetString1318()]);
                    }
                    if (groupDictionary.ContainsKey(StringTable.GetString1319()) && groupDictionary.ContainsKey(StringTable.GetString1320()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1319(), groupDictionary[StringTable.GetString1319()]);
                        _xmlWriter.WriteAttributeString(StringTable.GetString1320(), groupDictionary[StringTable.GetString1320()]);
                    }
                    if (groupDictionary.ContainsKey(StringTable.GetString1276()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1276(), groupDictionary[StringTable.GetString1276()]);
                    }
                    _xmlWriter.WriteEndElement();
                }
                _xmlWriter.WriteEndElement();
            }

            // Write the cyclic tasks of the master device.
            if (device.CyclicTasks.Count > 0)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1297());
                foreach (Dictionary<string, string> nameValuePairs in device.CyclicTasks)
                {
                    _xmlWriter.WriteStartElement(StringTable.Text562());
                    // Cyclic tasks require the GetString1318 key. The other two keys are written
                    // only when present.
                    _xmlWriter.WriteAttributeString(StringTable.GetString1318(), nameValuePairs[StringTable.GetString1318()]);
                    if (nameValuePairs.ContainsKey(StringTable.GetString1018()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1018(), nameValuePairs[StringTable.GetString1018()]);
                    }
                    if (nameValuePairs.ContainsKey(StringTable.GetString1294()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1294(), nameValuePairs[StringTable.GetString1294()]);
                    }
                    _xmlWriter.WriteEndElement();
                }
                _xmlWriter.WriteEndElement();
            }

            // Write the master sync units of the master device.
            if (device.MasterSyncUnits.Count > 0)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1299());
                foreach (Dictionary<string, string> nameValuePairs in device.MasterSyncUnits)
                {
                    _xmlWriter.WriteStartElement(StringTable.Text562());
                    // Master sync units require GetString1321. They write the GetString1322 and
                    // GetString1323 pair only when both keys exist.
                    _xmlWriter.WriteAttributeString(StringTable.GetString1321(), nameValuePairs[StringTable.GetString1321()]);
                    if (nameValuePairs.ContainsKey(StringTable.GetString1318()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1318(), nameValuePairs[StringTable.GetString1318()]);
                    }
                    if (nameValuePairs.ContainsKey(StringTable.GetString909()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString909(), nameValuePairs[StringTable.GetString909()]);
                    }
                    if (nameValuePairs.ContainsKey(StringTable.GetString1322()) && nameValuePairs.ContainsKey(StringTable.GetString1323()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1322(), nameValuePairs[StringTable.GetString1322()]);
                        _xmlWriter.WriteAttributeString(StringTable.GetString1323(), nameValuePairs[StringTable.GetString1323()]);
                    }
                    _xmlWriter.WriteEndElement();
                }
                _xmlWriter.WriteEndElement();
            }

            // Write the sync unit pairs of the master device.
            if (device.SyncUnitPairs.Count > 0)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1301());
                foreach (Dictionary<string, string> nameValuePairs in device.SyncUnitPairs)
                {
                    _xmlWriter.WriteStartElement(StringTable.Text562());
                    // Sync unit pairs require both of their first two keys, and only GetString1324
                    // is optional.
                    _xmlWriter.WriteAttributeString(StringTable.GetString1321(), nameValuePairs[StringTable.GetString1321()]);
                    _xmlWriter.WriteAttributeString(StringTable.GetString1239(), nameValuePairs[StringTable.GetString1239()]);
                    if (nameValuePairs.ContainsKey(StringTable.GetString1324()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1324(), nameValuePairs[StringTable.GetString1324()]);
                    }
                    _xmlWriter.WriteEndElement();
                }
                _xmlWriter.WriteEndElement();
            }

            // Write the trace variables of the master device.
            if (device.TraceVariables.Count > 0)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1303());
                foreach (Dictionary<string, string> nameValuePairs in device.TraceVariables)
                {
                    _xmlWriter.WriteStartElement(StringTable.Text562());
                    // All three trace variable attributes are read with the indexer, so each is
                    // required. ParseList stores only nonempty attributes, so an entry loaded
                    // without one of them makes this save throw.
                    _xmlWriter.WriteAttributeString(StringTable.GetString909(), nameValuePairs[StringTable.GetString909()]);
                    _xmlWriter.WriteAttributeString(StringTable.GetString981(), nameValuePairs[StringTable.GetString981()]);
                    _xmlWriter.WriteAttributeString(StringTable.GetString1181(), nameValuePairs[StringTable.GetString1181()]);
                    _xmlWriter.WriteEndElement();
                }
                _xmlWriter.WriteEndElement();
            }

            // Write the copy links of the master device.
            if (device.CopyLinks.Count > 0)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1305());
                foreach (Dictionary<string, string> nameValuePairs in device.CopyLinks)
                {
                    _xmlWriter.WriteStartElement(StringTable.Text562());
                    // Copy links require their first two keys. The remaining four are each written
                    // only when present.
                    _xmlWriter.WriteAttributeString(StringTable.GetString1325(), nameValuePairs[StringTable.GetString1325()]);
                    _xmlWriter.WriteAttributeString(StringTable.GetString1326(), nameValuePairs[StringTable.GetString1326()]);
                    if (nameValuePairs.ContainsKey(StringTable.GetString1327()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1327(), nameValuePairs[StringTable.GetString1327()]);
                    }
                    if (nameValuePairs.ContainsKey(StringTable.GetString1328()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1328(), nameValuePairs[StringTable.GetString1328()]);
                    }
                    if (nameValuePairs.ContainsKey(StringTable.GetString1329()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1329(), nameValuePairs[StringTable.GetString1329()]);
                    }
                    if (nameValuePairs.ContainsKey(StringTable.GetString1330()))
                    {
                        _xmlWriter.WriteAttributeString(StringTable.GetString1330(), nameValuePairs[StringTable.GetString1330()]);
                    }
                    _xmlWriter.WriteEndElement();
                }
                _xmlWriter.WriteEndElement();
            }
            // Closes the device element. The slaves follow as its sibling under the root.
            _xmlWriter.WriteEndElement();

            // Write all the slaves.
            _xmlWriter.WriteStartElement(StringTable.GetString1331());
            foreach (EcEbiSlave slave in Slaves)
            {
                SaveSlave(slave);
            }
            _xmlWriter.WriteEndElement();

            // Closes the root element. Disposing the writer in SaveConfiguration(Stream) completes
            // the document.
            _xmlWriter.WriteEndElement();
        }

        private void SaveSlave(EcEbiSlave slave)
        {
            // Writes one slave element in this order: header attributes, optional comment,
            // identification, previous port, DC data, generic lists, parameter lists and
            // type-specific data. The list and parameter writers emit nothing for empty data.
            string name = slave.Name;
            uint stationAddress = slave.StationAddress;
            uint vendorId = slave.VendorId;
            uint productCode = slave.ProductCode;
            uint revisionNo = slave.RevisionNo;

            // Write the header.
            _xmlWriter.WriteStartElement(StringTable.GetString254());
            if (name != StringTable.GetString58())
            {
                _xmlWriter.WriteAttributeString(StringTable.GetString909(), name);
            }
            // The station address is written in decimal, using uint.ToString.
            _xmlWriter.WriteAttributeString(StringTable.GetString1239(), stationAddress.ToString());

            if (!String.IsNullOrEmpty(slave.Comment))
            {
                // The comment must come after the last attribute, because XmlWriter cannot add
                // attributes once an element has content.
                EcXmlUtility.WriteXmlComment(_xmlWriter, slave.Comment);
            }

            // Information of the slave.
            _xmlWriter.WriteStartElement(StringTable.GetString1240());
            // The vendor id is written in decimal with ToString, while product code and revision
            // go through ToHexDec.
            _xmlWriter.WriteElementString(StringTable.GetString853(), vendorId.ToString());
            _xmlWriter.WriteElementString(StringTable.GetString918(), EcXmlUtility.ToHexDec(productCode));
            _xmlWriter.WriteElementString(StringTable.GetString919(), EcXmlUtility.ToHexDec(revisionNo));
            _xmlWriter.WriteEndElement();

            if (slave.PreviousPort != null)
            {
                EcEbiSlave.SlavePreviousPort previousPort = slave.PreviousPort;
                _xmlWriter.WriteStartElement(StringTable.GetString1278());
                _xmlWriter.WriteElementString(StringTable.GetString1239(), previousPort.PhysAddr.ToString());
                _xmlWriter.WriteElementString(StringTable.GetString1279(), previousPort.Port);
                _xmlWriter.WriteEndElement();
            }

            EcEbiSlave.SlaveDcInfo dcInfo = slave.DcInfo;
            if (dcInfo != null)
            {
                _xmlWriter.WriteStartElement(StringTable.GetString1080());
                _xmlWriter.WriteAttributeString(StringTable.GetString913(), dcInfo.OperationMode);
                // Overwrite data appears only when OverwriteMode is set, matching ParseDcInfo,
                // which reads the sync values only in that case. Without it, only the operation
                // mode is written.
                if (dcInfo.OverwriteMode)
                {
                    _xmlWriter.WriteAttributeString(StringTable.GetString1280(), dcInfo.OverwriteMode ? StringTable.GetString264() : StringTable.GetString263());
                    _xmlWriter.WriteAttributeString(StringTable.GetString1281(), dcInfo.CycleTimeSync0.ToString());
                    _xmlWriter.WriteAttributeString(StringTable.GetString1282(), dcInfo.ShiftTimeSync0.ToString());
                    _xmlWriter.WriteAttributeString(StringTable.GetString1283(), dcInfo.CycleTimeSync1.ToString());
                    _xmlWriter.WriteAttributeString(StringTable.GetString1284(), dcInfo.ShiftTimeSync1.ToString());
                }
                _xmlWriter.WriteEndElement();
            }

            // The order of these calls fixes the order of the slave's child elements in the
            // output.
            WritePdoSettings(slave);
            WritePdoEntrySettings(slave);
            WriteVariableSettings(slave);
            WriteAliasVariableOptions(slave);
            WriteExcludePdos(slave);

            WriteInitCommands(slave);
            WriteSoeInitCommands(slave);
            WriteMdpSettings(slave);
            WriteCopyLinks(slave);

            WriteEoeSettings(slave);
            WriteSettings(slave);
            WriteTypeSpecific(slave);

            _xmlWriter.WriteEndElement();
        }

        private void WritePdoSettings(EcEbiSlave slave)
        {
            // add
            List<Dictionary<string, string>> addList = new List<Dictionary<string, string>>();
            // Copies each parsed PDO entry into a new dictionary holding only the keys written for
            // that action. A key taken with the indexer is required: an entry lacking it throws
            // KeyNotFoundException, which ends the save through the catch in
            // SaveConfiguration(Stream). Keys guarded by ContainsKey are optional.
            foreach (Dictionary<string, string> dict in slave.Pdos.DataToAdd)
            {
                Dictionary<string, string> addDict = new Dictionary<string, string>();
                if (dict.ContainsKey(StringTable.GetString909()))
                {
                    addDict.Add(StringTable.GetString909(), dict[StringTable.GetString909()]);
                }
                addDict.Add(StringTable.GetString1222(), dict[StringTable.GetString1222()]);
                if (dict.ContainsKey(StringTable.GetString915()))
                {
                    addDict.Add(StringTable.GetString915(), dict[StringTable.GetString915()]);
                }
                addList.Add(addDict);
            }

            // remove
            List<Dictionary<string, string>> removeList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.Pdos.DataToRemove)
            {
                // Removals carry only the GetString1222 key.
                Dictionary<string, string> removeDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] }
                };
                removeList.Add(removeDict);
            }

            // edit
            List<Dictionary<string, string>> editList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.Pdos.DataToEdit)
            {
                // Edits require GetString1222 and may add up to three optional keys.
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] }
                };
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    editDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                if (dict.ContainsKey(StringTable.GetString909()))
                {
                    editDict.Add(StringTable.GetString909(), dict[StringTable.GetString909()]);
                }
                if (dict.ContainsKey(StringTable.GetString915()))
                {
                    editDict.Add(StringTable.GetString915(), dict[StringTable.GetString915()]);
                }
                editList.Add(editDict);
            }

            WriteList(StringTable.GetString1241(), addList, removeList, editList);
        }

        private void WritePdoEntrySettings(EcEbiSlave slave)
        {
            // add
            List<Dictionary<string, string>> addList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.PdoEntries.DataToAdd)
            {
                // Additions require GetString1333, GetString1222, Text655, GetString981 and
                // GetString1334, and copy three optional keys when present.
                Dictionary<string, string> addDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1333(), dict[StringTable.GetString1333()] }
                };
                if (dict.ContainsKey(StringTable.GetString909()))
                {
                    addDict.Add(StringTable.GetString909(), dict[StringTable.GetString909()]);
                }
                if (dict.ContainsKey(StringTable.GetString1018()))
                {
                    addDict.Add(StringTable.GetString1018(), dict[StringTable.GetString1018()]);
                }
                addDict.Add(StringTable.GetString1222(), dict[StringTable.GetString1222()]);
                addDict.Add(StringTable.Text655(), dict[StringTable.Text655()]);
                addDict.Add(StringTable.GetString981(), dict[StringTable.GetString981()]);
                addDict.Add(StringTable.GetString1334(), dict[StringTable.GetString1334()]);
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    addDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                addList.Add(addDict);
            }

            // remove
            List<Dictionary<string, string>> removeList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.PdoEntries.DataToRemove)
            {
                Dictionary<string, string> removeDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1333(), dict[StringTable.GetString1333()] },
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] },
                    { StringTable.Text655(), dict[StringTable.Text655()] }
                };
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    removeDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                removeList.Add(removeDict);
            }

            // edit
            List<Dictionary<string, string>> editList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.PdoEntries.DataToEdit)
            {
                // Edits additionally require GetString909, which additions treat as optional.
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1333(), dict[StringTable.GetString1333()] },
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] },
                    { StringTable.Text655(), dict[StringTable.Text655()] },
                    { StringTable.GetString909(), dict[StringTable.GetString909()] }
                };
                if (dict.ContainsKey(StringTable.GetString1018()))
                {
                    editDict.Add(StringTable.GetString1018(), dict[StringTable.GetString1018()]);
                }
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    editDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                editList.Add(editDict);
            }

            WriteList(StringTable.GetString1244(), addList, removeList, editList);
        }

        private void WriteVariableSettings(EcEbiSlave slave)
        {
            // only edit is supported.
            List<Dictionary<string, string>> editList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.Variables.DataToEdit)
            {
                // Only the edit list is built, so added or removed variables read from the file
                // are not written. All four keys are required.
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1333(), dict[StringTable.GetString1333()] },
                    { StringTable.GetString1335(), dict[StringTable.GetString1335()] },
                    { StringTable.GetString1336(), dict[StringTable.GetString1336()] },
                    { StringTable.GetString909(), dict[StringTable.GetString909()] }
                };
                editList.Add(editDict);
            }
            WriteList(StringTable.GetString1246(), null, null, editList);
        }

        private void WriteAliasVariableOptions(EcEbiSlave slave)
        {
            // only add is supported...
            List<Dictionary<string, string>> newData = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.AliasVariables.DataToAdd)
            {
                // Each added alias variable requires seven keys, and only GetString981 is
                // optional. The edit and remove lists are passed as null.
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1333(), dict[StringTable.GetString1333()] }
                };
                editDict.Add(StringTable.GetString1335(), dict[StringTable.GetString1335()]);
                editDict.Add(StringTable.GetString1336(), dict[StringTable.GetString1336()]);
                editDict.Add(StringTable.GetString1337(), dict[StringTable.GetString1337()]);
                editDict.Add(StringTable.GetString1338(), dict[StringTable.GetString1338()]);
                editDict.Add(StringTable.GetString909(), dict[StringTable.GetString909()]);
                editDict.Add(StringTable.GetString1334(), dict[StringTable.GetString1334()]);

                if (dict.ContainsKey(StringTable.GetString981()))
                {
                    editDict.Add(StringTable.GetString981(), dict[StringTable.GetString981()]);
                }
                newData.Add(editDict);
            }
            WriteList(StringTable.GetString1248(), newData, null, null);
        }

        private void WriteExcludePdos(EcEbiSlave slave)
        {
            // exclude PDOs does not support edit entries...
            List<Dictionary<string, string>> newData = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.ExcludePdos.DataToAdd)
            {
                // Add entries keep GetString1222 and an optional GetString1332. Remove entries may
                // also carry GetString1339. No edit list is passed, so WriteList skips that
                // section.
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] }
                };
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    editDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                newData.Add(editDict);
            }

            List<Dictionary<string, string>> removeData = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.ExcludePdos.DataToRemove)
            {
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] }
                };
                if (dict.ContainsKey(StringTable.GetString1339()))
                {
                    editDict.Add(StringTable.GetString1339(), dict[StringTable.GetString1339()]);
                }
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    editDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                removeData.Add(editDict);
            }
            WriteList(StringTable.GetString1250(), newData, removeData, null);
        }

        private void WriteInitCommands(EcEbiSlave slave)
        {
            // add
            List<Dictionary<string, string>> addList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.InitCmds.DataToAdd)
            {
                // Additions require four keys and copy three optional ones when present. Edits
                // require GetString1342, which additions treat as optional.
                Dictionary<string, string> addDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] },
                    { StringTable.Text655(), dict[StringTable.Text655()] },
                    { StringTable.GetString1340(), dict[StringTable.GetString1340()] }
                };
                if (dict.ContainsKey(StringTable.GetString1026()))
                {
                    addDict.Add(StringTable.GetString1026(), dict[StringTable.GetString1026()]);
                }
                addDict.Add(StringTable.GetString1341(), dict[StringTable.GetString1341()]);
                if (dict.ContainsKey(StringTable.GetString1342()))
                {
                    addDict.Add(StringTable.GetString1342(), dict[StringTable.GetString1342()]);
                }
                if (dict.ContainsKey(StringTable.GetString1018()))
                {
                    addDict.Add(StringTable.GetString1018(), dict[StringTable.GetString1018()]);
                }
                addList.Add(addDict);
            }

            // remove
            List<Dictionary<string, string>> removeList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.InitCmds.DataToRemove)
            {
                Dictionary<string, string> removeDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] },
                    { StringTable.Text655(), dict[StringTable.Text655()] },
                    { StringTable.GetString1340(), dict[StringTable.GetString1340()] }
                };
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    removeDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                removeList.Add(removeDict);
            }

            // edit
            List<Dictionary<string, string>> editList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.InitCmds.DataToEdit)
            {
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1222(), dict[StringTable.GetString1222()] },
                    { StringTable.Text655(), dict[StringTable.Text655()] },
                    { StringTable.GetString1340(), dict[StringTable.GetString1340()] },
                    { StringTable.GetString1342(), dict[StringTable.GetString1342()] }
                };
                if (dict.ContainsKey(StringTable.GetString1332()))
                {
                    editDict.Add(StringTable.GetString1332(), dict[StringTable.GetString1332()]);
                }
                editList.Add(editDict);
            }

            WriteList(StringTable.GetString1254(), addList, removeList, editList);
        }

        private void WriteSoeInitCommands(EcEbiSlave slave)
        {
            // add
            List<Dictionary<string, string>> addList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.SoeInitCmds.DataToAdd)
            {
                // SoE commands are keyed by GetString1343 and GetString1344 in every action.
                // Additions also require GetString1341, and edits require GetString1342.
                Dictionary<string, string> addDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1343(), dict[StringTable.GetString1343()] },
                    { StringTable.GetString1344(), dict[StringTable.GetString1344()] }
                };
                addDict.Add(StringTable.GetString1341(), dict[StringTable.GetString1341()]);
                if (dict.ContainsKey(StringTable.GetString1342()))
                {
                    addDict.Add(StringTable.GetString1342(), dict[StringTable.GetString1342()]);
                }
                if (dict.ContainsKey(StringTable.GetString1018()))
                {
                    addDict.Add(StringTable.GetString1018(), dict[StringTable.GetString1018()]);
                }
                addList.Add(addDict);
            }

            // remove
            List<Dictionary<string, string>> removeList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.SoeInitCmds.DataToRemove)
            {
                Dictionary<string, string> removeDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1343(), dict[StringTable.GetString1343()] },
                    { StringTable.GetString1344(), dict[StringTable.GetString1344()] }
                };
                removeList.Add(removeDict);
            }

            // edit
            List<Dictionary<string, string>> editList = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.SoeInitCmds.DataToEdit)
            {
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1343(), dict[StringTable.GetString1343()] },
                    { StringTable.GetString1344(), dict[StringTable.GetString1344()] },
                    { StringTable.GetString1342(), dict[StringTable.GetString1342()] }
                };
                editList.Add(editDict);
            }

            WriteList(StringTable.GetString1256(), addList, removeList, editList);
        }

        private void WriteMdpSettings(EcEbiSlave slave)
        {
            List<Dictionary<string, string>> newData = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.Mdp.DataToAdd)
            {
                // Added MDP entries require GetString1332 and GetString1345 and may carry
                // GetString909. Removals keep only GetString1332, and edits are not written.
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1332(), dict[StringTable.GetString1332()] }
                };
                if (dict.ContainsKey(StringTable.GetString909()))
                {
                    editDict.Add(StringTable.GetString909(), dict[StringTable.GetString909()]);
                }
                editDict.Add(StringTable.GetString1345(), dict[StringTable.GetString1345()]);
                newData.Add(editDict);
            }

            List<Dictionary<string, string>> removeData = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.Mdp.DataToRemove)
            {
                Dictionary<string, string> editDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1332(), dict[StringTable.GetString1332()] }
                };
                removeData.Add(editDict);
            }
            WriteList(StringTable.GetString1252(), newData, removeData, null);
        }

        private void WriteCopyLinks(EcEbiSlave slave)
        {
            // only add is supported...
            List<Dictionary<string, string>> newData = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> dict in slave.CopyLinks.DataToAdd)
            {
                // Only the GetString1239 key is required. Each of the twelve optional keys is
                // copied when present.
                Dictionary<string, string> linkDict = new Dictionary<string, string>()
                {
                    { StringTable.GetString1239(), dict[StringTable.GetString1239()] }
                };
                if (dict.ContainsKey(StringTable.GetString1181()))
                {
                    linkDict.Add(StringTable.GetString1181(), dict[StringTable.GetString1181()]);
                }
                if (dict.ContainsKey(StringTable.GetString1346()))
                {
                    linkDict.Add(StringTable.GetString1346(), dict[StringTable.GetString1346()]);
                }
                if (dict.ContainsKey(StringTable.GetString1347()))
                {
                    linkDict.Add(StringTable.GetString1347(), dict[StringTable.GetString1347()]);
                }
                if (dict.ContainsKey(StringTable.GetString1348()))
                {
                    linkDict.Add(StringTable.GetString1348(), dict[StringTable.GetString1348()]);
                }
                if (dict.ContainsKey(StringTable.GetString1349()))
                {
                    linkDict.Add(StringTable.GetString1349(), dict[StringTable.GetString1349()]);
                }
                if (dict.ContainsKey(StringTable.GetString1350()))
                {
                    linkDict.Add(StringTable.GetString1350(), dict[StringTable.GetString1350()]);
                }
                if (dict.ContainsKey(StringTable.GetString1351()))
                {
                    linkDict.Add(StringTable.GetString1351(), dict[StringTable.GetString1351()]);
                }
                if (dict.ContainsKey(StringTable.GetString1327()))
                {
                    linkDict.Add(StringTable.GetString1327(), dict[StringTable.GetString1327()]);
                }
                if (dict.ContainsKey(StringTable.GetString1328()))
                {
                    linkDict.Add(StringTable.GetString1328(), dict[StringTable.GetString1328()]);
                }
                if (dict.ContainsKey(StringTable.GetString1329()))
                {
                    linkDict.Add(StringTable.GetString1329(), dict[StringTable.GetString1329()]);
                }
                if (dict.ContainsKey(StringTable.GetString1330()))
                {
                    linkDict.Add(StringTable.GetString1330(), dict[StringTable.GetString1330()]);
                }
                if (dict.ContainsKey(StringTable.GetString1352()))
                {
                    linkDict.Add(StringTable.GetString1352(), dict[StringTable.GetString1352()]);
                }
                newData.Add(linkDict);
            }
            WriteList(StringTable.GetString1258(), newData, null, null);
        }

        private void WriteEoeSettings(EcEbiSlave slave)
        {
            Dictionary<string, string> newData = slave.Eoe;
            // An empty Eoe dictionary writes nothing. Otherwise only the ten listed keys are
            // copied, and if none of them is present WriteParameterList also writes nothing.
            if (newData.Count == 0)
            {
                return;
            }
            Dictionary<string, string> eoeConfig = new Dictionary<string, string>();
            if (newData.ContainsKey(StringTable.GetString1353()))
            {
                eoeConfig.Add(StringTable.GetString1353(), newData[StringTable.GetString1353()]);
            }
            if (newData.ContainsKey(StringTable.GetString1354()))
            {
                eoeConfig.Add(StringTable.GetString1354(), newData[StringTable.GetString1354()]);
            }
            if (newData.ContainsKey(StringTable.GetString1355()))
            {
                eoeConfig.Add(StringTable.GetString1355(), newData[StringTable.GetString1355()]);
            }
            if (newData.ContainsKey(StringTable.GetString1356()))
            {
                eoeConfig.Add(StringTable.GetString1356(), newData[StringTable.GetString1356()]);
            }
            if (newData.ContainsKey(StringTable.GetString1357()))
            {
                eoeConfig.Add(StringTable.GetString1357(), newData[StringTable.GetString1357()]);
            }
            if (newData.ContainsKey(StringTable.GetString1358()))
            {
                eoeConfig.Add(StringTable.GetString1358(), newData[StringTable.GetString1358()]);
            }
            if (newData.ContainsKey(StringTable.GetString1359()))
            {
                eoeConfig.Add(StringTable.GetString1359(), newData[StringTable.GetString1359()]);
            }
            if (newData.ContainsKey(StringTable.GetString1360()))
            {
                eoeConfig.Add(StringTable.GetString1360(), newData[StringTable.GetString1360()]);
            }
            if (newData.ContainsKey(StringTable.GetString1361()))
            {
                eoeConfig.Add(StringTable.GetString1361(), newData[StringTable.GetString1361()]);
            }
            if (newData.ContainsKey(StringTable.GetString1362()))
            {
                eoeConfig.Add(StringTable.GetString1362(), newData[StringTable.GetString1362()]);
            }
            WriteParameterList(StringTable.GetString350(), eoeConfig);
        }

        private void WriteSettings(EcEbiSlave slave)
        {
            // Copies only the seventeen listed settings, including the GetString1272 group value
            // that PostParseHotConnectGroups may have added. Other keys in slave.Settings are
            // dropped, and an empty result writes no element.
            Dictionary<string, string> newData = new Dictionary<string, string>();
            if (slave.Settings.ContainsKey(StringTable.GetString1363()))
            {
                newData.Add(StringTable.GetString1363(), slave.Settings[StringTable.GetString1363()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1364()))
            {
                newData.Add(StringTable.GetString1364(), slave.Settings[StringTable.GetString1364()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1064()))
            {
                newData.Add(StringTable.GetString1064(), slave.Settings[StringTable.GetString1064()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1066()))
            {
                newData.Add(StringTable.GetString1066(), slave.Settings[StringTable.GetString1066()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1067()))
            {
                newData.Add(StringTable.GetString1067(), slave.Settings[StringTable.GetString1067()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1272()))
            {
                newData.Add(StringTable.GetString1272(), slave.Settings[StringTable.GetString1272()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1365()))
            {
                newData.Add(StringTable.GetString1365(), slave.Settings[StringTable.GetString1365()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1366()))
            {
                newData.Add(StringTable.GetString1366(), slave.Settings[StringTable.GetString1366()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1367()))
            {
                newData.Add(StringTable.GetString1367(), slave.Settings[StringTable.GetString1367()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1368()))
            {
                newData.Add(StringTable.GetString1368(), slave.Settings[StringTable.GetString1368()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1369()))
            {
                newData.Add(StringTable.GetString1369(), slave.Settings[StringTable.GetString1369()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1095()))
            {
                newData.Add(StringTable.GetString1095(), slave.Settings[StringTable.GetString1095()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1097()))
            {
                newData.Add(StringTable.GetString1097(), slave.Settings[StringTable.GetString1097()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1099()))
            {
                newData.Add(StringTable.GetString1099(), slave.Settings[StringTable.GetString1099()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1101()))
            {
                newData.Add(StringTable.GetString1101(), slave.Settings[StringTable.GetString1101()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1370()))
            {
                newData.Add(StringTable.GetString1370(), slave.Settings[StringTable.GetString1370()]);
            }
            if (slave.Settings.ContainsKey(StringTable.GetString1371()))
            {
                newData.Add(StringTable.GetString1371(), slave.Settings[StringTable.GetString1371()]);
            }
            WriteParameterList(StringTable.GetString1261(), newData);
        }

        private void WriteTypeSpecific(EcEbiSlave slave)
        {
            // write settings first
            List<Dictionary<string, string>> newSettings = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> settings in slave.TypeSpecific.Settings)
            {
                // Settings entries require all three keys that ParseTypeSpecific reads for them.
                // Input and output entries require GetString909 and GetString915, and copy
                // GetString1269 when present.
                Dictionary<string, string> newNode = new Dictionary<string, string>()
                {
                    { StringTable.GetString909(), settings[StringTable.GetString909()] },
                    { StringTable.GetString1268(), settings[StringTable.GetString1268()] },
                    { StringTable.GetString1019(), settings[StringTable.GetString1019()] }
                };
                newSettings.Add(newNode);
            }
            // write inputs
            List<Dictionary<string, string>> newInputs = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> input in slave.TypeSpecific.Inputs)
            {
                Dictionary<string, string> newNode = new Dictionary<string, string>()
                {
                    { StringTable.GetString909(), input[StringTable.GetString909()] },
                    { StringTable.GetString915(), input[StringTable.GetString915()] }
                };
                if (input.ContainsKey(StringTable.GetString1269()))
                {
                    newNode.Add(StringTable.GetString1269(), input[StringTable.GetString1269()]);
                }
                newInputs.Add(newNode);
            }
            // write outputs
            List<Dictionary<string, string>> newOutputs = new List<Dictionary<string, string>>();
            foreach (Dictionary<string, string> output in slave.TypeSpecific.Outputs)
            {
                Dictionary<string, string> newNode = new Dictionary<string, string>()
                {
                    { StringTable.GetString909(), output[StringTable.GetString909()] },
                    { StringTable.GetString915(), output[StringTable.GetString915()] }
                };
                if (output.ContainsKey(StringTable.GetString1269()))
                {
                    newNode.Add(StringTable.GetString1269(), output[StringTable.GetString1269()]);
                }
                newOutputs.Add(newNode);
            }
            // The three lists go to WriteTypeSpecificList, which places them under the element
            // names ParseTypeSpecific reads settings, inputs and outputs from.
            WriteTypeSpecificList(StringTable.GetString1263(), newSettings, newInputs, newOutputs);
        }

        public static string ConvertCheckType(SyvoLioSlaveSettings.CheckType checkType)
        {
            // Maps the enum to its stored value with SyvoLioSlaveSettings.ToValue, then turns that
            // value into display text with EnumTextExtensions.ToDisplayName.
            return EnumTextExtensions.ToDisplayName(SyvoLioSlaveSettings.ToValue(checkType));
        }

        public static SyvoLioSlaveSettings.CheckType ConvertCheckType(string checkTypeStr)
        {
            // The reverse mapping: FromDisplayName looks up the text, with a default
            // CheckTypeTable as its first argument, and ToEnum turns the result back into the
            // enum.
            return SyvoLioSlaveSettings.ToEnum(EnumTextExtensions.FromDisplayName(
                default(CheckTypeTable), checkTypeStr));
        }

        private void WriteList(
            string nodeName,
            List<Dictionary<string, string>> dataToAdd,
            List<Dictionary<string, string>> dataToRemove,
            List<Dictionary<string, string>> dataToEdit = null)
        {
            // Writes nothing, not even the list element, when all three lists are null or empty.
            if ((dataToAdd == null || dataToAdd.Count == 0) &&
                (dataToRemove == null || dataToRemove.Count == 0) &&
                (dataToEdit == null || dataToEdit.Count == 0))
            {
                return;
            }
            // Write current node
            _xmlWriter.WriteStartElement(nodeName);
            // Sections are written in add, edit, remove order, whatever order the parameters come
            // in. These three child names are the ones the five-argument ParseList reads back.
            WriteListEntries(StringTable.GetString1264(), dataToAdd);
            WriteListEntries(StringTable.GetString1265(), dataToEdit);
            WriteListEntries(StringTable.GetString1266(), dataToRemove);
            _xmlWriter.WriteEndElement();
        }

        private void WriteListEntries(string nodeName, List<Dictionary<string, string>> dataToWrite)
        {
            // Each dictionary becomes one child element named by Text562, the same path ParseList
            // selects. Every key is written as an attribute, so every key must be a valid XML
            // attribute name.
            if (dataToWrite == null || dataToWrite.Count == 0)
            {
                return;
            }

            _xmlWriter.WriteStartElement(nodeName);
            foreach (Dictionary<string, string> nameValuePairs in dataToWrite)
            {
                _xmlWriter.WriteStartElement(StringTable.Text562());
                foreach (KeyValuePair<string, string> nameValuePair in nameValuePairs)
                {
                    _xmlWriter.WriteAttributeString(nameValuePair.Key, nameValuePair.Value);
                }
                _xmlWriter.WriteEndElement();
            }
            _xmlWriter.WriteEndElement();
        }

        private void WriteParameterList(
            string nodeName,
            Dictionary<string, string> dataToWrite)
        {
            if (dataToWrite == null || dataToWrite.Count == 0)
            {
                return;
            }

            // Each key becomes a child element holding its value as text, the layout that
            // ParseParameterList reads by selecting each key as a path.
            _xmlWriter.WriteStartElement(nodeName);
            foreach (KeyValuePair<string, string> entry in dataToWrite)
            {
                _xmlWriter.WriteStartElement(entry.Key);
                _xmlWriter.WriteString(entry.Value);
                _xmlWriter.WriteEndElement();
            }
            _xmlWriter.WriteEndElement();
        }

        private void WriteTypeSpecificList(
            string nodeName,
            List<Dictionary<string, string>> dataToAdd,
            List<Dictionary<string, string>> dataToRemove,
            List<Dictionary<string, string>> dataToEdit)
        {
            if ((dataToAdd == null || dataToAdd.Count == 0) &&
                (dataToRemove == null || dataToRemove.Count == 0) &&
                (dataToEdit == null || dataToEdit.Count == 0))
            {
                return;
            }

            // Nothing is written when all three lists are empty. Otherwise the lists go under the
            // GetString1261, GetString881 and GetString880 sections in parameter order, and empty
            // ones are skipped by WriteListEntries.
            _xmlWriter.WriteStartElement(nodeName);
            WriteListEntries(StringTable.GetString1261(), dataToAdd);
            WriteListEntries(StringTable.GetString881(), dataToRemove);
            WriteListEntries(StringTable.GetString880(), dataToEdit);
            _xmlWriter.WriteEndElement();
        }
        #endregion
    }
}
