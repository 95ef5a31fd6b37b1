namespace EniExport
{
    /// <summary>
    /// Formats of XML values.
    /// </summary>
    internal static class EcXmlStatements
    {
        /// <summary>
        /// Hexadecimal value with the "#x" prefix of the HexDec data type.
        /// </summary>
        public const string fmtHexPre = "#x{0:X4}";
    }
}
