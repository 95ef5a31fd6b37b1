using System;
using App.Strings;
using DraneZa.Logger;

namespace SolreDor
{
	/// <summary>
	/// SyvoLioOdArrayDataType: Array data type (i.e. ARRAY [0..16] OF UINT16
	/// </summary>
	public class SyvoLioOdArrayDataType
	{
		/// <summary>
		/// Type
		/// </summary>
		public SyvoLioOdDataType Type { get; set; }

		/// <summary>
		/// Count
		/// </summary>
		public int Count { get; set; }

		/// <summary>
		/// Bit size
		/// </summary>
		public int BitSize { get; set; }

		/// <summary>
		/// Constructor
		/// </summary>
		private SyvoLioOdArrayDataType() { }

		/// <summary>
		/// Get count for type string
		/// </summary>
		/// <param name="dtString">Input datatype</param>
		/// <returns>Count value. -1 if Failed</returns>
		private static int GetCountForTypeString(string dtString)
		{
			// Check if it starts with the array prefix
			if (!dtString.StartsWith(StringTable.GetString163())) { return -1; }

			// Remove the prefix from the left
			dtString = dtString.Substring(10);
			// Find the position of ']'
			if (dtString.IndexOf(']') == -1) { return -1; }
			// Remove Up to that from the left
			dtString = dtString.Substring(0, dtString.IndexOf(']'));
			// Convert to int. Return -1 if Failed
			int upper;
			if (!int.TryParse(dtString, out upper)) { return -1; }
			// Return Value+1 (i.e.0..3 means actual size is 4)
			return upper + 1;
		}

		/// <summary>
		/// Parse array type string
		/// </summary>
		/// <param name="datatype">Input datatype</param>
		/// <returns>SyvoLioOdArrayDataType instance. Null if failed</returns>
		public static SyvoLioOdArrayDataType Parse(string datatype)
		{
			if (datatype == null) { return null; }

			// Convert type
			SyvoLioOdDataType type = SyvoLioOdDataTypeConverter.ConvertDataType(datatype);

			// Unit type and bit size
			SyvoLioOdDataType unitType;
			int unitTypeBitSize;
			if (type == SyvoLioOdDataType.EArrayOfUnsigned8) { unitType = SyvoLioOdDataType.EUnsigned8; unitTypeBitSize = 8; }
			else if (type == SyvoLioOdDataType.EArrayOfUnsigned16) { unitType = SyvoLioOdDataType.EUnsigned16; unitTypeBitSize = 16; }
			else if (type == SyvoLioOdDataType.EArrayOfInteger16) { unitType = SyvoLioOdDataType.EInteger16; unitTypeBitSize = 16; }
			else if (type == SyvoLioOdDataType.EArrayOfInteger8) { unitType = SyvoLioOdDataType.EInteger8; unitTypeBitSize = 8; }
			else if (type == SyvoLioOdDataType.EArrayOfInteger32) { unitType = SyvoLioOdDataType.EInteger32; unitTypeBitSize = 32; }
			else if (type == SyvoLioOdDataType.EArrayOfUnsigned32) { unitType = SyvoLioOdDataType.EUnsigned32; unitTypeBitSize = 32; }
			else { return null; }

			// Get count. Return null if failed.
			int count = GetCountForTypeString(datatype);
			if (count == -1) { return null; }

			// Return array instance
			return new SyvoLioOdArrayDataType() { Type = unitType, Count = count, BitSize = unitTypeBitSize * count };
		}
	}
}
