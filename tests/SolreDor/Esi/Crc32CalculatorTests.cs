using System.Reflection;
using System.Text;
using SolreDor.Xml.Esi;
using Xunit;

namespace Tests.SolreDor.Esi
{
    /// <summary>The CRC-32 that checks the Crc32 attribute of an ESI device (EcEsiInfoSlave.ValidateCrc32).</summary>
    public class Crc32CalculatorTests
    {
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Fact]
        public void EsiDeviceCheck_UsesPolynomial04C11DB7_ZeroStart_NoReflection()
        {
            var crc = (Crc32Calculator)typeof(EcEsiInfoSlave)
                .GetField("Iso3309Crc32", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

            Assert.Equal(0x89A1897Fu, crc.ComputeChecksum(Check));
            Assert.Equal(0u, crc.ComputeChecksum(new byte[0]));
        }

        [Theory]
        [InlineData(0x04C11DB7u, 0xFFFFFFFFu, 0xFFFFFFFFu, true, true, 0xCBF43926u)]
        [InlineData(0x04C11DB7u, 0xFFFFFFFFu, 0x00000000u, false, false, 0x0376E6E7u)]
        public void Parameters_GiveTheCatalogueCheckValues(uint poly, uint init, uint xorOut, bool refIn, bool refOut, uint expected)
        {
            Assert.Equal(expected, new Crc32Calculator(poly, init, xorOut, refIn, refOut).ComputeChecksum(Check));
        }
    }
}
