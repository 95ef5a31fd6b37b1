namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;

    public class EcEsiInfoFmmu : IEcEsiSerializeable
    {
        public EcEsiFmmuType Type { get; set; }
        public uint? Sm { get; set; }
        public uint? Su { get; set; }

        /// <summary>
        /// Searches specified Fmmu type contained in the specified fmmu list
        /// </summary>
        /// <param name="fmmuList">
        /// Fmmu list
        /// </param>
        /// <param name="type">Fmmu type
        /// </param>
        public static int LookupFirstOf(List<EcEsiInfoFmmu> fmmuList, EcEsiFmmuType type)
        {
            if (fmmuList == null)
            {
                return -1;
            }
            int i = 0;
            foreach (EcEsiInfoFmmu fmmu in fmmuList)
            {
                if (fmmu != null && fmmu.Type == type)
                {
                    return i;
                }
                ++i;
            }
            return -1;
        }

        /// <summary>
        /// Give the String representation of the object, which in this case is just its FMMU type
        /// </summary>
        /// <returns>
        /// String representation of the object, which is always the FMMU type
        /// </returns>
        public override string ToString()
        {
            return this.Type.ToString();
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
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            string aSm = node.GetAttribute(StringTable.Text585(), StringTable.GetString58());
            if (aSm != string.Empty)
            {
                this.Sm = EcXmlUtility.ParseHexInt(aSm, serInfo, node);
                if (this.Sm == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1754());
                }
            }

            string strU = node.GetAttribute(StringTable.GetString1078(), StringTable.GetString58());
            if (strU != string.Empty)
            {
                this.Su = EcXmlUtility.ParseUint(strU, serInfo, node);
                if (this.Su == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1755());
                }
            }

            this.Type = EcEsiFmmuType.EUndefined;
            string text = node.Value;
            if (text == StringTable.GetString880())
                this.Type = EcEsiFmmuType.EOutputs;
            else if (text == StringTable.GetString881())
                this.Type = EcEsiFmmuType.EInputs;
            else if (text == StringTable.GetString882())
                this.Type = EcEsiFmmuType.EMboxstate;
            else
                this.Type = EcEsiFmmuType.EUndefined;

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
            writer.WriteStartElement(StringTable.GetString1077());

            EcXmlUtility.WriteOptionalIntAttr(writer, StringTable.Text585(), this.Sm);
            EcXmlUtility.WriteOptionalIntAttr(writer, StringTable.GetString1078(), this.Su);

            string text = StringTable.GetString883();
            switch (this.Type)
            {
                case EcEsiFmmuType.EOutputs:
                    text = StringTable.GetString880();
                    break;
                case EcEsiFmmuType.EInputs:
                    text = StringTable.GetString881();
                    break;
                case EcEsiFmmuType.EMboxstate:
                    text = StringTable.GetString882();
                    break;
            }
            writer.WriteValue(text);

            writer.WriteEndElement();
        }
    }
}
