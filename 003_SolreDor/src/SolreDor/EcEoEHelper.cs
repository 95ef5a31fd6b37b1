/*
 * Converts six-byte MAC addresses between a byte array and a spaced two-digit hex string, and
 * builds a default address from a 16-bit physical address. Each method checks its argument through
 * Logger.InternalError and, when that call returns true, returns early with nothing written, an
 * empty string or null.
 */
using System;
using System.Linq;

using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    public class EcEoEHelper
    {
        /// <summary>
        /// Writes only bytes 0, 4 and 5, so bytes 1 to 3 keep whatever the caller's array held, and
        /// bits of physAddr above the low 16 are dropped.
        /// </summary>
        public static void GenerateDefaultMacAddress(uint physAddr, Byte[] macAddress)
        {
            if (Logger.InternalError.AssertArgument(macAddress != null && macAddress.Length == 6,"Invalid parameter!"))
            {
                return;
            }

            // Locally administered address bit 0x02
            macAddress[0] = 0x02;
            // For physAddr 0x00011234 this gives 0x12 here and 0x34 in byte 5.
            macAddress[4] = (byte) ((physAddr & 0xff00) >> 8);
            macAddress[5] = (byte) (physAddr & 0x00ff);
        }

        public static String MacAddressToString(Byte[] macAddress)
        {
            if (Logger.InternalError.AssertArgument(macAddress != null && macAddress.Length == 6, "Invalid parameter!"))
            {
                return "";
            }

            // Uppercase two-digit hex joined by single spaces, e.g. "02 00 00 00 12 34", the same
            // form MacAddressFromString reads back.
            return String.Format("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2}", macAddress[0], macAddress[1],macAddress[2], macAddress[3],macAddress[4], macAddress[5] );
        }

        /// <summary>
        /// Convert from a string representation of a MAC address which looks like
        /// 30 2E 5D 11 22 B1 into a byte array with six bytes.
        /// </summary>
        /// <param name="macAddressAsString"></param>
        /// <returns></returns>
        public static Byte[] MacAddressFromString(string macAddressAsString)
        {
            if (Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(macAddressAsString), "Parameter must not be null or empty!"))
            {
                return null;
            }

            var result = new byte[6];
            // Reads up to six space-separated hex tokens and ignores any extra. A token that fails
            // to parse leaves its byte 0, and a value above 0xFF keeps only its low byte, so "2
            // 1FF zz" gives 02 FF 00 00 00 00.
            var hexBytes = macAddressAsString.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
            for (var i=0;i<hexBytes.Length && i<result.Length;++i)
            {
                uint tmpVal;
                if (uint.TryParse(hexBytes[i], System.Globalization.NumberStyles.AllowHexSpecifier, null, out tmpVal))
                {
                    result[i] = (byte) tmpVal;
                }
            }

            return result;
        }
    }
}
