/*
 * Converts a tree view type to its XML text and back. ToXmlName and ParseTreeviewType use the same
 * four names, so a value written and read again comes back unchanged. Anything else maps to
 * "eUndef" or EUndef.
 */
using SolreDor.Xml.Esi;

namespace EniExport
{
    internal static class TreeviewTypeExtensions
    {
        /// <summary>
        /// Example: ESlot gives "eSlot", and EUndef or any value not listed gives "eUndef".
        /// </summary>
        public static string ToXmlName(this EEsiTreeviewType treeviewType)
        {
            switch (treeviewType)
            {
                case EEsiTreeviewType.ESlotgroup:
                    return "eSlotgroup";

                case EEsiTreeviewType.ESlot:
                    return "eSlot";

                case EEsiTreeviewType.ESlotcompact:
                    return "eSlotcompact";

                case EEsiTreeviewType.EPdo:
                    return "ePdo";

                default:
                    return "eUndef";
            }
        }

        /// <summary>
        /// The result depends only on value; the receiver is only what makes this callable as an
        /// extension method.
        /// </summary>
        public static EEsiTreeviewType ParseTreeviewType(this EEsiTreeviewType treeviewType, string value)
        {
            if (value == "eSlotgroup")
            {
                return EEsiTreeviewType.ESlotgroup;
            }
            if (value == "eSlot")
            {
                return EEsiTreeviewType.ESlot;
            }
            if (value == "eSlotcompact")
            {
                return EEsiTreeviewType.ESlotcompact;
            }
            if (value == "ePdo")
            {
                return EEsiTreeviewType.EPdo;
            }
            // Matching is exact and case-sensitive, so "eslot" or a null value falls through to
            // EUndef.
            return EEsiTreeviewType.EUndef;
        }
    }
}
