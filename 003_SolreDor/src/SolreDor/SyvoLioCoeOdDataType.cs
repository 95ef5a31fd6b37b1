/*
 * Converts object dictionary data types between enum values and their text names in both
 * directions, and parses array type names into a base type, member count and total bit size. Array
 * and string names need a member count, which GetArrayMemberCount derives from a bit length and
 * the per-element width in GetArrayElemBitLen. Parsing goes through ConvertDataType(string), which
 * trims and upper-cases its input. SyvoLioCoeOdArrayDataType.Parse uses that result to pick the
 * base type and then reads the upper bound from the text itself.
 */
using System;
using DraneZa.Logger;

namespace SolreDor
{
	//#########################################################################
	public static class SyvoLioCoeOdDataTypeConverter
	{
		//#########################################################################

		public static bool IsArrayDataType(SyvoLioCoeOdDataType type)
		{
			// A type counts as an array exactly when it has a nonzero element width, so the seven
			// types listed in GetArrayElemBitLen qualify and every other type does not.
			return (SyvoLioCoeOdDataTypeConverter.GetArrayElemBitLen(type) > 0);
		}
		/// <summary>
		/// Element width in bits for string and array types, and 0 for every scalar type; that 0 is
		/// what IsArrayDataType and GetArrayMemberCount test for.
		/// </summary>
		public static int GetArrayElemBitLen(SyvoLioCoeOdDataType type)
		{
			if (type == SyvoLioCoeOdDataType.EVisibleString)
				return 8;
			if (type == SyvoLioCoeOdDataType.EOctetString)
				return 8;
			if (type == SyvoLioCoeOdDataType.EUnicodeString)
				return 16;
			if (type == SyvoLioCoeOdDataType.EArrayOfInteger16)
				return 16;
			if (type == SyvoLioCoeOdDataType.EArrayOfInteger8)
				return 8;
			if (type == SyvoLioCoeOdDataType.EArrayOfInteger32)
				return 32;
			if (type == SyvoLioCoeOdDataType.EArrayOfUnsigned32)
				return 32;
			return 0;
		}
		public static int GetArrayMemberCount(SyvoLioCoeOdDataType type, int bitLen)
		{
			int elemLen = SyvoLioCoeOdDataTypeConverter.GetArrayElemBitLen(type);
			if (elemLen <= 0)
				return 0;
			// Integer division drops a partial element: a 20-bit length of an 8-bit type gives 2
			// members, and a 128-bit octet string gives 16. Scalar types return 0 before this
			// line, so no division by zero occurs.
			return (bitLen / elemLen);
		}

		public static string ConvertDataTypeWithBitLen(SyvoLioCoeOdDataType datatype, int bitLen)
		{
			// Chains the two steps; for example, EArrayOfInteger16 with bitLen 64 gives a count of
			// 4 and the name "ARRAY[0..3]_OF_INTEGER16". For scalar types the count is 0 and the
			// switch ignores it.
			return ConvertDataType(datatype, GetArrayMemberCount(datatype, bitLen));
		}

