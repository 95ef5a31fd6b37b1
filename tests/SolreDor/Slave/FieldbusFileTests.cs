using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DraneZa.Logger;
using SolreDor;
using Tests.SolreDor.Esi;
using Tests.Support;
using Xunit;
using GsdParser = SolreDor.SyvoLioGatewayEl6731Base.D;

namespace Tests.SolreDor.Slave
{
    /// <summary>
    /// The description files of the sub-buses behind gateway slaves, read on their own (J12):
    /// CANopen/DeviceNet EDS, PROFIBUS GSD and IO-Link IODD.
    /// </summary>
    public class FieldbusFileTests
    {
        /// <summary>
        /// Records what the global logger writes. The logger keeps a registered log file for good;
        /// once the folder is deleted its writes fail, and the logger drops them.
        /// </summary>
        private sealed class LogCapture : IDisposable
        {
            private readonly string dir = Path.Combine(Path.GetTempPath(), "slave-log-" + Guid.NewGuid().ToString("N"));
            private readonly string file;

            public LogCapture()
            {
                Directory.CreateDirectory(dir);
                file = Path.Combine(dir, "log.txt");
                LogManager.GlobalLogger.RegisterLogger(new FileLogger(file, false, 0));
            }

            public string Text => File.Exists(file) ? File.ReadAllText(file) : "";

            public void Dispose() { Directory.Delete(dir, true); }
        }

        // ---- EDS ----

        [Fact]
        public void EdsParse_StopsAtTheTerminatorTokenOfTheFirstEntry_AfterReadingAllLines()
        {
            byte[] bytes = File.ReadAllBytes(Paths.Examples("data/slave-adapter.eds"));
            bool parsed;
            EcEdsFile eds;
            string error;
            string log;
            using (var capture = new LogCapture())
            {
                parsed = EcEdsFile.Parse(bytes, out eds, out error);
                log = capture.Text;
            }

            Assert.False(parsed);
            // 24 data lines: comments ($), blank lines and section headers don't count.
            Assert.StartsWith("Error parsing EDS file: ", error);
            Assert.EndsWith(" at lines 24", error);
            string[] frames = log.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("at ")).ToArray();
            Assert.Contains(typeof(NullReferenceException).FullName, log);
            Assert.StartsWith("at App.Strings.StringTable.GetString64 ", frames[0]);
            Assert.StartsWith("at SolreDor.EcEdsFile.ParseEds ", frames[1]);
        }

        [Fact]
        public void EdsParse_RepeatedSectionFailsWhileReadingTheLines()
        {
            byte[] bytes = Encoding.ASCII.GetBytes("$ comment\nloose line\n[File]\n\t$ comment\nDescText = \"A\";\n[File]\nDescText = \"B\";\n");
            string log;
            using (var capture = new LogCapture())
            {
                Assert.False(EcEdsFile.Parse(bytes, out _, out string error));
                Assert.EndsWith(" at lines 2", error);
                log = capture.Text;
            }

            Assert.Contains(typeof(ArgumentException).FullName, log);
            Assert.DoesNotContain("StringTable", log);
        }

        [Fact]
        public void EdsParse_SectionsWithoutEntriesGiveEmptySections_MissingOnesNull()
        {
            byte[] bytes = Encoding.ASCII.GetBytes("[File]\n$ nothing yet\n[Device]\n[Params]\n[Groups]\n");

            Assert.True(EcEdsFile.Parse(bytes, out EcEdsFile eds, out string error));

            Assert.Null(error);
            Assert.Null(eds.File.DescText);
            Assert.Equal(0, eds.Device.VendCode);
            Assert.Null(eds.Device.ProdName);
            Assert.Empty(eds.Params.Entries);
            Assert.Empty(eds.Groups.Entries);
            Assert.Null(eds.IoInfo);
            Assert.Null(eds.EnumPar);
        }

        // ---- GSD ----

