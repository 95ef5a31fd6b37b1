/*
 * Represents a slave's FoE mailbox entry, which holds no data of its own. Writing produces an
 * empty FoE element, and reading only checks its arguments and reports success. The slave passed
 * to the constructor is kept in Configuration.
 */
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoMailboxFoe : IEcEsiSerializeable
    {
        public EcEsiConfigSlave Configuration { get; set; }
        public EcEsiInfoMailboxFoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
        }
        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer"))
            {
                return;
            }
            writer.WriteStartElement("FoE");
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns false only when serInfo or node is null. The node's content is never read.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo"))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, "navigator"))
            {
                return false;
            }
            return true;
        }
    }
}
