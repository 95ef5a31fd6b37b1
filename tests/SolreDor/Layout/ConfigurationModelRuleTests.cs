using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using EniExport;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using Xunit;

namespace Tests.SolreDor.Layout
{
    /// <summary>
    /// Rules of the configuration model that run without the hidden string table: bit offsets of
    /// PDO entries, sync-manager sizes, PDO ordering, alignment, and the process-data blocks
    /// (ranges and category entries) the layout and the FMMU commands are built from.
    /// LayoutContext and LayoutItem themselves cannot be built: their constructors reach the table.
    /// </summary>
    public class ConfigurationModelRuleTests
    {
        internal static Pdo2 Pdo(SortOrder direction, uint index, uint? syncManager, params uint[] entryBits)
        {
            var pdo = new Pdo2(direction) { PdoIndex = index, SyncManagerIndex = syncManager };
            foreach (uint bits in entryBits)
            {
                pdo.Entries.Add(new PdoEntry2 { Index = 0x6000, SubIndex = (uint)pdo.Entries.Count + 1, BitLen = bits });
            }
            pdo.RecalculateLength();
            return pdo;
        }

        static EcEsiInfoPdo EsiPdo(EcEsiPdoType type, uint index, uint? sm, params uint[] entryBits)
        {
            var esi = new EcEsiInfoPdo(type) { Index = index, Sm = sm, Name = new EcEsiText("Channel") };
            foreach (uint bits in entryBits)
            {
                esi.PdoEntries.Add(new EcEsiInfoPdoEntry { Index = 0x7000, Subindex = (uint)esi.PdoEntries.Count + 1, BitLen = bits, Datatype = "UINT" + bits });
            }
            return esi;
        }

        // ---- bit offsets ----

        [Fact]
        public void Entry_bit_offsets_are_packed_in_mapping_order_and_follow_the_pdo_start_bit()
        {
            Pdo2 pdo = EcPdoBase.Create(null, EsiPdo(EcEsiPdoType.EInput, 0x1A00, 3u, 16, 1, 7, 32));

            Assert.Equal(new uint[] { 0, 16, 17, 24 }, pdo.Entries.Select(e => e.BitOffset));
            Assert.Equal(56u, pdo.BitLength);
            Assert.Equal(3u, pdo.SyncManagerIndex);
            Assert.Equal(new uint[] { 0x7000, 0x7000, 0x7000, 0x7000 }, pdo.Entries.Select(e => e.Index));
            Assert.Equal("UINT7", pdo.Entries[2].DataType);

            pdo.StartBit = 40;
            Assert.Equal(new uint[] { 40, 56, 57, 64 }, pdo.Entries.Select(e => e.BitOffset));
        }

        [Theory]
        [InlineData(0x1600, false)]
        [InlineData(0x17FF, false)]
        [InlineData(0x1A00, true)]
        [InlineData(0x1A05, true)]
        public void Pdo_direction_follows_the_rx_and_tx_index_ranges(int index, bool input)
        {
            EcEsiInfoPdo esi = EsiPdo(input ? EcEsiPdoType.EInput : EcEsiPdoType.EOutput, (uint)index, null, 8);
            Assert.Equal(input ? SortOrder.Ascending : SortOrder.Descending, EcPdoBase.Create(null, esi).Direction);
        }

        // ---- sync-manager sizes ----

        [Theory]
        [InlineData(2, 3)]  // 16 + 1 bits of outputs: rounded up to 3 bytes
        [InlineData(3, 1)]  // 8 bits of inputs
        [InlineData(0, 0)]  // mailbox sync manager: no PDOs
        public void Sync_manager_length_is_the_bytes_of_the_pdos_assigned_to_it(int syncManager, int bytes)
        {
            var pdos = new List<Pdo2>
            {
                Pdo(SortOrder.Descending, 0x1600, 2u, 16),
                Pdo(SortOrder.Descending, 0x1601, 2u, 1),
                Pdo(SortOrder.Ascending, 0x1A00, 3u, 8),
                Pdo(SortOrder.Ascending, 0x1A01, null, 32),
            };
            Assert.Equal((uint)bytes, EcPdoBase.A(pdos, (uint)syncManager));
        }

