/*
 * Turns a slave's saved CoE configuration into an ordered list of start-up write commands in
 * Commands. BuildCommands is the entry point and fixes the order. It first clears the sync manager
 * PDO assignments and adds the configured profile entries. It then writes the PDO mapping objects,
 * refills the assignment objects grouped by sync manager, and writes the module ident and address
 * lists. The unconfigured profile entries come last. Each helper has two shapes chosen by
 * UseCompleteAccess: one command per subindex bracketed by subindex 0 writes, or one command
 * carrying the whole object with its count in the first two bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;
using Slaves;
using SlaveInfo = App.Options.SlaveInfo;

namespace SyvoLioInitDefinitions
{
    internal class CmdFilterHelper : CoeConverter
    {
        /// <summary>
        /// Object index of sync manager 0's PDO assignment; sync manager n uses SmPdoAssignBase +
        /// n, so sync manager 2 maps to 0x1C12.
        /// </summary>
        public const UInt32 SmPdoAssignBase = 0x1C10;

        private List<CoeInitCommand> _commands;

        /// <summary>
        /// Filled by BuildCommands; the private helpers append to whichever list they are given,
        /// and BuildCommands always passes this one.
        /// </summary>
        public List<CoeInitCommand> Commands
        {
            get { return this._commands; }
            set { this._commands = value; }
        }

        public CmdFilterHelper(LayoutItem slave) : base(slave)
        {
            this.Commands = new List<CoeInitCommand>();

            // The CoE features and init commands the description announces; without a CoE part
            // every feature stays off and the command list stays empty.
            EcEsiInfoMailboxCoe esiCoe = EsiCoe();
            if (esiCoe != null)
            {
                this.SdoInfo = esiCoe.SdoInfo == true;
                this.AssignPdos = esiCoe.PdoAssign == true;
                this.MapPdos = esiCoe.PdoConfig == true;
                this.UploadPdos = esiCoe.PdoUpload == true;
                this.UseCompleteAccess = esiCoe.CompleteAccess == true;
                this.DiagHistory = esiCoe.DiagHistory == true;
                this.InitCommands().AddRange(this.EsiCommands());
            }
        }

        /// <summary>
        /// The CoE init commands as the slave's description gives them, converted anew on each
        /// call; an empty list when the description has no CoE part.
        /// </summary>
        public List<CoeInitCommand> EsiCommands()
        {
            EcEsiInfoMailboxCoe esiCoe = EsiCoe();
            if (esiCoe == null || esiCoe.CoEInitCommands == null)
            {
                return new List<CoeInitCommand>();
            }
            return esiCoe.CoEInitCommands.Select(CoeConverter.Convert).ToList();
        }

        /// <summary>The CoE part of the slave's description, null without one.</summary>
        private EcEsiInfoMailboxCoe EsiCoe()
        {
            EcEsiInfoSlave esi = this.Slave != null ? this.Slave.B() : null;
            return (esi != null && esi.Mailbox != null) ? esi.Mailbox.Coe : null;
        }

        public void BuildCommands()
        {
            InitCmdCollection configuration = Slave.Configuration;
            SlaveInfo info = Slave.Info;
            // Cleared first so that a second BuildCommands call rebuilds the list instead of
            // appending a duplicate set.
            this.Commands.Clear();

            // Assignments are cleared when AssignPdos is set or the device type matches either of
            // two string-table values; the refill step further down repeats the same test, so a
            // clear and its refill always come as a pair.
            if (this.AssignPdos || info.GetDeviceType() == StringTable.GetString1400() || info.GetDeviceType() == StringTable.GetString1401())
            {
                // i is the entry's position in GetDataTypes, and that position becomes the offset
                // from SmPdoAssignBase.
                for (UInt32 i = 0; i < info.GetDataTypes().Count; i++)
                {
                    CyclicTaskInfo syncManager = info.GetDataTypes()[(int)i];
                    LogLevel type = ((IDirectional)syncManager).Type;
                    // Only entries whose Type is Fatal or Warning get a clear; every other type is
                    // skipped.
                    if (type != LogLevel.Fatal && type != LogLevel.Warning)
                        continue;
                    // An entry whose Enable is explicitly false is skipped; a null Enable counts
                    // as enabled.
                    if (syncManager.Enable.HasValue && !syncManager.Enable.Value)
                        continue;
                    this.ClearPdoAssignment(this.Commands, i);
                }
            }

            // The first pass over ProfileEntries takes only configured entries, so they run before
            // mapping and assignment; the unconfigured ones are added by the last pass.
            if (configuration.ProfileEntries() != null)
            {
                foreach (CoeInitCommand entry in configuration.ProfileEntries())
                {
                    if (!entry.IsConfigured)
                        continue;

                    // command and entry are the same object, so setting StationAddress and the
                    // cycle-time payload changes the entry held in ProfileEntries itself.
                    CoeInitCommand command = entry;
                    command.StationAddress = Slave.Configuration.SelectedIndex();
                    // Does nothing unless the slave's first profile is CiA402 and the entry's
                    // index passes IsSpecialRegister.
                    this.ApplyCia402CycleTime(entry);
                    if (info.GetDeviceType() == StringTable.LookupString2028() || info.GetDeviceType() == StringTable.LookupString2029())
                    {
                        // The cast reads the IsConfigured of CoeCommandFlags, which CoeInitCommand
                        // hides with its own field, so this is a separate flag from the one tested
                        // above. For the two matching device types, such an 0xF800 entry whose
                        // station address is still 0 gets 3000 instead.
                        if (entry.ConfigIndex == 0xF800 && ((CoeCommandFlags)entry).IsConfigured && command.StationAddress == 0)
                            command.StationAddress = 3000;
                    }
                    this.Commands.Add(command);
                }
            }

            // Mapping objects are written before the assignment objects that list them; available
            // entries come before active patches.
            if (this.MapPdos)
            {
                this.AddPdoMappings(this.Commands, configuration.AvailableEntries());
                this.AddPdoMappings(this.Commands, configuration.ActivePatches());
            }

            // PDOs without a sync manager are left out. GroupBy keeps the order in which each key
            // first appears, with active patches ahead of available entries. The query only runs
            // when the loop below enumerates it.
            IEnumerable<IGrouping<UInt32, Pdo2>> groups = configuration.ActivePatches().Select(p => p)
                .Concat(configuration.AvailableEntries().Select(p => p))
                .Where(p => p.SyncManagerIndex.HasValue)
                .GroupBy(p => p.SyncManagerIndex ?? 0u);

            if (this.AssignPdos || info.GetDeviceType() == StringTable.GetString1400() || info.GetDeviceType() == StringTable.GetString1401())
            {
                foreach (IGrouping<UInt32, Pdo2> group in groups)
                {
                    // group.Key is the sync manager index; the group's PDOs are written in group
                    // order as that sync manager's assignment.
                    this.AddPdoAssignmentFor(this.Commands, group.ToList(), group.Key);
                }
            }

            // The ident list (0xF030) is written only in Remote scope and when the rules ask for
            // it. The address list (0xF020) below needs Remote scope and DownloadModuleAddresses set
            // to true, with null counting as false.
            if (configuration.MatchesScope(InitCmdCollection.ScopeFlags.Remote) && info.GetRules().UsesDownloadModuleIdents)
            {
                if (this.UseCompleteAccess)
                    this.AddModuleListComplete(this.Commands, false, info.GetRules().DownloadTransition);
                else
                    this.AddModuleList(this.Commands, false, info.GetRules().DownloadTransition);
            }

            if (configuration.MatchesScope(InitCmdCollection.ScopeFlags.Remote))
            {
                if (info.GetRules().DownloadModuleAddresses.HasValue && info.GetRules().DownloadModuleAddresses.Value)
                {
                    if (this.UseCompleteAccess)
                        this.AddModuleListComplete(this.Commands, true, info.GetRules().DownloadTransition);
                    else
                        this.AddModuleList(this.Commands, true, info.GetRules().DownloadTransition);
                }
            }

            // The second pass adds the entries the first pass skipped, with the same station
            // address and cycle-time handling but without the 0xF800 substitution.
            if (configuration.ProfileEntries() != null)
            {
                foreach (CoeInitCommand entry in configuration.ProfileEntries())
                {
                    if (entry.IsConfigured)
                        continue;

                    CoeInitCommand command = entry;
                    command.StationAddress = Slave.Configuration.SelectedIndex();
                    this.ApplyCia402CycleTime(entry);
                    this.Commands.Add(command);
                }
            }
        }

        /// <summary>
        /// Splits value into a mantissa and a power of ten starting from -6: each stripped trailing
        /// zero raises e by one, since e -= -1 adds 1. For 1000000, res becomes 1 and e 0; for
        /// 250000, res is 25 and e is -2.
        /// </summary>
        private void GetBestValuesForDcParams(UInt32 value, out UInt32 res, out int e)
        {
            res = value;
            e = -6;

            // Zero has to return early because 0 % 10 is always 0 and the loop would never end;
            // the caller then gets res 0 and e -6.
            if (value == 0)
                return;

            while (res % 10 == 0)
            {
                /* divide until there is a rest unequal to 0, then the remaining value is used */
                res = res / 10;
                e -= -1;
            }
        }

        /// <summary>
        /// Writes the project cycle time into a CiA402 special register entry, with ProcessDataSize
        /// choosing which value is written: 1 takes the mantissa, 2 the exponent. A cycle time of
        /// 2000000 gives 2 and 0; 500000 gives 5 and -1, stored as the byte 0xFF.
        /// </summary>
        private void ApplyCia402CycleTime(CoeCommandFlags command)
        {
            var profile = Slave.Info.GetFirstProfile();
            if (profile == null || profile.a() != EcEsiInfoProfileNo.ECia402)
                return;
            if (!IsSpecialRegister(command.ConfigIndex))
                return;

            UInt32 cycleTime = Slave.Project.GetCycleTime(Slave);
            UInt32 res;
            int e;
            this.GetBestValuesForDcParams(cycleTime, out res, out e);

            if (command.ProcessDataSize == 1)
            {
                // Only the low byte of res is kept; any ProcessDataSize other than 1 or 2 leaves
                // the payload untouched.
                command.Payload = new byte[] { (byte)res };
                return;
            }
            if (command.ProcessDataSize == 2)
            {
                command.Payload = new byte[] { (byte)e };
            }
        }

        /// <summary>
        /// True for eight indices stepping by 0x800 from 0x60C2 to 0x98C2, false for everything
        /// else.
        /// </summary>
        public static bool IsSpecialRegister(UInt32 index)
        {
            switch (index)
            {
                case 0x60C2:
                case 0x68C2:
                case 0x70C2:
                case 0x78C2:
                case 0x80C2:
                case 0x88C2:
                case 0x90C2:
                case 0x98C2:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the CiA402 special registers (see IsSpecialRegister).
        /// </summary>
        public static bool A(UInt32 index)
        {
            return IsSpecialRegister(index);
        }

        /// <summary>
        /// Decides by index and label whether a command is one this class generates. Unlabelled
        /// commands never pass and special registers always do. Indices 0xF020 and 0xF030 pass
        /// only with the labels this class gives its own module list commands. Every other command
        /// needs a matching prefix and suffix pair.
        /// </summary>
        public static bool IsGenerated(CoeInitCommand command)
        {
            if (string.IsNullOrEmpty(command.Label))
                return false;
            if (IsSpecialRegister(command.ConfigIndex))
                return true;

            UInt32 index = command.ConfigIndex;
            string label = command.Label;

            if (index == 0xF020)
            {
                return label.Equals(StringTable.LookupString2030())
                    || label.Equals(StringTable.LookupString2031())
                    || label.Equals(StringTable.LookupString2032())
                    || label.Equals(StringTable.LookupString2033());
            }
            if (index == 0xF030)
            {
                return label.Equals(StringTable.LookupString2034())
                    || label.Equals(StringTable.LookupString2035())
                    || label.Equals(StringTable.LookupString2036())
                    || label.Equals(StringTable.LookupString2037());
            }
            // Equals compares ordinally, while StartsWith and EndsWith with a single string
            // argument compare using the current culture.
            if (label.StartsWith(StringTable.LookupString2038()) && label.EndsWith(StringTable.GetString57()))
                return true;
            if (label.StartsWith(StringTable.LookupString2039()) && label.EndsWith(StringTable.LookupString2040()))
                return true;
            // A label with this prefix passes only with one of five suffixes; no other rule is
            // tried after it.
            if (label.StartsWith(StringTable.LookupString2041()))
            {
                return label.EndsWith(StringTable.LookupString2016())
                    || label.EndsWith(StringTable.LookupString2042())
                    || label.EndsWith(StringTable.LookupString2043())
                    || label.EndsWith(StringTable.LookupString2044())
                    || label.EndsWith(StringTable.LookupString2040());
            }
            return false;
        }

        /// <summary>
        /// Writes a module list one subindex at a time: subindex 0 is set to 0 first, subindices 1,
        /// 2 and so on get one 4-byte value per slot, and subindex 0 is finally set to the count.
        /// addressList picks 0xF020 with zero values, otherwise 0xF030 with module idents. A
        /// non-default transition replaces Busy only for the ident list.
        /// </summary>
        private void AddModuleList(List<CoeInitCommand> commands, bool addressList, ResultCode transition)
        {
            InitCmdCollection configuration = Slave.Configuration;

            CoeInitCommand command = new CoeInitCommand();
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            command.Label = addressList ? StringTable.LookupString2030() : StringTable.LookupString2034();
            command.ConfigIndex = addressList ? 0xF020u : 0xF030u;
            command.ProcessDataSize = 0;
            command.Payload = new byte[1];
            if (!addressList && transition != default(ResultCode))
                command.Transitions = new List<ResultCode> { transition };
            command.IsConfigured = true;
            command.StationAddress = Slave.Configuration.SelectedIndex();
            commands.Add(command);

            // maxId is the highest module Id and no slot beyond it gets an entry; with no modules
            // loaded it stays 0 and only the opening subindex 0 write is made.
            UInt32 maxId = 0;
            if (configuration.Loader().Count != 0)
                maxId = configuration.Loader().Max(m => m.Id());

            UInt32 count = 0;
            UInt32 slot = 1;
            // Slots are numbered from 1 across all devices' MaxInstances in order. With
            // MaxInstances 2 and 3 and maxId 4, slots 1 to 4 become subindices 1 to 4, and the
            // fifth is cut off by the break, which only leaves the inner loop.
            foreach (SlaveDevice device in Slave.Info.GetRules())
            {
                for (UInt32 i = 0; i < device.MaxInstances; i++)
                {
                    if (slot > maxId)
                        break;

                    command = new CoeInitCommand();
                    command.Transitions = new List<ResultCode> { ResultCode.Busy };
                    command.Label = addressList ? StringTable.LookupString2031() : StringTable.LookupString2035();
                    command.ConfigIndex = addressList ? 0xF020u : 0xF030u;
                    command.ProcessDataSize = count + 1;
                    command.Payload = new byte[4];
                    if (!addressList && transition != default(ResultCode))
                        command.Transitions = new List<ResultCode> { transition };
                    command.IsConfigured = true;
                    command.StationAddress = Slave.Configuration.SelectedIndex();
                    commands.Add(command);
                    count++;

                    if (!addressList)
                    {
                        // A slot with no module of that Id keeps four zero bytes; an ident is
                        // stored low byte first.
                        ModuleEntry2 module = configuration.Loader().FirstOrDefault(m => m.Id() == slot);
                        if (module != null)
                        {
                            UInt32 ident = module.ModuleType().Ident;
                            command.Payload = new byte[] { (byte)ident, (byte)(ident >> 8), (byte)(ident >> 16), (byte)(ident >> 24) };
                        }
                    }
                    slot++;
                }
            }

            // The count goes into subindex 0 after all value subindices, as a single byte.
            if (count > 0)
            {
                command = new CoeInitCommand();
                command.Transitions = new List<ResultCode> { ResultCode.Busy };
                command.Label = addressList ? StringTable.LookupString2032() : StringTable.LookupString2036();
                command.ConfigIndex = addressList ? 0xF020u : 0xF030u;
                command.ProcessDataSize = 0;
                command.Payload = new byte[] { (byte)count };
                if (!addressList && transition != default(ResultCode))
                    command.Transitions = new List<ResultCode> { transition };
                command.IsConfigured = true;
                command.StationAddress = Slave.Configuration.SelectedIndex();
                commands.Add(command);
            }
        }

        /// <summary>
        /// Writes the whole module list in one command: two count bytes (maxId, low byte first),
        /// then 2 bytes per slot for addresses or 4 per slot for idents. With maxId 3 the ident
        /// payload is 14 bytes, and module Id 2's ident lands in bytes 6 to 9.
        /// </summary>
        private void AddModuleListComplete(List<CoeInitCommand> commands, bool addressList, ResultCode transition)
        {
            InitCmdCollection configuration = Slave.Configuration;

            UInt32 maxId = 0;
            if (configuration.Loader().Count != 0)
                maxId = configuration.Loader().Max(m => m.Id());

            UInt32 length = addressList ? maxId * 2 + 2 : maxId * 4 + 2;

            CoeInitCommand command = new CoeInitCommand();
            ((CoeCommandFlags)command).IsConfigured = true;
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            command.Label = addressList ? StringTable.LookupString2033() : StringTable.LookupString2037();
            command.ConfigIndex = addressList ? 0xF020u : 0xF030u;
            command.ProcessDataSize = 0;
            command.Payload = new byte[length];
            if (!addressList && transition != default(ResultCode))
                command.Transitions = new List<ResultCode> { transition };
            command.IsConfigured = true;
            command.StationAddress = Slave.Configuration.SelectedIndex();
            // The command is added before its payload is filled in; the list holds the same
            // object, so the later writes still reach it.
            commands.Add(command);

            command.Payload[0] = (byte)maxId;
            command.Payload[1] = (byte)(maxId >> 8);

            // The address list keeps every slot value at zero; only the count bytes are set.
            if (!addressList)
            {
                foreach (ModuleEntry2 module in configuration.Loader())
                {
                    UInt32 ident = module.ModuleType().Ident;
                    UInt32 position = module.Id() - 1;
                    command.Payload[(int)position * 4 + 2] = (byte)ident;
                    command.Payload[(int)position * 4 + 3] = (byte)(ident >> 8);
                    command.Payload[(int)position * 4 + 4] = (byte)(ident >> 16);
                    command.Payload[(int)position * 4 + 5] = (byte)(ident >> 24);
                }
            }
        }

        /// <summary>
        /// Emits whatever is needed to empty sync manager smIndex's assignment before BuildCommands
        /// refills it.
        /// </summary>
        private void ClearPdoAssignment(List<CoeInitCommand> commands, UInt32 smIndex)
        {
            // With the patch flag on, three vendor and product code pairs get no clear command at
            // all.
            if (SolreDorDefaults.EnableBeckhoffSlavesPatch)
            {
                if (Slave.Identity.VendorId == 0x60C8 && ((SlaveInfo)Slave.Info).GetProductCode() == 112)
                    return;
                if (Slave.Identity.VendorId == 0x60C8 && ((SlaveInfo)Slave.Info).GetProductCode() == 113)
                    return;
                if (Slave.Identity.VendorId == 2 && ((SlaveInfo)Slave.Info).GetProductCode() == 438775890)
                    return;
            }

            // Per-subindex mode, or the always flag, writes 0 to subindex 0 of 0x1C10 + smIndex,
            // for example 0x1C13 for smIndex 3.
            if (SolreDorDefaults.AddInitCmdsToClearSmPdosAlways || !this.UseCompleteAccess)
            {
                UInt32 index = SmPdoAssignBase + smIndex;
                CoeInitCommand command = new CoeInitCommand();
                command.Transitions = new List<ResultCode> { ResultCode.Busy };
                command.Label = string.Format(StringTable.LookupString2045(), index);
                command.ConfigIndex = index;
                command.ProcessDataSize = 0;
                command.Payload = new byte[1];
                command.IsConfigured = true;
                command.StationAddress = Slave.Configuration.SelectedIndex();
                commands.Add(command);
                return;
            }

            // In complete mode a clear is sent only when no PDO in either list names this sync
            // manager (All is also true for empty lists), as a forced empty write of two zero
            // bytes. Otherwise the refill step in BuildCommands writes this sync manager's full
            // list in one command.
            InitCmdCollection configuration = Slave.Configuration;
            bool unassigned = configuration.ActivePatches().Select(p => p)
                .Concat(configuration.AvailableEntries().Select(p => p))
                .All(p => !p.SyncManagerIndex.HasValue || p.SyncManagerIndex.Value != smIndex);
            if (unassigned)
            {
                this.AddPdoAssignmentComplete(commands, new List<Pdo2>(), smIndex, true);
            }
        }

        /// <summary>
        /// Per-subindex assignment: subindex n holds the n-th PDO index, low byte first, and
        /// subindex 0 is set to the count at the end. For sync manager 2 with PDOs 0x1A00 and
        /// 0x1A01 this gives 0x1C12:1 = 00 1A, then 0x1C12:2 = 01 1A, then 0x1C12:0 = 2. An empty
        /// list emits nothing.
        /// </summary>
        private void AddPdoAssignment(List<CoeInitCommand> commands, List<Pdo2> pdos, UInt32 smIndex)
        {
            UInt32 index = 0;
            UInt32 count = 0;
            CoeInitCommand command;

            foreach (EcPdoBase pdo in pdos)
            {
                index = SmPdoAssignBase + smIndex;
                command = new CoeInitCommand();
                command.Transitions = new List<ResultCode> { ResultCode.Busy };
                command.Label = string.Format(StringTable.LookupString2046(), index, count + 1);
                command.ConfigIndex = index;
                command.ProcessDataSize = count + 1;
                command.Payload = new byte[] { (byte)pdo.Index, (byte)(pdo.Index >> 8) };
                command.IsConfigured = true;
                command.StationAddress = Slave.Configuration.SelectedIndex();
                commands.Add(command);
                count++;
            }

            if (count > 0)
            {
                command = new CoeInitCommand();
                command.Transitions = new List<ResultCode> { ResultCode.Busy };
                command.Label = string.Format(StringTable.LookupString2047(), index);
                command.ConfigIndex = index;
                command.ProcessDataSize = 0;
                command.Payload = new byte[] { (byte)count };
                command.IsConfigured = true;
                command.StationAddress = Slave.Configuration.SelectedIndex();
                commands.Add(command);
            }
        }

        /// <summary>
        /// Whole-object assignment: the payload is the count, a zero byte, then each PDO index as
        /// two bytes. An empty list is skipped unless force is set, which yields the two-byte
        /// clearing payload.
        /// </summary>
        private void AddPdoAssignmentComplete(List<CoeInitCommand> commands, List<Pdo2> pdos, UInt32 smIndex, bool force = false)
        {
            UInt32 count = (UInt32)pdos.Count;
            if (!force && count == 0)
                return;

            UInt32 length = count * 2 + 2;
            UInt32 index = SmPdoAssignBase + smIndex;

            CoeInitCommand command = new CoeInitCommand();
            ((CoeCommandFlags)command).IsConfigured = true;
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            command.Label = string.Format(StringTable.LookupString2048(), index);
            command.ConfigIndex = index;
            command.ProcessDataSize = 0;
            command.Payload = new byte[length];
            command.IsConfigured = true;
            command.StationAddress = Slave.Configuration.SelectedIndex();
            commands.Add(command);

            command.Payload[0] = (byte)count;
            command.Payload[1] = 0;
            UInt32 i = 0;
            foreach (EcPdoBase pdo in pdos)
            {
                command.Payload[(int)i * 2 + 2] = (byte)pdo.Index;
                command.Payload[(int)i * 2 + 3] = (byte)(pdo.Index >> 8);
                i++;
            }
        }

        /// <summary>
        /// The complete builder is called without force, so an empty group emits nothing in either
        /// mode.
        /// </summary>
        private void AddPdoAssignmentFor(List<CoeInitCommand> commands, List<Pdo2> pdos, UInt32 smIndex)
        {
            if (this.UseCompleteAccess)
            {
                this.AddPdoAssignmentComplete(commands, pdos, smIndex, false);
                return;
            }
            this.AddPdoAssignment(commands, pdos, smIndex);
        }

        /// <summary>
        /// Writes the PDO's own mapping object per subindex: subindex 0 is cleared, each entry gets
        /// one 4-byte payload, then subindex 0 is set to the count. Each payload holds the low byte
        /// of Offset, the low byte of MaxSize (0 when null), then Width as two bytes, low byte
        /// first.
        /// </summary>
        private void AddPdoMapping(List<CoeInitCommand> commands, EcPdoBase pdo)
        {
            CoeInitCommand command = new CoeInitCommand();
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            command.Label = string.Format(StringTable.LookupString2049(), pdo.Index);
            command.ConfigIndex = pdo.Index;
            command.ProcessDataSize = 0;
            command.Payload = new byte[1];
            command.IsConfigured = true;
            command.StationAddress = Slave.Configuration.SelectedIndex();
            commands.Add(command);

            UInt32 count = 0;
            foreach (TypeDescriptor entry in pdo.Entries)
            {
                command = new CoeInitCommand();
                command.Transitions = new List<ResultCode> { ResultCode.Busy };
                command.Label = string.Format(StringTable.LookupString2050(), pdo.Index);
                command.ConfigIndex = pdo.Index;
                command.ProcessDataSize = count + 1;
                command.Payload = new byte[]
                {
                    (byte)entry.Offset,
                    (byte)(entry.MaxSize ?? 0),
                    (byte)entry.Width,
                    (byte)(entry.Width >> 8)
                };
                command.IsConfigured = true;
                command.StationAddress = Slave.Configuration.SelectedIndex();
                commands.Add(command);
                count++;
            }

            if (count > 0)
            {
                command = new CoeInitCommand();
                command.Transitions = new List<ResultCode> { ResultCode.Busy };
                command.Label = string.Format(StringTable.LookupString2051(), pdo.Index);
                command.ConfigIndex = pdo.Index;
                command.ProcessDataSize = 0;
                command.Payload = new byte[] { (byte)count };
                command.IsConfigured = true;
                command.StationAddress = Slave.Configuration.SelectedIndex();
                commands.Add(command);
            }
        }

        /// <summary>
        /// Same mapping in one command: the entry count and a zero byte, then the same four bytes
        /// per entry, so two entries give a 10-byte payload.
        /// </summary>
        private void AddPdoMappingComplete(List<CoeInitCommand> commands, EcPdoBase pdo)
        {
            UInt32 length = (UInt32)(pdo.Entries.Count * 4 + 2);

            CoeInitCommand command = new CoeInitCommand();
            ((CoeCommandFlags)command).IsConfigured = true;
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            command.Label = string.Format(StringTable.LookupString2052(), pdo.Index);
            command.ConfigIndex = pdo.Index;
            command.ProcessDataSize = 0;
            command.Payload = new byte[length];
            command.IsConfigured = true;
            command.StationAddress = Slave.Configuration.SelectedIndex();
            commands.Add(command);

            command.Payload[0] = (byte)pdo.Entries.Count;
            command.Payload[1] = 0;
            UInt32 i = 0;
            foreach (TypeDescriptor entry in pdo.Entries)
            {
                command.Payload[(int)i * 4 + 2] = (byte)entry.Offset;
                command.Payload[(int)i * 4 + 3] = (byte)(entry.MaxSize ?? 0);
                command.Payload[(int)i * 4 + 4] = (byte)entry.Width;
                command.Payload[(int)i * 4 + 5] = (byte)(entry.Width >> 8);
                i++;
            }
        }

        /// <summary>
        /// Fixed PDOs get no mapping command unless IsFixedSingleEntry accepts them; the access
        /// mode picks the builder for each PDO.
        /// </summary>
        private void AddPdoMappings(List<CoeInitCommand> commands, List<Pdo2> pdos)
        {
            foreach (EcPdoBase pdo in pdos)
            {
                if (!pdo.IsFixed || SlaveLayoutBuilder.IsFixedSingleEntry(pdo))
                {
                    if (this.UseCompleteAccess)
                        this.AddPdoMappingComplete(commands, pdo);
                    else
                        this.AddPdoMapping(commands, pdo);
                }
            }
        }
    }
}
