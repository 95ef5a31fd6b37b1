/*
 * Models one initialization command as a list of state transitions, a raw byte payload and an
 * optional comment. DeserializeXml fills these from an XPath node, and SerializeXml writes them
 * back in the order transitions, data, comment. Both methods use the same string-table element
 * names, so output written here can be read back by DeserializeXml.
 */
namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;
    using DraneZa;

    /// <summary>
    /// Initialization commands sent to the salve on a certain state transition
    /// </summary>
    public class EcEsiInfoAoeInitCommand : IEcEsiSerializeable
    {
        /// <summary>
        /// Filled only by appending in DeserializeXml. The constructor's empty list lets a command
        /// with no transition elements serialize with none instead of hitting a null list.
        /// </summary>
        public List<EcEsiTransitionType> Transition { get; set; }

        public byte[] Data { get; set; }

        // customer stuff
        public string Comment { get; set; }

        public EcEsiInfoAoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            {
                // Each matching child is parsed in document order and appended. Nothing clears the
                // list first, so deserializing into the same instance twice accumulates duplicate
                // transitions.
                XPathNodeIterator it = node.Select(StringTable.GetString1762());
                while (it.MoveNext())
                {
                    EcEsiTransitionType tmp = EcEsiTransitionType.EUndef;
                    tmp = EcEsiTransitionTypeHelper.Parse(tmp, it.Current.Value);
                    this.Transition.Add(tmp);
                }
            }

            XPathNavigator it1 = node.SelectSingleNode(StringTable.GetString1342());
            this.Data = EcXmlUtility.ParseHexBinary(it1.Value);

            XPathNavigator it2 = node.SelectSingleNode(StringTable.GetString1018());
            if (it2 != null)
            {
                this.Comment = it2.Value;
            } // if

            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement(StringTable.GetString1254());
            {
                foreach (EcEsiTransitionType transition in this.Transition)
                {
                    writer.WriteElementString(StringTable.GetString1762(), EcEsiTransitionTypeHelper.GetName(transition));
                } // foreach

                writer.WriteElementString(StringTable.GetString1342(), EcXmlUtility.ToHexBinary(this.Data));
                
                // A null comment and an empty comment both produce no element, so an empty comment
                // read from XML is not written back.
                if(!string.IsNullOrEmpty(this.Comment))
                {
                    writer.WriteStartElement(StringTable.GetString1018());
                    // CDATA writes the comment text without escaping characters such as angle
                    // brackets.
                    writer.WriteCData(this.Comment);
                    writer.WriteEndElement();
                } // if
            }
            writer.WriteEndElement();
        }
    }
}