        [Fact]
        public void Sync_manager_carries_data_only_from_pdos_of_its_own_direction()
        {
            var outputsOnSm2 = new List<Pdo2> { Pdo(SortOrder.Descending, 0x1600, 2u, 16) };
            var inputSm = new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Fatal };
            var outputSm = new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Warning };

            Assert.Equal(0u, EcPdoBase.A(outputsOnSm2, inputSm, 2u));
            Assert.NotEqual(0u, EcPdoBase.A(outputsOnSm2, outputSm, 2u));
            Assert.Equal(0u, EcPdoBase.A(outputsOnSm2, outputSm, 3u));
        }

        [Fact]
        public void Sync_manager_of_a_kind_is_found_by_position_counting_empty_slots()
        {
            var list = new List<Slaves.CyclicTaskInfo>
            {
                new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Debug },       // mailbox out
                new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Information }, // mailbox in
                null,
                new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Warning },     // outputs
                new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Fatal },       // inputs
                new Slaves.CyclicTaskInfo(null) { Type = LogLevel.Fatal },
            };
            Assert.Equal(3, IDirectional.IndexOfType(list, LogLevel.Warning));
            Assert.Equal(4, IDirectional.IndexOfType(list, LogLevel.Fatal));
            Assert.Equal(-1, IDirectional.IndexOfType(list, LogLevel.Trace));
            Assert.Equal(-1, IDirectional.IndexOfType(null, LogLevel.Fatal));
        }

        // ---- PDO ordering ----

        [Fact]
        public void Pdos_are_ordered_by_sync_manager_then_index_keeping_equal_ones_and_unassigned_last()
        {
            Pdo2 in1 = Pdo(SortOrder.Ascending, 0x1A01, 3u, 8), out1 = Pdo(SortOrder.Descending, 0x1601, 2u, 8),
                free = Pdo(SortOrder.Descending, 0x1600, null, 8), out0 = Pdo(SortOrder.Descending, 0x1600, 2u, 8),
                in0 = Pdo(SortOrder.Ascending, 0x1A00, 3u, 8), out1Twin = Pdo(SortOrder.Descending, 0x1601, 2u, 16);
            var pdos = new List<Pdo2> { in1, out1, free, out0, in0, out1Twin };

            LayoutItem.ArrangePdos(pdos);

            Assert.Equal(new[] { out0, out1, out1Twin, in0, in1, free }, pdos);
        }

        [Theory]
        [InlineData("nothing", false)]
        [InlineData("entry index", true)]
        [InlineData("bit length", true)]
        [InlineData("pdo index", true)]
        [InlineData("count", true)]
        public void Pdo_list_is_replaced_only_when_the_new_one_differs(string change, bool replaced)
        {
            var target = new List<Pdo2> { Pdo(SortOrder.Ascending, 0x1A00, 3u, 16, 8), Pdo(SortOrder.Ascending, 0x1A01, 3u, 8) };
            List<Pdo2> kept = target.ToList();
            var source = new List<Pdo2> { Pdo(SortOrder.Ascending, 0x1A00, 3u, 16, 8), Pdo(SortOrder.Ascending, 0x1A01, 3u, 8) };
            switch (change)
            {
                case "entry index": source[0].Entries[1].Index = 0x6010; break;
                case "bit length": source[1].Entries[0].BitLen = 16; break;
                case "pdo index": source[1].PdoIndex = 0x1A02; break;
                case "count": source.RemoveAt(1); break;
            }

            Pdo2.UpdateIfChanged(source, target);

            Assert.Equal(replaced ? source : kept, target);
        }

        // ---- alignment ----

        [Theory]
        [InlineData("to8", 0, 0)]
        [InlineData("to8", 1, 8)]
        [InlineData("to8", 13, 16)]
        [InlineData("to8", 16, 16)]
        [InlineData("to16", 5, 16)]
        [InlineData("to16", 17, 32)]
        [InlineData("truncate8", 15, 8)]
        [InlineData("image1536", 100, 1536)]
        [InlineData("image1536", 1536, 1536)]
        [InlineData("image1536", 1537, 3072)]
        [InlineData("image0", 7, 7)]
        [InlineData("byteOffset", 23, 2)]
        [InlineData("byteOffset", 24, 3)]
        public void Bit_and_byte_alignment(string rule, int value, int expected)
        {
            uint v = (uint)value;
            uint result;
            switch (rule)
            {
                case "to8": result = AlignmentHelper.AlignTo8(v); break;
                case "to16": result = AlignmentHelper.AlignTo16(v); break;
                case "truncate8": result = AlignmentHelper.TruncateTo8(v); break;
                case "image1536": result = AlignmentHelper.AlignUpChecked(v, 1536u); break;
                case "image0": result = AlignmentHelper.AlignUpChecked(v, 0u); break;
                default: result = new ProcessImageBuilder(null).AlignToFrame(v); break;
            }
            Assert.Equal((uint)expected, result);
        }

        // ---- ranges: what an FMMU of one sync manager maps ----

        [Fact]
        public void Range_gives_the_bits_of_chosen_sync_managers_and_packs_only_single_bits()
        {
            var range = new SlotRange(null, 0)
            {
                Pdos = { Pdo(SortOrder.Ascending, 0x1A00, 3u, 1, 1), Pdo(SortOrder.Ascending, 0x1A01, 3u, 1), Pdo(SortOrder.Ascending, 0x1A02, 5u, 1) },
            };
            Assert.Equal(3u, range.A(3));
            Assert.Equal(4u, range.A(new List<int> { 3, 5 }));
            Assert.Equal(3u, range.GetSyncManager());
            Assert.Equal(SortOrder.Ascending, range.Direction);
            Assert.Equal(1u, range.EntryBitLength);

            range.Pdos.Add(Pdo(SortOrder.Ascending, 0x1A03, 5u, 1, 16));
            Assert.Equal(16u, range.EntryBitLength);
            Assert.Equal(21u, range.BitLength);
        }

        [Theory]
        [InlineData(3, 0, 1)]  // inputs of the combined entry
        [InlineData(2, 0, 2)]  // outputs of the combined entry: its second range
        [InlineData(5, 1, 1)]
        [InlineData(7, -1, 0)]
        public void Fmmu_finds_the_range_holding_its_sync_manager(int syncManager, int entryIndex, int whichRange)
        {
            SlotRange inputs = new SlotRange(null, 0) { Pdos = { Pdo(SortOrder.Ascending, 0x1A00, 3u, 16) } };
            SlotRange outputs = new SlotRange(null, 0) { Pdos = { Pdo(SortOrder.Descending, 0x1600, 2u, 16) } };
            SlotRange other = new SlotRange(null, 1) { Pdos = { Pdo(SortOrder.Ascending, 0x1A10, 5u, 8) } };
            var entries = new List<CategoryEntry>();
            ProcessImageBuilder.AddEntryPair(entries, inputs, outputs, true);
            ProcessImageBuilder.AddEntryPair(entries, other, null, false);

            SlotRange found = LayoutPassBase.FindRuleFor(entries, syncManager);

            SlotRange expected = entryIndex < 0 ? null : whichRange == 1 ? entries[entryIndex].Range : entries[entryIndex].SecondRange;
            Assert.Same(expected, found);
        }

        // ---- category entries: command kind, working counter, size and offset ----

        [Theory]
        [InlineData(true, false, false, -1, 3, 1)]  // inputs alone: read (LRD), +1
        [InlineData(false, true, false, -1, 2, 1)]  // outputs alone: write (LWR), +1
        [InlineData(true, true, true, -1, 1, 3)]    // inputs and outputs in one entry: LRW, +3
        [InlineData(false, true, false, 1, 1, 2)]   // outputs in a group sent with LRW: +2
        [InlineData(true, false, false, 1, 1, 1)]   // inputs in a group sent with LRW: +1
        public void Entry_command_kind_and_working_counter_follow_its_directions(bool inputs, bool outputs, bool combine, int groupKind, int kind, int workingCounter)
        {
            var entries = new List<CategoryEntry>();
            ProcessImageBuilder.AddEntryPair(entries,
                inputs ? new SlotRange(null, 0) { Pdos = { Pdo(SortOrder.Ascending, 0x1A00, 3u, 8) } } : null,
                outputs ? new SlotRange(null, 0) { Pdos = { Pdo(SortOrder.Descending, 0x1600, 2u, 8) } } : null,
                combine);
            CategoryEntry entry = Assert.Single(entries);
            if (groupKind >= 0)
            {
                entry.Priority = (CodeSetTwo)groupKind;
            }

            Assert.Equal((CodeSetTwo)kind, entry.Priority);
            Assert.Equal(workingCounter, entry.GroupLength);
        }

        [Fact]
        public void Combined_entry_takes_the_longer_range_and_places_both_at_its_offset()
        {
            SlotRange inputs = new SlotRange(null, 0) { Pdos = { Pdo(SortOrder.Ascending, 0x1A00, 3u, 16, 8) } };
            SlotRange outputs = new SlotRange(null, 0) { Pdos = { Pdo(SortOrder.Descending, 0x1600, 2u, 8) } };
            var combined = new List<CategoryEntry>();
            ProcessImageBuilder.AddEntryPair(combined, inputs, outputs, true);

            CategoryEntry entry = Assert.Single(combined);
            Assert.Equal(24u, entry.Size);
            entry.Offset = 40;
            Assert.Equal(new uint[] { 40, 40 }, new[] { inputs.BitOffset, outputs.BitOffset });
            Assert.Same(entry, outputs.Owner);

            var separate = new List<CategoryEntry>();
            ProcessImageBuilder.AddEntryPair(separate, null, outputs, false);
            ProcessImageBuilder.AddEntryPair(separate, inputs, outputs, false);
            ProcessImageBuilder.AddEntryPair(separate, null, null, true);
            Assert.Equal(new[] { outputs, inputs, outputs }, separate.Select(e => e.Range));
            Assert.All(separate, e => Assert.Null(e.SecondRange));
            Assert.Equal(new uint[] { 8, 24, 8 }, separate.Select(e => e.Size));
        }

        [Fact]
        public void Module_profile_copy_owns_its_objects_and_a_moved_module_shifts_every_object_index()
        {
            var od = new EcEsiInfoOd();
            foreach (uint index in new uint[] { 0x6000, 0x6010 })
            {
                od.Objects.Add(index, new EcEsiInfoOdObject(od) { Index = index, Info = new EcEsiInfoOdObjectInfo() });
            }
            var copy = new EcEsiInfoProfile { ObjectDictionary = od }.DepthCopy();
            EcEsiInfoOdObject first = copy.ObjectDictionary.Objects[0x6000];
            first.Flags.PdoMapping = EcEsiInfoOdPdoMapping.ETxPdo;
            first.Info.DefaultValue = 1;
            first.Properties.Add(new EcEsiInfoOdProperty());
            Assert.Equal((EcEsiInfoOdPdoMapping.ENone, (ulong?)null, 0), (od.Objects[0x6000].Flags.PdoMapping, od.Objects[0x6000].Info.DefaultValue, od.Objects[0x6000].Properties.Count));

            // The module moves from slot 1 (objects at offset 0) to slot 2 (offset 0x10): 0x6000 takes the key 0x6010 still held.
            var module = new ModuleEntry2(2, null, null, "Module");
            var state = new U();
            state.A(copy);
            module.Profile(state);
            var from = new ModuleCollection.MappingSlot();
            var to = new ModuleCollection.MappingSlot();
            from.Index(1);
            to.Index(2);
            to.Offset(0x10);
            from.Direction(ModuleCollection.MappingSlot.PortDirection.Output);
            to.Direction(ModuleCollection.MappingSlot.PortDirection.Output);
            var slots = new List<ModuleCollection.MappingSlot> { from, to };
            typeof(ModuleCollection).GetMethod("RemapObjects", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(new ModuleCollection(null), new object[] { slots, module, 1u, 2u });

            Assert.Equal(new uint[] { 0x6010, 0x6020 }, copy.ObjectDictionary.Objects.Select(o => o.Value.Index));
            Assert.Equal(new uint[] { 0x6010, 0x6020 }, copy.ObjectDictionary.Objects.Keys);
        }
    }
}
