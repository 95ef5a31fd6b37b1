/*
 * Holds one object dictionary value as a raw byte array plus its data type, and reads or writes
 * that array through typed views. Scalar getters take the leading bytes, pad and optionally
 * sign-extend shorter arrays through ValueConvert, and decode with BitConverter, so the array is
 * treated as low byte first on a little-endian machine. Value picks the view that matches Type,
 * and ToString formats that result. Setters either replace the array outright or resize it. The
 * SetUint and SetInt overloads go through SetData, which fixes the stored length to a chosen count
 * of 1 to 8 bytes.
 */
using System;
using System.Linq;
using System.Text;
using DraneZa.Logger;

namespace SolreDor
{
    //#########################################################################
    public class SyvoLioCoeOdValue
    {
    //#########################################################################

        //=========================================================================
        //  Public
        //=========================================================================

        //.........................................................................
        //  RawValue
        //.........................................................................
        public byte[] RawValue
        {
            // The single backing store for every typed property: setters replace or resize it, and
            // getters return a fixed fallback when it is null or too short.
            get;
            set;
        }//public byte[] RawValue

        //.........................................................................
        //  Type
        //.........................................................................
        public SyvoLioCoeOdDataType Type
        {
            // Selects which typed accessor Value uses; changing it never alters RawValue.
            get;
            set;
        }//public SyvoLioCoeOdDataType Type

        /// <summary>
        /// Only the first byte counts: any nonzero byte reads as true, and a null or empty array
        /// reads as false.
        /// </summary>
        public bool BooleanValue
        {
            get
            {    
                if (this.RawValue == null || this.RawValue.Length == 0)
                    return false;
                return (this.RawValue[0] != 0);
            }
            set
            {
                // The setter resizes the array to exactly one byte, so assigning a Boolean to a
                // four-byte value discards the other three bytes.
                if (this.RawValue == null || this.RawValue.Length != 1)
                    this.RawValue = new byte[1];
                this.RawValue[0] = value ? (byte)1 : (byte)0;
            }
        }//public bool BooleanValue

        /// <summary>
        /// Decodes the whole array as ASCII, trailing zero bytes included. The setter replaces the
        /// array with one byte per character; bytes above 127 and non-ASCII characters both become
        /// '?'.
        /// </summary>
        public string AsciiStringValue
        {
            get 
            {
                if (this.RawValue == null)
                    return "";
                ASCIIEncoding enc = new ASCIIEncoding();
                return enc.GetString(this.RawValue);
            }
            set
            {
                // A null assignment goes to InternalError.Assert, and when that call returns true
                // RawValue is left as it was.
                if (InternalError.Assert(value != null, "SyvoLioCoeOdValue.AsciiStringValue:001: value != null"))
                    return;
                ASCIIEncoding enc = new ASCIIEncoding();
                this.RawValue = enc.GetBytes(value);
            }
        }//public string AsciiStringValue

        /// <summary>
        /// Same pattern with UTF-16 little-endian at two bytes per character, so "AB" is stored as
        /// 41 00 42 00.
        /// </summary>
        public string UnicodeStringValue
        {
            get 
            {
                if (this.RawValue == null)
                    return "";
                UnicodeEncoding enc = new UnicodeEncoding();
                return enc.GetString(this.RawValue);
            }
            set
            {
                if (InternalError.Assert(value != null, "SyvoLioCoeOdValue.UnicodeStringValue:001: value != null"))
                    return;
                UnicodeEncoding enc = new UnicodeEncoding();
                this.RawValue = enc.GetBytes(value);
            }
        }//public string UnicodeStringValue

        /// <summary>
        /// Read only when the array holds exactly four bytes, otherwise NaN. The setter always
        /// writes four bytes in machine order, replacing the array.
        /// </summary>
        public float Real32Value
        {
            get
            {
                if (this.RawValue == null || this.RawValue.Length != 4)
                    return float.NaN;
                return BitConverter.ToSingle(this.RawValue, 0);
            }
            set
            {
                this.RawValue = BitConverter.GetBytes(value);
            }
        }//public float Real32Value

