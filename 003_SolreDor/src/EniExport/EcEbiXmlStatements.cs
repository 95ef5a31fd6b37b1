namespace EniExport
{
    /// <summary>
    /// Attribute and value names of the builder configuration XML.
    /// </summary>
    internal static class EcEbiXmlStatements
    {
        public const string ASyncUnitId = "SyncUnitId";
        public const string ACcs = "Ccs";
        public const string AData = "Data";
        public const string ATimeout = "Timeout";
        public const string ADriveNo = "DriveNo";
        public const string ATerminalName = "Type";
        public const string ASrcSlot = "Slot";

        public const string ASrcPDO = "SrcPdo";
        public const string ASrcPDOIdx = "SrcPdoIndex";
        public const string ASrcPDOEntryIdx = "SrcEntryIndex";
        public const string ASrcPDOEntrySubIdx = "SrcEntrySubIndex";
        public const string ASrcSMAliasOffset = "SrcAliasOffset";
        public const string ASrcBitOffset = "SrcBitOffset";
        public const string ADstPDO = "DstPdoIndex";
        public const string ADstPDOEntryIdx = "DstEntryIndex";
        public const string ADstPDOEntrySubIdx = "DstEntrySubIndex";
        public const string ADstSMAliasOffset = "DstAliasOffset";
        public const string ADstBitOffset = "DstBitOffset";
        public const string ABitCopy = "BitCopy";

        public const string AEoeEnabled = "Enabled";
        public const string AEoeMacAddress = "MacAddr";
        public const string AEoeDhcp = "Dhcp";
        public const string AEoeForwarding = "Forwarding";
        public const string AEoeBroadcast = "Broadcast";
        public const string AEoeIpAddress = "IpAddr";
        public const string AEoeSubnetMask = "SubnetMask";
        public const string AEoeDefaultGateway = "DefaultGateway";
        public const string AEoeDnsServer = "DnsServer";
        public const string AEoeDnsName = "DnsName";

        public const string SPdoInput = "Input";
        public const string SPdoOutput = "Output";

        /// <summary>
        /// Name of the n-th type specific slot setting.
        /// </summary>
        public const string SSlotModuleName = "Slot{0}";
    }
}
