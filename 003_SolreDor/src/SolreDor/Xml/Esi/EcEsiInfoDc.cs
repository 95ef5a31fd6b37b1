namespace SolreDor.Xml.Esi {
    using System.Collections.Generic;

    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Definition of Distributed Clocks in Slaves
    /// </summary>
    public class EcEsiInfoDc : IEcEsiSerializeable
    {
        /// <summary>
        /// Gets or sets the information slave.
        /// </summary>
        public EcEsiInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [unknown frmw].
        /// </summary>
        public bool UnknownFrmw { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [unknown64 bit].
        /// </summary>
        public bool Unknown64Bit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [external ref clock].
        /// </summary>
        public bool ExternalRefClock { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [time loop control only].
        /// </summary>
        public bool? TimeLoopControlOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [potential ref clock].
        /// </summary>
        public bool? PotentialRefClock { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the [activated as potential ref clock].
        /// </summary>
        public bool ActivatedAsPotentialRefClock { get; set; }

        /// <summary>
        /// Gets or sets the op modes.
        /// </summary>
        public List<EcEsiInfoDcOpMode> OpModes { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEsiInfoDc"/> class.
        /// </summary>
        /// <param name="slave">The slave.</param>
        public EcEsiInfoDc(EcEsiInfoSlave slave)
        {
            InformationSlave = slave;
        }
    
        /// <summary>
        /// Updates this instance.
        /// </summary>
        public void Update()
        {

        }

        /// <summary>
        /// Deserializes the XML.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
                return false;

            string unknownFrmw = node.GetAttribute("UnknownFRMW", string.Empty);
            if (unknownFrmw != string.Empty)
                UnknownFrmw = EcXmlUtility.ParseBoolean(serInfo, unknownFrmw);

            string unknown64Bit = node.GetAttribute("System64BitTime", string.Empty);
            if (unknown64Bit != string.Empty)
                Unknown64Bit = EcXmlUtility.ParseBoolean(serInfo, unknown64Bit);

            string externalRefClock = node.GetAttribute("ExternalRefClock", string.Empty);
            if (externalRefClock != string.Empty)
                ExternalRefClock = EcXmlUtility.ParseBoolean(serInfo, externalRefClock);

            string timeLoopControl = node.GetAttribute("TimeLoopControlOnly", string.Empty);
            if (timeLoopControl != string.Empty)
                TimeLoopControlOnly = EcXmlUtility.ParseBoolean(serInfo, timeLoopControl);

            string potentialRefClock = node.GetAttribute("PotentialRefClock", string.Empty);
            if (potentialRefClock != string.Empty)
                PotentialRefClock = EcXmlUtility.ParseBoolean(serInfo, potentialRefClock);

            OpModes = new List<EcEsiInfoDcOpMode>();
            XPathNodeIterator nodeItDcOpModes = node.Select("OpMode");
            while (nodeItDcOpModes.MoveNext()) {
                EcEsiInfoDcOpMode dcOpMode = new EcEsiInfoDcOpMode(this);
                if (dcOpMode.DeserializeXml(serInfo, nodeItDcOpModes.Current))
                    OpModes.Add(dcOpMode);
            }
            return true;
        }

        /// <summary>
        /// Serializes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void SerializeXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "Writer must not be null"))
                return;

            if (!InformationSlave.DcSupported) {
                writer.WriteStartElement("Dc");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "PotentialRefClock", PotentialRefClock);
                writer.WriteEndElement();
                return;
            }
                writer.WriteStartElement("Dc");
                EcXmlUtility.WriteOptionalBoolAttr(writer, "UnknownFRMW", UnknownFrmw);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "System64BitTime", Unknown64Bit); 
                EcXmlUtility.WriteOptionalBoolAttr(writer, "ExternalRefClock", ExternalRefClock);
                EcXmlUtility.WriteOptionalBoolAttr(writer, "PotentialRefClock", PotentialRefClock);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, "TimeLoopControlOnly", TimeLoopControlOnly);

                foreach (EcEsiInfoDcOpMode dcOpMode in OpModes) {
                    dcOpMode.SerializeXml(writer);
                }

                writer.WriteEndElement();

        }
    }
}
