/*
 * Converts SoE object dictionary data types to their DraneZa.Resource text and back, and names SoE
 * access flags. For the string and array types, the element width in bits divides an entry's total
 * bit length to give a member count. That count is then written into the type name. Parsing trims
 * and uppercases the text, tries the string and array forms first by prefix and suffix, and only
 * then matches exact names. The extension classes are thin wrappers over these conversions.
 */
namespace SolreDor.Xml.Esi
{
    using System;
    using SolreDor;
    using System.Xml.Serialization;

    #region Data type conversions
    /// <summary>
    /// Every method is static and keeps no state, so calls may come in any order.
    /// </summary>
    public static class EcEsiSoeOdDataTypeConverter
    {
        public static bool IsArrayDataType(EcEsiSoeOdDataType type)
        {
            // True for exactly the seven types that GetArrayElemBitLen gives a nonzero width: the
            // three string types and the four ArrayOf types.
            return (EcEsiSoeOdDataTypeConverter.GetArrayElemBitLen(type) > 0);
        }

        /// <summary>
        /// 0 means: This is not an array type.
        /// </summary>
        public static int GetArrayElemBitLen(EcEsiSoeOdDataType type)
        {
            // OctetString and VisibleString count 8-bit elements, and UnicodeString counts 16-bit
            // elements. These widths decide the member count that goes into each type name.
            if (type == EcEsiSoeOdDataType.EVisibleString)
                return 8;
            else if (type == EcEsiSoeOdDataType.EOctetString)
                return 8;
            else if (type == EcEsiSoeOdDataType.EUnicodeString)
                return 16;
            else if (type == EcEsiSoeOdDataType.EArrayOfInteger16)
                return 16;
            else if (type == EcEsiSoeOdDataType.EArrayOfInteger8)
                return 8;
            else if (type == EcEsiSoeOdDataType.EArrayOfInteger32)
                return 32;
            else if (type == EcEsiSoeOdDataType.EArrayOfUnsigned32)
                return 32;
            else
                return 0;
        }

        /// <summary>
        /// 0 means: This is not an array type.
        /// </summary>
        public static int GetArrayMemberCount(EcEsiSoeOdDataType type, int bitLen)
        {
            // For a non-array type the width is 0, so the division below would throw. That is why
            // this case returns early.
            int divisor = EcEsiSoeOdDataTypeConverter.GetArrayElemBitLen(type);
            if (divisor <= 0)
            {
                return 0;
            }
            else
            {
                // Integer division drops any remainder. For EUnicodeString, bitLen 80 gives 5, and
                // bitLen 84 also gives 5. A negative bitLen gives a negative count.
                return bitLen / divisor;
            }
        }

        public static string ConvertDataTypeWithBitLen(EcEsiSoeOdDataType datatype, int bitLen)
        {
            // Example: EArrayOfInteger16 with bitLen 64 gives a width of 16 and a count of 4.
            // ConvertDataType then places 3 between the ARR_OF and INTEGER_16 texts. A non-array
            // type gets count 0, which its name ignores.
            return EcEsiSoeOdDataTypeConverter.ConvertDataType(datatype, EcEsiSoeOdDataTypeConverter.GetArrayMemberCount(datatype, bitLen));
        }

