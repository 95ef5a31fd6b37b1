namespace EniExport
{
    /// <summary>
    /// Common strings and formats.
    /// </summary>
    internal static class EcGlobalValues
    {
        public const string CEmptyString = "";
        public const string CSlash = "/";
        public const string CStringSpace = " ";

        /// <summary>
        /// Decimal display of a value.
        /// </summary>
        public const string DispFmt9 = "{0}";
    }
}
