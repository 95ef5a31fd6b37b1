using System.Collections.Generic;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// One variable of the process image (element Variable of Inputs/Outputs).
    /// </summary>
    public class SyvoLioProcessImageVariable
    {
        public string Name { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Data type name as in the device description (e.g. UINT8); null for none.
        /// </summary>
        public string DataType { get; set; }

        public uint BitSize { get; set; }

        /// <summary>
        /// Bit offset of the variable in its image.
        /// </summary>
        public uint BitOffs { get; set; }

        internal void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelVariable);
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelName, Name ?? string.Empty);
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement(SyvoLioFileStrings.XmlLabelCommentCData);
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            if (!string.IsNullOrEmpty(DataType))
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelDataType, DataType);
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelBitSize, BitSize.ToString());
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelBitOffs, BitOffs.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The process image of the configuration: size and variables of the input and the output
    /// image (element ProcessImage).
    /// </summary>
    public class SyvoLioProcessImage : ISyvoLioSerializeable
    {
        public uint InputByteSize { get; set; }

        public uint OutputByteSize { get; set; }

        public List<SyvoLioProcessImageVariable> Inputs { get; set; }

        public List<SyvoLioProcessImageVariable> Outputs { get; set; }

        public SyvoLioProcessImage()
        {
            Inputs = new List<SyvoLioProcessImageVariable>();
            Outputs = new List<SyvoLioProcessImageVariable>();
        }

        private static void GenerateImage(XmlWriter writer, string tag, uint byteSize, List<SyvoLioProcessImageVariable> variables)
        {
            writer.WriteStartElement(tag);
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelByteSize, byteSize.ToString());
            foreach (SyvoLioProcessImageVariable variable in variables)
                variable.GenerateXml(writer);
            writer.WriteEndElement();
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelProcessImage);
            GenerateImage(writer, SyvoLioFileStrings.XmlLabelInputs, InputByteSize, Inputs);
            GenerateImage(writer, SyvoLioFileStrings.XmlLabelOutputs, OutputByteSize, Outputs);
            writer.WriteEndElement();
        }
    }
}
