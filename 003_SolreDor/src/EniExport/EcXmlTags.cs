namespace EniExport
{
    /// <summary>
    /// Element and attribute names shared with the ENI file.
    /// </summary>
    internal static class EcXmlTags
    {
        public const string Name = "Name";
        public const string Comment = "Comment";
        public const string Type = "DataType";
        public const string IsInput = "IsInput";

        /// <summary>
        /// Station address of a slave; also the address a sync unit pair or copy link refers to.
        /// </summary>
        public const string TaskId = "PhysAddr";

        public const string TerminalAddressList = "Slaves";
        public const string AddrProcessDataInOffset = "InputOffset";
        public const string IdentificationValue = "IdentificationValue";
        public const string CyclicTaskOffset = "CycleTime";
        public const string AddrWatchdogDivider = "WatchdogDivider";
        public const string AddrAliasOffset = "AliasOffset";
    }
}
