/*
 * Represents a slave's VoE mailbox entry, which holds no data of its own. Writing produces an
 * empty VoE element, and reading reports success once serInfo is present.
 */
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoMailboxVoe : IEcEsiSerializeable
    {
        public EcEsiConfigSlave Configuration { get; set; }
        public EcEsiInfoMailboxVoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
        }
        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer"))
            {
                return;
            }
            writer.WriteStartElement("VoE");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Only serInfo is checked. The node is not used, so a null node still returns true.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo"))
            {
                return false;
            }
            return true;
        }
    }
}
