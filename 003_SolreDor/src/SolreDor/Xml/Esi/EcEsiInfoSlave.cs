using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;
using System.IO;

using App.Strings;
using DraneZa;
using EniExport;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Contains the information of an EtherCAT slave from an EtherCAT Device Description (ESI) file.
    /// </summary>
    public class EcEsiInfoSlave
    {
        /// <summary>
        /// Global static CRC32 calculator
        /// </summary>
        private static readonly Crc32Calculator Iso3309Crc32 = new Crc32Calculator(0x04C11DB7, 0, 0, false, false);

        /// <summary>
        /// A reference to the EcEsiConfigSlave with only the device ID which belongs to this info
        /// </summary>
        public EcEsiConfigSlave Configuration { get; protected set; }

        /// <summary>
        /// Gets or sets the product code.
        /// </summary>
        /// <value>The product code.</value>
        public uint ProductCode { get; set; }

        /// <summary>
        /// Gets or sets the revision no.
        /// </summary>
        /// <value>The revision no.</value>
        public uint? RevisionNo { get; set; }

        /// <summary>
        /// Gets or sets the serial no.
        /// </summary>
        /// <value>The serial no.</value>
        public uint SerialNo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [check product code].
        /// </summary>
        /// <value><c>true</c> if [check product code]; otherwise, <c>false</c>.</value>
        public bool CheckProductCode { get; set; }

        /// <summary>
        /// Gets or sets the check revision no type.
        /// </summary>
        /// <value>The type of the check revision no.</value>
        public EcEsiVersionCheckType CheckRevisionNo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [check serial no].
        /// </summary>
        /// <value><c>true</c> if [check serial no]; otherwise, <c>false</c>.</value>
        public bool CheckSerialNo { get; set; }

        bool _useLrdLwr;
        public bool UseLrdLwr
        {
            get { return _useLrdLwr; }
            set { _useLrdLwr = value; }
        }

        public uint ModulePdoGroup { get; set; }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        /// <value>The device type.</value>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public EcEsiText Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is SCI.
        /// </summary>
        /// <value><c>true</c> if this instance is SCI; otherwise, <c>false</c>.</value>
        public bool IsSci { get; set; }

        /// <summary>
        /// Gets or sets the name of the SCI.
        /// </summary>
        /// <value>The name of the SCI.</value>
        public EcEsiText SciName { get; set; }

        /// <summary>
        /// Gets or sets the information of sub devices.
        /// </summary>
        public List<EcEsiInfoSubDevice> SubDevices { get; set; }

        /// <summary>
        /// Gets or sets the ESI "Physics" string.
        /// </summary>
        /// <value>The communication physics.</value>
        public string Physics { get; set; }

        /// <summary>
        /// Gets the parsed Port-Physics values.
        /// </summary>
        /// <value>Port Connector.</value>
        public EcEsiPortInfo PortPhysics
        {
            get
            {
                var ret = new EcEsiPortInfo();
                ret.Parse(Physics);
                return ret;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="EcEsiInfoSlave"/> is invisible.
        /// </summary>
        /// <value><c>true</c> if invisible; otherwise, <c>false</c>.</value>
        public bool Invisible { get; set; }

        /// <summary>
        /// Gets or sets the CRC32.
        /// </summary>
        /// <value>The CRC32.</value>
        public uint? Crc32 { get; set; }

        /// <summary>
        /// Gets or sets the icon as bytes, Windows BMP Bitmap.
        /// </summary>
        /// <value>The icon as bytes.</value>
        public byte[] IconAsBytes { get; set; }

        /// <summary>
        /// Gets or sets the EtherCAT information.
        /// </summary>
        /// <value>The EtherCAT information.</value>
        public EcEsiInfo Info { get; set; }

        /// <summary>
        /// Gets or sets the ESC information.
        /// </summary>
        /// <value>The ESC information.</value>
        public EcEsiEsc Esc { get; set; }

        /// <summary>
        /// First profile.
        /// </summary>
        public EcEsiInfoProfile FirstProfile
        {
            get
            {
                if (Profiles == null || Profiles.Count <= 0)
                {
                    return null;
                }
                return Profiles[0];
            }
        }

        /// <summary>
        /// Gets or sets the profiles.
        /// </summary>
        public List<EcEsiInfoProfile> Profiles { get; set; }
        /// <summary>
        /// Gets or sets the FMMUs.
        /// </summary>
        /// <value>The FMMUs.</value>
        public List<EcEsiInfoFmmu> Fmmus { get; protected set; }
        /// <summary>
        /// Gets or sets the sync managers.
        /// </summary>
        /// <value>The sync managers.</value>
        public List<EcEsiInfoSyncManager> SyncManagers { get; protected set; }
        /// <summary>
        /// Gets or sets the sync units.
        /// </summary>
        /// <value>The sync units.</value>
        public List<EcEsiInfoSyncUnit> SyncUnits { get; protected set; }
        /// <summary>
        /// Gets or sets the output PDOs.
        /// </summary>
        /// <value>The output PDOs.</value>
        public List<EcEsiInfoPdo> OutputPdos { get; protected set; }
        /// <summary>
        /// Gets or sets the input PDOs.
        /// </summary>
        /// <value>The input PDOs.</value>
        public List<EcEsiInfoPdo> InputPdos { get; protected set; }

        /// <summary>
        /// Gets or sets the device mailbox.
        /// </summary>
        /// <value>The mailbox.</value>
        public EcEsiInfoMailbox Mailbox { get; set; }
        /// <summary>
        /// Gets or sets the device distributed clock settings.
        /// </summary>
        /// <value>The distributed clocks.</value>
        public EcEsiInfoDc Dc { get; set; }
        /// <summary>
        /// Gets or sets the slot list.
        /// </summary>
        /// <value>The slot list.</value>
        public EcEsiInfoSlotList Slots { get; set; }
        /// <summary>
        /// Gets or sets the EEPROM mapping.
        /// </summary>
        /// <value>The EEPROM mapping.</value>
        public EcEsiInfoEeprom Eeprom { get; set; }

        /// <summary>
        /// Gets or sets the vendor specific data.
        /// </summary>
        /// <value>The vendor specific data.</value>
        public XmlDocument VendorSpecific { get; set; }

        /// <summary>
        /// A vendor element is a file reference for a Device Support Module. The file has to be located in the same
        /// directory as the service device description.
        /// </summary>
        public EcEsiInfoReferenceList InfoReferenceList { get; set; }

        /// <summary>
        /// Cache of modules already loaded from module references to enhance performance.
        /// </summary>
        public EcEsiConfigModulesCache ModulesCache { get; set; }

        ///<summary>
        /// Gets a value indicating whether dc supports oversampling.
        ///</summary>
        public bool DcWithOversampling
        {
            get
            {
                return InputPdos != null && InputPdos.Any(O => O.OsFac != null && O.OsIndexInc != null)
                    || OutputPdos != null && OutputPdos.Any(O => O.OsFac != null && O.OsIndexInc != null);
            }
        }

        public bool DcSupported
        {
            get { return Dc != null && Dc.OpModes != null && Dc.OpModes.Count > 0; }
        }

        public bool MailboxSupported
        {
            get { return Mailbox != null; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEsiInfoSlave"/> class.
        /// </summary>
        /// <param name="esiConfig">Configuration of this slave.</param>
        public EcEsiInfoSlave(EcEsiConfigSlave esiConfig)
        {
            Configuration = esiConfig;

            Type = String.Empty;

            // This initial setting is important to detect inexistent Revision elements (XML section Info)
            CheckProductCode = true;
            CheckRevisionNo = EcEsiVersionCheckType.ENone;
            CheckSerialNo = false;

            UseLrdLwr = false;
            ModulePdoGroup = 0;

            Fmmus = new List<EcEsiInfoFmmu>();
            InputPdos = new List<EcEsiInfoPdo>();
            OutputPdos = new List<EcEsiInfoPdo>();
            SyncManagers = new List<EcEsiInfoSyncManager>();
            SyncUnits = new List<EcEsiInfoSyncUnit>();
            SubDevices = new List<EcEsiInfoSubDevice>();
            InfoReferenceList = new EcEsiInfoReferenceList();
            ModulesCache = new EcEsiConfigModulesCache();
            Profiles = new List<EcEsiInfoProfile>();
        }


        /// <summary>
        /// Generates product code, revision number and physics for well known invisible devices of vendor 2
        /// whose description lacks these values.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="vendorId"></param>
        /// <param name="isInvisible"></param>
        /// <param name="productCode"></param>
        /// <param name="revisionNo"></param>
        /// <param name="physics"></param>
        /// <returns>If the device is recognised to be well known, return <c>true</c>, <c>false</c> else</returns>
        public static bool GenerateDeviceInfo(String deviceType, UInt32 vendorId, Boolean isInvisible,
            out UInt32 productCode, out UInt32 revisionNo, out String physics)
        {
            productCode = 0;
            revisionNo = 0;
            physics = String.Empty;

            if (!isInvisible)
            {
                return false;
            }

            if (vendorId != 2)
            {
                return false;
            }

            if (deviceType.Equals("BK1100"))
            {
                productCode = 0x5022E547;
                revisionNo = 0;
                physics = "YY";
                return true;
            }
            else if (deviceType.Equals("CX2500"))
            {
                productCode = 0x970D3147;
                revisionNo = 0;
                physics = "YY";
                return true;
            }
            else if (deviceType.StartsWith("CX"))
            {
                UInt32 PID1;
                UInt32 PID2;

                var CXnnns = deviceType.Substring(2);
                var CPUModuleRevision = "0";

                if (CXnnns.IndexOf('-') != -1)
                {
                    CPUModuleRevision = CXnnns.Substring(CXnnns.IndexOf('-') + 1);
                    CXnnns = CXnnns.Substring(0, CXnnns.IndexOf('-'));
                }

                if (!UInt32.TryParse(CXnnns, out  PID1) || !UInt32.TryParse(CPUModuleRevision, out  PID2))
                {
                    return false;
                }

                productCode = PID1 << 16 | 0x3050;
                revisionNo = 0;
                if (PID2 > 0)
                {
                    productCode |= 1;
                    revisionNo |= PID2;

                }
                physics = "YY";
                return true;
            }
            return false;
        }

        /// <summary>
        /// Deerializes the info IDs of the ESI info such as product code, type, revision...
        /// </summary>
        /// <param name="serInfo">The slave serialization information.</param>
        /// <param name="node">The node.</param>
        void DeserializeXmlInfoIds(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo")) return;

            string productCodeStr = node.GetAttribute(StringTable.GetString918(), String.Empty);
            string revisionNoStr = node.GetAttribute(StringTable.GetString919(), String.Empty);

            String physics2;
            UInt32 productCode2;
            UInt32 revision2;

            if (productCodeStr == string.Empty || revisionNoStr == string.Empty)
            {
                if (GenerateDeviceInfo(node.TypedValue.ToString(), Configuration.Id.VendorId, Invisible, out productCode2,
                    out revision2, out physics2))
                {
                    productCodeStr = string.Format("{0:X}", productCode2);
                    revisionNoStr = string.Format("{0:X}", revision2);
                    if (String.IsNullOrEmpty(Physics))
                    {
                        Physics = physics2;
                    }
                }
            }

            if (productCodeStr == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1060());
            }
            else
            {
                ProductCode = EcXmlUtility.ParseHexInt(productCodeStr, serInfo, node);

                if (ProductCode == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1060());
                }
            }

            if (revisionNoStr == string.Empty)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1061());
            }
            else
            {
                RevisionNo = EcXmlUtility.ParseHexInt(revisionNoStr, serInfo, node);

                if (RevisionNo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1061());
                }
            }

            string serialNoStr = node.GetAttribute(StringTable.GetString1062(), String.Empty);
            if (serialNoStr != string.Empty)
            {
                SerialNo = EcXmlUtility.ParseHexInt(serialNoStr, serInfo, node);

                if (SerialNo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1063());
                }
            }

            string checkProductCodeStr = node.GetAttribute(StringTable.GetString1064(), String.Empty);

            if (checkProductCodeStr != string.Empty)
            {
                CheckProductCode = false;
                if (checkProductCodeStr.Equals(StringTable.GetString1065()))
                {
                    CheckProductCode = true;
                }
            }

            string checkRevisionNoStr = node.GetAttribute(StringTable.GetString1066(), String.Empty);
            if (checkRevisionNoStr != string.Empty)
            {
                CheckRevisionNo = EcEsiVersionCheckTypeHelper.Parse(CheckRevisionNo, checkRevisionNoStr);
            }

            string checkSerialNoStr = node.GetAttribute(StringTable.GetString1067(), String.Empty);
            if (checkSerialNoStr != string.Empty)
            {
                CheckSerialNo = false;

                if (checkSerialNoStr.Equals(StringTable.GetString1065()))
                {
                    CheckSerialNo = true;
                }
            }

            string useLrdLwrStr = node.GetAttribute(StringTable.GetString1068(), String.Empty);
            if (useLrdLwrStr != string.Empty)
            {
                UseLrdLwr = EcXmlUtility.ParseBoolean(serInfo, useLrdLwrStr);
            }

            string modulePdoGroupStr = node.GetAttribute(StringTable.GetString1069(), String.Empty);
            if (modulePdoGroupStr != string.Empty)
            {
                ModulePdoGroup = EcXmlUtility.ParseUint(modulePdoGroupStr, serInfo, node);

                if (ModulePdoGroup == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1070());
                }
            }

            this.Type = node.Value ?? string.Empty;
        }

        /// <summary>
        /// Serializes the info IDs of the ESI info such as product code, type, revision...
        /// </summary>
        /// <param name="writer">The writer.</param>
        void SerializeXmlInfoIds(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer")) return;

            writer.WriteStartElement(StringTable.GetString915());
            writer.WriteAttributeString(StringTable.GetString918(), ProductCode.ToString());
            writer.WriteAttributeString(StringTable.GetString919(), RevisionNo.ToString());
            writer.WriteAttributeString(StringTable.GetString1062(), SerialNo.ToString());
            writer.WriteAttributeString(StringTable.GetString1064(), CheckProductCode ? StringTable.GetString1065() : StringTable.GetString1072());

            if (CheckRevisionNo != EcEsiVersionCheckType.ENone)
            {
                writer.WriteAttributeString(StringTable.GetString1066(), EcEsiVersionCheckTypeHelper.GetName(CheckRevisionNo));
            }

            if (CheckSerialNo)
            {
                writer.WriteAttributeString(StringTable.GetString1067(), StringTable.GetString1065());
            }

            if (UseLrdLwr)
            {
                writer.WriteAttributeString(StringTable.GetString1068(), StringTable.GetString264());
            }

            if (ModulePdoGroup != 0)
            {
                writer.WriteAttributeString(StringTable.GetString1069(), ModulePdoGroup.ToString());
            }

            writer.WriteValue(Type);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserialize the main slave information block.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="node">The node.</param>
        void DeserializeXmlInfoSlave(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            Physics = node.GetAttribute(StringTable.GetString917(), String.Empty);

            string invisibleStr = node.GetAttribute(StringTable.GetString916(), String.Empty);
            if (invisibleStr != string.Empty)
            {
                Invisible = EcXmlUtility.ParseBoolean(invisibleStr);
            }

            string crc32Str = node.GetAttribute(StringTable.GetString1073(), String.Empty);
            if (crc32Str != string.Empty)
            {
                Crc32 = EcXmlUtility.ParseHexIntB(crc32Str, serInfo, node);
                ValidateCrc32(serInfo, node, Crc32);
            }

            // Check if this device is a servo control interface (SCI)
            // The device is a SCI if it has the element "SciName"
            XPathNavigator scinameNode = node.SelectSingleNode(StringTable.GetString908());
            if (scinameNode != null)
            {
                IsSci = true;
                SciName = EcXmlUtility.ParseMultiLangText(node, StringTable.GetString908());
            }

            // Deserialize info IDs
            XPathNavigator typeNavigator = node.SelectSingleNode(StringTable.GetString915());
            DeserializeXmlInfoIds(serInfo, typeNavigator);

            // Inner Nodes
            if (!node.MoveToFirstChild())
            {
                return;
            }

            do
            {
                string name = node.Name;

                if (name.Equals(StringTable.GetString915()))
                {
                    // Already handled before
                }
                else if (name.Equals(StringTable.GetString909()))
                {
                    string langTag = node.GetAttribute(StringTable.GetString266(), String.Empty);
                    string value = node.Value;
                    if (Name == null)
                    {
                        Name = new EcEsiText();
                    }
                    Name.Set(value, langTag);
                }
                else if (name.Equals(StringTable.GetString925()))
                {
                    string langTag = node.GetAttribute(StringTable.GetString266(), String.Empty);
                    string value = node.Value;
                    if (Url == null)
                    {
                        Url = new EcEsiText();
                    }
                    Url.Set(value, langTag);
                }
                else if (name.Equals(StringTable.GetString926()))
                {
                    var esiInfo = new EcEsiInfo();
                    if (esiInfo.DeserializeXml(serInfo, node))
                    {
                        Info = esiInfo;
                    }
                }
                else if (name.Equals(StringTable.GetString1074()))
                {
                    var esiEsc = new EcEsiEsc();
                    if (esiEsc.DeserializeXml(serInfo, node))
                    {
                        Esc = esiEsc;
                    }
                }


            } while (node.MoveToNext());

            node.MoveToParent();
        }

        /// <summary>
        /// Serializes the main slave information block.
        /// </summary>
        /// <param name="writer">The writer.</param>
        void SerializeXmlInfoSlave(XmlWriter writer)
        {
            writer.WriteAttributeString(StringTable.GetString917(), Physics);

            if (Invisible)
            {
                writer.WriteAttributeString(StringTable.GetString916(), Invisible.ToString());
            }

            if (Crc32 != null)
            {
                writer.WriteAttributeString(StringTable.GetString1073(), Crc32.ToString());
            }

            // Serialize Info Id Section
            SerializeXmlInfoIds(writer);

            // Serialize Name, URL
            EcXmlUtility.WriteMultiLangText(writer, StringTable.GetString909(), Name);
            EcXmlUtility.WriteMultiLangText(writer, StringTable.GetString925(), Url);


            // Serialize Info
            if (Info != null)
            {
                Info.SerializeXml(writer);
            }

            // Serialize Esc
            if (Esc != null)
            {
                Esc.SerializeXml(writer);
            }
        }
        

        /// <summary>
        /// Deserializes the info section of an ESI slave.
        /// </summary>
        /// <param name="serInfo">The EsiConfigSerializationInfo.</param>
        /// <param name="node">The node.</param>
        internal void DeserializeChildren(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo")) return;

            if (Logger.InternalError.AssertArgument(node != null, "node")) return;

            // Slave information node
            DeserializeXmlInfoSlave(serInfo, node);

            // Subdevices
            XPathNodeIterator nodeSubDevices = node.Select(StringTable.GetString922());
            SubDevices = EcEsiSerializeableList<EcEsiInfoSubDevice>.DeserializeXml(serInfo, nodeSubDevices);

            // Profiles

            var nodeProfiles = node.Select(StringTable.GetString873());
            Profiles = EcEsiInfoProfile.DeserializeProfiles(serInfo, nodeProfiles);

            XPathNodeIterator nodeFmmus = node.Select(StringTable.GetString1077());
            Fmmus = EcEsiSerializeableList<EcEsiInfoFmmu>.DeserializeXml(serInfo, nodeFmmus);

            XPathNodeIterator nodeSyncManagers = node.Select(StringTable.Text585());
            SyncManagers = EcEsiSerializeableList<EcEsiInfoSyncManager>.DeserializeXml(serInfo, nodeSyncManagers);

            XPathNodeIterator nodeSyncUnits = node.Select(StringTable.GetString1078());
            SyncUnits = EcEsiSerializeableList<EcEsiInfoSyncUnit>.DeserializeXml(serInfo, nodeSyncUnits, this);

            XPathNodeIterator nodeOutputPdos = node.Select(StringTable.Text594());
            OutputPdos = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(serInfo, nodeOutputPdos, EcEsiPdoType.EOutput);

            XPathNodeIterator nodeInputPdos = node.Select(StringTable.Text595());
            InputPdos = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(serInfo, nodeInputPdos, EcEsiPdoType.EInput);

            XPathNavigator nodeMailbox = node.SelectSingleNode(StringTable.GetString1079());            
            var esiMailbox = new EcEsiInfoMailbox(serInfo.SlaveConfiguration);
            if (esiMailbox.DeserializeXml(serInfo, nodeMailbox))
            {
                Mailbox = esiMailbox;
            }

            XPathNavigator nodeDc = node.SelectSingleNode(StringTable.GetString1080());
            var esiDc = new EcEsiInfoDc(this);
            if (esiDc.DeserializeXml(serInfo, nodeDc))
            {
                Dc = esiDc;
            }

            XPathNavigator nodeSlots = node.SelectSingleNode(StringTable.GetString1081());
            var esiSlots = new EcEsiInfoSlotList();
            if (esiSlots.DeserializeXml(serInfo, nodeSlots))
            {
                Slots = esiSlots;
            }

            XPathNavigator nodeEeprom = node.SelectSingleNode(StringTable.GetString1082());
            var esiEeprom = new EcEsiInfoEeprom(this);
            if (esiEeprom.DeserializeXml(serInfo, nodeEeprom))
            {
                Eeprom = esiEeprom;
            }

            InfoReferenceList.Clear();
            if (serInfo.FileType == EcEsiSerializationInfo.EFileType.ECustom)
            {
                var moduleReferences = node.SelectSingleNode(StringTable.GetString950());
                if (moduleReferences != null)
                {
                    ModulesCache.LoadConfiguration(serInfo, moduleReferences);
                    XPathNodeIterator nodeReferences = node.Select(StringTable.GetString931());

                    while (nodeReferences.MoveNext())
                    {
                        Logger.InternalError.DebugAssert(nodeReferences.Current != null, "nodeReferences.Current != null");
                        var referencedFilePath = nodeReferences.Current.Value;

                        if (!ModulesCache.ModulesCache.ContainsKey(referencedFilePath))
                        {
                            var filename = Path.GetFileName(referencedFilePath);
                            if (ModulesCache.ModulesCache.ContainsKey(filename))
                            {
                                referencedFilePath = filename;
                            }

                            var filenameWithRevision = referencedFilePath + (this.RevisionNo != null? "#R" + RevisionNo.Value : String.Empty);
                            if (ModulesCache.ModulesCache.ContainsKey(filenameWithRevision))
                            {
                                referencedFilePath = filenameWithRevision;
                            }
                        }

                        if (!Logger.InternalError.DebugAssert(ModulesCache.ModulesCache.ContainsKey(referencedFilePath), 
                            string.Format("Modularity filename '{0}' not defined.", referencedFilePath)))
                        {
                            var infoReference = ModulesCache.ModulesCache[referencedFilePath];
                            InfoReferenceList.Add(infoReference);
                        }
                    }
                }
            }
            else
            {
                var refs = Configuration.Id.DeviceData.ModulesReferences;

                // remember the current XML file
                var tempCurrentXmlSource = serInfo.CurrentXmlSource;

                var dllDir = Path.GetDirectoryName(serInfo.CurrentXmlSource);
                foreach (var deviceRef in refs)
                {
                    // changing the XML file so obtaining the references file path works properly
                    var filename = deviceRef.Filename;

                    var filenameWithRevision = filename + (this.RevisionNo != null ? "#R" + RevisionNo.Value : String.Empty);

                    EcEsiInfoModuleTypeList infoModuleTypeList;

                    if (ModulesCache.ModulesCache.ContainsKey(filenameWithRevision))
                    {
                        infoModuleTypeList = ModulesCache.ModulesCache[filenameWithRevision];
                    }
                    else
                    {
                        serInfo.CurrentXmlSource = Path.Combine(dllDir ?? String.Empty, filename);

                        infoModuleTypeList = new EcEsiInfoModuleTypeList(filenameWithRevision);

                        infoModuleTypeList.DeserializeXml(serInfo, deviceRef.XmlNode);

                        // add it to the cache
                        ModulesCache.ModulesCache.Add(filenameWithRevision, infoModuleTypeList);
                    }

                    // add it to the device info instance
                    InfoReferenceList.Add(infoModuleTypeList);
                }

                // re-set the current XML file
                serInfo.CurrentXmlSource = tempCurrentXmlSource;
            }

            var nodeVendorSpecific = node.SelectSingleNode(StringTable.GetString872());
            if (nodeVendorSpecific != null)
            {
                VendorSpecific = new XmlDocument();

                using (var writer = VendorSpecific.CreateNavigator().AppendChild())
                {
                    nodeVendorSpecific.WriteSubtree(writer);
                }
            }

            var nodeIcon = node.SelectSingleNode(StringTable.GetString294());
            if (nodeIcon != null)
            {
                this.IconAsBytes = EcXmlUtility.ParseHexBinary(serInfo, nodeIcon.Value);
            }
        }


        /// <summary>
        /// Serializes the info section of an ESI slave.
        /// </summary>
        /// <param name="writer">The writer.</param>
        internal void SerializeChildren(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer")) return;

            writer.WriteStartElement(StringTable.GetString962());

            SerializeXmlInfoSlave(writer);

            EcEsiSerializeableList<EcEsiInfoSubDevice>.SerializeXml(writer, SubDevices, null);

            EcEsiSerializeableList<EcEsiInfoProfile>.SerializeXml(writer, Profiles, null);

            EcEsiSerializeableList<EcEsiInfoFmmu>.SerializeXml(writer, Fmmus, null);
            EcEsiSerializeableList<EcEsiInfoSyncManager>.SerializeXml(writer, SyncManagers, null);
            EcEsiSerializeableList<EcEsiInfoSyncUnit>.SerializeXml(writer, SyncUnits, null);
            EcEsiSerializeableList<EcEsiInfoPdo>.SerializeXml(writer, OutputPdos, null);
            EcEsiSerializeableList<EcEsiInfoPdo>.SerializeXml(writer, InputPdos, null);

            if (Mailbox != null)
            {
                Mailbox.SerializeXml(writer);
            }

            if (Dc != null)
            {
                Dc.SerializeXml(writer);
            }

            if (Slots != null)
            {
                Slots.SerializeXml(writer);
            }

            if (Eeprom != null)
            {
                Eeprom.SerializeXml(writer);
            }

            foreach (EcEsiInfoModuleTypeList module in InfoReferenceList)
            {
                writer.WriteElementString(StringTable.GetString931(), module.ModulesFilename);
            }

            if (VendorSpecific != null)
            {
                VendorSpecific.CreateNavigator().WriteSubtree(writer);
            }

            ModulesCache.SaveConfiguration(writer);

            writer.WriteElementString(StringTable.GetString294(), EcXmlUtility.ToHexBinary(IconAsBytes));

            writer.WriteEndElement();
        }


        /// <summary>
        /// Deserializes this slave information from the device node of its ESI file.
        /// </summary>
        /// <param name="languageTag">The language tag.</param>
        /// <param name="enableCache">if set to <c>true</c> [enable cache].</param>
        internal void LoadFromEsiFile(string languageTag, bool enableCache)
        {
            // Defining the new Serialization Info
            var esiSerInfo = new EcEsiSerializationInfo
            {
                SlaveConfiguration = this.Configuration,
                DeviceConfiguration = this.Configuration.ConfigurationDevice,
                FileType = EcEsiSerializationInfo.EFileType.EEsi,
                CurrentXmlSource = this.Configuration.Id.EsiFileName,
                LanguageTag = languageTag,
                EnableCache = enableCache
            };

            this.DeserializeChildren(esiSerInfo, Configuration.Id.DeviceData.DeviceNode);
        }

        /// <summary>
        /// Validates the CRC32.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="node">The node.</param>
        /// <param name="expectedCrc">The expected CRC.</param>
        internal static void ValidateCrc32(EcEsiSerializationInfo serInfo, XPathNavigator node, uint? expectedCrc)
        {
            if (SolreDorDefaults.DisableCrc32Validation)
            {
                return;
            }

            if (expectedCrc == null || expectedCrc.Value == 0 || expectedCrc.Value == 0xffffffff)
            {
                return;
            }

            if (serInfo == null || serInfo.FileType != EcEsiSerializationInfo.EFileType.EEsi ||
                String.IsNullOrEmpty(serInfo.CurrentXmlSource))
            {
                return;
            }

            var node2 = node as IXmlLineInfo;
            bool hasLineNumber = false;

            if (node2 == null)
            {
                return;
            }

            byte[] xmlAsBytes;

            try
            {
                var fs = SyvoLioFile.GlobalIoManager.GetReadEsiStream(serInfo.CurrentXmlSource);

                if (fs == null)
                {
                    return;
                }

                using (var sr = new StreamReader(fs))
                {
                    int lineNo = 0;
                    var xmlStringBuilder = new StringBuilder();
                    string whitespaceString = null;
                    int whitespaceStringIndentMultiple = 0;

                    while (sr.Peek() >= 0)
                    {
                        string line = sr.ReadLine();
                        if (lineNo++ >= node2.LineNumber)
                        {
                            if (whitespaceString == null)
                            {
                                whitespaceString = string.Empty;

                                string line1 = line;
                                if (line1.IndexOf('<') != -1)
                                {
                                    line1 = line1.Substring(0, line1.IndexOf('<'));
                                }

                                if (line1.StartsWith("\t"))
                                {
                                    // count spaces
                                    int spaceCount =
                                        line1.ToCharArray().Where(C => C == ' ').Count();
                                    if (spaceCount > 0 && spaceCount % 4 == 0)
                                    {
                                        whitespaceStringIndentMultiple = spaceCount / 4;
                                    }
                                    hasLineNumber = true;
                                }
                                else
                                {
                                    // count tabs and complete with padding to 4 chars
                                    int tabCount =
                                        line1.ToCharArray().Where(C => C == '\t').Count();
                                    for (int i = tabCount; i < 4; i++)
                                    {
                                        whitespaceString += " ";
                                    }
                                }
                            }

                            var newLine = "        " + whitespaceString + line;
                            if (whitespaceStringIndentMultiple > 0)
                            {
                                string line2 = line;
                                if (line2.IndexOf('<') != -1)
                                {
                                    line2 = line2.Substring(0, line2.IndexOf('<'));
                                }

                                int wsCnt =
                                    line2.ToCharArray().Where(C => C == ' ').Count();

                                wsCnt = wsCnt / whitespaceStringIndentMultiple;
                                string newWsStr = string.Empty;
                                for (int i = 0; i < wsCnt; i++)
                                {
                                    newWsStr += " ";
                                }
                                newLine = "        " + newWsStr + line.Trim();

                            }
                            xmlStringBuilder.Append(newLine);

                            if (line.IndexOf("</Info>") != -1)
                            {
                                break;
                            }
                        }
                    }

                    string xmlString = xmlStringBuilder.ToString();
                    xmlAsBytes = Encoding.ASCII.GetBytes(xmlString);
                }

                SyvoLioFile.GlobalIoManager.ReleaseStream(fs);
            }
            catch (Exception)
            {
                return;
            }

            uint calcCRC = Iso3309Crc32.ComputeChecksum(xmlAsBytes);
            if (expectedCrc == calcCRC)
            {
                if (hasLineNumber && serInfo.DeviceConfiguration != null)
                {
                    var tagStr = StringTable.GetString172();
                    if (!String.IsNullOrEmpty(serInfo.GetXmlSource()))
                    {
                        var lowercaseXmlTag = serInfo.GetXmlSource().ToLower();
                        if (lowercaseXmlTag.EndsWith(StringTable.GetString268()))
                        {
                            tagStr = serInfo.GetXmlSource();
                            if (serInfo.GetXmlSource().LastIndexOf(System.IO.Path.DirectorySeparatorChar) != -1)
                            {
                                tagStr = serInfo.GetXmlSource().Substring(serInfo.GetXmlSource().LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                            }
                        }
                    }
                    serInfo.DeviceConfiguration.EsiEngine.Notify(
                        EcEsiEngineCode.EWrnCrc32ContainsInvalidWhiteSpaces,
                        tagStr, node2.LineNumber, node2.LinePosition);
                }
                return;
            }

            EcXmlUtility.ReportEsiError(serInfo, node,
                String.Format("CRC32 is 0x{0:X8} but 0x{1:X8} expected.", expectedCrc, calcCRC));
        }

        #region Classes

        public class PortConnector : IEcEsiSerializeable
        {
            public string Name { get; set; }
            public uint VendorId { get; set; }

            public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
            {
                if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo")) return false;
                if (Logger.InternalError.AssertArgument(node != null, "node")) return false;

                if (string.IsNullOrEmpty(node.Value))
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1853());
                    return false;
                }

                Name = node.Value;

                string vendorIdStr = node.GetAttribute(StringTable.GetString853(), String.Empty);
                if (vendorIdStr != string.Empty)
                {
                    VendorId = EcXmlUtility.ParseHexInt(vendorIdStr, serInfo, node);

                    if (VendorId == uint.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1854());
                        return false;
                    }
                }

                return true;
            }

            public void SerializeXml(XmlWriter writer)
            {
                if (Logger.InternalError.AssertArgument(writer != null, "writer")) return;

                writer.WriteAttributeString(StringTable.GetString853(), VendorId.ToString());
                writer.WriteValue(Name);
            }
        }

        /// <summary>
        /// Port Configuration according to EtherCAT Standard with its current characterisitics
        /// </summary>
        public class Port
        {
            public string Type { get; set; }
            public List<PortConnector> Connectors { get; set; }

            public string Label { get; set; }
            public double MaxCurrentUs { get; set; }
            public double ResistanceUs { get; set; }
            public double MaxCurrentUp { get; set; }
            public double ResistanceUp { get; set; }
        }

        /// <summary>
        /// Distinct different current types for Ethercat Bus or Power supply of an EtherCAT slave. 
        /// </summary>
        public enum CurrentTypes
        {
            ESwRegulator,
            ELdo,
            EResistor
        }

        #endregion
    }
}
