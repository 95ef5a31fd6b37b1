/*
 * Holds an ordered list of cyclic commands and serializes them as one frame element, writing each
 * command's MsuComment as an XML comment directly before that command's own output.
 */
using System.Collections.Generic;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    public class SyvoLioCyclicFrame : ISyvoLioSerializeable
    {
        public List<SyvoLioCyclicCommand> Commands { get; set; }

        public SyvoLioCyclicFrame()
        {
            Commands = new List<SyvoLioCyclicCommand>();
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            // Writes nothing and returns when the assertion helper returns true for either
            // argument check.
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelCyclicFrame);
            foreach (SyvoLioCyclicCommand cmd in Commands)
            {
                // A command with a null MsuComment gets no comment node, so only the commands that
                // carry a comment are annotated.
                if (cmd.MsuComment != null)
                    EcXmlUtility.WriteXmlComment(writer, cmd.MsuComment);

                cmd.GenerateXml(writer, serInfo);
            }
            writer.WriteEndElement();
        }
    }
}
