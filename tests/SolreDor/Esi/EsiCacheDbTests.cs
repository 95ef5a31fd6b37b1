using System.IO;
using System.Linq;
using SolreDor;
using Xunit;
using NameType = SolreDor.EcEsiCacheDb.NameType;

namespace Tests.SolreDor.Esi
{
    /// <summary>The rows of the device catalogue cache (J2) and its file form, ESICache.xml.</summary>
    public class EsiCacheDbTests
    {
        private static EcEsiCacheDb Catalogue()
        {
            var db = new EcEsiCacheDb();
            db.AddVendorRow(new EcEsiCacheDb.VendorRow { VendorId = 0xABC, VendorName = new[] { new NameType { LcId = 1031, Text = "Beispiel" }, new NameType { LcId = 1033, Text = "Example Automation" } } });
            db.AddGroupRow(new EcEsiCacheDb.GroupRow { GroupId = "ExampleDrive", VendorId = 0xABC });
            var file = db.NewFileRow();
            file.FileName = "TwoDevices.xml";
            db.AddFileRow(file);
            foreach (bool sci in new[] { true, false })
            {
                EcEsiCacheDb.DeviceRow row = db.NewDeviceRow();
                row.VendorId = 0xABC;
                row.ProductCode = 0x22001;
                row.RevisionNo = 2;
                row.IsSci = sci;
                row.GroupId = "ExampleDrive";
                row.FileId = file.FileId;
                row.ImageId = db.AddImageRow(new byte[] { 1, 2, 3 });
                db.AddDeviceRow(row);
            }
            return db;
        }

        [Fact]
        public void Rows_GetUniqueIdsSharedImagesAndFindTheirOwners()
        {
            EcEsiCacheDb db = Catalogue();

            Assert.Equal(new[] { 1, 2 }, db.Device.Select(d => d.DeviceId));
            Assert.Equal(1, db.Image.Single().ImageId);
            Assert.Equal(2, db.AddImageRow(new byte[] { 4 }));
            Assert.Equal(0, db.AddImageRow(null));
            Assert.Null(db.GetImageData(0));

            EcEsiCacheDb.DeviceRow drive = db.FindByVendorIdProductCodeRevisionNo(0xABC, 0x22001, 2);
            Assert.Equal((2, false), (drive.DeviceId, drive.IsSci));
            Assert.Null(db.FindByVendorIdProductCodeRevisionNo(0xABC, 0x22001, 3));
            Assert.Equal("TwoDevices.xml", drive.FileRow.FileName);
            Assert.Same(db.Vendor[0], drive.VendorRow);
            Assert.Same(db.Group[0], drive.GroupRow);
            Assert.Equal(new byte[] { 1, 2, 3 }, drive.GetImageData(drive.ImageId));
            Assert.True(db.ContainsGroup("ExampleDrive", 0xABC));
            Assert.False(db.ContainsGroup("ExampleDrive", 0xABD));
        }

        [Fact]
        public void NameTypeGetText_TakesTheLanguageThenEnglishThenTheFirst()
        {
            var names = new[] { new NameType { LcId = 1031, Text = "Antrieb" }, new NameType { LcId = 1033, Text = "Drive" } };
            Assert.Equal("Antrieb", NameType.GetText(names, 1031));
            Assert.Equal("Drive", NameType.GetText(names, 1036));
            Assert.Equal("Antrieb", NameType.GetText(names.Take(1).ToArray(), 1036));
            Assert.Null(NameType.GetText(new NameType[0], 1033));
        }

        [Fact]
        public void CacheFile_KeepsRowsIdsAndLanguagesThroughTheSerializer()
        {
            var memory = new MemoryStream();
            SyvoLioTypeSerializer.Instance.Serialize(memory, Catalogue(), false);
            memory.Position = 0;
            var db = (EcEsiCacheDb)SyvoLioTypeSerializer.Instance.Deserialize(memory, typeof(EcEsiCacheDb));

            Assert.Equal(new[] { (1, true), (2, false) }, db.Device.Select(d => (d.DeviceId, d.IsSci)));
            Assert.Equal(new byte[] { 1, 2, 3 }, db.GetImageData(1));
            Assert.Equal("Example Automation", NameType.GetText(db.FindByVendorId(0xABC).VendorName, 1033));
            Assert.Equal("Beispiel", NameType.GetText(db.Vendor[0].VendorName, 1031));
            Assert.Equal(3, db.NewDeviceRow().DeviceId);
            Assert.Equal(2, db.NewFileRow().FileId);
        }
    }
}
