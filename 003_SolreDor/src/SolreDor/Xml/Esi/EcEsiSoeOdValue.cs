/*
 * Stores an object's value as raw bytes plus a SoE type, and reads the bytes back as numbers,
 * booleans or strings. Typed getters check the length and return a fixed fallback instead of
 * throwing. The integer getters go through AdjustRawValueLenght, which pads or truncates to the
 * wanted width and can sign-extend. Value picks a getter from Type, so the same bytes read
 * differently when Type changes. SetUint and SetInt store the low bytes of a number at a chosen
 * width through SetRawValue.
 */
using System;
using System.Linq;
using System.Text;

using DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Holds information about a CoE object entry value.
    /// </summary>
    public class EcEsiSoeOdValue
    {
        public byte[] RawValue { get; set; }

        public EcEsiSoeOdDataType Type { get; set; }

        #region Typed value access properties

        public bool BooleanValue
        {
            get
            {
                // Null or empty reads as false; any nonzero first byte, such as {0x02}, reads as
                // true.
                if ((RawValue == null) || (RawValue.Length == 0))
                {
                    return false;
                }
                return (RawValue[0] != 0) ? true : false;
            }
            set
            {
                // Unless RawValue is already one byte long, the setter replaces it with a fresh
                // one-byte array, so longer contents are dropped.
                if ((RawValue == null) || (RawValue.Length!= 1))
                {
                    RawValue = new byte[1];
                }
                RawValue[0] = (value == true) ? (byte)1 : (byte)0;

            }
        }

        /// <summary>
        /// Parse the value as an ascii string
        /// </summary>
        public string AsciiStringValue
        {
            get
            {
                // A null value reads as the NIL resource label rather than null.
                if (RawValue == null)
                {
                    return Properties.Resources.SID_LABEL__NIL;
                }
                // ASCII decoding turns bytes above 0x7F into '?'.
                System.Text.ASCIIEncoding en = new System.Text.ASCIIEncoding();
                string unicodeString = en.GetString(RawValue);
                return unicodeString;
            }
            set
            {
                // Validate input.
                if (InternalError.Assert(!(null == value),
                                                 Properties.Resources.SID_VALIDATE__INPUT_VALUE_IS_NULL))
                {
                    // When Assert returns true for a null value, RawValue keeps its previous
                    // bytes.
                    return;
                }

                System.Text.ASCIIEncoding en = new System.Text.ASCIIEncoding();
                RawValue = en.GetBytes(value);
            }
        }

        public string UnicodeStringValue
        {
            get
            {
                if (RawValue == null)
                {
                    return Properties.Resources.SID_LABEL__NIL;
                }
                // UnicodeEncoding reads UTF-16 little-endian, two bytes per character; "AB" is
                // stored as {0x41, 0x00, 0x42, 0x00}.
                System.Text.UnicodeEncoding en = new System.Text.UnicodeEncoding();
                string s = en.GetString(RawValue);
                return s;
            }
            set
            {
                // Validate input.
                if (InternalError.Assert(!(null == value),
                                                 Properties.Resources.SID_VALIDATE__INPUT_VALUE_IS_NULL))
                {
                    return;
                }

                System.Text.UnicodeEncoding en = new System.Text.UnicodeEncoding();
                RawValue = en.GetBytes(value);
            }
        }

        public Single Real32Value
        {
            get
            {
                // Exactly 4 bytes are required, so an 8-byte value reads as NaN. BitConverter
                // reads in the machine's byte order.
                if ((RawValue == null) || (RawValue.Length != 4))
                {
                    return Single.NaN;
                }
                return BitConverter.ToSingle(RawValue, 0);
            }
            set
            {
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public Double Real64Value
        {
            get
            {
                // Exactly 8 bytes are required; any other length reads as NaN.
                if ((RawValue == null) || (RawValue.Length != 8))
                {
                    return Double.NaN;
                }
                return BitConverter.ToDouble(RawValue, 0);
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
                // Only the first byte is read from longer arrays; a null or empty value gives 255.
                if ((RawValue != null) && (RawValue.Length >= 1))
                {
                    return RawValue[0];
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return 255;
                }

            }

            set
            {
                if ((RawValue == null) || (RawValue.Length != 1))
                {
                    RawValue = new byte[1];
                }
                RawValue[0] = value;
            }
        }

        public UInt16 Uint16Value
        {
            get
            {
                // This getter has no setter; values arrive through SetUint or RawValue. {0x34,
                // 0x12} reads 0x1234 on a little-endian machine. {0x34} is zero-padded and reads
                // 0x34.
                byte[] variableValue = AdjustRawValueLenght(2, false);
                if (variableValue != null)
                {
                    return BitConverter.ToUInt16(variableValue, 0);
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return UInt16.MaxValue;
                }
            }
        }

        public UInt32 Uint32Value
        {
            get
            {
                // A 3-byte UNSIGNED24 value is zero-padded to 4 bytes, so {0x56, 0x34, 0x12} reads
                // 0x123456.
                byte[] variableValue = AdjustRawValueLenght(4, false);
                if (variableValue != null)
                {
                    return BitConverter.ToUInt32(variableValue, 0);
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return UInt32.MaxValue;
                }
            }
        }

        public UInt64 Uint64Value
        {
            get
            {
                byte[] variableValue = AdjustRawValueLenght(8, false);
                if (variableValue != null)
                {
                    return BitConverter.ToUInt64(variableValue, 0);
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return UInt64.MaxValue;
                }
            }
        }

        public sbyte Int8Value
        {
            get
            {
                // The byte is reinterpreted, not range-checked: 0xFF reads as -1. A null or empty
                // value gives 127.
                if ((RawValue != null) && (RawValue.Length >= 1))
                {
                    return unchecked((sbyte)RawValue[0]);
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return SByte.MaxValue;
                }

            }
            set
            {
                if ((RawValue == null) || (RawValue.Length != 1))
                {
                    RawValue = new byte[1];
                }
                RawValue[0] = unchecked((byte)value);
            }
        }

        public Int16 Int16Value
        {
            get
            {
                // Sign extension applies when the raw value is shorter: {0xFE} becomes {0xFE,
                // 0xFF} and reads -2.
                byte[] variableValue = AdjustRawValueLenght(2, true);
                if (variableValue != null)
                {
                    Int16 retVal= BitConverter.ToInt16(variableValue, 0);
                    return retVal;
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return -1;
                }
            }
        }

        public Int32 Int32Value
        {
            get
            {
                // INTEGER24 goes through here: {0x00, 0x00, 0x80} is padded with 0xFF and reads
                // -8388608.
                byte[] variableValue = AdjustRawValueLenght(4, true);
                if (variableValue != null)
                {
                    Int32 retVal = BitConverter.ToInt32(variableValue, 0);
                    return retVal;
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return -1;
                }
            }
        }

        public Int64 Int64Value
        {
            get
            {
                // Values of 5 to 7 bytes are padded to 8 bytes the same way; a null or empty value
                // gives -1.
                byte[] variableValue = AdjustRawValueLenght(8, true);
                if (variableValue != null)
                {
                    Int64 retVal = BitConverter.ToInt64(variableValue, 0);
                    return retVal;
                }
                else
                {
                    // Let the caller just disregard this value (but not generate any exceptions).
                    return -1;
                }
            }
        }

        public object Value
        {
            get
            {
                // Odd widths map to the next wider reader: 24-bit types use the 32-bit getters and
                // 40- to 56-bit types use the 64-bit getters, with padding from
                // AdjustRawValueLenght.
                switch (Type)
                {
                    case EcEsiSoeOdDataType.EInteger8:
                        return Int8Value;

                    case EcEsiSoeOdDataType.EInteger16:
                        return Int16Value;

                    case EcEsiSoeOdDataType.EInteger24:
                    case EcEsiSoeOdDataType.EInteger32:
                        return Int32Value;

                    case EcEsiSoeOdDataType.EInteger40:
                    case EcEsiSoeOdDataType.EInteger48:
                    case EcEsiSoeOdDataType.EInteger56:
                    case EcEsiSoeOdDataType.EInteger64:
                        return Int64Value;

                    case EcEsiSoeOdDataType.EUnsigned8:
                        return Uint8Value;

                    case EcEsiSoeOdDataType.EUnsigned16:
                        return Uint16Value;

                    case EcEsiSoeOdDataType.EUnsigned24:
                    case EcEsiSoeOdDataType.EUnsigned32:
                        return Uint32Value;

                    case EcEsiSoeOdDataType.EUnsigned40:
                    case EcEsiSoeOdDataType.EUnsigned48:
                    case EcEsiSoeOdDataType.EUnsigned56:
                    case EcEsiSoeOdDataType.EUnsigned64:
                        return Uint64Value;

                    case EcEsiSoeOdDataType.EReal32:
                        return Real32Value;
                    case EcEsiSoeOdDataType.EReal64:
                        return Real64Value;

                    case EcEsiSoeOdDataType.EVisibleString:
                        return AsciiStringValue;

                    case EcEsiSoeOdDataType.EUnicodeString:
                        return UnicodeStringValue;

                    case EcEsiSoeOdDataType.EBoolean:
                    case EcEsiSoeOdDataType.EBit:
                        return BooleanValue;


                    case EcEsiSoeOdDataType.EByte:
                        return Uint8Value;

                    case EcEsiSoeOdDataType.EWord:
                    case EcEsiSoeOdDataType.EBitArr16:
                        return Uint16Value;


                    case EcEsiSoeOdDataType.EDword:
                    case EcEsiSoeOdDataType.EBitArr32:
                        return Uint32Value;

                    case EcEsiSoeOdDataType.EBit1:
                    case EcEsiSoeOdDataType.EBit2:
                    case EcEsiSoeOdDataType.EBit3:
                    case EcEsiSoeOdDataType.EBit4:
                    case EcEsiSoeOdDataType.EBit5:
                    case EcEsiSoeOdDataType.EBit6:
                    case EcEsiSoeOdDataType.EBit7:
                    case EcEsiSoeOdDataType.EBit8:
                    case EcEsiSoeOdDataType.EBitArr8:
                        return Uint8Value;

                    default:
                        // Types without a mapping return the RawValue array itself, not a copy, so
                        // callers see and can change the stored bytes.
                        return RawValue;
                }
            }
        }
        #endregion

        public override string ToString()
        {
            // Null occurs only when the default branch meets a null RawValue; every other branch
            // returns a value or the NIL label. An unmapped type prints as the byte array's type
            // name.
            if (Value == null)
            {

                return Properties.Resources.SID_LABEL__NIL;
            }
            return Value.ToString();
        }

        private byte[] AdjustRawValueLenght(uint len, bool sign)
        {
            // Widths above 8 are rejected because no typed getter converts more than 8 bytes.
            if ((RawValue == null) || (RawValue.Length < 1)
                || (len > 8))
            {
                return null;
            }

            byte[] dataValue = new byte[len];
            // The sign comes from the top bit of the last raw byte, the most significant byte in
            // little-endian order. It only matters when the raw value is shorter than len: {0x01,
            // 0x00, 0x80} at len 2 copies {0x01, 0x00} over the 0xFF fill and reads 1.
            if ( sign && ((RawValue[RawValue.Length - 1] & 0x80) != 0))
            {
                for (int i = 0; i < len; i++)
                {
                    dataValue[i] = 0xFF;
                }
            }
            System.Buffer.BlockCopy(RawValue, 0, dataValue, 0, Math.Min(RawValue.Length, (int)len));

            return dataValue;
        }

        /// <summary>
        /// Data and size must each be 1 to 8 bytes. On false, RawValue is left unchanged; otherwise
        /// it is replaced with a new array of exactly size bytes holding the first bytes of data.
        /// </summary>
        private bool SetRawValue(byte[] data, uint size)
        {
            // Check if there are any values to set.
            if ((data == null) || (data.Length < 1)
                || (data.Length > 8)
                || (size < 1)
                || (size > 8)
                )
            {
                return false;
            }

            // Prepare and reset local raw data
            RawValue = new byte[size];

            // Now copy as much as possiblet into the low byte
            System.Buffer.BlockCopy(data, 0, RawValue, 0, Math.Min(data.Length, (int)size));

            return true;
        }

        public bool SetUint(UInt64 uintVal, uint byteLen)
        {

            // Keeps only the low bytes: SetUint(0x12345678, 3) stores {0x78, 0x56, 0x34} on a
            // little-endian machine, and Uint32Value then reads 0x345678.
            return SetRawValue(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetUint(UInt32 uintVal, uint byteLen)
        {
            return SetRawValue(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetInt(Int64 intVal, uint byteLen)
        {
            // SetInt(-2, 1) stores {0xFE}; Int16Value then reads -2 through sign extension, while
            // Uint16Value reads 254.
            return SetRawValue(BitConverter.GetBytes(intVal), byteLen);
        }

        public bool SetInt(Int32 intVal, uint byteLen)
        {
            return SetRawValue(BitConverter.GetBytes(intVal), byteLen);
        }

    }
}
