using System;
using System.IO;
using System.Linq;
using SolreDor;
using Tests.Support;
using Xunit;

namespace Tests.SolreDor.Esi
{
    /// <summary>The ESI file set of the file layer (J1) in a temporary install directory.</summary>
    public class EsiFileSetTests : IDisposable
    {
        private static readonly char Sep = Path.DirectorySeparatorChar;
        private readonly string _root = Path.Combine(Path.GetTempPath(), "esi-set-" + Guid.NewGuid().ToString("N"));
        private readonly string _source;
        private readonly SyvoLioFileIo _io;

        public EsiFileSetTests()
        {
            string incoming = Path.Combine(_root, "incoming");
            Directory.CreateDirectory(Path.Combine(incoming, "Modules"));
            _source = Path.Combine(incoming, "TwoDevices.xml");
            File.Copy(Paths.Examples("esi/TwoDevices.xml"), _source);
            File.WriteAllText(Path.Combine(incoming, "Modules", "Io.xml"), "<EtherCATInfo/>");
            _io = new SyvoLioFileIo
            {
                EsiPath = Path.Combine(_root, "EtherCAT") + Sep,
                EsiBinPath = Path.Combine(_root, "EtherCAT_bin") + Sep,
                EsiCacheFilename = Path.Combine(_root, "EtherCAT", "ESICache.xml"),
            };
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        private void WriteBin(string name)
        {
            Stream stream = _io.GetWriteEsiBinStream(name);
            stream.WriteByte(0);
            _io.ReleaseStream(stream);
        }

        [Fact]
        public void AddEsi_CopiesIntoTheSetAndDropsItsStaleBinFiles()
        {
            WriteBin("TwoDevices.xml_EA-SD200.bin");
            WriteBin("Other.xml_EA-X.bin");
            Assert.Null(_io.GetEsiSet());
            _io.ReleaseStream(_io.GetWriteEsiCacheStream());
            Assert.Empty(_io.GetEsiSet());

            Assert.True(_io.AddEsi(_source));

            Assert.Equal(File.ReadAllBytes(_source), File.ReadAllBytes(_io.EsiPath + "TwoDevices.xml"));
            Assert.Equal(new[] { "Other.xml_EA-X.bin" }, Directory.GetFiles(_io.EsiBinPath).Select(Path.GetFileName));
            Assert.Equal(new[] { "TwoDevices.xml" }, _io.GetEsiSet().ToArray());
            Assert.Equal(_io.EsiPath + "TwoDevices.xml", _io.FindEsi(Path.Combine("elsewhere", "TwoDevices.xml")));
            Assert.Null(_io.FindEsi(Path.Combine("elsewhere", "Other.xml")));
            Assert.Null(_io.GetReadEsiBinStream("TwoDevices.xml_EA-SD200.bin"));
            Assert.False(_io.AddEsi("TwoDevices.xml"));
        }

        [Fact]
        public void AddEsiReference_CopiesBelowTheSetOnly()
        {
            Assert.True(_io.AddEsi(_source));

            Assert.True(_io.AddEsiReference(_source, "Modules\\Io.xml"));
            Assert.True(File.Exists(Path.Combine(_io.EsiPath, "Modules", "Io.xml")));
            Assert.False(_io.AddEsiReference(_source, "../../Modules/Io.xml"));
            Assert.False(File.Exists(Path.Combine(_root, "Modules", "Io.xml")));
        }

        [Fact]
        public void DeleteEsi_RemovesFileBinFilesAndAnEmptiedSubfolder()
        {
            Assert.True(_io.AddEsi(_source));
            Assert.True(_io.AddEsiReference(_source, "Modules/Io.xml"));
            WriteBin("TwoDevices.xml_EA-DIO88.bin");

            Assert.True(_io.DeleteEsi("Modules/Io.xml"));
            Assert.False(Directory.Exists(Path.Combine(_io.EsiPath, "Modules")));
            Assert.True(_io.DeleteEsi("TwoDevices.xml"));
            Assert.False(File.Exists(_io.EsiPath + "TwoDevices.xml"));
            Assert.Empty(Directory.GetFiles(_io.EsiBinPath));
            Assert.True(_io.DeleteEsi("TwoDevices.xml"));
        }

        [Fact]
        public void ExportEsi_CreatesTheTargetFolderAndReplacesAnOldCopy()
        {
            Assert.True(_io.AddEsi(_source));
            string target = Path.Combine(_root, "out", "sub", "Copy.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.WriteAllText(target, "old");

            Assert.True(_io.ExportEsi("TwoDevices.xml", target));
            Assert.Equal(File.ReadAllBytes(_source), File.ReadAllBytes(target));
            Assert.True(_io.ExportEsi("TwoDevices.xml", Path.Combine(_root, "new", "Copy.xml")));
            Assert.True(File.Exists(Path.Combine(_root, "new", "Copy.xml")));
        }
    }
}