        /// <summary>
        /// As Real32Value, but with exactly eight bytes.
        /// </summary>
        public double Real64Value
        {
            get
            {
                if (this.RawValue == null || this.RawValue.Length != 8)
                    return double.NaN;
                return BitConverter.ToDouble(this.RawValue, 0);
            }
            set
            {
                this.RawValue = BitConverter.GetBytes(value);
            }
        }//public double Real64Value

        public byte Uint8Value
        {
            get
            {
                // A null or empty array reads as byte.MaxValue (255). Longer arrays give only
                // their first byte, and the setter resizes the array to one byte as BooleanValue
                // does.
                if (this.RawValue == null || this.RawValue.Length < 1)
                    return byte.MaxValue;
                return this.RawValue[0];
            }
            set
            {
                if (this.RawValue == null || this.RawValue.Length != 1)
                    this.RawValue = new byte[1];
                this.RawValue[0] = value;
            }
        }//public byte Uint8Value

        public ushort Uint16Value
        {
            get
            {
                // Reads the first two bytes without sign extension, so a one-byte array 7F is
                // zero-padded and reads as 127, and null or empty reads as ushort.MaxValue.
                // Uint32Value and Uint64Value work the same way with four and eight bytes.
                byte[] data = this.ValueConvert(2, false);
                if (data == null)
                    return ushort.MaxValue;
                return BitConverter.ToUInt16(data, 0);
            }//get
        }//public ushort Uint16Value

        public uint Uint32Value
        {
            get
            {
                byte[] data = this.ValueConvert(4, false);
                if (data == null)
                    return uint.MaxValue;
                return BitConverter.ToUInt32(data, 0);
            }//get
        }//public uint Uint32Value

        public ulong Uint64Value
        {
            get
            {
                byte[] data = this.ValueConvert(8, false);
                if (data == null)
                    return ulong.MaxValue;
                return BitConverter.ToUInt64(data, 0);
            }//get
        }//public ulong Uint64Value

        public sbyte Int8Value
        {
            get
            {
                // A null or empty array reads as sbyte.MaxValue (127); otherwise the first byte is
                // reinterpreted, so FF reads as -1.
                if (this.RawValue == null || this.RawValue.Length < 1)
                    return sbyte.MaxValue;
                return (sbyte)this.RawValue[0];
            }
            set
            {
                if (this.RawValue == null || this.RawValue.Length != 1)
                    this.RawValue = new byte[1];
                this.RawValue[0] = (byte)value;
            }
        }//public sbyte Int8Value

        public short Int16Value
        {
            get
            {
                // Signed getters sign-extend from the last byte of RawValue. A one-byte array 80
                // becomes 80 FF, which is -128 on a little-endian machine, and null or empty reads
                // as -1. Int32Value and Int64Value follow the same rule with four and eight bytes.
                byte[] data = this.ValueConvert(2, true);
                if (data == null)
                    return -1;
                return BitConverter.ToInt16(data, 0);
            }//get
        }//public short Int16Value

        public int Int32Value
        {
            get
            {
                byte[] data = this.ValueConvert(4, true);
                if (data == null)
                    return -1;
                return BitConverter.ToInt32(data, 0);
            }//get
        }//public int Int32Value

        public long Int64Value
        {
            get
            {
                byte[] data = this.ValueConvert(8, true);
                if (data == null)
                    return -1L;
                return BitConverter.ToInt64(data, 0);
            }//get
        }//public long Int64Value

