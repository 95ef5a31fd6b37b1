/*
 * Converts between SyvoLioOdDataType values and their string names from StringTable, in both
 * directions, and derives element sizes and member counts for the array-like types. The
 * enum-to-string path uses the bit length to work out a member count, then builds a name; array
 * names show count minus one, and visible-string names show the count itself. The string-to-enum
 * path trims and upper-cases the input and then tests exact names before prefix and suffix
 * patterns, so the order of those checks matters. SyvoLioOdDataTypeHelper holds obsolete extension
 * methods that only forward to the converter.
 */
using System;
using App.Strings;
using DraneZa.Logger;

namespace SolreDor
{
	/// <summary>
	/// SyvoLio OD DataType Converter
	/// </summary>
	public static class SyvoLioOdDataTypeConverter
	{
		#region Inquires
		/// <summary>
		/// Is array data type?
		/// </summary>
		/// <param name="type">Input dt enum</param>
		/// <returns>Is array data type</returns>
		public static bool IsArrayDataType(SyvoLioOdDataType type)
		{
			// GetArrayElemBitLen returns 0 for every type it does not list, so any positive width
			// means array-like; EVisibleString counts as an array here too.
			return GetArrayElemBitLen(type) > 0;
		}
		#endregion

		#region Array
		/// <summary>
		/// Get array element bit length
		/// </summary>
		/// <param name="type">Input dt enum</param>
		/// <returns>Array element bit length</returns>
		public static int GetArrayElemBitLen(SyvoLioOdDataType type)
		{
			// A visible string is sized as 8 bits per element, so its member count is a character
			// count.
			if (type == SyvoLioOdDataType.EVisibleString) { return 8; }
			if (type == SyvoLioOdDataType.EArrayOfUnsigned8) { return 8; }
			if (type == SyvoLioOdDataType.EArrayOfUnsigned16) { return 16; }
			if (type == SyvoLioOdDataType.EArrayOfInteger16) { return 16; }
			if (type == SyvoLioOdDataType.EArrayOfInteger8) { return 8; }
			if (type == SyvoLioOdDataType.EArrayOfInteger32) { return 32; }
			if (type == SyvoLioOdDataType.EArrayOfUnsigned32) { return 32; }
			// Zero marks a non-array type. GetArrayMemberCount and IsArrayDataType both depend on
			// it. Adding a new array type needs a case here and in both ConvertDataType overloads.
			return 0;
		}

		/// <summary>
		/// Get array member count
		/// </summary>
		/// <param name="type">Input dt enum</param>
		/// <param name="bitLen">Input bit length</param>
		/// <returns>Array member count</returns>
		public static int GetArrayMemberCount(SyvoLioOdDataType type, int bitLen)
		{
			int elemLen = GetArrayElemBitLen(type);
			// This guard stops a division by zero for non-array types, which report zero members.
			if (elemLen <= 0) { return 0; }
			// This is integer division, so a partial element is dropped. For example,
			// EArrayOfUnsigned16 with 64 bits gives 64 / 16 = 4, and 70 bits also gives 4.
			return bitLen / elemLen;
		}
		#endregion

		#region DataType to String
		/// <summary>
		/// Convert data type with bit length
		/// </summary>
		/// <param name="datatype">data type enum</param>
		/// <param name="bitLen">bit length</param>
		/// <returns>string</returns>
		public static string ConvertDataTypeWithBitLen(SyvoLioOdDataType datatype, int bitLen)
		{
			// The bit length first becomes a member count. For example, EVisibleString with 80
			// bits gives 80 / 8 = 10 members, so the name is built with 10. A non-array type gets
			// count 0, which ConvertDataType ignores.
			return ConvertDataType(datatype, GetArrayMemberCount(datatype, bitLen));
		}

