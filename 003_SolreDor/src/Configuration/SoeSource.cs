/*
 * Builds a slave's channel configuration list in Entries. For every channel it adds one fixed
 * channel command, then configuration commands for the PDOs whose index encodes that channel. The
 * supplemental items are appended after all channels. PdoIndexMask selects bits 12 to 14 of a PDO
 * index as the channel, and the remaining bits give the command address. GetChannelCount limits
 * the channels when the slave's info reports a validation failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;

namespace Configuration
{
    internal class SoeSource : EntryCollection
    {
        /// <summary>
        /// For index 0x1A05, the channel is (0x1A05 &amp; 0x7000) &gt;&gt; 12 = 1 and the address
        /// is 0x1A05 &amp; ~0x7000 = 0x0A05.
        /// </summary>
        public const ushort PdoIndexMask = 0x7000;

        private List<Options2> _entries;

        public List<Options2> Entries
        {
            get { return this._entries; }
            set { this._entries = value; }
        }

        public SoeSource(LayoutItem slave) : base(slave)
        {
            this.Entries = new List<Options2>();
        }

        public override void BuildCommands()
        {
            InitCmdCollection configuration = Slave.Configuration;
            this.Entries.Clear();

            // count is read once before the loop; within each channel, available PDOs are added
            // before active patches.
            for (UInt32 count = this.GetChannelCount(), channel = 0; channel < count; channel++)
            {
                this.AddChannelCommand(channel);
                this.AddPdoConfigs(this.Entries, configuration.AvailableEntries(), channel);
                this.AddPdoConfigs(this.Entries, configuration.ActivePatches(), channel);
            }

            if (configuration.SupplementalItems() != null)
            {
                foreach (Options2 item in configuration.SupplementalItems())
                {
                    // entry is the same object as item, so the supplemental item itself is
                    // changed.
                    Options2 entry = item;
                    entry.SetPolicy(ChannelKind.Bypass);
                    entry.SetFilter(AccessFlags.Share);
                    // Items at address 1 or 2 that are not fixed get the low 16 bits of the
                    // slave's cycle time in µs, low byte first.
                    if (((IInitCmdData)item).Address == 1 || ((IInitCmdData)item).Address == 2)
                    {
                        if (!((IInitCmdData)item).IsFixed)
                        {
                            UInt32 cycleTime = Slave.Project.GetCycleTime(Slave);
                            item.Data = new byte[] { (byte)cycleTime, (byte)(cycleTime >> 8) };
                        }
                    }
                    this.Entries.Add(entry);
                }
            }
        }

        /// <summary>
        /// Without a validation failure, ChannelCount is returned as it is. Otherwise channels are
        /// counted from 0 while each has at least one non-fixed or mandatory PDO, stopping at the
        /// first channel without one. With ChannelCount 4 and PDOs on channels 0, 1 and 3, the
        /// result is 2.
        /// </summary>
        private UInt32 GetChannelCount()
        {
            UInt32 count = this.ChannelCount;
            if (!Slave.Info.HasValidationFailure())
                return count;

            InitCmdCollection configuration = Slave.Configuration;
            List<EcPdoBase> pdos = new List<EcPdoBase>();
            pdos.AddRange(configuration.AvailableEntries());
            pdos.AddRange(configuration.ActivePatches());

            count = 0;
            for (UInt32 channel = 0; channel < this.ChannelCount; channel++)
            {
                bool found = false;
                foreach (EcPdoBase pdo in pdos)
                {
                    if (!pdo.IsFixed || pdo.IsMandatory)
                    {
                        if ((byte)((pdo.Index & PdoIndexMask) >> 12) == channel)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                    break;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Every channel gets the same command, address 15 with data 7, 0, tagged with its channel
        /// index.
        /// </summary>
        private void AddChannelCommand(UInt32 channel)
        {
            Options2 command = new Options2();
            ((IInitCmdData)command).Index = channel;
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            ((IInitCmdData)command).Address = 15;
            command.Data = new byte[] { 7, 0 };
            command.Comment = StringTable.LookupString2054();
            command.SetEnabled(true);

            command.SetEnabled(true);
            command.SetCapacity(Slave.Configuration.SelectedIndex());
            command.SetPolicy(ChannelKind.Bypass);
            command.SetFilter(AccessFlags.Share);
            this.Entries.Add(command);
        }

        /// <summary>
        /// Writes one command for the PDO only if its index encodes this channel. Entries whose
        /// Width is 135 for input PDOs, or 134 for all others, are left out. The data starts with
        /// the byte length of the width list written twice, low byte first, then each width as two
        /// bytes. Three entries with one left out give 8 bytes: 04 00 04 00 and the two widths.
        /// </summary>
        private void AddPdoConfig(List<Options2> commands, EcPdoBase pdo, UInt32 channel)
        {
            ushort address = (ushort)(pdo.Index & ~(UInt32)PdoIndexMask);
            byte pdoChannel = (byte)((pdo.Index & PdoIndexMask) >> 12);
            if (pdoChannel != channel)
                return;

            ushort excluded = (PdoDirection)pdo.Direction == PdoDirection.Input ? (ushort)135 : (ushort)134;
            UInt32 count = (UInt32)pdo.Entries.Count(entry => entry.Width != excluded);
            UInt32 length = 4 + count * 2;

            Options2 command = new Options2();
            ((IInitCmdData)command).Index = pdoChannel;
            command.Transitions = new List<ResultCode> { ResultCode.Busy };
            ((IInitCmdData)command).Address = address;
            command.Data = new byte[length];
            command.Comment = (PdoDirection)pdo.Direction == PdoDirection.Input ? StringTable.LookupString2056() : StringTable.LookupString2055();
            command.SetEnabled(true);

            command.SetEnabled(true);
            command.SetCapacity(Slave.Configuration.SelectedIndex());
            command.SetPolicy(ChannelKind.Bypass);
            command.SetFilter(AccessFlags.Share);
            commands.Add(command);

            // The data is read back after the command was added; it is the same array, so these
            // writes land in the listed command.
            byte[] data = ((IInitCmdData)command).Data;
            ushort size = (ushort)(count * 2);
            data[0] = (byte)size;
            data[1] = (byte)(size >> 8);
            data[2] = data[0];
            data[3] = data[1];

            UInt32 i = 0;
            foreach (PdoEntry2 entry in pdo.Entries)
            {
                if (entry.Width != excluded)
                {
                    data[(int)i * 2 + 4] = (byte)entry.Width;
                    data[(int)i * 2 + 5] = (byte)(entry.Width >> 8);
                    i++;
                }
            }
        }

        /// <summary>
        /// Only non-fixed or mandatory PDOs are configured, the same test GetChannelCount uses.
        /// </summary>
        private void AddPdoConfigs(List<Options2> commands, IEnumerable<EcPdoBase> pdos, UInt32 channel)
        {
            foreach (EcPdoBase pdo in pdos)
            {
                if (!pdo.IsFixed || pdo.IsMandatory)
                {
                    this.AddPdoConfig(commands, pdo, channel);
                }
            }
        }
    }
}