        /// <summary>
        /// Chooses the accessor from Type and boxes its result. 24-bit types go through the 32-bit
        /// getters and 40- to 56-bit types through the 64-bit getters, relying on padding in
        /// ValueConvert; for example, EInteger24 with bytes FF FF FF extends to FF FF FF FF and
        /// reads as -1.
        /// </summary>
        public object Value
        {
            get
            {
                switch (this.Type)
                {
                    case SyvoLioCoeOdDataType.EInteger8:
                        return this.Int8Value;
                    case SyvoLioCoeOdDataType.EInteger16:
                        return this.Int16Value;
                    case SyvoLioCoeOdDataType.EInteger24:
                    case SyvoLioCoeOdDataType.EInteger32:
                        return this.Int32Value;
                    case SyvoLioCoeOdDataType.EInteger40:
                    case SyvoLioCoeOdDataType.EInteger48:
                    case SyvoLioCoeOdDataType.EInteger56:
                    case SyvoLioCoeOdDataType.EInteger64:
                        return this.Int64Value;

                    case SyvoLioCoeOdDataType.EUnsigned8:
                        return this.Uint8Value;
                    case SyvoLioCoeOdDataType.EUnsigned16:
                        return this.Uint16Value;
                    case SyvoLioCoeOdDataType.EUnsigned24:
                    case SyvoLioCoeOdDataType.EUnsigned32:
                        return this.Uint32Value;
                    case SyvoLioCoeOdDataType.EUnsigned40:
                    case SyvoLioCoeOdDataType.EUnsigned48:
                    case SyvoLioCoeOdDataType.EUnsigned56:
                    // The two time types are read as plain unsigned 64-bit numbers.
                    case SyvoLioCoeOdDataType.ETimeOfDay:
                    case SyvoLioCoeOdDataType.ETimeDifference:
                    case SyvoLioCoeOdDataType.EUnsigned64:
                        return this.Uint64Value;

                    case SyvoLioCoeOdDataType.EReal32:
                        return this.Real32Value;
                    case SyvoLioCoeOdDataType.EReal64:
                        return this.Real64Value;

                    case SyvoLioCoeOdDataType.EVisibleString:
                        return this.AsciiStringValue;
                    case SyvoLioCoeOdDataType.EUnicodeString:
                        return this.UnicodeStringValue;

                    case SyvoLioCoeOdDataType.EBoolean:
                    case SyvoLioCoeOdDataType.EBit:
                        return this.BooleanValue;
                    case SyvoLioCoeOdDataType.EByte:
                        return this.Uint8Value;
                    // Bit fields of 9 to 16 bits and 16-bit bit arrays are read as 16-bit
                    // unsigned, and those of 1 to 8 bits as one byte below; the field's bits are
                    // not masked.
                    case SyvoLioCoeOdDataType.EWord:
                    case SyvoLioCoeOdDataType.EBit9:
                    case SyvoLioCoeOdDataType.EBit10:
                    case SyvoLioCoeOdDataType.EBit11:
                    case SyvoLioCoeOdDataType.EBit12:
                    case SyvoLioCoeOdDataType.EBit13:
                    case SyvoLioCoeOdDataType.EBit14:
                    case SyvoLioCoeOdDataType.EBit15:
                    case SyvoLioCoeOdDataType.EBit16:
                    case SyvoLioCoeOdDataType.EBitArr16:
                        return this.Uint16Value;
                    case SyvoLioCoeOdDataType.EDword:
                    case SyvoLioCoeOdDataType.EBitArr32:
                        return this.Uint32Value;
                    case SyvoLioCoeOdDataType.EBit1:
                    case SyvoLioCoeOdDataType.EBit2:
                    case SyvoLioCoeOdDataType.EBit3:
                    case SyvoLioCoeOdDataType.EBit4:
                    case SyvoLioCoeOdDataType.EBit5:
                    case SyvoLioCoeOdDataType.EBit6:
                    case SyvoLioCoeOdDataType.EBit7:
                    case SyvoLioCoeOdDataType.EBit8:
                    case SyvoLioCoeOdDataType.EBitArr8:
                        return this.Uint8Value;

                    // Every other type, including the array and octet string types and EUnknown,
                    // returns the stored array itself, so a caller receives the same byte[]
                    // instance that RawValue holds.
                    default:
                        return this.RawValue;
                }//switch (this.Type)
            }//get
        }//public object Value

