/*
 * Holds a sub-device's product code and revision number, plus the previous device and the port it
 * connects to. All four are nullable, and each is set only when its attribute is present and
 * non-empty. The codes are read with the hex parser and written through the hex attribute writer.
 * The two link fields are read with ParseUint and written through the integer attribute writer.
 * SerializeXml writes them as attributes of an Info element.
 */
using System;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Xml;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoSubDevice : IEcEsiSerializeable
    {
        #region Members
        public Nullable<UInt32> ProductCode
        {
            get;
            set;
        }

        public Nullable<UInt32> RevisionNo
        {
            get;
            set;
        }

        public Nullable<UInt32> PreviousDevice
        {
            get;
            set;
        }

        public Nullable<UInt32> PreviousPortNo
        {
            get;
            set;
        }
        #endregion Members

        #region Serialization
        public Boolean DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo != null"))
                return false;
            if (Logger.InternalError.AssertArgument(node != null, "node != null"))
                return false;

            // mandatory

            // product code
            String sValue = node.GetAttribute("ProductCode", "");
            // A missing or empty attribute leaves the property as it was, which is null on a new
            // instance, and no error is reported here.
            if (!String.IsNullOrEmpty(sValue))
                ProductCode = EcXmlUtility.ParseHexInt(sValue, serInfo);

            // revision no
            sValue = node.GetAttribute("RevisionNo", "");
            if (!String.IsNullOrEmpty(sValue))
                RevisionNo = EcXmlUtility.ParseHexInt(sValue, serInfo);

            // optional

            // previous device
            sValue = node.GetAttribute("PreviousDevice", "");
            // Read with ParseUint, not the hex parser used for the two codes above.
            if (!String.IsNullOrEmpty(sValue))
                PreviousDevice = EcXmlUtility.ParseUint(sValue, serInfo);
            
            // previous port nr
            sValue = node.GetAttribute("PreviousPortNr", "");
            // The attribute is named PreviousPortNr, and SerializeXml writes it under the same
            // name.
            if (!String.IsNullOrEmpty(sValue))
                PreviousPortNo = EcXmlUtility.ParseUint(sValue, serInfo);

            // The parse results are not checked, so this returns true whenever both arguments are
            // present.
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            // The attributes written next belong to this Info element, which is closed at the end.
            writer.WriteStartElement("Info");

            // mandatory

            // product code
            EcXmlUtility.WriteOptionalHexAttr(writer, "ProductCode", ProductCode);

            // revision no
            EcXmlUtility.WriteOptionalHexAttr(writer, "RevisionNo", RevisionNo);

            // optional 

            // previous device
            EcXmlUtility.WriteOptionalIntAttr(writer, "PreviousDevice", PreviousDevice);
            
            // previous port
            EcXmlUtility.WriteOptionalIntAttr(writer, "PreviousPortNr", PreviousPortNo);

            writer.WriteEndElement();
        }
        #endregion Serialization
    }
}
