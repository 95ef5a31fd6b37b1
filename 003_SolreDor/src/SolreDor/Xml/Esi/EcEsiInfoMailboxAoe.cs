namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;
    using DraneZa;
    using Logger = DraneZa.Logger;

    /// <summary>
    /// Child element of document element "Mailbox"
    /// </summary>
    public class EcEsiInfoMailboxAoe : IEcEsiSerializeable
    {
        public EcEsiConfigSlave Configuration { get; set; }

        /// <summary>
        /// (Conditional) attribute of child element "Aoe"
        /// </summary>
        public bool AdsRouter { get; set; }

        /// <summary>
        /// (Conditional) attribute of child element "Aoe"
        /// </summary>
        public bool GenerateOwnNetId { get; set; }

        /// <summary>
        /// (Conditional) attribute of child element "Aoe"
        /// </summary>
        public bool InitializeOwnNetId { get; set; }

        /// <summary>
        /// (Conditional) child element of E"Aoe"
        /// </summary>
        public List<EcEsiInfoAoeInitCommand> AoEInitCommands { get; set; }

        public EcEsiInfoMailboxAoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            this.AoEInitCommands = new List<EcEsiInfoAoeInitCommand>();
        }

        /// <summary>
        /// Generic serialization method
        /// </summary>
        /// <param name="writer">
        /// The <see cref="XmlWriter"/> to (de-)serialize from (to)
        /// </param>
        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.GetString963()))
            {
                return;
            }
            writer.WriteStartElement(StringTable.GetString349());
            {
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1759(), this.AdsRouter);
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1760(), this.GenerateOwnNetId);
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1761(), this.InitializeOwnNetId);                
                EcEsiSerializeableList<EcEsiInfoAoeInitCommand>.SerializeXml(writer, this.AoEInitCommands);                
            }
            writer.WriteEndElement();
        }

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
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.GetString1075()))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, StringTable.GetString1718()))
            {
                return false;
            }
            {
                string ng = node.GetAttribute(StringTable.GetString1759(), StringTable.GetString58());
                if (ng != string.Empty)
                { // Mailbox><AoE AdsRouter
                    this.AdsRouter = EcXmlUtility.ParseBoolean(serInfo, ng);
                }

                ng = node.GetAttribute(StringTable.GetString1760(), StringTable.GetString58());
                if (ng != string.Empty)
                { // Mailbox><AoE GenerateOwnNetId
                    this.GenerateOwnNetId = EcXmlUtility.ParseBoolean(serInfo, ng);
                }

                ng = node.GetAttribute(StringTable.GetString1761(), StringTable.GetString58());
                if (ng != string.Empty)
                { // Mailbox><AoE InitializeOwnNetId
                    this.InitializeOwnNetId = EcXmlUtility.ParseBoolean(serInfo, ng);
                }

                XPathNodeIterator it = node.Select(StringTable.GetString1254());
                this.AoEInitCommands = EcEsiSerializeableList<EcEsiInfoAoeInitCommand>.DeserializeXml(serInfo, it);
            }
            return true;
        }
    }
}
