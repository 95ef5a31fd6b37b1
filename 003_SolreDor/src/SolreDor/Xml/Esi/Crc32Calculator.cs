namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// CRC-32 with free parameters: generator polynomial (normal form, highest bit implicit),
    /// initial register value, value XORed to the result, and whether input bytes and the result
    /// are bit-reflected.
    /// </summary>
    internal class Crc32Calculator
    {
        private readonly uint[] table = new uint[256];
        private readonly uint initialValue;
        private readonly uint finalXor;
        private readonly bool reflectInput;
        private readonly bool reflectOutput;

        public Crc32Calculator(uint polynomial, uint initialValue, uint finalXor, bool reflectInput, bool reflectOutput)
        {
            this.initialValue = initialValue;
            this.finalXor = finalXor;
            this.reflectInput = reflectInput;
            this.reflectOutput = reflectOutput;

            for (uint i = 0; i < 256; i++)
            {
                uint crc = i << 24;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x80000000u) != 0 ? (crc << 1) ^ polynomial : crc << 1;
                }
                table[i] = crc;
            }
        }

        public uint ComputeChecksum(byte[] data)
        {
            uint crc = initialValue;
            if (data != null)
            {
                foreach (byte b in data)
                {
                    byte value = reflectInput ? Reflect8(b) : b;
                    crc = (crc << 8) ^ table[((crc >> 24) ^ value) & 0xFF];
                }
            }
            if (reflectOutput)
            {
                crc = Reflect32(crc);
            }
            return crc ^ finalXor;
        }

        private static byte Reflect8(byte value)
        {
            int result = 0;
            for (int bit = 0; bit < 8; bit++)
            {
                if ((value & (1 << bit)) != 0)
                {
                    result |= 1 << (7 - bit);
                }
            }
            return (byte)result;
        }

        private static uint Reflect32(uint value)
        {
            uint result = 0;
            for (int bit = 0; bit < 32; bit++)
            {
                if ((value & (1u << bit)) != 0)
                {
                    result |= 1u << (31 - bit);
                }
            }
            return result;
        }
    }
}