        /// <summary>
        /// arrayMemberCnt only affects the string and ArrayOf cases; every other case returns fixed
        /// text.
        /// </summary>
        public static string ConvertDataType(EcEsiSoeOdDataType input, int arrayMemberCnt = 0)
        {
            switch (input)
            {
                case EcEsiSoeOdDataType.EBoolean:
                    return DraneZa.Resource.BOOLEAN;
                case EcEsiSoeOdDataType.EBit:
                    // EBit is the only case that uses a literal instead of a resource. The string
                    // parser below matches the same literal, so the two must stay equal.
                    return "BIT";
                case EcEsiSoeOdDataType.EByte:
                    return DraneZa.Resource.BYTE;
                case EcEsiSoeOdDataType.EWord:
                    return DraneZa.Resource.WORD;
                case EcEsiSoeOdDataType.EDword:
                    return DraneZa.Resource.DWORD;
                case EcEsiSoeOdDataType.EBit1:
                    return DraneZa.Resource.BIT_1;
                case EcEsiSoeOdDataType.EBit2:
                    return DraneZa.Resource.BIT_2;
                case EcEsiSoeOdDataType.EBit3:
                    return DraneZa.Resource.BIT_3;
                case EcEsiSoeOdDataType.EBit4:
                    return DraneZa.Resource.BIT_4;
                case EcEsiSoeOdDataType.EBit5:
                    return DraneZa.Resource.BIT_5;
                case EcEsiSoeOdDataType.EBit6:
                    return DraneZa.Resource.BIT_6;
                case EcEsiSoeOdDataType.EBit7:
                    return DraneZa.Resource.BIT_7;
                case EcEsiSoeOdDataType.EBit8:
                    return DraneZa.Resource.BIT_8;
                case EcEsiSoeOdDataType.EBitArr8:
                    return DraneZa.Resource.BITARR_8;
                case EcEsiSoeOdDataType.EBitArr16:
                    return DraneZa.Resource.BITARR_16;
                case EcEsiSoeOdDataType.EBitArr32:
                    return DraneZa.Resource.BITARR_32;
                case EcEsiSoeOdDataType.EInteger8:
                    return DraneZa.Resource.INTEGER_8;
                case EcEsiSoeOdDataType.EInteger16:
                    return DraneZa.Resource.INTEGER_16;
                case EcEsiSoeOdDataType.EInteger24:
                    return DraneZa.Resource.INTEGER_24;
                case EcEsiSoeOdDataType.EInteger32:
                    return DraneZa.Resource.INTEGER_32;
                case EcEsiSoeOdDataType.EInteger40:
                    return DraneZa.Resource.INTEGER_40;
                case EcEsiSoeOdDataType.EInteger48:
                    return DraneZa.Resource.INTEGER_48;
                case EcEsiSoeOdDataType.EInteger56:
                    return DraneZa.Resource.INTEGER_56;
                case EcEsiSoeOdDataType.EInteger64:
                    return DraneZa.Resource.INTEGER_64;
                case EcEsiSoeOdDataType.EUnsigned8:
                    return DraneZa.Resource.UNSIGNED_8;
                case EcEsiSoeOdDataType.EUnsigned16:
                    return DraneZa.Resource.UNSIGNED_16;
                case EcEsiSoeOdDataType.EUnsigned24:
                    return DraneZa.Resource.UNSIGNED_24;
                case EcEsiSoeOdDataType.EUnsigned32:
                    return DraneZa.Resource.UNSIGNED_32;
                case EcEsiSoeOdDataType.EUnsigned40:
                    return DraneZa.Resource.UNSIGNED_40;
                case EcEsiSoeOdDataType.EUnsigned48:
                    return DraneZa.Resource.UNSIGNED_48;
                case EcEsiSoeOdDataType.EUnsigned56:
                    return DraneZa.Resource.UNSIGNED_56;
                case EcEsiSoeOdDataType.EUnsigned64:
                    return DraneZa.Resource.UNSIGNED_64;
                case EcEsiSoeOdDataType.EReal32:
                    return DraneZa.Resource.REAL_32;
                case EcEsiSoeOdDataType.EReal64:
                    return DraneZa.Resource.REAL_64;
                case EcEsiSoeOdDataType.EVisibleString:
                    // VisibleString puts the member count itself before BRACKET_CLOSE. For a count
                    // of 10, 10 is placed between the VISIBLESTRING and BRACKET_CLOSE texts.
                    return DraneZa.Resource.VISIBLESTRING + arrayMemberCnt + DraneZa.Resource.BRACKET_CLOSE;
                case EcEsiSoeOdDataType.EOctetString:
                    // This case and the ArrayOf cases below insert the count minus one. For a
                    // count of 4, the number 3 goes between ARR_OF and the element type text. With
                    // the default count of 0, -1 is inserted.
                    return DraneZa.Resource.ARR_OF + (arrayMemberCnt - 1) + DraneZa.Resource.OCTETSTRING;
                case EcEsiSoeOdDataType.EUnicodeString:
                    return DraneZa.Resource.ARR_OF + (arrayMemberCnt - 1) + DraneZa.Resource.UNICODESTRING;
                case EcEsiSoeOdDataType.EArrayOfInteger16:
                    return DraneZa.Resource.ARR_OF + (arrayMemberCnt - 1) + DraneZa.Resource.INTEGER_16;
                case EcEsiSoeOdDataType.EArrayOfInteger8:
                    return DraneZa.Resource.ARR_OF + (arrayMemberCnt - 1) + DraneZa.Resource.INTEGER_8;
                case EcEsiSoeOdDataType.EArrayOfInteger32:
                    return DraneZa.Resource.ARR_OF + (arrayMemberCnt - 1) + DraneZa.Resource.INTEGER_32;
                case EcEsiSoeOdDataType.EArrayOfUnsigned32:
                    return DraneZa.Resource.ARR_OF + (arrayMemberCnt - 1) + DraneZa.Resource.UNSIGNED_32;
                // EUnknown, ENoEntry and any undefined cast value end here.
                default:
                    return DraneZa.Resource.SOE_DT_UNKNOWN;
            }
        }

