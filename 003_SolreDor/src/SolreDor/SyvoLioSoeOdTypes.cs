/*
 * Holds an object-dictionary value as raw bytes and decodes it on demand into booleans, strings,
 * floats and integers of 1 to 8 bytes, with Value choosing the view from the Type property.
 * Integer reads go through GetUintValueAsBytes, which pads or truncates the bytes to the wanted
 * width and sign-extends signed reads. Integer writes go through SetUint/SetInt and
 * RawValueFromUint. A converter class maps data-type enum values to and from their text names,
 * adding element counts for string and array types from a bit length, and two extension classes
 * expose that naming for data types and access flags.
 */
using System;
using System.Linq;
using System.Text;

using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Every typed property reads and writes the single RawValue array, so setting one view
    /// replaces what all the others see. When RawValue is null or too short, getters return a
    /// fallback value instead of throwing.
    /// </summary>
    public class SyvoLioSoeOdValue
    {
        /// <summary>
        /// Numbers are kept in BitConverter's machine byte order, and the integer helpers treat
        /// index 0 as the least significant byte.
        /// </summary>
        public byte[] RawValue { get; set; }

        /// <summary>
        /// Only Value reads this; the typed properties decode RawValue whatever Type says.
        /// </summary>
        public SyvoLioSoeOdDataType Type { get; set; }

        public bool BooleanValue
        {
            // Only the first byte counts: any nonzero value is true, and a null or empty array
            // reads as false.
            get
            {
                if (RawValue == null || RawValue.Length == 0)
                {
                    return false;
                }
                else
                {
                    return RawValue[0] != 0;
                }
            }

            // A one-byte array is reused and written in place, so if RawValue was set to a
            // caller's one-byte array, that array changes too; any other length is replaced by a
            // new one-byte array.
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                {
                    RawValue = new byte[1];
                }

                RawValue[0] = value ? (byte) 1 : (byte) 0;
            }
        }

        public String AsciiStringValue
        {
            get
            {
                if (RawValue == null)
                {
                    return "";
                }


                // With ASCIIEncoding, bytes above 0x7F decode to '?', and an empty array gives an
                // empty string.
                var enc = new System.Text.ASCIIEncoding();
                return enc.GetString(RawValue);
            }
            set
            {
                // When the Assert call returns true (here for null), RawValue is left unchanged.
                if (Logger.InternalError.Assert(value != null,"Null not allowed!"))
                {
                    return;
                }

                // Uses one byte per character; characters outside ASCII are stored as '?'.
                var enc = new System.Text.ASCIIEncoding();
                RawValue = enc.GetBytes(value);
            }
        }

        public String UnicodeStringValue
        {
            get
            {
                if (RawValue == null)
                {
                    return "";
                }


                var enc = new System.Text.UnicodeEncoding();
                var str1 = enc.GetString(RawValue);
                return str1;
            }
            set
            {
                if (Logger.InternalError.Assert(value != null, "Null is not allowed!"))
                {
                    return;
                }

                // Stores UTF-16 little-endian without a byte-order mark, so "AB" becomes 41 00 42
                // 00.
                var enc = new System.Text.UnicodeEncoding();
                RawValue = enc.GetBytes(value);
            }
        }

        public float Real32Value
        {
            get
            {
                // Requires exactly four bytes; any other length, including a longer array, reads
                // as NaN rather than being truncated.
                if (RawValue == null || RawValue.Length != 4)
                {
                    return float.NaN;
                }
                else
                {
                    return BitConverter.ToSingle(RawValue, 0);
                }
            }

            set
            {
                // Always stores four bytes, so Real32Value reads the same value back.
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public double Real64Value
        {
            get
            {
                // Same rule as Real32Value but with exactly eight bytes.
                if (RawValue == null || RawValue.Length != 8)
                {
                    return double.NaN;
                }
                else
                {
                    return BitConverter.ToDouble(RawValue, 0);
                }
            }

            set
            {
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public byte Uint8Value
        {
            get
            {
                // Reads the first byte of any non-empty array. With no bytes it returns 255, the
                // same as a stored 0xFF.
                if (RawValue != null && RawValue.Length >= 1)
                {
                    return RawValue[0];
                }
                else
                {
                    return byte.MaxValue;
                }
            }
            set
            {
                // Same in-place reuse of a one-byte array as the BooleanValue setter.
                if (RawValue == null || RawValue.Length != 1)
                {
                    RawValue = new byte[1];
                }

                RawValue[0] = value;
            }
        }

        /// <summary>
        /// Read-only; wider integers are written with SetUint or SetInt.
        /// </summary>
        public ushort Uint16Value
        {
            get
            {
                // Unsigned read: shorter data is zero-padded and longer data keeps its first two
                // bytes, so {0x34, 0x12, 0x56} reads 0x1234 and {0x34} reads 0x0034.
                var raw = GetUintValueAsBytes(2, false);
                if (raw != null)
                {
                    return BitConverter.ToUInt16(raw, 0);
                }
                else
                {
                    // Returned when RawValue is null or empty.
                    return UInt16.MaxValue;
                }
            }
        }

        public uint Uint32Value
        {
            get
            {
                var raw = GetUintValueAsBytes(4, false);
                if (raw != null)
                {
                    return BitConverter.ToUInt32(raw, 0);
                }
                else
                {
                    return UInt32.MaxValue;
                }
            }
        }

        public ulong Uint64Value
        {
            get
            {
                // 40- to 56-bit unsigned values are zero-padded to eight bytes here.
                var raw = GetUintValueAsBytes(8, false);
                if (raw != null)
                {
                    return BitConverter.ToUInt64(raw, 0);
                }
                else
                {
                    return UInt64.MaxValue;
                }
            }
        }

        public sbyte Int8Value
        {
            get
            {
                if (RawValue != null && RawValue.Length >= 1)
                {
                    // The cast reinterprets the byte, so 0xFF reads as -1; with no bytes the
                    // getter returns 127.
                    return (SByte) RawValue[0];
                }
                else
                {
                    return SByte.MaxValue;
                }
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                {
                    RawValue = new byte[1];
                }

                // The cast keeps the two's-complement bits, so -1 is stored as 0xFF.
                RawValue[0] = (byte) value;
            }
        }

        public short Int16Value
        {
            get
            {
                // Signed read: the top bit of the last stored byte decides sign extension, so a
                // one-byte {0x80} reads as -128 and {0x7F} as 127.
                var raw = GetUintValueAsBytes(2, true);
                if (raw != null)
                {
                    return BitConverter.ToInt16(raw, 0);
                }
                else
                {
                    // Means RawValue is null or empty.
                    return -1;
                }
            }
        }

        public int Int32Value
        {
            get
            {
                // A three-byte INT24 value {0x00, 0x00, 0x80} is filled with 0xFF to 00 00 80 FF,
                // i.e. -8388608.
                var raw = GetUintValueAsBytes(4, true);
                if (raw != null)
                {
                    return BitConverter.ToInt32(raw, 0);
                }
                else
                {
                    return -1;
                }
            }
        }

        public long Int64Value
        {
            get
            {
                // 40- to 56-bit signed values are widened to eight bytes the same way.
                var raw = GetUintValueAsBytes(8, true);
                if (raw != null)
                {
                    return BitConverter.ToInt64(raw, 0);
                }
                else
                {
                    return -1L;
                }
            }
        }

        public object Value
        {
            get
            {
                // Each data type maps to a getter wide enough to hold it: 24-bit types use the
                // 32-bit getters, 40- to 56-bit types use the 64-bit ones, and single bits,
                // BIT1..BIT8 and BITARR8 use the first byte. The result is boxed.
                switch(Type)
                {
                    case SyvoLioSoeOdDataType.EBoolean:
                        return BooleanValue;

                    case SyvoLioSoeOdDataType.EBit:
                        return BooleanValue;

                    case SyvoLioSoeOdDataType.EByte:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EWord:
                        return Uint16Value;

                    case SyvoLioSoeOdDataType.EDword:
                        return Uint32Value;

                    // Bit-field types return the whole first byte; no masking to the field width
                    // happens here.
                    case SyvoLioSoeOdDataType.EBit1:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit2:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit3:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit4:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit5:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit6:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit7:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBit8:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBitArr8:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EBitArr16:
                        return Uint16Value;

                    case SyvoLioSoeOdDataType.EBitArr32:
                        return Uint32Value;

                    case SyvoLioSoeOdDataType.EInteger8:
                        return Int8Value;

                    case SyvoLioSoeOdDataType.EInteger16:
                        return Int16Value;

                    case SyvoLioSoeOdDataType.EInteger24:
                        return Int32Value;

                    case SyvoLioSoeOdDataType.EInteger32:
                        return Int32Value;

                    case SyvoLioSoeOdDataType.EInteger40:
                        return Int64Value;

                    case SyvoLioSoeOdDataType.EInteger48:
                        return Int64Value;

                    case SyvoLioSoeOdDataType.EInteger56:
                        return Int64Value;

                    case SyvoLioSoeOdDataType.EInteger64:
                        return Int64Value;

                    case SyvoLioSoeOdDataType.EUnsigned8:
                        return Uint8Value;

                    case SyvoLioSoeOdDataType.EUnsigned16:
                        return Uint16Value;

                    case SyvoLioSoeOdDataType.EUnsigned24:
                        return Uint32Value;

                    case SyvoLioSoeOdDataType.EUnsigned32:
                        return Uint32Value;

                    case SyvoLioSoeOdDataType.EUnsigned40:
                        return Uint64Value;

                    case SyvoLioSoeOdDataType.EUnsigned48:
                        return Uint64Value;

                    case SyvoLioSoeOdDataType.EUnsigned56:
                        return Uint64Value;

                    case SyvoLioSoeOdDataType.EUnsigned64:
                        return Uint64Value;

                    case SyvoLioSoeOdDataType.EReal32:
                        return Real32Value;

                    case SyvoLioSoeOdDataType.EReal64:
                        return Real64Value;

                    case SyvoLioSoeOdDataType.EVisibleString:
                        return AsciiStringValue;

                    case SyvoLioSoeOdDataType.EUnicodeString:
                        return UnicodeStringValue;

                    default:
                        // Octet strings, the array types and any other type return the RawValue
                        // array itself, not a copy, so changes to it change this value.
                        return RawValue;
                }
                
            }
        }

        public override string ToString()
        {
            // Value is evaluated twice here. It is null only when the default branch returns a
            // null RawValue, and for a byte array Object.ToString gives the type name rather than
            // the contents.
            if (Value == null)
            {
                return "";
            }
            return Value.ToString();
        }

        /// <summary>
        /// Returns expectedByteLen bytes, least significant first. It returns null when RawValue is
        /// null or empty or when more than eight bytes are asked for, and callers then return their
        /// fallback.
        /// </summary>
        private byte[] GetUintValueAsBytes(uint expectedByteLen, bool isSigned)
        {
            if (RawValue == null || RawValue.Length < 1 || expectedByteLen > 8)
            {
                return null;
            }

            var resVal = new byte[expectedByteLen];
            // The sign comes from the last stored byte, the most significant one. When RawValue is
            // at least expectedByteLen long, the copy below overwrites every position, so the fill
            // only matters for padding.
            var neg = isSigned && (RawValue[RawValue.Length - 1] & 0x80) != 0;
            if (neg)
            {
                // Sign extended, let's fill with 1s..
                for (var i=0;i<expectedByteLen;++i)
                {
                    resVal[i] = 0xff;
                }
            }

            // Copies into the low positions; a longer RawValue is truncated to its first
            // expectedByteLen bytes.
            Buffer.BlockCopy(RawValue, 0, resVal, 0, Math.Min(RawValue.Length, (int) expectedByteLen));
            return resVal;
        }

        /// <summary>
        /// Shared by the setters: replaces RawValue with exactly byteLen bytes taken from the low
        /// end of uintBytes and returns true. For lengths outside 1..8 it returns false and leaves
        /// RawValue as it was.
        /// </summary>
        private bool RawValueFromUint(byte[] uintBytes, uint byteLen)
        {
            if (uintBytes == null || uintBytes.Length < 1 || uintBytes.Length > 8 || byteLen < 1 || byteLen > 8)
            {
                return false;
            }

            RawValue = new byte[byteLen];
            // When byteLen exceeds the source length, e.g. a four-byte uint with byteLen 8, the
            // extra high bytes stay zero.
            Buffer.BlockCopy(uintBytes, 0, RawValue, 0, Math.Min(uintBytes.Length, (int) (byteLen)));
            return true;
        }

        /// <summary>
        /// SetUint(0x123456UL, 3) stores 56 34 12 on a little-endian machine; bits above byteLen
        /// bytes are dropped without error.
        /// </summary>
        public bool SetUint(ulong uintVal, uint byteLen)
        {
            return RawValueFromUint(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetUint(uint uintVal, uint byteLen)
        {
            return RawValueFromUint(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetInt(long intVal, uint byteLen)
        {
            // SetInt(-2, 2) stores FE FF, which Int16Value reads back as -2.
            return RawValueFromUint(BitConverter.GetBytes(intVal), byteLen);
        }

        public bool SetInt(int intVal, uint byteLen)
        {
            return RawValueFromUint(BitConverter.GetBytes(intVal), byteLen);
        }
    }

    /// <summary>
    /// Maps data types to their text names and back, deriving element counts for string and array
    /// types from a total bit length.
    /// </summary>
    public static class SyvoLioSoeOdDataTypeConverter
    {
        public static bool IsArrayDataType(SyvoLioSoeOdDataType type)
        {
            return GetArrayElemBitLen(type) > 0;
        }

        /// <summary>
        /// Gives the element width in bits for the seven string and array types. It returns 0 for
        /// every other type, which is how IsArrayDataType and GetArrayMemberCount tell scalar types
        /// apart.
        /// </summary>
        public static int GetArrayElemBitLen(SyvoLioSoeOdDataType type)
        {
            if (type == SyvoLioSoeOdDataType.EVisibleString)
                return 8;
            if (type == SyvoLioSoeOdDataType.EOctetString)
                return 8;
            if (type == SyvoLioSoeOdDataType.EUnicodeString)
                return 16;
            if (type == SyvoLioSoeOdDataType.EArrayOfInteger16)
                return 16;
            if (type == SyvoLioSoeOdDataType.EArrayOfInteger8)
                return 8;
            if (type == SyvoLioSoeOdDataType.EArrayOfInteger32)
                return 32;
            if (type == SyvoLioSoeOdDataType.EArrayOfUnsigned32)
                return 32;
            return 0;

        }

        public static int GetArrayMemberCount(SyvoLioSoeOdDataType type, int bitLen)
        {
            var elemLen = GetArrayElemBitLen(type);
            if (elemLen <= 0)
            {
                return 0;
            }
            // Integer division: a Unicode string of 80 bits gives 5 members, and a remainder such
            // as the extra 4 of 84 bits is dropped.
            return bitLen / elemLen;
        }

        public static string ConvertDataTypeWithBitLen(SyvoLioSoeOdDataType datatype, int bitLen)
        {
            // An octet string of 64 bits yields 8 members and the name "OCTSTRING7[]".
            return ConvertDataType(datatype, GetArrayMemberCount(datatype, bitLen));
        }

        /// <summary>
        /// Scalar types ignore arrayMemberCnt. Visible strings print the count itself, while the
        /// octet-based types print the count minus one as the highest index.
        /// </summary>
        public static string ConvertDataType(SyvoLioSoeOdDataType input, int arrayMemberCnt = 0)
        {

            switch (input)
            {
                case SyvoLioSoeOdDataType.EBoolean:
                    return "BOOLEAN";
                case SyvoLioSoeOdDataType.EBit:
                    return "BIT";
                case SyvoLioSoeOdDataType.EByte:
                    return "BYTE";
                case SyvoLioSoeOdDataType.EWord:
                    return "WORD";
                case SyvoLioSoeOdDataType.EDword:
                    return "DWORD";
                case SyvoLioSoeOdDataType.EBit1:
                    return "BIT1";
                case SyvoLioSoeOdDataType.EBit2:
                    return "BIT2";
                case SyvoLioSoeOdDataType.EBit3:
                    return "BIT3";
                case SyvoLioSoeOdDataType.EBit4:
                    return "BIT4";
                case SyvoLioSoeOdDataType.EBit5:
                    return "BIT5";
                case SyvoLioSoeOdDataType.EBit6:
                    return "BIT6";
                case SyvoLioSoeOdDataType.EBit7:
                    return "BIT7";
                case SyvoLioSoeOdDataType.EBit8:
                    return "BIT8";
                case SyvoLioSoeOdDataType.EBitArr8:
                    return "BITARR8";
                case SyvoLioSoeOdDataType.EBitArr16:
                    return "BITARR16";
                case SyvoLioSoeOdDataType.EBitArr32:
                    return "BITARR32";
                case SyvoLioSoeOdDataType.EInteger8:
                    return "INT8";
                case SyvoLioSoeOdDataType.EInteger16:
                    return "INT16";
                case SyvoLioSoeOdDataType.EInteger24:
                    return "INT24";
                case SyvoLioSoeOdDataType.EInteger32:
                    return "INT32";
                case SyvoLioSoeOdDataType.EInteger40:
                    return "INT40";
                case SyvoLioSoeOdDataType.EInteger48:
                    return "INT48";
                case SyvoLioSoeOdDataType.EInteger56:
                    return "INT56";
                case SyvoLioSoeOdDataType.EInteger64:
                    return "INT64";
                case SyvoLioSoeOdDataType.EUnsigned8:
                    return "UINT8";
                case SyvoLioSoeOdDataType.EUnsigned16:
                    return "UINT16";
                case SyvoLioSoeOdDataType.EUnsigned24:
                    return "UINT24";
                case SyvoLioSoeOdDataType.EUnsigned32:
                    return "UINT32";
                case SyvoLioSoeOdDataType.EUnsigned40:
                    return "UINT40";
                case SyvoLioSoeOdDataType.EUnsigned48:
                    return "UINT48";
                case SyvoLioSoeOdDataType.EUnsigned56:
                    return "UINT56";
                case SyvoLioSoeOdDataType.EUnsigned64:
                    return "UINT64";
                case SyvoLioSoeOdDataType.EReal32:
                    return "REAL32";
                case SyvoLioSoeOdDataType.EReal64:
                    return "REAL64";
                case SyvoLioSoeOdDataType.EVisibleString:
                    return "VISSTRING" + arrayMemberCnt + "[]";
                case SyvoLioSoeOdDataType.EOctetString:
                    // [0..N]
                    return "OCTSTRING" + (arrayMemberCnt-1) + "[]";
                case SyvoLioSoeOdDataType.EUnicodeString:
                    // Unicode strings and integer arrays share the OCTSTRING prefix and differ
                    // only in the suffix, which the string parser below relies on.
                    return "OCTSTRING" + (arrayMemberCnt-1) + "[](UNI)";
                case SyvoLioSoeOdDataType.EArrayOfInteger16:
                    return "OCTSTRING" + (arrayMemberCnt-1) + "[](int16)";
                case SyvoLioSoeOdDataType.EArrayOfInteger8:
                    return "OCTSTRING" + (arrayMemberCnt-1) + "[](int8)";
                case SyvoLioSoeOdDataType.EArrayOfInteger32:
                    return "OCTSTRING" + (arrayMemberCnt-1) + "[](int32)";
                case SyvoLioSoeOdDataType.EArrayOfUnsigned32:
                    return "OCTSTRING" + (arrayMemberCnt-1) + "[](uint32)";
                default:
                    return "<UNKNOWN>";
                
            }
        }

        public static SyvoLioSoeOdDataType ConvertDataType(string dtString)
        {
            // When the Assert call returns true (for null or empty input), the result is EUnknown.
            if (Logger.InternalError.Assert(!string.IsNullOrEmpty(dtString), "Parameter must not be null or empty!"))
            {
                return SyvoLioSoeOdDataType.EUnknown;
            }

            // Trimming and upper-casing make matching case-insensitive, so " uint16 " matches, and
            // so do the lower-case suffixes such as "[](int16)" that the other overload writes.
            dtString = dtString.Trim().ToUpper();

            switch (dtString)
            {
                case ("BOOLEAN"):
                    return SyvoLioSoeOdDataType.EBoolean;

                case ("BIT"):
                    return SyvoLioSoeOdDataType.EBit;

                case ("BYTE"):
                    return SyvoLioSoeOdDataType.EByte;

                case ("WORD"):
                    return SyvoLioSoeOdDataType.EWord;

                case ("DWORD"):
                    return SyvoLioSoeOdDataType.EDword;
                    
                case ("BIT1"):
                    return SyvoLioSoeOdDataType.EBit1;

                case ("BIT2"):
                    return SyvoLioSoeOdDataType.EBit2;

                case ("BIT3"):
                    return SyvoLioSoeOdDataType.EBit3;

                case ("BIT4"):
                    return SyvoLioSoeOdDataType.EBit4;

                case ("BIT5"):
                    return SyvoLioSoeOdDataType.EBit5;

                case ("BIT6"):
                    return SyvoLioSoeOdDataType.EBit6;

                case ("BIT7"):
                    return SyvoLioSoeOdDataType.EBit7;

                case ("BIT8"):
                    return SyvoLioSoeOdDataType.EBit8;

                case ("BITARR8"):
                    return SyvoLioSoeOdDataType.EBitArr8;

                case ("BITARR16"):
                    return SyvoLioSoeOdDataType.EBitArr16;

                case ("BITARR32"):
                    return SyvoLioSoeOdDataType.EBitArr32;

                case ("INT8"):
                    return SyvoLioSoeOdDataType.EInteger8;

                case ("INT16"):
                    return SyvoLioSoeOdDataType.EInteger16;

                case ("INT24"):
                    return SyvoLioSoeOdDataType.EInteger24;

                case ("INT32"):
                    return SyvoLioSoeOdDataType.EInteger32;

                case ("INT40"):
                    return SyvoLioSoeOdDataType.EInteger40;

                case ("INT48"):
                    return SyvoLioSoeOdDataType.EInteger48;

                case ("INT56"):
                    return SyvoLioSoeOdDataType.EInteger56;

                case ("INT64"):
                    return SyvoLioSoeOdDataType.EInteger64;

                case ("UINT8"):
                    return SyvoLioSoeOdDataType.EUnsigned8;

                case ("UINT16"):
                    return SyvoLioSoeOdDataType.EUnsigned16;

                case ("UINT24"):
                    return SyvoLioSoeOdDataType.EUnsigned24;

                case ("UINT32"):
                    return SyvoLioSoeOdDataType.EUnsigned32;

                case ("UINT40"):
                    return SyvoLioSoeOdDataType.EUnsigned40;

                case ("UINT48"):
                    return SyvoLioSoeOdDataType.EUnsigned48;

                case ("UINT56"):
                    return SyvoLioSoeOdDataType.EUnsigned56;

                case ("UINT64"):
                    return SyvoLioSoeOdDataType.EUnsigned64;

                case ("REAL32"):
                    return SyvoLioSoeOdDataType.EReal32;

                case ("REAL64"):
                    return SyvoLioSoeOdDataType.EReal64;

                default:
                    {
                        // Sized names are matched by prefix and suffix only; the count between
                        // them is neither parsed nor checked, so "VISSTRING" followed by anything
                        // counts as a visible string.
                        if (dtString.StartsWith("VISSTRING"))
                        {
                            return SyvoLioSoeOdDataType.EVisibleString;
                        }

                        // The suffixes cannot overlap: "[]" matches only when the name ends right
                        // after the brackets, and a name ending in "[](UINT32)" does not end with
                        // "[](INT32)", so the order of these checks does not change the result.
                        if (dtString.StartsWith("OCTSTRING") && dtString.EndsWith("[]"))
                        {
                            return SyvoLioSoeOdDataType.EOctetString;
                        }

                        if (dtString.StartsWith("OCTSTRING") && dtString.EndsWith("[](UNI)"))
                        {
                            return SyvoLioSoeOdDataType.EUnicodeString;
                        }

                        if (dtString.StartsWith("OCTSTRING") && dtString.EndsWith("[](INT16)"))
                        {
                            return SyvoLioSoeOdDataType.EArrayOfInteger16;
                        }

                        if (dtString.StartsWith("OCTSTRING") && dtString.EndsWith("[](INT8)"))
                        {
                            return SyvoLioSoeOdDataType.EArrayOfInteger8;
                        }

                        if (dtString.StartsWith("OCTSTRING") && dtString.EndsWith("[](INT32)"))
                        {
                            return SyvoLioSoeOdDataType.EArrayOfInteger32;
                        }

                        if (dtString.StartsWith("OCTSTRING") && dtString.EndsWith("[](UINT32)"))
                        {
                            return SyvoLioSoeOdDataType.EArrayOfUnsigned32;
                        }
                    }
                    break;
            }

            // Reached by unknown names, including an OCTSTRING with an unrecognised suffix.
            return SyvoLioSoeOdDataType.EUnknown;
        }
    }

    /// <summary>
    /// Extension methods that forward to SyvoLioSoeOdDataTypeConverter.
    /// </summary>
    public static class SyvoLioSoeOdDataTypeHelper
    {
        public static string GetName(this SyvoLioSoeOdDataType input, int arrayMemberCnt = 0)
        {
            return SyvoLioSoeOdDataTypeConverter.ConvertDataType(input, arrayMemberCnt);
        }
        /// <summary>
        /// The receiver value is ignored and only dtString decides the result, e.g.
        /// EUnknown.Parse("int8") gives EInteger8.
        /// </summary>
        public static SyvoLioSoeOdDataType Parse(this SyvoLioSoeOdDataType input, string dtString)
        {
            return SyvoLioSoeOdDataTypeConverter.ConvertDataType(dtString);
        }

    }

    public static class SyvoLioSoeOdAccessFlagsHelper
    {
        public static string GetName(this SyvoLioSoeOdAccessFlags input)
        {
            // Any value other than the three listed access flags prints as "-".
            switch (input)
            {
                case SyvoLioSoeOdAccessFlags.EReadOnly:
                    return "RO";
                case SyvoLioSoeOdAccessFlags.EWriteOnly:
                    return "WO";
                case SyvoLioSoeOdAccessFlags.EReadWrite:
                    return "RW";
                default:
                    return "-";
            }
        }
    }
}
