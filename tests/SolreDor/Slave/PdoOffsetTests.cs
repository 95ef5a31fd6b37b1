using System.Collections.Generic;
using System.Linq;
using App.Options;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;
using Xunit;

namespace Tests.SolreDor.Slave
{
    /// <summary>
    /// PDO entry bit offsets and lengths as the slave and gateway layer computes them from the
    /// description's PDOs (EcPdoBase.FromEsi, Pdo2.StartBit, SyvoLioSlavePdo.FromEcMaster).
    /// </summary>
    public class PdoOffsetTests
    {
        private static EcEsiInfoPdoEntry Entry(uint index, uint? subindex, uint bitLen, string dataType, string name)
        {
            return new EcEsiInfoPdoEntry { Index = index, Subindex = subindex, BitLen = bitLen, Datatype = dataType, Name = name == null ? null : new EcEsiText(name) };
        }

        private static List<EcEsiInfoPdo> DescriptionPdos()
        {
            var inputs = new EcEsiInfoPdo(EcEsiPdoType.EInput) { Index = 0x1A00, Sm = 3, Name = new EcEsiText("Status") };
            inputs.PdoEntries.Add(Entry(0x6000, 1, 1, "BOOL", "Ready"));
            inputs.PdoEntries.Add(Entry(0, null, 7, null, null));
            inputs.PdoEntries.Add(Entry(0x6000, 2, 16, "UINT16", "Value"));
            var outputs = new EcEsiInfoPdo(EcEsiPdoType.EOutput) { Index = 0x1600, Sm = 2, Name = new EcEsiText("Control") };
            outputs.PdoEntries.Add(Entry(0x7000, 1, 8, "UINT8", "Mode"));
            return new List<EcEsiInfoPdo> { inputs, outputs };
        }

        [Fact]
        public void FromEsi_PacksTheEntriesInMappingOrder_AndStartBitMovesThemIntoTheProcessImage()
        {
            List<Pdo2> pdos = EcPdoBase.FromEsi(null, DescriptionPdos()).ToList();

            Assert.Equal(new[] { SortOrder.Ascending, SortOrder.Descending }, pdos.Select(p => p.Direction).ToArray());
            Assert.Equal(new uint[] { 24, 8 }, pdos.Select(p => p.BitLength));
            Assert.Equal(new uint[] { 0, 1, 8 }, pdos[0].Entries.Select(e => e.BitOffset));
            Assert.Equal(new uint[] { 0x6000, 0, 0x6000 }, pdos[0].Entries.Select(e => e.Index));

            pdos[0].StartBit = 40;

            Assert.Equal(new uint[] { 40, 41, 48 }, pdos[0].Entries.Select(e => e.BitOffset));
            Assert.Equal(new uint[] { 0x6000, 0, 0x6000 }, pdos[0].Entries.Select(e => e.Index));
            Assert.Equal(new uint?[] { 1, null, 2 }, pdos[0].GetAllPdoEntriesOrdered().Select(e => e.Subindex));
        }

        [Fact]
        public void FromEcMaster_GatewayPdoKeepsDirectionLengthsAndEntryAddresses()
        {
            // The IO-Link and CANopen gateways turn the description's PDOs into editor PDOs this way.
            List<SyvoLioSlavePdo.Pdo> pdos = EcPdoBase.FromEsi(null, DescriptionPdos())
                .Select((p, i) => SyvoLioSlavePdo.FromEcMaster(p, i == 1)).ToList();

            Assert.Equal(new uint[] { 0x1A00, 0x1600 }, pdos.Select(p => p.Index));
            Assert.Equal(new[] { false, true }, pdos.Select(p => p.IsOutput));
            Assert.Equal(new uint?[] { 3, 2 }, pdos.Select(p => p.Sm));
            Assert.Equal(new uint[] { 24, 8 }, pdos.Select(p => p.BitLen));
            SyvoLioSlavePdo.PdoEntry[] entries = pdos[0].PdoEntries.ToArray();
            Assert.Equal(new[] { (0x6000u, (uint?)1u, 1u, "BOOL", "Ready"), (0u, null, 7u, null, null), (0x6000u, 2u, 16u, "UINT16", "Value") },
                entries.Select(e => (e.Index, e.Subindex, e.BitLen, e.Datatype, e.Name)));

            pdos[0].PdoEntries.RemoveAt(1);
            pdos[0].CalcBitLen();
            Assert.Equal(17u, pdos[0].BitLen);
        }
    }
}
