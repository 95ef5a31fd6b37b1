namespace SolreDor.Xml.Esi {
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.XPath;
    using DraneZa.Logger;
    using App.Strings;

    /// <summary>
    /// Class representing exclusion data of PDO
    /// </summary>
    public class EcEsiInfoPdoExclude : IEcEsiSerializeable {
        #region IEcEsiSerializeable
        // ReSharper disable UseObjectOrCollectionInitializer
        /// <summary>
        /// This method deserializes exclusion data from an XML structure
        /// </summary>
        /// <param name="serInfo">This parameter contains additional data for deserialization</param>
        /// <param name="node">This parameter contains the XPathNavigator, where the information is read from</param>
        /// <returns>This return value indicates if deserialization was successful</returns>
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"), SuppressMessage("Microsoft.Usage", "CA2204")]
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node) {
            if (InternalError.AssertArgument(serInfo != null, StringTable.GetString1763())) return false;
            if (InternalError.AssertArgument(node != null, StringTable.GetString1764())) return false;
            var dev = node.GetAttribute(StringTable.GetString1776(), StringTable.GetString58());
            if (dev != string.Empty) {
                DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, dev);
            }
            var src = node.GetAttribute(StringTable.GetString1777(), StringTable.GetString58());
            if (src != string.Empty) {
                DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, src);
            }

            Index = EcXmlUtility.ParseHexInt(serInfo, node);
            if (Index == uint.MaxValue) {
                EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1834());
                return false;
            }
            return true;
        }
        // ReSharper restore UseObjectOrCollectionInitializer

        /// <summary>
        /// This method serializes exclusion data to an XML structure
        /// </summary>
        /// <param name="writer">This parameter contains the XmlWriter which is used for serialization</param>
        public void SerializeXml(XmlWriter writer) {
            writer.WriteStartElement(StringTable.GetString1835());
            EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1776(), DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1777(), DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();
        }
        #endregion

        public uint Index { get; set; }
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotGroup { get; set; }
    }
}
