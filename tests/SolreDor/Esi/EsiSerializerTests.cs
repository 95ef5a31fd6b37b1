using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;
using Tests.Support;
using Xunit;
using XsdEsiFile = SolreDor.Xsd.Esi.EcEsiFile;

namespace Tests.SolreDor.Esi
{
    /// <summary>
    /// The serializer variant of the ESI reader (J3): TwoDevices.xml read into EtherCATInfo, and the
    /// conversions of Xsd.Esi.EcEsiFile that run without the string table.
    /// </summary>
    public class EsiSerializerTests
    {
        private static readonly string EsiPath = Paths.Examples("esi/TwoDevices.xml");

        private static EtherCATInfo Read(Stream stream)
        {
            return (EtherCATInfo)SyvoLioTypeSerializer.Instance.Deserialize(stream, typeof(EtherCATInfo));
        }

        private static EtherCATInfo ReadFile()
        {
            using (var stream = File.OpenRead(EsiPath)) return Read(stream);
        }

        private static object Convert(string method, params object[] args)
        {
            MethodInfo m = typeof(XsdEsiFile).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return m.Invoke(new XsdEsiFile(), args);
        }

        [Fact]
        public void Load_StopsAtTheStringTableInTheGuardOfLoadContent()
        {
            // The slave cache's entry (ParseEsiSlave) passes the file's bytes; a config device can't be
            // built without the table, and Load reaches LoadContent before using it.
            byte[] bytes = File.ReadAllBytes(EsiPath);
            Exception ex = Record.Exception(() => new XsdEsiFile().Load(null, bytes, true));

            var frames = TableStop.Assert(ex, typeof(XsdEsiFile), "LoadContent");
            Assert.Equal(typeof(byte[]), ((MethodInfo)frames[0].GetMethod()).GetParameters()[0].ParameterType);
            Assert.Equal("Load", frames[1].GetMethod().Name);
            Assert.Equal(typeof(XsdEsiFile), frames[1].GetMethod().DeclaringType);
        }