        //.........................................................................
        //  ToString method
        //.........................................................................
        public override string ToString()
        {
            // Value is null only when the default branch meets a null RawValue; a byte[] from that
            // branch prints as its type name, not its contents.
            if (this.Value == null)
                return "";
            return this.Value.ToString();
        }//public override string ToString()

        //=========================================================================
        //  Private
        //=========================================================================

        private byte[] ValueConvert(uint length, bool signed)
        {
            // Copies RawValue into a buffer of the requested width. Null, empty or a width above 8
            // gives null, which the getters turn into their fallbacks; bytes beyond the width are
            // dropped, so a five-byte array read through Uint32Value keeps its first four.
            if (this.RawValue == null || this.RawValue.Length < 1 || length > 8)
                return null;
            byte[] data = new byte[length];
            if (signed)
            {
                // Prefilling with FF when the top bit of the last source byte is set sign-extends
                // a shorter value; the copy below then overwrites the low bytes.
                if ((this.RawValue[this.RawValue.Length - 1] & 0x80) != 0)
                    for (int j = 0; j < length; j++)
                        data[j] = 0xff;
            }
            Buffer.BlockCopy(this.RawValue, 0, data, 0, Math.Min(this.RawValue.Length, (int)length));
            return data;
        }//private byte[] ValueConvert(uint length, bool signed)

        /// <summary>
        /// Replaces RawValue with exactly length bytes taken from the start of data; source bytes
        /// beyond length are dropped and missing ones stay zero. A null or empty source, a source
        /// over eight bytes, or a length outside 1 to 8 returns false and leaves RawValue
        /// untouched.
        /// </summary>
        private bool SetData(byte[] data, uint length)
        {
            if (data == null || data.Length < 1 || data.Length > 8 || length < 1 || length > 8)
                return false;
            this.RawValue = new byte[length];
            Buffer.BlockCopy(data, 0, this.RawValue, 0, Math.Min(data.Length, (int)length));
            return true;
        }//private bool SetData(byte[] data, uint length)

        //=========================================================================
        //  External
        //=========================================================================
        public bool SetUint(ulong uintVal, uint byteLen)
        {
            // Both SetUint overloads take the value's bytes in machine order. On a little-endian
            // machine SetUint(0x12345678u, 2) stores 78 56, the low two bytes.
            byte[] data = BitConverter.GetBytes(uintVal);
            return this.SetData(data, byteLen);
        }//public bool SetUint(ulong uintVal, uint byteLen)

        public bool SetUint(uint uintVal, uint byteLen)
        {
            byte[] data = BitConverter.GetBytes(uintVal);
            return this.SetData(data, byteLen);
        }//public bool SetUint(uint uintVal, uint byteLen)

        /// <summary>
        /// A byteLen below eight keeps the low bytes, so SetInt(-2L, 1) stores FE, which Int8Value
        /// reads back as -2.
        /// </summary>
        public bool SetInt(long intVal, uint byteLen)
        {
            byte[] data = BitConverter.GetBytes(intVal);
            return this.SetData(data, byteLen);
        }//public bool SetInt(long intVal, uint byteLen)

        /// <summary>
        /// Added bytes are zero here as well: SetInt(-1, 8) stores FF FF FF FF 00 00 00 00, which
        /// Int64Value reads as 4294967295, while SetInt(-1L, 8) stores eight FF bytes.
        /// </summary>
        public bool SetInt(int intVal, uint byteLen)
        {
            byte[] data = BitConverter.GetBytes(intVal);
            return this.SetData(data, byteLen);
        }//public bool SetInt(int intVal, uint byteLen)

    //#########################################################################
    } //public class SyvoLioCoeOdValue
    //#########################################################################
}
