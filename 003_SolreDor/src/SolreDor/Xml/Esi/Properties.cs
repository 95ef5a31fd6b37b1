namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Texts of the SoE object dictionary values.
    /// </summary>
    internal static class Properties
    {
        internal static class Resources
        {
            /// <summary>Shown for a value that has no data.</summary>
            public const string SID_LABEL__NIL = "nil";

            public const string SID_VALIDATE__INPUT_VALUE_IS_NULL = "Input value is null";
        }
    }
}
