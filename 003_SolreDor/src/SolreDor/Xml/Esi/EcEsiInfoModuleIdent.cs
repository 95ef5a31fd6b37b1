/*
 * Holds one module identifier from an XML element, together with a flag marking it as the slot's
 * default choice, and reads it from an XPath node or writes it back as a ModuleIdent element. The
 * identifier comes from the element's own content through the hex parser, while Default is set
 * only by an attribute that parses to a nonzero value.
 */
using System;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoModuleIdent : IEcEsiSerializeable
    {
        public UInt32 Ident
        {
            get;
            set;
        }

        public Boolean Default
        {
            get;
            set;
        }

        /// <summary>
        /// deserializes the XML data and fills the module tree
        /// </summary>
        /// <param name="serInfo">ESI serialization info</param>
        /// <param name="node">the xpath node to read from</param>
        public Boolean DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo != null"))
                return false;
            if (Logger.InternalError.AssertArgument(node != null, "node != null"))
                return false;

            String sValue = node.GetAttribute("Default", "");
            // A missing attribute reads as an empty string, so Default keeps its prior value,
            // which is false on a new instance.
            if (sValue != String.Empty)
            {
                // Any nonzero parse result sets Default; zero leaves it unchanged.
                if (EcXmlUtility.ParseHexInt(sValue, serInfo, node) != 0)
                    Default = true;
            }

            System.Nullable<UInt32> ident = EcXmlUtility.ParseHexIntB(serInfo, node);
            // A null result means the content did not parse, so the error is reported, Ident is
            // left untouched and false is returned.
            if (ident == null)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Failed to parse module ident");
                return false;
            }
            Ident = (UInt32)ident;

            return true;
        }

        /// <summary>
        /// writes the ESI data in XML format
        /// </summary>
        /// <param name="writer">the XML writer</param>
        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer != null"))
                return;

            writer.WriteStartElement("ModuleIdent");

            EcXmlUtility.WriteOptionalBoolAttr(writer, "Default", Default);
            
            // WriteValue is given an Int64, which holds every UInt32 value, so the identifier is
            // written as decimal text with no loss.
            writer.WriteValue((Int64)Ident);

            writer.WriteEndElement();
        }
    }
}
