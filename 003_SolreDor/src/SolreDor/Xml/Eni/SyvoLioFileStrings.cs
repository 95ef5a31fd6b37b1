namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// Element, attribute and value names of the ENI document (EtherCATConfig) used by the
    /// writers that take their names from constants.
    /// </summary>
    internal static class SyvoLioFileStrings
    {
        // code pages of the two output encodings
        public const int EncodingISO88591 = 28591;
        public const int EncodinUTF8 = 65001;

        public const string HttpW3OrgXmlSchemaInstance = "http://www.w3.org/2001/XMLSchema-instance";
        public const string LogCategoryEniFile = "ENI file";

        public const string XmlAttribXmlns = "xmlns";
        public const string XmlValXmlns = "xsi";
        public const string XmlValXmlnsXsi = "http://www.w3.org/2000/xmlns/";
        public const string XmlAttribNoNamespaceSchemaLocation = "xsi:noNamespaceSchemaLocation";
        public const string XmlValNoNamespaceSchemaLocation = "EtherCATConfig.xsd";

        public const string XmlValTrue = "true";
        public const string XmlValFalse = "false";

        public const string XmlLabelEni = "EtherCATConfig";
        public const string XmlLabelConfig = "Config";
        public const string XmlLabelCommentCData = "Comment";
        public const string XmlLabelName = "Name";

        // cyclic part
        public const string XmlLabelCyclicTask = "Cyclic";
        public const string XmlLabelCycleTime = "CycleTime";
        public const string XmlLabelPriority = "Priority";
        public const string XmlLabelTaskId = "TaskId";
        public const string XmlLabelCyclicFrame = "Frame";
        public const string XmlLabelCyclicCommand = "Cmd";
        public const string XmlLabelState = "State";
        public const string XmlLabelCmd = "Cmd";
        public const string XmlLabelAdp = "Adp";
        public const string XmlLabelAdo = "Ado";
        public const string XmlLabelAddr = "Addr";
        public const string XmlLabelData = "Data";
        public const string XmlLabelDataLength = "DataLength";
        public const string XmlLabelCnt = "Cnt";
        public const string XmlLabelInputOffs = "InputOffs";
        public const string XmlLabelOutputOffs = "OutputOffs";
        public const string XmlValStateInit = "INIT";
        public const string XmlValStatePreop = "PREOP";
        public const string XmlValStateSafeop = "SAFEOP";
        public const string XmlValStateOp = "OP";

        // slave
        public const string XmlLabelSlave = "Slave";
        public const string XmlLabelInfo = "Info";
        public const string XmlLabelPhysAddr = "PhysAddr";
        public const string XmlLabelAutoIncAddr = "AutoIncAddr";
        public const string XmlLabelPhysics = "Physics";
        public const string XmlLabelVendorId = "VendorId";
        public const string XmlLabelProductCode = "ProductCode";
        public const string XmlLabelRevisionNo = "RevisionNo";
        public const string XmlLabelSerialNo = "SerialNo";
        public const string XmlLabelProcessData = "ProcessData";
        public const string XmlLabelSend = "Send";
        public const string XmlLabelRecv = "Recv";
        public const string XmlLabelBitStart = "BitStart";
        public const string XmlLabelBitLength = "BitLength";
        public const string XmlLabelInitCmds = "InitCmds";
        public const string XmlLabelPreviousPort = "PreviousPort";
        public const string XmlLabelPort = "Port";
        public const string XmlAttribSelected = "Selected";

        // distributed clocks
        public const string XmlLabelDc = "DC";
        public const string XmlLabelPotentialReferenceClock = "PotentialReferenceClock";
        public const string XmlLabelReferenceClock = "ReferenceClock";
        public const string XmlLabelCycleTime0 = "CycleTime0";
        public const string XmlLabelCycleTime1 = "CycleTime1";
        public const string XmlLabelShiftTime = "ShiftTime";

        // hot connect
        public const string XmlLabelHotConnect = "HotConnect";
        public const string XmlLabelGroupMemberCnt = "GroupMemberCnt";
        public const string XmlLabelIdentifyInitCommand = "IdentifyCmd";

        // process image
        public const string XmlLabelProcessImage = "ProcessImage";
        public const string XmlLabelInputs = "Inputs";
        public const string XmlLabelOutputs = "Outputs";
        public const string XmlLabelByteSize = "ByteSize";
        public const string XmlLabelVariable = "Variable";
        public const string XmlLabelDataType = "DataType";
        public const string XmlLabelBitSize = "BitSize";
        public const string XmlLabelBitOffs = "BitOffs";
    }
}
