/*
 * Stores object-dictionary values as raw bytes paired with a data type and exposes typed views of
 * those bytes. The numeric getters read through BitConverter and widen short arrays with
 * getFittingByteArray, which zero-extends for unsigned reads and sign-extends for signed reads.
 * SetUint and SetInt go the other way, cutting or padding a converted number to a chosen byte
 * length. Value picks the getter that matches Type. The enum classes pair constant names with
 * integer values.
 */
using System.Linq;
using System.Text;

namespace SolreDor.Xml.Esi
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;

    using DraneZa;
    using System.Linq.Expressions;
    using SolreDor.Source.Utils;

    #region "EcEsiOdValue"
    /// <summary>
    /// RawValue is the single stored state, and every typed property reads or replaces it. Each
    /// getter returns a fixed value instead of throwing when the bytes are missing or too short.
    /// </summary>
    public class EcEsiOdValue
    {
        public byte[] RawValue { get; set; }

        public EcEsiOdDataType Type { get; set; }



        /// <summary>
        /// Empty or null bytes read as false, and any nonzero first byte reads as true. The setter
        /// reuses the array only when it is exactly one byte long; otherwise it replaces it with a
        /// new one-byte array.
        /// </summary>
        public bool BooleanValue
        {
            get
            {
                if ((RawValue == null) ||
                    (RawValue.Length == 0))
                {
                    return false;
                }

                return (RawValue[0] != 0);
            }
            set
            {
                if ((RawValue == null) || (RawValue.Length != 1))
                {
                    RawValue = new byte[1];
                }

                RawValue[0] = (byte)(value ? 1 : 0);
            }
        }

        /// <summary>
        /// Bytes are decoded with ASCIIEncoding, so any byte above 0x7F becomes '?', and a null
        /// array reads as an empty string.
        /// </summary>
        public string AsciiStringValue
        {
            get
            {
                if (RawValue == null)
                {
                    return string.Empty;
                }

                ASCIIEncoding ae = new ASCIIEncoding();
                return ae.GetString(RawValue);
            }
            set
            {
                // The bytes are replaced only when Assert returns false for the value != null
                // check; otherwise RawValue is left unchanged.
                if (!DraneZa.Logger.InternalError.Assert(value != null, EcTokenStrings.GetCmdInvaStrVal))
                {
                    ASCIIEncoding ae = new ASCIIEncoding();
                    RawValue = ae.GetBytes(value);
                }

            }

        }

        /// <summary>
        /// Only an array of exactly 4 bytes is decoded; any other length returns NaN. The setter
        /// always stores 4 bytes.
        /// </summary>
        public float Real32Value
        {
            get
            {
                if ((RawValue == null) || (RawValue.Length != 4))
                {
                    return (float)Double.NaN;
                }

                return (BitConverter.ToSingle(RawValue, 0));
            }
            set
            {
                RawValue = BitConverter.GetBytes(value);
            }
        }

        public double Real64Value
        {
            get
            {
                if ((RawValue == null) || (RawValue.Length != 8))
                {
                    return Double.NaN;
                }

                return (BitConverter.ToDouble(RawValue, 0));
            }
            set
            {
                RawValue = BitConverter.GetBytes(value);
            }
        }



        /// <summary>
        /// Reads only the first byte, whatever the array's length. An empty or null array returns
        /// 255, the same as a stored 0xFF.
        /// </summary>
        public byte Uint8Value
        {
            get
            {
                if ((RawValue == null) ||
                    (RawValue.Length < 1))
                {
                    return byte.MaxValue;
                }

                return (RawValue[0]);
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

        /// <summary>
        /// The unsigned getters return their type's MaxValue when there are no bytes. Arrays
        /// shorter than the target are zero-extended, so {0x34, 0x12} read as UInt32 gives 0x1234
        /// (4660) on a little-endian host.
        /// </summary>
        public UInt16 Uint16Value
        {
            get
            {
                byte[] tmpArr = getFittingByteArray(2, false);
                if (tmpArr != null)
                {
                    return (BitConverter.ToUInt16(tmpArr, 0));
                }
                return UInt16.MaxValue;
            }
        }

        public UInt32 Uint32Value
        {
            get
            {
                byte[] tmpArr = getFittingByteArray(4, false);
                if (tmpArr != null)
                {
                    return (BitConverter.ToUInt32(tmpArr, 0));
                }
                return UInt32.MaxValue;
            }
        }

        public UInt64 Uint64Value
        {
            get
            {
                byte[] tmpArr = getFittingByteArray(8, false);

                if (tmpArr != null)
                {
                    return (BitConverter.ToUInt64(tmpArr, 0));
                }
                return UInt64.MaxValue;
            }
        }



        /// <summary>
        /// With no bytes this returns 127 (sbyte.MaxValue), not -1 like the wider signed getters.
        /// </summary>
        public sbyte Int8Value
        {
            get
            {
                if ((RawValue == null) ||
                    (RawValue.Length < 1))
                {
                    return sbyte.MaxValue;
                }
                return ((sbyte)RawValue[0]);
            }
            set
            {
                if ((RawValue == null) || (RawValue.Length != 1))
                {
                    RawValue = new byte[1];
                }

                RawValue[0] = (byte)value;
            }
        }

        /// <summary>
        /// The signed getters sign-extend from the top bit of the last stored byte. For example,
        /// {0xFE, 0xFF, 0xFF} read as Int32 gives -2. They return -1 when there are no bytes, which
        /// cannot be told apart from a stored -1.
        /// </summary>
        public Int16 Int16Value
        {
            get
            {
                byte[] tmpArr = getFittingByteArray(2, true);
                if (tmpArr != null)
                {
                    return (BitConverter.ToInt16(tmpArr, 0));
                }

                return -1;
            }
        }

        public Int32 Int32Value
        {
            get
            {
                byte[] tmpArr = getFittingByteArray(4, true);
                if (tmpArr != null)
                {
                    return (BitConverter.ToInt32(tmpArr, 0));
                }

                return -1;
            }
        }

        public Int64 Int64Value
        {
            get
            {
                byte[] tmpArr = getFittingByteArray(8, true);

                if (tmpArr != null)
                {
                    return (BitConverter.ToInt64(tmpArr, 0));
                }

                return -1;
            }
        }



        /// <summary>
        /// Picks the widest getter that can hold the type: 24-bit types read as 32-bit, 40- to
        /// 56-bit types and the time types read as 64-bit, and bit fields read as a byte or UInt16
        /// depending on their width. The result is boxed. Any type not listed returns the RawValue
        /// array itself, which may be null.
        /// </summary>
        public object Value
        {
            get
            {
                switch (Type)
                {
                    case EcEsiOdDataType.EInteger8:
                        return Int8Value;
                    case EcEsiOdDataType.EInteger16:
                        return Int16Value;
                    case EcEsiOdDataType.EInteger24:
                    case EcEsiOdDataType.EInteger32:
                        return Int32Value;
                    case EcEsiOdDataType.EInteger40:
                    case EcEsiOdDataType.EInteger48:
                    case EcEsiOdDataType.EInteger56:
                    case EcEsiOdDataType.EInteger64:
                        return Int64Value;
                    case EcEsiOdDataType.EUnsigned8:
                        return Uint8Value;
                    case EcEsiOdDataType.EUnsigned16:
                        return Uint16Value;
                    case EcEsiOdDataType.EUnsigned24:
                    case EcEsiOdDataType.EUnsigned32:
                        return Uint32Value;
                    case EcEsiOdDataType.EUnsigned40:
                    case EcEsiOdDataType.EUnsigned48:
                    case EcEsiOdDataType.EUnsigned56:
                    case EcEsiOdDataType.ETimeOfDay:
                    case EcEsiOdDataType.ETimeDifference:
                    case EcEsiOdDataType.EUnsigned64:
                        return Uint64Value;
                    case EcEsiOdDataType.EReal32:
                        return Real32Value;
                    case EcEsiOdDataType.EReal64:
                        return Real64Value;
                    case EcEsiOdDataType.EVisibleString:
                        return AsciiStringValue;
                    case EcEsiOdDataType.EBoolean:
                    case EcEsiOdDataType.EBit:
                        return BooleanValue;
                    case EcEsiOdDataType.EByte:
                        return Uint8Value;
                    case EcEsiOdDataType.EWord:
                    case EcEsiOdDataType.EBit9:
                    case EcEsiOdDataType.EBit10:
                    case EcEsiOdDataType.EBit11:
                    case EcEsiOdDataType.EBit12:
                    case EcEsiOdDataType.EBit13:
                    case EcEsiOdDataType.EBit14:
                    case EcEsiOdDataType.EBit15:
                    case EcEsiOdDataType.EBit16:
                    case EcEsiOdDataType.EBitArr16:
                        return Uint16Value;
                    case EcEsiOdDataType.EDword:
                    case EcEsiOdDataType.EBitArr32:
                        return Uint32Value;
                    case EcEsiOdDataType.EBit1:
                    case EcEsiOdDataType.EBit2:
                    case EcEsiOdDataType.EBit3:
                    case EcEsiOdDataType.EBit4:
                    case EcEsiOdDataType.EBit5:
                    case EcEsiOdDataType.EBit6:
                    case EcEsiOdDataType.EBit7:
                    case EcEsiOdDataType.EBit8:
                    case EcEsiOdDataType.EBitArr8:
                        return Uint8Value;
                }
                // fallback
                return RawValue;
            }
        }

        /// <summary>
        /// Returns empty only when the fallback hands back a null RawValue. A non-null fallback
        /// array prints as its type name, not its bytes.
        /// </summary>
        public override string ToString()
        {
            if (Value == null)
            {
                return string.Empty;
            }
            return Value.ToString();
        }
        /// <summary>
        /// Returns a copy that is exactly size bytes long, or null when there are no bytes or size
        /// exceeds 8. Bytes beyond size are dropped, so a 6-byte value read as UInt32 keeps only
        /// its first 4 bytes.
        /// </summary>
        private byte[] getFittingByteArray(uint size, bool signed)
        {
            if ((RawValue == null) ||
                (RawValue.Length < 1) ||
                (size > 8))
            {
                return null;
            }
            byte[] resArr = new byte[size];
            // The last raw byte is treated as the most significant. Pre-filling the result with
            // 0xFF means the positions the copy does not reach carry the sign.
            if (signed && ((RawValue[RawValue.Length - 1] & 0x80) != 0))
            {
                for (long i = 0; i < size; i++)
                {
                    resArr[i] = 0xff;
                }
            }
            Buffer.BlockCopy(RawValue, 0, resArr, 0, Math.Min(RawValue.Length, (int)size));

            return resArr;
        }
        /// <summary>
        /// Rejects sources of 0 or more than 8 bytes and lengths outside 1 to 8, leaving RawValue
        /// unchanged and returning false. Otherwise it keeps the first byteLen bytes, zero-padding
        /// when byteLen is longer than the source.
        /// </summary>
        private bool setRawFittingSize(byte[] rawVal, uint byteLen)
        {
            if ((rawVal == null) ||
                (rawVal.Length < 1) || (rawVal.Length > 8) ||
                (byteLen < 1) || (byteLen > 8))
            {
                return false;
            }

            RawValue = new byte[byteLen];
            Buffer.BlockCopy(rawVal, 0, RawValue, 0, Math.Min(rawVal.Length, (int)byteLen));

            return true;
        }

        /// <summary>
        /// For example, 0x12345678 with byteLen 2 stores {0x78, 0x56} on a little-endian host.
        /// </summary>
        public bool SetUint(UInt64 uintVal, uint byteLen)
        {
            return setRawFittingSize(BitConverter.GetBytes(uintVal), byteLen);
        }

        public bool SetUint(UInt32 uintVal, uint byteLen)
        {
            return setRawFittingSize(BitConverter.GetBytes(uintVal), byteLen);
        }

        /// <summary>
        /// For example, -2 with byteLen 3 stores {0xFE, 0xFF, 0xFF}. Padding beyond the source
        /// width is always zero, so SetInt(-1 as Int32, 8) stores four 0xFF bytes followed by four
        /// zeros, and Int64Value then reads 4294967295.
        /// </summary>
        public bool SetInt(Int64 intVal, uint byteLen)
        {
            return setRawFittingSize(BitConverter.GetBytes(intVal), byteLen);
        }

        public bool SetInt(Int32 intVal, uint byteLen)
        {
            return setRawFittingSize(BitConverter.GetBytes(intVal), byteLen);
        }
    }
    #endregion "EcEsiOdValue"

    #region "EcEsiOdEnumConstant"
    /// <summary>
    /// Its string form is only the name, so lists of constants display as their names.
    /// </summary>
    public class EcEsiOdEnumConstant
    {
        public string Name { get; set; }

        public int Value { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
    #endregion

    #region "EcEsiOdEnumDtor"
    /// <summary>
    /// Constants starts as an empty list, but the public setter can replace it, including with
    /// null.
    /// </summary>
    public class EcEsiOdEnumDtor
    {
        public List<EcEsiOdEnumConstant> Constants { get; set; }

        public EcEsiOdEnumDtor()
        {
            Constants = new List<EcEsiOdEnumConstant>();
        }
    }
    #endregion
}
