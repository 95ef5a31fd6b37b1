/*
 * Holds a slave's identity (vendor id, vendor name, ESI file name and device data) and converts it
 * to and from XML. SerializeXml writes an outer element holding a vendor element and a file-name
 * element. DeserializeXml reads the same two children back from a navigator node and reports each
 * missing node or empty attribute through EcXmlUtility.ReportEsiError. DeviceData is neither
 * written nor read by these methods.
 */
using System.Xml;
using System.Xml.XPath;
using App.Strings;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiConfigSlaveId
    {
        public uint VendorId { get; set; }
        public EcEsiText VendorName { get; set; }
        public string EsiFileName { get; set; }
        public EcEsiDeviceData DeviceData { get; set; }

        /// <summary>
        /// The outer element is named with the same string table entry as the vendor id attribute.
        /// Returns without writing when AssertArgument returns true for the writer check.
        /// </summary>
        public void SerializeXml( XmlWriter writer )
        {
            if( Logger.InternalError.AssertArgument( writer != null, StringTable.GetString963() ) ) { return; }

            writer.WriteStartElement( StringTable.GetString913() );

            writer.WriteStartElement( StringTable.GetString912() );
            writer.WriteAttributeString( StringTable.GetString913(), VendorId.ToString() );
            // The name is read at code 1033, the code DeserializeXml uses to build it, so a round
            // trip keeps the text.
            writer.WriteValue( VendorName != null ? VendorName.Get( 1033 ) : StringTable.GetString58() );
            writer.WriteEndElement();

            writer.WriteElementString( StringTable.GetString964(), EsiFileName ?? StringTable.GetString58() );
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reading fills only the properties it finds and leaves the rest as they were.
        /// </summary>
        public void DeserializeXml( EcEsiSerializationInfo serInfo, XPathNavigator idNode )
        {
            if( Logger.InternalError.AssertArgument( idNode != null, StringTable.GetString965() ) ) { return; }

            var node = idNode.SelectSingleNode( StringTable.GetString912() );
            // A missing vendor node ends the method here, so the file name is not read either.
            if( node == null )
            {
                EcXmlUtility.ReportEsiError( serInfo, idNode, StringTable.GetString966() );
                return;
            }
            else
            {
                var value = node.GetAttribute( StringTable.GetString913(), StringTable.GetString58() );
                // An empty attribute is reported and VendorId keeps its previous value, but
                // VendorName is still set below.
                if( value == string.Empty )
                {
                    EcXmlUtility.ReportEsiError( serInfo, node, StringTable.GetString967() );
                }
                else
                {
                    VendorId = EcXmlUtility.ParseUint( value, serInfo, node );
                }
                VendorName = new EcEsiText( node.Value, 1033 );
            }

            node = idNode.SelectSingleNode( StringTable.GetString964() );
            if( node == null )
            {
                EcXmlUtility.ReportEsiError( serInfo, idNode, StringTable.GetString968() );
            }
            else
            {
                EsiFileName = node.Value;
            }
        }
    }
}
