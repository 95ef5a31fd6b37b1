/*
 * Represents one dictionary object: its 32-bit index, name, data type index, optional enumeration,
 * bit size and a value that the constructor creates. GenerateIndexToWrite formats the index as a
 * text identifier, and ConvertMasterString turns a zero-terminated byte buffer into a string. The
 * update methods are virtual hooks whose base versions do nothing and report failure.
 */
using System;
using System.Text;
using DraneZa.Logger;
using System.Xml.Serialization;

namespace SolreDor
{
	//#########################################################################
	public class SyvoLioSoeOdObject
	{
		//#########################################################################

		//=========================================================================
		//  Public
		//=========================================================================
		public UInt32 Index
		{
			get;
			set;
		}//public UInt32 Index

		public string GenerateIndexToWrite()
		{
			// Bit 15 picks the "P-" or "S-" prefix, bits 12 to 14 give a number from 0 to 7, and
			// bits 0 to 11 give a number from 0 to 4095 padded to four digits; bits above 15 are
			// ignored. Index 0x9005 gives "P-", 1 and 5, so "P-1-0005", and 0x0020 gives
			// "S-0-0032".
			UInt32 isDrive = (this.Index & 0x8000);
			UInt32 drive = ((this.Index >> 12) & 0x0007);
			UInt32 index = (this.Index & 0x0fff);

            return String.Format("{0}{1}-{2:D4}", (isDrive != 0 ? "P-" : "S-"), drive, index);
		}//public string GenerateIndexToWrite()

		//.........................................................................
		//  Name
		//.........................................................................
		public string Name
		{
			get;
			set;
		}//public string Name

		//.........................................................................
		//  SoEDataTypeIdx
		//.........................................................................
		public UInt32 SoEDataTypeIdx
		{
			get;
			set;
		}//public UInt32 SoEDataTypeIdx

		//.........................................................................
		//  SoeOdEnumDescription
		//.........................................................................
		public SyvoLioSoeOdEnumDtor SoeOdEnumDescription
		{
			get;
			set;
		}//public SyvoLioSoeOdEnumDtor SoeOdEnumDescription

		//.........................................................................
		//  Value
		//.........................................................................
		public SyvoLioSoeOdValue Value
		{
			get;
			set;
		}//public SyvoLioSoeOdValue Value

		//.........................................................................
		//  BitSize
		//.........................................................................
		public UInt32 BitSize
		{
			get;
			set;
		}//public UInt32 BitSize

		//.........................................................................
		//  Constructor: SyvoLioSoeOdObject
		//.........................................................................
		public SyvoLioSoeOdObject()
		{
			// Creating Value here keeps it non-null after construction, and SyvoLioSoeOdCreator
			// writes into this instance instead of assigning a new one.
			this.Value = new SyvoLioSoeOdValue();
		}//public SyvoLioSoeOdObject()

		//.........................................................................
		//  UpdateEntriesFromSlave()
		//.........................................................................
		public virtual void UpdateEntriesFromSlave(byte chn, UInt32 size)
		{}//public virtual void UpdateEntriesFromSlave()

		//.........................................................................
		//  UpdateEntryFromSlave()
		//.........................................................................
		public virtual bool UpdateEntryFromSlave(byte chn, UInt32 size)
		{
			return false;
		}//public virtual bool UpdateEntryFromSlave(byte chn, UInt32 size)

		//.........................................................................
		//  UpdateEntryToSlave()
		//.........................................................................
		public virtual bool UpdateEntryToSlave(byte chn, out UInt32 errorCode, out string errorText)
		{
			// The out parameters must be assigned even in this empty base version; 0 and "" go
			// with the false result.
			errorCode = 0;
			errorText = "";
			return false;
		}//public virtual bool UpdateEntryToSlave(byte chn, out UInt32 errorCode, out string errorText)

		//.........................................................................
		//  ToString
		//.........................................................................
		public override string ToString()
		{
			return this.Name;
		}//public override string ToString()

		//.........................................................................
		//  ConvertMasterString
		//.........................................................................
		public virtual String ConvertMasterString(byte[] text, bool isUnicode)
		{
			// Null or empty input yields an empty string.
			if (text == null || text.Length == 0)
				return "";
			if (isUnicode)
			{
				System.Text.Encoding srcEnc = System.Text.Encoding.Unicode;
				System.Text.Encoding dstEnc = System.Text.Encoding.UTF8;
				// UTF-16 little-endian bytes are re-encoded to UTF-8 and then decoded as UTF-8,
				// which gives the same text as decoding them as UTF-16 directly; other input is
				// decoded as ASCII.
				text = System.Text.Encoding.Convert(srcEnc, dstEnc, text);
			}
			System.Text.ASCIIEncoding asciiDtor = new System.Text.ASCIIEncoding();
			string tmpText = isUnicode ? System.Text.Encoding.UTF8.GetString(text) : asciiDtor.GetString(text);
			// The text ends at the first NUL character, so zero-padded buffers are cut: ASCII
			// bytes 41 42 00 43 give "AB", and Unicode bytes 41 00 42 00 00 00 also give "AB".
			if (tmpText.IndexOf('\0') != -1)
				return tmpText.Substring(0, tmpText.IndexOf('\0'));
			return tmpText;
		}//public String ConvertMasterString(byte[] text, bool isUnicode)

		//#########################################################################
	} //public class SyvoLioSoeOdObject
	//#########################################################################
}
