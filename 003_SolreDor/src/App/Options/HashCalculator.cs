/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 code units and returns 0 for null.
 */
namespace App.Options
{
    internal sealed class HashCalculator
    {
        internal static uint ComputeHash(string text)
        {
            uint num = 0U;
            if (text != null)
            {
                num = 2166136261U;
                for (int i = 0; i < text.Length; i++)
                {
                    // Each char is XOR-ed in whole as 16 bits, not byte by byte. In an unchecked
                    // context the product wraps modulo 2^32.
                    num = ((ushort)text[i] ^ num) * 16777619U;
                }
            }
            return num;
        }
    }
}
