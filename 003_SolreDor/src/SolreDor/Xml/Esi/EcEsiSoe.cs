/*
 * Reads and writes a slave's SoE mailbox description: a channel count and a list of SoE init
 * commands. EcEsiInfoMailboxSoe passes the SoeInitCmd nodes to
 * EcEsiInfoSoeInitCommand.DeserializeList, which parses each command and drops any marked
 * Disabled. On writing, each command emits its own SoeInitCmd element inside SoE. A command
 * carries optional Fixed and Disabled flags, a channel, transitions, an Idn, hex data and a
 * comment.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoMailboxSoe : IEcEsiSerializeable
    {
        public EcEsiConfigSlave Configuration { get; set; }
        public uint ChannelCount { get; set; }
        public List<EcEsiInfoSoeInitCommand> SoEInitCommands { get; set; }

        public EcEsiInfoMailboxSoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            this.SoEInitCommands = new List<EcEsiInfoSoeInitCommand>();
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

            string chnCountAttr = node.GetAttribute("ChannelCount", string.Empty);
            // A missing ChannelCount attribute means one channel. Otherwise the attribute text is
            // parsed.
            this.ChannelCount = chnCountAttr == string.Empty ? 1 : EcXmlUtility.ParseUint(chnCountAttr, serInfo, node);

            XPathNodeIterator soeInitCommandIt = node.Select("SoeInitCmd");
            // Parsed commands are appended to the existing list, which is not cleared first.
            EcEsiInfoSoeInitCommand.DeserializeList(serInfo, this.SoEInitCommands, soeInitCommandIt);

            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer"))
            {
                return;
            }
            writer.WriteStartElement("SoE");
            EcXmlUtility.WriteOptionalIntAttr(writer, "ChannelCount", this.ChannelCount);

            foreach (var command in this.SoEInitCommands)
            {
                command.SerializeXml(writer);
            }

            writer.WriteEndElement();
        }
    }

    public class EcEsiInfoSoeInitCommand : IEcEsiSerializeable
    {
        /// <summary>
        /// Null when the Fixed attribute is absent. SerializeXml writes it only when set, using
        /// bool.ToString, which gives "True" or "False".
        /// </summary>
        public bool? Fixed { get; set; }

        /// <summary>
        /// The channel can come from an attribute or from a child element; DeserializeXml decides
        /// which value is kept.
        /// </summary>
        public uint Chn { get; set; }

        public bool? Disabled { get; set; }

        public List<EcEsiTransitionType> Transition { get; set; }

        public uint Idn { get; set; }

        public byte[] Data { get; set; }

        public string Comment { get; set; }

        public EcEsiInfoSoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
        }

        /// <summary>
        /// Returns the stored list itself, so changes the caller makes affect this command.
        /// </summary>
        public List<EcEsiTransitionType> GetTransitions()
        {
            return this.Transition;
        }

        internal static void DeserializeList(EcEsiSerializationInfo serInfo, List<EcEsiInfoSoeInitCommand> soeInitCommands, XPathNodeIterator it)
        {
            while (it.MoveNext())
            {
                var soeInit = new EcEsiInfoSoeInitCommand();
                if (soeInit.DeserializeXml(serInfo, it.Current))
                {
                    // Only an explicit Disabled of true drops a command; null or false keeps it.
                    // DeserializeXml always returns true, so Disabled is the only reason a command
                    // is left out.
                    if (soeInit.Disabled.HasValue && soeInit.Disabled.Value)
                    {
                        continue;
                    }
                    soeInitCommands.Add(soeInit);
                }
            }
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            string fixedAttr = node.GetAttribute("Fixed", string.Empty);
            if (fixedAttr != string.Empty)
            {
                this.Fixed = EcXmlUtility.ParseBoolean(fixedAttr);
            }

            string chnAttr = node.GetAttribute("Chn", string.Empty);
            if (chnAttr != string.Empty)
            {
                this.Chn = EcXmlUtility.ParseUint(chnAttr, serInfo, node);
            }

            XPathNodeIterator it = node.Select("Transition");
            while (it.MoveNext())
            {
                EcEsiTransitionType transitionType = EcEsiTransitionType.EUndef;
                transitionType = EcEsiTransitionTypeHelper.Parse(transitionType, it.Current.Value);
				this.Transition.Add(transitionType);
            }
            XPathNavigator idnNode = node.SelectSingleNode("Idn");
            // uint.MaxValue from ParseUint marks an unreadable Idn. An error is reported, but
            // parsing continues and the command is kept with Idn set to uint.MaxValue.
            this.Idn = EcXmlUtility.ParseUint(serInfo, idnNode);
            if( this.Idn == uint.MaxValue )
            {
                EcXmlUtility.ReportEsiError(serInfo, idnNode, Resource.ESIError_MalformedHex);
            }

            XPathNavigator dataNode = node.SelectSingleNode("Data");
            if (dataNode != null)
            {
                this.Data = EcXmlUtility.ParseHexBinary(dataNode.Value);
            }

            XPathNavigator commentNode = node.SelectSingleNode("Comment");
            if (commentNode != null)
            {
                this.Comment = commentNode.Value;
            }

            // The Chn child element is read after the attribute, so when both exist the element's
            // value wins. It is parsed without serInfo or node context.
            XPathNavigator chnNode = node.SelectSingleNode("Chn");
            if( chnNode != null )
            {
                this.Chn = EcXmlUtility.ParseUint(chnNode.Value, null, null);
            }

            XPathNavigator disabledNode = node.SelectSingleNode("Disabled");
            if (disabledNode != null)
            {
                // Disabled is only recorded here. DeserializeList acts on it, and SerializeXml
                // does not write it back.
                this.Disabled = EcXmlUtility.ParseBoolean(disabledNode.Value);
            }
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("SoeInitCmd");
            if (this.Fixed != null)
                writer.WriteAttributeString("Fixed", this.Fixed.Value.ToString());
            // The element layout is Fixed and Chn attributes, then Transition elements, Idn, Data
            // and an optional Comment.
            EcXmlUtility.WriteOptionalIntAttr(writer, "Chn", this.Chn);

            foreach (var transition in this.Transition)
            {
                writer.WriteElementString("Transition", EcEsiTransitionTypeHelper.GetName(transition));
            }
            writer.WriteElementString("Idn", this.Idn.ToString());
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(this.Data));
            // The comment is written as CDATA and only when it is non-empty.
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