        /// <summary>
        /// The member count written in the text is not kept. To rebuild it, callers use
        /// GetArrayMemberCount with the entry's bit length.
        /// </summary>
        public static EcEsiSoeOdDataType ConvertDataType(string dtString)
        {
            string dt;

            // INT_PAR_NULL and whether dtString is non-empty go to the internal-error assertion.
            // If that call returns true, parsing stops with EUnknown before Trim is reached.
            if (DraneZa.Logger.InternalError.Assert(!String.IsNullOrEmpty(dtString), DraneZa.Resource.INT_PAR_NULL))
                return EcEsiSoeOdDataType.EUnknown;

            // Uppercasing makes case in the input irrelevant. Resource texts compared below can
            // only match if they are themselves uppercase and have no surrounding spaces.
            dt = dtString.Trim().ToUpper();

            // array types
            if (dt.StartsWith(DraneZa.Resource.VISIBLESTRING))
            {
                return EcEsiSoeOdDataType.EVisibleString;
            }
            // These tests look only at the prefix and suffix, so any count between them is
            // accepted. The first test that matches wins: if one suffix text ends with another,
            // whichever check comes first claims the input.
            if (dt.StartsWith(DraneZa.Resource.ARR_OF) && dt.EndsWith(DraneZa.Resource.OCTETSTRING))
            {
                return EcEsiSoeOdDataType.EOctetString;
            }
            if (dt.StartsWith(DraneZa.Resource.ARR_OF) && dt.EndsWith(DraneZa.Resource.UNICODESTRING))
            {
                return EcEsiSoeOdDataType.EUnicodeString;
            }

            if (dt.StartsWith(DraneZa.Resource.ARR_OF) && dt.EndsWith(DraneZa.Resource.INTEGER_16))
            {
                return EcEsiSoeOdDataType.EArrayOfInteger16;
            }
            if (dt.StartsWith(DraneZa.Resource.ARR_OF) && dt.EndsWith(DraneZa.Resource.INTEGER_8))
            {
                return EcEsiSoeOdDataType.EArrayOfInteger8;
            }
            if (dt.StartsWith(DraneZa.Resource.ARR_OF) && dt.EndsWith(DraneZa.Resource.INTEGER_32))
            {
                return EcEsiSoeOdDataType.EArrayOfInteger32;
            }
            if (dt.StartsWith(DraneZa.Resource.ARR_OF) && dt.EndsWith(DraneZa.Resource.UNSIGNED_32))
            {
                return EcEsiSoeOdDataType.EArrayOfUnsigned32;
            }

            // non array types
            switch (dt)
            {
                // C# switch case labels must be compile-time constants, so these DraneZa.Resource
                // members have to stay const strings for this to compile.
                case DraneZa.Resource.BOOLEAN:
                    return EcEsiSoeOdDataType.EBoolean;
                case "BIT":
                    return EcEsiSoeOdDataType.EBit;
                case DraneZa.Resource.BYTE:
                    return EcEsiSoeOdDataType.EByte;
                case DraneZa.Resource.WORD:
                    return EcEsiSoeOdDataType.EWord;
                case DraneZa.Resource.DWORD:
                    return EcEsiSoeOdDataType.EDword;
                case DraneZa.Resource.BIT_1:
                    return EcEsiSoeOdDataType.EBit1;
                case DraneZa.Resource.BIT_2:
                    return EcEsiSoeOdDataType.EBit2;
                case DraneZa.Resource.BIT_3:
                    return EcEsiSoeOdDataType.EBit3;
                case DraneZa.Resource.BIT_4:
                    return EcEsiSoeOdDataType.EBit4;
                case DraneZa.Resource.BIT_5:
                    return EcEsiSoeOdDataType.EBit5;
                case DraneZa.Resource.BIT_6:
                    return EcEsiSoeOdDataType.EBit6;
                case DraneZa.Resource.BIT_7:
                    return EcEsiSoeOdDataType.EBit7;
                case DraneZa.Resource.BIT_8:
                    return EcEsiSoeOdDataType.EBit8;
                case DraneZa.Resource.BITARR_8:
                    return EcEsiSoeOdDataType.EBitArr8;
                case DraneZa.Resource.BITARR_16:
                    return EcEsiSoeOdDataType.EBitArr16;
                case DraneZa.Resource.BITARR_32:
                    return EcEsiSoeOdDataType.EBitArr32;
                case DraneZa.Resource.INTEGER_8:
                    return EcEsiSoeOdDataType.EInteger8;
                case DraneZa.Resource.INTEGER_16:
                    return EcEsiSoeOdDataType.EInteger16;
                case DraneZa.Resource.INTEGER_24:
                    return EcEsiSoeOdDataType.EInteger24;
                case DraneZa.Resource.INTEGER_32:
                    return EcEsiSoeOdDataType.EInteger32;
                case DraneZa.Resource.INTEGER_40:
                    return EcEsiSoeOdDataType.EInteger40;
                case DraneZa.Resource.INTEGER_48:
                    return EcEsiSoeOdDataType.EInteger48;
                case DraneZa.Resource.INTEGER_56:
                    return EcEsiSoeOdDataType.EInteger56;
                case DraneZa.Resource.INTEGER_64:
                    return EcEsiSoeOdDataType.EInteger64;
                case DraneZa.Resource.UNSIGNED_8:
                    return EcEsiSoeOdDataType.EUnsigned8;
                case DraneZa.Resource.UNSIGNED_16:
                    return EcEsiSoeOdDataType.EUnsigned16;
                case DraneZa.Resource.UNSIGNED_24:
                    return EcEsiSoeOdDataType.EUnsigned24;
                case DraneZa.Resource.UNSIGNED_32:
                    return EcEsiSoeOdDataType.EUnsigned32;
                case DraneZa.Resource.UNSIGNED_40:
                    return EcEsiSoeOdDataType.EUnsigned40;
                case DraneZa.Resource.UNSIGNED_48:
                    return EcEsiSoeOdDataType.EUnsigned48;
                case DraneZa.Resource.UNSIGNED_56:
                    return EcEsiSoeOdDataType.EUnsigned56;
                case DraneZa.Resource.UNSIGNED_64:
                    return EcEsiSoeOdDataType.EUnsigned64;
                case DraneZa.Resource.REAL_32:
                    return EcEsiSoeOdDataType.EReal32;
                case DraneZa.Resource.REAL_64:
                    return EcEsiSoeOdDataType.EReal64;

                // Unmatched names give EUnknown, and so does a bare string or ArrayOf name that
                // the checks above did not already take.
                default:
                    return EcEsiSoeOdDataType.EUnknown;
            }

        }
    }

