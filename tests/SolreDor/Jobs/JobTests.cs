using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using EniExport;
using SolreDor;
using SyvoLioFile = SolreDor.SyvoLioFile;
using SyvoLioImport = SolreDor.Xml.Eni.SyvoLioImport;
using Tests.Support;
using Xunit;
using EsiParser = SolreDor.Xml.Esi.EcEsiFile;
using GsdParser = SolreDor.SyvoLioGatewayEl6731Base.D;

namespace Tests.SolreDor.Jobs
{
    /// <summary>
    /// One test per job of the example program (003_SolreDor/examples), through the library's entry
    /// points on the example's input files: what the job computes up to where it can go, and where
    /// the hidden string table stops it.
    /// </summary>
    public class JobTests : IDisposable
    {
        private static readonly string Esi = Paths.Examples("esi/TwoDevices.xml");
        private readonly string _out = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));

        public JobTests()
        {
            Directory.CreateDirectory(_out);
        }

        public void Dispose()
        {
            Directory.Delete(_out, true);
        }

        // the host's first step of jobs 2 to 5: the root object, then slaves from the ESI file
        private static SyvoLioFile Network(params uint[] productAndRevision)
        {
            var app = new SyvoLioFile();
            for (int i = 0; i < productAndRevision.Length; i += 2)
            {
                using (Stream stream = File.OpenRead(Esi))
                {
                    app.Device.AddSlave(app.CreateEsiSlaveFromEsiFile(stream, "TwoDevices.xml", 0xABC, productAndRevision[i], productAndRevision[i + 1], null));
                }
            }
            return app;
        }

        private static void AssertStopsInRootObject(Exception ex)
        {
            StackFrame[] frames = TableStop.Assert(ex, typeof(SyvoLioFile), ".ctor");
            Assert.Equal(typeof(JobTests), frames[1].GetMethod().DeclaringType);
        }

        [Fact]
        public void Job1_ReadDeviceDescriptions_DetectsTheFiles_ParsingStopsAtTheFirstGuard()
        {
            Assert.True(EcEsiManager.IsEsiFile(Esi));
            Assert.False(EcEsiManager.IsEsiFile(Paths.Examples("data/example-malformed-esi.xml"), out string error, out int line, out int pos));
            // the end tag </Nmae> of the device name
            Assert.Equal(17, line);
            Assert.Equal(67, pos);
            Assert.Contains("Nmae", error);

            var manager = EcEsiManager.Create(new SolreDorApp());
            Exception ex;
            using (Stream stream = File.OpenRead(Esi))
            {
                ex = Record.Exception(() => manager.ParseEsiFile(stream, "TwoDevices.xml"));
            }
            StackFrame[] frames = TableStop.Assert(ex, typeof(EsiCacheManager), "ParseEsiFile");
            Assert.Equal(typeof(EcEsiManager), frames[1].GetMethod().DeclaringType);

            ex = Record.Exception(() => new EsiParser(new SolreDorApp()).Load(Esi));
            TableStop.Assert(ex, typeof(EsiParser), ".ctor");
        }

        [Fact]
        public void Job2_BuildNetwork_StopsInTheRootObject()
        {
            AssertStopsInRootObject(Record.Exception(() => Network(0x11010, 0x10000, 0x22001, 2)));
        }

        [Fact]
        public void Job3_WriteNetworkConfiguration_WritesNothing_LicenceCheckGivesNoStatus()
        {
            string eni = Path.Combine(_out, "network.xml");
            AssertStopsInRootObject(Record.Exception(() => Network(0x11010, 0x10000, 0x22001, 2).Device.GenerateEni(eni)));
            Assert.False(File.Exists(eni));

            // the check GenerateEni asks first neither passes nor refuses: under mono it stops before
            // its first statement, in the static initializer of the defaults it reads
            var ex = Assert.IsType<TypeInitializationException>(Record.Exception(() => SolreDorApp.CheckRestrictions(2, out _)));
            Assert.Equal(typeof(SolreDorDefaults).FullName, ex.TypeName);
            TableStop.Assert(ex.InnerException, typeof(SolreDorDefaults), ".cctor");
        }

        [Fact]
        public void Job4_ImportAndReport_StopAtTheirFirstGuards()
        {
            string eni = Paths.Examples("data/example-network.eni.xml");
            Exception ex = Record.Exception(() => SyvoLioImport.GetImportFormat(eni));
            TableStop.Assert(ex, typeof(SyvoLioImport), "GetImportFormat");

            // the report writer that SyvoLioDevice.GeneratePdi creates
            ex = Record.Exception(() => new EniReportExporter());
            StackFrame[] frames = TableStop.Assert(ex, typeof(EniReportExporter).GetNestedType("StateHolder", BindingFlags.NonPublic), ".ctor");
            Assert.Equal(typeof(EniReportExporter), frames[1].GetMethod().DeclaringType);
        }

        [Fact]
        public void Job5_EepromAndCSource_StopInTheRootObject_WriteNothing()
        {
            string c = Path.Combine(_out, "network.c");
            AssertStopsInRootObject(Record.Exception(() => EcEsiToEeprom.CreateFromSlave(Network(0x22001, 2).Device.Slaves[0])));
            AssertStopsInRootObject(Record.Exception(() => EcEsiToCGenerator.Generate(Network(0x22001, 2).Device, c)));
            Assert.Empty(Directory.GetFiles(_out));
        }

        [Fact]
        public void Job6_ReadOtherDescriptions_ReadTheFiles_StopAtTheFirstToken()
        {
            // EDS: all 31 data lines are read; the first key line's terminator token stops it
            Assert.False(EcEdsFile.Parse(File.ReadAllBytes(Paths.Examples("data/example-adapter.eds")), out EcEdsFile eds, out string error));
            Assert.Null(eds.File);
            Assert.EndsWith(" at lines 31", error);

            // GSD: the line parser reads the file, the keyword comparison stops it (reported from its catch)
            byte[] gsd = File.ReadAllBytes(Paths.Examples("data/example-coupler.gsd"));
            var lines = new GsdParser();
            Assert.True(lines.A(gsd));
            Assert.Equal(2, lines.arp.Count);
            Assert.Contains(lines.arn, p => p.Key == "Model_Name" && p.Value == "\"EA-DPC8\"");
            TableStop.Assert(Record.Exception(() => EcGsdFile.Parse(gsd, out _, out _)), typeof(EcGsdFile), "parse");

            // IODD: the default PDO names stop it before the XML is read
            byte[] iodd = File.ReadAllBytes(Paths.Examples("data/example-sensor-IODD1.1.xml"));
            TableStop.Assert(Record.Exception(() => EcIoddFile.Parse(iodd, out _, out _)), typeof(EcIoddFile), "Parse");
        }

        [Fact]
        public void Job7_VersionLineAndUpdateCheck_StopBeforeAnyNetworkAccess()
        {
            TableStop.Assert(Record.Exception(() => SolreDorApp.GetCmdLineVersionInfo("Example")), typeof(SolreDorApp), "GetCmdLineVersionInfo");

            // the download sits in GetCurrentVersion, which never starts
            var ex = Assert.IsType<TypeInitializationException>(Record.Exception(() => EcUpdateChecker.UpdateAvailable(out _, out _)));
            Assert.Equal(typeof(SolreDorDefaults).FullName, ex.TypeName);
            Assert.Equal("UpdateAvailable", new StackTrace(ex).GetFrame(0).GetMethod().Name);
            TableStop.Assert(ex.InnerException, typeof(SolreDorDefaults), ".cctor");
        }
    }
}
