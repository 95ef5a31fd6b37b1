/*
 * Builds the cyclic process image and its frame list in one run driven by IsReady. Bit offsets
 * move through two cursors, Primary and Secondary, one for each direction of data. Grouped entries
 * collect in buckets, and a bucket becomes a frame command only when the next frame is opened.
 * Status, counter and state fields are added as frame commands first and receive image offsets
 * later, when AssignEntryOffsets matches them to the offsets reserved by LayOutInputs. After the
 * overlap check, a fixed chain of mapping passes runs on the sections, slaves and categories
 * filled here.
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
using DraneZa.Logger;
using EniExport;
using Slaves;
using LogLevel = App.Options.LogLevel;


namespace SyvoLioInitDefinitions
{
    /// <summary>
    /// All layout state lives in fields that IsReady resets at the start of every run, so the
    /// builder can be run again on the same context. The protected virtual hooks let a derived pass
    /// change how offsets are reserved, aligned and carried between cursors.
    /// </summary>
    internal class ProcessImageBuilder : LayoutPassBase
    {
        public const uint DefaultOffset = 0u;

        /// <summary>
        /// Number of slaves still covered by the current chain; it is set from Chain.Length and
        /// counted down in AssignChainIndex.
        /// </summary>
        private uint m_chainRemaining;
        /// <summary>
        /// Running chain number, written to each covered slave's ExpectedWorkCounter.
        /// </summary>
        private uint m_chainIndex;
        /// <summary>
        /// Frame that receives commands. It is never null during layout, because StartSection
        /// always ends by creating one.
        /// </summary>
        private CyclicFrameSource m_frame;
        /// <summary>
        /// Bucket that grouped entries are currently added to. It stays set across groups, so a
        /// following group can keep filling it unless it asks for a new one.
        /// </summary>
        private Bucket m_bucket;
        private SectionLayout m_section;
        /// <summary>
        /// Address of the slave whose GroupLength was last added to a bucket; LayOutGroup compares
        /// it with the current slave to avoid adding the same slave twice.
        /// </summary>
        private uint m_lastSlaveKey;
        /// <summary>
        /// Number of slaves that have a module of kind Reference. It is treated as a bit count when
        /// a field is sized for them.
        /// </summary>
        private uint m_attributeSlaveCount;
        private uint m_attributeDataOffset;
        /// <summary>
        /// Bit offsets in the image reserved by LayOutInputs and PlaceDataOffset.
        /// AssignEntryOffsets converts them to byte offsets for the matching frame commands.
        /// </summary>
        private uint m_primaryStatusOffset;
        private uint m_secondaryStatusOffset;
        private uint m_workingCounterOffset;
        private uint m_slaveStatusOffset;
        private uint m_stateOffset;
        private uint m_dataOffset;
        /// <summary>
        /// Size of the image in bytes after optional rounding; GetBaseValue and GetBonus both
        /// report it.
        /// </summary>
        private uint m_imageSize;

        private readonly CursorSet m_cursors = new CursorSet();
        private readonly BitFlags m_flags = new BitFlags();
        /// <summary>
        /// Buckets opened since the last frame start, kept in order. FlushBuckets turns them into
        /// commands of m_frame and clears the list.
        /// </summary>
        private readonly List<Bucket> m_pendingBuckets = new List<Bucket>();

        /// <summary>
        /// Byte size of a single status field: 8 when the configured width is wide, otherwise 4.
        /// </summary>
        private uint StatusSize
        {
            get
            {
                if (!Character.Config.Width.IsWide)
                {
                    return 4u;
                }
                return 8u;
            }
        }

        public ProcessImageBuilder(LayoutContext a_Project)
            : base(a_Project)
        {
        }

        /// <summary>
        /// Runs the whole layout and returns true when the image was built. It returns false only
        /// if the group list is null after the category pass.
        /// </summary>
        public override bool IsReady()
        {
            // Every counter and reference is cleared so that nothing from an earlier run reaches
            // this one.
            Character.Result.Statistics.Reset();

            m_chainRemaining = 0;
            m_chainIndex = 0;
            m_cursors.Primary.Reset();
            m_cursors.Secondary.Reset();
            m_flags.Reset();
            m_frame = null;
            m_bucket = null;
            m_pendingBuckets.Clear();
            m_section = null;
            m_lastSlaveKey = 0;
            m_attributeSlaveCount = 0;
            m_attributeDataOffset = 0;
            m_imageSize = 0;
            m_primaryStatusOffset = 0;
            m_secondaryStatusOffset = 0;
            m_workingCounterOffset = 0;
            m_slaveStatusOffset = 0;
            m_stateOffset = 0;
            m_dataOffset = 0;
            // _stateIndex numbers distributed-clock state entries. Because of the post-decrement,
            // _address gives visible slaves the configured addresses 0, -1, -2 and so on.
            uint _stateIndex = 0;
            int _address = 0;

            // The count is taken before the slave loop and is kept for PlaceTrailingPadding,
            // PlaceFrameOffset and the statistics.
            uint _attributeSlaves = CountAttributeSlaves();

            foreach (LayoutItem _item in Character.Items)
            {
                InitCommandBuilder _slave = _item.Slave;

                // The chain index must be set in item order, because AssignChainIndex relies on
                // the counter left by the previous slave.
                AssignChainIndex(_slave);
                // Invisible slaves get no configured address and do not use up a number.
                if (!_slave.GetSlaveConfiguration().Slave.IsInvisible())
                    _slave.ConfiguredAddress(_address--);
                _slave.RefreshComponents();
                if (_slave.GetSlaveConfiguration().Slave.HasDistributedClock())
                {
                    // Only slaves with StateChange 0 take part in numbering. Those that support it
                    // get consecutive indices 0, 1, 2; those that do not get null and a warning.
                    // Any other StateChange value also yields null.
                    if (_slave.GetSlaveConfiguration().Settings.StateChange == 0)
                    {
                        if (_slave.GetSlaveConfiguration().Settings.SupportsStateChange)
                        {
                            _slave.GetSlaveConfiguration().Slave.GetDistributedClock().StateInfo.Index = _stateIndex++;
                        }
                        else
                        {
                            _slave.GetSlaveConfiguration().Slave.GetDistributedClock().StateInfo.Index = null;
                            Character.Log.Notify(SolreDorCode.EWrnMboxStateChangeIsNotSupported,
                            _item.Info.Address);
                        }
                    }
                    else
                    {
                        _slave.GetSlaveConfiguration().Slave.GetDistributedClock().StateInfo.Index = null;
                    }
                }
                Character.Result.Slaves.Add(_slave);
            }

            // Distributed-clock master setup needs the complete slave list built by the loop
            // above.
            DcSlaveSync.ConfigureDcMaster(Character);

            m_attributeSlaveCount = _attributeSlaves;

            // The sync-unit entry list must be complete before BuildCategoryEntries, which uses
            // the position of each entry in that list as the sync unit number.
            EnsureSyncUnitEntries();

            EniExport.PdoMapper.BuildMappings(Character);

            // Groups whose anchor is logical go to the first placement pass; all others go to the
            // second pass, which starts after everything the first pass placed.
            List<FrameGroup> _primaryGroups = Character.Result.Groups.Cast<FrameGroup>().Where(x => x.Anchor.IsLogical).ToList();
            List<FrameGroup> _secondaryGroups = Character.Result.Groups.Cast<FrameGroup>().Where(x => !x.Anchor.IsLogical).ToList();

            WarnLrwConflicts(_primaryGroups);

            // Category entries and their priorities must exist before any group is laid out,
            // because LayOutGroup reads group.Records.
            foreach (FrameGroup _group in Character.Result.Groups)
            {
                BuildCategoryEntries(_group);
            }
            if (Character.Result.Groups == null)
            {
                return false;
            }

            //--------------------------
            // Lay out the process image
            //--------------------------
            m_cursors.Primary.SetOffset(0u);
            // Section 0 and its first frame are opened at bit 0, so m_frame is usable by the field
            // placement that follows.
            StartSection(m_cursors.Primary, 0u);
            m_cursors.SetAllOffsets(m_cursors.Primary.GetOffset());
            // Max offsets start at the same origin, so RestoreAll in PlaceOutputGroups begins
            // after the furthest point either cursor reaches.
            m_cursors.SetAllMax(m_cursors.Primary.GetOffset());

            LayOutOutputs();
            PlaceInputGroups(_primaryGroups);
            PlaceOutputGroups(_secondaryGroups);

            // Status and counter reservations and the external block are added to the last frame
            // of the first section, not to the frame the group passes ended in.
            SectionLayout _firstSection = Character.Result.Sections[0];
            m_section = _firstSection;
            m_frame = _firstSection.Frames.LastOrDefault();

            // The reserved fields start after the furthest cursor, so they cannot land inside
            // group data of either direction.
            m_cursors.SetAllOffsets(OffsetTracker.MaxOf(m_cursors.Primary, m_cursors.Secondary));
            LayOutInputs();

            // The external block is sized from the Secondary cursor. If it has any bytes, a frame
            // command is added for it and space is reserved on Primary.
            uint _externalSize = PlaceExternalRefs(m_cursors.Secondary.GetOffset());
            if (_externalSize > 0u)
            {
                GetSlotsForLevel(_externalSize);
                PlaceDataOffset(_externalSize);
            }

            // The Primary cursor counts bits, so dividing by 8 gives bytes. For example, 1000 bits
            // gives 125 bytes before rounding.
            m_imageSize = m_cursors.Primary.GetOffset() / 8u;
            m_imageSize = AdjustAlignment(m_imageSize);
            m_cursors.CopySecondaryFromPrimary();

            // Offsets are assigned only now, because the commands were created before their fields
            // were reserved.
            AssignEntryOffsets();

            CheckOverlaps();

            // The follow-up passes run in a fixed order. Signals are packed before pagination, and
            // pagination can be turned off by option. Sizes are accumulated and relocations
            // distributed before each slave generates its commands. Bit fields and entry counts
            // are then repaired, and PDO offsets are resolved, deduplicated and merged before they
            // are written and linked.
            PatchWriter.PackSignals(Character);

            if (!Character.Config.HasFlag(DeviceConfigData.OptionFlag.NoPagination))
            {
                Paginator.Paginate(Character, false);
            }

            PdoLinker.AccumulateSizes(Character);
            RelocationPass.Distribute(Character);

            foreach (InitCommandBuilder _slave in Character.Result.Slaves)
            {
                _slave.Generate();
            }

            // m_section now refers to the first section, set above, not to the last one opened.
            PatchWriter.RepairBitFields(Character, m_section);
            PdoEntryCounter.UpdateEntryCounts(Character);

            App.Layout.PdoMapper.ResolvePdoOffsets(Character);
            App.Layout.PdoMapper.RemoveDuplicateEntries(Character);
            App.Layout.PdoMapper.MergeContiguousEntries(Character);

            PatchWriter.ApplyPdoOffsets(Character);
            PdoLinker.LinkPdoEntries(Character);

            Character.Result.Statistics.SetAttributeSlaveCount(_attributeSlaves);

            uint _mailboxStates = CountMailboxStateSlaves();

            Character.Result.Statistics.SetMailboxStateSlaveCount(_mailboxStates);

            return true;
        }

        /// <summary>
        /// Collects listing rows for one direction. Ascending and Descending category ranges are
        /// matched on their own direction, so an entry holding both ranges contributes to each
        /// list. External references and secondary slave entries appear only in the Descending
        /// list. Weight holds an offset and Amount a size.
        /// </summary>
        public override List<LayoutEntry> GetEntries(SortOrder direction)
        {
            List<LayoutEntry> _entries = new List<LayoutEntry>();
            foreach (CategoryEntry _category in Character.Result.Categories)
            {
                if (_category.Range != null && _category.Range.Direction == direction)
                {
                    foreach (Pdo2 _pdo in _category.Range.Pdos)
                    {
                        LayoutPassBase.BuildEntries(_category.Item, _pdo, _entries);
                    }
                }
                if (_category.SecondRange != null && _category.SecondRange.Direction == direction)
                {
                    foreach (Pdo2 _pdo in _category.SecondRange.Pdos)
                    {
                        LayoutPassBase.BuildEntries(_category.Item, _pdo, _entries);
                    }
                }
            }
            if (direction == SortOrder.Descending)
            {
                foreach (ExternalRef _ref in Character.Result.ExternalRefs)
                {
                    LayoutEntry _entry = new LayoutEntry();
                    _entry.Text = _ref.Info.ProductName;
                    _entry.Label = _ref.Info.Channel;
                    _entry.Amount = _ref.Info.BuildNumber;
                    _entry.Weight = _ref.Offset;
                    _entries.Add(_entry);
                }
            }
            foreach (InitCommandBuilder _slave in Character.Result.Slaves)
            {
                foreach (SlotCandidate _candidate in _slave.PdoEntries())
                {
                    bool _secondary = direction == SortOrder.Descending;
                    // A candidate is listed when its IsSecondary flag agrees with the requested
                    // direction, so each candidate appears in exactly one of the two lists.
                    if (_secondary && _candidate.Definition.IsSecondary || !_secondary && !_candidate.Definition.IsSecondary)
                    {
                        LayoutEntry _entry = new LayoutEntry();
                        _entry.Text = _candidate.Name;
                        _entry.Label = _candidate.Definition.Comment;
                        _entry.Amount = _candidate.Definition.BitLength;
                        _entry.Weight = _candidate.Offset;
                        _entries.Add(_entry);
                    }
                }
            }
            return _entries;
        }

        public override uint GetBaseValue()
        {
            return m_imageSize;
        }

        public override uint GetBonus()
        {
            return m_imageSize;
        }

        /// <summary>
        /// Adds the fixed commands to the current frame. The slave count goes here unless the
        /// option moves it to LayOutInputs, so it is added exactly once.
        /// </summary>
        protected virtual void LayOutOutputs()
        {
            if (!Character.Config.HasFlag(DeviceConfigData.OptionFlag.SlaveCountInInputs))
            {
                PlaceSlaveCount();
            }
            PlaceStateFields();
            AlignSegment();
            PlaceTrailingPadding();
        }

        /// <summary>
        /// Reserves image space for the fixed fields, one after another on the Primary cursor. The
        /// call order here decides their order in the image.
        /// </summary>
        protected virtual void LayOutInputs()
        {
            if (Character.Config.HasFlag(DeviceConfigData.OptionFlag.SlaveCountInInputs))
            {
                PlaceSlaveCount();
            }
            PlaceStateOffset();
            PlaceWorkingCounterOffset();
            PlaceStatusOffsets();
            PlaceFrameOffset();
        }

        /// <summary>
        /// Adds the working counter command when status info exists and the width has a working
        /// counter. The 32-bit size check is made as for a new frame.
        /// </summary>
        protected void AlignSegment()
        {
            if (Character.Result.StatusInfo == null || !Character.Config.Width.HasWorkingCounter)
            {
                return;
            }
            if (ExceedsFrameSize(32u, true))
            {
                StartFrame(m_cursors.Primary);
            }
            if (Character.Result.StatusInfo != null && Character.Config.Width.HasWorkingCounter)
            {
                m_frame.AddDefensive();
            }
        }

        /// <summary>
        /// Adds the count of visible slaves as a command. If 16 more bits would not fit, a new
        /// frame is started first.
        /// </summary>
        protected void PlaceSlaveCount()
        {
            if (ExceedsFrameSize(16u, true))
            {
                StartFrame(m_cursors.Primary);
            }
            int _count = Character.Result.Slaves.Count(x => !x.GetSlaveConfiguration().Slave.IsInvisible());
            m_frame.AddCounted(_count);
        }

        /// <summary>
        /// Adds a timed command sized for one bit per attribute slave, rounded to bytes or, under
        /// word alignment, to words. For example, 5 slaves round to 8 bits, which is 1 byte, or to
        /// 16 bits, which is 2 bytes.
        /// </summary>
        protected void PlaceTrailingPadding()
        {
            if (m_attributeSlaveCount <= 0u)
            {
                return;
            }
            uint _bytes = (Character.Config.UseWordAlignment ? AlignmentHelper.AlignTo16(m_attributeSlaveCount) : AlignmentHelper.AlignTo8(m_attributeSlaveCount)) / 8u;
            if (ExceedsFrameSize(_bytes * 8u, true))
            {
                StartFrame(m_cursors.Primary);
            }
            m_frame.AddTimed(_bytes);
        }

        protected void PlaceStateFields()
        {
            if (Character.Result.StatusInfo == null)
            {
                return;
            }
            // The size check adds up the fields that follow. With narrow width, slave status kept
            // and Double mode, that is 4 + 4 + 4 = 12 bytes, checked as 96 bits.
            uint _bytes = StatusSize;
            if (!Character.Config.SkipSlaveStatus)
            {
                _bytes += 4u;
            }
            if (Character.Config.Width.Mode == Bitness.BitnessMode.Double)
            {
                _bytes += StatusSize;
            }
            if (ExceedsFrameSize(_bytes * 8u, true))
            {
                StartFrame(m_cursors.Primary);
            }
            if (!Character.Config.SkipSlaveStatus)
            {
                m_frame.AddStandard();
            }
            // StatusInfo.Address is cast to ushort and used as the address of the status command.
            m_frame.AddRanged((ushort)Character.Result.StatusInfo.Address, StatusSize);
            if (Character.Config.Width.Mode == Bitness.BitnessMode.Double)
            {
                m_frame.AddSpecial((ushort)Character.Result.StatusInfo.Address, StatusSize);
            }
            // In Split mode a second status command is added, along with a quick command for the
            // control address, or 0 when there is no control info.
            if (Character.Config.Width.Mode == Bitness.BitnessMode.Split)
            {
                m_frame.AddSpecial((ushort)Character.Result.StatusInfo.Address, StatusSize);
                m_frame.AddQuick((ushort)(Character.Result.ControlInfo != null ? Character.Result.ControlInfo.Address : 0));
            }
        }

        /// <summary>
        /// Adds a passive command of the given byte size, after starting a new frame if it would
        /// not fit.
        /// </summary>
        protected void GetSlotsForLevel(uint bytes)
        {
            if (ExceedsFrameSize(bytes * 8u, true))
            {
                StartFrame(m_cursors.Primary);
            }
            m_frame.AddPassive(bytes);
        }

        /// <summary>
        /// Converts a bit offset into a byte offset. For example, 16 bits gives byte 2.
        /// </summary>
        public virtual uint AlignToFrame(uint bits)
        {
            return AlignmentHelper.TruncateTo8(bits) / 8u;
        }

        /// <summary>
        /// Reserves the attribute field after the other fields. It uses the same rounding as
        /// PlaceTrailingPadding, so the reservation and the command agree in size.
        /// </summary>
        protected void PlaceFrameOffset()
        {
            if (m_attributeSlaveCount <= 0u)
            {
                return;
            }
            uint _bytes = (Character.Config.UseWordAlignment ? AlignmentHelper.AlignTo16(m_attributeSlaveCount) : AlignmentHelper.AlignTo8(m_attributeSlaveCount)) / 8u;
            // Every reservation is followed by copying Primary into Secondary, so both cursors
            // stay together while the fixed fields are placed.
            m_attributeDataOffset = ReserveCursor(m_cursors, _bytes);
            m_cursors.CopySecondaryFromPrimary();
        }

        protected void PlaceStateOffset()
        {
            // ReserveCursor returns the start and moves past the space. From bit 0, a 2-byte field
            // starts at 0 and leaves the cursor at 16.
            m_stateOffset = ReserveCursor(m_cursors, 2u);
            m_cursors.CopySecondaryFromPrimary();
        }

        /// <summary>
        /// Slave status takes 4 bytes unless it is skipped. Then comes one status field, plus a
        /// second one in Double or Split mode, matching the commands added in PlaceStateFields.
        /// </summary>
        protected void PlaceStatusOffsets()
        {
            if (Character.Result.StatusInfo == null)
            {
                return;
            }
            if (!Character.Config.SkipSlaveStatus)
            {
                m_slaveStatusOffset = ReserveCursor(m_cursors, 4u);
            }
            m_primaryStatusOffset = ReserveCursor(m_cursors, StatusSize);
            if (Character.Config.Width.Mode == Bitness.BitnessMode.Double || Character.Config.Width.Mode == Bitness.BitnessMode.Split)
            {
                m_secondaryStatusOffset = ReserveCursor(m_cursors, StatusSize);
            }
            m_cursors.CopySecondaryFromPrimary();
        }

        protected void PlaceWorkingCounterOffset()
        {
            if (Character.Result.StatusInfo == null || !Character.Config.Width.HasWorkingCounter)
            {
                return;
            }
            m_workingCounterOffset = ReserveCursor(m_cursors, 4u);
            m_cursors.CopySecondaryFromPrimary();
        }

        protected void PlaceDataOffset(uint bytes)
        {
            m_dataOffset = ReserveCursor(m_cursors, bytes);
            m_cursors.CopySecondaryFromPrimary();
        }

        /// <summary>
        /// Matches each fixed command, by its Dc kind, to the field reserved for it and writes the
        /// byte offset. For commands with a length, ConfiguredAddress holds a byte size, which
        /// ExceedsFrameSize also reads. ProductCode always mirrors VendorId, including for kinds
        /// that are not listed.
        /// </summary>
        private void AssignEntryOffsets()
        {
            foreach (SectionLayout _section in Character.Result.Sections)
            {
                foreach (CyclicFrameSource _frame in _section.Frames)
                {
                    foreach (App.Configuration.SlaveInfo _entry in _frame.Entries)
                    {
                        switch (_entry.Dc)
                        {
                            case CodeSetOne.Value3:
                                _entry.VendorId = AlignToFrame(m_slaveStatusOffset);
                                break;
                            case CodeSetOne.Value4:
                                _entry.VendorId = AlignToFrame(m_primaryStatusOffset);
                                _entry.ConfiguredAddress = StatusSize;
                                break;
                            case CodeSetOne.Value5:
                                _entry.VendorId = AlignToFrame(m_secondaryStatusOffset);
                                _entry.ConfiguredAddress = StatusSize;
                                break;
                            case CodeSetOne.Value6:
                                _entry.VendorId = AlignToFrame(m_workingCounterOffset);
                                break;
                            case CodeSetOne.Value8:
                                _entry.VendorId = AlignToFrame(m_attributeDataOffset);
                                _entry.ConfiguredAddress = (Character.Config.UseWordAlignment ? AlignmentHelper.AlignTo16(m_attributeSlaveCount) : AlignmentHelper.AlignTo8(m_attributeSlaveCount)) / 8u;
                                break;
                            case CodeSetOne.Value7:
                                _entry.VendorId = AlignToFrame(m_stateOffset);
                                break;
                            case CodeSetOne.Value9:
                                _entry.VendorId = AlignToFrame(m_dataOffset);
                                break;
                        }
                        _entry.ProductCode = _entry.VendorId;
                    }
                }
            }
        }

        /// <summary>
        /// Identities are sorted by Description and picked by section index. An index beyond the
        /// list leaves the section without an identity. The new section also gets its first frame.
        /// </summary>
        private void StartSection(OffsetTracker tracker, uint sectionIndex)
        {
            SlaveIdentity _identity = null;
            List<SlaveIdentity> _identities = Character.Config.Identities.OrderBy(x => x.Description).ToList();
            if (sectionIndex < _identities.Count)
            {
                _identity = _identities[(int)sectionIndex];
            }
            m_section = new SectionLayout(Character, _identity);
            Character.Result.Sections.Add(m_section);
            StartFrame(tracker);
        }

        /// <summary>
        /// The order matters: the offset is aligned, the hook runs, the flags are rounded up, and
        /// pending buckets are flushed into the old frame before the new frame replaces it. On the
        /// very first call the pending list is empty, so the null m_frame is never used.
        /// </summary>
        private void StartFrame(OffsetTracker tracker)
        {
            tracker.AlignOffset();
            OnSegmentOpened(tracker);
            m_flags.ClampLarge();
            FlushBuckets();
            m_frame = new CyclicFrameSource();
            m_section.Frames.Add(m_frame);
        }

        private void FlushBuckets()
        {
            foreach (Bucket _bucket in m_pendingBuckets)
            {
                // Each bucket becomes a command whose byte offset comes from the bucket's bit
                // offset, and its PDO entries are mapped to that command.
                App.Configuration.SlaveInfo _entry = m_frame.AddFromSnapshot(_bucket);
                _entry.VendorId = AlignToFrame(_bucket.Offset);
                _entry.ProductCode = _entry.VendorId;
                App.Layout.PdoMapper.AddMappedEntries(Character, _bucket, _entry);
            }
            m_pendingBuckets.Clear();
        }

        /// <summary>
        /// Closes whatever was open, then creates a bucket with the entry's priority and
        /// GroupLength, queues it for the current frame and records the entry's slave as the last
        /// one counted.
        /// </summary>
        private Bucket OpenBucket(CategoryEntry entry, OffsetTracker tracker, bool padded)
        {
            CloseBucket(tracker);
            OnSegmentPadded(tracker, padded);
            Bucket _bucket = new Bucket(entry.Priority, entry.GroupLength);
            m_pendingBuckets.Add(_bucket);
            m_lastSlaveKey = entry.Item.Info.Address;
            return _bucket;
        }

        /// <summary>
        /// Ends a bucket by aligning the tracker and rounding the flag value up, so the next bucket
        /// starts on a fresh boundary.
        /// </summary>
        private void CloseBucket(OffsetTracker tracker)
        {
            tracker.AlignOffset();
            m_flags.ClampSmall();
        }

        /// <summary>
        /// An entry with two ranges is Natural and uses both cursors. Otherwise Descending stays
        /// Descending and every other direction counts as Ascending.
        /// </summary>
        private static SortOrder GetDirection(CategoryEntry entry)
        {
            if (entry.SecondRange != null)
            {
                return SortOrder.Natural;
            }
            if (entry.Range.Direction == SortOrder.Descending)
            {
                return SortOrder.Descending;
            }
            return SortOrder.Ascending;
        }

        /// <summary>
        /// Places every record of a group in order. Each entry works on a temporary tracker copied
        /// from the cursor for its direction and written back at the end. A new section happens at
        /// most once, for the first entry of a ForceNewFrame group. A new bucket is started on a
        /// priority change, on SeparateFrame, when the group asks for it, or after a frame break.
        /// </summary>
        private void LayOutGroup(FrameGroup group)
        {
            if (group.Records.Count == 0)
            {
                return;
            }
            bool _newSection = false;
            bool _newFrame = false;
            bool _newBucket = false;
            if (group.Anchor.ForceNewFrame)
            {
                _newSection = true;
                _newFrame = true;
                _newBucket = true;
            }
            if (group.Anchor.Separate || m_bucket == null)
            {
                _newBucket = true;
            }
            uint _slaveKey = group.Records[0].Item.Info.Address;
            foreach (CategoryEntry _entry in group.Records)
            {
                // A fresh tracker per entry means an Ascending entry never moves the Secondary
                // cursor, and a Descending entry never moves Primary.
                OffsetTracker _tracker = new OffsetTracker();
                SortOrder _direction = GetDirection(_entry);
                ApplyCursorArea(_direction, m_cursors, _tracker);
                uint _size = _entry.Size;
                // When the slave changes, the previous slave is recorded before the current key
                // moves on.
                if (_slaveKey != _entry.Item.Info.Address)
                {
                    m_lastSlaveKey = _slaveKey;
                    _slaveKey = _entry.Item.Info.Address;
                }
                if ((m_bucket != null && _entry.Priority != m_bucket.Priority) || _entry.Range.Settings.SeparateFrame == true)
                {
                    _newBucket = true;
                }
                if (_newSection)
                {
                    StartSection(_tracker, _entry.Range.Settings.SectionIndex);
                }
                // A bucket start counts an extra frame overhead in the size test. If the test
                // fails, the frame breaks and a new bucket is forced.
                if (ExceedsFrameSize(_size, _newBucket))
                {
                    StartFrame(_tracker);
                    _newFrame = true;
                    _newBucket = true;
                }
                bool _grouped = _entry.IsGrouped;
                if (_grouped)
                {
                    if (_newBucket)
                    {
                        // Padded is true only when the bucket opens in the same frame right after
                        // another bucket.
                        m_bucket = OpenBucket(_entry, _tracker, !_newFrame && m_bucket != null);
                    }
                    m_bucket.Entries.Add(_entry);
                    // When a different slave joins an existing bucket, its GroupLength is added
                    // once and the key is updated so it is not added again.
                    if (_slaveKey != m_lastSlaveKey && !_newBucket)
                    {
                        m_bucket.GroupLength = m_bucket.GroupLength + _entry.GroupLength;
                        m_lastSlaveKey = _slaveKey;
                    }
                }
                else
                {
                    // Ungrouped entries end any open bucket and are placed unpacked.
                    CloseBucket(_tracker);
                    OnSegmentClosed(_tracker);
                }
                _entry.Offset = _tracker.GetOffset();
                // The flag value passed to AlignUp gives the padding bits. For example, an entry
                // at bit 13 that AlignUp moves to 16 gets 3 padding bits, which are added to the
                // entry offset and to the bucket size.
                uint _flags = ComputeEntryFlags(Character, group, _direction, _entry);
                uint _padding = AlignmentHelper.AlignUp(_tracker.GetOffset(), _flags) - _tracker.GetOffset();
                if (_grouped)
                {
                    m_bucket.BitSize = m_bucket.BitSize + _padding;
                    m_flags.Add3(_padding);
                    // The entry's marker gets the flag position after padding, so it points at the
                    // entry's start inside the bucket stream.
                    _entry.Marker.SetPosition(m_flags.GetValue());
                    m_bucket.BitSize = m_bucket.BitSize + _size;
                    m_flags.Add3(_size);
                }
                _tracker.Advance(_padding);
                _entry.Offset = _entry.Offset + _padding;
                _tracker.Advance(_size);
                if (!_grouped)
                {
                    SlotRange _range = _entry.Range;
                    Pdo2 _firstPdo = _range.Pdos.FirstOrDefault();
                    // A staged command is added only when the first PDO names a sync manager that
                    // exists. Its start address, the range's byte offset and the range size
                    // rounded up to bytes are taken from that task.
                    if (_firstPdo != null && _firstPdo.SyncManagerIndex.HasValue
                        && _firstPdo.SyncManagerIndex.Value < _range.Item.Slave.GetDataTypes().Count)
                    {
                        CyclicTaskInfo _task = _range.Item.Slave.GetDataTypes()[(int)_firstPdo.SyncManagerIndex.Value];
                        m_frame.AddStaged(_range.Direction, _range.Item.Info.Address, _task.StartAddress, AlignToFrame(_range.BitOffset), AlignmentHelper.AlignTo8(_range.BitLength) / 8u, _entry);
                    }
                }
                RestoreCursorArea(_direction, m_cursors, _tracker);
                // The new-section, new-frame and new-bucket requests apply to a single entry only
                // and are cleared for the next one.
                _newSection = false;
                _newFrame = false;
                _newBucket = false;
            }
        }

        /// <summary>
        /// Base reservation works on Primary only, without frame overhead, and returns the start
        /// bit.
        /// </summary>
        protected virtual uint ReserveCursor(CursorSet cursors, uint bytes)
        {
            return cursors.Primary.Reserve(bytes, false);
        }

        protected virtual void OnSegmentOpened(OffsetTracker tracker)
        {
        }

        protected virtual void OnSegmentPadded(OffsetTracker tracker, bool padded)
        {
        }

        protected virtual void OnSegmentClosed(OffsetTracker tracker)
        {
        }

        protected virtual void OnCursorsReset(CursorSet cursors)
        {
        }

        protected virtual void ApplyCursorArea(SortOrder direction, CursorSet cursors, OffsetTracker tracker)
        {
            cursors.ApplyArea(direction, tracker);
        }

        protected virtual void RestoreCursorArea(SortOrder direction, CursorSet cursors, OffsetTracker tracker)
        {
            cursors.RestoreArea(direction, tracker);
        }

        /// <summary>
        /// When AlignImageSize is set, the byte size is rounded up with the 1536 argument;
        /// otherwise it is returned unchanged.
        /// </summary>
        protected virtual uint AdjustAlignment(uint bytes)
        {
            if (Character.Config.AlignImageSize)
            {
                bytes = AlignmentHelper.AlignUpChecked(bytes, 1536u);
            }
            return bytes;
        }

        /// <summary>
        /// Counts items whose distributed-clock settings exist and are enabled. The result is only
        /// reported in the statistics.
        /// </summary>
        private uint CountMailboxStateSlaves()
        {
            uint _count = 0u;
            foreach (LayoutItem _item in Character.Items)
            {
                if (_item.Slave.HasDistributedClock()
                    && ((EoeConfigWrapper)_item.Slave.GetDistributedClock()).Settings != null
                    && ((EoeConfigWrapper)_item.Slave.GetDistributedClock()).Settings.IsEnabled)
                {
                    _count++;
                }
            }
            return _count;
        }

        /// <summary>
        /// Counts items that have at least one module of kind Reference.
        /// </summary>
        private uint CountAttributeSlaves()
        {
            uint _count = 0u;
            foreach (LayoutItem _item in Character.Items)
            {
                if (LayoutUtil.FindIndex(_item.Slave.GetModules(), AttributeKind.Reference) != -1)
                {
                    _count++;
                }
            }
            return _count;
        }

        /// <summary>
        /// Pads each slave's list with default entries until it has one entry for every sync unit
        /// index used by its modules and PDOs. For example, with 1 entry and a highest index of 2,
        /// two entries are added, giving 3. When no index is set, the list is left as it is.
        /// </summary>
        private void EnsureSyncUnitEntries()
        {
            foreach (LayoutItem _item in Character.Items)
            {
                uint? _maxIndex = _item.Slave.GetModules().Max(x => x.SyncUnitIndex);
                if (_maxIndex.HasValue)
                {
                    for (int _count = _item.Slave.GetMailboxes().Count; _count <= _maxIndex.Value; _count++)
                    {
                        _item.Slave.GetMailboxes().Add(EntryRef.CreateDefault(_item.Slave));
                    }
                }
            }
            foreach (LayoutItem _item in Character.Items)
            {
                List<EcPdoBase> _pdos = new List<EcPdoBase>();
                _pdos.AddRange(_item.Slave.GetInputPdos());
                _pdos.AddRange(_item.Slave.GetOutputPdos());
                uint? _maxIndex = _pdos.Max(x => x.SyncUnitIndex);
                if (_maxIndex.HasValue)
                {
                    for (int _count = _item.Slave.GetMailboxes().Count; _count <= _maxIndex.Value; _count++)
                    {
                        _item.Slave.GetMailboxes().Add(EntryRef.CreateDefault(_item.Slave));
                    }
                }
            }
        }

        /// <summary>
        /// For logical groups with split directions, reports an error for every LRW-enabled slave
        /// that has PDOs of both directions assigned to sync managers. The anchor name is used for
        /// the group when it has one, otherwise a text formatted from the group key.
        /// </summary>
        private void WarnLrwConflicts(List<FrameGroup> groups)
        {
            //----------------------
            // Issue early warning with respect to lrw usage
            //----------------------
            foreach (FrameGroup _group in groups)
            {
                if (_group.Anchor.SplitDirections)
                {
                    foreach (LayoutItem _item in _group.Tags)
                    {
                        List<Pdo2> _pdos = _item.Slave.SlaveSettings().Pdos;
                        if (HasBothDirections(_item.Info.LrwEnabled,
                            _pdos.Count(x => x.Direction == SortOrder.Descending && x.SyncManagerIndex.HasValue),
                            _pdos.Count(x => x.Direction == SortOrder.Ascending && x.SyncManagerIndex.HasValue)))
                        {
                            string _groupName = string.Format(StringTable.GetString27(), _group.Key);
                            if (_group.Anchor != null && !string.IsNullOrEmpty(_group.Anchor.Name()))
                            {
                                _groupName = _group.Anchor.Name();
                            }
                            Character.Log.Notify(SolreDorCode.EErrLrwActivatedForSlaveOfGroup, _item.Info.DisplayName, _groupName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places the first pass of groups at fixed offsets given in bytes by each anchor: separate
        /// input and output offsets for split groups, otherwise one offset for both cursors. Max
        /// offsets are updated after each group, so the next pass can start after all of them.
        /// </summary>
        protected virtual void PlaceInputGroups(List<FrameGroup> groups)
        {
            // The flag value starts at a fixed base. If it differs afterward, some grouped entry
            // was placed and both cursors are aligned.
            m_flags.SetValue(0x40000000u);
            ulong _startBit = m_flags.GetValue();

            foreach (FrameGroup _group in groups)
            {
                if (_group.Anchor.SplitDirections)
                {
                    if (_group.LookupKey(SortOrder.Ascending).HasValue)
                    {
                        m_cursors.Primary.SetOffset(_group.Anchor.InputOffset.Value * 8u);
                    }
                    if (_group.LookupKey(SortOrder.Descending).HasValue)
                    {
                        m_cursors.Secondary.SetOffset(_group.Anchor.OutputOffset.Value * 8u);
                    }
                }
                else
                {
                    m_cursors.Primary.SetOffset(_group.Anchor.Offset * 8u);
                    m_cursors.CopySecondaryFromPrimary();
                }
                LayOutGroup(_group);
                m_cursors.UpdateAllMax();
            }
            if (m_flags.GetValue() != _startBit)
            {
                m_cursors.AlignAll();
            }
        }

        /// <summary>
        /// Starts both cursors at the aligned maximum of everything placed so far, then places the
        /// remaining groups one after another. The flag base depends on the compatibility mode.
        /// </summary>
        private void PlaceOutputGroups(List<FrameGroup> groups)
        {
            m_cursors.UpdateAllMax();
            m_cursors.RestoreAll();
            m_flags.SetValue(0x80000000u);
            if (SolreDorDefaults.CompatibilityMode == SolreDorDefaults.ECompatibilityMode.ETwinCat2
                || SolreDorDefaults.CompatibilityMode == SolreDorDefaults.ECompatibilityMode.ETwinCat3)
            {
                m_flags.SetValue(0x8000000u);
            }
            ulong _startBit = m_flags.GetValue();
            foreach (FrameGroup _group in groups)
            {
                LayOutGroup(_group);
            }
            if (m_flags.GetValue() != _startBit)
            {
                m_cursors.AlignAll();
                OnCursorsReset(m_cursors);
            }
            // Buckets still pending at the end are flushed into the current frame, since no later
            // frame start would pick them up.
            FlushBuckets();
            m_cursors.AlignAll();
        }

        /// <summary>
        /// Returns 7 when the entry needs alignment and 0 when it can be bit-packed. A range counts
        /// as 1 bit or, for any other entry length, 8. Any 8 forces 7, as do the ForceByteAlignment
        /// option and a logical group that is not separate. For example, single-bit ranges in a
        /// separate, non-logical group without that option get 0.
        /// </summary>
        internal static uint ComputeEntryFlags(LayoutContext context, FrameGroup group, SortOrder direction, CategoryEntry entry)
        {
            uint _firstLength = entry.Range.EntryBitLength;
            if (_firstLength != 1u)
            {
                _firstLength = 8u;
            }
            uint _secondLength = 0u;
            if (direction == SortOrder.Natural)
            {
                _secondLength = entry.SecondRange.EntryBitLength;
                if (_secondLength != 1u)
                {
                    _secondLength = 8u;
                }
            }
            if (_firstLength == 8u || _secondLength == 8u)
            {
                return 7u;
            }
            if (context.Config.ForceByteAlignment)
            {
                return 7u;
            }
            if (group.Anchor.IsLogical && !group.Anchor.Separate)
            {
                return 7u;
            }
            return 0u;
        }

        /// <summary>
        /// Splits PDOs into referenced and unreferenced sets. A PDO is referenced when its slave
        /// has a module of the matching kind on the same sync unit, with null read as 0. A PDO
        /// without a usable sync manager returns false both times, so it lands in neither set.
        /// </summary>
        private static bool MatchesDirection(LayoutItem item, EcPdoBase pdo, bool expected)
        {
            IDirectional _syncManager = FindSyncManager(item, pdo);
            if (_syncManager == null)
            {
                return false;
            }
            // A task type of Fatal maps to output modules, and the only other type FindSyncManager
            // lets through maps to input modules.
            AttributeKind _kind = _syncManager.Type == LogLevel.Fatal ? AttributeKind.Output : AttributeKind.Input;
            bool _found = item.Slave.GetModules().Any(x => (x.SyncUnitIndex ?? 0u) == (pdo.SyncUnitIndex ?? 0u) && x.Kind == _kind);
            if (expected)
            {
                return _found;
            }
            return !_found;
        }

        /// <summary>
        /// Returns the task at the PDO's sync manager index, or null when the index is missing, out
        /// of range, or the task type is neither Fatal nor Warning.
        /// </summary>
        private static IDirectional FindSyncManager(LayoutItem item, EcPdoBase pdo)
        {
            List<CyclicTaskInfo> _tasks = item.Slave.GetDataTypes();
            if (!pdo.SyncManagerIndex.HasValue || pdo.SyncManagerIndex.Value >= _tasks.Count)
            {
                return null;
            }
            CyclicTaskInfo _task = item.Slave.GetDataTypes()[(int)pdo.SyncManagerIndex.Value];
            if (_task.Type != LogLevel.Fatal && _task.Type != LogLevel.Warning)
            {
                return null;
            }
            return _task;
        }

        /// <summary>
        /// Collects one sync unit's PDOs of the requested reference kind, ordered by sync manager
        /// index. It returns null rather than an empty range, which AddEntryPair depends on.
        /// </summary>
        internal static SlotRange CreateBitRange(LayoutItem item, IEnumerable<Pdo2> pdos, bool isReferenced, int syncUnit)
        {
            List<Pdo2> _pdos = pdos.Cast<Pdo2>()
                .Where(x => MatchesDirection(item, x, isReferenced) && (x.SyncUnitIndex ?? 0u) == syncUnit)
                .OrderBy(x => x.SyncUnitIndex ?? 0u)
                .ThenBy(x => x.SyncManagerIndex)
                .ToList();
            if (_pdos.Count == 0)
            {
                return null;
            }
            SlotRange _range = new SlotRange(item, syncUnit);
            _range.Pdos = _pdos;
            _range.IsReferenced = isReferenced;
            return _range;
        }

        /// <summary>
        /// Both directions must have at least one PDO, and LRW must be enabled.
        /// </summary>
        private bool HasBothDirections(bool enabled, int inputCount, int outputCount)
        {
            return enabled && inputCount > 0 && outputCount > 0;
        }

        /// <summary>
        /// Builds the category entries of one group. For each link, the link's position in its
        /// slave's list is used as the sync unit. Referenced inputs and outputs may be combined
        /// into one entry; unreferenced ones never are. Entries of size 0 are dropped, priorities
        /// are set, and the result is sorted.
        /// </summary>
        private void BuildCategoryEntries(FrameGroup group)
        {
            List<CategoryEntry> _entries = new List<CategoryEntry>();
            bool _hasLocked = false;
            foreach (EntryRef _ref in group.Links)
            {
                LayoutItem _item = _ref.get_Parent().Item;
                int _index = _item.Slave.GetMailboxes().IndexOf(_ref);
                _item.Slave.MailboxSettings(group);
                bool _combine = _item.Info.LrwEnabled;
                // In grouped layout, a locked slave never has its directions combined, and its
                // presence stops the priority rewrite below.
                if (Character.Config.Layout == DeviceConfigData.LayoutMode.Grouped)
                {
                    _combine = !_item.Slave.IsLocked() && _item.Info.LrwEnabled;
                    if (_item.Slave.IsLocked())
                    {
                        _hasLocked = true;
                    }
                }
                SlotRange _inputs = CreateBitRange(_item, _item.Info.InputPdos, true, _index);
                SlotRange _outputs = CreateBitRange(_item, _item.Info.OutputPdos, true, _index);
                AddEntryPair(_entries, _inputs, _outputs, _combine && _inputs != null && _outputs != null);
                _inputs = CreateBitRange(_item, _item.Info.InputPdos, false, _index);
                _outputs = CreateBitRange(_item, _item.Info.OutputPdos, false, _index);
                AddEntryPair(_entries, _inputs, _outputs, false);
            }
            foreach (CategoryEntry _empty in _entries.Where(x => x.Size == 0u).ToList())
            {
                _entries.Remove(_empty);
            }
            if (!_hasLocked && Character.Config.Layout == DeviceConfigData.LayoutMode.Grouped)
            {
                int _bothCount = 0;
                int _ascendingCount = 0;
                int _descendingCount = 0;
                foreach (CategoryEntry _entry in _entries)
                {
                    if (_entry.IsGrouped)
                    {
                        if (_entry.SecondRange != null)
                        {
                            _bothCount++;
                        }
                        else if (_entry.Range.Direction == SortOrder.Ascending)
                        {
                            _ascendingCount++;
                        }
                        else if (_entry.Range.Direction == SortOrder.Descending)
                        {
                            _descendingCount++;
                        }
                    }
                }
                // Priority reflects the mix of the whole group. Both directions present, or any
                // combined entry, gives Value1; only Ascending gives Value3; only Descending gives
                // Value2.
                foreach (CategoryEntry _entry in _entries)
                {
                    if (_entry.IsGrouped)
                    {
                        if (_ascendingCount > 0 && _descendingCount > 0 || _bothCount > 0)
                        {
                            _entry.Priority = CodeSetTwo.Value1;
                        }
                        else if (_ascendingCount > 0)
                        {
                            _entry.Priority = CodeSetTwo.Value3;
                        }
                        else if (_descendingCount > 0)
                        {
                            _entry.Priority = CodeSetTwo.Value2;
                        }
                    }
                }
            }
            // Configured addresses were given as 0, -1, -2, so the descending sort puts earlier
            // slaves first within each priority.
            IOrderedEnumerable<CategoryEntry> _sorted = _entries.Cast<CategoryEntry>()
                .OrderBy(x => x.Priority)
                .ThenByDescending(x => x.Item.Slave.ConfiguredAddress());
            group.Records = _sorted.ToList();
            Character.Result.Categories.AddRange(group.Records);
        }

        /// <summary>
        /// With a single range, one entry is made. With two ranges and combine set, one entry holds
        /// both and is treated as Natural. Otherwise two entries are made, the first range first.
        /// Two nulls add nothing.
        /// </summary>
        internal static void AddEntryPair(List<CategoryEntry> entries, SlotRange first, SlotRange second, bool combine)
        {
            if (first == null && second == null)
            {
                return;
            }
            SlotRange _primary = first ?? second;
            SlotRange _other = ReferenceEquals(_primary, first) ? second : first;
            CategoryEntry _entry = new CategoryEntry(combine);
            _entry.Add(_primary);
            entries.Add(_entry);
            if (_other == null)
            {
                return;
            }
            if (combine)
            {
                _entry.Add(_other);
                return;
            }
            _entry = new CategoryEntry(false);
            _entry.Add(_other);
            entries.Add(_entry);
        }

        /// <summary>
        /// Natural entries belong to both directions, so each overlap check includes them. The
        /// result is ordered by offset.
        /// </summary>
        private IEnumerable<CategoryEntry> GetSortedEntries(SortOrder direction)
        {
            return Character.Result.Categories.Cast<CategoryEntry>()
                .Select(x => new { Entry = x, Direction = GetDirection(x) })
                .Where(x => x.Direction == direction || x.Direction == SortOrder.Natural)
                .OrderBy(x => x.Entry.Offset)
                .Select(x => x.Entry);
        }

        /// <summary>
        /// Walks the entries in offset order and keeps the end of the previous one. For example, an
        /// entry at 0 with size 16 followed by one at 8 is reported, because 8 &lt; 16. Only the
        /// first overlap is logged and returned.
        /// </summary>
        private CategoryEntry FindOverlap(SortOrder direction)
        {
            IEnumerable<CategoryEntry> _entries = GetSortedEntries(direction);
            uint _end = 0u;
            CategoryEntry _previous = null;
            foreach (CategoryEntry _entry in _entries)
            {
                if (_entry.Offset < _end)
                {
                    string _area = StringTable.GetString814();
                    if (_entry.SecondRange != null)
                    {
                        _area = StringTable.LookupString2021();
                    }
                    else if (direction == SortOrder.Ascending)
                    {
                        _area = StringTable.LookupString2022();
                    }
                    else if (direction == SortOrder.Descending)
                    {
                        _area = StringTable.LookupString2023();
                    }
                    Character.Log.Notify(SolreDorCode.EErrOverlappingOffsets, _area, _previous.Item.Info.Address, _entry.Item.Info.Address);
                    return _entry;
                }
                _end = _entry.Offset + _entry.Size;
                _previous = _entry;
            }
            return null;
        }

        /// <summary>
        /// Lays out unmapped external references as a packed bit block starting at the given
        /// offset. BuildNumber is used as the size in bits, and sizes of 8 or more are aligned
        /// first. Mapped references are appended afterward without an offset. The returned byte
        /// count is the sum of the sizes, rounded, without the alignment gaps.
        /// </summary>
        private uint PlaceExternalRefs(uint offset)
        {
            uint _size = 0u;
            Character.Result.ExternalRefs.Clear();
            if (Character.Config.ExternalVersions.Count > 0)
            {
                List<ExternalRef> _mapped = new List<ExternalRef>();
                foreach (VersionInfo _info in Character.Config.ExternalVersions)
                {
                    ExternalRef _ref = new ExternalRef(_info);
                    if (EniExport.PdoMapper.IsMapped(Character, _info))
                    {
                        _mapped.Add(_ref);
                    }
                    else
                    {
                        // For example, starting at 100 with sizes 3 and 16: the first sits at 100,
                        // the second is aligned to 104, and 19 bits are counted, which gives 3
                        // bytes.
                        if (_info.BuildNumber >= 8u)
                        {
                            offset = AlignmentHelper.AlignTo8(offset);
                        }
                        _ref.Offset = offset;
                        offset += _ref.Info.BuildNumber;
                        _size += _ref.Info.BuildNumber;
                        Character.Result.ExternalRefs.Add(_ref);
                    }
                }
                if (_mapped.Count > 0)
                {
                    Character.Result.ExternalRefs.AddRange(_mapped);
                }
                _size = AlignmentHelper.AlignTo8(_size);
            }
            return _size / 8u;
        }

        private void CheckOverlaps()
        {
            // Descending is checked only when Ascending is clear, so at most one overlap error is
            // logged per run.
            if (FindOverlap(SortOrder.Ascending) == null)
            {
                FindOverlap(SortOrder.Descending);
            }
        }

        /// <summary>
        /// A slave with a nonzero Chain.Length starts a new chain that covers it and the next
        /// slaves up to that length. Each covered slave gets the chain number, and others get 0.
        /// For example, lengths 2, 0, 0 give 1, 1, 0.
        /// </summary>
        private void AssignChainIndex(InitCommandBuilder slave)
        {
            uint _length = slave.GetSlaveConfiguration().Settings.Chain.Length;
            if (_length > 0u)
            {
                if (InternalError.DebugAssert(m_chainRemaining == 0u, null))
                {
                    return;
                }
                m_chainIndex++;
                m_chainRemaining = _length;
            }
            slave.ExpectedWorkCounter(m_chainRemaining == 0u ? 0u : m_chainIndex);
            if (m_chainRemaining > 0u)
            {
                m_chainRemaining--;
            }
        }

        /// <summary>
        /// Estimates the frame in bits. Each command costs 10 + its byte size + 2 bytes, and each
        /// pending bucket costs 10 + its rounded byte size. The request adds 16 more bits, plus 96
        /// for a new frame, and the total is compared with 11984. For example, one command of 4
        /// bytes uses 128 bits, so a new 64-bit request tests 128 + 96 + 64 + 16 = 304.
        /// </summary>
        private bool ExceedsFrameSize(uint bits, bool newFrame)
        {
            uint _usedBits = 0u;
            foreach (App.Configuration.SlaveInfo _entry in m_frame.Entries)
            {
                _usedBits += (10u + _entry.ConfiguredAddress + 2u) * 8u;
            }
            foreach (Bucket _bucket in m_pendingBuckets)
            {
                uint _bytes = AlignmentHelper.AlignTo8(_bucket.BitSize) / 8u;
                _usedBits += (10u + _bytes) * 8u;
            }
            bits = AlignmentHelper.AlignTo8(bits);
            return AlignmentHelper.AlignTo8(_usedBits) + (newFrame ? 96u + bits + 16u : bits + 16u) > 11984u;
        }

        /// <summary>
        /// A running bit position shared by all groups of one pass. Add3 moves it forward by
        /// padding and sizes, and the two round-up calls start buckets and frames on coarser
        /// boundaries.
        /// </summary>
        public class BitFlags
        {
            private ulong m_value;

            public void Reset()
            {
                m_value = 0ul;
            }

            public ulong GetValue()
            {
                return m_value;
            }

            public void SetValue(uint value)
            {
                m_value = value;
            }

            public void Add3(uint value)
            {
                m_value += value;
            }

            public void ClampSmall()
            {
                m_value = AlignmentHelper.AlignUp(m_value, 16383ul);
            }

            public void ClampLarge()
            {
                m_value = AlignmentHelper.AlignUp(m_value, 8388607ul);
            }
        }

        /// <summary>
        /// A bit cursor with a high-water mark. UpdateMax records how far it has gone, and
        /// RestoreFromMax jumps to that point, aligned.
        /// </summary>
        public class OffsetTracker
        {
            private uint m_offset;
            private uint m_maxOffset;

            public void Reset()
            {
                m_offset = 0u;
                m_maxOffset = 0u;
            }

            public uint GetOffset()
            {
                return m_offset;
            }

            public void SetOffset(uint offset)
            {
                m_offset = offset;
            }

            public void Advance(uint bits)
            {
                m_offset += bits;
            }

            public void CopyOffsetFrom(OffsetTracker other)
            {
                m_offset = other.m_offset;
            }

            public void SetMaxOffset(uint offset)
            {
                m_maxOffset = offset;
            }

            public void UpdateMax()
            {
                m_maxOffset = Math.Max(m_offset, m_maxOffset);
            }

            public void AlignOffset()
            {
                m_offset = AlignmentHelper.AlignTo8(m_offset);
            }

            public void RestoreFromMax()
            {
                m_offset = AlignmentHelper.AlignTo8(m_maxOffset);
            }

            /// <summary>
            /// ReserveCursor in this builder always passes framed as false. When framed is true,
            /// the start is aligned and moved 80 bits past the current offset, and 16 bits are
            /// added after the data. The end is aligned in both cases.
            /// </summary>
            public uint Reserve(uint bytes, bool framed)
            {
                if (framed)
                {
                    m_offset = AlignmentHelper.AlignTo8(m_offset);
                    m_offset += 80u;
                }
                uint _start = m_offset;
                m_offset = AlignmentHelper.AlignTo8(m_offset + bytes * 8u);
                if (framed)
                {
                    m_offset += 16u;
                }
                return _start;
            }

            public static uint MaxOf(OffsetTracker first, OffsetTracker second)
            {
                return Math.Max(first.m_offset, second.m_offset);
            }
        }

        /// <summary>
        /// Primary and Secondary are fixed at construction, and All holds the same two objects, so
        /// the bulk methods act on both cursors.
        /// </summary>
        public class CursorSet
        {
            public OffsetTracker Primary { get; private set; }

            public OffsetTracker Secondary { get; private set; }

            public OffsetTracker[] All { get; private set; }

            public CursorSet()
            {
                Primary = new OffsetTracker();
                Secondary = new OffsetTracker();
                All = new OffsetTracker[] { Primary, Secondary };
            }

            public void SetAllOffsets(uint offset)
            {
                foreach (OffsetTracker _tracker in All)
                {
                    _tracker.SetOffset(offset);
                }
            }

            public void AdvanceAll(uint bits)
            {
                foreach (OffsetTracker _tracker in All)
                {
                    _tracker.Advance(bits);
                }
            }

            public void SetAllMax(uint offset)
            {
                foreach (OffsetTracker _tracker in All)
                {
                    _tracker.SetMaxOffset(offset);
                }
            }

            public void UpdateAllMax()
            {
                foreach (OffsetTracker _tracker in All)
                {
                    _tracker.UpdateMax();
                }
            }

            public void AlignAll()
            {
                foreach (OffsetTracker _tracker in All)
                {
                    _tracker.AlignOffset();
                }
            }

            public void RestoreAll()
            {
                foreach (OffsetTracker _tracker in All)
                {
                    _tracker.RestoreFromMax();
                }
            }

            public void CopySecondaryFromPrimary()
            {
                Secondary.CopyOffsetFrom(Primary);
            }

            /// <summary>
            /// Loads an entry's tracker from the cursor for its direction. For Natural, both
            /// cursors first move to the larger of the two, so the shared entry starts past the
            /// data of both directions.
            /// </summary>
            public void ApplyArea(SortOrder direction, OffsetTracker tracker)
            {
                if (direction == SortOrder.Ascending)
                {
                    tracker.CopyOffsetFrom(Primary);
                    return;
                }
                if (direction == SortOrder.Descending)
                {
                    tracker.CopyOffsetFrom(Secondary);
                    return;
                }
                tracker.SetOffset(OffsetTracker.MaxOf(Primary, Secondary));
                Primary.CopyOffsetFrom(tracker);
                Secondary.CopyOffsetFrom(tracker);
            }

            /// <summary>
            /// Writes the tracker back only to the cursors its direction owns; any other direction
            /// changes nothing.
            /// </summary>
            public void RestoreArea(SortOrder direction, OffsetTracker tracker)
            {
                switch (direction)
                {
                    case SortOrder.Natural:
                        Primary.CopyOffsetFrom(tracker);
                        Secondary.CopyOffsetFrom(tracker);
                        return;
                    case SortOrder.Descending:
                        Secondary.CopyOffsetFrom(tracker);
                        return;
                    case SortOrder.Ascending:
                        Primary.CopyOffsetFrom(tracker);
                        return;
                    default:
                        return;
                }
            }
        }
    }
}
