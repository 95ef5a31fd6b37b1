namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;

    /// <summary>
    /// Class represents massive document element of type "Eeprom"
    /// </summary>
    public class EcEsiInfoEeprom : IEcEsiSerializeable
    {
        #region [Public Properties relating to the ESI file]
        public EcEsiInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// Element "Data" of document element Eeprom
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Element "ByteSize" of document element Eeprom
        /// </summary>
        public uint ByteSize { get; set; }

        /// <summary>
        /// Element "ConfigData" of document element Eeprom
        /// </summary>
        public byte[] ConfigData { get; set; }

        /// <summary>
        /// Element <BootStrap> if present in ESI file, otherwise <c>null</c>.
        /// </summary>
        public byte[] BootStrap { get; set; }

        /// <summary>
        /// Element "Category" of document element Eeprom
        /// </summary>
        public List<Category> Categories { get; set; }
        #endregion

        /// <summary>
        /// Determine whether the slave device is emulation
        /// </summary>
        /// <value><c>true</c> when the slave device has emulation, <c>false</c> otherwise.</value>
        public bool DeviceEmulation
        {
            get
            {
                byte[] buffer = this.Data ?? this.ConfigData; //Data & ConfigData are alias
                if (buffer == null || buffer.Length < 2)
                {
                    return this.InformationSlave.MailboxSupported ? false : true;
                } // if
                return ((buffer[1] & 0x01) != 0x00);
            } // get
        }

        #region [Public Properties relating to the PDI]
        /// <summary>
        /// User intends to assign the EEPROM content to the process data image.
        /// The ET1200 environment can use the <c>ET_AssignActivate</c> macro instead and will also assign SM/FMMU information.
        /// </summary>
        public bool AssignToPdi { get; set; }
        #endregion

        #region [Public Constructors]
        public EcEsiInfoEeprom(EcEsiInfoSlave slave)
        {
            this.InformationSlave = slave;
            this.Categories = new List<Category>();
        }
        #endregion

        /// <summary>
        /// Generic de-serialization method
        /// </summary>
        /// <param name="serInfo">
        /// Execution context of the XML de-serialization
        /// </param>
        /// <param name="node">
        /// Current element node to de-serialize
        /// </param>
        /// <returns>
        /// <c>true</c> in case of success, <c>false</c> otherwise 
        /// </returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
            {
                return false;
            }

            // remember the doc position
            XPathDocument xpDocument = new XPathDocument(node.ReadSubtree());
            XPathNavigator nav = xpDocument.CreateNavigator();

            {
                string s = node.GetAttribute(StringTable.GetString1737(), StringTable.GetString58());
                if (s != string.Empty)
                {
                    this.AssignToPdi = EcXmlUtility.ParseBoolean(s);
                }
            }

            XPathNavigator it = node.SelectSingleNode(StringTable.GetString1342());
            if (it != null)
            { // <Eeprom><Data>4C 0A 00 00 01 01 06 1A 0E 00 5E 03 00 00 00 00</Data></Eeprom>
                this.Data = EcXmlUtility.ParseHexBinary(it.Value);
                if (this.Data == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, it, StringTable.GetString1738());
                }
                else if (this.Data.Length < 2)
                {
                    EcXmlUtility.ReportEsiError(serInfo, it, StringTable.GetString1739());
                }
            }
            else
            { // <Eeprom><ByteSize>128</ByteSize><ConfigData>4C0A00000101071A</ConfigData><Categories>
                XPathNavigator sizeIt = node.SelectSingleNode(StringTable.GetString1740());
                this.ByteSize = EcXmlUtility.ParseUint(serInfo, sizeIt);
                if (this.ByteSize == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, sizeIt, StringTable.GetString1741());
                }

                XPathNavigator configIt = node.SelectSingleNode(StringTable.GetString1742());
                this.ConfigData = (configIt != null) ? EcXmlUtility.ParseHexBinary(configIt.Value) : null;
                if (this.ConfigData == null)
                {
                    EcXmlUtility.ReportEsiError(serInfo, configIt, StringTable.GetString1743());
                }
                else if (this.ConfigData.Length < 2)
                {
                    EcXmlUtility.ReportEsiError(serInfo, configIt, StringTable.GetString1744());
                } //if

                XPathNavigator bootStrapIt = node.SelectSingleNode(StringTable.GetString1745());
                if (bootStrapIt != null)
                {
                    this.BootStrap = EcXmlUtility.ParseHexBinary(bootStrapIt.Value);
                    if ((this.BootStrap == null) || (this.BootStrap.Length != 8))
                    {
                        EcXmlUtility.ReportEsiError(serInfo, bootStrapIt, StringTable.GetString1746());
                    }
                }//if

                XPathNavigator catsIt = nav.SelectSingleNode(StringTable.GetString1082());
                if (catsIt != null)
                {
                    XPathNodeIterator catIt = catsIt.Select(StringTable.GetString1747());
                    while (catIt.MoveNext())
                    {
                        if (catIt.Current != null)
                        {
                            Category category = new Category();

                            XPathNavigator catNoNav = catIt.Current.SelectSingleNode(StringTable.GetString1748());
                            if (catNoNav != null)
                            { // <Eeprom><Categories><Cat><CatNo>xxx</CatNo>
                                category.CatNo = EcXmlUtility.ParseUint(catNoNav.Value);
                                if (category.CatNo == int.MaxValue)
                                {
                                    EcXmlUtility.ReportEsiError(serInfo, catNoNav, StringTable.GetString1749());
                                    continue;
                                }
                            }

                            XPathNavigator Nav = catIt.Current.SelectSingleNode(StringTable.GetString1342());
                            if (Nav != null)
                            {
                                category.Data = EcXmlUtility.ParseHexBinary(Nav.Value);
                            }

                            Nav = catIt.Current.SelectSingleNode(StringTable.GetString1750());
                            if (Nav != null)
                            {
                                category.DataString = Nav.Value;
                            }

                            Nav = catIt.Current.SelectSingleNode(StringTable.GetString1751());
                            if (Nav != null)
                            { // <Eeprom><Categories><Cat><DataUint>001E 0001 0000 FFFF</DataUint>
                                uint data = EcXmlUtility.ParseHexUInt32(serInfo, Nav);
                                if (data != uint.MaxValue && data <= ushort.MaxValue)
                                {
                                    category.DataUint = (ushort)data;
                                }
                            }

                            Nav = catIt.Current.SelectSingleNode(StringTable.GetString1752());
                            if (Nav != null)
                            { // <Eeprom><Categories><Cat><DataUdint>wwwwxxxxyyyyzzzz</DataUdint>
                                uint data = EcXmlUtility.ParseHexUInt32(serInfo, Nav);
                                if (data != uint.MaxValue)
                                {
                                    category.DataUdint = data;
                                } // if
                            } // if

                            if ((category.Data == null) && (category.DataString == null) &&
                                (category.DataUint == null) && (category.DataUdint == null))
                            {
                                EcXmlUtility.ReportEsiError(serInfo, catNoNav, StringTable.GetString1753());
                                continue;
                            }
                            this.Categories.Add(category);
                        }
                    } // while
                } // if
            }
            return true;
        }

        /// <summary>
        /// Generic serialization method
        /// </summary>
        /// <param name="writer">
        /// XML stream writer
        /// </param>
        public void SerializeXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.GetString963()))
            {
                return;
            }

            writer.WriteStartElement(StringTable.GetString1082());

            if (this.AssignToPdi)
            { // <Eeprom PdiActive="true">
                writer.WriteAttributeString(StringTable.GetString1737(), StringTable.GetString264());
            }

            if (this.Data != null)
            { // <Eeprom><Data>
                writer.WriteElementString(StringTable.GetString1342(), EcXmlUtility.ToHexBinary(this.Data));
            }
            else
            { // <Eeprom><ByteSize>
                writer.WriteElementString(StringTable.GetString1740(), this.ByteSize.ToString());

                // <Eeprom><ConfigData>
                writer.WriteElementString(StringTable.GetString1742(), EcXmlUtility.ToHexBinary(this.ConfigData));

                // <Eeprom><BootStrap>
                if (this.BootStrap != null)
                {
                    writer.WriteElementString(StringTable.GetString1745(), EcXmlUtility.ToHexBinary(this.BootStrap));
                }

                // <Eeprom><Categories>
                foreach (Category category in this.Categories)
                {
                    writer.WriteStartElement(StringTable.GetString1747());
                    {
                        // <Eeprom><Categories><Cat><CatNo>
                        writer.WriteElementString(StringTable.GetString1748(), category.CatNo.ToString());

                        if (category.Data != null)
                        { // <Eeprom><Categories><Cat><Data>
                            writer.WriteElementString(StringTable.GetString1342(), EcXmlUtility.ToHexBinary(category.Data));
                        }
                        else if (category.DataString != null)
                        { // <Eeprom><Categories><Cat><DataString>
                            writer.WriteElementString(StringTable.GetString1750(), category.DataString);                            
                        }
                        else if (category.DataUint != null)
                        { // <Eeprom><Categories><Cat><DataUint>
                            writer.WriteElementString(StringTable.GetString1751(), category.DataUint.ToString());                            
                        }
                        else if (category.DataUdint != null)
                        { // <Eeprom><Categories><Cat><DataUdint>
                            writer.WriteElementString(StringTable.GetString1752(), category.DataUdint.ToString());
                        }
                    }
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Element with name "Cat" is a subelement of document element Eeprom
        /// </summary>
        public class Category
        {
            /// <summary>
            /// Element <CatNo> specifies the category type.
            /// </summary>
            /// <remarks>
            /// Warning: <CatNo> refer's to the element <CatType> which name is misleading.
            /// </remarks>
            public uint CatNo { get; set; }  

            /// <summary>
            /// Element <Data> is only present in inclusion with <CatNo> 19 and 30.
            /// </summary>
            /// <remarks>
            /// Warning: <CatNo> refer's to the element <CatType> which name is misleading.
            /// </remarks>
            public byte[] Data { get; set; }

            /// <summary>
            /// Element <DataString> is only present in inclusion with CatNo 40 (<CatType>Info</CatType>)
            /// </summary>
            public string DataString { get; set; }

            /// <summary>
            /// Element <DataUint> is only present if included in child element <Eeprom>.
            /// </summary>
            public ushort? DataUint { get; set; }

            /// <summary>
            /// Element <DataUdint> is only present in inclusion with CatNo 40 (<CatType>Info</CatType>)
            /// </summary>
            public uint? DataUdint { get; set; }
        }
    }
}