    /// <summary>
    /// Extension-method forms of the converter, so calls can read as type.GetName(count) or
    /// type.Parse(text).
    /// </summary>
    public static class EcEsiSoeOdDataTypeHelper
    {
        public static string GetName(this EcEsiSoeOdDataType input, int arrayMemberCnt = 0)
        {
            // Forwards the receiver and count unchanged, so arrayMemberCnt must already be a
            // member count, not a bit length.
            return EcEsiSoeOdDataTypeConverter.ConvertDataType(input, arrayMemberCnt);
        }

        public static EcEsiSoeOdDataType Parse(this EcEsiSoeOdDataType input, string dtString)
        {
            // The result depends only on dtString, so calling this on any value of the type gives
            // the same answer.
            return EcEsiSoeOdDataTypeConverter.ConvertDataType(dtString);
        }
    }

    #endregion

    /// <summary>
    /// Gives SoE access flags a display text taken from DraneZa.Resource.
    /// </summary>
    public static class EcEsiSoeOdAccessFlagsHelper
    {
        public static string GetName(this EcEsiSoeOdAccessFlags input)
        {
            switch (input)
            {
                case EcEsiSoeOdAccessFlags.EReadOnly:
                    return DraneZa.Resource.SOE_FLAGS_RO;
                case EcEsiSoeOdAccessFlags.EWriteOnly:
                    return DraneZa.Resource.SOE_FLAGS_WO;
                case EcEsiSoeOdAccessFlags.EReadWrite:
                    return DraneZa.Resource.SOE_FLAGS_RW;
                // ENoAccess and any undefined cast value fall through to the unknown-flags text.
                default:
                    return DraneZa.Resource.SOE_FLAGS_UNKNOWN;
            }
        }
    }

}
