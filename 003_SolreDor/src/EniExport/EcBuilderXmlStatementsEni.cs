namespace EniExport
{
    /// <summary>
    /// Names of the slave settings in the builder configuration XML.
    /// </summary>
    internal static class EcBuilderXmlStatementsEni
    {
        public const string XDevDataExchangeMode = "UseLrdLwr";
        public const string XDevCheckVendorId = "CheckVendorId";
        public const string XDevCheckProductCode = "CheckProductCode";
        public const string XDevCheckRevisionNo = "CheckRevisionNo";
        public const string XDevCheckSerialnumber = "CheckSerialNo";
        public const string XDevIdentificationAdo = "IdentificationAdo";
        public const string XDevWatchdogMultiplier = "WatchdogMultiplier";
        public const string XDevPdiWatchdog = "PdiWatchdog";
        public const string XDevSmWatchdog = "SmWatchdog";
        public const string XDevOverwriteDefRefClockChoice = "PotentialReferenceClock";
        public const string XDevMailboxAccessTimeout = "MailboxAccessTimeout";
        public const string XDevPreopTimeout = "PreopTimeout";
        public const string XDevSafeopTimeout = "SafeopOpTimeout";
        public const string XDevBacktoinitTimeout = "BackToInitTimeout";
        public const string XDevBacktosafeopTimeout = "BackToSafeopTimeout";
        public const string XDevMailboxOutputSize = "MailboxOutSize";
        public const string XDevMailboxInputSize = "MailboxInSize";
    }
}
