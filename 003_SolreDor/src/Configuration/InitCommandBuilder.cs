/*
 * Turns one slave's settings into an ordered list of InitCmdData commands, and holds the per-slave
 * objects those commands draw on. Generate first checks the layout pass, then refreshes InputSlots
 * and OutputSlots through CollectOffsets. BuildInitCommands then clears InitCommands and appends
 * commands in a fixed order, calling helpers for mode and identity checks, mailbox and
 * process-data sync managers, DC settings and FMMU slots; CommandSet().A() runs last. Each command
 * gets a name, a ResultCode list, a target taken from ConfiguredAddress or b().a(), a numeric
 * offset, a payload and sometimes a CommandData check. RefreshComponents is called separately and
 * rebuilds ProcessDataSettings and the related sub-builders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using SlaveInfo = App.Options.SlaveInfo;
using App.Strings;
using EniExport;
using Slaves;

namespace Configuration
{
    /// <summary>
    /// Most inputs come from chains that start at base.A() and are read again at each use. The
    /// builder keeps little state of its own beyond the fields below, so results depend on those
    /// chains at the moment Generate runs.
    /// </summary>
    internal class InitCommandBuilder : SlaveInfo
    {
        /// <summary>
        /// Target for the commands built before the b().a() address takes over in
        /// BuildInitCommands. Every use casts it to ushort first, so a value of 70000 is sent as
        /// 4464 (70000 - 65536).
        /// </summary>
        private int configuredAddress;

        public int ConfiguredAddress()
        {
            return this.configuredAddress;
        }

        public void ConfiguredAddress(int value)
        {
            this.configuredAddress = value;
        }

        /// <summary>
        /// Created from the LayoutItem in the constructor. UpdateSlotAssignments replaces its
        /// InputSlots and OutputSlots, and GetSize later sums them.
        /// </summary>
        private PdoPlanner slaveSettings;

        public PdoPlanner SlaveSettings()
        {
            return slaveSettings;
        }

        public void SlaveSettings(PdoPlanner value)
        {
            slaveSettings = value;
        }

        /// <summary>
        /// Rebuilt from empty by each BuildInitCommands run. Every Add helper appends to this same
        /// list, so the order of the calls is the order of the commands in the output.
        /// </summary>
        private List<InitCmdData> initCommands;

        public List<InitCmdData> InitCommands()
        {
            return initCommands;
        }

        public void InitCommands(List<InitCmdData> value)
        {
            initCommands = value;
        }

        /// <summary>
        /// Set to an empty list in the constructor, so callers get a non-null list from the start.
        /// </summary>
        private List<SlotCandidate> pdoEntries;

        public List<SlotCandidate> PdoEntries()
        {
            return pdoEntries;
        }

        public void PdoEntries(List<SlotCandidate> value)
        {
            pdoEntries = value;
        }

        /// <summary>
        /// Returns the e() value at the end of the base.A().b().D() chain, read fresh on each call.
        /// RefreshComponents calls BuildEntries on this object only after checking that D().e() is
        /// non-null.
        /// </summary>
        public SyncEntryBuilder GetSlaveIdentity()
        {
            return base.A().b().D().e();
        }

        /// <summary>The generated init commands (InitCommands).</summary>
        public List<InitCmdData> GetInitCommands()
        {
            return InitCommands();
        }

        /// <summary>The process data layout of the slave: its PDOs and input and output slots.</summary>
        public PdoPlanner GetLayout()
        {
            return SlaveSettings();
        }

        /// <summary>Size in bits of the slave's process data: the input and output slots together.</summary>
        public uint GetSize()
        {
            // Adds BitLength over the input slots and then the output slots. For example, input
            // slots of 16 and 8 bits plus one 32-bit output slot give 56. The lists come from the
            // last UpdateSlotAssignments run; before Generate they are whatever the PdoPlanner was
            // built with.
            uint size = 0u;
            foreach (OffsetPair slot in SlaveSettings().InputSlots.Concat(SlaveSettings().OutputSlots))
            {
                size += slot.BitLength;
            }

            return size;
        }

        /// <summary>
        /// Null until RefreshComponents creates it. RefreshComponents sets it back to null when
        /// b().n() is true.
        /// </summary>
        private SlaveLayoutBuilder processDataSettings;

        public SlaveLayoutBuilder ProcessDataSettings()
        {
            return processDataSettings;
        }

        public void ProcessDataSettings(SlaveLayoutBuilder value)
        {
            processDataSettings = value;
        }

        private uint expectedWorkCounter;

        public uint ExpectedWorkCounter()
        {
            return expectedWorkCounter;
        }

        public void ExpectedWorkCounter(uint value)
        {
            expectedWorkCounter = value;
        }

        private FrameGroup mailboxSettings;

        public FrameGroup MailboxSettings()
        {
            return mailboxSettings;
        }

        public void MailboxSettings(FrameGroup value)
        {
            mailboxSettings = value;
        }

        /// <summary>
        /// Returns false as soon as daz().aI() is false or ad() is null. Otherwise it returns true
        /// only when at least one of OutputEntries and InputEntries is non-null and holds an entry;
        /// two null or two empty lists give false.
        /// </summary>
        public bool HasMailboxEntries()
        {
            if (!base.A().daz().aI())
            {
                return false;
            }

            if (ad() == null)
            {
                return false;
            }

            return (((ad().OutputEntries != null) &&
                     (ad().OutputEntries.Count > 0)) ||
                    ((ad().InputEntries != null) && (ad().InputEntries.Count > 0)));
        }

        /// <summary>
        /// Created empty in the constructor. DiagnosticSettings() and GetModulePdoGroup both return
        /// this same field.
        /// </summary>
        private RelocationPass diagnosticSettings;

        public RelocationPass DiagnosticSettings()
        {
            return diagnosticSettings;
        }

        public void DiagnosticSettings(RelocationPass value)
        {
            diagnosticSettings = value;
        }

        /// <summary>
        /// The Us/Up rail values of this slave, as the power distribution pass names them.
        /// </summary>
        public new RelocationPass GetModulePdoGroup()
        {
            // Declared with new, so it hides the base member rather than overriding it. A call
            // through a SlaveInfo-typed reference reaches the base version, not this field.
            return diagnosticSettings;
        }

        /// <summary>
        /// The distributed clock settings of this slave; null when it has no distributed clock.
        /// </summary>
        public DcSlaveSync DcSync
        {
            // Exposes the inherited ad(). HasMailboxEntries and RefreshComponents call ad()
            // directly rather than going through this property.
            get { return ad(); }
        }

        /// <summary>
        /// Built in the constructor around this builder and written only by the private setter.
        /// Generate calls its A() as the final step, after the command list is complete.
        /// </summary>
        private V commandSet;

        public V CommandSet()
        {
            return commandSet;
        }

        private void CommandSet(V value)
        {
            commandSet = value;
        }

        /// <summary>
        /// True only when the patch flag in SolreDorDefaults is on and base.A().A().A() equals 131.
        /// BuildInitCommands uses it to choose where AddExtendedStateCommands runs.
        /// </summary>
        private bool IsVendorPatchSlave()
        {
            return SolreDor.SolreDorDefaults.EnableOmronSlavesPatch && base.A().A().A() == 131u;
        }

        /// <summary>
        /// Repeats the IsVendorPatchSlave test, then takes the first aB() entry whose type is
        /// LogLevel.Fatal. The result is true only when such an entry exists and bit 1 of its c()
        /// is set: a c() of 3 gives true, a c() of 4 gives false.
        /// </summary>
        private bool HasPatchedOutputTask()
        {
            if (SolreDor.SolreDorDefaults.EnableOmronSlavesPatch && base.A().A().A() == 131u)
            {
                CyclicTaskInfo task = base.A().daz().aB()
                    .FirstOrDefault(t => ((IDirectional)t).A() == LogLevel.Fatal);
                return task != null && (task.c() & 2) != 0;
            }

            return false;
        }

        /// <summary>
        /// CommandSet is created after the lists, the PdoPlanner and the RelocationPass, so the V
        /// built from this instance finds them already set. ProcessDataSettings, MailboxSettings
        /// and ExpectedWorkCounter keep their defaults until set from outside.
        /// </summary>
        public InitCommandBuilder(LayoutItem item) : base(item)
        {
            InitCommands(new List<InitCmdData>());
            PdoEntries(new List<SlotCandidate>());
            SlaveSettings(new PdoPlanner(item));
            CommandSet(new V(this));
            DiagnosticSettings(new RelocationPass());
        }

        /// <summary>
        /// Produces the full sequence in a fixed order. It starts with commands on the
        /// ConfiguredAddress target, then a write at 16 carrying slaveAddress. Later commands
        /// target slaveAddress, and the mailbox, DC, sync manager and FMMU helpers run between the
        /// numbered 288 writes and their 304 checks.
        /// </summary>
        private void BuildInitCommands()
        {
            // Clearing first makes a repeated Generate call replace the list rather than extend
            // it.
            InitCommands().Clear();
            // Read once here and stamped on nearly every command through b(). The helpers read the
            // same chain again themselves.
            uint groupId = base.A().C().c().b();
            InitCmdData command;
            uint slaveAddress;
            // Writes {0x01,0x00} at 288 with CodeSetFour.Value2 and takes C() from daz().v(). The
            // same 288 pattern recurs later with first bytes 0x02, 0x03, 0x04 and 0x08, and each
            // is followed by a 304 check whose six-byte pattern starts with the same byte.
            var cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Waiting, ResultCode.Malformed, ResultCode.Timeout, ResultCode.Refused});
            cmd.A(StringTable.tQ());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x01, 0x00});
            cmd.C(base.A().daz().v());
            command = cmd;
            // ORs 0x10 into E()[0] when ae() is null or ae().d() is false; for example, 0x01 |
            // 0x10 gives 0x11. The identical test guards every 288 write whose C() value comes
            // from v() or u(), but not the writes that use W() or V().
            if ((base.A().daz().ae() == null) || !base.A().daz().ae().d())
            {
                command.E()[0] |= 0x10;
            }

            command.b(groupId);
            InitCommands().Add(command);
            // Two zero bytes go to 2432 only when ad() exists, its DcConfiguration e() is true,
            // and neither ReadReferenceFlag nor IsSyncCandidate holds. The later 2432 write near
            // the end drops the IsSyncCandidate test. AddDcCommands uses the first two conditions
            // to decide whether to run at all.
            if ((base.A().daz().ad() != null) && ((DcConfiguration)base.A().daz().ad()).e() &&
                !base.A().daz().ad().ReadReferenceFlag() &&
                !base.A().daz().ad().IsSyncCandidate())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Timeout, ResultCode.Refused});
                cmd.A(StringTable.tq());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value2);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)2432u);
                cmd.A(new byte[2]);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            // Two 304 checks follow with the same pair, {0x01,0x00} and {0x0F,0x00}. They differ
            // only in their ResultCode lists and in the number passed to check.A(uint?): v() for
            // this one and 2 * v() for the Malformed one, for example 500 and 1000.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Waiting, ResultCode.Timeout, ResultCode.Refused});
            cmd.A(StringTable.tR());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value1);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)304u);
            cmd.A(new byte[2]);
            cmd.b(groupId);
            var check = new CommandData();
            check.A(new byte[] {0x01, 0x00});
            check.a(new byte[] {0x0F, 0x00});
            check.A((uint?)base.A().daz().v());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Malformed});
            cmd.A(StringTable.tR());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value1);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)304u);
            cmd.A(new byte[2]);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x01, 0x00});
            check.a(new byte[] {0x0F, 0x00});
            check.A((uint?)(2u * base.A().daz().v()));
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            // A second round of the same 288 write and 304 check, now using u() and B(1), for the
            // Pending and Invalid codes.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Invalid});
            cmd.A(StringTable.tQ());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x01, 0x00});
            cmd.C(base.A().daz().u());
            command = cmd;
            if ((base.A().daz().ae() == null) || !base.A().daz().ae().d())
            {
                command.E()[0] |= 0x10;
            }

            command.B(1);
            command.b(groupId);
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Invalid});
            cmd.A(StringTable.tR());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value1);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)304u);
            cmd.A(new byte[2]);
            cmd.B(1);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x01, 0x00});
            check.a(new byte[] {0x0F, 0x00});
            check.A((uint?)base.A().daz().u());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            // A single zero byte at 1280 for Pending. The later 1280 writes use {0x01} or a zero
            // byte, depending on ae().E().
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(StringTable.tr());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)1280u);
            cmd.A(new byte[1]);
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            InitCommands().Add(command);
            // When b().d() holds, a six-byte write at 1282 whose third byte is 0x08 is followed by
            // a four-byte check at 1288. The profileValue (0x0A) and identityValue (0x0E) blocks
            // below, and AddDeviceModeCommands (0x0C or 0x0D), follow the same two-step shape with
            // a different third byte.
            if (base.A().b().d())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.sM());
                cmd.A(CodeSetFour.Value2);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1282u);
                cmd.A(new byte[] {0x00, 0x01, 0x08, 0x00, 0x00, 0x00});
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
                // The same value that IsVendorPatchSlave compares with 131. It is checked least
                // significant byte first, so 0x12345678 becomes {0x78,0x56,0x34,0x12}.
                uint deviceType = base.A().A().A();
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.sM());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value1);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1288u);
                cmd.A(new byte[4]);
                cmd.B(1);
                cmd.b(groupId);
                check = new CommandData();
                check.A(new byte[]
                    {(byte)deviceType, (byte)(deviceType >> 8), (byte)(deviceType >> 16), (byte)(deviceType >> 24)});
                // 100 is passed through A(uint?) here, as in the other 1288 checks built by this
                // class.
                check.A((uint?)100u);
                cmd.A(check);
                command = cmd;
                InitCommands().Add(command);
            }

            // Same two-step pattern for daz() cast to SlaveInfo: d() decides whether it runs, and
            // a() supplies the four bytes checked at 1288.
            if (((SlaveInfo)base.A().daz()).d())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.sm());
                cmd.A(CodeSetFour.Value2);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1282u);
                cmd.A(new byte[] {0x00, 0x01, 0x0A, 0x00, 0x00, 0x00});
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
                uint profileValue = ((SlaveInfo)base.A().daz()).a();
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.sm());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value1);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1288u);
                cmd.A(new byte[4]);
                cmd.B(1);
                cmd.b(groupId);
                check = new CommandData();
                check.A(new byte[]
                    {(byte)profileValue, (byte)(profileValue >> 8), (byte)(profileValue >> 16), (byte)(profileValue >> 24)});
                check.A((uint?)100u);
                cmd.A(check);
                command = cmd;
                InitCommands().Add(command);
            }

            // E() is compared in two separate chains. The first can add a Disabled, Input or
            // Output check; the second can add an InputOutput check or a split pair. Value c adds
            // Input then Extended, and D adds Reserved then Output, so one 32-bit value is checked
            // as its low and high 16-bit halves.
            if (((SlaveInfo)base.A().daz()).E() == CheckTypeTable.a)
            {
                AddDeviceModeCommands(DeviceMode.Disabled);
            }
            else if (((SlaveInfo)base.A().daz()).E() == CheckTypeTable.B)
            {
                AddDeviceModeCommands(DeviceMode.Input);
            }
            else if (((SlaveInfo)base.A().daz()).E() == CheckTypeTable.b)
            {
                AddDeviceModeCommands(DeviceMode.Output);
            }

            if (((SlaveInfo)base.A().daz()).E() == CheckTypeTable.C)
            {
                AddDeviceModeCommands(DeviceMode.InputOutput);
            }
            else if (((SlaveInfo)base.A().daz()).E() == CheckTypeTable.c)
            {
                AddDeviceModeCommands(DeviceMode.Input);
                AddDeviceModeCommands(DeviceMode.Extended);
            }
            else if (((SlaveInfo)base.A().daz()).E() == CheckTypeTable.D)
            {
                AddDeviceModeCommands(DeviceMode.Reserved);
                AddDeviceModeCommands(DeviceMode.Output);
            }

            // The identityValue block, built like the two blocks above but with 0x0E as the third
            // byte of the 1282 write.
            if (((SlaveInfo)base.A().daz()).e())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.sN());
                cmd.A(CodeSetFour.Value2);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1282u);
                cmd.A(new byte[] {0x00, 0x01, 0x0E, 0x00, 0x00, 0x00});
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
                // The serial number of the description, which LoadIdentification keeps in CheckSerialNo.
                uint identityValue = ((SlaveInfo)base.A().daz()).GetCheckSerialNo();
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.sN());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value1);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1288u);
                cmd.A(new byte[4]);
                cmd.B(1);
                cmd.b(groupId);
                check = new CommandData();
                check.A(new byte[]
                    {(byte)identityValue, (byte)(identityValue >> 8), (byte)(identityValue >> 16), (byte)(identityValue >> 24)});
                check.A((uint?)100u);
                cmd.A(check);
                command = cmd;
                InitCommands().Add(command);
            }

            // From here on most commands use Value5 or Value4 with slaveAddress instead of Value2
            // or Value1 with ConfiguredAddress. The exceptions are the 1280 writes tagged Missing
            // or Pending/Malformed and the Malformed mailbox clear. This write sends the low 16
            // bits of slaveAddress to ConfiguredAddress, so 0x03E9 goes out as {0xE9,0x03}.
            slaveAddress = base.A().b().a();
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Invalid});
            cmd.A(StringTable.tS());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)16u);
            cmd.A(new byte[] {(byte)slaveAddress, (byte)(slaveAddress >> 8)});
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            InitCommands().Add(command);
            // Three optional two-byte writes, at 1024, 1040 and 1056, added for Y(), y() and Z()
            // respectively, each only when it has a value. Only the low 16 bits of each value are
            // sent.
            if (base.A().daz().Y().HasValue)
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.ts());
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)slaveAddress));
                cmd.a((uint?)1024u);
                cmd.A(new byte[] {(byte)base.A().daz().Y().Value, (byte)(base.A().daz().Y().Value >> 8)});
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            if (base.A().daz().y().HasValue)
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.tT());
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)slaveAddress));
                cmd.a((uint?)1040u);
                cmd.A(new byte[] {(byte)base.A().daz().y().Value, (byte)(base.A().daz().y().Value >> 8)});
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            if (base.A().daz().Z().HasValue)
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending});
                cmd.A(StringTable.tt());
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)slaveAddress));
                cmd.a((uint?)1056u);
                cmd.A(new byte[] {(byte)base.A().daz().Z().Value, (byte)(base.A().daz().Z().Value >> 8)});
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            // The mailbox sync managers and the DC registers are set before the 288 {0x02,0x00}
            // write below. The process-data sync managers and the FMMUs come after it.
            AddMailboxSyncManagerCommands();
            AddDcCommands();
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Failed, ResultCode.Denied});
            cmd.A(StringTable.tU());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x02, 0x00});
            cmd.C(base.A().daz().v());
            command = cmd;
            if ((base.A().daz().ae() == null) || !base.A().daz().ae().d())
            {
                command.E()[0] |= 0x10;
            }

            // This write and the later 288 {0x02,0x00} write for Pending are the only two that get
            // b(300) in place of groupId.
            command.b((uint?)300u);
            InitCommands().Add(command);
            // Clears come before the sync manager writes. A slave that passes IsVendorPatchSlave
            // gets AddExtendedStateCommands here, ahead of the FMMUs; every other slave gets it
            // after the {0x03,…} check near the end, so it is added exactly once.
            AddSyncManagerClearCommands();
            AddSyncManagerCommands();
            if (IsVendorPatchSlave())
            {
                AddExtendedStateCommands();
            }

            // FMMU slot entries are followed by a 288 {0x04,0x00} write tagged Expired, which
            // takes C() from W() and has no 0x10 adjustment.
            AddFmmuCommands();
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Expired});
            cmd.A(StringTable.tu());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x04, 0x00});
            cmd.b(groupId);
            cmd.C(base.A().daz().W());
            command = cmd;
            InitCommands().Add(command);
            // Every FMMU slot also gets a 16-byte zero write, placed after the configuration
            // entries in the list.
            AddFmmuClearCommands();
            // The same 2432 zero write as near the start, but without the IsSyncCandidate
            // condition and tagged Failed/Denied.
            if ((base.A().daz().ad() != null) &&
                ((DcConfiguration)base.A().daz().ad()).e() &&
                !base.A().daz().ad().ReadReferenceFlag())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Failed, ResultCode.Denied});
                cmd.A(StringTable.tq());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)slaveAddress));
                cmd.a((uint?)2432u);
                cmd.A(new byte[2]);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            // A six-byte check whose pattern starts with 0x02, paired with 15, using v(). The
            // later checks pair their patterns with 0x1F instead.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Failed, ResultCode.Denied});
            cmd.A(StringTable.tV());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value4);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)304u);
            cmd.A(new byte[6]);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x02, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.a(new byte[] {15, 0, 0, 0, 0, 0});
            check.A((uint?)base.A().daz().v());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Invalid});
            cmd.A(StringTable.tv());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)1280u);
            cmd.A(new byte[] {0x01});
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            InitCommands().Add(command);
            // ae().E() decides which Malformed-tagged zero write at 1280 is added: this one when
            // E() is true, or the one after the 304 u() check otherwise. When ae() is null, only
            // the later one appears.
            if ((base.A().daz().ae() != null) && base.A().daz().ae().E())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Malformed, ResultCode.Waiting, ResultCode.Timeout, ResultCode.Refused});
                cmd.A(StringTable.tW());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)slaveAddress));
                cmd.a((uint?)1280u);
                cmd.A(new byte[1]);
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            // Always added, and it targets ConfiguredAddress with Value2, unlike the slaveAddress
            // commands around it.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Missing});
            cmd.A(StringTable.tW());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)1280u);
            cmd.A(new byte[1]);
            cmd.b(groupId);
            command = cmd;
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(StringTable.tU());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x02, 0x00});
            cmd.C(base.A().daz().u());
            command = cmd;
            if ((base.A().daz().ae() == null) || !base.A().daz().ae().d())
            {
                command.E()[0] |= 0x10;
            }

            command.B(1);
            command.b((uint?)300u);
            InitCommands().Add(command);
            // Check for a pattern starting with 0x02 paired with 0x1F, using u(), tagged Pending.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(StringTable.tV());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value4);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)304u);
            cmd.A(new byte[6]);
            cmd.B(1);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x02, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.a(new byte[] {0x1F, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.A((uint?)base.A().daz().u());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            if ((base.A().daz().ae() == null) || !base.A().daz().ae().E())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Malformed});
                cmd.A(StringTable.tW());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value2);
                cmd.A(((uint?)((ushort)ConfiguredAddress())));
                cmd.a((uint?)1280u);
                cmd.A(new byte[1]);
                cmd.b(groupId);
                command = cmd;
                InitCommands().Add(command);
            }

            // The {0x03,0x00} write and its 304 check are both tagged Invalid and both use u().
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Invalid});
            cmd.A(StringTable.tw());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x03, 0x00});
            cmd.C(base.A().daz().u());
            command = cmd;
            if ((base.A().daz().ae() == null) || !base.A().daz().ae().d())
            {
                command.E()[0] |= 0x10;
            }

            command.B(1);
            command.b(groupId);
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Invalid});
            cmd.A(StringTable.tX());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value4);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)304u);
            cmd.A(new byte[6]);
            cmd.B(1);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x03, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.a(new byte[] {0x1F, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.A((uint?)base.A().daz().u());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            // Slaves that fail IsVendorPatchSlave get the two AddExtendedStateCommands entries
            // here, after the {0x03,…} check.
            if (!IsVendorPatchSlave())
            {
                AddExtendedStateCommands();
            }

            // Check for a pattern starting with 0x04, using W(). It pairs with the 288 {0x04,0x00}
            // write tagged Expired that follows the FMMUs.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Expired});
            cmd.A(StringTable.tx());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value4);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)304u);
            cmd.A(new byte[6]);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x04, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.a(new byte[] {15, 0, 0, 0, 0, 0});
            check.A((uint?)base.A().daz().W());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
            // The last pair is the {0x08,0x00} write at 288 with V() and its check paired with
            // 0x1F, both tagged Aborted. Nothing is appended after them.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Aborted});
            cmd.A(StringTable.tY());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x08, 0x00});
            cmd.B(1);
            cmd.b(groupId);
            cmd.C(base.A().daz().V());
            command = cmd;
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Aborted});
            cmd.A(StringTable.ty());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value4);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)304u);
            cmd.A(new byte[6]);
            cmd.B(1);
            cmd.b(groupId);
            check = new CommandData();
            check.A(new byte[] {0x08, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.a(new byte[] {0x1F, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.A((uint?)base.A().daz().V());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
        }

        /// <summary>
        /// Adds a 1282 write and a 1288 check for one mode. The default branch returns without
        /// adding anything; only a DeviceMode value outside the declared members can reach it.
        /// </summary>
        private void AddDeviceModeCommands(DeviceMode mode)
        {
            uint groupId = base.A().C().c().b();
            string name;
            switch (mode)
            {
                case DeviceMode.Disabled:
                    name = StringTable.Lh();
                    break;
                case DeviceMode.Input:
                    name = StringTable.tZ();
                    break;
                case DeviceMode.Output:
                    name = StringTable.tz();
                    break;
                case DeviceMode.InputOutput:
                    name = StringTable.UA();
                    break;
                case DeviceMode.Reserved:
                    name = StringTable.Ua();
                    break;
                case DeviceMode.Extended:
                    name = StringTable.UB();
                    break;
                default:
                    return;
            }

            InitCmdData command;
            uint rawValue;
            var cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(name);
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)1282u);
            var data = new byte[6];
            data[1] = 1;
            // The third byte is 13 for Output and Extended and 12 for the other modes. Both split
            // pairs therefore send 12 first and 13 second.
            data[2] = (byte)((mode == DeviceMode.Output || mode == DeviceMode.Extended) ? 13 : 12);
            cmd.A(data);
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            InitCommands().Add(command);
            // A null B() becomes 0 through GetValueOrDefault, so the check then uses zero bytes.
            uint? configuredValue = ((SlaveInfo)base.A().daz()).B();
            rawValue = configuredValue.GetValueOrDefault();
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(name);
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value1);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)1288u);
            cmd.A(new CommandData());
            command = cmd;
            // Input and Reserved use the low 16 bits, and Output and Extended use the high 16
            // bits. For example, 0x00050003 gives {0x03,0x00} for Input and {0x05,0x00} for
            // Output. Disabled and InputOutput take all four bytes.
            if (mode == DeviceMode.Input || mode == DeviceMode.Reserved ||
                mode == DeviceMode.Output || mode == DeviceMode.Extended)
            {
                command.A(new byte[2]);
                var shortValue = (ushort)rawValue;
                if ((mode == DeviceMode.Output) || (mode == DeviceMode.Extended))
                {
                    shortValue = (ushort)(rawValue >> 16);
                }

                command.G().A(new byte[] {(byte)shortValue, (byte)(shortValue >> 8)});
            }
            else
            {
                command.A(new byte[4]);
                command.G().A(new byte[]
                    {
                        (byte)rawValue, (byte)(rawValue >> 8), (byte)(rawValue >> 16), (byte)(rawValue >> 24)
                    });
            }

            // EEqualOrGreater is set for InputOutput, Extended and Reserved only. The other modes
            // keep whatever a new CommandData holds.
            if (mode == DeviceMode.InputOutput || mode == DeviceMode.Extended || mode == DeviceMode.Reserved)
            {
                command.G().A(SolreDor.Xml.Eni.SyvoLioValidateType.EEqualOrGreater);
            }

            command.B(1);
            command.b(groupId);
            command.G().A((uint?)100u);
            this.InitCommands().Add(command);
        }

        /// <summary>
        /// Adds the 288 {0x04,0x00} write using V() and its 304 check for a pattern starting with
        /// 0x04 paired with 0x1F. Both are tagged Busy and target b().a(), and the write gets no
        /// 0x10 adjustment. BuildInitCommands calls this method exactly once.
        /// </summary>
        private void AddExtendedStateCommands()
        {
            uint slaveAddress = base.A().b().a();
            uint groupId = base.A().C().c().b();
            InitCmdData command;
            var cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Busy});
            cmd.A(StringTable.tu());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)288u);
            cmd.A(new byte[] {0x04, 0x00});
            cmd.B(1);
            cmd.b(groupId);
            cmd.C(base.A().daz().V());
            command = cmd;
            InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Busy});
            cmd.A(StringTable.tx());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value4);
            cmd.A(((uint?)slaveAddress));
            cmd.a((uint?)304u);
            cmd.A(new byte[6]);
            cmd.B(1);
            cmd.b(groupId);
            var check = new CommandData();
            check.A(new byte[] {0x04, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.a(new byte[] {0x1F, 0x00, 0x00, 0x00, 0x00, 0x00});
            check.A((uint?)base.A().daz().V());
            cmd.A(check);
            command = cmd;
            InitCommands().Add(command);
        }

        /// <summary>
        /// Configures one aB() entry by index. Its only caller keeps index below both 8 and
        /// aB().Count, so the indexer stays in range.
        /// </summary>
        private void AddSyncManagerCommand(uint index)
        {
            IDirectional syncManager = base.A().daz().aB()[(int)index];
            uint groupId = base.A().C().c().b();
            // With GenerateSingleInitCmdToClearOutputSm on, the clear for this entry is added just
            // before its configuration write. With the flag off, AddSyncManagerClearCommands adds
            // the clears earlier, so each index is cleared by one path only.
            if (SolreDor.SolreDorDefaults.GenerateSingleInitCmdToClearOutputSm)
            {
                AddOutputSyncManagerClear(index);
            }

            // d() is a bool?, so only an explicit true skips the entry; null and false both
            // continue.
            if (syncManager.d() == true)
            {
                return;
            }

            // Only Fatal and Warning entries get a write; any other type adds nothing. Fatal
            // entries take their PDO list from b().I(), and Warning entries from b().h().
            if ((syncManager.A() == LogLevel.Fatal) || (syncManager.A() == LogLevel.Warning))
            {
                var cmd = new InitCmdData();
                List<Pdo2> pdos = ((syncManager.A() == LogLevel.Fatal) ? base.A().b().I() : base.A().b().h());
                uint size = EcPdoBase.A(pdos, index);
                // The size limits only warn through Notify, and the command is still built with
                // the computed size. For example, a size of 40 against a B() of 32 reports
                // EWrnMaxSyncManagerSize with 40 and 32.
                if (syncManager.B().HasValue)
                {
                    if (size > syncManager.B().Value)
                    {
                        base.A().C().daq().Notify
                        (
                                SolreDor.SolreDorCode.EWrnMaxSyncManagerSize,
                                base.A().b().a(),
                                index,
                                size,
                                syncManager.B().Value);
                    }
                }

                if (syncManager.a().HasValue)
                {
                    if (size < syncManager.a().Value)
                    {
                        base.A().C().daq().Notify
                        (
                                SolreDor.SolreDorCode.EWrnMinSyncManagerSize,
                                base.A().b().a(),
                                index,
                                size,
                                syncManager.a().Value);
                    }
                }

                // Stores on the entry a flag that is true only when size is non-zero and the
                // three-argument EcPdoBase.A is also non-zero. IDirectional.A then supplies the
                // entry's byte value.
                syncManager.B((bool?)((size > 0u) && (EcPdoBase.A(pdos, syncManager, index) != 0u)));
                syncManager.A((byte?)IDirectional.A(base.A(), syncManager));
                // isActive selects Aborted instead of Busy as the only ResultCode. It holds when
                // E() is true, or for a Warning entry when ae() exists with both d() and D() true.
                bool isActive =
                    (syncManager.E() ||
                     ((syncManager.A() == LogLevel.Warning) &&
                      (base.A().daz().ae() != null) && base.A().daz().ae().d() &&
                      base.A().daz().ae().D()));
                cmd.A(new List<ResultCode> {(isActive ? ResultCode.Aborted : ResultCode.Busy)});
                cmd.A
                (
                    (StringTable.Ub() + index + StringTable.GetString271() +
                     ((syncManager.A() == LogLevel.Warning) ? StringTable.Uc() : StringTable.UC()) + StringTable.GetString57()));
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                // Eight bytes per entry starting at 2048, so index 3 writes at 2072. Bytes 0-1
                // carry C(), bytes 2-3 the low 16 bits of size, byte 4 F().Value, and byte 6 is 1
                // when e() is true. F() and e() must have values, or .Value throws.
                cmd.a((uint?)(2048u + (index * 8u)));
                var data = new byte[8];
                data[0] = (byte)syncManager.C();
                data[1] = (byte)(syncManager.C() >> 8);
                data[2] = (byte)size;
                data[3] = (byte)(size >> 8);
                data[4] = syncManager.F().Value;
                data[6] = (byte)(syncManager.e().Value ? 1 : 0);
                cmd.A(data);
                cmd.b(groupId);
                cmd.B(1);
                this.InitCommands().Add(cmd);
            }
        }

        /// <summary>
        /// Acts only when aD() is non-null, b().e() is 0 and the FMMU at index has kind b. Its
        /// start is aD().a().b() (0 when null) plus 1207959552, and its physical start is 2061.
        /// </summary>
        public void AddMailboxBufferCommands(uint index)
        {
            SolreDor.SolreDorApp app = base.A().C().daq();
            LayoutUtil fmmu = base.A().daz().aa()[(int)index];
            if ((aD() != null) && ((int)base.A().b().e() == 0) && (fmmu.A() == AttributeKind.b))
            {
                uint? offset = aD().a().b();
                ulong start = offset.GetValueOrDefault() + 1207959552ul;
                // end equals start, so length comes out as 1 and startBit equals endBit. Since
                // 1207959552 is a multiple of 8, an offset of 5 gives 5 for both.
                ulong end = start + 1ul - 1ul;
                uint lastByte = (uint)(AlignmentHelper.TruncateTo8(end) / 8ul);
                uint logicalStart = (uint)(AlignmentHelper.TruncateTo8(start) / 8ul);
                uint length = lastByte - logicalStart + 1u;
                uint startBit = (uint)(start % 8ul);
                uint endBit = (uint)(end % 8ul);
                // If no aB() entry has type Information, the error is reported and no entry is
                // added for this index.
                if (IDirectional.A(base.A().daz().aB(), LogLevel.Information) == -1)
                {
                    app.Notify(SolreDor.SolreDorCode.EErrMailBoxInSyncMgrNotDef, base.A().b().a());
                    return;
                }

                uint physicalStart = 2061u;
                uint groupId = base.A().C().c().b();
                var cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Invalid});
                cmd.A(StringTable.Tu() + index + StringTable.UD());
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                // Same 16-byte layout as AddFmmuCommand: four bytes of logical start, two of
                // length, start bit, end bit, two of physical start, then 0x00, 0x01, 0x01 and
                // three zeros. Index 2 writes at 1568.
                cmd.a((uint?)(1536u + (index * 16u)));
                cmd.A(new byte[]
                {
                    (byte)logicalStart, (byte)(logicalStart >> 8), (byte)(logicalStart >> 16), (byte)(logicalStart >> 24),
                    (byte)length, (byte)(length >> 8), (byte)startBit, (byte)endBit,
                    (byte)physicalStart, (byte)(physicalStart >> 8), 0x00, 0x01, 0x01, 0x00, 0x00, 0x00
                });
                cmd.b(groupId);
                cmd.B(1);
                this.InitCommands().Add(cmd);
            }
        }

        /// <summary>
        /// Builds the 16-byte entry for an FMMU of kind a or B; any other kind returns here. Kind a
        /// pairs with Warning entries and direction 2, and kind B pairs with Fatal entries and
        /// direction 1.
        /// </summary>
        private void AddFmmuCommand(uint index)
        {
            SolreDor.SolreDorApp app = base.A().C().daq();
            LayoutPassBase layoutPass = base.A().C().C().b();
            LayoutUtil fmmu = base.A().daz().aa()[(int)index];
            if ((fmmu.A() != AttributeKind.a) &&
                (fmmu.A() != AttributeKind.B))
            {
                return;
            }

            LogLevel expectedType = ((fmmu.A() == AttributeKind.a) ? LogLevel.Warning : LogLevel.Fatal);
            var syncManagerIndices = new List<int>();
            var syncManagerIndex = -1;
            uint? assignedIndex = fmmu.a();
            // An explicit index from fmmu.a() is used as given once checked against aB().Count. An
            // index out of range reports an error and adds no command.
            if (assignedIndex.HasValue)
            {
                if ((long)assignedIndex.Value >= base.A().daz().aB().Count)
                {
                    app.Notify(SolreDor.SolreDorCode.EErrSyncMgrIdxOfFmmuIsOutOfBounds, base.A().b().a());
                    return;
                }

                syncManagerIndex = (int)assignedIndex.Value;
                syncManagerIndices.Add(syncManagerIndex);
            }
            else
            {
                // Without an explicit index, the n-th FMMU of a kind pairs with the n-th aB()
                // entry of the matching type. With FMMU kinds [a, B, a] and entry types [Warning,
                // Fatal, Warning], the second a-FMMU has position 1 and gets entry 2, and
                // syncManagerIndices holds 0 and 2.
                var sameTypeFmmus = base.A().daz().aa()
                    .Where(f => f.A() == fmmu.A()).ToList();
                var matchingTasks = base.A().daz().aB()
                    .Where(t => ((IDirectional)t).A() == expectedType).ToList();
                var position = sameTypeFmmus.IndexOf(fmmu);
                syncManagerIndices.AddRange(matchingTasks.Select(IndexOfTask));
                if (position < matchingTasks.Count)
                {
                    syncManagerIndex = base.A().daz().aB().IndexOf(matchingTasks[position]);
                }

                // A missing partner is reported but does not stop the method. The entry is still
                // added, with physical start bytes 0 because syncManager stays null.
                if (syncManagerIndex == -1)
                {
                    app.Notify
                    (
                            ((fmmu.A() == AttributeKind.a)
                             ? SolreDor.SolreDorCode.EErrOutputSyncMgrOfFmmuNotFound
                             : SolreDor.SolreDorCode.EErrInputSyncMgrOfFmmuNotFound),
                            base.A().b().a());
                }
            }

            IDirectional syncManager = ((syncManagerIndex == -1) ? null : base.A().daz().aB()[syncManagerIndex]);
            var cmd = new InitCmdData();
            var direction = ((fmmu.A() == AttributeKind.B) ? 1 : 2);
            var enable = 0;
            var logicalStart = ((uint)0);
            var length = ((uint)0);
            var startBit = ((uint)0);
            var endBit = ((uint)0);
            // With no rule, enable stays 0 and all offsets stay zero. With a rule, start is the
            // rule's base plus the offset for this index, and the length spans all
            // syncManagerIndices. For example, start 13 with 10 bits gives end 22, startBit 5,
            // endBit 6, and bytes 1 to 2 after dividing by 8, so length 2.
            SlotRange range = layoutPass.FindRuleFor(base.A().b().a(), syncManagerIndex);
            if (range != null)
            {
                enable = 1;
                uint offset = range.A(expectedType, syncManagerIndex);
                uint bitLength = range.A(syncManagerIndices);
                ulong start = range.b().e().A() + offset;
                ulong end = start + bitLength - 1ul;
                uint lastByte = (uint)(AlignmentHelper.TruncateTo8(end) / 8ul);
                logicalStart = (uint)(AlignmentHelper.TruncateTo8(start) / 8ul);
                length = lastByte - logicalStart + 1u;
                startBit = (uint)(start % 8ul);
                endBit = (uint)(end % 8ul);
            }

            uint groupId = base.A().C().c().b();
            cmd.A(new List<ResultCode> {ResultCode.Busy});
            cmd.A(StringTable.Tu() + index + StringTable.GetString271() +
                  ((fmmu.A() == AttributeKind.a) ? StringTable.Uc() : StringTable.UC()) + StringTable.GetString57());
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)(1536u + (index * 16u)));
            // Byte 11 holds direction and byte 12 holds enable. Bytes 8-9 are the low 16 bits of
            // the partner's C(), or 0 when there is no partner.
            cmd.A(new byte[]
            {
                (byte)logicalStart, (byte)(logicalStart >> 8), (byte)(logicalStart >> 16),
                (byte)(logicalStart >> 24), (byte)length, (byte)(length >> 8), (byte)startBit,
                (byte)endBit, (byte)((syncManager == null) ? 0u : syncManager.C()),
                (byte)((syncManager == null) ? 0u : syncManager.C() >> 8), 0x00,
                (byte)direction, (byte)enable, 0x00, 0x00, 0x00
            });
            cmd.b(groupId);
            cmd.B(1);
            this.InitCommands().Add(cmd);
        }

        /// <summary>
        /// Writes 16 zero bytes to each slot in aa() order, with index counting every entry rather
        /// than stopping at 8 like AddFmmuCommands. Kind b entries get Waiting, Malformed, Timeout
        /// and Refused; all others get Failed, Timeout, Denied and Refused.
        /// </summary>
        private void AddFmmuClearCommands()
        {
            uint index = 0;
            uint groupId = base.A().C().c().b();
            foreach (LayoutUtil fmmu in base.A().daz().aa())
            {
                var cmd = new InitCmdData();
                if (fmmu.A() == AttributeKind.b)
                {
                    cmd.A
                    (
                        new List<ResultCode> {ResultCode.Waiting, ResultCode.Malformed, ResultCode.Timeout, ResultCode.Refused});
                }
                else
                {
                    cmd.A
                        (
                            new List<ResultCode> {ResultCode.Failed, ResultCode.Timeout, ResultCode.Denied, ResultCode.Refused});
                }

                cmd.A(StringTable.Ud() + index);
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                cmd.a((uint?)(1536u + (index * 16u)));
                cmd.A(new byte[16]);
                cmd.b(groupId);
                this.InitCommands().Add(cmd);
                index++;
            }
        }

        /// <summary>
        /// One command covers count * 8 from the first Fatal or Warning entry. For example, types
        /// [Debug, Information, Fatal, Warning] give firstIndex 2 and count 2, so offset 2064 and
        /// 16.
        /// </summary>
        private void AddSyncManagerClearCommands()
        {
            uint? firstIndex = null;
            uint count = 0;
            uint position = 0;
            foreach (IDirectional syncManager in base.A().daz().aB())
            {
                if ((syncManager.A() == LogLevel.Fatal) || (syncManager.A() == LogLevel.Warning))
                {
                    if (!firstIndex.HasValue)
                    {
                        firstIndex = position;
                    }

                    count++;
                }

                position++;
            }

            if (count > 0)
            {
                uint groupId = base.A().C().c().b();
                var cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Failed, ResultCode.Timeout, ResultCode.Denied, ResultCode.Refused});
                cmd.A(StringTable.UE());
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                // count > 0 guarantees that firstIndex was set, so this lifted uint? product is
                // never null.
                cmd.a(2048u + (firstIndex * 8u));
                cmd.a(count * 8u);
                cmd.b(groupId);
                this.InitCommands().Add(cmd);
            }

            // With the single-clear flag off, the clears for the first eight entries are added
            // here, ahead of every sync manager configuration write.
            if (!SolreDor.SolreDorDefaults.GenerateSingleInitCmdToClearOutputSm)
            {
                for (uint index = 0; index < 8; index++)
                {
                    if (index < base.A().daz().aB().Count)
                    {
                        AddOutputSyncManagerClear(index);
                    }
                }
            }
        }

        /// <summary>
        /// Adds an eight-byte zero write at 2048 + index * 8, tagged Expired, only for a Warning
        /// entry when ae() exists with d() true. The entry is skipped when its own d() is
        /// explicitly true. Index 2, for example, clears at 2064.
        /// </summary>
        private void AddOutputSyncManagerClear(uint index)
        {
            IDirectional syncManager = base.A().daz().aB()[(int)index];
            uint groupId = base.A().C().c().b();
            if ((base.A().daz().ae() != null) && base.A().daz().ae().d() && (syncManager.A() == LogLevel.Warning))
            {
                if (syncManager.d() == true)
                {
                    return;
                }

                var cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Expired});
                cmd.A(StringTable.Ue());
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                cmd.a((uint?)(2048u + (index * 8u)));
                cmd.A(new byte[8]);
                cmd.b(groupId);
                this.InitCommands().Add(cmd);
            }
        }

        /// <summary>
        /// Visits only indexes 0 through 7 that exist in aB(). Entries past the eighth get no
        /// configuration write.
        /// </summary>
        private void AddSyncManagerCommands()
        {
            for (uint index = 0; index < 8; index++)
            {
                if (index < base.A().daz().aB().Count)
                {
                    this.AddSyncManagerCommand(index);
                }
            }
        }

        /// <summary>
        /// For each of the first eight FMMU slots both builders are tried; they accept different
        /// kinds, so one slot gets at most one of their entries. After slot 0 only, a slave for
        /// which HasPatchedOutputTask is true also gets a one-byte check at 2077 with 0x08 and
        /// 0x08, and 1000.
        /// </summary>
        private void AddFmmuCommands()
        {
            for (uint index = 0; index < 8; index++)
            {
                if (index < base.A().daz().aa().Count)
                {
                    this.AddMailboxBufferCommands(index);
                    this.AddFmmuCommand(index);
                    if ((index == 0) && HasPatchedOutputTask())
                    {
                        uint slaveAddress = base.A().b().a();
                        uint groupId = base.A().C().c().b();
                        var cmd = new InitCmdData();
                        cmd.A(new List<ResultCode> {ResultCode.Busy});
                        cmd.A(StringTable.UF());
                        cmd.A(DisplayMode.Summary);
                        cmd.A(CodeSetFour.Value4);
                        cmd.A(((uint?)slaveAddress));
                        cmd.a((uint?)2077u);
                        cmd.A(new byte[1]);
                        cmd.B(1);
                        cmd.b(groupId);
                        var check = new CommandData();
                        check.A(new byte[] {0x08});
                        check.a(new byte[] {0x08});
                        check.A((uint?)1000u);
                        cmd.A(check);
                        this.InitCommands().Add(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// Records where the Debug and Information entries sit in aB(). If either is present they
        /// must be exactly 0 and 1; otherwise EErrInvalidSyncMgrConfig is reported and nothing is
        /// added. A lone entry fails because a null index never equals 0 or 1. With neither
        /// present, the method returns without adding anything.
        /// </summary>
        private void AddMailboxSyncManagerCommands()
        {
            SolreDor.SolreDorApp app = base.A().C().daq();
            uint groupId = base.A().C().c().b();
            uint? mailboxOutIndex = null;
            uint? mailboxInIndex = null;
            uint position = 0;
            ModuleStateInfo dc = base.A().daz().ae();
            bool hasBootMailbox = ((dc != null) && (dc.C() != null));
            InitCmdData command;
            foreach (IDirectional syncManager in base.A().daz().aB())
            {
                // If several entries share a type, the later position overwrites the earlier one.
                if (syncManager.A() == LogLevel.Debug)
                {
                    mailboxOutIndex = position;
                }
                else if (syncManager.A() == LogLevel.Information)
                {
                    mailboxInIndex = position;
                }

                position++;
            }

            if (mailboxOutIndex.HasValue || mailboxInIndex.HasValue)
            {
                if (!((mailboxOutIndex == 0u) && (mailboxInIndex == 1u)))
                {
                    app.Notify(SolreDor.SolreDorCode.EErrInvalidSyncMgrConfig, base.A().b().a());
                    return;
                }
            }

            if (!mailboxOutIndex.HasValue)
            {
                return;
            }

            // Two 16-byte zero writes at 2048 come first. One targets b().a() with the main codes,
            // and the other targets ConfiguredAddress, tagged Malformed.
            var cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Invalid, ResultCode.Waiting, ResultCode.Timeout, ResultCode.Refused});
            cmd.A(StringTable.Uf());
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2048u);
            cmd.A(new byte[16]);
            cmd.b(groupId);
            command = cmd;
            this.InitCommands().Add(command);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Malformed});
            cmd.A(StringTable.Uf());
            cmd.A(CodeSetFour.Value2);
            cmd.A(((uint?)((ushort)ConfiguredAddress())));
            cmd.a((uint?)2048u);
            cmd.A(new byte[16]);
            cmd.b(groupId);
            command = cmd;
            this.InitCommands().Add(command);
            IDirectional outSyncManager = base.A().daz().aB()[0];
            // The out size falls back from b().g() to the entry's own b(), and then to 0.
            uint outSize = base.A().b().g() ?? (outSyncManager.b() ?? 0u);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(StringTable.UG());
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2048u);
            var data = new byte[8];
            data[0] = (byte)outSyncManager.C();
            data[1] = (byte)(outSyncManager.C() >> 8);
            data[2] = (byte)outSize;
            data[3] = (byte)(outSize >> 8);
            data[4] = outSyncManager.c();
            // Byte 6 is 0 only when D() is explicitly false; null and true both give 1.
            data[6] = (outSyncManager.D().HasValue && !outSyncManager.D().Value) ? (byte)0x00 : (byte)0x01;
            cmd.A(data);
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            // Without ae().C() data, Invalid is added to this command's codes. With that data, two
            // separate Invalid-tagged writes built from the ae().C() bytes follow at the end
            // instead.
            if (!hasBootMailbox)
            {
                command.A().Add(ResultCode.Invalid);
            }

            this.InitCommands().Add(command);
            IDirectional inSyncManager = base.A().daz().aB()[1];
            uint inStart = inSyncManager.C();
            // The in start moves only when b().g() is set and differs from the in entry's own b(),
            // and the out area then reaches past the in start. For example, out start 4096 with
            // size 256 against in start 4224 moves the in start to 4352.
            if (base.A().b().g().HasValue)
            {
                uint inDefaultSize = inSyncManager.b() ?? 0u;
                if ((base.A().b().g().Value != inDefaultSize) && (outSize + outSyncManager.C() > inSyncManager.C()))
                {
                    inStart = outSize + outSyncManager.C();
                }
            }

            // The in size uses the same fallback chain, starting from b().G().
            uint inSize = base.A().b().G() ?? (inSyncManager.b() ?? 0u);
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending});
            cmd.A(StringTable.Ug());
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2056u);
            data = new byte[8];
            data[0] = (byte)inStart;
            data[1] = (byte)(inStart >> 8);
            data[2] = (byte)inSize;
            data[3] = (byte)(inSize >> 8);
            data[4] = inSyncManager.c();
            data[6] = (inSyncManager.D().HasValue && !inSyncManager.D().Value) ? (byte)0x00 : (byte)0x01;
            cmd.A(data);
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            if (!hasBootMailbox)
            {
                command.A().Add(ResultCode.Invalid);
            }

            this.InitCommands().Add(command);
            if (!hasBootMailbox)
            {
                return;
            }

            // These writes take bytes 0-3 and 4-7 of ae().C(), so that array must hold at least
            // eight bytes. Bytes 4 and 6 still come from aB() entries 0 and 1.
            outSyncManager = base.A().daz().aB()[0];
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Invalid});
            cmd.A(StringTable.UH());
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2048u);
            data = new byte[8];
            data[0] = dc.C()[0];
            data[1] = dc.C()[1];
            data[2] = dc.C()[2];
            data[3] = dc.C()[3];
            data[4] = outSyncManager.c();
            data[6] = (outSyncManager.D().HasValue && !outSyncManager.D().Value) ? (byte)0x00 : (byte)0x01;
            cmd.A(data);
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            this.InitCommands().Add(command);
            outSyncManager = base.A().daz().aB()[1];
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Invalid});
            cmd.A(StringTable.Uh());
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2056u);
            data = new byte[8];
            data[0] = dc.C()[4];
            data[1] = dc.C()[5];
            data[2] = dc.C()[6];
            data[3] = dc.C()[7];
            data[4] = outSyncManager.c();
            data[6] = (outSyncManager.D().HasValue && !outSyncManager.D().Value) ? (byte)0x00 : (byte)0x01;
            cmd.A(data);
            cmd.B(1);
            cmd.b(groupId);
            command = cmd;
            this.InitCommands().Add(command);
        }

        /// <summary>
        /// Runs only when ad() exists, its DcConfiguration e() is true and ReadReferenceFlag is
        /// false. It then adds optional cycle-time and shift writes, a two-byte 2432 write from
        /// opMode, an optional 2472 write, and finally a 2432 zero write.
        /// </summary>
        private void AddDcCommands()
        {
            InitCmdData command;
            DcSlaveSync dc = base.A().daz().ad();
            uint groupId = base.A().C().c().b();
            if (((dc == null) ||
                 !((DcConfiguration)dc).e()) ||
                dc.ReadReferenceFlag())
            {
                return;
            }

            DcOpModeRecord opMode = ((DcConfiguration)dc).E();
            // The cycle time is written only when opMode exists and h() is true. The shift is
            // written when any of h(), J(), j() or K() is true, and always when DcActive holds.
            var writeCycleTime = ((opMode != null) && opMode.h());
            var writeShiftTime = ((opMode != null) &&
                                  (opMode.h() || opMode.J() || opMode.j() || opMode.K()));
            if (dc.DcActive)
            {
                writeShiftTime = true;
            }

            // The shift write is dropped again when SendCycleTime is 0 and latchOnly holds
            // together with either allSyncOff or syncZeroOne.
            if (writeShiftTime && (opMode != null))
            {
                var allSyncOff = (!opMode.h() && !opMode.I() && !opMode.i());
                var syncZeroOne = (opMode.h() && !opMode.I() && opMode.i());
                var latchOnly = (opMode.j() && opMode.j() && !opMode.J());
                if ((allSyncOff & latchOnly) && (dc.SendCycleTime == 0u))
                {
                    writeShiftTime = false;
                }

                if ((syncZeroOne & latchOnly) && (dc.SendCycleTime == 0u))
                {
                    writeShiftTime = false;
                }
            }

            InitCmdData cmd;
            if (writeCycleTime)
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Busy});
                cmd.A(StringTable.UI());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                cmd.a((uint?)2464u);
                // Eight bytes: SendCycleTime, then SystemTimeOffset, each as four bytes least
                // significant first. A SendCycleTime of 1000000, for example, gives
                // {0x40,0x42,0x0F,0x00}.
                cmd.A
                    (
                        new byte[]
                            {
                                (byte)dc.SendCycleTime, (byte)(dc.SendCycleTime >> 8), (byte)(dc.SendCycleTime >> 16),
                                (byte)(dc.SendCycleTime >> 24), (byte)dc.SystemTimeOffset, (byte)(dc.SystemTimeOffset >> 8),
                                (byte)(dc.SystemTimeOffset >> 16),
                                (byte)(dc.SystemTimeOffset >> 24)
                            });
                cmd.b(groupId);
                cmd.B(1);
                command = cmd;
                this.InitCommands().Add(command);
            }

            if (writeShiftTime)
            {
                var shiftCmd = new InitCmdData();
                shiftCmd.A(new List<ResultCode> {ResultCode.Busy});
                shiftCmd.A(StringTable.Ui());
                shiftCmd.A(DisplayMode.Summary);
                shiftCmd.A(CodeSetFour.Value5);
                shiftCmd.A(((uint?)base.A().b().a()));
                shiftCmd.a((uint?)2448u);
                shiftCmd.A(new byte[8]);
                command = shiftCmd;
                // ShiftTime is added to DriftCorrection only when Sync0Time is larger than
                // ShiftTime.
                var shift = dc.DriftCorrection;
                if (dc.Sync0Time > dc.ShiftTime)
                {
                    shift += ((int)dc.ShiftTime);
                }

                // A negative shift first fills all eight bytes with 0xFF, then the low four bytes
                // are overwritten, which sign-extends it to 64 bits. For example, -2 gives 0xFE
                // followed by seven 0xFF.
                if (shift < 0)
                {
                    for (var i = 0; i < command.E().Length; i++)
                    {
                        command.E()[i] = byte.MaxValue;
                    }
                }

                command.E()[0] = (byte)shift;
                command.E()[1] = (byte)(shift >> 8);
                command.E()[2] = (byte)(shift >> 16);
                command.E()[3] = (byte)(shift >> 24);
                command.b(groupId);
                command.B(1);
                this.InitCommands().Add(command);
            }

            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Busy});
            cmd.A(StringTable.UJ());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2432u);
            // Without opMode the two bytes are 0 and 1; with it they come from opMode.B() and
            // opMode.b().
            cmd.A(new byte[]
                {
                    ((opMode != null) ? opMode.B() : (byte)0),
                    ((opMode != null) ? opMode.b() : (byte)1)
                });
            cmd.b(groupId);
            cmd.B(1);
            command = cmd;
            this.InitCommands().Add(command);
            // 2472 gets two zero bytes when opMode is null or neither j() nor K() is set. It gets
            // one zero byte with B(1) when only K() is set, and nothing when j() is set.
            if ((opMode == null) || (!opMode.j() && !opMode.K()))
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Busy});
                cmd.A(StringTable.Uj());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                cmd.a((uint?)2472u);
                cmd.A(new byte[2]);
                cmd.b(groupId);
                command = cmd;
                this.InitCommands().Add(command);
            }
            else if (!opMode.j() && opMode.K())
            {
                cmd = new InitCmdData();
                cmd.A(new List<ResultCode> {ResultCode.Busy});
                cmd.A(StringTable.UK());
                cmd.A(DisplayMode.Summary);
                cmd.A(CodeSetFour.Value5);
                cmd.A(((uint?)base.A().b().a()));
                cmd.a((uint?)2472u);
                cmd.A(new byte[1]);
                cmd.B(1);
                cmd.b(groupId);
                command = cmd;
                this.InitCommands().Add(command);
            }

            // A closing 2432 zero write tagged Pending and Absent, added whenever this method gets
            // past its first check.
            cmd = new InitCmdData();
            cmd.A(new List<ResultCode> {ResultCode.Pending, ResultCode.Absent});
            cmd.A(StringTable.tq());
            cmd.A(DisplayMode.Summary);
            cmd.A(CodeSetFour.Value5);
            cmd.A(((uint?)base.A().b().a()));
            cmd.a((uint?)2432u);
            cmd.A(new byte[2]);
            cmd.b(groupId);
            command = cmd;
            this.InitCommands().Add(command);
        }

        /// <summary>
        /// ProcessDataSettings is created on first need and reused after that, and it is set to
        /// null when b().n() is true. The other sub-builders are refreshed only when their own
        /// conditions hold.
        /// </summary>
        public void RefreshComponents()
        {
            if (!base.A().b().n())
            {
                if ((ProcessDataSettings() == null))
                {
                    this.ProcessDataSettings(new SlaveLayoutBuilder(base.A()));
                }

                ProcessDataSettings().BuildLayout();
            }
            else
            {
                ProcessDataSettings((SlaveLayoutBuilder)null);
            }

            if (base.A().daz().ad() != null)
            {
                ad().ApplyCycleSettings();
            }

            if (base.A().daz().ai())
            {
                aD().C();
            }

            // BuildEntries runs on the object GetSlaveIdentity returns, which is the same D().e()
            // tested here. It runs only when D().a() is above zero.
            if ((base.A().b().D().a() > 0u) && (base.A().b().D().e() != null))
            {
                GetSlaveIdentity().BuildEntries();
            }
        }

        /// <summary>
        /// Returns before touching the list when AssertArgument returns true for the layout-pass
        /// check; CollectOffsets and AddFmmuCommand both call FindRuleFor on that pass.
        /// UpdateSlotAssignments runs first, then SlotCandidate.A(this), then BuildInitCommands,
        /// and CommandSet().A() comes last, on the finished list.
        /// </summary>
        public void Generate()
        {
            if (DraneZa.Logger.InternalError.AssertArgument(base.A().C().C().b() != null, StringTable.Uk()))
            {
                return;
            }

            this.UpdateSlotAssignments();
            SlotCandidate.A(this);
            BuildInitCommands();
            CommandSet().A();
        }

        /// <summary>
        /// Returns one OffsetPair for each aB() entry of the given type that has a layout rule, in
        /// aB() order; entries without a rule are skipped. Offsets continue per rule from
        /// range.D(), so entries sharing a rule sit back to back. For example, entries 2 and 3 with
        /// D() 64 and bit lengths 16 and 8 give (64,16) and (80,8).
        /// </summary>
        private List<OffsetPair> CollectOffsets(LogLevel type)
        {
            var offsets = new List<OffsetPair>();
            var nextOffsets = new Dictionary<SlotRange, uint>();
            for (var index = 0;
                 index < base.A().daz().aB().Count;
                 index++)
            {
                if (((IDirectional)base.A().daz().aB()[index]).A() == type)
                {
                    SlotRange range =
                        base.A()
                            .C()
                            .C()
                            .b()
                            .FindRuleFor(base.A().b().a(), index);
                    if (range == null)
                    {
                        continue;
                    }

                    var newPair = new OffsetPair();
                    newPair.StartOffset = range.D();
                    var pair = newPair;
                    if (!nextOffsets.ContainsKey(range))
                    {
                        nextOffsets.Add(range, range.D());
                    }

                    pair.StartOffset = nextOffsets[range];
                    pair.BitLength = range.A(index);
                    nextOffsets[range] += pair.BitLength;
                    offsets.Add(pair);
                }
            }

            return offsets;
        }

        /// <summary>
        /// BuildSlotAssignments runs before the slot lists are replaced. Warning entries become
        /// InputSlots and Fatal entries become OutputSlots.
        /// </summary>
        private void UpdateSlotAssignments()
        {
            this.SlaveSettings().BuildSlotAssignments();
            this.SlaveSettings().InputSlots = this.CollectOffsets(LogLevel.Warning);
            this.SlaveSettings().OutputSlots = this.CollectOffsets(LogLevel.Fatal);
        }

        /// <summary>
        /// Maps an entry to its position in aB(); AddFmmuCommand uses it in its Select.
        /// </summary>
        private int IndexOfTask(CyclicTaskInfo task)
        {
            return base.A().daz().aB()
                .IndexOf(task);
        }

        /// <summary>
        /// Selects the name, the third data byte and the check width in AddDeviceModeCommands. Only
        /// the member names are compared there; the numbers are not used.
        /// </summary>
        private enum DeviceMode
        {
            Disabled = 0, Input = 1, Output = 2, InputOutput = 3, Reserved = 4,
            Extended = 5
        }
    }
}
