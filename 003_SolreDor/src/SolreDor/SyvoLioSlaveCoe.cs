/*
 * Wraps one slave's CoE configuration for editing. Create attaches an instance to a slave and
 * records which CoE features the slave's configuration offers. Read copies the PDO setting, init
 * commands and diagnostic messages out of that configuration, and Write and the init command
 * methods push edits back into it. The object dictionary is read lazily from the ESI offline
 * dictionary into CoeOdEntry and CoeOdSubEntry objects, which keep links to their source objects
 * so values can be converted and the dictionary generated again. GenerateOd and
 * GenerateOdFillDataTypes turn those source objects back into an ESI object dictionary with
 * simple, array, enum and complex data types, which ExportOd writes as XML. Every change that
 * succeeds ends with the device's UpdateDependencies unless the caller asks to skip it, and the
 * edit methods do not touch InitCmds or the cached dictionary themselves; Read replaces both.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using SolreDor.Xml;
using SolreDor.Xml.Esi;
using DraneZa.Logger;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using SyvoLioInitDefinitions;
using EniExport;
using SlaveInfo = App.Options.SlaveInfo;
using CoeInitCmd = SyvoLioInitDefinitions.CoeInitCommand;

#endregion Using Directives
namespace SolreDor
{
	/// <summary>
	/// This class represents a CoE slave as it is stored in an ENI file. It holds information 
	/// about CoE settings and the process data objects of the slave.
	/// </summary>
	public class SyvoLioSlaveCoe
	{
		#region Constants
		#endregion Constants 

		#region Enums
		#endregion Enums 

		#region Delegates
		#endregion Delegates 

		#region Classes

		#region CoeSettings

		/// <summary>
		/// Holds the CoE settings that Read fills and Write takes. PdoConfig is null when the
		/// slave's configuration has no aD() or c() object, and Write stores null as false.
		/// </summary>
		public class CoeSettings
		{
			/// <summary>PDO configuration flag.</summary>
			public bool? PdoConfig { get; set; }
		}

		#endregion CoeSettings

		#region ItemListInitCmd

		/// <summary>
		/// Adapts a read-only init command list to EcListHelper.IItemList so list helpers can index
		/// and count it. It keeps the given collection itself rather than a copy of its items.
		/// </summary>
		public class ItemListInitCmd : EcListHelper.IItemList
		{
			/// <summary>
			/// The wrapped collection; it is never null once the constructor has returned.
			/// </summary>
			private readonly ReadOnlyCollection<InitCmd> _list;

			/// <summary>
			/// List of initialization commands.
			/// </summary>
			/// <param name="list">The init cmd list with items.</param>
			public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
			{
				// When the check on the list argument fires, the constructor throws instead of
				// keeping a null list, so Get and Size never run on null.
				if (InternalError.AssertListArgument(list, "list"))
					throw new ArgumentNullException("list");

				this._list = list;
			}

			/// <summary />
			public EcListHelper.IItem Get(int idx)
			{
				// There is no range check here, so an index outside 0 to Size() - 1 raises the
				// collection's ArgumentOutOfRangeException.
				return _list[idx];
			}

			/// <summary />
			public int Size()
			{
				return _list.Count;
			}
		}

		#endregion ItemListInitCmd

		#region InitCmd

		/// <summary>
		/// Editor copy of one CoE init command. ConvertInitCmd fills it from a configuration
		/// command and keeps that command in EcInitCmd, so EditInitCmd, MoveInitCmd and
		/// RemoveInitCmd can reach the original. A command built by hand has EcInitCmd null, and
		/// AddInitCmd does not set it; it stays unlinked until Read rebuilds the list.
		/// </summary>
		public class InitCmd : SyvoLioSlaveInitCmd, EcListHelper.IItemId
		{
			/// <summary />
			public bool Fixed { get; set; }

			/// <summary />
			public bool CompleteAccess { get; set; }

			/// <summary />
			public uint Ccs { get; set; }

			/// <summary />
			public uint Index { get; set; }

			/// <summary />
			public uint SubIndex { get; set; }

			/// <summary />
			public uint Id { get; set; }

			/// <summary />
			internal CoeInitCmd EcInitCmd { get; set; }

			/// <summary />
			public InitCmd()
			{
				// Ccs starts at 1 for new commands. ConvertInitCmd overwrites it with the value
				// read from the configuration command.
				this.Ccs = 1;
			}

			/// <summary />
			public uint GetItemId()
			{
				// Id doubles as the list item id. Together with Index and SubIndex it is the key
				// AddInitCmd, MoveInitCmds and IsGeneratedOnlyInitCmd use to match commands.
				return this.Id;
			}

			/// <summary />
			public override string ToListItem()
			{
				// Index is shown as four and SubIndex as two upper-case hex digits. For example,
				// Index 0x1600, SubIndex 1 and Id 5 give "1600:01 (Id=5)".
				return string.Format("{0:X4}:{1:X2} (Id={2})", this.Index, this.SubIndex, this.Id);
			}

			/// <summary />
			public override int ToHashItem()
			{
				// Joins the base hash and every field into one string with no separators, then
				// returns that string's hash. A change to any field therefore changes the string
				// being hashed.
				return
					("" +
						base.ToHashItem() +
						this.Fixed +
						this.CompleteAccess +
						this.Ccs +
						this.Index +
						this.SubIndex +
						this.Id
					).GetHashCode();
			}
		}

		#endregion InitCmd

		#region CoeOdSubEntry

		/// <summary>
		/// This class represents one sub entry of an Object Dictionary of a CoE slave.
		/// </summary>
		public class CoeOdSubEntry
		{
			/// <summary>
			/// Source entry set by ConvertEniOdToCoeOdEntries. The conversion methods below and
			/// GenerateCompleteAccessData read from it rather than from the copied properties.
			/// </summary>
			internal SyvoLioOdEntry OdObject { get; set; }

			/// <summary>
			/// Name of this instance.
			/// </summary>
			public string Name { get; set; }

			/// <summary>
			/// The sub index
			/// </summary>
			public uint SubIndex { get; set; }

			/// <summary>
			/// Value of sub entry item.
			/// </summary>
			public object Value { get; set; }

			/// <summary>
			/// Minimum value of sub entry item.
			/// </summary>
			public object MinValue { get; set; }

			/// <summary>
			/// The maximum value of sub entry item.
			/// </summary>
			public object MaxValue { get; set; }

			/// <summary>
			/// Physical unit of sub entry item.
			/// </summary>
			public string Unit { get; set; }

			/// <summary>
			/// Value of sub entry item as string.
			/// </summary>
			public string ValueAsString { get; set; }

			/// <summary>
			/// Data type of sub entry item.
			/// </summary>
			public SyvoLioOdDataType Type { get; set; }

            /// <summary>
            /// Type of sub entry item as string.
            /// </summary>
            public string TypeAsString { get; set; }

			/// <summary>
			/// Flags of sub entry item.
			/// </summary>
			public List<ECoeOdFlags> Flags { get; set; }

            /// <summary>
            /// Flags of sub entry item as string.
            /// </summary>
            public string FlagsAsString { get; set; }

            /// <summary>
            /// Enum values of sub entry item.
            /// </summary>
            public IEnumerable<SyvoLioOdEnumConstant> EnumValues { get; set; }

            /// <summary>
            /// Gets the bit size of the sub entry.
            /// </summary>
            public uint BitSize { get; set; }

			/// <summary>
			/// Converts an instance of this class to a string representation.
			/// </summary>
			public override string ToString()
			{
				// Prints the sub index as two hex digits, then the name and the type text. For
				// example, sub index 3 named Gain with type text UINT16 gives "SI0x03: Gain
				// UINT16".
				return string.Format("SI0x{0:X2}: {1} {2}", this.SubIndex, this.Name, this.TypeAsString);
			}

			/// <summary>
			/// Converts the specified value to a byte array and returns a list of hex values
			/// separated by space.
			/// </summary>
			/// <param name="newValue">The new value.</param>
			public string ValueToByteArrayString(object newValue)
			{
                // All four helpers forward to EcTypeConverter with OdObject. None of them changes
                // Value or ValueAsString, so callers must store the result themselves.
                return EcTypeConverter.ConvertOdEntryValueToByteArrayString(this.OdObject, newValue);
			}

			/// <summary>
			/// Converts the specified byte array string to a value.
			/// </summary>
			/// <param name="newValue">The new value.</param>
			/// <returns></returns>
			/// <exception cref="SyvoLioSlaveCoeNotSupportedType">SyvoLioSlaveCoeNotSupportedType is thrown, when the OD entry data type is not supported.</exception>
			/// <exception cref="EcTypeConverterStringTooSmall">EcTypeConverterStringTooSmall is thrown, when the given string is too small.</exception>
			public object ByteArrayStringToValue(string newValue)
			{
                return EcTypeConverter.ConvertOdEntryByteArrayStringToValue(this.OdObject, newValue);
			}

			/// <summary>
			/// Converts the specified value to a new string.
			/// </summary>
			/// <param name="newValue">The new value to convert.</param>
			/// <returns></returns>
			/// <exception cref="SyvoLioSlaveCoeNotSupportedType">SyvoLioSlaveCoeNotSupportedType is thrown, when the OD entry data type is not supported.</exception>
			public string ValueToString(object newValue)
			{
                return EcTypeConverter.ConvertOdEntryValueToString(this.OdObject, newValue);
			}

			/// <summary>
			/// Converts the specified value to a formatted new string.
			/// </summary>
			/// <param name="newValue">The new value to convert.</param>
			/// <returns></returns>
			/// <exception cref="SyvoLioSlaveCoeNotSupportedType">SyvoLioSlaveCoeNotSupportedType is thrown, when the OD entry data type is not supported.</exception>
			public string ValueToFormattedString(object newValue)
			{
                return EcTypeConverter.ConvertOdEntryValueToFormattedString(this.OdObject, newValue);
			}
		}

		#endregion CoeOdSubEntry

		#region CoeOdEntry

		/// <summary>
		/// This class represents one Object Dictionary entry of a CoE slave.
		/// </summary>
		public class CoeOdEntry
		{
			/// <summary>
			/// Source object set by ConvertEniOdToCoeOdEntries. GenerateOd(List&lt;CoeOdEntry&gt;)
			/// exports only these objects, so edits to Name or SubEntries on this class do not
			/// reach the generated dictionary.
			/// </summary>
			internal SyvoLioOdObject OdObject { get; set; }

			/// <summary>
			/// Name of this instance.
			/// </summary>
			public string Name { get; set; }

			/// <summary>
			/// The index
			/// </summary>
			public uint Index { get; set; }

			/// <summary>
			/// Gets the bit size of the object.
			/// </summary>
			public uint BitSize { get; set; }

			/// <summary />
			public bool DependOnSlot { get; set; }

			/// <summary />
			public bool DependOnSlotGroup { get; set; }

			/// <summary>
			/// List of sub entries
			/// </summary>
			public List<CoeOdSubEntry> SubEntries { get; set; }

			/// <summary />
			public CoeOdEntry()
			{
				// Starts with an empty list, so ToString and the loops over SubEntries work before
				// any sub entry is added.
				this.SubEntries = new List<CoeOdSubEntry>();
			}

			/// <summary>
			/// Converts an instance of this class to a string representation.
			/// </summary>
			public override string ToString()
			{
				// For example, index 0x6040 named Control with three sub entries gives "0x6040:
				// Control (3 SubIndex)".
				return string.Format("0x{0:X4}: {1} ({2} SubIndex)", this.Index, this.Name, this.SubEntries.Count);
			}
		}

		#endregion CoeOdEntry

		#region OdDataType

        /// <summary>
        /// This class contains all infos about a CoE data type. This means, it contains name and bitsize.
        /// </summary>
        public class OdDataType
        {
            /// <summary />
            public string Name { get; set; }
            
            /// <summary />
            public uint BitSize { get; set; }

            /// <summary />
            public override string ToString()
            {
                // The converter's type name doubles as the display text, so combo boxes show it
                // directly.
                return this.Name;
            }

            /// <summary>
            /// Used for fixed-size types: the converter gets 0 as its second argument, and the bit
            /// size is stored exactly as given rather than derived.
            /// </summary>
            private static OdDataType Create(SyvoLioOdDataType dataType, uint bitSize)
            {
                var dataTypeXml = SyvoLioOdDataTypeConverter.ConvertDataType(dataType, 0);
                
                return new OdDataType
                {
                    Name = dataTypeXml,
                    BitSize = bitSize
                };
            }

            /// <summary>
            /// Used for sized types: the character or element count goes to the converter, which
            /// builds the name from it. The bit size is passed separately and has to agree with it,
            /// for example 8 visible characters with 64 bits.
            /// </summary>
            private static OdDataType Create(SyvoLioOdDataType dataType, int numberOfCharacters, uint bitSize)
            {
                var dataTypeXml = SyvoLioOdDataTypeConverter.ConvertDataType(dataType, numberOfCharacters);

                return new OdDataType
                {
                    Name = dataTypeXml,
                    BitSize = bitSize
                };
            }

            /// <summary>
            /// Builds a default list with OD data types.
            /// 
            /// The name property of this class will contain the same string as <see cref="SyvoLioOdDataType"/>.
            /// This list can be used to fill combo boxes. Use <see cref="SyvoLioSlaveCoe.CoeOdSubEntry.ToString()"/>
            /// method to get the data type as string, that will be used inside the SolreDor.
            /// </summary>
            /// <returns></returns>
            public static List<OdDataType> BuildListWithDefaultDataTypes()
            {
                // A fixed list in which the string and array types appear in four sizes each: 2,
                // 8, 16 and 32 elements. The bit size is the element count times 8 for strings and
                // Unsigned8 arrays and times 16 for Unsigned16 arrays, so 16 Unsigned16 elements
                // give 256 bits.
                return new List<OdDataType>
                {
                	Create(SyvoLioOdDataType.EBoolean, 1),   
                	Create(SyvoLioOdDataType.EBit, 1),
                    Create(SyvoLioOdDataType.EByte,  8),
                    Create(SyvoLioOdDataType.EWord,  16),
                    Create(SyvoLioOdDataType.EDword,  32),
                    Create(SyvoLioOdDataType.EBit1,  1),
                    Create(SyvoLioOdDataType.EBit2,  2),
                    Create(SyvoLioOdDataType.EBit3,  3),
                    Create(SyvoLioOdDataType.EBit4,  4),
                    Create(SyvoLioOdDataType.EBit5,  5),
                    Create(SyvoLioOdDataType.EBit6,  6),
                    Create(SyvoLioOdDataType.EBit7,  7),
                    Create(SyvoLioOdDataType.EBit8,  8),
                    Create(SyvoLioOdDataType.EBit9,  9),
                    Create(SyvoLioOdDataType.EBit10,  10),
                    Create(SyvoLioOdDataType.EBit11,  11),
                    Create(SyvoLioOdDataType.EBit12,  12),
                    Create(SyvoLioOdDataType.EBit13,  13),
                    Create(SyvoLioOdDataType.EBit14,  14),
                    Create(SyvoLioOdDataType.EBit15,  15),
                    Create(SyvoLioOdDataType.EBit16,  16),
                    Create(SyvoLioOdDataType.EBitArr8,  8),
                    Create(SyvoLioOdDataType.EBitArr16,  16),
                    Create(SyvoLioOdDataType.EBitArr32,  32),
                    Create(SyvoLioOdDataType.EInteger8,  8),
                    Create(SyvoLioOdDataType.EInteger16,  16),
                    Create(SyvoLioOdDataType.EInteger24,  24),
                    Create(SyvoLioOdDataType.EInteger32,  32),
                    Create(SyvoLioOdDataType.EInteger40,  40),
                    Create(SyvoLioOdDataType.EInteger48,  48),
                    Create(SyvoLioOdDataType.EInteger56,   56),
                    Create(SyvoLioOdDataType.EInteger64,   64),
                    Create(SyvoLioOdDataType.EUnsigned8,   8),
                    Create(SyvoLioOdDataType.EUnsigned16,   16),
                    Create(SyvoLioOdDataType.EUnsigned24,   24),
                    Create(SyvoLioOdDataType.EUnsigned32,   32),
                    Create(SyvoLioOdDataType.EUnsigned40,   40),
                    Create(SyvoLioOdDataType.EUnsigned48,   48),
                    Create(SyvoLioOdDataType.EUnsigned56,   56),
                    Create(SyvoLioOdDataType.EUnsigned64,   64),
                    Create(SyvoLioOdDataType.EReal32,   32),
                    Create(SyvoLioOdDataType.EReal64,   64),
                    Create(SyvoLioOdDataType.ETimeOfDay,   48),
                    Create(SyvoLioOdDataType.ETimeDifference,   48),
                    Create(SyvoLioOdDataType.EVisibleString,  2,  16),
                    Create(SyvoLioOdDataType.EVisibleString,  8,  64),
                    Create(SyvoLioOdDataType.EVisibleString, 16, 128),
                    Create(SyvoLioOdDataType.EVisibleString, 32, 256),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned8,  2,  16),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned8,  8,  64),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned8, 16, 128),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned8, 32, 256),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned16,  2,  32),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned16,  8, 128),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned16, 16, 256),
                    Create(SyvoLioOdDataType.EArrayOfUnsigned16, 32, 512),
                };
            }

            /// <summary>
            /// Builds a list which contains all data types which are used in the specified OD.
            /// This list can be used to fill combo boxes. Use <see cref="SyvoLioSlaveCoe.CoeOdSubEntry.ToString()"/>
            /// method to get the data type as string, that will be used inside the SolreDor.
            /// </summary>
            /// <param name="coeOdDataTypes">The OD data types from the ESI file.</param>
            /// <returns></returns>
            internal static List<OdDataType> FromDictionary(DataTypeDictionary coeOdDataTypes)
            {
                var list = new List<OdDataType>();

                // Each ESI data type becomes one entry named by its dictionary key. BitSize is
                // copied from the value's Index property, not computed here.
                foreach (var item in coeOdDataTypes.Select(t => new OdDataType { Name = t.Key, BitSize = t.Value.Index }))
                {
                    list.Add(item);
                }

                return list;
            }
        }

        #endregion OdDataType

        #region DataTypeDescriptor

        /// <summary>
        /// Name and number pairs, built anew on every call from the converter's type names. The
        /// numbers written in the list are stored in BitSize unchanged.
        /// </summary>
        internal class DataTypeDescriptor
        {
            public string Name { get; set; }

            public uint BitSize { get; set; }

            private static DataTypeDescriptor Create(SyvoLioOdDataType dataType, uint bitSize)
            {
                DataTypeDescriptor descriptor = new DataTypeDescriptor();
                descriptor.Name = SyvoLioOdDataTypeConverter.ConvertDataType(dataType, 0);
                descriptor.BitSize = bitSize;
                return descriptor;
            }

            public static List<DataTypeDescriptor> GetDefaultDescriptors()
            {
                return new List<DataTypeDescriptor>() {
            Create(SyvoLioOdDataType.EBoolean, 1u),
            Create(SyvoLioOdDataType.EByte, 30u),
            Create(SyvoLioOdDataType.EWord, 31u),
            Create(SyvoLioOdDataType.EDword, 32u),
            Create(SyvoLioOdDataType.EBit1, 48u),
            Create(SyvoLioOdDataType.EBit2, 49u),
            Create(SyvoLioOdDataType.EBit3, 50u),
            Create(SyvoLioOdDataType.EBit4, 51u),
            Create(SyvoLioOdDataType.EBit5, 52u),
            Create(SyvoLioOdDataType.EBit6, 53u),
            Create(SyvoLioOdDataType.EBit7, 54u),
            Create(SyvoLioOdDataType.EBit8, 55u),
            Create(SyvoLioOdDataType.EBit9, 56u),
            Create(SyvoLioOdDataType.EBit10, 57u),
            Create(SyvoLioOdDataType.EBit11, 58u),
            Create(SyvoLioOdDataType.EBit12, 59u),
            Create(SyvoLioOdDataType.EBit13, 60u),
            Create(SyvoLioOdDataType.EBit14, 61u),
            Create(SyvoLioOdDataType.EBit15, 62u),
            Create(SyvoLioOdDataType.EBit16, 63u),
            Create(SyvoLioOdDataType.EBitArr8, 45u),
            Create(SyvoLioOdDataType.EBitArr16, 46u),
            Create(SyvoLioOdDataType.EBitArr32, 47u),
            Create(SyvoLioOdDataType.EInteger8, 2u),
            Create(SyvoLioOdDataType.EInteger16, 3u),
            Create(SyvoLioOdDataType.EInteger24, 16u),
            Create(SyvoLioOdDataType.EInteger32, 4u),
            Create(SyvoLioOdDataType.EInteger40, 18u),
            Create(SyvoLioOdDataType.EInteger48, 19u),
            Create(SyvoLioOdDataType.EInteger56, 20u),
            Create(SyvoLioOdDataType.EInteger64, 21u),
            Create(SyvoLioOdDataType.EUnsigned8, 5u),
            Create(SyvoLioOdDataType.EUnsigned16, 6u),
            Create(SyvoLioOdDataType.EUnsigned24, 22u),
            Create(SyvoLioOdDataType.EUnsigned32, 7u),
            Create(SyvoLioOdDataType.EUnsigned40, 24u),
            Create(SyvoLioOdDataType.EUnsigned48, 25u),
            Create(SyvoLioOdDataType.EUnsigned56, 26u),
            Create(SyvoLioOdDataType.EUnsigned64, 27u),
            Create(SyvoLioOdDataType.EReal32, 8u),
            Create(SyvoLioOdDataType.EReal64, 17u),
            Create(SyvoLioOdDataType.EVisibleString, 9u),
            Create(SyvoLioOdDataType.EArrayOfUnsigned8, 10u),
            Create(SyvoLioOdDataType.EArrayOfUnsigned16, 11u),
            Create(SyvoLioOdDataType.ETimeOfDay, 12u),
            Create(SyvoLioOdDataType.ETimeDifference, 13u),
            Create(SyvoLioOdDataType.EArrayOfInteger16, 608u),
            Create(SyvoLioOdDataType.EArrayOfInteger8, 609u),
            Create(SyvoLioOdDataType.EArrayOfInteger32, 610u),
            Create(SyvoLioOdDataType.EArrayOfUnsigned32, 611u)
            };
            }
        }

        #endregion DataTypeDescriptor
        
        #region ECoeOdFlags

        /// <summary />
        public enum ECoeOdFlags
        {
            /// <summary />
            ERxPdoMapping,
            /// <summary />
            ETxPdoMapping,
            /// <summary />
            EPreOpAccessRead,
            /// <summary />
            EPreOpAccessWrite,
            /// <summary />
            ESafeOpAccessRead,
            /// <summary />
            ESafeOpAccessWrite,
            /// <summary />
            EOpAccessRead,
            /// <summary />
            EOpAccessWrite,
            /// <summary />
            EBackup,
            /// <summary />
            ESetting,
            /// <summary />
            ECompleteAccess,
            /// <summary />
            ESubIndexAccess
        }

        #endregion ECoeOdFlags

        #region EProfileNo

        /// <summary />
        public enum EProfileNo
        {
            /// <summary />
            ENone,
            /// <summary />
            ECia402 = 0x192,
            /// <summary />
            EMdp5001 = 0x1389,
        }

        #endregion EProfileNo

        #region CoeUnitFormatter

        /// <summary>
        /// Turns a packed CoE unit code into text, using the prefix and unit tables below.
        /// </summary>
        internal class CoeUnitFormatter
        {
            /// <summary>
            /// Converts an encoded CoE unit (prefix, numerator, denominator) to its text.
            /// </summary>
            public static string Format(uint? unit)
            {
                // A missing unit gives an empty string, not a number.
                if (!unit.HasValue)
                    return "";

                try
                {
                    // The top byte selects the prefix, the next byte the numerator unit and the
                    // third byte the denominator unit; the lowest byte is not used. For example,
                    // 0x00020300 gives prefix 0x00, numerator 0x02 and denominator 0x03.
                    byte prefix = (byte)(unit.Value >> 24);
                    byte numerator = (byte)(unit.Value >> 16);
                    byte denominator = (byte)(unit.Value >> 8);

                    // Numerators from 160 (0xA0) upward give an empty string without any table
                    // lookup.
                    if (numerator >= 160)
                        return "";

                    // Indexing a key that is not in a table throws KeyNotFoundException, and the
                    // catch below turns that into the raw code.
                    string text = _prefixes[prefix] + _units[numerator];

                    // A denominator of 0 means there is no divisor, so the text is the prefix plus
                    // the numerator only. Otherwise the separator string and the denominator's
                    // text are appended.
                    if (denominator != 0)
                        text = text + StringTable.GetString309() + _units[denominator];

                    return text;
                }
                catch (KeyNotFoundException)
                {
                    // Any prefix, numerator or denominator byte missing from the tables ends up
                    // here, and the code is shown as a decimal number. For example, 0x05000000 has
                    // no prefix entry for 0x05 and gives "83886080".
                    return unit.ToString();
                }
            }

            #region Initializers

            #region Prefixes

            /// <summary>
            /// Keys are the top byte of the unit code. Several keys map to an empty string and so
            /// add no prefix text.
            /// </summary>
            private static readonly Dictionary<uint, string> _prefixes = new Dictionary<uint, string>
            {
                { 0x00, "" },
                { 0x12, StringTable.pN() },
                { 0x0F, "" },
                { 0x0C, StringTable.pn() },
                { 0x09, "" },
                { 0x06, StringTable.pO() },
                { 0x03, StringTable.po() },
                { 0x02, StringTable.pP() },
                { 0x01, StringTable.pp() },
                { 0xFF, StringTable.pQ() },
                { 0xFE, "" },
                { 0xFC, StringTable.pq() },
                { 0xFD, "" },
                { 0xFA, StringTable.pR() },
                { 0xF7, StringTable.pr() },
                { 0xF4, StringTable.pS() },
                { 0xF1, StringTable.ps() },
                { 0xEE, StringTable.pT() },
            };

            #endregion Prefixes

            #region Units

            /// <summary>
            /// Keys are the numerator or denominator byte. Gaps in the key range, such as 0x08 to
            /// 0x0F and 0x4d, are absent and so fall through to the catch in Format.
            /// </summary>
            private static readonly Dictionary<uint, string> _units = new Dictionary<uint, string>
            {
                { 0x00, "" },
                { 0x01, "" },
                { 0x02, StringTable.pt() },
                { 0x03, StringTable.pU() },
                { 0x04, "" },
                { 0x05, StringTable.GetString1055() },
                { 0x06, StringTable.pu() },
                { 0x07, StringTable.pV() },
                { 0x10, StringTable.pv() },
                { 0x11, StringTable.pW() },
                { 0x20, StringTable.pw() },
                { 0x21, StringTable.pX() },
                { 0x22, StringTable.px() },
                { 0x23, StringTable.pY() },
                { 0x24, StringTable.py() },
                { 0x25, StringTable.kM() },
                { 0x26, StringTable.pZ() },
                { 0x27, StringTable.pz() },
                { 0x28, StringTable.QA() },
                { 0x29, StringTable.Text682() },
                { 0x2a, StringTable.Qa() },
                { 0x2b, StringTable.pn() },
                { 0x2c, StringTable.QB() },
                { 0x2d, StringTable.Qb() },
                { 0x2e, StringTable.QC() },
                { 0x2f, StringTable.Qc() },
                { 0x30, StringTable.QD() },
                { 0x31, StringTable.Qd() },
                { 0x32, StringTable.QE() },
                { 0x33, StringTable.Qe() },
                { 0x40, StringTable.QF() },
                { 0x41, StringTable.Qf() },
                { 0x42, StringTable.QG() },
                { 0x43, StringTable.Qg() },
                { 0x44, StringTable.QH() },
                { 0x45, StringTable.pT() },
                { 0x46, StringTable.Qh() },
                { 0x47, StringTable.QI() },
                { 0x48, StringTable.pP() },
                { 0x49, StringTable.pQ() },
                { 0x4a, StringTable.pT() },
                { 0x4b, StringTable.Qi() },
                { 0x4c, StringTable.GetString1030() },
                { 0x4e, StringTable.QJ() },
                { 0x4f, "" },
                { 0x50, StringTable.Qj() },
                { 0x51, StringTable.QK() },
                { 0x52, StringTable.pR() },
                { 0x53, StringTable.Qk() },
                { 0x54, StringTable.QL() },
                { 0x55, StringTable.Ql() },
                { 0x56, StringTable.QM() },
                { 0x57, StringTable.Qm() },
                { 0x58, StringTable.QN() },
                { 0x59, StringTable.Qn() },
                { 0x5a, StringTable.QO() },
                { 0x5b, StringTable.Qo() },
                { 0x5c, StringTable.QP() },
                { 0x5d, StringTable.Qp() },
                { 0x5e, StringTable.QQ() },
                { 0x5f, StringTable.Qq() },
            };

            #endregion Units
            #endregion Initializers
        }

        #endregion CoeUnitFormatter

        #endregion Classes

		#region Properties

		/// <summary />
		public CoeSettings Settings { get; private set; }

		/// <summary />
		public SyvoLioSlave Slave { get; private set; }

		/// <summary />
		public ReadOnlyCollection<InitCmd> InitCmds { get; set; }

		/// <summary>
		/// Cache behind OdEntries; null means the list has not been built yet. Read sets it back to
		/// null so the next access rebuilds it.
		/// </summary>
		private List<CoeOdEntry> _odEntries;
		/// <summary>
		/// List of object dictionary entries.
		/// </summary>
		public List<CoeOdEntry> OdEntries
		{
			// Builds the list on first access and afterwards hands out the same mutable list.
			// Changes made to that list persist until Read clears the cache.
			get { return _odEntries ?? (_odEntries = ReadOdEntries()); }
		}

		/// <summary>
		/// Diagnostic emergency messages (alarm messages)
		/// </summary>
		public Dictionary<uint, string> DiagMessages { get; private set; }

		/// <summary>
		/// This property gets the profile number of a device
		/// </summary>
		public EProfileNo ProfileNo
		{
			// Maps the profile value read from z().a() onto EProfileNo. A missing z() object, or
			// any value other than the two listed, gives ENone.
			get
			{
				if (this.Slave.SlaveConfig.daz().z() != null)
				{
					var info = this.Slave.SlaveConfig.daz().z().a();

					switch(info)
					{
						case EcEsiInfoProfileNo.ECia402:
							return EProfileNo.ECia402;

						case EcEsiInfoProfileNo.EMdp5001:
							return EProfileNo.EMdp5001;
					}
				}

				return EProfileNo.ENone;
			}
		}

		/// <summary>
		/// This property gets the number of supported channels
		/// </summary>
		public uint? ChannelCount
		{
			get
			{
				// Null when the slave configuration has no z() object; otherwise the value of its
				// B() member.
				if (this.Slave.SlaveConfig.daz().z() != null)
				{
					return (this.Slave.SlaveConfig.daz().z().B());
				}

				return null;
			}
		}
		
		#endregion Properties

		/// <summary />
		private SyvoLioSlaveCoe(SyvoLioSlave slave)
		{
			// Starts with an empty read-only command list, an empty diagnostic map and empty
			// settings. These properties are therefore never null, even when Create returns early.
			this.Slave = slave;
			this.InitCmds = new List<InitCmd>().AsReadOnly();
			this.DiagMessages = new Dictionary<uint, string>();
			this.Settings = new CoeSettings();
		}

		#region Init

		/// <summary>
		/// Initializes all features of this instance.
		/// </summary>
		/// <param name="slave">The slave where this is going to be attached to. The <see cref="SyvoLioSlave.SlaveConfig"/> property must be already set.</param>
		public static SyvoLioSlaveCoe Create(SyvoLioSlave slave)
		{
			// When the check on slave fires, null is returned and no feature is recorded.
			if (InternalError.AssertArgument(slave != null, "slave"))
				return null;

			// The instance is created before the configuration checks. A slave whose configuration
			// lacks aD() or its c() object still gets an instance, but without the ECoe feature,
			// so ReadOdEntries later returns an empty list.
			var instance = new SyvoLioSlaveCoe(slave);

			if (slave.SlaveConfig.daz().aD() == null)
				return instance;

			// Check if device was created with CoE flag.
			// The ESI file may miss the information.
			if (slave.SlaveConfig.daz().aD().c() == null)
				return instance;

			// Set supported features

			slave.Features.Add(SyvoLioSlave.EFeature.ECoe);
			
			// The c() object is cast to CoeConverter to read a(). Each flag that follows is
			// checked on its own and adds one more feature to slave.Features.
			if (((CoeConverter)slave.SlaveConfig.daz().aD().c()).a())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.ECoeSdoInfo);
			}

			if(slave.SlaveConfig.daz().aD().c().C())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.ECoePdoUpload);
			}

			if (slave.SlaveConfig.daz().aD().c().B())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.ECoePdoAssign);
			}

			if (slave.SlaveConfig.daz().aD().c().c())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.ECoeCompleteAccess);
			}

			if (slave.SlaveConfig.daz().aD().c().E())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.ECoeDiagHistory);
			}

			// When aH() is true, a non-null z().A() is enough for ECoeOfflineOd. Otherwise its a()
			// collection must also hold at least one item.
			if(slave.SlaveConfig.daz().aH())
			{
				if (slave.SlaveConfig.daz().z() != null && slave.SlaveConfig.daz().z().A() != null)
				{
					slave.Features.Add(SyvoLioSlave.EFeature.ECoeOfflineOd);
				}
			}
			else
			{
				if(slave.SlaveConfig.daz().z() != null && slave.SlaveConfig.daz().z().A() != null && slave.SlaveConfig.daz().z().A().a().Count > 0)
				{
					slave.Features.Add(SyvoLioSlave.EFeature.ECoeOfflineOd);
				}
			}

			return instance;
		}

		#endregion Init

		/// <summary>
		/// Converts the EC-Engineer internal flags to a COE specific flag list.
		/// </summary>
		/// <param name="flags">The flags to convert.</param>
		public static List<ECoeOdFlags> ConvertFlags(SyvoLioOdFlags flags)
		{
			// When the check on flags fires, the method returns null rather than an empty list.
			if (InternalError.Assert(flags != null, "flags != null"))
				return null;

			var list = new List<ECoeOdFlags>();

			if (flags.RxPdoMapping)
				list.Add(ECoeOdFlags.ERxPdoMapping);
			
			if (flags.TxPdoMapping)
				list.Add(ECoeOdFlags.ETxPdoMapping);
			
			// Each access value is split into a read flag and a write flag. EReadOnly adds the
			// read flag, EWriteOnly the write flag, and EReadWrite both; so PreOpAccess EReadWrite
			// adds EPreOpAccessRead and EPreOpAccessWrite, while any other value adds neither.
			if (flags.PreOpAccess == SyvoLioOdAccessFlags.EReadOnly || flags.PreOpAccess == SyvoLioOdAccessFlags.EReadWrite)
				list.Add(ECoeOdFlags.EPreOpAccessRead);
			
			if (flags.PreOpAccess == SyvoLioOdAccessFlags.EWriteOnly || flags.PreOpAccess == SyvoLioOdAccessFlags.EReadWrite)
				list.Add(ECoeOdFlags.EPreOpAccessWrite);
			
			if (flags.SafeOpAccess == SyvoLioOdAccessFlags.EReadOnly || flags.SafeOpAccess == SyvoLioOdAccessFlags.EReadWrite)
				list.Add(ECoeOdFlags.ESafeOpAccessRead);
			
			if (flags.SafeOpAccess == SyvoLioOdAccessFlags.EWriteOnly || flags.SafeOpAccess == SyvoLioOdAccessFlags.EReadWrite)
				list.Add(ECoeOdFlags.ESafeOpAccessWrite);
			
			if (flags.OpAccess == SyvoLioOdAccessFlags.EReadOnly || flags.OpAccess == SyvoLioOdAccessFlags.EReadWrite)
				list.Add(ECoeOdFlags.EOpAccessRead);
			
			if (flags.OpAccess == SyvoLioOdAccessFlags.EWriteOnly || flags.OpAccess == SyvoLioOdAccessFlags.EReadWrite)
				list.Add(ECoeOdFlags.EOpAccessWrite);
			
			// A null Backup or Setting counts as false.
			if (flags.Backup.HasValue && flags.Backup.Value)
				list.Add(ECoeOdFlags.EBackup);
			
			if (flags.Setting.HasValue && flags.Setting.Value)
				list.Add(ECoeOdFlags.ESetting);
			
			// SdoAccess holds a single value, so at most one of ECompleteAccess and
			// ESubIndexAccess is added.
			if (flags.SdoAccess == EcEsiInfoOdSdoAccess.ECompleteAccess)
				list.Add(ECoeOdFlags.ECompleteAccess);
			
			if (flags.SdoAccess == EcEsiInfoOdSdoAccess.ESubIndexAccess)
				list.Add(ECoeOdFlags.ESubIndexAccess);

			return list;
		}

		#region Read / Write

		/// <summary>
		/// Updates all instances of this class to the current state.
		/// </summary>
		public void Read()
		{
			// Written to the settings object of Slave.CoeData. Because of the null-conditional
			// chain it becomes null when aD() or its c() object is missing.
			this.Slave.CoeData.Settings.PdoConfig = this.Slave.SlaveConfig.daz().aD()?.c()?.b();

			// InitCmds is replaced only when a command list exists; otherwise the previous list
			// stays in place.
			if (this.Slave.SlaveConfig.daz().aD() != null && this.Slave.SlaveConfig.daz().aD().c() != null && this.Slave.SlaveConfig.daz().aD().c().A() != null)
			{
				var list = new List<InitCmd>();
				// Each command is converted through ConvertInitCmd, which keeps a link to its
				// source. That link is how EditInitCmd and the move and remove methods reach the
				// original.
				foreach (CoeInitCmd ecCmd in this.Slave.SlaveConfig.daz().aD().c().A())
				{
					var initCmd = ConvertInitCmd(ecCmd);
					list.Add(initCmd);
				}
				this.InitCmds = list.AsReadOnly();
			}

			if (this.Slave.SlaveConfig.daz().z() != null && this.Slave.SlaveConfig.daz().z().b() != null)
			{
				// Assigns the dictionary returned by z().b() itself, with no copy made here.
				// Without z().b(), DiagMessages keeps its earlier value.
				this.DiagMessages = this.Slave.SlaveConfig.daz().z().b();
			}
			

			// Dropping the cache makes the next OdEntries access rebuild the dictionary from the
			// current configuration.
			this._odEntries = null;
		}

		/// <summary />
		public bool Write(CoeSettings coe)
		{
			// Returns false without writing anything when aD() or its c() object is missing.
			if (this.Slave.SlaveConfig.daz().aD() == null)
				return false;

			if (this.Slave.SlaveConfig.daz().aD().c() == null)
				return false;

			// A null PdoConfig is written as false.
			this.Slave.SlaveConfig.daz().aD().c().B(coe.PdoConfig.HasValue ? coe.PdoConfig.Value : false);

			// Update the process image as something has changed for sure
			this.Slave.Device.UpdateDependencies();

            return true;
		}

        /// <summary>
        /// Gets the handle to seletced object dictionary from a existing ENI file.
        /// </summary>
        /// <returns>If such an OD is available, the instance is returned, else null.</returns>
        public EcEsiInfoOd GetEcInfoOd()
        {
            // Returns null when k() or its c() object is missing. Even when both exist, the
            // dictionary itself may still be null.
            if (this.Slave.SlaveConfig.b().k() == null)
                return null;

            if (this.Slave.SlaveConfig.b().k().c() == null)
                return null;

            return this.Slave.SlaveConfig.b().k().c().ObjectDictionary;
        }
		#endregion Read / Write 

		#region Read OD

		/// <summary>
		/// Returns an empty list, never null, when the slave lacks the ECoe feature or the offline
		/// dictionary k().A().a() is missing or empty. Otherwise SyvoLioOdCreator builds an
		/// internal dictionary, which is then converted to CoeOdEntry objects.
		/// </summary>
		private List<CoeOdEntry> ReadOdEntries()
		{
			var entries = new List<CoeOdEntry>();

			if(!this.Slave.IsSupported(SyvoLioSlave.EFeature.ECoe))
			{
                return entries;
			}

            // Use ESI offline dictionary if present
			if(this.Slave.SlaveConfig.b().k() != null && 
				this.Slave.SlaveConfig.b().k().A() != null && 
				this.Slave.SlaveConfig.b().k().A().a().Count > 0)
			{
				SyvoLioOdCreator odCreator = new SyvoLioOdCreator(this.Slave);

				// CreateOd is called with false. If it returns null, the empty list is kept.
				var od = odCreator.CreateOd(false);

				if (od != null)
				{
					entries = this.ConvertEniOdToCoeOdEntries(od);
				}
			}

			return entries;
		}

		/// <summary>
		/// Editor form of a CoE init command of the configuration (see ConvertInitCmd).
		/// </summary>
		internal static InitCmd CreateInitCmd(CoeInitCmd cmd)
		{
			return ConvertInitCmd(cmd);
		}

		internal static InitCmd ConvertInitCmd(CoeInitCmd cmd)
		{
			// Copies the command's fields and keeps cmd in EcInitCmd. Fixed comes from cmd.A(),
			// the same member that CanMoveInitCmd and MoveInitCmds test.
			var initCmd = new InitCmd()
			{
				Fixed = cmd.A(),
				CompleteAccess = ((CoeCommandFlags)cmd).A(),
				Ccs = ((CoeCommandFlags)cmd).a(),
				Index = cmd.b(),
				SubIndex = cmd.D(),
				Data = cmd.d(),
				Comment = cmd.E(),
				EcInitCmd = cmd,
				Id = cmd.G(),
			};

			// Transitions are cast value by value from ResultCode to ETransition, so the two enums
			// must share their numbering. AddInitCmd and EditInitCmd cast back the same way.
			foreach (ResultCode transition in ((CoeCommandFlags)cmd).B())
			{
                initCmd.Transition.Add((SyvoLioSlaveInitCmd.ETransition)transition);
			}

			return initCmd;
		}

		/// <summary>
		/// Converts the EC-Engineer internal OD format to a COE specifc format.
		/// </summary>
		/// <param name="coeOd">The internal OD.</param>
		public List<CoeOdEntry> ConvertEniOdToCoeOdEntries(SyvoLioOd coeOd)
		{
			// When the check on coeOd fires, null is returned.
			if (InternalError.AssertArgument(coeOd != null, "coeOd"))
				return null;

			// One CoeOdEntry is built per internal object, in the order of coeOd.Objects, each
			// with one sub entry per internal entry.
			var coeOdEntries = new List<CoeOdEntry>();

			//
			// Walk through the internal OD 
			//
			foreach (var obj in coeOd.Objects)
			{
				// 
				// Add object
				//
				var coeOdEntry = new CoeOdEntry()
				{
                    OdObject = obj.Value,
					Name = obj.Value.Name,
					Index = obj.Value.Index,
                    BitSize = obj.Value.BitSize,
					DependOnSlot = obj.Value.DependOnSlot,
					DependOnSlotGroup = obj.Value.DependOnSlotGroup
				};

				foreach (var entry in obj.Value.Entries)
				{
					var odItem = entry.Value;

					// Every display property is computed once here from odItem and is not
					// recomputed later. MinValue and MaxValue are both converted only when the
					// minimum's type is known; otherwise both stay null.
					var coeSubEntry = new CoeOdSubEntry()
					{
						Name = odItem.Name,
						SubIndex = odItem.SubIndex,
                        Value = EcTypeConverter.ConvertOdEntryValue(odItem, odItem.Value),
                        MinValue = (odItem.MinValue.Type != SyvoLioOdDataType.EUnknown) ? EcTypeConverter.ConvertOdEntryValue(odItem, odItem.MinValue) : null,
                        MaxValue = (odItem.MinValue.Type != SyvoLioOdDataType.EUnknown) ? EcTypeConverter.ConvertOdEntryValue(odItem, odItem.MaxValue) : null,
                        Unit = CoeUnitFormatter.Format(odItem.Unit),
                        EnumValues = EcTypeConverter.ConvertEnumConstants(odItem),
                        ValueAsString = EcTypeConverter.ConvertOdEntryToString(odItem),
                        Type = (odItem.Value.Type),
						TypeAsString = EcTypeConverter.ConvertOdEntryToType(odItem),
						Flags = ConvertFlags(odItem.Flags),
						FlagsAsString = odItem.Flags.ToString(),
                        BitSize = odItem.BitSize,
                        OdObject = odItem
					};

					coeOdEntry.SubEntries.Add(coeSubEntry);
				}

				coeOdEntries.Add(coeOdEntry);
			}

			return coeOdEntries;
		}

		#endregion Read OD

		#region InitCmd

		/// <summary />
		public bool AddInitCmd(InitCmd initCmd, bool skipUpdateDependencies = false)
		{
            // Commands are appended to the list returned by f(). When that list is null, nothing
            // is added and false is returned.
            var localList = this.Slave.SlaveConfig.daz().aD().c().f();
            if (localList == null)
            {
                return false;
            }

            // A command with Id 0 is not added when the A() list already holds one with the same
            // Index and SubIndex and Id 0. In that case the method still returns true and gateways
            // are not notified.
            if (this.Slave.SlaveConfig.daz().aD() != null && 
                this.Slave.SlaveConfig.daz().aD().c() != null && 
                this.Slave.SlaveConfig.daz().aD().c().A() != null && 
                initCmd.Id == 0 &&
                this.Slave.SlaveConfig.daz().aD().c().A().Any(t => t.b() == initCmd.Index && t.D() == initCmd.SubIndex && t.G() == 0))
			{
                // The same init command is already defined for this slave without an Id
                return true;
			}

            // Notify gateways
            foreach (SyvoLioGateway gw in this.Slave.Gateways.Gateways)
                gw.NotifyObjectChanged(SyvoLioGateway.EObjectType.ECoeInitCmdAdd, new object[] { initCmd });

			// Gateways have already been notified at this point. Every editor field, Fixed
			// included, is passed to a fresh configuration command, but initCmd.EcInitCmd is not
			// set, so the editor copy stays unlinked until Read rebuilds InitCmds.
			var eniInitCmd = new CoeInitCmd();

            eniInitCmd.A(initCmd.Fixed);
            eniInitCmd.a(initCmd.Index);
            eniInitCmd.B(initCmd.SubIndex);
            ((CoeCommandFlags)eniInitCmd).A(initCmd.Ccs);
            eniInitCmd.A(initCmd.Data);
            eniInitCmd.A(initCmd.Comment);
            ((CoeCommandFlags)eniInitCmd).A(initCmd.CompleteAccess);
            eniInitCmd.C(initCmd.Id);

            // add transitions
            foreach (var itr in initCmd.Transition)
                ((CoeCommandFlags)eniInitCmd).B().Add((ResultCode)itr);

			// Appended at the end of the same list that MoveInitCmd and MoveInitCmds rearrange.
			localList.Add(eniInitCmd);

            // Callers adding many commands can pass skipUpdateDependencies and call
            // UpdateDependencies once afterwards.
            if (!skipUpdateDependencies)
            {
                // Update the process image as something has changed for sure
                this.Slave.Device.UpdateDependencies();
            }

            return true;
		}

		/// <summary />
		public bool EditInitCmd(InitCmd initCmd)
		{
            // Only commands linked to a configuration command can be edited. Unlinked copies
            // return false before any gateway is notified.
            if (initCmd.EcInitCmd == null)
				return false;

            // Notify gateways
            foreach (SyvoLioGateway gw in this.Slave.Gateways.Gateways)
                gw.NotifyObjectChanged(SyvoLioGateway.EObjectType.ECoeInitCmdEdit, new object[] { initCmd });

            // Writes back into the linked command in place. Every field except Fixed is copied,
            // and the transition list is cleared and refilled, so transitions removed in the
            // editor disappear.
            var eniInitCmd = initCmd.EcInitCmd;
            
            eniInitCmd.a(initCmd.Index);
            eniInitCmd.B(initCmd.SubIndex);
            ((CoeCommandFlags)eniInitCmd).A(initCmd.Ccs);
            eniInitCmd.A(initCmd.Data);
            eniInitCmd.A(initCmd.Comment);
            ((CoeCommandFlags)eniInitCmd).A(initCmd.CompleteAccess);
            eniInitCmd.C(initCmd.Id);

            // Clear transitions list and add ones from manager
            ((CoeCommandFlags)eniInitCmd).B().Clear();
            foreach (var itr in initCmd.Transition)
                ((CoeCommandFlags)eniInitCmd).B().Add((ResultCode)itr);
			
			// Update the process image as something has changed for sure
			this.Slave.Device.UpdateDependencies();

            return true;
		}

		/// <summary />
		public bool CanMoveInitCmd(InitCmd initCmd, int step)
		{
            // Returns false when the f() list is null, the command is unlinked, or the command is
            // not found in the list.
            var localList = this.Slave.SlaveConfig.daz().aD().c().f();
            if (localList == null)
                return false;


			if (initCmd.EcInitCmd == null)
				return false;

			CoeInitCmd ecCmd = initCmd.EcInitCmd;

            var idx = localList.IndexOf(ecCmd);
			if (idx == -1)
				return false;

            // True only when idx + step lies inside the list and the command there has an A()
            // value, read as Fixed, of false. For example, in a list of three, idx 2 with step +1
            // gives 3, which is out of range.
            return ((idx + step >= 0) && (idx + step < localList.Count) && !localList[idx + step].A());
		}

		/// <summary>
		/// Moves the specified init cmds to an other position.
		/// </summary>
		/// <param name="initCmds">The init cmds.</param>
		public bool MoveInitCmds(IEnumerable<InitCmd> initCmds)
		{
            // Rebuilds the f() list in the order of initCmds. Each editor command is matched to
            // the first configuration command with the same Id, Index and SubIndex, and a fixed
            // command must also have the same comment (E()). Items with no match are skipped, and
            // configuration commands matched by no item are absent after the list is cleared.
            var localList = this.Slave.SlaveConfig.daz().aD().c().f();

			var newList = new List<CoeInitCmd>();
			
			foreach (var initCmd in initCmds)
			{
				// An editor command listed twice matches the same configuration command both
				// times, so it is added twice.
				var cmd = localList.FirstOrDefault(c => 
                    c.G() == initCmd.Id &&
					c.b() == initCmd.Index &&
					c.D() == initCmd.SubIndex &&
					(!c.A() || c.E().Equals(initCmd.Comment)));

				if (cmd != null)
					newList.Add(cmd);
			}

			// newList already holds the matched references, so clearing the list does not lose
			// them.
			this.Slave.SlaveConfig.daz().aD().c().f().Clear();
            this.Slave.SlaveConfig.daz().aD().c().f().AddRange(newList);
			this.Slave.SlaveConfig.d();
			
			// Update the process image as something has changed for sure
			this.Slave.Device.UpdateDependencies();
            // Returns true even when no command was matched.
            return true;
		}

		/// <summary />
		public bool MoveInitCmd(InitCmd initCmd, int step)
		{
            // Swaps the command with the one step places away instead of shifting the commands
            // between them; step 2 at index 1 exchanges positions 1 and 3. Only the bounds are
            // checked here, while CanMoveInitCmd also refuses a fixed target.
            var localList = this.Slave.SlaveConfig.daz().aD().c().f();
            if (localList == null)
                return false;


			if (initCmd.EcInitCmd == null)
				return false;

			CoeInitCmd ecCmd = initCmd.EcInitCmd;

			// Verify this entry exists
            var idx = localList.IndexOf(ecCmd);
			if (idx == -1)
				return false;

            // Verify the new index
			if (((idx + step) < 0) || ((idx + step) >= localList.Count))
				return false;

			// Move
            CoeInitCmd tmp = localList[idx];
            localList[idx] = localList[idx + step];
            localList[idx + step] = tmp;

			// Update the process image as something has changed for sure
			this.Slave.Device.UpdateDependencies();

            return true;
		}

        /// <summary />
        public uint RemoveNonFixedInitCmds(bool skipUpdateDependencies = false)
        {
            // The removal and its count come from RemoveUnlockedPatches on b(). A null b() returns
            // 0 and removes nothing.
            var localModel = this.Slave.SlaveConfig.b();
            if (localModel == null)
                return 0;

            var removed = localModel.RemoveUnlockedPatches();

            // Dependencies are updated only when something was removed and the caller did not ask
            // to skip.
            if (removed > 0 && skipUpdateDependencies == false)
            {
                // Update the process image as something has changed for sure
                this.Slave.Device.UpdateDependencies();
            }

            return removed;
        }

        /// <summary />
        public bool RemoveInitCmd(InitCmd initCmd, bool skipUpdateDependencies = false)
		{
            // Editor copies without a linked configuration command cannot be removed.
            if (initCmd.EcInitCmd == null)
				return false;

            var eniInitCmd = initCmd.EcInitCmd;
            var localModel = this.Slave.SlaveConfig.b();
            if (localModel == null)
                return false;

            // Notify gateways
            foreach (SyvoLioGateway gw in this.Slave.Gateways.Gateways)
                gw.NotifyObjectChanged(SyvoLioGateway.EObjectType.ECoeInitCmdRemove, new object[] { initCmd });

			// RemoveProfileEntry on b() decides the result. Gateways were notified before this
			// call, even when it then returns false.
			if (localModel.RemoveProfileEntry(eniInitCmd))
            {
                if (skipUpdateDependencies == false)
                {
                    // Update the process image as something has changed for sure
                    this.Slave.Device.UpdateDependencies();
                }
                return true;
            }

            return false;
		}

        /// <summary />
        public bool IsGeneratedOnlyInitCmd(InitCmd initCmd)
        {
            // For slaves with EMdp support whose b() matches the Remote scope, a command is
            // generated-only when the first A() command with the same Id, Index and SubIndex is
            // missing from ProfileEntries(). If there is no such A() command, the result is false.
            if(this.Slave.IsSupported(SyvoLioSlave.EFeature.EMdp) && 
                this.Slave.SlaveConfig.b().MatchesScope(InitCmdCollection.ScopeFlags.Remote))
            {
                var list = this.Slave.SlaveConfig.b().ProfileEntries();
                if (list == null)
                    return false;

                var fromGen = this.Slave.SlaveConfig.daz().aD().c().A().FirstOrDefault(t => t.G() == initCmd.Id && t.b() == initCmd.Index && t.D() == initCmd.SubIndex);
                if (fromGen == null)
                    return false;

                return (!list.Contains(fromGen));
            }

            // Otherwise a command is generated-only when the f() list holds no command with the
            // same Id, Index and SubIndex. A null list gives false.
            var localList = this.Slave.SlaveConfig.daz().aD().c().f();
            if (localList == null)
                return false;

            return (localList.Any(t => t.G() == initCmd.Id && t.b() == initCmd.Index && t.D() == initCmd.SubIndex) == false);

        }

        /// <summary />
        public static bool IsGeneratedByCia402(SyvoLioSlave slave, uint index, uint subIndex)
        {
            if (InternalError.AssertArgument(slave != null, "slave"))
				return false;

            // The profile is reached through the SlaveInfo cast. The result is true only when that
            // profile reports ECia402, CmdFilterHelper.A accepts the index, and the sub index is 1
            // or 2; a missing profile gives false.
            var profile = ((SlaveInfo)slave.SlaveConfig.daz()).A().daz().z();
            if (profile == null ||
                profile.a() != EcEsiInfoProfileNo.ECia402)
                return false;

            if (!CmdFilterHelper.A(index))
                return false;

            if (subIndex == 1)
                return true;
            if (subIndex == 2)
                return true;

            return false;
        }

        #endregion InitCmd

        #region Offline OD

        /// <summary>
        /// Gets the Data Types from EsiModel for CoE.
        /// </summary>
        /// <param name="slave"></param>
        /// <returns></returns>
        public static List<OdDataType> CoeGenOdDataTypes(SyvoLioSlave slave)
        {
            if (InternalError.AssertArgument(slave != null, "slave"))
                return null;

            // Uses the ESI data types from k().A().A() when it holds at least one, and the fixed
            // default list otherwise. CoeHasOdDataTypes tests the same condition, so callers can
            // tell in advance which list they will get.
            var corpusModel = slave.SlaveConfig.b().k();
            if (corpusModel != null && corpusModel.A() != null && corpusModel.A().A().Count > 0)
            {
                return OdDataType.FromDictionary(corpusModel.A().A());
            }
			
			return OdDataType.BuildListWithDefaultDataTypes();
        }

        /// <summary>
        /// Checks if the Eni file contains predefined datatypes
        /// </summary>
        /// <param name="slave">the slave object to be checked</param>
        /// <returns></returns>
        public static bool CoeHasOdDataTypes(SyvoLioSlave slave)
        {
            if (InternalError.AssertArgument(slave != null, "slave"))
                return false;

            var corpusModel = slave.SlaveConfig.b().k();
            if (corpusModel != null && corpusModel.A() != null && corpusModel.A().A().Count > 0)
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// This function returns the enum constants for a given data type
		/// </summary>
		/// <param name="slave"></param>
		/// <param name="dataType"></param>
		/// <returns>the string of the constant</returns>
		public static string[] CoeGetEnumConstants(SyvoLioSlave slave, string dataType)
		{
			// Returns null, never an empty array, for an empty name, a missing or empty data type
			// dictionary, an unknown name, a type that is not an EnumDataType, or one without
			// constants. slave must not be null here.
			if (string.IsNullOrEmpty(dataType))
				return null;

            var corpusModel = slave.SlaveConfig.b().k();
            if (corpusModel == null || corpusModel.A() == null || corpusModel.A().A().Count == 0)
                return null;

            var dataTypes = corpusModel.A().A();

            if (!dataTypes.ContainsKey(dataType))
                return null;

            // The cast through object uses as, so a data type of another kind yields null instead
            // of an exception.
            var dt = (object)dataTypes[dataType] as EnumDataType;

			if (dt == null)
				return null;

            if (dt.Name == null)
                return null;

			if (dt.Name.Count == 0)
				return null;

			List<string> list = new List<string>();
			foreach (var item in dt.Name)
			{
				// Format argument 1 is the text and argument 0 the value, so a constant with text
				// Off and value 0 becomes "Off = 0".
				list.Add(String.Format("{1} = {0}", item.Value, item.Text));
			}

			return list.ToArray();
		}

		#endregion Offline OD

		#region Export

		/// <summary />
		public bool ExportOd(string filename)
		{
			if (InternalError.AssertArgument(filename != null, "filename"))
				return false;

			Stream s = null;
			try
			{
				// FileMode.Create replaces an existing file. Any exception while opening or
				// writing is logged and turned into false.
				s = File.Open(filename, FileMode.Create, FileAccess.Write);				
				ExportOd(s);
				return true;
			}
			catch (Exception ex)
			{
				LogManager.GlobalLogger.LogException("Error exporting the OD", ex);
				return false;
			}
			finally
			{
				// The XmlWriter in ExportOd(Stream) is created without CloseOutput, so it leaves
				// the stream open; the stream is therefore closed here on every path.
				if (s != null)
					s.Close();
			}
		}

		/// <summary />
		public void ExportOd(Stream stream)
		{
			// Reading OdEntries builds and caches the dictionary if it has not been built yet.
			ExportOd(OdEntries, stream);
		}

		/// <summary />
		public void ExportOd(List<CoeOdEntry> coeOdEntries, Stream stream)
		{
			if (InternalError.AssertListArgument(coeOdEntries, "coeOdEntries"))
				return;

			// Both argument checks return silently, so a failed check writes nothing and reports
			// no error to the caller.
			if (InternalError.AssertStreamArgument(stream, true, "stream"))
				return;

			XmlWriterSettings settings = new XmlWriterSettings();

			// Indentation is added only when the global defaults ask for it; otherwise the output
			// has no added whitespace.
			if (SolreDorDefaults.IndentXmlFiles)
			{
				settings.Indent = true;
				settings.IndentChars = SolreDorDefaults.IndentCharsForXmlFiles;
			}

			// The whole dictionary is generated before the writer opens, so an exception in
			// GenerateOd leaves the stream untouched.
			EcEsiInfoOd od = GenerateOd(coeOdEntries);

			// Disposing the writer at the end of the using block flushes the XML into the stream.
			using (XmlWriter xw = XmlWriter.Create(stream, settings))
			{
				xw.WriteStartDocument();
				od.SerializeXml(xw);
				xw.WriteEndDocument();
			}
		}

		#endregion Export

        #region Generate ESI CoE with ODs 

        /// <summary />
        public EcEsiInfoOd GenerateOd(List<CoeOdEntry> coeOdEntries)
        {
            if (InternalError.AssertListArgument(coeOdEntries, "coeOdEntries"))
                return null;

            // Only the source objects are exported, so each entry must carry the OdObject that
            // ConvertEniOdToCoeOdEntries sets.
            var od = new List<SyvoLioOdObject>(coeOdEntries.Select(t => t.OdObject));
            return this.GenerateOd(od);
        }
        
        /// <summary />
        public EcEsiInfoOd GenerateOd(List<SyvoLioOdObject> odEntries)
        {
            if (InternalError.AssertListArgument(odEntries, "odEntries"))
                return null;

            EcEsiInfoOd od = new EcEsiInfoOd();

            // Data types are generated for all objects first. The type names the objects refer to
            // therefore already exist when objects are merged below and duplicate complex types
            // are removed.
            this.GenerateOdFillDataTypes(odEntries, od);

            //
            // Walk through the internal OD 
            //
            foreach (var obj in odEntries)
            {
                // 
                // Add object
                //
                EcEsiInfoOdObject odObj = new EcEsiInfoOdObject(od)
                {
                    Index = obj.Index,
                    Name = new EcEsiText(obj.Name, 0x0409),
                    Info = new EcEsiInfoOdObjectInfo
                    {
                        DefaultData = (obj.Entries.Count > 0)
                            ? obj.Entries[0].Value.RawValue
                            : null,
                    },
                    TypeName = (obj.Entries.Count > 0)
                        ? SyvoLioOdDataTypeConverter.ConvertDataType(obj.Entries[0].Value.Type, (int)obj.Entries[0].BitSize / 8)
                        : null,
                    BitSize = (uint)((obj.Entries.Count > 0) ?
                        obj.Entries[0].BitSize :
                        0)
                };
                // Use flags of subindex 0
                odObj.Flags = SyvoLioOdCreator.ToEsiFlags(obj.Entries[0].Flags);

                // Check for enum constants 
                if (obj.Entries.Count == 1)
                {
                    // A single entry with an enum description is named like the enum type that
                    // GenerateOdFillDataTypes creates: "T_O", the upper-case hex index, then
                    // "_BIT" plus the bit size up to 9 bits, or "_UINT" plus the bit size above
                    // that. Index 0x6060 with 8 bits gives T_O6060_BIT8.
                    if(obj.Entries[0].EnumDescription != null)
                    {
                        odObj.TypeName = "T_O" + obj.Index.ToString("X").ToUpper();
                        if (obj.BitSize <= 9)
                        {
                            odObj.TypeName += "_BIT" + obj.BitSize;
                        }
                        else
                        {
                            odObj.TypeName += "_UINT" + obj.BitSize;
                        }

                        od.Objects.Add(odObj.Index, odObj);
                    }
                    else
                    {
                        // Single-entry objects are added at this point. One whose entry name
                        // starts with SI0 also goes through the block below, where the ContainsKey
                        // check stops a second add.
                        od.Objects.Add(odObj.Index, odObj);
                    }
				}

                // Objects with several entries, or whose first entry name starts with SI0, get a
                // complex type named T_O plus the hex index, matching the complex type from
                // GenerateOdFillDataTypes, and one sub item per entry.
                if (obj.Entries.Count > 1 || obj.Entries[0].Name.StartsWith("SI0") )
                {
                    // The data of a complex object is carried by its sub items, so the object's
                    // own default data is cleared.
                    odObj.Info.DefaultData = null;
                    // Create new entry for object with subitems
                    uint localBitSize = 8;
                    // The size starts at 8 bits before the entries are added, the same start
                    // GenerateOdFillDataTypes uses. Entries of 8, 16 and 32 bits bring the sum to
                    // 64.
                    odObj.BitSize = localBitSize;

                    odObj.TypeName = "T_O" + odObj.Index.ToString("X").ToUpper();

                    foreach (var entry in obj.Entries)
                    {
                        // Each sub item takes the entry's name and uses its raw value as default
                        // data.
                        EcEsiInfoOdSubItem siObj = new EcEsiInfoOdSubItem(odObj.Info)
                        {
                            Name = entry.Value.Name,
                            Info = new EcEsiInfoOdObjectInfo
                            {
                                DefaultData = entry.Value.Value.RawValue
                            }
                        };

                        // T_BIT types count by the width in their name, looked up through
                        // GenerateOdGetBitSizeFromDateType. All other types add the entry's own
                        // BitSize.
                        if (!SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Value.Type, 0).StartsWith("T_BIT"))
                        {
                            odObj.BitSize += entry.Value.BitSize;
                        }
                        else
                        {
                            odObj.BitSize += this.GenerateOdGetBitSizeFromDateType(SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Value.Type, 0));
                        }

                        odObj.Info.SubItems.Add(siObj);
                    }
                    // Adjust the bit size to full bytes
                    odObj.BitSize = AlignmentHelper.AlignTo8(odObj.BitSize);

                    #region Check whether OD is already existing
                    // An object is merged with the first already added object that has the same
                    // bit size, sub item count, first four characters of type name and access
                    // flags. The loop leaves after that one candidate in every branch.
                    int count = 0;
                    foreach (EcEsiInfoOdObject odMapObj in od.Objects.Values)
                    {

                        if (odMapObj.Info != null &&
                            odMapObj.BitSize == odObj.BitSize &&
                            odMapObj.Info.SubItems.Count == odObj.Info.SubItems.Count &&
                            odObj.TypeName[0] == odMapObj.TypeName[0] &&
                            odObj.TypeName[1] == odMapObj.TypeName[1] &&
                            odObj.TypeName[2] == odMapObj.TypeName[2] &&
                            odObj.TypeName[3] == odMapObj.TypeName[3] &&
                            odObj.Flags.Access.AccessFlags == odMapObj.Flags.Access.AccessFlags )
                        {
                            // count grows once for each leading sub item whose name matches in the
                            // same position, stopping at the first mismatch.
                            for (int i = 0; i < odMapObj.Info.SubItems.Count; i++)
                            {
                                if (odMapObj.Info.SubItems[i].Name != odObj.Info.SubItems[i].Name)
                                {
                                    break;
                                }
                                count++;
                            }

                            // Unless every name matched, or the object is a single SI0 entry, the
                            // object keeps its own type name.
                            if ((count != odMapObj.Info.SubItems.Count) || (obj.Entries.Count == 1 && obj.Entries[0].Name.StartsWith("SI0")))
                            {
                                break;
                            }
                            // Reuse the data type of the already existing object
                            this.GenerateOdRemoveDataTypeName(od, odObj.TypeName);
                            // The object's own complex type is dropped from od.DataTypes and the
                            // object points to the existing object's type, so identical layouts
                            // share one type.
                            odObj.TypeName = odMapObj.TypeName;
                            break;
                        }
                    }

                    #endregion check

                    //if OD has not been used already add it
                    if (!od.Objects.ContainsKey(odObj.Index))
                    {
                        // This check covers single SI0 objects already added above, so no index is
                        // added twice.
                        od.Objects.Add(odObj.Index, odObj);
                    }
                }
                else
                {
                    //remove empty Info element
                    if (odObj.Info.DefaultData == null)
                    {
                        // Simple objects without default data drop the Info element entirely.
                        odObj.Info = null;
                    }
                }
            }

            return od;
        }        


        /// <summary>
        /// Adds to od.DataTypes every type the objects need, skipping any name already present.
        /// Objects with several entries, or a first entry named SI0..., get a complex type;
        /// single-entry objects get either an enum type or a simple type.
        /// </summary>
        private void GenerateOdFillDataTypes(List<SyvoLioOdObject> odEntries, EcEsiInfoOd od)
        {

            // Runs across all objects without being reset and serves as the sub item key in each
            // complex type, so keys keep rising from one object to the next.
            uint index = 0;

            // go through each object
            //add data types
            foreach (var obj in odEntries)
            { 
                // Position of the entry within the current object: 0 for the first entry, 1 for
                // the second, and so on. The offset rules below depend on it.
                int mapCount = 0;

                if (obj.Entries.Count > 1 || obj.Entries[0].Name.StartsWith("SI0"))
                {
                    // Counts the enum sub items of this object only, so enum type names T_C0...,
                    // T_C1... restart for every object. Equal names coming from different objects
                    // are added only once.
                    int complexMapCount = 0;

                    var tempDataTypeComplex = new EcEsiInfoOdDataTypeComplex(od) { Name = "T_O" + obj.Index.ToString("X").ToUpper() };
                    EcEsiInfoOdDataTypeComplex dataTypeComplex = tempDataTypeComplex;
                    // Total size of the complex type: 8 bits plus every entry, with T_BIT entries
                    // counted by the width in their name, then aligned. The total is stored on the
                    // type after the loop.
                    uint bitsize = 8;
                    uint bitOffset = 0;

                    foreach (SyvoLioOdEntry entry in obj.Entries.Values)
                    {
                        if (!SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, 0).StartsWith("T_BIT"))
                        {
                            bitsize += entry.BitSize;
                        }
                        else
                        {
                            bitsize += GenerateOdGetBitSizeFromDateType(SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, 0));
                        }

                    }
                    bitsize = AlignmentHelper.AlignTo8(bitsize);

                    foreach (SyvoLioOdEntry entry in obj.Entries.Values)
                    {
                        // Each entry also gets a simple type named by the converter from its type
                        // and byte count, added once per name.
                        var dataTypeSimple = new EcEsiInfoOdDataTypeSimple(od)
                        {
                            BitSize = entry.BitSize,
                            Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)(entry.BitSize / 8))
                        };

                        // add each datatype to master list, if no type is existing with same name
                        if (!od.DataTypes.ContainsKey(SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)(entry.BitSize / 8))))
                        {
                            // Names equal to T_SI or starting with T_SI0x are not added as simple
                            // types. A T_SI0x name instead gets an array type from
                            // GenerateOdAddDataTypesSTRING, and the simple type is renamed to the
                            // array's base type.
                            if ((dataTypeSimple.Name != "T_SI") && (!dataTypeSimple.Name.StartsWith("T_SI0x")))
                            {
                                od.DataTypes.Add(dataTypeSimple);
                            }
                            else if (dataTypeSimple.Name.StartsWith("T_SI0x"))
                            {
                                var dataTypeArray = GenerateOdAddDataTypesSTRING(entry, od);
                                if (od.DataTypes.ContainsKey(dataTypeArray.Name) == false)
                                {
                                    od.DataTypes.Add(dataTypeArray);
                                }
                                dataTypeSimple.Name = dataTypeArray.BaseTypeName;
                                // The element size is the array's bits divided by its element
                                // count, so 64 bits over 8 elements gives 8. A zero size or zero
                                // count sets 0 instead of dividing.
                                if ((dataTypeArray.BitSize != 0) && (dataTypeArray.Dim[0].Elements != 0))
                                {
                                    dataTypeSimple.BitSize = (uint)(dataTypeArray.BitSize / dataTypeArray.Dim[0].Elements);
                                }
                                else
                                {
                                    dataTypeSimple.BitSize = 0;
                                }
                                if (!(od.DataTypes.ContainsKey(dataTypeSimple.Name)))
                                {
                                    od.DataTypes.Add(dataTypeSimple);
                                }
                            }
                        }

                        // Incremented before use, so the first sub item key of the whole run is 1.
                        index++;
                        // The sub item starts with the converter's type name for the entry; the
                        // enum and array branches below may replace it.
                        var dataTypeSubItem = new EcEsiInfoOdDataTypeSubItem(dataTypeComplex)
                        {
                            TypeName = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 8),
                            Flags = new EcEsiInfoOdFlags(),
                            Name = entry.Name,
                            SubIndex = entry.SubIndex,
                            BitSize = entry.BitSize
                        };

                        // An entry with an enum description gets its own enum type named T_C, then
                        // the enum count within this object, then _BIT or _UINT plus the bit size.
                        // The first enum entry of 16 bits becomes T_C0_UINT16.
                        if (entry.EnumDescription != null)
                        {
                            if (dataTypeSubItem.BitSize <= 9)
                            {
                                dataTypeSubItem.TypeName = "T_C" + complexMapCount + "_BIT" + dataTypeSubItem.BitSize;
                            }
                            else
                            {
                                dataTypeSubItem.TypeName = "T_C" + complexMapCount + "_UINT" + dataTypeSubItem.BitSize;
                            }
                            complexMapCount++;

                            // The enum's base type comes from the object's first entry, not from
                            // this entry. Only the constants' names are used, numbered 0, 1, 2 in
                            // their order.
                            var dataTypeEnum = new EcEsiInfoOdDataTypeEnum(od)
                            {
                                BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(obj.Entries[0].Value.Type, (int)entry.BitSize / 8),
                                BitSize = entry.BitSize,
                                Name = dataTypeSubItem.TypeName
                            };

                            int constantMapCount = 0;
                            foreach (SyvoLioOdEnumConstant constant in entry.EnumDescription.Constants)
                            {
                                var et = new EcEsiInfoOdDataTypeEnumConstant()
                                {
                                    Text = new EcEsiText(constant.Name, 0x0409),
                                    Enum = constantMapCount
                                };

                                dataTypeEnum.Constants.Add(et);
                                constantMapCount++;
                            }

                            if (!od.DataTypes.ContainsKey(dataTypeSubItem.TypeName))
                            {
                                od.DataTypes.Add(dataTypeEnum);
                            }

                            // Adjust bitoffset
                            if (mapCount == 1)
                            {
                                // For enum entries, the second entry starts at bit 16 and later
                                // ones are placed at the running offset; the first entry gets no
                                // offset here.
                                dataTypeSubItem.BitOffs = 16;
                                bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                            }
                            else if (mapCount > 1)
                            {
                                dataTypeSubItem.BitOffs = bitOffset;
                                bitOffset += dataTypeSubItem.BitSize;
                            }

                            // add subitem to type 
                            if (!(dataTypeComplex.SubItems.Keys.Contains(index)))
                            {
                                dataTypeComplex.SubItems.Add(index, dataTypeSubItem);
                            }
                        }
                        else if (
                            (dataTypeComplex.Name.Equals("T_O2000")) ||
                            (dataTypeComplex.Name.Equals("T_O2010")) ||
                            (dataTypeComplex.Name.Equals("T_O2020")) ||
                            (dataTypeComplex.Name.Equals("T_O2001")) ||
                            (dataTypeComplex.Name.Equals("T_O2011")) ||
                            (dataTypeComplex.Name.Equals("T_O2021")) ||
                            (dataTypeComplex.Name.Equals("T_OC000"))
                            )
                        {
                            // special handling for axis
                            if (mapCount == 0)
                            {
                                // only for first entry in list
                                // add subitem to type
                                if (!(dataTypeComplex.SubItems.Keys.Contains(index)))
                                {
                                    dataTypeComplex.SubItems.Add(index, dataTypeSubItem);
                                }
                            }
                            // For the seven complex names listed above, only the first two entries
                            // become sub items. The first is added as is; the second becomes one
                            // Data array covering all later entries, with Count - 1 elements
                            // starting at index 1. With five entries, the first of 8 bits and four
                            // of 16, the size is 8 + 8 + 64 = 80 and the array is 64 bits at
                            // offset 16.
                            if (mapCount == 1)
                            {
                                // only for second entry in list
                                // create total array 
                                var dataArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                                {
                                    Elements = (uint)(obj.Entries.Count - 1),
                                    LBound = 1
                                };
                                var tempDataTypeArray = new EcEsiInfoOdDataTypeArray(od)
                                {
                                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, 0),
                                    BitSize = bitsize - 8 - obj.Entries[0].BitSize,
                                    Name = "T_O" + obj.Index.ToString("X").ToUpper() + "_ARR"
                                };
                                EcEsiInfoOdDataTypeArray dataTypeArray = tempDataTypeArray;
                                dataTypeArray.Dim[0] = dataArrayInfo;

                                dataTypeSubItem.SubIndex = null;
                                dataTypeSubItem.Name = "Data";
                                dataTypeSubItem.BitOffs = 8 + obj.Entries[0].BitSize;
                                dataTypeSubItem.TypeName = "T_O" + obj.Index.ToString("X").ToUpper() + "_ARR";
                                dataTypeSubItem.BitSize = bitsize - 8 - obj.Entries[0].BitSize;

                                if (!(dataTypeComplex.SubItems.Keys.Contains(index)))
                                {
                                    dataTypeComplex.SubItems.Add(index, dataTypeSubItem);
                                }

                                if (!od.DataTypes.ContainsKey(dataTypeArray.Name))
                                {
                                    od.DataTypes.Add(dataTypeArray);
                                }
                            }

                        }
                        else
                        {
                            // process itemsize differently if its a bitarray
                            if (mapCount == 1)
                            {
                                // In an ordinary complex type the second entry starts at bit 16,
                                // and a T_BIT entry takes the width in its type name as its
                                // BitSize.
                                dataTypeSubItem.BitOffs = 16;
                                if (!dataTypeSubItem.TypeName.StartsWith("T_BIT"))
                                {
                                    bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                                }
                                else
                                {
                                    dataTypeSubItem.BitSize = this.GenerateOdGetBitSizeFromDateType(dataTypeSubItem.TypeName);
                                    bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                                }
                            }
                            else if (mapCount > 1)
                            {
                                // Offset of new item: try to get directly after each other
                                // When using bool the type allignment must be considered
                                if (((bitOffset % 8) == 0) || (dataTypeSubItem.TypeName == "BOOLEAN") || (dataTypeSubItem.TypeName.StartsWith("T_BIT")))
                                {
                                    // Later entries go straight to the running offset when it is
                                    // on a byte boundary or the entry is BOOLEAN or T_BIT; other
                                    // types move to the next byte. For example, an 8-bit entry at
                                    // 16 ends at 24, a T_BIT2 entry at 24 ends at 26, and a 16-bit
                                    // entry is then moved from 26 to 32 and ends at 48.
                                    dataTypeSubItem.BitOffs = bitOffset;
                                    if (!dataTypeSubItem.TypeName.StartsWith("T_BIT"))
                                    {
                                        bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                                    }
                                    else
                                    {
                                        dataTypeSubItem.BitSize = this.GenerateOdGetBitSizeFromDateType(dataTypeSubItem.TypeName);
                                        bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                                    }
                                }
                                else
                                {
                                    // Fill offset to next Byte
                                    bitOffset += 8 - (bitOffset % 8);
                                    dataTypeSubItem.BitOffs = bitOffset;
                                    if (!dataTypeSubItem.TypeName.StartsWith("T_BIT"))
                                    { 
                                        bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                                    }
                                    else
                                    {
                                        dataTypeSubItem.BitSize = this.GenerateOdGetBitSizeFromDateType(dataTypeSubItem.TypeName);
                                        bitOffset = dataTypeSubItem.BitOffs + dataTypeSubItem.BitSize;
                                    }
                                }
                            }

                            if (!(dataTypeComplex.SubItems.Keys.Contains(index)))
                            {
                                dataTypeComplex.SubItems.Add(index, dataTypeSubItem);
                            }
                        }

                        // fill item flags from object flags
                        dataTypeSubItem.Flags = SyvoLioOdCreator.ToEsiFlags(entry.Flags);
                        // mapCount rises for every entry, whichever branch handled it.
                        mapCount++;
                    }
                    // The complex type gets the aligned total computed before the loop, not the
                    // end of the last offset.
                    dataTypeComplex.BitSize = bitsize;

                    // add data type complex to list
                    if (!od.DataTypes.ContainsKey(dataTypeComplex.Name))
                    {
                        od.DataTypes.Add(dataTypeComplex);
                    }
                }
                else
                {
                    // A single entry with an enum description gets an enum type named by the same
                    // T_O, _BIT and _UINT rule as in GenerateOd, sized by the object's BitSize.
                    if (obj.Entries[0].EnumDescription != null)
                    {
                        var dataTypeEnum = new EcEsiInfoOdDataTypeEnum(od)
                        {
                            Name = "T_O" + obj.Index.ToString("X").ToUpper()
                        };
                        var objCache = dataTypeEnum;
                        if (obj.BitSize <= 9)
                        {
                            objCache.Name += "_BIT" + obj.BitSize;
                        }
                        else
                        {
                            objCache.Name += "_UINT" + obj.BitSize;
                        }

                        objCache.BitSize = obj.BitSize;
                        //determine basetype from bitsize
                        switch (obj.BitSize)
                        {
                            // The base type follows the object's bit size: 8 and 16 bits map to
                            // the unsigned type of that width, while 32 bits and every other size
                            // map to the 32-bit unsigned type.
                            case 8: objCache.BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned8, 0);
                                break;
                            case 16: objCache.BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned16, 0);
                                break;
                            case 32: objCache.BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned32, 0);
                                break;
                            default: objCache.BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned32, 0);
                                break;
                        }
                        // Constants are numbered from 0 by position; only their names are used.
                        int i = 0;
                        foreach (SyvoLioOdEnumConstant constant in obj.Entries[0].EnumDescription.Constants)
                        {
                            var et = new EcEsiInfoOdDataTypeEnumConstant()
                            {
                                Text = new EcEsiText(constant.Name, 0x0409),
                                Enum = i
                            };

                            objCache.Constants.Add(et);
                            i++;
                        }
                        if (!od.DataTypes.ContainsKey(objCache.Name))
                        {
                            od.DataTypes.Add(objCache);
                        }
                    }
                    else
                    {
                        // Otherwise one simple type, named from the entry's type and byte count,
                        // is added unless a type with that name already exists.
                        var dataTypeSimple = new EcEsiInfoOdDataTypeSimple(od)
                        {
                            Name = (obj.Entries.Count > 0)
                                ? SyvoLioOdDataTypeConverter.ConvertDataType(obj.Entries[0].Value.Type, (int)obj.Entries[0].BitSize / 8)
                                : null,
                            BitSize = (uint)((obj.Entries.Count > 0) ?
                                obj.Entries[0].BitSize :
                                0)
                        };
                        if (!od.DataTypes.ContainsKey(dataTypeSimple.Name))
                        {
                            od.DataTypes.Add(dataTypeSimple);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a one-dimensional array type with lower bound 0 for the six array entry types.
        /// The element count is the entry's bits divided by the element width, so an Unsigned16
        /// array of 128 bits has 8 elements; any other type returns null.
        /// </summary>
        private EcEsiInfoOdDataTypeArray GenerateOdAddDataTypesSTRING(SyvoLioOdEntry entry, EcEsiInfoOd od)
        {
            if (entry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned8)
            {
                var dataTypeArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                {
                    Elements = entry.BitSize / 8,
                    LBound = 0
                };
                var objCache = new EcEsiInfoOdDataTypeArray(od)
                {
                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned8, 0),
                    BitSize = entry.BitSize,
                    Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 8)
                };
                objCache.Dim[0] = dataTypeArrayInfo;
                return objCache;
            }
            else if (entry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned16)
            {
                var dataTypeArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                {
                    Elements = entry.BitSize / 16,
                    LBound = 0
                };
                var objCache = new EcEsiInfoOdDataTypeArray(od)
                {
                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned16, 0),
                    BitSize = entry.BitSize,
                    Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 16)
                };
                objCache.Dim[0] = dataTypeArrayInfo;
                return objCache;
            }
            else if (entry.Value.Type == SyvoLioOdDataType.EArrayOfInteger8)
            {
                var dataTypeArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                {
                    Elements = entry.BitSize / 8,
                    LBound = 0
                };
                var objCache = new EcEsiInfoOdDataTypeArray(od)
                {
                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EInteger8, 0),
                    BitSize = entry.BitSize,
                    Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 8)
                };
                objCache.Dim[0] = dataTypeArrayInfo;
                return objCache;
            }
            else if (entry.Value.Type == SyvoLioOdDataType.EArrayOfInteger16)
            {
                var dataTypeArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                {
                    Elements = entry.BitSize / 16,
                    LBound = 0
                };
                var objCache = new EcEsiInfoOdDataTypeArray(od)
                {
                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EInteger16, 0),
                    BitSize = entry.BitSize,
                    Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 16)
                };
                objCache.Dim[0] = dataTypeArrayInfo;
                return objCache;
            }
            else if (entry.Value.Type == SyvoLioOdDataType.EArrayOfInteger32)
            {
                var dataTypeArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                {
                    Elements = entry.BitSize / 32,
                    LBound = 0
                };
                var objCache = new EcEsiInfoOdDataTypeArray(od)
                {
                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EInteger32, 0),
                    BitSize = entry.BitSize,
                    Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 32)
                };
                objCache.Dim[0] = dataTypeArrayInfo;
                return objCache;
            }
            else if (entry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned32)
            {
                var dataTypeArrayInfo = new EcEsiInfoOdDataTypeArrayInfo()
                {
                    Elements = entry.BitSize / 32,
                    LBound = 0
                };
                var objCache = new EcEsiInfoOdDataTypeArray(od)
                {
                    BaseTypeName = SyvoLioOdDataTypeConverter.ConvertDataType(SyvoLioOdDataType.EUnsigned32, 0),
                    BitSize = entry.BitSize,
                    Name = SyvoLioOdDataTypeConverter.ConvertDataType(entry.Value.Type, (int)entry.BitSize / 32)
                };
                objCache.Dim[0] = dataTypeArrayInfo;
                return objCache;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Maps the exact names T_BIT1 to T_BIT8 to their width. Any other string, including T_BIT9
        /// and above, gives 0, which callers then add or store as 0 bits.
        /// </summary>
        private uint GenerateOdGetBitSizeFromDateType(string type)
        {
            if (type.Equals("T_BIT1"))
            {
                return 1;
            }
            else if (type.Equals("T_BIT2"))
            {
                return 2;
            }
            else if (type.Equals("T_BIT3"))
            {
                return 3;
            }
            else if (type.Equals("T_BIT4"))
            {
                return 4;
            }
            else if (type.Equals("T_BIT5"))
            {
                return 5;
            }
            else if (type.Equals("T_BIT6"))
            {
                return 6;
            }
            else if (type.Equals("T_BIT7"))
            {
                return 7;
            }
            else if (type.Equals("T_BIT8"))
            {
                return 8;
            }
            else
            {
                return 0;
            }
        }

        private void GenerateOdRemoveDataTypeName(EcEsiInfoOd od, string name)
        {
            // Removes only the first type with that name. Leaving the loop right after Remove
            // keeps the enumeration from continuing over the changed collection.
            foreach (EcEsiInfoOdDataType dt in od.DataTypes.Entries)
            {
                if (dt.Name == name)
                {
                    od.DataTypes.Remove(dt);
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the complete access data of the specified object from the values of its sub entries.
        /// </summary>
        /// <param name="index">The index of the object.</param>
        /// <returns>The data, or null if the object is unknown or its size is no multiple of 8 bits.</returns>
        public byte[] GenerateCompleteAccessData(uint index)
        {
            // Works on the cached OdEntries, so the result reflects the dictionary as of its last
            // build. An unknown index gives null.
            var coeOdEntry = this.OdEntries.FirstOrDefault(t => t.Index == index);
            if (coeOdEntry == null)
                return null;

            // The total is the sum of the sub entry sizes. A total that is not whole bytes, such
            // as 8 + 3 = 11 bits, gives null.
            uint totalBitSize = 0;
            foreach (var subEntry in coeOdEntry.SubEntries)
            {
                totalBitSize += subEntry.BitSize;
            }

            if (totalBitSize % 8 > 0)
                return null;

            uint bitOffset = 0;
            var bits = new List<bool>();
            var data = new byte[totalBitSize / 8];

            foreach (var subEntry in coeOdEntry.SubEntries)
            {
                // Byte-aligned entries of whole bytes copy their raw value straight into place at
                // byte bitOffset / 8. An entry without a raw value leaves zeros there.
                if (bitOffset % 8 == 0 && subEntry.BitSize % 8 == 0 && subEntry.OdObject.Value.RawValue != null)
                {
                    Array.Copy(subEntry.OdObject.Value.RawValue, 0L, data, (long)(bitOffset / 8), (long)(subEntry.BitSize / 8));
                }

                // Entries whose size leaves a remainder of 2 to 7 bits add one false bit per bit
                // of their size, and a one-bit remainder adds the entry's boolean value.
                // Whole-byte entries flush the collected bits.
                if (subEntry.BitSize % 8 > 1)
                {
                    for (int i = 0; i < subEntry.BitSize; i++)
                    {
                        bits.Add(false);
                    }
                }
                else if (subEntry.BitSize % 8 == 1)
                {
                    bits.Add(subEntry.OdObject.Value.BooleanValue);
                }
                else
                {
                    // Write the collected bits as one byte
                    if (bitOffset % 8 == 0 && bits.Count == 8)
                    {
                        // Eight collected bits followed by a byte-sized entry on a byte boundary
                        // are packed into the byte just before that entry. For example, eight
                        // 1-bit entries followed by an 8-bit entry reach bitOffset 8 at the flush
                        // and write data[0].
                        uint value = EcByteArrayReader.WriteBits(bits.ToArray());
                        data[(bitOffset - 8) / 8] = (byte)value;
                    }
                    // The buffer is emptied at every whole-byte entry, even when it held fewer
                    // than eight bits, and such bits are not written.
                    bits.Clear();
                }

                bitOffset += subEntry.BitSize;
            }

            // Bits that close the object have no byte-sized entry after them
            if (bits.Count == 8)
                data[(bitOffset - 8) / 8] = (byte)EcByteArrayReader.WriteBits(bits.ToArray());

            return data;
        }

        #endregion Generate ESI CoE with ODs
    }
}
