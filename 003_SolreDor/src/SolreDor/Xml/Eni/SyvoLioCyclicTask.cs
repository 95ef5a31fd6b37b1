/*
 * Serializes one cyclic task as a single element: the optional header values come first, then
 * every frame in list order. Each optional value is emitted only when it is set, so a task with
 * nothing set writes an element that holds just its frames.
 */
using System.Collections.Generic;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    public class SyvoLioCyclicTask : ISyvoLioSerializeable
    {
        public string Comment { get; set; }
        /// <summary>
        /// These are nullable so that an absent value can be told apart from zero, and null
        /// suppresses the element entirely.
        /// </summary>
        public uint? CycleTime { get; set; }
        public uint? Priority { get; set; }
        public string TaskId { get; set; }

        public List<SyvoLioCyclicFrame> Frames { get; set; }

        public SyvoLioCyclicTask()
        {
            Frames = new List<SyvoLioCyclicFrame>();
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelCyclicTask);
            // The comment is written as a CDATA section inside its own element, so markup
            // characters in it are written as they are rather than escaped.
            if (Comment != null)
            {
                writer.WriteStartElement(SyvoLioFileStrings.XmlLabelCommentCData);
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            if (CycleTime.HasValue)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelCycleTime, CycleTime.ToString());
            if (Priority.HasValue)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelPriority, Priority.ToString());
            if (TaskId != null)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelTaskId, TaskId);

            foreach (SyvoLioCyclicFrame frame in Frames)
                frame.GenerateXml(writer, serInfo);

            writer.WriteEndElement();
        }
    }
}
