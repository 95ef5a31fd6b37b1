using System.Collections.Generic;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// One EtherCAT command of a cyclic frame (element Cmd of Frame).
    /// </summary>
    public class SyvoLioCyclicCommand : ISyvoLioSerializeable
    {
        /// <summary>
        /// Comment written in front of the command element (e.g. the master sync unit it serves);
        /// null for none.
        /// </summary>
        public string MsuComment { get; set; }

        /// <summary>
        /// States in which the command is sent.
        /// </summary>
        public List<SyvoLioStateType> States { get; set; }

        public string Comment { get; set; }

        public SyvoLioCommandType Cmd { get; set; }

        /// <summary>
        /// Position or configured address; with Ado it replaces the logical address Addr.
        /// </summary>
        public uint? Adp { get; set; }

        public uint? Ado { get; set; }

        /// <summary>
        /// Logical address of the command (LRD, LWR, LRW, BRD...).
        /// </summary>
        public uint Addr { get; set; }

        public byte[] Data { get; set; }

        public uint DataLength { get; set; }

        /// <summary>
        /// Expected working counter.
        /// </summary>
        public uint? Cnt { get; set; }

        /// <summary>
        /// Byte offset of the command data in the input and output process image.
        /// </summary>
        public uint? InputOffs { get; set; }

        public uint? OutputOffs { get; set; }

        public SyvoLioCyclicCommand()
        {
            States = new List<SyvoLioStateType>();
        }

        internal static string GetStateName(SyvoLioStateType state)
        {
            switch (state)
            {
                case SyvoLioStateType.EInit: return SyvoLioFileStrings.XmlValStateInit;
                case SyvoLioStateType.EPreop: return SyvoLioFileStrings.XmlValStatePreop;
                case SyvoLioStateType.ESafeop: return SyvoLioFileStrings.XmlValStateSafeop;
                case SyvoLioStateType.EOp: return SyvoLioFileStrings.XmlValStateOp;
                default: return null;
            }
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelCyclicCommand);
            foreach (SyvoLioStateType state in States)
            {
                string name = GetStateName(state);
                if (name != null)
                    writer.WriteElementString(SyvoLioFileStrings.XmlLabelState, name);
            }
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement(SyvoLioFileStrings.XmlLabelCommentCData);
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelCmd, ((uint)Cmd).ToString());
            if (Adp.HasValue && Ado.HasValue)
            {
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelAdp, Adp.ToString());
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelAdo, Ado.ToString());
            }
            else
            {
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelAddr, Addr.ToString());
            }
            if (Data == null || Data.Length == 0)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelDataLength, DataLength.ToString());
            else
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelData, EcXmlUtility.ToHexBinary(Data));
            if (Cnt.HasValue)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelCnt, Cnt.ToString());
            if (InputOffs.HasValue)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelInputOffs, InputOffs.ToString());
            if (OutputOffs.HasValue)
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelOutputOffs, OutputOffs.ToString());
            writer.WriteEndElement();
        }
    }
}
