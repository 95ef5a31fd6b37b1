using System;
using System.Globalization;
using SolreDor.Xml.Eni;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Swap kind of a PDO entry as the engine's own files write it: the number of the kind, or
    /// its name with or without the leading 'E' (e.g. "2", "SwapHwLw", "ESwapHwLw").
    /// </summary>
    internal static class SyvoLioPdoEntrySwapDataTypeHelper
    {
        /// <returns>the swap kind; ENoSwap for a text that names none</returns>
        public static SyvoLioPdoEntrySwapDataType Parse(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return SyvoLioPdoEntrySwapDataType.ENoSwap;
            }
            value = value.Trim();

            int number;
            bool isNumber = value.StartsWith("#x", StringComparison.OrdinalIgnoreCase)
                ? Int32.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number)
                : Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);
            if (isNumber)
            {
                return Enum.IsDefined(typeof(SyvoLioPdoEntrySwapDataType), number)
                    ? (SyvoLioPdoEntrySwapDataType)number
                    : SyvoLioPdoEntrySwapDataType.ENoSwap;
            }

            foreach (SyvoLioPdoEntrySwapDataType kind in Enum.GetValues(typeof(SyvoLioPdoEntrySwapDataType)))
            {
                string name = kind.ToString();
                if (String.Equals(value, name, StringComparison.OrdinalIgnoreCase)
                    || String.Equals(value, name.Substring(1), StringComparison.OrdinalIgnoreCase))
                {
                    return kind;
                }
            }
            return SyvoLioPdoEntrySwapDataType.ENoSwap;
        }
    }
}
