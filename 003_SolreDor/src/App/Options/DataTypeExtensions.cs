/*
 * Converts FilterKind values to display strings from the string table and back again.
 */
using System.Xml.Schema;
using App.Strings;

namespace App.Options
{
    static class DataTypeExtensions
    {
        /// <summary>
        /// Exclude, Exact and Partial each get their own string. Every other value, Include among
        /// them, gets one shared default string.
        /// </summary>
        public static string ToDisplayName(this FilterKind odFBTypeDataContext)
        {
            switch (odFBTypeDataContext) {
                case FilterKind.Exclude:
                    return StringTable.GetString1049();
                case FilterKind.Exact:
                    return StringTable.GetString1050();
                case FilterKind.Partial:
                    return StringTable.GetString1051();
                default:
                    return StringTable.GetString1022();
            }
        }

        /// <summary>
        /// The receiver value is ignored, and only the text decides the result. Matching uses
        /// ordinal string equality in the order shown. Text that matches none of the three strings,
        /// null included, yields Include.
        /// </summary>
        public static FilterKind ParseDataKind(this FilterKind odFBTypeDataContext, string text)
        {
            if (text == StringTable.GetString1049())
                return FilterKind.Exclude;

            if (text == StringTable.GetString1050())
                return FilterKind.Exact;

            if (text == StringTable.GetString1051())
                return FilterKind.Partial;

            return FilterKind.Include;
        }
    }
}
