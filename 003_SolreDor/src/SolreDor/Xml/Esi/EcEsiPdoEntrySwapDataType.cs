/*
 * Lists the byte swap modes of a PDO entry and converts each mode to and from its XML string, with
 * ENoSwap as the fallback in both directions.
 */
namespace SolreDor.Xml.Esi {
    using App.Strings;

    public enum EcEsiPdoEntrySwapDataType { ENoSwap, ESwapHbLb, ESwapHwLw, ESwapBoth }


    public static class EcEsiPdoEntrySwapDataTypeHelper {
        /// <summary>
        /// ENoSwap and any undefined value fall to the default branch and give its string.
        /// </summary>
        public static string GetName(this EcEsiPdoEntrySwapDataType input) {
            switch (input) {
                case EcEsiPdoEntrySwapDataType.ESwapHbLb:
                    return StringTable.GetString1049();
                case EcEsiPdoEntrySwapDataType.ESwapHwLw:
                    return StringTable.GetString1050();
                case EcEsiPdoEntrySwapDataType.ESwapBoth:
                    return StringTable.GetString1051();
                default:
                    return StringTable.GetString1022();
            }
        }
        /// <summary>
        /// The value being extended is ignored; the string is compared for exact, case-sensitive
        /// equality, and any other text, null included, gives ENoSwap.
        /// </summary>
        public static EcEsiPdoEntrySwapDataType Parse(this EcEsiPdoEntrySwapDataType input, string value) {
            if (value == StringTable.GetString1049()) {
                return EcEsiPdoEntrySwapDataType.ESwapHbLb;
            } else
                if (value == StringTable.GetString1050()) {
                    return EcEsiPdoEntrySwapDataType.ESwapHwLw;
                } else
                    if (value == StringTable.GetString1051()) {
                        return EcEsiPdoEntrySwapDataType.ESwapBoth;
                    }

            return EcEsiPdoEntrySwapDataType.ENoSwap;
        }

    }
}
