using System;
using System.IO;
using System.Reflection;
using SolreDor;
using Tests.Support;
using Xunit;

namespace Tests.SolreDor.Esi
{
    /// <summary>EcEsiManager's ESI file detection (J1), on disk and in the ESI set of the file layer.</summary>
    public class EsiFileDetectionTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "esi-detect-" + Guid.NewGuid().ToString("N"));
        private readonly object _savedGlobalIo = GlobalIoField.GetValue(null);

        private static readonly FieldInfo GlobalIoField = typeof(EcFileManager).GetField("globalFileIo", BindingFlags.NonPublic | BindingFlags.Static);

        public EsiFileDetectionTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            GlobalIoField.SetValue(null, _savedGlobalIo);
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void IsEsiFile_AcceptsAnEsiFileOnly()
        {
            string errmsg;
            int line, pos;
            Assert.True(EcEsiManager.IsEsiFile(Paths.Examples("esi/TwoDevices.xml"), out errmsg, out line, out pos));
            Assert.Equal(("", 0, 0), (errmsg, line, pos));

            string other = Write("config.xml", "<?xml version=\"1.0\"?>\n<EtherCATConfig><EtherCATInfo/></EtherCATConfig>");
            Assert.False(EcEsiManager.IsEsiFile(other, out errmsg, out line, out pos));
            Assert.Equal(("", 0, 0), (errmsg, line, pos));

            Assert.False(EcEsiManager.IsEsiFile(Path.Combine(_dir, "missing.xml"), out errmsg, out line, out pos));
            Assert.Equal(("", 0, 0), (errmsg, line, pos));
        }

        [Fact]
        public void IsEsiFile_MalformedXmlGivesMessageLineAndPosition()
        {
            string bad = Write("bad.xml", "<?xml version=\"1.0\"?>\n<EtherCATInfo>\n  <Vendor>\n    <Id>1</Idd>\n  </Vendor>\n</EtherCATInfo>\n");

            string errmsg;
            int line, pos;
            Assert.False(EcEsiManager.IsEsiFile(bad, out errmsg, out line, out pos));
            Assert.Contains("Idd", errmsg);
            Assert.Equal(4, line);
            Assert.Equal(12, pos);
            Assert.False(EcEsiManager.IsEsiFile(bad));
        }

        [Fact]
        public void IsEsiFileFromEsiSet_FastCheckScansForTheRootTagOnly()
        {
            var io = new SyvoLioFileIo { EsiPath = _dir + Path.DirectorySeparatorChar };
            EcFileManager.GlobalFileIo = io;
            Write("bad.xml", "<?xml version=\"1.0\"?>\n<EtherCATInfo>\n  <Vendor>\n");
            Write("pit.xml", "<ProcessInformationTable>\n<EtherCATInfo/>\n</ProcessInformationTable>\n");
            File.Copy(Paths.Examples("esi/TwoDevices.xml"), Path.Combine(_dir, "TwoDevices.xml"));

            Assert.True(EcEsiManager.IsEsiFileFromEsiSet("TwoDevices.xml", false));
            Assert.True(EcEsiManager.IsEsiFileFromEsiSet("TwoDevices.xml", true));
            Assert.True(EcEsiManager.IsEsiFileFromEsiSet("bad.xml", true));
            Assert.False(EcEsiManager.IsEsiFileFromEsiSet("bad.xml", false));
            Assert.False(EcEsiManager.IsEsiFileFromEsiSet("pit.xml", true));
            Assert.False(EcEsiManager.IsEsiFileFromEsiSet("missing.xml", true));
        }
    }
}