		/// <summary>
		/// arrayMemberCnt only matters for the string and array cases, where it sets the length or
		/// upper bound; scalar names are fixed.
		/// </summary>
		public static string ConvertDataType(SyvoLioCoeOdDataType input, int arrayMemberCnt = 0)
		{
			switch (input)
			{
				case SyvoLioCoeOdDataType.EBoolean: return "BOOLEAN";
				case SyvoLioCoeOdDataType.EBit: return "BIT";
				case SyvoLioCoeOdDataType.EByte: return "BYTE";
				case SyvoLioCoeOdDataType.EWord: return "WORD";
				case SyvoLioCoeOdDataType.EDword: return "DWORD";
				case SyvoLioCoeOdDataType.EBit1: return "BIT1";
				case SyvoLioCoeOdDataType.EBit2: return "BIT2";
				case SyvoLioCoeOdDataType.EBit3: return "BIT3";
				case SyvoLioCoeOdDataType.EBit4: return "BIT4";
				case SyvoLioCoeOdDataType.EBit5: return "BIT5";
				case SyvoLioCoeOdDataType.EBit6: return "BIT6";
				case SyvoLioCoeOdDataType.EBit7: return "BIT7";
				case SyvoLioCoeOdDataType.EBit8: return "BIT8";
				case SyvoLioCoeOdDataType.EBit9: return "BIT9";
				case SyvoLioCoeOdDataType.EBit10: return "BIT10";
				case SyvoLioCoeOdDataType.EBit11: return "BIT11";
				case SyvoLioCoeOdDataType.EBit12: return "BIT12";
				case SyvoLioCoeOdDataType.EBit13: return "BIT13";
				case SyvoLioCoeOdDataType.EBit14: return "BIT14";
				case SyvoLioCoeOdDataType.EBit15: return "BIT15";
				case SyvoLioCoeOdDataType.EBit16: return "BIT16";
				case SyvoLioCoeOdDataType.EBitArr8: return "BITARR8";
				case SyvoLioCoeOdDataType.EBitArr16: return "BITARR16";
				case SyvoLioCoeOdDataType.EBitArr32: return "BITARR32";
				case SyvoLioCoeOdDataType.EInteger8: return "INTEGER8";
				case SyvoLioCoeOdDataType.EInteger16: return "INTEGER16";
				case SyvoLioCoeOdDataType.EInteger24: return "INTEGER24";
				case SyvoLioCoeOdDataType.EInteger32: return "INTEGER32";
				case SyvoLioCoeOdDataType.EInteger40: return "INTEGER40";
				case SyvoLioCoeOdDataType.EInteger48: return "INTEGER48";
				case SyvoLioCoeOdDataType.EInteger56: return "INTEGER56";
				case SyvoLioCoeOdDataType.EInteger64: return "INTEGER64";
				case SyvoLioCoeOdDataType.EUnsigned8: return "UNSIGNED8";
				case SyvoLioCoeOdDataType.EUnsigned16: return "UNSIGNED16";
				case SyvoLioCoeOdDataType.EUnsigned24: return "UNSIGNED24";
				case SyvoLioCoeOdDataType.EUnsigned32: return "UNSIGNED32";
				case SyvoLioCoeOdDataType.EUnsigned40: return "UNSIGNED40";
				case SyvoLioCoeOdDataType.EUnsigned48: return "UNSIGNED48";
				case SyvoLioCoeOdDataType.EUnsigned56: return "UNSIGNED56";
				case SyvoLioCoeOdDataType.EUnsigned64: return "UNSIGNED64";
				case SyvoLioCoeOdDataType.EReal32: return "REAL32";
				case SyvoLioCoeOdDataType.EReal64: return "REAL64";
				// The count is appended directly with an "_8" suffix, so a count of 10 gives
				// "VISIBLE_STRING10_8". ConvertDataType(string) maps anything starting with
				// "VISIBLE_STRING" back to this type, so the count is not recovered when parsing.
				case SyvoLioCoeOdDataType.EVisibleString: return "VISIBLE_STRING" + arrayMemberCnt + "_8";
				// The upper bound is the count minus one, so 16 members give
				// "ARRAY[0..15]_OF_OCTET"; with the default count of 0 the text becomes
				// "ARRAY[0..-1]_OF_OCTET".
				case SyvoLioCoeOdDataType.EOctetString: return "ARRAY[0.." + (arrayMemberCnt - 1) + "]_OF_OCTET";
				case SyvoLioCoeOdDataType.EUnicodeString: return "ARRAY[0.." + (arrayMemberCnt - 1) + "]_OF_UNSIGNED16";
				case SyvoLioCoeOdDataType.EArrayOfInteger16: return "ARRAY[0.." + (arrayMemberCnt - 1) + "]_OF_INTEGER16";
				case SyvoLioCoeOdDataType.EArrayOfInteger8: return "ARRAY[0.." + (arrayMemberCnt - 1) + "]_OF_INTEGER8";
				case SyvoLioCoeOdDataType.EArrayOfInteger32: return "ARRAY[0.." + (arrayMemberCnt - 1) + "]_OF_INTEGER32";
				case SyvoLioCoeOdDataType.EArrayOfUnsigned32: return "ARRAY[0.." + (arrayMemberCnt - 1) + "]_OF_UNSIGNED32";
				case SyvoLioCoeOdDataType.ETimeOfDay: return "TIME_OF_DAY";
				case SyvoLioCoeOdDataType.ETimeDifference: return "TIME_DIFFERENCE";
				case SyvoLioCoeOdDataType.EUnknown: return "(unknown data type)";
			}
			// Values that have no case in the switch, such as ENoEntry, reach this fallback.
			return "(unknown data type)";
		}//public string ConvertDataType(SyvoLioCoeOdDataType input)

