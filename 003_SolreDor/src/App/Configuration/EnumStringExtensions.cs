/*
 * Converts four enums to display strings and back, taking every text from string-table entries so
 * that the formatter and parser of one enum compare against the same entries. Each formatter
 * switches on the value, and each parser tests the text against those entries in order and returns
 * a fallback value when nothing matches. Parsers use exact, case-sensitive equality, except the
 * sort-order parser, which lowercases its input first and accepts a second spelling for one value.
 */
using System;
using DraneZa;
using App.Strings;

namespace App.Configuration
{
    #region ConvertFuncs

    internal static class EnumStringExtensions
    {
        // EtiFormat
        public static string ToModeString(this EtiFormat value)
        {
            switch (value)
            {
                case EtiFormat.EtherCAT:
                    return StringTable.GetString886();
                case EtiFormat.ETG2000:
                    return StringTable.GetString887();
                case EtiFormat.EtherCAT_P:
                    return StringTable.GetString888();
                // Values without a case, such as casts of undeclared numbers, get entry 1022, the
                // same entry ToStateString uses for its default.
                default:
                    return StringTable.GetString1022();
            }
        }

        /// <summary>
        /// Checks the two entries in turn, so any text matching neither, null included, yields
        /// EtherCAT_P.
        /// </summary>
        public static EtiFormat ParseMode(this EtiFormat value, string text)
        {
            if (text == StringTable.GetString886())
            {
                return EtiFormat.EtherCAT;
            }
            else if (text == StringTable.GetString887())
            {
                return EtiFormat.ETG2000;
            }
            else
            {
                return EtiFormat.EtherCAT_P;
            }
        }

        // CodeSetThree
        public static string ToStateString(this CodeSetThree value)
        {
            switch (value)
            {
                case CodeSetThree.Value2:
                    return StringTable.GetString1023();
                case CodeSetThree.Value1:
                    return StringTable.GetString1024();
                case CodeSetThree.Value0:
                    return StringTable.GetString1025();
                // Undeclared values share entry 1022 with the EtiFormat formatter's default.
                default:
                    return StringTable.GetString1022();
            }
        }

        public static CodeSetThree ParseState(this CodeSetThree value, string text)
        {
            if (text == StringTable.GetString1023())
            {
                return CodeSetThree.Value2;
            }
            else if (text == StringTable.GetString1024())
            {
                return CodeSetThree.Value1;
            }
            else
            {
                // Text matching neither earlier entry, null included, maps to Value0, the same
                // value that entry 1025 stands for.
                return CodeSetThree.Value0;
            }
        }

        // CodeSetFive
        public static string ToSortOrderString(this CodeSetFive value)
        {
            switch (value)
            {
                case CodeSetFive.Value3:
                    return StringTable.GetString1028();
                case CodeSetFive.Value2:
                    return StringTable.GetString1029();
                case CodeSetFive.Value1:
                    return StringTable.GetString1030();
                // Value0 and undeclared values write entry 58, which the parser never tests, so
                // parsing it ends in the final else as Value0 unless it equals a tested entry
                // after lowering.
                default:
                    return StringTable.GetString58();
            }
        }

        public static CodeSetFive ParseSortOrder(this CodeSetFive value, string text)
        {
            // Null returns here before ToLower, which would throw a NullReferenceException on a
            // null string.
            if (text == null)
            {
                return CodeSetFive.Value0;
            }

            // ToLower uses the current culture, and only lowercase table entries can match the
            // lowered text; e.g. text that differs from a lowercase entry 1029 only in case still
            // yields Value2.
            string lowerText = text.ToLower();
            if (lowerText == StringTable.GetString1028())
            {
                return CodeSetFive.Value3;
            }
            else if (lowerText == StringTable.GetString1031())
            {
                // Entry 1031 is a second spelling that also maps to Value3, while
                // ToSortOrderString always writes entry 1028 for Value3.
                return CodeSetFive.Value3;
            }
            else if (lowerText == StringTable.GetString1029())
            {
                return CodeSetFive.Value2;
            }
            else if (lowerText == StringTable.GetString1030())
            {
                return CodeSetFive.Value1;
            }
            else
            {
                return CodeSetFive.Value0;
            }
        }

        // SyncUnitType
        public static string ToFormatString(this SyncUnitType value)
        {
            switch (value)
            {
                case SyncUnitType.AxisReferencing:
                    return StringTable.GetString1036();
                case SyncUnitType.Distributed_Clocks:
                    return StringTable.GetString1037();
                case SyncUnitType.IndependentDevices:
                    return StringTable.GetString1038();
                case SyncUnitType.MailboxSync:
                    return StringTable.GetString1039();
                case SyncUnitType.SyncManager2:
                    return StringTable.GetString1040();
                case SyncUnitType.SyncManager3:
                    return StringTable.GetString1041();
                // Unknown and undeclared values share entry 1042, which ParseFormat does not test,
                // so that text parses back to Unknown through the fallback.
                default:
                    return StringTable.GetString1042();
            }
        }

        /// <summary>
        /// Six exact comparisons in the same order as the formatter's cases; null or unmatched text
        /// yields Unknown.
        /// </summary>
        public static SyncUnitType ParseFormat(this SyncUnitType value, string text)
        {
            if (text == StringTable.GetString1036())
            {
                return SyncUnitType.AxisReferencing;
            }
            else if (text == StringTable.GetString1037())
            {
                return SyncUnitType.Distributed_Clocks;
            }
            else if (text == StringTable.GetString1038())
            {
                return SyncUnitType.IndependentDevices;
            }
            else if (text == StringTable.GetString1039())
            {
                return SyncUnitType.MailboxSync;
            }
            else if (text == StringTable.GetString1040())
            {
                return SyncUnitType.SyncManager2;
            }
            else if (text == StringTable.GetString1041())
            {
                return SyncUnitType.SyncManager3;
            }
            else
            {
                return SyncUnitType.Unknown;
            }
        }
    }
    #endregion
}
