namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Defines an PDO of a specific slave type.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Defines an PDO of a specific slave type. A collection of EcEsiInfoPdo
    /// objects describe the process data objects mapped and, more optionally,
    /// supported/allowed by a specific slave type.
    /// </para>
    /// <para>
    /// Every EtherCAT slave has a set of mapping objects (PDO mappings) which
    /// it supports. PDO mappings define how the data in the slave's application
    /// memory are mapped into a number of process data objects (PDOs), each with
    /// a given number of bits. Depending on the communication mode, zero or more
    /// of these objects create the cyclic process data that are transmitted
    /// through the EtherCAT process.
    /// </para>
    /// <para>
    /// A field called Devices.Device.Sm.ControllerMode in the EtherCAT slave file
    /// shall indicate whether the device supports configurable PDOs. A device (or
    /// a module) that offers configurable PDOs shall also define at least one
    /// mapping object in its Devices.Device.Profile.Dictionary.Objects section
    /// and shall have a set of InitCommands at start-up that will always set the
    /// current PDO configuration to the value listed in the dictionary using SDOs.
    /// To allow a flexible communication system, PDO mapping is listed in the
    /// object dictionary using two indices:
    /// <list type="bullet">
    /// <item>
    /// <description>
    /// Index 0x1600: PDO assignment to sync manager 2 (outputs)
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// Index 0x1A00: PDO assignment to sync manager 3 (inputs)
    /// </description>
    /// </item>
    /// </list>
    /// The PDO assignments pointed to by these entries are assigned to sync
    /// manager 2 and 3 because both PDO mappings and PDO assignments must be
    /// written in the "Safe-OP" state. Slaves with configurable PDOs support
    /// different PDO configurations that must be specified in the slave file.
    /// The PDO mapping for the slave begins with an
    /// objectDictionary.mappingObject.index value of 0x1600 (PDO mapping) and
    /// ends with 0x1BFF. The value of the
    /// device.profile.dictionary.mappingObject.pdoMapping.mappedObject element is
    /// the number of PDOs which are mapped for process data communication.
    /// </para>
    /// </remarks>
    public class EcEsiInfoPdo : IEcEsiSerializeable
    {
        #region Fields

        private uint? _bitlen;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets Entry.
        /// </summary>
        public List<EcEsiInfoPdoEntry> PdoEntries { get; set; }

        /// <summary>
        /// Gets or sets ExcludedSm.
        /// </summary>
        public List<uint> ExcludedSm { get; set; }

        /// <summary>
        /// Gets or sets the fixed.
        /// </summary>
        public bool? Fixed { get; set; }

        /// <summary>
        /// Gets or sets the mandatory.
        /// </summary>
        public bool? Mandatory { get; set; }

        /// <summary>
        /// Gets or sets the virtual.
        /// </summary>
        public bool? Virtual { get; set; }

        /// <summary>
        /// Gets or sets the sm.
        /// </summary>
        public uint? Sm { get; set; }

        /// <summary>
        /// Gets or sets the su.
        /// </summary>
        public uint? Su { get; set; }

        /// <summary>
        /// Gets or sets the OsFac.
        /// </summary>
        public int? OsFac { get; set; }

        /// <summary>
        /// Gets or sets the OsIndexInc.
        /// </summary>
        public int? OsIndexInc { get; set; }

        /// <summary>
        /// Gets or sets the OverwrittenByModule.
        /// </summary>
        public bool OverwrittenByModule { get; set; }

        /// <summary>
        /// Gets or sets SraParameter.
        /// </summary>
        public bool? SraParameter { get; set; }

        /// <summary>
        /// Gets or sets the safety pdo type.
        /// </summary>
        public EcEsiSafetyPdoType SafetyPdoType { get; set; }

        /// <summary>
        /// Gets or sets SafetyConnNumber.
        /// </summary>
        public int? SafetyConnNumber { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public EcEsiPdoType Type { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public uint Index { get; set; }

        /// <summary>
        /// Gets or sets the DependOnSlot.
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Gets or sets the DependOnSlotGroup.
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// Gets or sets the exclude.
        /// </summary>
        public List<EcEsiInfoPdoExclude> Exclude { get; set; }

        /// <summary>
        /// Gets the total number of bits
        /// </summary>
        public uint BitLen
        {
            get
            {
                if (this._bitlen == null)
                {
                    this.CalcBitLen();
                }

                return this._bitlen ?? 0;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEsiInfoPdo"/> class.
        /// </summary>
        /// <param name="type">the PDO type</param>
        public EcEsiInfoPdo(EcEsiPdoType type)
        {
            this.Type = type;
            this.PdoEntries = new List<EcEsiInfoPdoEntry>();
            this.Exclude = new List<EcEsiInfoPdoExclude>();
            this.ExcludedSm = new List<uint>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a string that represents the current<see cref="EcEsiInfoPdo"/>
        /// </summary>
        /// <returns>string representing the current <see cref="EcEsiInfoPdo"/></returns>
        public override string ToString()
        {
            return Constants.SF_Sm + this.Sm + "]: '" + this.Name + "'; " + this.Type + " " + this.BitLen;
        }

        /// <summary>
        /// Total number of bits.
        /// </summary>
        public void CalcBitLen()
        {
            uint bitLen = 0;

            foreach (EcEsiInfoPdoEntry entry in this.PdoEntries)
            {
                bitLen += entry.BitLen;
            }

            this._bitlen = bitLen;
        }

        /// <summary>
        /// Retrieves the type information stored in the XPath node and saves
        /// this information into the parameters of this type.
        /// </summary>
        /// <param name="serInfo">reference to serialization specific parameters</param>
        /// <param name="node">the xpath node to retrieve the stored information from</param>
        /// <returns>True is successful.</returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, Constants.strErrMissingSerializationInfo))
            {
                return false;
            }

            if (DraneZa.Logger.InternalError.AssertArgument(node != null, Constants.strErrMissingNode))
            {
                return false;
            }

            string xmlFixed = node.GetAttribute(Constants.SF_Fixed, Constants.EMPTY_STRING);
            if (xmlFixed != string.Empty)
            {
                this.Fixed = EcXmlUtility.ParseBoolean(serInfo, xmlFixed);
            }

            string xmlMandatory = node.GetAttribute(Constants.SF_Mandatory, Constants.EMPTY_STRING);
            if (xmlMandatory != string.Empty)
            {
                this.Mandatory = EcXmlUtility.ParseBoolean(serInfo, xmlMandatory);
            }

            string xmlVirtual = node.GetAttribute(Constants.SF_Virtual, Constants.EMPTY_STRING);
            if (xmlVirtual != string.Empty)
            {
                this.Virtual = EcXmlUtility.ParseBoolean(serInfo, xmlVirtual);
            }

            string xmlSm = node.GetAttribute(Constants.SF_Sm, Constants.EMPTY_STRING);
            if (xmlSm != string.Empty)
            {
                this.Sm = EcXmlUtility.ParseUint(xmlSm, serInfo, node);
                if (this.Sm == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, Constants.strErrInvalidSm);
                }
            }

            string xmlSu = node.GetAttribute(Constants.SF_Su, Constants.EMPTY_STRING);
            if (xmlSu != string.Empty)
            {
                this.Su = EcXmlUtility.ParseUint(xmlSu, serInfo, node);
                if (this.Su == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, Constants.strErrInvalidSu);
                }
            }

            string xmlOsFac = node.GetAttribute(Constants.SF_OsFac, Constants.EMPTY_STRING);
            if (xmlOsFac != string.Empty)
            {
                this.OsFac = EcXmlUtility.ParseInt(xmlOsFac, null, null);
            }

            string xmlOsIndexInc = node.GetAttribute(Constants.SF_OsIndexInc, Constants.EMPTY_STRING);
            if (xmlOsIndexInc != string.Empty)
            {
                this.OsIndexInc = EcXmlUtility.ParseInt(xmlOsIndexInc, null, null);
            }

            string xmlOverwrittenByModule = node.GetAttribute(Constants.SF_OverwrittenByModule, Constants.EMPTY_STRING);
            if (xmlOverwrittenByModule != string.Empty)
            {
                this.OverwrittenByModule = EcXmlUtility.ParseBoolean(serInfo, xmlOverwrittenByModule);
            }

            string xmlSraParameter = node.GetAttribute(Constants.SF_SraParameter, Constants.EMPTY_STRING);
            if (xmlSraParameter != string.Empty)
            {
                this.SraParameter = EcXmlUtility.ParseBoolean(serInfo, xmlSraParameter);
            }

            string xmlSafetyPdoType = node.GetAttribute(Constants.SF_SafetyPdoType, Constants.EMPTY_STRING);
            if (xmlSafetyPdoType != string.Empty)
            {
                this.SafetyPdoType = EcEsiSafetyPdoTypeHelper.Parse(this.SafetyPdoType, xmlSafetyPdoType);
            }

            string xmlSafetyConnNumber = node.GetAttribute(Constants.SF_SafetyConnNumber, Constants.EMPTY_STRING);
            if (xmlSafetyConnNumber != string.Empty)
            {
                this.SafetyConnNumber = EcXmlUtility.ParseIntB(xmlSafetyConnNumber, serInfo, null);
            }

            /* Index with attributes */
            XPathNavigator index = node.SelectSingleNode(Constants.SN_Index);
            this.Index = EcXmlUtility.ParseHexInt(serInfo, index);
            string xmlDependOnSlot = index.GetAttribute(Constants.SF_DependOnSlot, Constants.EMPTY_STRING);
            if (xmlDependOnSlot != string.Empty)
            {
                this.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, xmlDependOnSlot);
            }

            string xmlDependOnSlotGroup = index.GetAttribute(Constants.SF_DependOnSlotGroup, Constants.EMPTY_STRING);
            if (xmlDependOnSlotGroup != string.Empty)
            {
                this.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, xmlDependOnSlotGroup);
            }

            this.Name = EcXmlUtility.ParseMultiLangText(node, Constants.SN_Name);

            XPathNodeIterator excludeNodes = node.Select(Constants.SN_Exclude);

            this.Exclude = EcEsiSerializeableList<EcEsiInfoPdoExclude>.DeserializeXml(serInfo, excludeNodes);

            this.PdoEntries = new List<EcEsiInfoPdoEntry>();
            XPathNodeIterator pdoentries = node.Select(Constants.SN_Entry);
            while (pdoentries.MoveNext())
            {
                EcEsiInfoPdoEntry entry = new EcEsiInfoPdoEntry();
                if (entry.DeserializeXml(serInfo, pdoentries.Current))
                {
                    this.PdoEntries.Add(entry);
                }
            }

            XPathNodeIterator excludedSms = node.Select(Constants.SN_ExcludedSm);
            while (excludedSms.MoveNext())
            {
                uint excludedSm = EcXmlUtility.ParseUint(serInfo, excludedSms.Current);
                this.ExcludedSm.Add(excludedSm);
            }

            return true;
        }

        /// <summary>
        /// Converts the current data entry into an equivalent xml node.
        /// </summary>
        /// <param name="writer">xml output stream</param>
        public void SerializeXml(XmlWriter writer)
        {
            string nodeName = Constants.EMPTY_STRING;
            switch (this.Type)
            {
                case EcEsiPdoType.EInput:
                    nodeName = Constants.SN_TxMappedObject;
                    break;
                case EcEsiPdoType.EOutput:
                    nodeName = Constants.SN_RxMappedObject;
                    break;
                case EcEsiPdoType.ESafetyParaMapping:
                    nodeName = Constants.SN_RxSafetyParaObject;
                    break;
            }

            writer.WriteStartElement(nodeName);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, Constants.SF_Fixed, this.Fixed);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, Constants.SF_Mandatory, this.Mandatory);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, Constants.SF_Virtual, this.Virtual);
            EcXmlUtility.WriteOptionalIntAttr(writer, Constants.SF_Sm, this.Sm);
            EcXmlUtility.WriteOptionalIntAttr(writer, Constants.SF_Su, this.Su);
            EcXmlUtility.WriteOptionalIntAttr(writer, Constants.SF_OsFac, this.OsFac);
            EcXmlUtility.WriteOptionalIntAttr(writer, Constants.SF_OsIndexInc, this.OsIndexInc);
            EcXmlUtility.WriteOptionalBoolAttr(writer, Constants.SF_OverwrittenByModule, this.OverwrittenByModule);
            EcXmlUtility.WriteOptionalBoolAttr(writer, Constants.SF_SraParameter, this.SraParameter);
            EcXmlUtility.WriteOptionalStringAttr(writer, Constants.SF_SafetyPdoType, this.SafetyPdoType != default(EcEsiSafetyPdoType) ? EcEsiSafetyPdoTypeHelper.GetName(this.SafetyPdoType) : null);
            EcXmlUtility.WriteOptionalIntAttr(writer, Constants.SF_SafetyConnNumber, this.SafetyConnNumber);
            writer.WriteStartElement(Constants.SN_Index);
            EcXmlUtility.WriteOptionalBoolAttr(writer, Constants.SF_DependOnSlot, this.DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, Constants.SF_DependOnSlotGroup, this.DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(this.Index));
            writer.WriteEndElement();
            EcXmlUtility.WriteMultiLangText(writer, Constants.SN_Name, this.Name);

            EcEsiSerializeableList<EcEsiInfoPdoExclude>.SerializeXml(writer, this.Exclude);

            EcEsiSerializeableList<EcEsiInfoPdoEntry>.SerializeXml(writer, this.PdoEntries);

            foreach (uint icExcludedSm in this.ExcludedSm)
            {
                writer.WriteElementString(Constants.SN_ExcludedSm, icExcludedSm.ToString());
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
