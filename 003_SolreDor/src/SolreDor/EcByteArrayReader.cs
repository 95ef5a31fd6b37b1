using System;
using App.Layout;
using SolreDor.Xml.Esi;

namespace SolreDor
{
    /// <summary>
    /// Bit helpers for the EEPROM image and the CoE value packing: bit 0 is the least significant
    /// bit of a byte or word.
    /// </summary>
    internal static class EcByteArrayReader
    {
        /// <summary>
        /// Returns whether bit <paramref name="bit"/> of <paramref name="value"/> is set.
        /// </summary>
        public static bool GetBits(byte value, int bit)
        {
            return ((value >> bit) & 1) != 0;
        }

        /// <summary>
        /// Returns the bits <paramref name="firstBit"/> to <paramref name="lastBit"/> (both
        /// included) of <paramref name="value"/>, shifted down to bit 0.
        /// </summary>
        public static uint ReadBits(ushort value, int firstBit, int lastBit)
        {
            int count = lastBit - firstBit + 1;
            uint mask = (count >= 32) ? uint.MaxValue : ((1u << count) - 1u);
            return ((uint)value >> firstBit) & mask;
        }

        /// <summary>
        /// Returns <paramref name="value"/> with bit <paramref name="bit"/> set or cleared.
        /// </summary>
        public static int SetBits(int value, int bit, bool set)
        {
            return set ? (value | (1 << bit)) : (value & ~(1 << bit));
        }

        /// <summary>
        /// Packs the flags into a number: element 0 becomes bit 0, element 1 bit 1 and so on.
        /// </summary>
        public static uint WriteBits(bool[] bits)
        {
            uint value = 0;
            for (int i = 0; i < bits.Length && i < 32; i++)
            {
                if (bits[i])
                {
                    value |= 1u << i;
                }
            }
            return value;
        }
    }
}