		/// <summary>
		/// Reverse of the name builder. Exact names are tried first, then the string and array
		/// forms by prefix and suffix, and anything else yields EUnknown.
		/// </summary>
		public static SyvoLioCoeOdDataType ConvertDataType(string dtString)
		{
			// Null or empty text is passed to InternalError.Assert as a failed condition. When
			// that call returns true, the method returns EUnknown before Trim is reached.
			if (InternalError.Assert(!String.IsNullOrEmpty(dtString), "SyvoLioCoeOdDataTypeConverter.ConvertDataType:001: !String.IsNullOrEmpty(dtString)"))
				return SyvoLioCoeOdDataType.EUnknown;

			// Normalising here makes matching ignore case and surrounding spaces, so " real32 "
			// resolves to EReal32; ToUpper uses the current culture.
			dtString = dtString.Trim().ToUpper();

			// --- normal type ---
			switch (dtString)
			{
				case "BOOLEAN": return SyvoLioCoeOdDataType.EBoolean;
				case "BIT": return SyvoLioCoeOdDataType.EBit;
				case "BYTE": return SyvoLioCoeOdDataType.EByte;
				case "WORD": return SyvoLioCoeOdDataType.EWord;
				case "DWORD": return SyvoLioCoeOdDataType.EDword;
				case "BIT1": return SyvoLioCoeOdDataType.EBit1;
				case "BIT2": return SyvoLioCoeOdDataType.EBit2;
				case "BIT3": return SyvoLioCoeOdDataType.EBit3;
				case "BIT4": return SyvoLioCoeOdDataType.EBit4;
				case "BIT5": return SyvoLioCoeOdDataType.EBit5;
				case "BIT6": return SyvoLioCoeOdDataType.EBit6;
				case "BIT7": return SyvoLioCoeOdDataType.EBit7;
				case "BIT8": return SyvoLioCoeOdDataType.EBit8;
				case "BIT9": return SyvoLioCoeOdDataType.EBit9;
				case "BIT10": return SyvoLioCoeOdDataType.EBit10;
				case "BIT11": return SyvoLioCoeOdDataType.EBit11;
				case "BIT12": return SyvoLioCoeOdDataType.EBit12;
				case "BIT13": return SyvoLioCoeOdDataType.EBit13;
				case "BIT14": return SyvoLioCoeOdDataType.EBit14;
				case "BIT15": return SyvoLioCoeOdDataType.EBit15;
				case "BIT16": return SyvoLioCoeOdDataType.EBit16;
				case "BITARR8": return SyvoLioCoeOdDataType.EBitArr8;
				case "BITARR16": return SyvoLioCoeOdDataType.EBitArr16;
				case "BITARR32": return SyvoLioCoeOdDataType.EBitArr32;
				case "INTEGER8": return SyvoLioCoeOdDataType.EInteger8;
				case "INTEGER16": return SyvoLioCoeOdDataType.EInteger16;
				case "INTEGER24": return SyvoLioCoeOdDataType.EInteger24;
				case "INTEGER32": return SyvoLioCoeOdDataType.EInteger32;
				case "INTEGER40": return SyvoLioCoeOdDataType.EInteger40;
				case "INTEGER48": return SyvoLioCoeOdDataType.EInteger48;
				case "INTEGER56": return SyvoLioCoeOdDataType.EInteger56;
				case "INTEGER64": return SyvoLioCoeOdDataType.EInteger64;
				case "UNSIGNED8": return SyvoLioCoeOdDataType.EUnsigned8;
				case "UNSIGNED16": return SyvoLioCoeOdDataType.EUnsigned16;
				case "UNSIGNED24": return SyvoLioCoeOdDataType.EUnsigned24;
				case "UNSIGNED32": return SyvoLioCoeOdDataType.EUnsigned32;
				case "UNSIGNED40": return SyvoLioCoeOdDataType.EUnsigned40;
				case "UNSIGNED48": return SyvoLioCoeOdDataType.EUnsigned48;
				case "UNSIGNED56": return SyvoLioCoeOdDataType.EUnsigned56;
				case "UNSIGNED64": return SyvoLioCoeOdDataType.EUnsigned64;
				case "REAL32": return SyvoLioCoeOdDataType.EReal32;
				case "REAL64": return SyvoLioCoeOdDataType.EReal64;
				case "TIME_OF_DAY": return SyvoLioCoeOdDataType.ETimeOfDay;
				case "TIME_DIFFERENCE": return SyvoLioCoeOdDataType.ETimeDifference;
			}//switch (dtString)

			// --- array type ---
			if (dtString.StartsWith("VISIBLE_STRING"))
				return SyvoLioCoeOdDataType.EVisibleString;
			// Array names are recognised only by their fixed prefix and element suffix, and the
			// bound between them is not read here. So "ARRAY[0..7]_OF_INTEGER8" and
			// "ARRAY[0..x]_OF_INTEGER8" both give EArrayOfInteger8; the visible string test above
			// checks only the prefix.
			if (dtString.StartsWith("ARRAY[0..") && dtString.EndsWith("]_OF_OCTET"))
				return SyvoLioCoeOdDataType.EOctetString;
			if (dtString.StartsWith("ARRAY[0..") && dtString.EndsWith("]_OF_UNSIGNED16"))
				return SyvoLioCoeOdDataType.EUnicodeString;
			if (dtString.StartsWith("ARRAY[0..") && dtString.EndsWith("]_OF_INTEGER16"))
				return SyvoLioCoeOdDataType.EArrayOfInteger16;
			if (dtString.StartsWith("ARRAY[0..") && dtString.EndsWith("]_OF_INTEGER8"))
				return SyvoLioCoeOdDataType.EArrayOfInteger8;
			if (dtString.StartsWith("ARRAY[0..") && dtString.EndsWith("]_OF_INTEGER32"))
				return SyvoLioCoeOdDataType.EArrayOfInteger32;
			if (dtString.StartsWith("ARRAY[0..") && dtString.EndsWith("]_OF_UNSIGNED32"))
				return SyvoLioCoeOdDataType.EArrayOfUnsigned32;

			// --- invalid string ---
			return SyvoLioCoeOdDataType.EUnknown;
		}//public SyvoLioCoeOdDataType ConvertDataType(string dtString)
		//#########################################################################
	} //public static class SyvoLioCoeOdDataTypeConverter
	//#########################################################################

