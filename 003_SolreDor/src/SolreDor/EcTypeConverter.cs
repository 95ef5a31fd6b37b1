using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.Strings;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Contains static methods which convert some types in others (e.g. SyvoLioOdValue to string)
    /// </summary>
    public class EcTypeConverter
    {
        /// <summary>
        /// Bool constants
        /// </summary>
        public static readonly List<SyvoLioOdEnumConstant> BoolConstants = new List<SyvoLioOdEnumConstant>() {
            new SyvoLioOdEnumConstant() { Name = StringTable.GetString287(), Value = 1 },
            new SyvoLioOdEnumConstant() { Name = StringTable.GetString288(), Value = 0 }
        };

        /// <summary>
        /// Return a clone list of the constants
        /// </summary>
        /// <param name="coeEntry">The coe entry</param>
        public static IEnumerable<SyvoLioOdEnumConstant> ConvertEnumConstants(ISyvoLioOdEntry coeEntry)
        {
            List<SyvoLioOdEnumConstant> constants = null;

            if (coeEntry == null)
            {
                return null;
            }

            if (coeEntry.EnumDescription != null)
            {
                constants = coeEntry.EnumDescription.Constants;
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EBoolean || coeEntry.Value.Type == SyvoLioOdDataType.EBit)
            {
                constants = BoolConstants;
            }

            if (constants != null)
            {
                //Return clone
                return constants.Select(x => new SyvoLioOdEnumConstant() { Name = x.Name, Value = x.Value }).ToList();
            }

            return null;
        } // method

        /// <summary>
        /// Returns a native datatype with the value value of a supplied Master COE Parameter.
        /// The type returned by this function cannot be used for subItem data manipulations that are
        /// done with strings and the type of the OE. Instead ConvertOdEntryToString function should be used.
        /// </summary>
        /// <param name="coeEntry">a Master COE Parameter read from ETC</param>
        /// <returns>value as a native data type like int, byte[], string, etc.</returns>
        public static object ConvertOdEntry(ISyvoLioOdEntry coeEntry)
        {
            if (coeEntry == null)
            {
                return null;
            }
            return ConvertOdEntryValue(coeEntry, coeEntry.Value);
        }

        /// <summary>
        /// Returns a native datatype with the value value of a SyvoLioOdValue object.
        /// Your need this function when you embedded CoE entries for Smart systems, which you
        /// don't want to put into a Master COE ENI element.
        /// The type returned by this function cannot be used for subItem data manipulations that are
        /// done with strings and the type of the OE. Instead ConvertOdEntryToString function should be used.
        /// </summary>
        /// <param name="coeEntry">a COE entry specifying data type and enum constant if applicable</param>
        /// <param name="value">The OD value you want to convert to native data type</param>
        /// <returns>value as a native data type like int, byte[], string, etc.</returns>
        public static object ConvertOdEntryValue(ISyvoLioOdEntry coeEntry, SyvoLioOdValue value)
        {
            if (coeEntry == null || value == null)
            {
                return null;
            }

            if (value.Type == SyvoLioOdDataType.EBoolean || value.Type == SyvoLioOdDataType.EBit)
            {
                if (value.BooleanValue)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else if (coeEntry.EnumDescription != null && coeEntry.EnumDescription.Constants.Count > 0)
            {
                List<SyvoLioOdEnumConstant> constants = coeEntry.EnumDescription.Constants;
                long value2;
                int max = constants.Max(x => x.Value);

                if (max <= byte.MaxValue)
                {
                    value2 = value.Uint8Value;
                }
                else if (max <= UInt16.MaxValue)
                {
                    value2 = value.Uint16Value;
                }
                else
                {
                    value2 = value.Uint32Value;
                }

                int index = 0;
                int c = 0;
                foreach (SyvoLioOdEnumConstant val in constants)
                {
                    if (val.Value == value2)
                    {
                        index = c;
                        break;
                    }
                    c++;
                }

                return index;
            }
            else
            {
                if (value.RawValue == null)
                {
                    // No value possible here
                    if (value.Type >= SyvoLioOdDataType.EBit1 && value.Type <= SyvoLioOdDataType.EReal64)
                    {
                        SyvoLioOdValue odValue = CreateNewCoeOdValue(coeEntry, 0);
                        if (odValue != null)
                        {
                            return odValue.Value;
                        }
                    }
                    else if (value.Type == SyvoLioOdDataType.EVisibleString)
                    {
                        return StringTable.GetString58();
                    }
                }
                else
                {
                    if (value.Type >= SyvoLioOdDataType.EByte && value.Type <= SyvoLioOdDataType.EReal64)
                    {
                        return value.Value;
                    }
                    else if (value.Type == SyvoLioOdDataType.EVisibleString)
                    {
                        return coeEntry.ConvertMasterStringFromBytes(value.RawValue, false);
                    }
                }
            }

            if (value.RawValue == null)
            {
                return StringTable.GetString58();
            }

            return value.RawValue;
        } // method

        private static string NumberToString(object c)
        {
            if (SolreDorDefaults.EnableSmartNumberToStringConversion == true)
            {
                return string.Format(StringTable.GetString813(), c);
            }
            else
            {
                return string.Format(StringTable.GetString38(), c);
            }
        }

        /// <summary>
        /// Converts a Master COE entry to a string
        /// </summary>
        /// <param name="coeEntry">a coe entry</param>
        /// <returns>a converted string</returns>
        public static string ConvertOdEntryToString(ISyvoLioOdEntry coeEntry)
        {
            if (coeEntry == null || coeEntry.Value == null || coeEntry.Value.RawValue == null)
            {
                if (SolreDorDefaults.EnableSmartNumberToStringConversion == false)
                {
                    return StringTable.GetString58();
                }
                else
                {
                    return StringTable.GetString265();
                }
            }

            if (coeEntry.EnumDescription != null)
            {
                // a selection
                int index = (int)ConvertOdEntry(coeEntry);
                if (index >= coeEntry.EnumDescription.Constants.Count)
                {
                    return StringTable.GetString814();
                }
                int value = coeEntry.EnumDescription.Constants[index].Value;
                return value.ToString();
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EInteger8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger16 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger24 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger32 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger40 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger48 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger56 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EInteger64)
            {
                if (coeEntry.Value.Type == SyvoLioOdDataType.EInteger8)
                {
                    return NumberToString(coeEntry.Value.Int8Value);
                }
                else if (coeEntry.Value.Type == SyvoLioOdDataType.EInteger16)
                {
                    return NumberToString(coeEntry.Value.Int16Value);
                }
                else if (coeEntry.Value.Type == SyvoLioOdDataType.EInteger24 ||
                  coeEntry.Value.Type == SyvoLioOdDataType.EInteger32)
                {
                    return NumberToString(coeEntry.Value.Int32Value);
                }
                else if (coeEntry.Value.Type == SyvoLioOdDataType.EInteger40 ||
                  coeEntry.Value.Type == SyvoLioOdDataType.EInteger48 ||
                  coeEntry.Value.Type == SyvoLioOdDataType.EInteger56 ||
                  coeEntry.Value.Type == SyvoLioOdDataType.EInteger64)
                {
                    return NumberToString(coeEntry.Value.Int64Value);
                }
                else
                {
                    return NumberToString(Int64.Parse(coeEntry.Value.ToString()));
                }
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned16 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned24 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned32 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned40 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned48 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned56 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EUnsigned64 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EByte ||
              coeEntry.Value.Type == SyvoLioOdDataType.EWord ||
              coeEntry.Value.Type == SyvoLioOdDataType.EDword ||
              coeEntry.Value.Type == SyvoLioOdDataType.EBitArr8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EBitArr16 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EBitArr32 ||
              coeEntry.Value.Type == SyvoLioOdDataType.ETimeOfDay ||
              coeEntry.Value.Type == SyvoLioOdDataType.ETimeDifference)
            {
                return NumberToString(UInt64.Parse(coeEntry.Value.ToString()));
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EReal32 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EReal64)
            {
                if (SolreDorDefaults.EnableSmartNumberToStringConversion == true)
                {
                    if (coeEntry.Value.Type == SyvoLioOdDataType.EReal32 && Single.IsNaN(coeEntry.Value.Real32Value))
                    {
                        return StringTable.GetString815();
                    }
                    else if (coeEntry.Value.Type == SyvoLioOdDataType.EReal64 && double.IsNaN(coeEntry.Value.Real64Value))
                    {
                        return StringTable.GetString815();
                    }
                }
                return coeEntry.Value.ToString();
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EVisibleString)
            {
                return coeEntry.ConvertMasterStringFromBytes(coeEntry.Value.RawValue, false);
            }
            else if (coeEntry.Value.Type >= SyvoLioOdDataType.EBit1 && coeEntry.Value.Type <= SyvoLioOdDataType.EBit8)
            {
                return NumberToString(coeEntry.Value.Uint8Value);
            }
            else if (coeEntry.Value.Type >= SyvoLioOdDataType.EBit9 && coeEntry.Value.Type <= SyvoLioOdDataType.EBit16)
            {
                return NumberToString(coeEntry.Value.Uint16Value);
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger16 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger32 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned32)
            {
                byte[] bytes = coeEntry.Value.RawValue;
                string value = StringTable.GetString58();
                foreach (byte b in bytes)
                {
                    value += b.ToString(StringTable.Text599());
                    value += StringTable.GetString59();
                }
                return value.Trim();
            }
            else
            {
                return coeEntry.Value.ToString();
            }
        } // method

        private static string EnumValueToString(int c, IEnumerable<SyvoLioOdEnumConstant> d)
        {
            foreach (SyvoLioOdEnumConstant val in d)
            {
                if (val.Value == c)
                {
                    return val.Name;
                }
            }
            return c.ToString();
        }

        /// <summary>
        /// Converts a Master COE parameter to a string.
        /// This method additionally try to convert a value into an enum constant value.
        /// </summary>
        /// <param name="coeEntry">a Master COE parameter</param>
        /// <param name="odValue">a OD value</param>
        public static string ConvertOdEntryToStringForInitCmds(ISyvoLioOdEntry coeEntry, SyvoLioOdValue odValue)
        {
            if (InternalError.Assert(odValue != null, StringTable.GetString816()))
            {
                // error
                return null;
            }

            if (coeEntry == null)
            {
                return null;
            }

            if (coeEntry.Value.Type == SyvoLioOdDataType.EBoolean || coeEntry.Value.Type == SyvoLioOdDataType.EBit)
            {
                return EnumValueToString(odValue.BooleanValue ? 1 : 0, BoolConstants);
            }
            else if (coeEntry.EnumDescription != null && coeEntry.EnumDescription.Constants.Count > 0)
            {
                List<SyvoLioOdEnumConstant> constants = coeEntry.EnumDescription.Constants;
                long value;
                int max = constants.Max(x => x.Value);

                if (max <= byte.MaxValue)
                {
                    value = odValue.Uint8Value;
                }
                else if (max <= UInt16.MaxValue)
                {
                    value = odValue.Uint16Value;
                }
                else
                {
                    value = odValue.Uint32Value;
                }
                return EnumValueToString((int)value, constants);
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger16 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger8 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger32 ||
              coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned32)
            {
                return ConvertByteArrayToString(odValue.RawValue);
            }
            else if (coeEntry.Value.Type == SyvoLioOdDataType.EVisibleString)
            {
                if (odValue.AsciiStringValue == null)
                {
                    return StringTable.GetString58();
                }
                return odValue.AsciiStringValue.Replace(StringTable.GetString817(), string.Empty);
            }
            else
            {
                return odValue.ToString();
            }
        } // method

        /// <summary>
        /// Converts a Master COE entry data type to a string.
        /// </summary>
        public static string ConvertOdEntryToType(ISyvoLioOdEntry coeEntry)
        {
            if (coeEntry == null)
            {
                return StringTable.GetString58();
            }
            if (coeEntry.EnumDescription != null)
            {
                return StringTable.GetString818();
            }
            
            if (coeEntry.Value != null)
            {
                if ((coeEntry.Value.Type == SyvoLioOdDataType.EVisibleString) ||
                    (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned8) ||
                    (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger8))
                {
                    return SyvoLioOdDataTypeConverter.ConvertDataType(coeEntry.Value.Type, (int)coeEntry.BitSize / 8);
                }
                else if ((coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned16) ||
                         (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger16))
                {
                    return SyvoLioOdDataTypeConverter.ConvertDataType(coeEntry.Value.Type, (int)coeEntry.BitSize / 8 / 2);
                }
                else if ((coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger32) ||
                         (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned32))
                {
                    return SyvoLioOdDataTypeConverter.ConvertDataType(coeEntry.Value.Type, (int)coeEntry.BitSize / 8 / 4);
                }
            }

            if (coeEntry.Value == null)
            {
                return StringTable.GetString58();
            }
            else
            {
                return SyvoLioOdDataTypeConverter.ConvertDataType(coeEntry.Value.Type, 0);
            }
        } // method

        /// <summary>
        /// Creates a new CoE OD value object from a data type and a value object.
        /// Its not a real conversion. Its more a sort of 'check for validity + Trim'.
        /// </summary>
        /// <param name="coeEntry">data type information</param>
        /// <param name="newValue">the original value (which could have any type)</param>
        /// <returns>converted value</returns>
        private static SyvoLioOdValue CreateNewsCoeOdValueDataType(ISyvoLioOdEntry coeEntry, object newValue)
        {
            SyvoLioOdValue value = new SyvoLioOdValue { Type = coeEntry.Value.Type };

            bool success = false;
            if ((value.Type >= SyvoLioOdDataType.EByte) && (value.Type <= SyvoLioOdDataType.EDword))
            {
                if (value.Type == SyvoLioOdDataType.EByte)
                {
                    success = value.SetUint(Convert.ToByte(newValue), 1);
                }
                if (value.Type == SyvoLioOdDataType.EWord)
                {
                    success = value.SetUint(Convert.ToUInt16(newValue), 2);
                }
                if (value.Type == SyvoLioOdDataType.EDword)
                {
                    success = value.SetUint(Convert.ToUInt32(newValue), 4);
                }
            }
            if ((value.Type >= SyvoLioOdDataType.EUnsigned8) && (value.Type <= SyvoLioOdDataType.ETimeDifference))
            {
                if (value.Type == SyvoLioOdDataType.EUnsigned8)
                {
                    success = value.SetUint(Convert.ToByte(newValue), 1);
                }
                if (value.Type == SyvoLioOdDataType.EUnsigned16)
                {
                    success = value.SetUint(Convert.ToUInt16(newValue), 2);
                }
                if (value.Type == SyvoLioOdDataType.EUnsigned24 ||
                    value.Type == SyvoLioOdDataType.EUnsigned32)
                {
                    success = value.SetUint(Convert.ToUInt32(newValue), 4);
                }
                if (value.Type == SyvoLioOdDataType.EUnsigned40 ||
                    value.Type == SyvoLioOdDataType.EUnsigned48 ||
                    value.Type == SyvoLioOdDataType.EUnsigned56 ||
                    value.Type == SyvoLioOdDataType.EUnsigned64 ||
                    value.Type == SyvoLioOdDataType.ETimeOfDay ||
                    value.Type == SyvoLioOdDataType.ETimeDifference
                  )
                {
                    success = value.SetUint(Convert.ToUInt64(newValue), 8);
                }
            }
            if ((value.Type >= SyvoLioOdDataType.EBitArr8) && (value.Type <= SyvoLioOdDataType.EBitArr32))
            {
                if (value.Type == SyvoLioOdDataType.EBitArr8)
                {
                    success = value.SetUint(Convert.ToByte(newValue), 1);
                }
                if (value.Type == SyvoLioOdDataType.EBitArr16)
                {
                    success = value.SetUint(Convert.ToUInt16(newValue), 2);
                }
                if (value.Type == SyvoLioOdDataType.EBitArr32)
                {
                    success = value.SetUint(Convert.ToUInt32(newValue), 4);
                }
            }
            if ((value.Type >= SyvoLioOdDataType.EInteger8) && (value.Type <= SyvoLioOdDataType.EInteger64))
            {
                if (value.Type == SyvoLioOdDataType.EInteger8)
                {
                    success = value.SetInt(Convert.ToSByte(newValue), 1);
                }
                if (value.Type == SyvoLioOdDataType.EInteger16)
                {
                    success = value.SetInt(Convert.ToInt16(newValue), 2);
                }
                if (value.Type == SyvoLioOdDataType.EInteger24 ||
                    value.Type == SyvoLioOdDataType.EInteger32)
                {
                    success = value.SetInt(Convert.ToInt32(newValue), 4);
                }
                if (value.Type == SyvoLioOdDataType.EInteger40 ||
                    value.Type == SyvoLioOdDataType.EInteger48 ||
                    value.Type == SyvoLioOdDataType.EInteger56 ||
                    value.Type == SyvoLioOdDataType.EInteger64
                  )
                {
                    success = value.SetInt(Convert.ToInt64(newValue), 8);
                }
            }
            if ((value.Type >= SyvoLioOdDataType.EReal32) && (value.Type <= SyvoLioOdDataType.EReal64))
            {
                if (value.Type == SyvoLioOdDataType.EReal32)
                {
                    float test;
                    if (newValue is float)
                    {
                        value.Real32Value = (float)newValue;
                        success = true;
                    }
                    else if (Single.TryParse(newValue.ToString(), out test))
                    {
                        value.Real32Value = test;
                        success = true;
                    }
                }
                if (value.Type == SyvoLioOdDataType.EReal64)
                {
                    double test;
                    if (newValue is double)
                    {
                        value.Real64Value = (double)newValue;
                        success = true;
                    }
                    else if (Double.TryParse(newValue.ToString(), out test))
                    {
                        value.Real64Value = test;
                        success = true;
                    }
                }
            }
            if ((value.Type >= SyvoLioOdDataType.EBit1) && (value.Type <= SyvoLioOdDataType.EBit8))
            {
                byte test = Convert.ToByte(newValue);
                bool ok = false;
                if ((value.Type == SyvoLioOdDataType.EBit1) && (test <= Math.Pow(2, 1) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit2) && (test <= Math.Pow(2, 2) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit3) && (test <= Math.Pow(2, 3) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit4) && (test <= Math.Pow(2, 4) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit5) && (test <= Math.Pow(2, 5) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit6) && (test <= Math.Pow(2, 6) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit7) && (test <= Math.Pow(2, 7) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit8) && (test <= Math.Pow(2, 8) - 1))
                {
                    ok = true;
                }
                if (ok == true)
                {
                    success = value.SetUint(test, 1);
                }
            }
            if ((value.Type >= SyvoLioOdDataType.EBit9) && (value.Type <= SyvoLioOdDataType.EBit16))
            {
                ushort test = Convert.ToUInt16(newValue);
                bool ok = false;
                if ((value.Type == SyvoLioOdDataType.EBit9) && (test <= Math.Pow(2, 9) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit10) && (test <= Math.Pow(2, 10) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit11) && (test <= Math.Pow(2, 11) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit12) && (test <= Math.Pow(2, 12) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit13) && (test <= Math.Pow(2, 13) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit14) && (test <= Math.Pow(2, 14) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit15) && (test <= Math.Pow(2, 15) - 1))
                {
                    ok = true;
                }
                else if ((value.Type == SyvoLioOdDataType.EBit16) && (test <= Math.Pow(2, 16) - 1))
                {
                    ok = true;
                }
                if (ok == true)
                {
                    success = value.SetUint(test, 2);
                }
            }
            if (success == false)
            {
                return null;
            }
            return value;
        } // method

        /// <summary>
        /// Creates a new COE OD value object from a data type and a value object.
        /// Its not a real conversion. Its more a sort of 'check for validity + Trim'.
        /// </summary>
        /// <param name="coeEntry">data type information</param>
        /// <param name="newValue">the original value (which could have any type)</param>
        /// <returns>converted value</returns>
        private static SyvoLioOdValue CreateNewsCoeOdValueStringOrByteArray(ISyvoLioOdEntry coeEntry, object newValue)
        {
            SyvoLioOdValue value = new SyvoLioOdValue { Type = coeEntry.Value.Type };

            bool success = false;
            if (coeEntry.Value.Type == SyvoLioOdDataType.EVisibleString)
            {
                value.AsciiStringValue = (string)newValue;
                if (value.AsciiStringValue.Length == 0)
                {
                    // clearing the parameter
                    value.AsciiStringValue = StringTable.GetString817();
                }

                // make bytes to be used in the UI
                if (value.AsciiStringValue.Length < coeEntry.BitSize / 8)
                {
                    byte[] b = value.RawValue;
                    Array.Resize(ref b, (int)coeEntry.BitSize / 8);
                    value.RawValue = b;
                }
                success = true;
            }
            if (coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned8 ||
                coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger16 ||
                coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger8 ||
                coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned16 ||
                coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger32 ||
                coeEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned32
              )
            {
                List<byte> byteArray = new List<byte>();
                bool convertingFailed = false;
                string valueAsString = StringTable.GetString58();

                // check which datatype we have
                byte[] dataBytes = newValue as byte[];
                if (dataBytes != null)
                {
                    valueAsString = ConvertByteArrayToString(dataBytes);
                }
                
                string dataString = newValue as string;
                if (dataString != null)
                {
                    valueAsString = dataString;
                }
                // now split the byte array
                string[] bytesInHex = valueAsString.Trim().Split(' ');
                foreach (string hex in bytesInHex)
                {
                    if (hex.Length > 0)
                    {
                        int test;
                        try
                        {
                            test = Convert.ToInt32(hex, 16);
                        }
                        catch
                        {
                            convertingFailed = true;
                            break;
                        }
                        if (test < 0 || test > 255)
                        {
                            convertingFailed = true;
                            break;
                        }
                        byteArray.Add(byte.Parse(test.ToString()));
                    }
                }
                if (convertingFailed == false)
                {
                    value.RawValue = byteArray.ToArray();

                    // Now normalize value length of byte array
                    if (value.RawValue.Length < coeEntry.BitSize / 8)
                    {
                        byte[] b = value.RawValue;
                        Array.Resize(ref b, (int)coeEntry.BitSize / 8);
                        value.RawValue = b;
                    }
                    success = true;
                }
            }
            if (success == false)
            {
                return null;
            }
            return value;
        } // method

        /// <summary>
        /// Creates a new COE OD value object from a data type and a value object.
        /// Its not a real conversion. Its more a sort of 'check for validity + Trim'.
        /// </summary>
        /// <param name="coeEntry">data type information</param>
        /// <param name="enumConstants">The enum constants.</param>
        /// <param name="newValue">the original value (which could have any type)</param>
        /// <returns>converted value</returns>
        private static SyvoLioOdValue CreateNewsCoeOdValueBoolBitOrEnumType(ISyvoLioOdEntry coeEntry, List<SyvoLioOdEnumConstant> enumConstants, object newValue)
        {
            if (InternalError.Assert(newValue is Int32, StringTable.GetString819()))
            {
                return null;
            }
            SyvoLioOdValue value = new SyvoLioOdValue { Type = coeEntry.Value.Type };

            bool success = false;
            if (coeEntry.Value.Type == SyvoLioOdDataType.EBoolean || coeEntry.Value.Type == SyvoLioOdDataType.EBit)
            {
                value.BooleanValue = (Convert.ToInt32(newValue) == 0);
                success = true;
            }
            else
            {
                // Check if newValue fits within the possible values of the enum.
                int cValue = Convert.ToInt32(newValue);
                if (cValue < 0 || cValue >= enumConstants.Count)
                {
                    // Return failure flag.
                    return null;
                }
                // Find the right value that corresponds to the index number given in newValue
                int realEnumValue = enumConstants[cValue].Value;

                bool enumCase = true;
                if (coeEntry.Value.RawValue != null &&
                    coeEntry.Value.RawValue.Length > 0)
                {
                    if (coeEntry.Value.RawValue.Length <= 1)
                    {
                        success = value.SetUint(Convert.ToByte(realEnumValue), 1);
                        enumCase = false;
                    }
                    else if (coeEntry.Value.RawValue.Length <= 2)
                    {
                        success = value.SetUint(Convert.ToUInt16(realEnumValue), 2);
                        enumCase = false;
                    }
                    else if (coeEntry.Value.RawValue.Length <= 4)
                    {
                        success = value.SetUint(Convert.ToUInt32(realEnumValue), 4);
                        enumCase = false;
                    }
                }
                
                if (enumCase == true)
                {
                    if (coeEntry.BitSize > 0)
                    {
                        enumCase = false;
                        if (coeEntry.BitSize <= 8)
                        {
                            success = value.SetUint(Convert.ToByte(realEnumValue), 1);
                        }
                        else if (coeEntry.BitSize <= 16)
                        {
                            success = value.SetUint(Convert.ToUInt16(realEnumValue), 2);
                        }
                        else
                        {
                            success = value.SetUint(Convert.ToUInt32(realEnumValue), 4);
                        }
                    }
                }

                if (enumCase == true)
                {
                    //guess correct length to be taken from given enum constant values!
                    if (enumConstants.Max(x => x.Value) <= UInt16.MaxValue)
                    {
                        success = value.SetUint(Convert.ToUInt16(realEnumValue), 2);
                    }
                    else
                    {
                        success = value.SetUint(Convert.ToUInt32(realEnumValue), 4);
                    }
                }
            }
            if (success == false)
            {
                return null;
            }
            return value;
        } // method

        /// <summary>
        /// Creates a new CoE OD value object from a data type and a value object.
        /// Its not a real conversion. Its more a sort of 'check for validity + Trim'.
        /// </summary>
        /// <param name="coeOdEntry">The CoE entry.</param>
        /// <param name="valueToWrite">A new value for this CoE entry.</param>
        /// <returns>new instance of OD value object</returns>
        public static SyvoLioOdValue CreateNewCoeOdValue(ISyvoLioOdEntry coeOdEntry, object valueToWrite)
        {
            if (InternalError.Assert(coeOdEntry != null, StringTable.GetString820()))
            {
                return null;
            }
            if (InternalError.Assert(valueToWrite != null, StringTable.GetString821()))
            {
                return null;
            }

            SyvoLioOdValue value;

            List<SyvoLioOdEnumConstant> constants = null;
            if (coeOdEntry.EnumDescription != null)
            {
                constants = coeOdEntry.EnumDescription.Constants;
            }

            if (coeOdEntry.Value.Type >= SyvoLioOdDataType.EByte &&
                coeOdEntry.Value.Type <= SyvoLioOdDataType.EReal64)
            {
                try
                {
                    value = CreateNewsCoeOdValueDataType(coeOdEntry, valueToWrite);
                }
                catch (FormatException)
                {
                    value = null;
                }
                catch (OverflowException)
                {
                    value = null;
                }
            }
            else if (coeOdEntry.Value.Type == SyvoLioOdDataType.EVisibleString ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned16 ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned8 ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger16 ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger8 ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EArrayOfInteger32 ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EArrayOfUnsigned32)
            {
                return CreateNewsCoeOdValueStringOrByteArray(coeOdEntry, valueToWrite);
            }
            else if (coeOdEntry.Value.Type == SyvoLioOdDataType.EBoolean ||
              coeOdEntry.Value.Type == SyvoLioOdDataType.EBit ||
              coeOdEntry.EnumDescription != null)
            {
                return CreateNewsCoeOdValueBoolBitOrEnumType(coeOdEntry, constants, valueToWrite);
            }
            else
            {
                return null;
            }

            return value;
        } // method

        /// <summary>
        /// Converts a byte array into a string
        /// </summary>
        /// <param name="data">a byte array</param>
        /// <returns>the converted string</returns>
        public static string ConvertByteArrayToString(byte[] data)
        {
            if (data != null)
            {
                return BitConverter.ToString(data).Replace(StringTable.GetString265(), StringTable.GetString59());
            }
            else
            {
                return StringTable.GetString58();
            }
        } // method

        /// <summary>
        /// Converts a string into a byte array.
        /// The string must not contain blanks.
        /// E.g. 00070006 is a valid string.
        /// </summary>
        /// <param name="data">a string containing a byte array</param>
        /// <returns>byte array</returns>
        public static byte[] ConvertStringToByteArrayNoBlanks(string data)
        {
            if (InternalError.AssertArgument(data != null, StringTable.GetString822()))
            {
                return null;
            }
            try
            {
                string data2 = StringTable.GetString58();
                for (int i = 0; i < data.Length; i += 2)
                {
                    data2 += data.Substring(i, 2);
                    data2 += StringTable.GetString59();
                }
                return ConvertStringToByteArray(data2);
            }
            catch (Exception)
            {
                return null;
            }
        } // method

        /// <summary>
        /// Converts a string into a byte array.
        /// The string needs to contain blanks between the bytes.
        /// E.g. 00 07 00 06 is a valid string.
        /// </summary>
        /// <param name="data">a string containing a byte array</param>
        /// <returns>byte array</returns>
        public static byte[] ConvertStringToByteArray(string data)
        {
            byte[] result;

            if (string.IsNullOrEmpty(data) == true)
            {
                return null;
            }

            string[] bytesInHex = data.Trim().Split(' ');
            if (bytesInHex.Length != 0)
            {
                result = new byte[bytesInHex.Length];
                for (int i = 0; i < bytesInHex.Length; i++)
                {
                    int test;
                    try
                    {
                        test = Convert.ToInt32(bytesInHex[i], 16);
                    }
                    catch (Exception)
                    {
                        // ignore
                        return null;
                    }
                    if (test < 0 || test > 255)
                    {
                        return null;
                    }
                    result[i] = byte.Parse(test.ToString());
                }
            }
            else
            {
                return null;
            }

            return result;
        } // method

        /// <summary>
        /// Converts data into a byte array as a string.
        /// </summary>
        /// <param name="data">a string or byte array to be converted</param>
        /// <returns>a converted string</returns>
        public static string ConvertToByteArrayAsString(object data)
        {
            try
            {
                string valtemp = data as string;
                if (valtemp == null)
                {
                    return StringTable.GetString58();
                }
                else if (valtemp.Length > 0)
                {
                    byte[] value = (valtemp.Length >= 4 && valtemp.IndexOf(' ') == -1) ? ConvertStringToByteArrayNoBlanks(valtemp) : ConvertStringToByteArray(valtemp);
                    if (value != null)
                    {
                        return ConvertByteArrayToString(value);
                    }
                }
            }
            catch (Exception)
            {
            }
            return StringTable.GetString58();
        } // method

        /// <summary>
        /// Converts any parameter value into a byte array as a string.
        /// </summary>
        /// <param name="coeOdObject">a Master COE parameter</param>
        /// <param name="newValue">a value to be converted</param>
        /// <returns>converted string or null</returns>
        public static string ConvertOdEntryValueToByteArrayString(ISyvoLioOdEntry coeOdObject, object newValue)
        {
            if (InternalError.Assert(coeOdObject != null, StringTable.GetString823()))
            {
                return null;
            }
            if (InternalError.Assert(newValue != null, StringTable.GetString824()))
            {
                return null;
            }
            SyvoLioOdValue tempNewValue = CreateNewCoeOdValue(coeOdObject, newValue);
            if (tempNewValue == null)
            {
                if (newValue is string)
                {
                    return ConvertToByteArrayAsString(newValue);
                }
                else if (newValue is byte[])
                {
                    return ConvertByteArrayToString((byte[])newValue);
                }
                else
                {
                    return null;
                }
            }
            return ConvertByteArrayToString(tempNewValue.RawValue);
        } // method

        /// <summary>
        /// Converts a byte array sting based into Master COE value.
        /// The string needs to contain blanks between the bytes.
        /// E.g. 00 07 00 06 is a valid string.
        /// </summary>
        /// <param name="coeOdObject">A Master COE parameter</param>
        /// <param name="newValue">a string containing a byte array</param>
        /// <returns>converted object</returns>
        public static object ConvertOdEntryByteArrayStringToValue(ISyvoLioOdEntry coeOdObject, string newValue)
        {
            if (InternalError.Assert(coeOdObject != null, StringTable.GetString825()))
            {
                return false;
            }
            if (InternalError.Assert(newValue != null, StringTable.GetString826()))
            {
                return false;
            }
            byte[] savedValueRef = coeOdObject.Value.RawValue;
            coeOdObject.Value.RawValue = ConvertStringToByteArray(newValue);
            object convNewValue = ConvertOdEntry(coeOdObject);
            coeOdObject.Value.RawValue = savedValueRef;
            return convNewValue;
        } // method

        /// <summary>
        /// Converts any parameter value into a formated string.
        /// </summary>
        /// <param name="coeOdObject">a Master COE parameter</param>
        /// <param name="newValue">a value to be converted</param>
        /// <returns>converted string or empty string</returns>
        public static string ConvertOdEntryValueToString(ISyvoLioOdEntry coeOdObject, object newValue)
        {
            if (InternalError.Assert(coeOdObject != null, StringTable.GetString827()))
            {
                return null;
            }
            if (InternalError.Assert(newValue != null, StringTable.GetString828()))
            {
                return null;
            }
            SyvoLioOdValue tempNewValue = CreateNewCoeOdValue(coeOdObject, newValue);
            if (tempNewValue == null)
            {
                return StringTable.GetString58();
            }

            return ConvertOdEntryToStringForInitCmds(coeOdObject, tempNewValue);
        } // method

        /// <summary>
        /// Converts a formated string value into a native data type.
        /// </summary>
        /// <param name="coeOdObject">a CoE parameter</param>
        /// <param name="valueAsString">the value to be converted</param>
        /// <returns>native data type value or null</returns>
        public static object ConvertOdEntryValueFromString(ISyvoLioOdEntry coeOdObject, string valueAsString)
        {
            if (InternalError.Assert(coeOdObject != null, StringTable.GetString829()))
            {
                return null;
            }
            if (InternalError.Assert(valueAsString != null, StringTable.GetString830()))
            {
                return null;
            }
            object newValue = valueAsString;
            if (coeOdObject.Value.Type == SyvoLioOdDataType.EBoolean || coeOdObject.Value.Type == SyvoLioOdDataType.EBit)
            {
                List<string> constants = new List<string>() { StringTable.GetString287(), StringTable.GetString288() };
                for (int i = 0; i < constants.Count; i++)
                {

                    if (constants[i].Equals(valueAsString) == true)
                    {
                        return i;
                    }
                }
                // return the first one!
                return 0;
            }
            else if (coeOdObject.EnumDescription != null && coeOdObject.EnumDescription.Constants.Count > 0)
            {
                foreach (SyvoLioOdEnumConstant val in coeOdObject.EnumDescription.Constants)
                {
                    if (val.Name.Equals(valueAsString) == true)
                    {
                        return coeOdObject.EnumDescription.Constants.IndexOf(val);
                    }
                }
                // return the first one!
                return 0;
            }
            else
            {
                SyvoLioOdValue tempNewValue = CreateNewCoeOdValue(coeOdObject, newValue);
                if (tempNewValue == null)
                {
                    return null;
                }
                return tempNewValue.Value;
            }
        } // method

        /// <summary>
        /// Converts any parameter value into a formated string.
        /// </summary>
        /// <param name="coeOdObject">a Master COE parameter</param>
        /// <param name="newValue">a value to be converted</param>
        /// <returns>converted string or empty string</returns>
        public static string ConvertOdEntryValueToFormattedString(ISyvoLioOdEntry coeOdObject, object newValue)
        {
            if (InternalError.Assert(coeOdObject != null, StringTable.GetString831()))
            {
                return null;
            }
            if (InternalError.Assert(newValue != null, StringTable.GetString832()))
            {
                return null;
            }
            SyvoLioOdValue tempNewValue = CreateNewCoeOdValue(coeOdObject, newValue);
            if (tempNewValue == null)
            {
                if (newValue is string)
                {
                    return (string)newValue;
                }
                else if (newValue is byte[])
                {
                    return ConvertByteArrayToString((byte[])newValue);
                }
                else
                {
                    return null;
                }
            }
            byte[] savedValueRef = coeOdObject.Value.RawValue;
            coeOdObject.Value.RawValue = tempNewValue.RawValue;
            string convNewValue = ConvertOdEntryToString(coeOdObject);
            coeOdObject.Value.RawValue = savedValueRef;
            return convNewValue;
        } // method

        /// <summary>
        /// Convert a number as string to ulong. The number could have been written:
        ///  - in decimal notation
        ///  - in hex notation with the key word 0x in frontside (e.g. 0x2)
        /// </summary>
        /// <param name="num">the number as string</param>
        /// <param name="signed">mark the output as signed if yes</param>
        /// <returns>the converted number as ulong</returns>
        public static ulong ConvertNum(string num, bool signed = false)
        {
            if (num == null)
            {
                return 0;
            }
            if (num.StartsWith(StringTable.GetString781())) // we have a number in hex
            {
                ulong test;
                if (UInt64.TryParse(num.Replace(StringTable.GetString781(), StringTable.GetString58()), NumberStyles.AllowHexSpecifier, null, out test))
                {
                    return test;
                }
            }
            else // we have a number in decimal
            {
                if (signed == true)
                {
                    long test;
                    if (Int64.TryParse(num, out test))
                    {
                        return (ulong)test;
                    }
                    else
                    {
                        return 0;
                    }
                }
                ulong test2;
                if (UInt64.TryParse(num, out test2))
                {
                    return test2;
                }
            }

            return 0;
        } // method

        /// <summary>
        /// Gets the value of the bit # bitNumber in the supplied Byte.
        /// </summary>
        /// <param name="b">The Byte value.</param>
        /// <param name="bitNumber">The bit # (starting with bit0 for the rightmost bit).</param>
        /// <returns>true if this bit is 1, otherwise false</returns>
        public static bool GetBit(byte b, int bitNumber)
        {
            return (b & (1 << bitNumber)) != 0;
        } // method

        /// <summary>
        /// Sets a supplied bit in a supplied Byte value.
        /// </summary>
        /// <param name="target">The Byte value.</param>
        /// <param name="bitNumber">The bit # (starting with bit0 for the rightmost bit).</param>
        /// <param name="value">The value to set to the bit (true = 1, false = 0)</param>
        public static void SetBits(ref byte target, int bitNumber, bool value)
        {
            if (value)
            {
                target = (byte)(target | (byte)(1 << bitNumber));
            }
            else
            {
                target = (byte)(target & (byte)(~(1 << bitNumber)));
            }
        } // method

        /// <summary>
        /// Generates the by bit length.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="bitLength">Length of the bit.</param>
        /// <param name="sign">if set to <c>true</c> [sign].</param>
        /// <returns>a converted number to string based on the given data type</returns>
        private static string GenerateByBitLength(object value, uint bitLength, bool sign)
        {
            try
            {
                if (value is bool)
                {
                    value = ((bool)value == true ? (byte)1 : (byte)0);
                }

                if (sign == true)
                {
                    // we have to deal with a positive number now
                    if (bitLength <= 8)
                    {
                        return string.Format(StringTable.GetString833(), value);
                    }
                    else if (value is byte)
                    {
                        return string.Format(StringTable.GetString833(), value);
                    }
                    else if (value is UInt16)
                    {
                        return string.Format(StringTable.Text600(), value);
                    }
                    else if (value is UInt32)
                    {
                        return string.Format(StringTable.GetString834(), value);
                    }
                    else if (value is UInt64)
                    {
                        return string.Format(StringTable.GetString834(), value);
                    }
                    else if (value is SByte)
                    {
                        return string.Format(StringTable.GetString833(), value);
                    }
                    else if (value is Int16)
                    {
                        return string.Format(StringTable.Text600(), value);
                    }
                    else if (value is Int32)
                    {
                        return string.Format(StringTable.GetString834(), value);
                    }
                    else
                    {
                        return string.Format(StringTable.GetString834(), value);
                    }
                }
                else
                {
                    return value.ToString();
                }
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException(string.Format(StringTable.GetString835(), value), ex);
                return StringTable.GetString265();
            }
        } // method

        /// <summary>
        /// Converts a numeric value into a string.
        /// </summary>
        /// <param name="value">numeric value</param>
        /// <param name="bitLength">bit length of the numeric value</param>
        /// <returns>converted value as string</returns>
        public static string ConvertNumericValueToString(object value, uint bitLength)
        {
            if (InternalError.Assert(value != null, StringTable.GetString836()))
            {
                return null;
            }

            if (value is byte[])
            {
                // we should be save here but in case there are some signed values processed ...
                return StringTable.GetString265();
            }

            // we have to perform a smart conversion
            // convert unsigned without sign and signed version with
            string unsigned = GenerateByBitLength(value, bitLength, false);
            string signed = GenerateByBitLength(value, bitLength, true);
            return string.Format(StringTable.GetString837(), unsigned, signed);
        } // method

        /// <summary>
        /// Generates the type of the by length.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="forceBit">if set to <c>true</c> [force bit].</param>
        /// <returns>the data type</returns>
        public static string GenerateTypeByLength(uint length, bool forceBit = false)
        {
            if (InternalError.Assert(length != 0, StringTable.GetString838()))
            {
                return StringTable.GetString839();
            }
            else if (length % 8 == 0 && forceBit == false)
            {
                if (length == 8)
                {
                    return StringTable.GetString152();
                }
                else if (length == 16)
                {
                    return StringTable.GetString153();
                }
                else if (length == 24)
                {
                    return StringTable.GetString154();
                }
                else if (length == 32)
                {
                    return StringTable.GetString155();
                }
                else if (length == 40)
                {
                    return StringTable.GetString156();
                }
                else if (length == 48)
                {
                    return StringTable.GetString157();
                }
                else if (length == 56)
                {
                    return StringTable.GetString158();
                }
                else if (length == 64)
                {
                    return StringTable.GetString159();
                }
                else
                {
                    uint i = length / 8;
                    return StringTable.GetString163() + (i - 1) + StringTable.GetString164();
                }
            }
            else
            {
                if (InternalError.Assert(length <= 16, StringTable.GetString840()))
                {
                    return StringTable.GetString839();
                }
                else
                {
                    return string.Format(StringTable.GetString841(), length);
                }
            }
        } // method

        /// <summary>
        /// Generates the hash.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>a hash key</returns>
        public static string GenerateHash(string data)
        {
            return EcHash.Compute(data);
        } // method
    } // class
} // ns
