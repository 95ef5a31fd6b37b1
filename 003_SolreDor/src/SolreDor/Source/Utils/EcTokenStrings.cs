namespace SolreDor.Source.Utils
{
    /// <summary>
    /// Texts of the ESI parse errors of the sync manager and value descriptions.
    /// </summary>
    internal static class EcTokenStrings
    {
        /// <summary>Format: {0} is the attribute whose value is invalid or out of range.</summary>
        public const string GcResSmalToBig = "Value of attribute '{0}' is invalid or out of range";

        public const string GetCmdInvaStrVal = "String value must not be null";

        public const string GetCmdInvaSynPhyParent = "Sync unit needs its slave";
    }
}