	//#########################################################################
	public static class SyvoLioCoeOdDataTypeHelper
	{
		//#########################################################################
		public static string GetName(this SyvoLioCoeOdDataType input, int arrayMemberCnt = 0)
		{
			// Extension form of ConvertDataType, so callers can write type.GetName(count).
			return SyvoLioCoeOdDataTypeConverter.ConvertDataType(input, arrayMemberCnt);
		}//public string GetName(this SyvoLioCoeOdDataType input)

		public static SyvoLioCoeOdDataType Parse(this SyvoLioCoeOdDataType input, string dtString)
		{
			// The receiver value is ignored and the result depends only on dtString.
			// SyvoLioCoeOdArrayDataType.Parse relies on this by calling it on ENoEntry.
			return SyvoLioCoeOdDataTypeConverter.ConvertDataType(dtString);
		}//public SyvoLioCoeOdDataType Parse(this SyvoLioCoeOdDataType input, string dtString)

		//#########################################################################
	} //public static class SyvoLioCoeOdDataTypeHelper
	//#########################################################################

	//#########################################################################
	public class SyvoLioCoeOdArrayDataType
	{
		/// <summary>
		/// Element type of the array, such as EUnsigned8 for an octet string, not the array type
		/// itself.
		/// </summary>
		public SyvoLioCoeOdDataType Type
		{
			get;
			set;
		}//public SyvoLioCoeOdDataType Type

		/// <summary>
		/// Number of members, one more than the upper bound written in the type name.
		/// </summary>
		public int Count
		{
			get;
			set;
		}//public int Count 

