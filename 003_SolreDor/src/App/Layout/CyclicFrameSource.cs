/*
 * One cyclic frame of a section: the cyclic commands sent in it, in order. The layout pass adds
 * the commands through the Add methods: the fixed master fields (slave count and state, status
 * fields, working counter, attribute and external data), whose image offsets are filled in once
 * they are reserved, the logical command of each bucket of FMMU-mapped data, and a station
 * address command for each sync manager block that no FMMU maps.
 */
using System.Collections.Generic;
using App.Configuration;
using App.Options;
using App.Strings;
using SlaveInfo = App.Configuration.SlaveInfo;

namespace App.Layout
{
    internal class CyclicFrameSource
    {
        /// <summary>AL status register, read by the slave count command.</summary>
        private const uint AlStatusRegister = 0x0130u;

        /// <summary>System time register of the distributed clock reference.</summary>
        private const uint SystemTimeRegister = 0x0910u;

        public CyclicFrameSource()
        {
            this.Slaves = new List<SlaveInfo>();
        }

        /// <summary>The cyclic commands of the frame, in order.</summary>
        public List<SlaveInfo> Slaves { get; private set; }

        /// <summary>The cyclic commands of the frame (Slaves).</summary>
        public List<SlaveInfo> Entries
        {
            get { return this.Slaves; }
        }

        public List<SlaveInfo> GetSlaves()
        {
            return this.Slaves;
        }

        public IEnumerable<SlaveInfo> A()
        {
            return this.Slaves;
        }

        /// <summary>
        /// The slave count field: a broadcast read of the AL status (2 bytes) that every visible
        /// slave answers, so the expected working counter is their number.
        /// </summary>
        public void AddCounted(int count)
        {
            SlaveInfo command = this.Add(CodeSetFour.Value7, CodeSetOne.Value7, 2u, AllStates());
            command.SyncManagerLength = 0u;
            command.SyncManagerStart = AlStatusRegister;
            command.ProcessDataOffset = count;
        }

        /// <summary>The slave status field (4 bytes).</summary>
        public void AddStandard()
        {
            this.Add(CodeSetFour.Value0, CodeSetOne.Value3, 4u, AllStates());
        }

        /// <summary>The working counter field (4 bytes).</summary>
        public void AddDefensive()
        {
            this.Add(CodeSetFour.Value0, CodeSetOne.Value6, 4u, AllStates());
        }

        /// <summary>
        /// The first status field: the system time of the distributed clock reference at the given
        /// station address, read and distributed with an auto-increment read multiple write.
        /// </summary>
        public void AddRanged(ushort address, uint size)
        {
            SlaveInfo command = this.Add(CodeSetFour.Value13, CodeSetOne.Value4, size, AllStates());
            command.SyncManagerLength = address;
            command.SyncManagerStart = SystemTimeRegister;
            command.ProcessDataOffset = 1;
        }

        /// <summary>The second status field, read from the same station address.</summary>
        public void AddSpecial(ushort address, uint size)
        {
            SlaveInfo command = this.Add(CodeSetFour.Value14, CodeSetOne.Value5, size, AllStates());
            command.SyncManagerLength = address;
            command.SyncManagerStart = SystemTimeRegister;
            command.ProcessDataOffset = 1;
        }

        /// <summary>The system time read from the control station address (0 for none).</summary>
        public void AddQuick(ushort address)
        {
            SlaveInfo command = this.Add(CodeSetFour.Value14, CodeSetOne.Value0, 4u, AllStates());
            command.SyncManagerLength = address;
            command.SyncManagerStart = SystemTimeRegister;
            command.ProcessDataOffset = 1;
        }

        /// <summary>The attribute field of the given byte size.</summary>
        public void AddTimed(uint bytes)
        {
            this.Add(CodeSetFour.Value0, CodeSetOne.Value8, bytes, AllStates());
        }

        /// <summary>The external data block (trace variables) of the given byte size.</summary>
        public void AddPassive(uint bytes)
        {
            this.Add(CodeSetFour.Value0, CodeSetOne.Value9, bytes, AllStates());
        }

        /// <summary>
        /// The logical command of a bucket: read (LRD), write (LWR) or both (LRW) by the bucket's
        /// kind, at the bucket's logical address, with its rounded byte size, working counter and
        /// entries.
        /// </summary>
        public SlaveInfo AddFromSnapshot(Bucket bucket)
        {
            CodeSetFour code;
            switch (bucket.Priority)
            {
                case CodeSetTwo.Value2:
                    code = CodeSetFour.Value11;
                    break;
                case CodeSetTwo.Value3:
                    code = CodeSetFour.Value10;
                    break;
                default:
                    code = CodeSetFour.Value12;
                    break;
            }
            uint bytes = EniExport.AlignmentHelper.AlignTo8(bucket.BitSize) / 8u;
            SlaveInfo command = this.Add(code, CodeSetOne.Value1, bytes, ProcessDataStates());
            command.SyncManagerControl = (uint)(bucket.LogicalStart / 8ul);
            command.ProcessDataOffset = bucket.GroupLength;
            command.MailboxProtocols = new List<CategoryEntry>(bucket.Entries);
            return command;
        }

        /// <summary>
        /// The command of a block no FMMU maps: the slave's sync manager is read (FPRD) for inputs
        /// or written (FPWR) for outputs at its start address; the data sits at the given byte
        /// offset of the image.
        /// </summary>
        public void AddStaged(SortOrder direction, uint address, uint syncManagerStart, uint byteOffset, uint bytes, CategoryEntry entry)
        {
            CodeSetFour code = direction == SortOrder.Descending ? CodeSetFour.Value5 : CodeSetFour.Value4;
            SlaveInfo command = this.Add(code, CodeSetOne.Value2, bytes, ProcessDataStates());
            command.SyncManagerLength = address;
            command.SyncManagerStart = syncManagerStart;
            command.VendorId = byteOffset;
            command.ProductCode = byteOffset;
            command.ProcessDataOffset = 1;
            command.MailboxProtocols = new List<CategoryEntry> { entry };
        }

        private SlaveInfo Add(CodeSetFour code, CodeSetOne kind, uint bytes, List<PdoMapping> states)
        {
            SlaveInfo command = new SlaveInfo();
            command.Mailbox = code;
            command.Dc = kind;
            command.ConfiguredAddress = bytes;
            command.PdoMappings = states;
            command.Name = StringTable.GetString1468() + CodeSetNames.GetName(code) + StringTable.GetString64();
            this.Slaves.Add(command);
            return command;
        }

        /// <summary>Master fields are read in every state from pre-operational on.</summary>
        private static List<PdoMapping> AllStates()
        {
            return new List<PdoMapping> { PdoMapping.Preop, PdoMapping.Safeop, PdoMapping.Op };
        }

        /// <summary>Process data is exchanged in safe-operational and operational.</summary>
        private static List<PdoMapping> ProcessDataStates()
        {
            return new List<PdoMapping> { PdoMapping.Safeop, PdoMapping.Op };
        }
    }
}
