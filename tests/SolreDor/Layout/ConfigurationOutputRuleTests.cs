using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using App.Options;
using SolreDor;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;
using Xunit;

namespace Tests.SolreDor.Layout
{
    /// <summary>
    /// Rules of the configuration output that run without the hidden string table: the bit
    /// cursors of the process-image layout and the ENI elements of cyclic frames, slaves, DC and
    /// the process image. The layout pass itself, the frame commands (CyclicFrameSource names each
    /// command from the table), pagination, offset relocation and sync-unit assignment all need a
    /// LayoutContext, whose constructor reaches the table.
    /// </summary>
    public class ConfigurationOutputRuleTests
    {
        // ---- bit cursors of the layout ----

        [Theory]
        [InlineData(3, 2, false, 3, 24)]    // data only: the end is rounded to a byte
        [InlineData(3, 2, true, 88, 120)]   // framed: 10-byte command header before, 2-byte working counter after
        [InlineData(16, 0, true, 96, 112)]
        public void Reserving_a_field_returns_its_start_bit_and_moves_the_cursor_past_it(int from, int bytes, bool framed, int start, int end)
        {
            var cursor = new ProcessImageBuilder.OffsetTracker();
            cursor.SetOffset((uint)from);

            Assert.Equal((uint)start, cursor.Reserve((uint)bytes, framed));
            Assert.Equal((uint)end, cursor.GetOffset());
        }

        [Theory]
        [InlineData(0, 40, 48, 100)]   // inputs: Primary cursor only
        [InlineData(1, 100, 40, 108)]  // outputs: Secondary cursor only
        [InlineData(2, 100, 108, 108)] // inputs and outputs in one command: both, from the further one
        public void Entry_is_placed_on_the_cursor_of_its_direction(int direction, int start, int primary, int secondary)
        {
            var cursors = new ProcessImageBuilder.CursorSet();
            cursors.Primary.SetOffset(40);
            cursors.Secondary.SetOffset(100);
            var entry = new ProcessImageBuilder.OffsetTracker();

            cursors.ApplyArea((SortOrder)direction, entry);
            Assert.Equal((uint)start, entry.GetOffset());
            entry.Advance(8);
            cursors.RestoreArea((SortOrder)direction, entry);

            Assert.Equal(new[] { (uint)primary, (uint)secondary }, new[] { cursors.Primary.GetOffset(), cursors.Secondary.GetOffset() });
        }

        [Fact]
        public void Second_pass_starts_on_the_byte_after_the_furthest_point_either_cursor_reached()
        {
            var cursors = new ProcessImageBuilder.CursorSet();
            cursors.Primary.SetOffset(13);
            cursors.Secondary.SetOffset(30);
            cursors.UpdateAllMax();
            cursors.Primary.SetOffset(0);
            cursors.Secondary.SetOffset(0);
            cursors.UpdateAllMax();

            cursors.RestoreAll();

            Assert.Equal(new uint[] { 16, 32 }, new[] { cursors.Primary.GetOffset(), cursors.Secondary.GetOffset() });
            Assert.Equal(32u, ProcessImageBuilder.OffsetTracker.MaxOf(cursors.Primary, cursors.Secondary));
        }

        // ---- ENI elements ----

        static XElement Write(Action<XmlWriter, SyvoLioSerializationInfo> generate, bool specV100 = false)
        {
            var info = new SyvoLioSerializationInfo { EniFile = new global::SolreDor.Xml.Eni.SyvoLioFile { CompatibleToEniSpecV100 = specV100 } };
            var text = new StringBuilder("<root>");
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                generate(writer, info);
            }
            return XElement.Parse(text.Append("</root>").ToString());
        }

        static string[] Names(XElement element) => element.Elements().Select(e => e.Name.LocalName).ToArray();

