/*
 * Holds an object-dictionary value as raw bytes together with a data type, and exposes typed views
 * of those bytes. The typed getters decode RawValue with BitConverter, which uses the platform's
 * byte order, and return sentinel values when the bytes are missing or have an unsuitable length.
 * The setters and SetUint/SetInt replace RawValue. Value picks the view that matches Type: odd
 * integer widths map to the next larger width (24 to 32 bits, 40–56 to 64 bits), and bit fields
 * map by their width. Multi-byte integer getters first pad or cut RawValue to the target width
 * through GetRaw, sign-extending for signed types.
 */
using System;
using App.Strings;
using DraneZa;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// A named integer constant. ToString shows only the name.
    /// </summary>
    public class SyvoLioOdEnumConstant
    {
        public string Name { get; set; }
        public Int32 Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class SyvoLioOdValue
    {
        public Byte[] RawValue { get; set; }
        public SyvoLioOdDataType Type { get; set; }

        public Boolean BooleanValue
        {
            get
            {
                // Missing or empty bytes read as false. Otherwise only the first byte counts, and
                // any nonzero value is true.
                if (RawValue == null || 0 == RawValue.Length)
                {
                    return false;
                }
                else
                {
                    return RawValue[0] != 0;
                }
            }
            set
            {
                // Reuses an existing one-byte array and replaces an array of any other length with
                // a single byte.
                if (RawValue == null || 1 != RawValue.Length)
                {
                    RawValue = new Byte[1];
                }
                RawValue[0] = value ? (Byte)1 : (Byte)0;
            }
        }

        public String AsciiStringValue
        {
            get
            {
                // A null RawValue reads as an empty string. ASCIIEncoding turns bytes above 0x7F
                // into '?'.
                if (RawValue == null)
                {
                    return "";
                }
                else
                {
                    System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                    return encoding.GetString(RawValue);
                }
            }
            set
            {
                // The branch is taken when the assertion reports a null value, and RawValue is
                // then left unchanged.
                if (DraneZa.Logger.InternalError.Assert(value != null, StringTable.GetString119()))
                {
                    return;
                }
                System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
                RawValue = encoding.GetBytes(value);
            }
        }

        public float Real32Value
        {
            get
            {
                // Requires exactly 4 bytes. Any other length reads as NaN and is not padded.
                if (RawValue == null || RawValue.Length != 4)
                {
                    return float.NaN;
                }
                else
                {
                    return System.BitConverter.ToSingle(RawValue, 0);
                }
            }
            set
            {
                // Always writes 4 bytes in the platform's byte order.
                RawValue = System.BitConverter.GetBytes(value);
            }
        }

        public double Real64Value
        {
            get
            {
                // Requires exactly 8 bytes, otherwise the value reads as NaN.
                if (RawValue == null || RawValue.Length != 8)
                {
                    return double.NaN;
                }
                else
                {
                    return System.BitConverter.ToDouble(RawValue, 0);
                }
            }
            set
            {
                RawValue = System.BitConverter.GetBytes(value);
            }
        }

        public Byte Uint8Value
        {
            get
            {
                if (RawValue == null || RawValue.Length < 1)
                {
                    // Missing data reads as 0xff, the same as a stored 255.
                    return 0xff;
                }
                else
                {
                    return RawValue[0];
                }
            }
            set
            {
                // Replaces RawValue with a single byte whenever it is not exactly one byte long.
                if (RawValue == null || RawValue.Length != 1)
                {
                    RawValue = new Byte[1];
                }
                RawValue[0] = value;
            }
        }

        public UInt16 Uint16Value
        {
            get
            {
                // GetRaw pads or cuts the data to 2 bytes. For example, {0x34} becomes
                // {0x34,0x00}, which reads as 0x0034, and {1,2,3} becomes {1,2}, which reads as
                // 0x0201.
                Byte[] raw = GetRaw(2, false);

                if (raw != null)
                {
                    // assumes little endian
                    return System.BitConverter.ToUInt16(raw, 0);
                }
                else
                {
                    // Sentinel for null or empty data. It cannot be told apart from a stored
                    // 0xffff.
                    return 0xffff;
                }
            }
        }

        public UInt32 Uint32Value
        {
            get
            {
                // Shorter data is zero-padded to 4 bytes, so three bytes of an Unsigned24 value
                // keep their magnitude.
                Byte[] raw = GetRaw(4, false);

                if (raw != null)
                {
                    // assumes little endian
                    return System.BitConverter.ToUInt32(raw, 0);
                }
                else
                {
                    return 0xffffffff;
                }
            }
        }

        public UInt64 Uint64Value
        {
            get
            {
                Byte[] raw = GetRaw(8, false);

                if (raw != null)
                {
                    // assumes little endian
                    return System.BitConverter.ToUInt64(raw, 0);
                }
                else
                {
                    // Sentinel for null or empty data. It equals UInt64.MaxValue.
                    return 0xffffffffffffffff;
                }
            }
        }

        public SByte Int8Value
        {
            get
            {
                if (RawValue == null || RawValue.Length < 1)
                {
                    // Missing data reads as 0x7f, which is 127.
                    return 0x7f;
                }
                else
                {
                    // Reinterprets the byte, so 0xFF reads as -1.
                    return (sbyte)RawValue[0];
                }
            }
            set
            {
                if (RawValue == null || RawValue.Length != 1)
                {
                    RawValue = new Byte[1];
                }
                RawValue[0] = (Byte)value;
            }
        }

        public Int16 Int16Value
        {
            get
            {
                // Sign-extends from the last byte. For example, {0x80} becomes {0x80,0xff}, which
                // reads as -128, while {0x7f} becomes {0x7f,0x00}, which reads as 127.
                Byte[] raw = GetRaw(2, true);

                if (raw != null)
                {
                    // assumes little endian
                    return System.BitConverter.ToInt16(raw, 0);
                }
                else
                {
                    // Sentinel for null or empty data. It matches a stored -1.
                    return -1;
                }
            }
        }

        public Int32 Int32Value
        {
            get
            {
                // A 3-byte Integer24 value is widened here. For example, {0xFF,0xFF,0xFF} becomes
                // {0xFF,0xFF,0xFF,0xFF}, which reads as -1.
                Byte[] raw = GetRaw(4, true);

                if (raw != null)
                {
                    // assumes little endian
                    return System.BitConverter.ToInt32(raw, 0);
                }
                else
                {
                    return -1;
                }
            }
        }

        public Int64 Int64Value
        {
            get
            {
                Byte[] raw = GetRaw(8, true);

                if (raw != null)
                {
                    // assumes little endian
                    return System.BitConverter.ToInt64(raw, 0);
                }
                else
                {
                    return -1;
                }
            }
        }

        public object Value
        {
            get
            {
                // Every branch re-reads RawValue, so the result reflects the bytes at the moment
                // of the call.
                switch (Type)
                {
                    case SyvoLioOdDataType.EInteger8:
                        return Int8Value;
                    case SyvoLioOdDataType.EInteger16:
                        return Int16Value;
                    // 24-bit values are read as 32-bit values through GetRaw, which sign-extends
                    // or zero-pads them.
                    case SyvoLioOdDataType.EInteger24:
                    case SyvoLioOdDataType.EInteger32:
                        return Int32Value;
                    case SyvoLioOdDataType.EInteger40:
                    case SyvoLioOdDataType.EInteger48:
                    case SyvoLioOdDataType.EInteger56:
                    case SyvoLioOdDataType.EInteger64:
                        return Int64Value;
                    case SyvoLioOdDataType.EUnsigned8:
                        return Uint8Value;
                    case SyvoLioOdDataType.EUnsigned16:
                        return Uint16Value;
                    case SyvoLioOdDataType.EUnsigned24:
                    case SyvoLioOdDataType.EUnsigned32:
                        return Uint32Value;
                    case SyvoLioOdDataType.EUnsigned40:
                    case SyvoLioOdDataType.EUnsigned48:
                    case SyvoLioOdDataType.EUnsigned56:
                    // TimeOfDay and TimeDifference are read as plain 64-bit unsigned integers.
                    case SyvoLioOdDataType.ETimeOfDay:
                    case SyvoLioOdDataType.ETimeDifference:
                    case SyvoLioOdDataType.EUnsigned64:
                        return Uint64Value;
                    case SyvoLioOdDataType.EReal32:
                        return Real32Value;
                    case SyvoLioOdDataType.EReal64:
                        return Real64Value;
                    case SyvoLioOdDataType.EVisibleString:
                        return AsciiStringValue;
                    case SyvoLioOdDataType.EBoolean:
                    case SyvoLioOdDataType.EBit:
                        return BooleanValue;
                    case SyvoLioOdDataType.EByte:
                        return Uint8Value;
                    case SyvoLioOdDataType.EWord:
                    // Word and bit fields of 9 to 16 bits are read as 16-bit unsigned values.
                    case SyvoLioOdDataType.EBit9:
                    case SyvoLioOdDataType.EBit10:
                    case SyvoLioOdDataType.EBit11:
                    case SyvoLioOdDataType.EBit12:
                    case SyvoLioOdDataType.EBit13:
                    case SyvoLioOdDataType.EBit14:
                    case SyvoLioOdDataType.EBit15:
                    case SyvoLioOdDataType.EBit16:
                    case SyvoLioOdDataType.EBitArr16:
                        return Uint16Value;
                    case SyvoLioOdDataType.EDword:
                    case SyvoLioOdDataType.EBitArr32:
                        return Uint32Value;
                    // Bit fields of up to 8 bits read only the first byte.
                    case SyvoLioOdDataType.EBit1:
                    case SyvoLioOdDataType.EBit2:
                    case SyvoLioOdDataType.EBit3:
                    case SyvoLioOdDataType.EBit4:
                    case SyvoLioOdDataType.EBit5:
                    case SyvoLioOdDataType.EBit6:
                    case SyvoLioOdDataType.EBit7:
                    case SyvoLioOdDataType.EBit8:
                    case SyvoLioOdDataType.EBitArr8:
                        return Uint8Value;
                    default:
                        // Unlisted types return the raw byte array itself, which may be null.
                        return RawValue;
                }
            }
        }

        public override string ToString()
        {
            // Value is evaluated once for the null test and again for the text. A raw byte array
            // formats as its type name.
            if (Value == null)
            {
                return "";
            }
            return Value.ToString();
        }

        private Byte[] GetRaw(UInt32 byteLen, Boolean keepLittleEndian)
        {
            // Null, empty or over-long requests yield null, which the callers turn into sentinels.
            // The callers in this class pass only 2, 4 or 8.
            if (RawValue == null || RawValue.Length < 1 || byteLen > 8)
            {
                return null;
            }
            Byte[] newRaw = new Byte[byteLen];

            // keep little endian
            if (keepLittleEndian && ((RawValue[RawValue.Length - 1] & 0x80) != 0))
            {
                // set negative bit to keep consistency 
                for (int i = 0; i < byteLen; i++)
                {
                    newRaw[i] = 0xff;
                }
            }
            // copy via byte-order is not supported from Compact Framework, so explicitly copy 
            Buffer.BlockCopy(RawValue, 0, newRaw, 0, Math.Min(RawValue.Length, (int)byteLen));

            return newRaw;
        }

        private bool SetRaw(Byte[] newRaw, uint byteLen)
        {
            // Rejects sources or target lengths outside 1 to 8 bytes and leaves RawValue unchanged
            // when it does.
            if (newRaw == null || newRaw.Length < 1 || newRaw.Length > 8 || byteLen < 1 || byteLen > 8)
            {
                return false;
            }

            // copy via byte-order is not supported from Compact Framework, so explicitly copy 
            RawValue = new Byte[byteLen];
            // Truncates or zero-pads to byteLen. On little-endian platforms, SetUint(0x12345678u,
            // 2) stores {0x78,0x56}, and SetInt(-1, 8) with an Int32 stores {ff,ff,ff,ff,0,0,0,0}
            // with no sign extension.
            Buffer.BlockCopy(newRaw, 0, RawValue, 0, Math.Min(newRaw.Length, (int)byteLen));

            return true;
        }

        /// <summary>
        /// The overloads differ only in the width that BitConverter produces before SetRaw cuts it
        /// to byteLen.
        /// </summary>
        public Boolean SetUint(UInt64 uintVal, UInt32 byteLen)
        {
            return SetRaw(System.BitConverter.GetBytes(uintVal), byteLen);
        }

        public Boolean SetUint(UInt32 uintVal, UInt32 byteLen)
        {
            return SetRaw(System.BitConverter.GetBytes(uintVal), byteLen);
        }

        public Boolean SetInt(Int64 intVal, UInt32 byteLen)
        {
            return SetRaw(System.BitConverter.GetBytes(intVal), byteLen);
        }

        public Boolean SetInt(Int32 intVal, UInt32 byteLen)
        {
            return SetRaw(System.BitConverter.GetBytes(intVal), byteLen);
        }
    }
}
