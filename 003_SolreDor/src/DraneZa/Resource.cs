namespace DraneZa
{
    /// <summary>
    /// Names of the SoE data types and access flags as the ESI files write them, and the texts of
    /// the ESI parse errors.
    /// </summary>
    internal static class Resource
    {
        // SoE data types
        public const string BOOLEAN = "BOOLEAN";
        public const string BYTE = "BYTE";
        public const string WORD = "WORD";
        public const string DWORD = "DWORD";
        public const string BIT_1 = "BIT1";
        public const string BIT_2 = "BIT2";
        public const string BIT_3 = "BIT3";
        public const string BIT_4 = "BIT4";
        public const string BIT_5 = "BIT5";
        public const string BIT_6 = "BIT6";
        public const string BIT_7 = "BIT7";
        public const string BIT_8 = "BIT8";
        public const string BITARR_8 = "BITARR8";
        public const string BITARR_16 = "BITARR16";
        public const string BITARR_32 = "BITARR32";
        public const string INTEGER_8 = "INT8";
        public const string INTEGER_16 = "INT16";
        public const string INTEGER_24 = "INT24";
        public const string INTEGER_32 = "INT32";
        public const string INTEGER_40 = "INT40";
        public const string INTEGER_48 = "INT48";
        public const string INTEGER_56 = "INT56";
        public const string INTEGER_64 = "INT64";
        public const string UNSIGNED_8 = "UINT8";
        public const string UNSIGNED_16 = "UINT16";
        public const string UNSIGNED_24 = "UINT24";
        public const string UNSIGNED_32 = "UINT32";
        public const string UNSIGNED_40 = "UINT40";
        public const string UNSIGNED_48 = "UINT48";
        public const string UNSIGNED_56 = "UINT56";
        public const string UNSIGNED_64 = "UINT64";
        public const string REAL_32 = "REAL32";
        public const string REAL_64 = "REAL64";

        // SoE string and array types: VISSTRING<n>[], OCTSTRING<n-1>[], OCTSTRING<n-1>[](UNI), OCTSTRING<n-1><element type>
        public const string VISIBLESTRING = "VISSTRING";
        public const string BRACKET_CLOSE = "[]";
        public const string ARR_OF = "OCTSTRING";
        public const string OCTETSTRING = "[]";
        public const string UNICODESTRING = "[](UNI)";
        public const string SOE_DT_UNKNOWN = "<UNKNOWN>";

        // SoE access flags
        public const string SOE_FLAGS_RO = "RO";
        public const string SOE_FLAGS_WO = "WO";
        public const string SOE_FLAGS_RW = "RW";
        public const string SOE_FLAGS_UNKNOWN = "-";

        // messages
        public const string INT_PAR_NULL = "Parameter must not be null or empty!";
        public const string ESIError_MalformedHex = "Malformed hex value";
        public const string ESIError_MissingMandatoryAttr = "Missing mandatory attribute";
    }
}
