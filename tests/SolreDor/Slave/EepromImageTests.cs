using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using SolreDor;
using SolreDor.Xml.Esi;
using Tests.SolreDor.Esi;
using Tests.Support;
using Xunit;

namespace Tests.SolreDor.Slave
{
    /// <summary>
    /// The binary core of the EEPROM (SII) image job (J9): the 128-byte header, the categories and
    /// their order, the bit fields inside them, the checksum and the validity rule.
    /// </summary>
    public class EepromImageTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "slave-sii-" + Guid.NewGuid().ToString("N"));

        public EepromImageTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        // ---- an image written by hand after the SII layout ----

        private static byte[] Header(uint vendor = 0xABC, uint product = 0x1234)
        {
            var w = new BinaryWriter(new MemoryStream());
            w.Write(new byte[] { 0x05, 0x0E, 0x00, 0xCC, 0x88, 0x13, 0x00, 0x00 }); // PDI control and configuration
            w.Write((ushort)0x0102);                                                 // station alias
            w.Write(0x06050403u);                                                    // reserved
            w.Write((ushort)0x00B2);                                                 // checksum
            w.Write(vendor); w.Write(product); w.Write(0x00010002u); w.Write(0x00000099u);
            w.Write(new byte[8]);                                                    // (not used)
            w.Write(new byte[] { 0x00, 0x10, 0x80, 0x00, 0x80, 0x10, 0x80, 0x00 });  // bootstrap mailboxes
            w.Write((ushort)0x1000); w.Write((ushort)128); w.Write((ushort)0x1080); w.Write((ushort)128);
            w.Write((ushort)0x000C);                                                 // mailbox protocols CoE, FoE
            w.Write(Enumerable.Range(0, 66).Select(i => (byte)i).ToArray());         // the rest of the header
            w.Write((ushort)7);                                                      // size: 8 kbit - 1
            w.Write((ushort)1);                                                      // version
            return ((MemoryStream)w.BaseStream).ToArray();
        }

        /// <summary>Category header (type, length in words), then the data padded to a word with 0xFF.</summary>
        private static byte[] Cat(ushort type, params byte[] data)
        {
            var bytes = new List<byte>(BitConverter.GetBytes(type));
            bytes.AddRange(BitConverter.GetBytes((ushort)((data.Length + 1) / 2)));
            bytes.AddRange(data);
            if (data.Length % 2 == 1) bytes.Add(0xFF);
            return bytes.ToArray();
        }

        private static byte[] Strings(params string[] texts)
        {
            var data = new List<byte> { (byte)texts.Length };
            foreach (string text in texts)
            {
                byte[] b = Encoding.GetEncoding(1252).GetBytes(text);
                data.Add((byte)b.Length);
                data.AddRange(b);
            }
            return Cat(10, data.ToArray());
        }

        /// <summary>The general category; the ports are one nibble each, by default MII, unused, MII, unused.</summary>
        private static byte[] General(ushort ports = 0x0101)
        {
            var g = new byte[32];
            g[2] = 1; g[3] = 2;          // name and type string index
            g[4] = 12;
            g[5] = 0x0D;                 // CoE with PDO assign and PDO configuration
            g[6] = 0x01;                 // FoE
            g[11] = 0x10 | 0x02;         // DC, safety
            g[12] = 100;                 // E-bus current
            g[16] = (byte)ports; g[17] = (byte)(ports >> 8);
            g[18] = 0x01; g[19] = 0x13;  // profile
            return Cat(30, g);
        }

        private static readonly byte[] Fmmus = Cat(40, 1, 2, 3);

        private static readonly byte[] SyncManagers = Cat(41,
            0x00, 0x10, 0x80, 0x00, 0x26, 0x00, 0x01, 0x01,     // mailbox out, enabled
            0x80, 0x10, 0x80, 0x00, 0x22, 0x00, 0x01, 0x02,     // mailbox in
            0x00, 0x11, 0x02, 0x00, 0x64, 0x00, 0x04, 0x03,     // outputs, virtual
            0x80, 0x11, 0x03, 0x00, 0x20, 0x00, 0x09, 0x04);    // inputs, enabled and OP only

        private static readonly byte[] TxPdos = Cat(50,
            0x00, 0x1A, 2, 3, 0, 0, 0x11, 0x00,                 // 0x1A00, 2 entries, SM3, mandatory and fixed
            0x00, 0x60, 1, 0, 16, 1, 0, 0,                      //   0x6000:01, 1 bit
            0x00, 0x00, 0, 0, 0, 7, 0, 0,                       //   padding, 7 bits
            0x01, 0x1A, 1, 3, 0, 0, 0x00, 0x0E,                 // 0x1A01, optional, exclusive, dynamic
            0x10, 0x60, 1, 0, 16, 16, 0, 0);                    //   0x6010:01, 16 bits

        private static readonly byte[] RxPdos = Cat(51,
            0x00, 0x16, 1, 2, 0, 0, 0x20, 0x00,                 // 0x1600, SM2, virtual
            0x00, 0x70, 1, 0, 8, 8, 0, 0);                      //   0x7000:01, 8 bits

        private static readonly byte[] Flags = Cat(43, 0x01, 0x02);

        private static readonly byte[] Dc = Cat(60,
            0x40, 0x42, 0x0F, 0x00, 0x10, 0x27, 0x00, 0x00, 0x20, 0x4E, 0x00, 0x00,
            0x02, 0x00, 0x00, 0x03, 0x01, 0x00, 3, 0, 0, 0, 0, 0);

        private static byte[] Image(params byte[][] parts)
        {
            return parts.SelectMany(p => p).ToArray();
        }

        /// <summary>The image as the serializer writes it: the categories in their fixed order, then 0xFF up to the size.</summary>
        private static byte[] Canonical()
        {
            byte[] image = Image(Header(), Cat(1, 0xA1, 0xA2), Cat(2048, 0xB1, 0xB2, 0xB3),
                Strings("EX1234", "Example IO", "Ausgänge"), General(), Fmmus, SyncManagers, TxPdos, RxPdos, Flags, Dc);
            return image.Concat(Enumerable.Repeat((byte)0xFF, 1024 - image.Length)).ToArray();
        }

        private string Write(string name, byte[] bytes)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        [Fact]
        public void Test_WritesTheImageBackInCategoryOrder_ThenStopsAtTheTableWhenCreatingTheSlave()
        {
            // Categories out of order, an unknown category (20) and a second vendor category 2048
            // (the first is kept), without the 0xFF fill: the round trip writes the canonical image.
            byte[] shuffled = Image(Header(), General(), Cat(20, 0xEE, 0xEE), Cat(2048, 0xB1, 0xB2, 0xB3), Strings("EX1234", "Example IO", "Ausgänge"),
                Dc, SyncManagers, Cat(1, 0xA1, 0xA2), Fmmus, Flags, RxPdos, TxPdos, Cat(2048, 0xC1, 0xC2), new byte[] { 0xFF, 0xFF, 0xFF, 0xFF });
            string file = Write("shuffled.bin", shuffled);
            // The device is only handed on to CreateSlave, after the pure round trip; a real one
            // can't be built without the table.
            var device = (SyvoLioDevice)FormatterServices.GetUninitializedObject(typeof(SyvoLioDevice));

            Exception ex = Record.Exception(() => EcEsiToEeprom.Test(device, file));

            Assert.Equal(Canonical(), File.ReadAllBytes(file + ".netonly"));
            var frames = TableStop.Assert(ex, typeof(SyvoLioSlave), "CreateSlave");
            Assert.Equal(new[] { "CreateSlave", "TestEngineRoundTrip", "Test" }, frames.Skip(1).Take(3).Select(f => f.GetMethod().Name));

            // The folder test takes the images and leaves the description files beside them alone.
            File.Delete(file + ".netonly");
            File.Copy(Paths.Examples("esi/TwoDevices.xml"), Path.Combine(dir, "TwoDevices.xml"));
            ex = Record.Exception(() => EcEsiToEeprom.TestDir(device, dir));
            Assert.Equal(Canonical(), File.ReadAllBytes(file + ".netonly"));
            Assert.False(File.Exists(Path.Combine(dir, "TwoDevices.xml.netonly")));
            TableStop.Assert(ex, typeof(SyvoLioSlave), "CreateSlave");
        }

        [Theory]
        [InlineData(new byte[] { 0x05, 0x0E, 0x00, 0xCC, 0x88, 0x13, 0x00, 0x00 }, (ushort)0x0000, 0x00000000u, 0xB2)]
        [InlineData(new byte[] { 0x80, 0x0E, 0x00, 0xCC, 0x88, 0x13, 0xFF, 0x00 }, (ushort)0x3412, 0x00000000u, 0xDD)]
        [InlineData(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 }, (ushort)0x0000, 0x01000000u, 0x37)]
        public void Checksum_IsCrc8Poly07Start0xFFOverTheFirst14Bytes(byte[] pdiConfig, ushort alias, uint reserved, int crc)
        {
            // FromSlave fills these three fields and calls FinalizingRead; the image class is
            // private, and a slave can't be built without the table.
            Type imageType = typeof(EcEsiToEeprom).GetNestedType("EepromImage", BindingFlags.NonPublic);
            object image = Activator.CreateInstance(imageType, true);
            imageType.GetProperty("PdiConfig").SetValue(image, pdiConfig);
            imageType.GetProperty("StationAlias").SetValue(image, alias);
            imageType.GetProperty("ReservedField").SetValue(image, reserved);

            imageType.GetMethod("FinalizingRead", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(image, null);

            Assert.Equal((ushort)crc, imageType.GetProperty("Checksum").GetValue(image));
        }

        public static IEnumerable<object[]> InvalidImages()
        {
            yield return new object[] { "empty", new byte[0] };
            yield return new object[] { "header only", Header() };
            yield return new object[] { "vendor 0", Image(Header(vendor: 0), Strings("EX1234"), General()) };
            yield return new object[] { "product 0", Image(Header(product: 0), Strings("EX1234"), General()) };
            yield return new object[] { "no strings", Image(Header(), General()) };
            yield return new object[] { "port 0 unused", Image(Header(), Strings("EX1234"), General(ports: 0x0010)) };
            yield return new object[] { "strings cut short", Image(Header(), Cat(10, 3, 6, 0x45, 0x58), General()) };
        }

        [Theory]
        [MemberData(nameof(InvalidImages))]
        public void CreateSlaveAndEsiFromEeprom_RejectAnImageThatIsNotValid(string what, byte[] bytes)
        {
            string file = Write("invalid.bin", bytes);

            Assert.Null(EcEsiToEeprom.CreateSlaveFromEeprom(null, bytes));
            Assert.False(EcEsiToEeprom.CreateEsiFromBin(null, file, Path.Combine(dir, "invalid.xml")), what);
        }

        [Fact]
        public void CreateEsiFromBin_ValidImageStopsAtTheTableWhenBuildingTheEsiDevice()
        {
            string file = Write("valid.bin", Canonical());

            Exception ex = Record.Exception(() => EcEsiToEeprom.CreateEsiFromBin(null, file, Path.Combine(dir, "valid.xml")));

            var frames = TableStop.Assert(ex, typeof(EcEsiConfigDevice), ".ctor");
            Assert.Equal(new[] { "BuildSlaveConfig", "BuildSlaveConfig", "CreateEsiFromBin" }, frames.Skip(1).Take(3).Select(f => f.GetMethod().Name));
        }
    }
}