		/// <summary>
		/// Convert data type name
		/// </summary>
		/// <param name="input">input SyvoLioOdDataType</param>
		/// <param name="arrayMemberCnt">Array member count</param>
		/// <returns>data type name</returns>
		public static string ConvertDataType(SyvoLioOdDataType input, int arrayMemberCnt = 0)
		{
			// Array count for type string limit: minimum = 1
			if (arrayMemberCnt <= 1) { arrayMemberCnt = 1; }

			// Convert
			switch (input)
			{
				// Each scalar name comes from the same StringTable entry that the string parser
				// compares against. A name returned here parses back to its type only if that
				// entry matches the trimmed, upper-cased text.
				case SyvoLioOdDataType.EBoolean: return StringTable.GetString120();
				case SyvoLioOdDataType.EBit: return StringTable.GetString121();
				case SyvoLioOdDataType.EByte: return StringTable.GetString122();
				case SyvoLioOdDataType.EWord: return StringTable.GetString123();
				case SyvoLioOdDataType.EDword: return StringTable.GetString124();
				case SyvoLioOdDataType.EBit1: return StringTable.GetString125();
				case SyvoLioOdDataType.EBit2: return StringTable.GetString126();
				case SyvoLioOdDataType.EBit3: return StringTable.GetString127();
				case SyvoLioOdDataType.EBit4: return StringTable.GetString128();
				case SyvoLioOdDataType.EBit5: return StringTable.GetString129();
				case SyvoLioOdDataType.EBit6: return StringTable.GetString130();
				case SyvoLioOdDataType.EBit7: return StringTable.GetString131();
				case SyvoLioOdDataType.EBit8: return StringTable.GetString132();
				case SyvoLioOdDataType.EBit9: return StringTable.GetString133();
				case SyvoLioOdDataType.EBit10: return StringTable.GetString134();
				case SyvoLioOdDataType.EBit11: return StringTable.GetString135();
				case SyvoLioOdDataType.EBit12: return StringTable.GetString136();
				case SyvoLioOdDataType.EBit13: return StringTable.GetString137();
				case SyvoLioOdDataType.EBit14: return StringTable.GetString138();
				case SyvoLioOdDataType.EBit15: return StringTable.GetString139();
				case SyvoLioOdDataType.EBit16: return StringTable.GetString140();
				case SyvoLioOdDataType.EBitArr8: return StringTable.GetString141();
				case SyvoLioOdDataType.EBitArr16: return StringTable.GetString142();
				case SyvoLioOdDataType.EBitArr32: return StringTable.GetString143();
				case SyvoLioOdDataType.EInteger8: return StringTable.GetString144();
				case SyvoLioOdDataType.EInteger16: return StringTable.GetString145();
				case SyvoLioOdDataType.EInteger24: return StringTable.GetString146();
				case SyvoLioOdDataType.EInteger32: return StringTable.GetString147();
				case SyvoLioOdDataType.EInteger40: return StringTable.GetString148();
				case SyvoLioOdDataType.EInteger48: return StringTable.GetString149();
				case SyvoLioOdDataType.EInteger56: return StringTable.GetString150();
				case SyvoLioOdDataType.EInteger64: return StringTable.GetString151();
				case SyvoLioOdDataType.EUnsigned8: return StringTable.GetString152();
				case SyvoLioOdDataType.EUnsigned16: return StringTable.GetString153();
				case SyvoLioOdDataType.EUnsigned24: return StringTable.GetString154();
				case SyvoLioOdDataType.EUnsigned32: return StringTable.GetString155();
				case SyvoLioOdDataType.EUnsigned40: return StringTable.GetString156();
				case SyvoLioOdDataType.EUnsigned48: return StringTable.GetString157();
				case SyvoLioOdDataType.EUnsigned56: return StringTable.GetString158();
				case SyvoLioOdDataType.EUnsigned64: return StringTable.GetString159();
				case SyvoLioOdDataType.EReal32: return StringTable.GetString160();
				case SyvoLioOdDataType.EReal64: return StringTable.GetString161();
				// A visible string embeds the count itself between its prefix and suffix. After
				// the clamp above, a count of 0 still prints as 1.
				case SyvoLioOdDataType.EVisibleString: return StringTable.GetString162() + arrayMemberCnt + StringTable.GetString57();
				// Array names embed count minus one, as an upper bound, between the shared array
				// prefix and a suffix for each element type. For example, 4 members print as 3,
				// and a clamped count of 1 prints as 0.
				case SyvoLioOdDataType.EArrayOfUnsigned8: return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString164();
				case SyvoLioOdDataType.EArrayOfUnsigned16: return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString165();
				case SyvoLioOdDataType.EArrayOfInteger16: return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString166();
				case SyvoLioOdDataType.EArrayOfInteger8: return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString167();
				case SyvoLioOdDataType.EArrayOfInteger32: return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString168();
				case SyvoLioOdDataType.EArrayOfUnsigned32: return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString169();
				// The time types are not array-like, so any bit length passed in is ignored.
				case SyvoLioOdDataType.ETimeOfDay: return StringTable.GetString170();
				case SyvoLioOdDataType.ETimeDifference: return StringTable.GetString171();
				// EUnknown and any enum value not listed above fall through to one shared name.
				default: return StringTable.GetString172();
			}
		}
		#endregion

