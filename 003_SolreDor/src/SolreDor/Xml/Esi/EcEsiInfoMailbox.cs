namespace SolreDor.Xml.Esi
{
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;

    /// <summary>
    /// (Conditional) Parent element of document element Mailbox which contains AoE, CoE, EoE and VoE element
    /// </summary>
    public class EcEsiInfoMailbox : IEcEsiSerializeable
    {
        public EcEsiConfigSlave Configuration { get; set; }

        /// <summary>
        /// Attribute "DataLinkLayer" of document element Mailbox
        /// </summary>
        public bool? DataLinkLayer { get; set; }

        /// <summary>
        /// Determine whether the slave mailbox supports the "MBoxState" feature
        /// </summary>
        /// <value><c>true</c> in case of success, <c>false</c> otherwise.</value>
        public bool MboxStateSupported
        {
            get
            {
                if ((this.Configuration == null) || (this.Configuration.Information == null) || 
                    (this.Configuration.Information.Fmmus == null))
                {
                    return false;
                }
                return (EcEsiInfoFmmu.LookupFirstOf(this.Configuration.Information.Fmmus, EcEsiFmmuType.EMboxstate) != -1);
            }
        }

        /// <summary>
        /// (Conditional) document element "AoE"
        /// </summary>
        public EcEsiInfoMailboxAoe Aoe { get; set; }

        /// <summary>
        /// (Conditional) document element "EoE"
        /// </summary>
        public EcEsiInfoMailboxEoe Eoe { get; set; }

        /// <summary>
        /// (Conditional) document element "CoE"
        /// </summary>
        public EcEsiInfoMailboxCoe Coe { get; set; }

        /// <summary>
        /// (Conditional) document element "Foe"
        /// </summary>
        public EcEsiInfoMailboxFoe Foe { get; set; }

        /// <summary>
        /// (Conditional) document element "SoE"
        /// </summary>
        public EcEsiInfoMailboxSoe Soe { get; set; }

        /// <summary>
        /// (Conditional) document element "VoE"
        /// </summary>
        public EcEsiInfoMailboxVoe Voe { get; set; }

        #region [Public Constructors]
        /// <summary>
        /// Initializes a new instance of <see cref="EcEsiInfoMailbox"/>
        /// </summary>
        /// <param name="slave">
        /// Slave configuration
        /// </param>
        public EcEsiInfoMailbox(EcEsiConfigSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, StringTable.GetString1756()))
            {
                return;
            }
            this.Configuration = slave;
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
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
            {
                return false;
            }

            string dataLinkLayer = node.GetAttribute(StringTable.GetString1757(), StringTable.GetString58());
            if (dataLinkLayer != string.Empty)
            { // <Mailbox DataLinkLayer="true">
                this.DataLinkLayer = EcXmlUtility.ParseBoolean(serInfo, dataLinkLayer);
            }

            {
                XPathNavigator aoe = node.SelectSingleNode(StringTable.GetString349());
                if (aoe != null)
                { // <Mailbox DataLinkLayer="false"><AoE>
                    EcEsiInfoMailboxAoe object_ = new EcEsiInfoMailboxAoe(serInfo.SlaveConfiguration);
                    if (object_.DeserializeXml(serInfo, aoe))
                    {
                        this.Aoe = object_;
                    }
                }
            }

            {
                XPathNavigator eoe = node.SelectSingleNode(StringTable.GetString350());
                if (eoe != null)
                { // <Mailbox DataLinkLayer="true"><EoE>
                    EcEsiInfoMailboxEoe object_ = new EcEsiInfoMailboxEoe(serInfo.SlaveConfiguration);
                    if (object_.DeserializeXml(serInfo, eoe))
                    {
                        this.Eoe = object_;
                    }
                } //if
            }

            {
                XPathNavigator coe = node.SelectSingleNode(StringTable.GetString932());
                if (coe != null)
                { // <Mailbox DataLinkLayer="true"><CoE>
                    EcEsiInfoMailboxCoe object_ = new EcEsiInfoMailboxCoe(serInfo.SlaveConfiguration);
                    if (object_.DeserializeXml(serInfo, coe))
                    {
                        this.Coe = object_;
                    }
                } //if
            }

            {
                XPathNavigator foe = node.SelectSingleNode(StringTable.GetString351());
                if (foe != null)
                { // <Mailbox DataLinkLayer="true"><FoE>
                    EcEsiInfoMailboxFoe object_ = new EcEsiInfoMailboxFoe(serInfo.SlaveConfiguration);
                    if (object_.DeserializeXml(serInfo, foe))
                    {
                        this.Foe = object_;
                    }
                } //if
            }
            
            {
                XPathNavigator soe = node.SelectSingleNode(StringTable.GetString352());
                if (soe != null)
                { // <Mailbox DataLinkLayer="true"><SoE>
                    EcEsiInfoMailboxSoe object_ = new EcEsiInfoMailboxSoe(serInfo.SlaveConfiguration);
                    if (object_.DeserializeXml(serInfo, soe))
                    {
                        this.Soe = object_;
                    } // if
                } // if
            }

            {
                XPathNavigator voe = node.SelectSingleNode(StringTable.GetString353());
                if (voe != null)
                { // <Mailbox DataLinkLayer="true"><VoE>
                    EcEsiInfoMailboxVoe object_ = new EcEsiInfoMailboxVoe(serInfo.SlaveConfiguration);
                    if (object_.DeserializeXml(serInfo, voe))
                    {
                        this.Voe = object_;
                    }
                } //if
            }

            return true;
        }

        /// <summary>
        /// Generic serialization method
        /// </summary>
        /// <param name="writer">
        /// The <see cref="XmlWriter"/> to (de-)serialize from (to)
        /// </param>
        public void SerializeXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.GetString1758()))
            {
                return;
            }

            writer.WriteStartElement(StringTable.GetString1079());
            {
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1757(), this.DataLinkLayer);

                if (this.Aoe != null)
                {
                    this.Aoe.SerializeXml(writer);
                }
                if (this.Eoe != null)
                {
                    this.Eoe.SerializeXml(writer);
                }
                if (this.Coe != null)
                {
                    this.Coe.SerializeXml(writer);
                }
                if (this.Foe != null)
                {
                    this.Foe.SerializeXml(writer);
                }
                if (this.Soe != null)
                {
                    this.Soe.SerializeXml(writer);
                }
                if (this.Voe != null)
                {
                    this.Voe.SerializeXml(writer);
                }
            }
            writer.WriteEndElement();
        }
    }
}
