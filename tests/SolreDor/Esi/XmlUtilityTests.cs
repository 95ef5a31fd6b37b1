using System.Collections.Generic;
using System.IO;
using SolreDor;
using Xunit;

namespace Tests.SolreDor.Esi
{
    /// <summary>Number parsing of ESI values (`#x` hex notation) and the command line helpers of EcXmlUtility.</summary>
    public class XmlUtilityTests
    {
        /// <summary>Collects reported ESI errors; no slave type and no source, so no location text is built.</summary>
        private sealed class Errors : IEcSerializationInfo
        {
            public readonly List<string> Messages = new List<string>();
            public string GetLanguageTag() { return null; }
            public string GetSlaveType() { return null; }
            public string GetXmlSource() { return null; }
            public void ReportError(string msg, string data) { Messages.Add(msg + "|" + data); }
        }

        [Theory]
        [InlineData("#x00000ABC", 0xABCu)]
        [InlineData("0x1a00", 0x1A00u)]
        [InlineData("#xFFFFFFFF", 0xFFFFFFFFu)]
        [InlineData("1033", 1033u)]
        [InlineData("0", 0u)]
        public void ParseHexUInt32_ReadsHexWithPrefixAndDecimalWithout(string text, uint expected)
        {
            var errors = new Errors();
            Assert.Equal(expected, EcXmlUtility.ParseHexUInt32B(text, errors));
            Assert.Empty(errors.Messages);
            Assert.Equal(expected, EcXmlUtility.ParseHexUInt32(EcXmlUtility.ToHexDec(expected)));
        }

        [Theory]
        [InlineData("#x1G")]
        [InlineData("#x")]
        [InlineData("#X10")]
        [InlineData("#x100000000")]
        [InlineData("ABC")]
        public void ParseHexUInt32_ReportsAnInvalidValue(string text)
        {
            var errors = new Errors();
            Assert.Null(EcXmlUtility.ParseHexUInt32B(text, errors));
            Assert.Equal(uint.MaxValue, EcXmlUtility.ParseHexUInt32(text, errors));
            Assert.Equal(new[] { "Element contains invalid value '" + text + "'.|", "Element contains invalid value '" + text + "'.|" }, errors.Messages);
            Assert.Null(EcXmlUtility.ParseHexUInt32B(null, errors));
            Assert.Equal(2, errors.Messages.Count);
        }

        [Fact]
        public void ParseHexBinary_ReadsPairsAndDropsAnOddLastDigit()
        {
            Assert.Equal(new byte[] { 0x05, 0x06, 0x03, 0x44, 0x64 }, EcXmlUtility.ParseHexBinary("0506034464"));
            Assert.Equal(new byte[] { 0x08, 0x0E }, EcXmlUtility.ParseHexBinary(" 080E3 "));
            Assert.Null(EcXmlUtility.ParseHexBinary(""));
            var errors = new Errors();
            Assert.Null(EcXmlUtility.ParseHexBinary(errors, "08ZZ"));
            Assert.Single(errors.Messages);
        }

        [Theory]
        [InlineData(new[] { "-DEBUG" }, "DEBUG", "true")]
        [InlineData(new[] { "x", "/log=C:\\Temp\\Run.log" }, "LOG", "C:\\Temp\\Run.log")]
        [InlineData(new[] { "--Esi=TwoDevices.xml" }, "ESI", "TwoDevices.xml")]
        [InlineData(new[] { "-DEBUGGER", "DEBUG" }, "DEBUG", "")]
        [InlineData(new string[0], "DEBUG", "")]
        [InlineData(new[] { "-DEBUG" }, null, "")]
        public void CmdLineGetParamValue_FindsSwitchesAndValues(string[] args, string param, string expected)
        {
            Assert.Equal(expected, EcXmlUtility.CmdLineGetParamValue(args, param));
            Assert.Equal(expected.Length > 0, EcXmlUtility.CmdLineIsParamSet(args, param));
        }

        [Fact]
        public void IsStreamGzipCompressed_ChecksTheHeaderAndRewinds()
        {
            var gzip = new MemoryStream(new byte[] { 0x1f, 0x8b, 0x08, 0x00, 0x00 });
            Assert.True(EcXmlUtility.IsStreamGzipCompressed(gzip));
            Assert.Equal(0, gzip.Position);
            Assert.False(EcXmlUtility.IsStreamGzipCompressed(new MemoryStream(new byte[] { (byte)'<', 0x8b, 0x08 })));
            Assert.False(EcXmlUtility.IsStreamGzipCompressed(new MemoryStream(new byte[] { 0x1f })));
        }
    }
}
