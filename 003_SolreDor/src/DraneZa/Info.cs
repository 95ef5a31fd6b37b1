namespace DraneZa
{
    /// <summary>
    /// Names and values of the object dictionary entries of the modular device profile (MDP)
    /// gateway.
    /// </summary>
    internal static class Info
    {
        public const string False = "0";
        public const string True = "1";
        public const string Disabled = "Disabled";
        public const string Enabled = "Enabled";
        public const string MdpGateway = "MDP Gateway";
        public const string MdpHeader = "Settings";
        public const string MdpDeactivated = "MDP Active";
        public const string MdpObject8000 = "Object 0x8000";
        public const string MdpDownloadSlotConfiguration = "Download Slot Configuration";
        public const string MdpDownloadSlotConfigurationSlotAndModulePdo = "Slot and Module PDO";
        public const string MdpDownloadSlotConfigurationSlotOnly = "Slot only";
    }
}
