namespace EniExport
{
    /// <summary>
    /// Default values of the builder configuration XML.
    /// </summary>
    internal static class EcDbcXmlDefStatements
    {
        /// <summary>
        /// Start of the name a module gets when the user has not named it.
        /// </summary>
        public const string CModuleDefaultNamePrefix = "Module";

        /// <summary>
        /// Written for a name or data type that is not set.
        /// </summary>
        public const string XEmpty = "";
    }
}
