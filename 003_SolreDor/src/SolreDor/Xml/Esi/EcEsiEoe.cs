/*
 * Reads and writes a slave's EoE mailbox description and its EoE init commands, moving data
 * between XPath nodes and an XmlWriter. EcEsiInfoMailboxEoe handles three optional boolean
 * attributes. It hands the EoeInitCmd children to EcEsiSerializeableList, which calls each
 * EcEsiInfoEoeInitCommand's own DeserializeXml and SerializeXml. An attribute that is absent
 * leaves its property at false. A command is written as Transition elements, then EoeType, then
 * Data, then an optional Comment.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoMailboxEoe : IEcEsiSerializeable
    {
        public EcEsiConfigSlave Configuration { get; set; }
        public bool IpAddressAssigned { get; set; }
        public bool VirtualMacAddressAssigned { get; set; }
        public bool TimeStampSupported { get; set; }
        public List<EcEsiInfoEoeInitCommand> EoEInitCommands { get; set; }
        /// <summary>
        /// Starts EoEInitCommands as an empty list, so SerializeXml can run before any XML has been
        /// read.
        /// </summary>
        public EcEsiInfoMailboxEoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            this.EoEInitCommands = new List<EcEsiInfoEoeInitCommand>();
        }
        public void SerializeXml(XmlWriter writer)
        {
            // AssertArgument returns true when its condition fails, so a null writer makes the
            // method return without writing anything.
            if (Logger.InternalError.AssertArgument(writer != null, "writer"))
            {
                return;
            }
            writer.WriteStartElement("EoE");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "IP", this.IpAddressAssigned);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "MAC", this.VirtualMacAddressAssigned);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "TimeStamp", this.TimeStampSupported);
            // Each command writes its own EoeInitCmd element inside the open EoE element.
            EcEsiSerializeableList<EcEsiInfoEoeInitCommand>.SerializeXml(writer, this.EoEInitCommands);
            writer.WriteEndElement();
        }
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
            // GetAttribute returns an empty string for a missing attribute, so each check keeps
            // the current value instead of parsing nothing.
            string ipAddrAttr = node.GetAttribute("IP", string.Empty);
            if (ipAddrAttr != string.Empty)
            {
                this.IpAddressAssigned = EcXmlUtility.ParseBoolean(serInfo, ipAddrAttr);
            }
            string virtualMacAttr = node.GetAttribute("MAC", string.Empty);
            if (virtualMacAttr != string.Empty)
            {
                this.VirtualMacAddressAssigned = EcXmlUtility.ParseBoolean(serInfo, virtualMacAttr);
            }
            string timeStampSupportedAttr = node.GetAttribute("TimeStamp", string.Empty);
            if (timeStampSupportedAttr != string.Empty)
            {
                this.TimeStampSupported = EcXmlUtility.ParseBoolean(serInfo, timeStampSupportedAttr);
            }
            // The loaded list replaces whatever EoEInitCommands held before; it is not appended
            // to.
            XPathNodeIterator eoeInitCommandIt = node.Select("EoeInitCmd");
            this.EoEInitCommands = EcEsiSerializeableList<EcEsiInfoEoeInitCommand>.DeserializeXml(serInfo, eoeInitCommandIt);
            return true;
        }
    }
    public class EcEsiInfoEoeInitCommand : IEcEsiSerializeable
    {
        public List<EcEsiTransitionType> Transition { get; set; }

        public EEsiEoeFrameType EsiEoeFrameType { get; set; }

        public byte[] Data { get; set; }

        public string Comment { get; set; }

        public EcEsiInfoEoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Each Transition element is parsed from an EUndef start and appended. The list is not
            // cleared first, so calling this twice on one instance accumulates entries.
            var transitionIt = node.Select("Transition");
            while (transitionIt.MoveNext())
            {
                EcEsiTransitionType transitionType = EcEsiTransitionType.EUndef;
                transitionType = EcEsiTransitionTypeHelper.Parse(transitionType, transitionIt.Current.Value);
                this.Transition.Add(transitionType);
            }
            XPathNavigator eoeTypeNode = node.SelectSingleNode("EoeType");
            // A uint.MaxValue result from ParseUint is treated as no usable value, and the frame
            // type is left untouched.
            uint eoeFrameType = EcXmlUtility.ParseUint(serInfo, eoeTypeNode);
            if (eoeFrameType != uint.MaxValue)
            {
                // Only 0, 1, 2 and 4 are accepted. Any other number, such as 3, leaves
                // EsiEoeFrameType at its prior value, which on a new instance is the enum's zero
                // value.
                switch (eoeFrameType)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 4:
                        this.EsiEoeFrameType = (EEsiEoeFrameType)eoeFrameType;
                        break;
                }
            }
            XPathNavigator initDataNode = node.SelectSingleNode("Data");
            // The Data element holds hex text, which ParseHexBinary turns into the command's
            // bytes.
            this.Data = EcXmlUtility.ParseHexBinary(initDataNode.Value);
            XPathNavigator commentNode = node.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                this.Comment = commentNode.Value;
            }
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("EoeInitCmd");

            foreach (var transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcEsiTransitionTypeHelper.GetName(transition));
            }
            // The frame type is written as its numeric value, the same form the reader accepts.
            writer.WriteElementString("EoeType", ((uint)this.EsiEoeFrameType).ToString());
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(this.Data));

            // The comment is written as CDATA and only when it is non-empty, so an absent or empty
            // comment produces no element.
            if (!string.IsNullOrEmpty(this.Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(this.Comment);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