		/// <summary>
		/// Total size in bits, which is the element width times Count.
		/// </summary>
		public int BitSize
		{
			get;
			set;
		}//public int BitSize

		/// <summary>
		/// Private, so instances come only from Parse, which sets all three properties together.
		/// </summary>
		private SyvoLioCoeOdArrayDataType() {}

		/// <summary>
		/// Reads the upper bound from a normalised type name and returns it plus one, or -1 when
		/// the prefix, closing bracket or number is missing. For "ARRAY[0..15]_OF_OCTET" the text
		/// between prefix and bracket is "15", so the result is 16.
		/// </summary>
		private static int getCount(string groupDatatype)
		{
			// datatype starts with ARRAY[0.."
			if (!groupDatatype.StartsWith("ARRAY[0.."))
				return -1;

			// check for closing bracket
			groupDatatype = groupDatatype.Substring("ARRAY[0..".Length);
			if (groupDatatype.IndexOf(']') == -1)
				return -1;

			// parse integer value
			groupDatatype = groupDatatype.Substring(0, groupDatatype.IndexOf(']'));
			int tmpVal;
			// Int32.TryParse accepts a sign and surrounding spaces, so "ARRAY[0..-1]_OF_OCTET"
			// yields a count of 0, which Parse accepts.
			if (!Int32.TryParse(groupDatatype, out tmpVal))
				return -1;

			// return
			return tmpVal + 1;
		}//private static int getCount(string groupDatatype)

		/// <summary>
		/// Returns null for null input, for any name that is not one of the six ARRAY forms
		/// (VISIBLE_STRING and scalar names included), and for an unreadable bound. For example,
		/// "array[0..3]_of_integer32" gives Type EInteger32, Count 4 and BitSize 128.
		/// </summary>
		public static SyvoLioCoeOdArrayDataType Parse(string datatype)
		{
			// invalid input
			if (datatype == null)
				return null;

			// parse datatype
			SyvoLioCoeOdDataType dtype = SyvoLioCoeOdDataType.ENoEntry;
			dtype = SyvoLioCoeOdDataTypeHelper.Parse(dtype, datatype);
			// get base type and bit size
			SyvoLioCoeOdDataType baseType;
			int bitSize;
			// These widths repeat those in GetArrayElemBitLen for the same types; the two tables
			// are kept separately, so a new array type needs an entry in both.
			if (dtype == SyvoLioCoeOdDataType.EOctetString)
			{
				baseType = SyvoLioCoeOdDataType.EUnsigned8;
				bitSize = 8;
			}
			else if (dtype == SyvoLioCoeOdDataType.EUnicodeString)
			{
				baseType = SyvoLioCoeOdDataType.EUnsigned16;
				bitSize = 16;
			}
			else if (dtype == SyvoLioCoeOdDataType.EArrayOfInteger16)
			{
				baseType = SyvoLioCoeOdDataType.EInteger16;
				bitSize = 16;
			}
			else if (dtype == SyvoLioCoeOdDataType.EArrayOfInteger8)
			{
				baseType = SyvoLioCoeOdDataType.EInteger8;
				bitSize = 8;
			}
			else if (dtype == SyvoLioCoeOdDataType.EArrayOfInteger32)
			{
				baseType = SyvoLioCoeOdDataType.EInteger32;
				bitSize = 32;
			}
			else if (dtype == SyvoLioCoeOdDataType.EArrayOfUnsigned32)
			{
				baseType = SyvoLioCoeOdDataType.EUnsigned32;
				bitSize = 32;
			}
			else
				return null;

			// evaluate member count
			int cnt = SyvoLioCoeOdArrayDataType.getCount(datatype.Trim().ToUpper());
			// getCount is given the trimmed, upper-cased text so its prefix test accepts the same
			// inputs ConvertDataType accepted. -1 is its only failure signal, so a count of 0
			// passes through with BitSize 0.
			if (cnt == -1)
				return null;

			// return
			return new SyvoLioCoeOdArrayDataType()
			{
				Type = baseType,
				Count = cnt,
				BitSize = bitSize * cnt
			};
		}//public static SyvoLioCoeOdArrayDataType Parse(string datatype)

		//#########################################################################
	} //public class SyvoLioCoeOdArrayDataType
	//#########################################################################
}