        [Fact]
        public void Serializer_ReadsVendorDevicesSyncManagersPdosAndDcOpModes()
        {
            EtherCATInfo info = ReadFile();

            Assert.Equal(0xABCu, EcXmlUtility.ParseHexUInt32(info.Vendor.Id));
            Assert.Equal("Example Automation", info.Vendor.Name.Single().Value);
            Assert.Equal("1033", info.Vendor.Name.Single().LcId);
            Assert.Equal(new[] { "ExampleIo", "ExampleDrive" }, info.Descriptions.Groups.Select(g => g.Type));
            Assert.Equal(new[] { "EA-DIO88", "EA-SD200" }, info.Descriptions.Devices.Select(d => d.Type.Value));

            EtherCATInfoDescriptionsDevice io = info.Descriptions.Devices[0];
            Assert.Equal(0x11010u, EcXmlUtility.ParseHexUInt32(io.Type.ProductCode));
            Assert.Equal(0x10000u, EcXmlUtility.ParseHexUInt32(io.Type.RevisionNo));
            Assert.True(io.Type.CheckRevisionNoSpecified);
            Assert.Equal(DeviceTypeTypeCheckRevisionNo.EQ_OR_G, io.Type.CheckRevisionNo);
            Assert.Equal("YY", io.Physics);
            Assert.Equal(2, io.Info.Port.Length);
            Assert.Equal(9000, io.Info.StateMachine.Timeout.SafeopOpTimeout);
            Assert.Equal(new[] { "Outputs", "Inputs" }, io.Sm.Select(s => s.Value));
            Assert.Equal(new[] { "#x0f00", "#x1000" }, io.Sm.Select(s => s.StartAddress));
            Assert.Equal("#x44", io.Sm[0].ControlByte);
            Assert.Equal(8, io.RxPdo.Single().Entry.Length);
            Assert.Equal(0, io.RxPdo[0].Sm);
            Assert.True(io.RxPdo[0].SmSpecified);
            Assert.Equal("#x1a00", io.TxPdo.Single().Index.Value);
            PdoTypeEntry input8 = io.TxPdo[0].Entry[7];
            Assert.Equal(("#x6000", "8", 1, "Input 8", "BOOL"), (input8.Index.Value, input8.SubIndex, input8.BitLen, input8.Name.Single().Value, input8.DataType.Value));
            DeviceTypeDCOpMode dcSync = io.Dc.OpMode[1];
            Assert.Equal(("DcSync", "#x0300", 1, true), (dcSync.Name, dcSync.AssignActivate, dcSync.CycleTimeSync0.Factor, dcSync.ShiftTimeSync0.Input));
            Assert.Null(io.Dc.OpMode[0].CycleTimeSync0);
            Assert.Null(io.Mailbox);

            EtherCATInfoDescriptionsDevice drive = info.Descriptions.Devices[1];
            Assert.Equal(new[] { "MBoxOut", "MBoxIn", "Outputs", "Inputs" }, drive.Sm.Select(s => s.Value));
            Assert.Equal("128", drive.Sm[1].DefaultSize);
            Assert.Equal(2, drive.RxPdo.Single().Sm);
            Assert.Equal(new[] { 16, 32, 8, 8 }, drive.TxPdo.Single().Entry.Select(e => e.BitLen));
            PdoTypeEntry gap = drive.RxPdo[0].Entry[3];
            Assert.Equal(("#x0", null, null, null), (gap.Index.Value, gap.SubIndex, gap.Name, gap.DataType));
            Assert.Equal(new[] { "DC", "FreeRun" }, drive.Dc.OpMode.Select(m => m.Name));
            Assert.False(drive.Dc.OpMode[0].ShiftTimeSync0.InputSpecified);
            DeviceTypeMailboxCoEInitCmd cmd = drive.Mailbox.CoE.InitCmd.Single();
            Assert.Equal(new[] { DeviceTypeMailboxCoEInitCmdTransition.PS }, cmd.Transition);
            Assert.Equal(("#x6060", "0"), (cmd.Index, cmd.SubIndex));
            Assert.Equal(new byte[] { 0x08 }, cmd.Data.Value);
            Assert.Equal(402, drive.Profile.Single().ProfileNo);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Serializer_WritesWhatItReadsBack(bool binary)
        {
            // binary: the EtherCAT_bin cache form (recognised by its first byte); XML: ESI write-out.
            var memory = new MemoryStream();
            SyvoLioTypeSerializer.Instance.Serialize(memory, ReadFile(), binary);
            Assert.Equal(binary ? 0x00 : (int)'<', memory.ToArray()[0]);

            memory.Position = 0;
            EtherCATInfo copy = Read(memory);

            Assert.Equal("#x00000ABC", copy.Vendor.Id);
            EtherCATInfoDescriptionsDevice drive = copy.Descriptions.Devices[1];
            Assert.Equal("#x00022001", drive.Type.ProductCode);
            Assert.Equal(DeviceTypeTypeCheckRevisionNo.EQ_OR_G, drive.Type.CheckRevisionNo);
            Assert.Equal(new[] { "#x1000", "#x1080", "#x1100", "#x1180" }, drive.Sm.Select(s => s.StartAddress));
            Assert.Equal(new[] { "Controlword", "Target position", "Modes of operation", null },
                drive.RxPdo[0].Entry.Select(e => e.Name?.Single().Value));
            Assert.Equal(new[] { "#x0300", "#x0000" }, drive.Dc.OpMode.Select(m => m.AssignActivate));
            Assert.Equal(new byte[] { 0x08 }, drive.Mailbox.CoE.InitCmd[0].Data.Value);
            Assert.True(copy.Descriptions.Devices[0].Dc.OpMode[1].ShiftTimeSync0.Input);
        }

        [Fact]
        public void Conversions_CoeInitCommandsImportAndExportBack()
        {
            DeviceTypeMailboxCoEInitCmd[] xml = ReadFile().Descriptions.Devices[1].Mailbox.CoE.InitCmd;

            var commands = (List<EcEsiInfoCoeInitCommand>)Convert("ImportCoeInitCommands", new object[] { xml });
            EcEsiInfoCoeInitCommand cmd = commands.Single();
            Assert.Equal((0x6060u, 0u, false, (bool?)null), (cmd.Index, cmd.SubIndex, cmd.CompleteAccess, cmd.Fixed));
            Assert.Equal(new byte[] { 0x08 }, cmd.Data);
            Assert.Equal(new[] { EcEsiTransitionType.EPs }, cmd.Transition.ToArray());
            Assert.StartsWith("Modes of operation", cmd.Comment);

            cmd.Transition.Add(EcEsiTransitionType.EOs);
            var back = ((DeviceTypeMailboxCoEInitCmd[])Convert("ExportCoeInitCommands", commands)).Single();
            Assert.Equal(("#x00006060", "0", false, false), (back.Index, back.SubIndex, back.CompleteAccessSpecified, back.FixedSpecified));
            Assert.Equal(new[] { DeviceTypeMailboxCoEInitCmdTransition.PS, DeviceTypeMailboxCoEInitCmdTransition.OS }, back.Transition);
            Assert.Equal(new byte[] { 0x08 }, back.Data.Value);
        }

        [Fact]
        public void Conversions_DcOpModesSplitAssignActivateAndKeepSyncTimes()
        {
            DeviceTypeDCOpMode[] xml = ReadFile().Descriptions.Devices[0].Dc.OpMode;

            var modes = (List<EcEsiInfoDcOpMode>)Convert("DcOpModesFromXml", xml, new EcEsiInfoDc(null));
            EcEsiInfoDcOpMode dcSync = modes[1];
            Assert.Equal(("DcSync", (byte)0x03, (byte)0x00), (dcSync.Name, dcSync.RegSyncControl, dcSync.RegLatch));
            Assert.Equal((0u, 1, 0, (int?)null, true), (dcSync.CycleTimeSync0, dcSync.FactorCycleTimeSync0, dcSync.ShiftTimeSync0, dcSync.FactorShiftTimeSync0, dcSync.InputShiftTimeSync0));
            Assert.Null(modes[0].CycleTimeSync0);
            Assert.Null(modes[0].ShiftTimeSync0);

            dcSync.RegLatch = 0x30;
            var back = (DeviceTypeDCOpMode[])Convert("DcOpModesToXml", modes);
            Assert.Equal(new[] { "#x00000000", "#x00000330" }, back.Select(m => m.AssignActivate));
            Assert.Equal((1, true, true, true), (back[1].CycleTimeSync0.Factor, back[1].CycleTimeSync0.FactorSpecified, back[1].ShiftTimeSync0.Input, back[1].ShiftTimeSync0.InputSpecified));
            Assert.False(back[1].ShiftTimeSync0.FactorSpecified);
            Assert.Null(back[0].CycleTimeSync0);
        }

        [Fact]
        public void DcOpModeSyncManager_ReadsItsPdosAndWritesThemBack()
        {
            var sm = new EcEsiInfoDcOpMode.Sm();
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<Sm No=\"3\"><Pdo OSFac=\"2\">#x1A00</Pdo><Pdo>#x1A01</Pdo></Sm>");
            sm.DeserializeXml(null, doc.DocumentElement.CreateNavigator());
            Assert.Equal(new[] { (0x1A00u, (int?)2), (0x1A01u, (int?)null) }, sm.Pdos.Select(p => (p.Index, p.OsFac)));

            var text = new StringWriter();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true })) sm.SerializeXml(writer);
            Assert.Equal("<Sm No=\"3\"><Pdo OSFac=\"2\">6656</Pdo><Pdo>6657</Pdo></Sm>", text.ToString());
        }

        [Fact]
        public void Conversions_ReadHexVendorIdsAndFlagAttributesAsTheFormatWritesThem()
        {
            var classes = (List<EcEsiInfoModuleClass>)Convert("FromModuleClassArray", new object[] { new object[] { new SlotTypeModuleClass { VendorId = "#x00000ABC" } } });
            Assert.Equal(0xABCu, classes.Single().VendorId);

            var flags = (EcEsiInfoOdFlags)Convert("ToEcFlags", new ObjectTypeFlags { Attribute = "#x10" });
            Assert.Equal(16u, flags.Attribute);
        }
    }
}
