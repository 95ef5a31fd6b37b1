namespace DraneZa
{
    /// <summary>
    /// Names and values shown in the object dictionary and the tree of the fieldbus
    /// gateway slaves. The gateway files reach them as <c>DraneZa.X</c> through the alias
    /// <c>using DraneZa = global::DraneZa.GatewayTexts;</c> inside their namespace body.
    /// </summary>
    public static class GatewayTexts
    {
        // general
        public const string EmptyStr = "";
        public const string Gateway = "Gateway";
        public const string Slave = "Slave";
        public const string Module = "Module";
        public const string Settings = "Settings";
        public const string Parametrization = "Parametrization";
        public const string HeadDeviceType = "Device Type";

        // prefixes of the tree names: S<id>-<name>, M<id>-<name>
        public const string S = "S";
        public const string M = "M";
        public const string Dash = "-";

        // boolean and enumeration values of the object dictionary
        public const string ConstFalse = "0";
        public const string ConstTrue = "1";
        public const string Const32Bit = "2";
        public const string ConstUdint = "3";
        public const string ConstDword = "4";

        // PROFIBUS slave (GSD based)
        public const string StationNumber = "Station Number";
        public const string GsdFile = "GSD File";
        public const string GsdFileFromEni = "GSD content from ENI";
        public const string GsdContentXml = "GSD Content";
        public const string ByteLength = "Byte Length: ";
        public const string SlaveIdentNumber = "Ident Number";
        public const string SlaveMaxDiagDataLength = "Max Diag Data Length";
        public const string SlaveMaxChannelDataLength = "Max Channel Data Length";
        public const string SlaveC1Timeout = "C1 Timeout";
        public const string ChangeOfDpInputData = "Change of DP Input Data";
        public const string DoNotChange = "Do not change";
        public const string RegardEnableWithZero = "Regard Enable with Zero";
        public const string FileNotParsable = "File not parsable";
        public const string Title = "Title";
        public const string Filter = "Filter";
        public const string SelectGsdFile = "GSD Files (*.gs?)|*.gs?";

        // CANopen gateway devices
        public const string DevEl6751Filter = "Filter";
        public const string DevEl6751Node = "Node";
        public const string DevEl6751Pdo = "PDO";
        public const string DevEl6751Sdo = "SDO";
        public const string DevEl6751Slave = "Slave";
        public const string DevEl6751Variable = "Variable";
        public const string ParBusId = "Id";
        public const string ParBusActive = "Active";
        public const string ParBusExported = "Exported";
        public const string ParBusNodeId = "Node Id";
        public const string ParBusGuardTime = "Guard Time";
        public const string ParBusLifeTimeFactor = "Life Time Factor";
        public const string ParBusUseHeartbeat = "Use Heartbeat";
        public const string ParBusSdoTimeout = "SDO Timeout";
        public const string ParBusBootTimeout = "Boot Timeout";
        public const string ParBusFilterAcceptanceStart = "Acceptance Start";
        public const string ParBusFilterAcceptanceEnd = "Acceptance End";
        public const string ParBuspCobId = "COB Id";
        public const string ParBuspTransType = "Transmission Type";
        public const string ParBuspInhibitTime = "Inhibit Time";
        public const string ParBuspEventTime = "Event Time";
        public const string ParBuspUseOwnCobId = "Use own COB Id";
        public const string ParSdoIndex = "Index";
        public const string ParSdoSubIndex = "SubIndex";
        public const string ParSdoLength = "Length";
        public const string ParSdoValue = "Value";
    }
}
