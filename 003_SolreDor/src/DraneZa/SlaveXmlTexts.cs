namespace DraneZa
{
    /// <summary>
    /// Element and attribute names, data type names and constants of the slave description XML
    /// files read by SyvoLioSlaveXml (one embedded file per slave kind). SyvoLioSlaveXml reaches
    /// them as <c>DraneZa.X</c> through the alias <c>using DraneZa = global::DraneZa.SlaveXmlTexts;</c>
    /// inside its namespace body. The Attr names are XPath attribute steps, except
    /// ECXmlAttrDataTypeName, which is read with GetAttribute.
    /// </summary>
    public static class SlaveXmlTexts
    {
        public const string ECEmptyString = "";
        public const string ECErrorSlaveIsNull = "Slave is null";

        // slave kinds: the Type of an XML item and the name of its embedded file
        public const string ECSlaveTypeEtherCat = "EtherCat";
        public const string ECSlaveTypeCANOpen = "CANOpen";
        public const string ECSlaveTypeModbus = "Modbus";
        public const string ECSlaveTypeProfiNet = "ProfiNet";
        public const string ECSlaveTypeEtherCATGateway = "EtherCATGateway";
        public const string ECSlaveTypeModbusGateway = "ModbusGateway";
        public const string ECSlaveTypeProfiNetGateway = "ProfiNetGateway";

        // embedded files: <root namespace>.SlaveXml.<type>.xml
        public const string ECXmlResourceLocation = "SolreDor.SlaveXml";
        public const string ECXmlResourceExtension = ".xml";

        // root element of an IODD file (IsIoddFile)
        public const string ECDeviceXmlRoot = "IODevice";

        // data types of the sub entries and of the variables
        public const string ECDatatypeTypeInt = "INT";
        public const string ECDatatypeTypeInt8 = "INT8";
        public const string ECDatatypeTypeInt16 = "INT16";
        public const string ECDatatypeTypeInt32 = "INT32";
        public const string ECDatatypeTypeSByte = "SBYTE";
        public const string ECDatatypeTypeByte = "BYTE";
        public const string ECDatatypeTypeUint8 = "UINT8";
        public const string ECDatatypeTypeUint16 = "UINT16";
        public const string ECDatatypeTypeUint32 = "UINT32";
        public const string ECDatatypeTypeUint64 = "UINT64";
        public const string ECDatatypeTypeStringPrefix = "STRING";
        public const string ECAccessTypeReadOnly = "ReadOnly";

        // elements
        public const string ECXmlNodeDevices = "Devices";
        public const string ECXmlNodeDevice = "Device";
        public const string ECXmlNodeOptions = "Options";
        public const string ECXmlNodeGeneral = "General";
        public const string ECXmlNodeEntries = "Entries";
        public const string ECXmlNodeEntry = "Entry";
        public const string ECXmlNodeSubEntry = "SubEntry";
        public const string ECXmlNodeFixedPdos = "FixedPdos";
        public const string ECXmlNodeFixedPdo = "FixedPdo";
        public const string ECXmlNodeFixedPdoValues = "FixedPdoValues";
        public const string ECXmlNodePdos = "Pdos";
        public const string ECXmlNodePdo = "Pdo";
        public const string ECXmlNodePdoEntries = "PdoEntries";
        public const string ECXmlNodePdoExclude = "PdoExclude";
        public const string ECXmlNodeDataTypes = "DataTypes";
        public const string ECXmlNodeDataType = "DataType";

        // attributes
        public const string ECXmlAttrName = "@Name";
        public const string ECXmlAttrVendorId = "@VendorId";
        public const string ECXmlAttrProductCode = "@ProductCode";
        public const string ECXmlAttrRevisionNo = "@RevisionNo";
        public const string ECXmlAttrExcludedRevisions = "@ExcludedRevisions";
        public const string ECXmlAttrFixPdosEnabled = "@FixPdosEnabled";
        public const string ECXmlAttrFixPdosFixed = "@FixPdosFixed";
        public const string ECXmlAttrIndex = "@Index";
        public const string ECXmlAttrSubIndex = "@SubIndex";
        public const string ECXmlAttrVisible = "@Visible";
        public const string ECXmlAttrType = "@Type";
        public const string ECXmlAttrBitSize = "@BitSize";
        public const string ECXmlAttrAccess = "@Access";
        public const string ECXmlAttrDefault = "@Default";
        public const string ECXmlAttrEnumValues = "@EnumValues";
        public const string ECXmlAttrPdoName = "@PdoName";
        public const string ECXmlAttrMandatory = "@Mandatory";
        public const string ECXmlAttrInput = "@Input";
        public const string ECXmlAttrFixed = "@Fixed";
        public const string ECXmlAttrPdoMandatory = "@PdoMandatory";
        public const string ECXmlAttrVirtual = "@Virtual";
        public const string ECXmlAttrDefaultPdo = "@DefaultPdo";
        public const string ECXmlAttrBitLen = "@BitLen";
        public const string ECXmlAttrEnabled = "@Enabled";
        public const string ECXmlAttrDataTypeName = "DataTypeName";
        public const string ECXmlAttrDataTypeIndex = "@DataTypeIndex";
        public const string ECXmlAttrDataTypeSubIndex = "@DataTypeSubIndex";
        public const string ECXmlAttrDescription = "@Description";
        public const string ECXmlAttrByteSize = "@ByteSize";

        // values
        public const string ECXmlValueFormat = "{0}:{1}";
        public const string ECXmlEntryReferencePrefix = "Entry:";
        public const string ECXmlNoValue = "NoValue";
        public const string ECXmlVariableNameFormat = "Variable {0}";
        public const string ECXmlVariableContinuationName = "Continuation";
        public const string ECXmlDataTypeIndexToken = "%DataTypeIndex%";
        public const string ECXmlDataTypeIndexFormat = "{0}";
    }
}
