namespace EniExport
{
    /// <summary>
    /// Values written into the builder configuration XML.
    /// </summary>
    internal static class EcXmlValues
    {
        public const string CAttrTrue = "true";
        public const string CAttrFalse = "false";
        public const string CValueTrue = "1";
        public const string CValueFalse = "0";

        /// <summary>
        /// Written for the MAC address of a slave that has none.
        /// </summary>
        public const string CNoMacAddress = "";

        /// <summary>
        /// Name of the task a device has by default.
        /// </summary>
        public const string CDefCalcAndCopyType = "CalcAndCopy";
    }
}
