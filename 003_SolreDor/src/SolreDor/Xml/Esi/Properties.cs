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

            // texts of the slot entries of a modular slave
            public const string SID_ERROR__SLAVE_REFERENCE_IS_INVALID = "Slave reference is invalid";
            public const string SID_ERROR__SLOT_REFERENCE_IS_INVALID = "Slot reference is invalid";
            public const string SID_LABEL__UNKNOWN_NAME = "Unknown name";
            /// <summary>Display name of a slot: {0} slot number, {1} slot name.</summary>
            public const string SID_MISSING_MODULE_LABEL = "{1} {0}";
        }
    }
}
