using System.Collections.Generic;
using System.Xml;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// Bit range of the slave in a logical frame (element Send or Recv of ProcessData).
    /// </summary>
    public class SyvoLioProcessDataRange
    {
        public uint BitStart { get; set; }

        public uint BitLength { get; set; }

        internal void GenerateXml(XmlWriter writer, string tag)
        {
            writer.WriteStartElement(tag);
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelBitStart, BitStart.ToString());
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelBitLength, BitLength.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Port of the previous slave this slave is connected to (element PreviousPort).
    /// </summary>
    public class SyvoLioPreviousPort
    {
        /// <summary>
        /// Set on the port that is used when several are given.
        /// </summary>
        public bool Selected { get; set; }

        public SyvoLioPortNumber Port { get; set; }

        /// <summary>
        /// Configured address of the previous slave.
        /// </summary>
        public uint PhysAddr { get; set; }

        internal static string GetPortName(SyvoLioPortNumber port)
        {
            switch (port)
            {
                case SyvoLioPortNumber.EPortA: return "A";
                case SyvoLioPortNumber.EPortB: return "B";
                case SyvoLioPortNumber.EPortC: return "C";
                case SyvoLioPortNumber.EPortD: return "D";
                default: return null;
            }
        }

        internal void GenerateXml(XmlWriter writer)
        {
            string port = GetPortName(Port);
            if (port == null)
                return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelPreviousPort);
            if (Selected)
                writer.WriteAttributeString(SyvoLioFileStrings.XmlAttribSelected, "1");
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelPort, port);
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelPhysAddr, PhysAddr.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The ENI element of one EtherCAT slave (element Slave of Config): identity and addresses,
    /// process data ranges, mailbox, init commands, topology, hot connect and DC settings.
    /// </summary>
    public class SyvoLioEniSlave : ISyvoLioSerializeable
    {
        public string Name { get; set; }

        /// <summary>
        /// Configured station address.
        /// </summary>
        public uint PhysAddr { get; set; }

        /// <summary>
        /// Auto-increment (position) address: 0 for the first slave, then counting down.
        /// </summary>
        public int AutoIncAddr { get; set; }

        /// <summary>
        /// Physics of the ports as in the device description (e.g. "YY"); null for none.
        /// </summary>
        public string Physics { get; set; }

        public uint VendorId { get; set; }

        public uint ProductCode { get; set; }

        public uint RevisionNo { get; set; }

        public uint SerialNo { get; set; }

        public List<SyvoLioProcessDataRange> Send { get; set; }

        public List<SyvoLioProcessDataRange> Recv { get; set; }

        /// <summary>
        /// Mailbox of the slave; null if it has none.
        /// </summary>
        public SyvoLioMailbox Mailbox { get; set; }

        public List<SyvoLioInitCommand> InitCommands { get; set; }

        public List<SyvoLioPreviousPort> PreviousPorts { get; set; }

        public SyvoLioHotConnect HotConnect { get; set; }

        public SyvoLioDc Dc { get; set; }

        public SyvoLioEniSlave()
        {
            Send = new List<SyvoLioProcessDataRange>();
            Recv = new List<SyvoLioProcessDataRange>();
            InitCommands = new List<SyvoLioInitCommand>();
            PreviousPorts = new List<SyvoLioPreviousPort>();
        }

        private void GenerateInfo(XmlWriter writer)
        {
            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelInfo);
            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelName);
            writer.WriteCData(Name ?? string.Empty);
            writer.WriteEndElement();
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelPhysAddr, PhysAddr.ToString());
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelAutoIncAddr, ((ushort)AutoIncAddr).ToString());
            if (!string.IsNullOrEmpty(Physics))
                writer.WriteElementString(SyvoLioFileStrings.XmlLabelPhysics, Physics);
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelVendorId, VendorId.ToString());
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelProductCode, EcXmlUtility.ToHexDec(ProductCode));
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelRevisionNo, EcXmlUtility.ToHexDec(RevisionNo));
            writer.WriteElementString(SyvoLioFileStrings.XmlLabelSerialNo, EcXmlUtility.ToHexDec(SerialNo));
            writer.WriteEndElement(); // Info
        }

        /// <see cref="ISyvoLioSerializeable.GenerateXml"/>
        public void GenerateXml(XmlWriter writer, SyvoLioSerializationInfo serInfo)
        {
            if (Logger.InternalError.AssertArgument(writer != null, Strings.BaseXmlParser_XmlWriterToStreamMustNotBeNull)) return;
            if (Logger.InternalError.AssertArgument(serInfo != null, Strings.BaseXmlParser_ISerializationInfoObjectMustNotBeNull)) return;

            writer.WriteStartElement(SyvoLioFileStrings.XmlLabelSlave);
            GenerateInfo(writer);

            // process data container is only written if the slave is part of a logical frame
            if (Send.Count != 0 || Recv.Count != 0)
            {
                writer.WriteStartElement(SyvoLioFileStrings.XmlLabelProcessData);
                foreach (SyvoLioProcessDataRange range in Send)
                    range.GenerateXml(writer, SyvoLioFileStrings.XmlLabelSend);
                foreach (SyvoLioProcessDataRange range in Recv)
                    range.GenerateXml(writer, SyvoLioFileStrings.XmlLabelRecv);
                writer.WriteEndElement();
            }

            if (Mailbox != null)
                Mailbox.GenerateXml(writer, serInfo);

            if (InitCommands.Count != 0)
            {
                writer.WriteStartElement(SyvoLioFileStrings.XmlLabelInitCmds);
                foreach (SyvoLioInitCommand cmd in InitCommands)
                    cmd.GenerateXml(writer, serInfo);
                writer.WriteEndElement();
            }

            foreach (SyvoLioPreviousPort port in PreviousPorts)
                port.GenerateXml(writer);

            if (HotConnect != null)
                HotConnect.GenerateXml(writer, serInfo);

            if (Dc != null)
                Dc.GenerateXml(writer, serInfo);

            writer.WriteEndElement(); // Slave
        }
    }
}