		#region String to DataType
		/// <summary>
		/// Convert database data type
		/// </summary>
		/// <param name="dtString">datatype</param>
		/// <returns>SyvoLioOdDataType</returns>
		public static SyvoLioOdDataType ConvertDataType(string dtString)
		{
			// Parsing stops with EUnknown when InternalError.Assert returns true for the non-empty
			// check.
			if (InternalError.Assert(!string.IsNullOrEmpty(dtString), StringTable.GetString173())) { return SyvoLioOdDataType.EUnknown; }
			// Comparisons below use exact string equality, so surrounding whitespace and letter
			// case are normalised first. ToUpper uses the current culture.
			dtString = dtString.Trim().ToUpper();

			// DataType
			// Boolean
			if (dtString == StringTable.GetString120()) { return SyvoLioOdDataType.EBoolean; }

			// Bit, etc
			if (dtString == StringTable.GetString121()) { return SyvoLioOdDataType.EBit; }
			// The exact-name checks run in sequence and the first match wins. A duplicate table
			// entry would always resolve to the earlier type.
			if (dtString == StringTable.GetString122()) { return SyvoLioOdDataType.EByte; }
			if (dtString == StringTable.GetString123()) { return SyvoLioOdDataType.EWord; }
			if (dtString == StringTable.GetString124()) { return SyvoLioOdDataType.EDword; }
			if (dtString == StringTable.GetString125()) { return SyvoLioOdDataType.EBit1; }
			if (dtString == StringTable.GetString126()) { return SyvoLioOdDataType.EBit2; }
			if (dtString == StringTable.GetString127()) { return SyvoLioOdDataType.EBit3; }
			if (dtString == StringTable.GetString128()) { return SyvoLioOdDataType.EBit4; }
			if (dtString == StringTable.GetString129()) { return SyvoLioOdDataType.EBit5; }
			if (dtString == StringTable.GetString130()) { return SyvoLioOdDataType.EBit6; }
			if (dtString == StringTable.GetString131()) { return SyvoLioOdDataType.EBit7; }
			if (dtString == StringTable.GetString132()) { return SyvoLioOdDataType.EBit8; }
			if (dtString == StringTable.GetString133()) { return SyvoLioOdDataType.EBit9; }
			if (dtString == StringTable.GetString134()) { return SyvoLioOdDataType.EBit10; }
			if (dtString == StringTable.GetString135()) { return SyvoLioOdDataType.EBit11; }
			if (dtString == StringTable.GetString136()) { return SyvoLioOdDataType.EBit12; }
			if (dtString == StringTable.GetString137()) { return SyvoLioOdDataType.EBit13; }
			if (dtString == StringTable.GetString138()) { return SyvoLioOdDataType.EBit14; }
			if (dtString == StringTable.GetString139()) { return SyvoLioOdDataType.EBit15; }
			if (dtString == StringTable.GetString140()) { return SyvoLioOdDataType.EBit16; }
			if (dtString == StringTable.GetString141()) { return SyvoLioOdDataType.EBitArr8; }
			if (dtString == StringTable.GetString142()) { return SyvoLioOdDataType.EBitArr16; }
			if (dtString == StringTable.GetString143()) { return SyvoLioOdDataType.EBitArr32; }

			// Integer type
			if (dtString == StringTable.GetString144()) { return SyvoLioOdDataType.EInteger8; }
			// This uses the same table entry that the enum-to-string direction returns for
			// EInteger16.
			if (dtString == StringTable.GetString145()) { return SyvoLioOdDataType.EInteger16; }
			if (dtString == StringTable.GetString146()) { return SyvoLioOdDataType.EInteger24; }
			if (dtString == StringTable.GetString147()) { return SyvoLioOdDataType.EInteger32; }
			if (dtString == StringTable.GetString148()) { return SyvoLioOdDataType.EInteger40; }
			if (dtString == StringTable.GetString149()) { return SyvoLioOdDataType.EInteger48; }
			if (dtString == StringTable.GetString150()) { return SyvoLioOdDataType.EInteger56; }
			if (dtString == StringTable.GetString151()) { return SyvoLioOdDataType.EInteger64; }

			// Unsigned type
			if (dtString == StringTable.GetString152()) { return SyvoLioOdDataType.EUnsigned8; }
			// Signed and unsigned names come from separate table entries, so they are matched
			// independently.
			if (dtString == StringTable.GetString153()) { return SyvoLioOdDataType.EUnsigned16; }
			if (dtString == StringTable.GetString154()) { return SyvoLioOdDataType.EUnsigned24; }
			if (dtString == StringTable.GetString155()) { return SyvoLioOdDataType.EUnsigned32; }
			if (dtString == StringTable.GetString156()) { return SyvoLioOdDataType.EUnsigned40; }
			if (dtString == StringTable.GetString157()) { return SyvoLioOdDataType.EUnsigned48; }
			if (dtString == StringTable.GetString158()) { return SyvoLioOdDataType.EUnsigned56; }
			if (dtString == StringTable.GetString159()) { return SyvoLioOdDataType.EUnsigned64; }

			// Real type
			if (dtString == StringTable.GetString160()) { return SyvoLioOdDataType.EReal32; }
			// The real types are matched by exact name only, with no size text embedded.
			if (dtString == StringTable.GetString161()) { return SyvoLioOdDataType.EReal64; }

			// Time type
			if (dtString == StringTable.GetString170()) { return SyvoLioOdDataType.ETimeOfDay; }
			// The time types are checked before any prefix test, so an exact time name never
			// reaches the pattern checks.
			if (dtString == StringTable.GetString171()) { return SyvoLioOdDataType.ETimeDifference; }

			// VisibleString
			if (dtString.StartsWith(StringTable.GetString162())) { return SyvoLioOdDataType.EVisibleString; }

			// ArrayOf
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString164())) { return SyvoLioOdDataType.EArrayOfUnsigned8; }
			// A second suffix is accepted for the same element type, so two spellings both give
			// EArrayOfUnsigned8.
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString174())) { return SyvoLioOdDataType.EArrayOfUnsigned8; }
			// Array types are matched only by prefix and suffix. The bound text in between is not
			// read here; SyvoLioOdArrayDataType.Parse extracts it separately.
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString165())) { return SyvoLioOdDataType.EArrayOfUnsigned16; }
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString166())) { return SyvoLioOdDataType.EArrayOfInteger16; }
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString167())) { return SyvoLioOdDataType.EArrayOfInteger8; }
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString168())) { return SyvoLioOdDataType.EArrayOfInteger32; }
			// Every array pattern is tried after the visible-string prefix. Input that starts with
			// the array prefix but ends with no known suffix falls through to EUnknown.
			if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString169())) { return SyvoLioOdDataType.EArrayOfUnsigned32; }

			// Default
			return SyvoLioOdDataType.EUnknown;
		}
		#endregion
	}

    /// <summary>
    /// DataType Helper Class
    /// </summary>
    public static class SyvoLioOdDataTypeHelper
    {
		/// <summary>
		/// Convert data type name (to string)
		/// </summary>
		/// <param name="input">input SyvoLioOdDataType</param>
		/// <param name="arrayMemberCnt">Array member count</param>
		/// <returns>data type name (string)</returns>
		[Obsolete("Please use 'SyvoLioOdDataTypeConverter.ConvertDataType' instead.")]
		public static string GetName(this SyvoLioOdDataType input, int arrayMemberCnt = 0)
		{
			// This forwards to the converter unchanged, including the same clamp of the member
			// count to a minimum of 1.
			return SyvoLioOdDataTypeConverter.ConvertDataType(input, arrayMemberCnt);
		}

		/// <summary>
		/// Convert database data type
		/// </summary>
		/// <param name="dtString">datatype</param>
		/// <returns>SyvoLioOdDataType</returns>
		[Obsolete("Please use 'SyvoLioOdDataTypeConverter.ConvertDataType' instead.")]
		public static SyvoLioOdDataType Parse(this SyvoLioOdDataType input, string dtString)
		{
			// Only dtString is forwarded. The result comes entirely from the converter's trimming,
			// upper-casing and ordered matching.
			return SyvoLioOdDataTypeConverter.ConvertDataType(dtString);
		}
	}
}