        [Fact]
        public void Cyclic_command_is_addressed_logically_or_by_station_and_carries_data_or_its_length()
        {
            var frame = new SyvoLioCyclicFrame();
            frame.Commands.Add(new SyvoLioCyclicCommand
            {
                MsuComment = "sync unit 1--a", Cmd = SyvoLioCommandType.ELrw, Addr = 0x10000, DataLength = 6, Cnt = 3, InputOffs = 26, OutputOffs = 26,
                States = { SyvoLioStateType.ESafeop, SyvoLioStateType.EOp },
            });
            frame.Commands.Add(new SyvoLioCyclicCommand { Cmd = SyvoLioCommandType.EBrd, Adp = 0, Ado = 0x130, Data = new byte[] { 0x08, 0x00 }, DataLength = 2 });
            var task = new SyvoLioCyclicTask { TaskId = "1", CycleTime = 1000 };
            task.Frames.Add(frame);

            XElement cyclic = Write(task.GenerateXml).Element("Cyclic");

            Assert.Equal(new[] { "CycleTime", "TaskId", "Frame" }, Names(cyclic));
            XElement xmlFrame = cyclic.Element("Frame");
            Assert.Equal("sync unit 1-a", xmlFrame.Nodes().OfType<XComment>().Single().Value);
            XElement[] cmds = xmlFrame.Elements("Cmd").ToArray();
            Assert.Equal(new[] { "State", "State", "Cmd", "Addr", "DataLength", "Cnt", "InputOffs", "OutputOffs" }, Names(cmds[0]));
            Assert.Equal(new[] { "SAFEOP", "OP", "12", "65536", "6", "3", "26", "26" }, cmds[0].Elements().Select(e => e.Value));
            Assert.Equal(new[] { "Cmd", "Adp", "Ado", "Data" }, Names(cmds[1]));
            Assert.Equal(new[] { "7", "0", "304", "0800" }, cmds[1].Elements().Select(e => e.Value));
        }

        [Fact]
        public void Slave_element_gives_16_bit_position_address_and_process_data_only_inside_a_logical_frame()
        {
            var slave = new SyvoLioEniSlave { Name = "Term 2", PhysAddr = 1002, AutoIncAddr = -1, VendorId = 0xABC, ProductCode = 0x12345678, RevisionNo = 0x10001 };
            XElement info = Write(slave.GenerateXml).Element("Slave").Element("Info");
            Assert.Equal(new[] { "Name", "PhysAddr", "AutoIncAddr", "VendorId", "ProductCode", "RevisionNo", "SerialNo" }, Names(info));
            Assert.Equal(new[] { "Term 2", "1002", "65535" }, info.Elements().Take(3).Select(e => e.Value));
            Assert.Null(Write(slave.GenerateXml).Element("Slave").Element("ProcessData"));

            slave.Recv.Add(new SyvoLioProcessDataRange { BitStart = 8, BitLength = 16 });
            slave.Send.Add(new SyvoLioProcessDataRange { BitStart = 0, BitLength = 8 });
            slave.PreviousPorts.Add(new SyvoLioPreviousPort { Selected = true, Port = SyvoLioPortNumber.EPortB, PhysAddr = 1001 });
            slave.PreviousPorts.Add(new SyvoLioPreviousPort { Port = SyvoLioPortNumber.EPortUndef, PhysAddr = 1000 });
            XElement xml = Write(slave.GenerateXml).Element("Slave");

            Assert.Equal(new[] { "Info", "ProcessData", "PreviousPort" }, Names(xml));
            Assert.Equal(new[] { "Send", "Recv" }, Names(xml.Element("ProcessData")));
            Assert.Equal(new[] { "8", "16" }, xml.Element("ProcessData").Element("Recv").Elements().Select(e => e.Value));
            XElement port = xml.Element("PreviousPort");
            Assert.Equal("1", (string)port.Attribute("Selected"));
            Assert.Equal(new[] { "B", "1001" }, port.Elements().Select(e => e.Value));
        }

        [Theory]
        [InlineData(false, "<DC><PotentialReferenceClock>true</PotentialReferenceClock></DC>")]
        [InlineData(true, "")]
        public void Slave_without_distributed_clock_tells_only_whether_it_could_be_the_reference(bool specV100, string expected)
        {
            var dc = new SyvoLioDc { DcSupported = true, PotentialReferenceClock = true, CycleTime0 = 1000000 };
            Assert.Equal(expected, string.Concat(Write(dc.GenerateXml, specV100).Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting))));
        }

        [Fact]
        public void Process_image_lists_input_then_output_variables_with_bit_offsets()
        {
            var image = new SyvoLioProcessImage { InputByteSize = 4, OutputByteSize = 2 };
            image.Inputs.Add(new SyvoLioProcessImageVariable { Name = "Term 1.Status", DataType = "UINT16", BitSize = 16, BitOffs = 16 });
            image.Outputs.Add(new SyvoLioProcessImageVariable { Name = "Term 2.Out", BitSize = 1, BitOffs = 3 });

            XElement xml = Write(image.GenerateXml).Element("ProcessImage");

            Assert.Equal(new[] { "Inputs", "Outputs" }, Names(xml));
            Assert.Equal(new[] { "4", "Term 1.StatusUINT161616" }, xml.Element("Inputs").Elements().Select(e => e.Value));
            XElement output = xml.Element("Outputs").Element("Variable");
            Assert.Equal(new[] { "Name", "BitSize", "BitOffs" }, Names(output));
            Assert.Equal("2", xml.Element("Outputs").Element("ByteSize").Value);
        }
    }
}