        [Fact]
        public void GsdParser_ReadsKeywordsBlocksContinuationsAndModuleReferences()
        {
            var parser = new GsdParser();

            Assert.True(parser.A(File.ReadAllBytes(Paths.Examples("data/slave-module.gsd"))));

            Assert.Equal(new[] { "GSD_Revision", "Vendor_Name", "Model_Name", "Ident_Number", "Modular_Station", "Max_Module", "Max_Diag_Data_Len" }, parser.arn.Select(p => p.Key));
            Assert.Equal("16", parser.arn.Last().Value);
            // a line ending with '\' goes on in the next one
            Assert.Equal(new[] { "Ext_User_Prm_Data_Const", "0", "0x00, 0x10, 0x00", "0" }, parser.b.Single());
            Assert.Equal(new[] { "PrmText", "1", "0=Off", "1=On", "EndPrmText" }, parser.B.Single());
            Assert.Equal(new[] { (1, "Diagnosis", 1, "Bit", "0", "0", "0", "0-1"), (2, "Filter", 0, "Unsigned8", "10", null, null, "1-100") },
                parser.aro.Select(d => (d.A, d.ark, d.a, d.arl, d.B, d.b, d.C, d.arm)));
            // ';' inside quotes is no comment
            Assert.Equal(new[] { "\"8 Byte In\" 0x17", "\"4 Words Out; 2 Bytes In\" 0x63, 0x11" }, parser.arp.Select(m => m[1]));
            Assert.Equal("EndModule", parser.arp[0].Last());
            // references of module 1 to the ExtUserPrmData 1 and 2
            Assert.Equal(new[] { "Ext_User_Prm_Data_Ref|1|1|1", "Ext_User_Prm_Data_Ref|2|2|2" }, parser.C.Select(r => string.Join("|", r)));
            Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 1, 1 } }, parser.ars);
            Assert.Empty(parser.arr);
            Assert.Equal(new[] { "SlotDefinition", "Slot(1) = \"Slot 1\" 1 1-2", "EndSlotDefinition" }, parser.arq.Single());
        }

        [Theory]
        [InlineData("#Profibus_DP\nModule = \"A\" 0x10\n1\n", 3)]
        [InlineData("PrmText = 1\nText(0) = \"Off\"\n", 2)]
        [InlineData("", 0)]
        public void GsdParser_RejectsAnUnclosedBlockOrEmptyContent(string gsd, int lastLine)
        {
            var parser = new GsdParser();

            Assert.False(parser.A(Encoding.ASCII.GetBytes(gsd)));
            Assert.Equal(lastLine, parser.art);
        }

        [Theory]
        [InlineData("0x17", "I8B")]                        // general format: inputs, 8 bytes
        [InlineData("0x63, 0x11", "I2B O4W")]              // 4 words out, 2 bytes in
        [InlineData("0x31", "I2B O2B")]                    // 2 bytes in and out
        [InlineData("0xC1,0x07,0x47,0x00", "I8W O8B")]     // special format: output and input length byte, one vendor byte
        [InlineData("0x00", "")]                           // empty slot
        [InlineData("0x81", null)]                         // output length byte missing
        [InlineData("0x42,0x07", null)]                    // vendor bytes missing
        [InlineData("0x1G", null)]
        [InlineData("256", null)]
        public void GsdGetPdosOfModule_ReadsTheConfigurationIdentifiers(string config, string expected)
        {
            EcGsdFile.ModulePdo[] pdos = EcGsdFile.GetPdosOfModule(config);

            Assert.Equal(expected, pdos == null ? null : string.Join(" ", pdos.Select(p => (p.IsOutput ? "O" : "I") + p.Length + (p.Words ? "W" : "B"))));
        }

        [Fact]
        public void GsdIsValidAnswersFalse_AndParseStopsAtTheTable()
        {
            byte[] bytes = File.ReadAllBytes(Paths.Examples("data/slave-module.gsd"));

            Assert.False(EcGsdFile.IsValid(bytes));
            // Parse reaches the table first when matching the keywords, and its catch reads it again.
            Exception ex = Record.Exception(() => EcGsdFile.Parse(bytes, out _, out _));
            var frames = TableStop.Assert(ex, typeof(EcGsdFile), "parse");
            Assert.Equal("Parse", frames[1].GetMethod().Name);
        }

        [Fact]
        public void GatewayArrayTypeName_NamesTheMappedTypeAndTheUpperBound()
        {
            Assert.Equal("ARRAY [0..3] OF WORD", SyvoLioGatewayDevice.ParseArrayTypeName("4 Bit16"));
            Assert.Equal("ARRAY [0..1] OF BOOL", SyvoLioGatewayDevice.ParseArrayTypeName("2 Bit2"));
        }

        // ---- IODD ----

        [Fact]
        public void IoddIsValidAnswersFalse_AndParseStopsAtTheTable()
        {
            string file = Path.Combine(Path.GetTempPath(), "slave-" + Guid.NewGuid().ToString("N") + ".xml");
            byte[] bytes = Encoding.UTF8.GetBytes("<IODevice><ProfileHeader/></IODevice>");
            File.WriteAllBytes(file, bytes);
            try
            {
                Assert.False(EcIoddFile.IsValid(file));
                Assert.False(EcIoddFile.IsValid(file + ".missing"));
            }
            finally
            {
                File.Delete(file);
            }

            // The default PDO names come from the table; the catch reads it again for its message.
            Exception ex = Record.Exception(() => EcIoddFile.Parse(bytes, out _, out _));
            TableStop.Assert(ex, typeof(EcIoddFile), "Parse");
        }
    }
}
