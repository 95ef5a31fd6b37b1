using System.Collections.Generic;
using App.Configuration;
using App.Options;
using EniExport;
using SyvoLioInitDefinitions;

namespace TwinCatCompatibility
{
    /// <summary>
    /// The process image pass under the names a compatibility pass refines. Every hook of
    /// ProcessImageBuilder is passed on to a virtual member of its own: Prepare runs the layout,
    /// InsertDcStartupCommands and ApplyDcCommands add the fixed commands before and after the
    /// groups, the Set*Flags members move an entry's offset tracker (RegisterSettings) when a frame,
    /// bucket or unpacked entry starts, and the PDO members carry offsets between the two cursors
    /// (SlaveSettings). The base versions do what ProcessImageBuilder does.
    /// </summary>
    internal class SlaveInitCommandBuilder : ProcessImageBuilder
    {
        public SlaveInitCommandBuilder(LayoutContext a_Project)
            : base(a_Project)
        {
        }

        /// <summary>
        /// The context the pass lays out; its configuration holds the layout options.
        /// </summary>
        public LayoutContext GetSlave()
        {
            return Character;
        }

        public sealed override bool IsReady()
        {
            return Prepare();
        }

        /// <summary>
        /// Runs the whole layout; true when the image was built.
        /// </summary>
        public virtual bool Prepare()
        {
            return base.IsReady();
        }

        protected sealed override void LayOutOutputs()
        {
            InsertDcStartupCommands();
        }

        /// <summary>
        /// Adds the fixed commands that come before the groups.
        /// </summary>
        protected virtual void InsertDcStartupCommands()
        {
            base.LayOutOutputs();
        }

        protected sealed override void LayOutInputs()
        {
            ApplyDcCommands();
        }

        /// <summary>
        /// Reserves the fixed fields after the groups.
        /// </summary>
        protected virtual void ApplyDcCommands()
        {
            base.LayOutInputs();
        }

        /// <summary>
        /// Status commands (the address and status fields).
        /// </summary>
        protected void AddDcControlCommands()
        {
            PlaceStateFields();
        }

        /// <summary>
        /// Reserves the fields of the status commands.
        /// </summary>
        protected void AddDcSystemTimeCommands()
        {
            PlaceStatusOffsets();
        }

        /// <summary>
        /// The command with one bit per attribute slave.
        /// </summary>
        protected void AddDcCycleTimeCommands()
        {
            PlaceTrailingPadding();
        }

        /// <summary>
        /// Reserves the field of the attribute slave command.
        /// </summary>
        protected void AddDcActivationCommands()
        {
            PlaceFrameOffset();
        }

        /// <summary>
        /// The working counter command.
        /// </summary>
        protected void AddSyncManagerCommands()
        {
            AlignSegment();
        }

        /// <summary>
        /// Reserves the working counter field.
        /// </summary>
        protected void AddFmmuCommands()
        {
            PlaceWorkingCounterOffset();
        }

        /// <summary>
        /// The slave count command.
        /// </summary>
        protected void AddProcessDataCommands()
        {
            PlaceSlaveCount();
        }

        /// <summary>
        /// Reserves the 2-byte state field.
        /// </summary>
        protected void AddStateCommands()
        {
            PlaceStateOffset();
        }

        public sealed override uint AlignToFrame(uint bits)
        {
            return ComputeDataLength(bits);
        }

        /// <summary>
        /// Byte offset of a bit offset as written into the commands.
        /// </summary>
        public virtual uint ComputeDataLength(uint bits)
        {
            return base.AlignToFrame(bits);
        }

        protected sealed override uint ReserveCursor(CursorSet cursors, uint bytes)
        {
            return ComputeSlaveSize(new SlaveSettings(cursors), bytes);
        }

        /// <summary>
        /// Reserves a field of the given byte size and returns its start bit.
        /// </summary>
        protected virtual uint ComputeSlaveSize(SlaveInitCommandBuilder.SlaveSettings slave, uint bytes)
        {
            return base.ReserveCursor(slave.Cursors, bytes);
        }

        protected sealed override void OnSegmentOpened(OffsetTracker tracker)
        {
            SetControlRegisterFlags(new RegisterSettings(tracker));
        }

        /// <summary>
        /// Called with the tracker a new frame starts on, after it was aligned.
        /// </summary>
        protected virtual void SetControlRegisterFlags(SlaveInitCommandBuilder.RegisterSettings settings)
        {
            base.OnSegmentOpened(settings.Tracker);
        }

        protected sealed override void OnSegmentPadded(OffsetTracker tracker, bool padded)
        {
            SetStatusFlags(new RegisterSettings(tracker), padded);
        }

        /// <summary>
        /// Called when a bucket opens; extended when it follows another bucket in the same frame.
        /// </summary>
        protected virtual void SetStatusFlags(SlaveInitCommandBuilder.RegisterSettings settings, bool extended)
        {
            base.OnSegmentPadded(settings.Tracker, extended);
        }

        protected sealed override void OnSegmentClosed(OffsetTracker tracker)
        {
            SetSyncFlags(new RegisterSettings(tracker));
        }

        /// <summary>
        /// Called for an entry placed without a bucket.
        /// </summary>
        protected virtual void SetSyncFlags(SlaveInitCommandBuilder.RegisterSettings settings)
        {
            base.OnSegmentClosed(settings.Tracker);
        }

        protected sealed override void OnCursorsReset(CursorSet cursors)
        {
            SetMailboxControl(new SlaveSettings(cursors));
        }

        /// <summary>
        /// Called after the second group pass placed grouped entries and aligned both cursors.
        /// </summary>
        protected virtual void SetMailboxControl(SlaveInitCommandBuilder.SlaveSettings slave)
        {
            base.OnCursorsReset(slave.Cursors);
        }

        protected sealed override void ApplyCursorArea(SortOrder direction, CursorSet cursors, OffsetTracker tracker)
        {
            ApplyPdoSettings(direction, new SlaveSettings(cursors), new RegisterSettings(tracker));
        }

        /// <summary>
        /// Loads an entry's tracker from the cursor of its direction.
        /// </summary>
        protected virtual void ApplyPdoSettings(SortOrder order, SlaveInitCommandBuilder.SlaveSettings slave, SlaveInitCommandBuilder.RegisterSettings settings)
        {
            base.ApplyCursorArea(order, slave.Cursors, settings.Tracker);
        }

        protected sealed override void RestoreCursorArea(SortOrder direction, CursorSet cursors, OffsetTracker tracker)
        {
            ApplyPdoTransferSettings(direction, new SlaveSettings(cursors), new RegisterSettings(tracker));
        }

        /// <summary>
        /// Writes an entry's tracker back to the cursors of its direction.
        /// </summary>
        protected virtual void ApplyPdoTransferSettings(SortOrder order, SlaveInitCommandBuilder.SlaveSettings slave, SlaveInitCommandBuilder.RegisterSettings settings)
        {
            base.RestoreCursorArea(order, slave.Cursors, settings.Tracker);
        }

        protected sealed override uint AdjustAlignment(uint bytes)
        {
            return AdjustMailboxFlags(bytes);
        }

        /// <summary>
        /// The image size in bytes, rounded as the options ask.
        /// </summary>
        protected virtual uint AdjustMailboxFlags(uint bytes)
        {
            return base.AdjustAlignment(bytes);
        }

        protected sealed override void PlaceInputGroups(List<FrameGroup> groups)
        {
            FilterMappedItems(groups);
        }

        /// <summary>
        /// Places the groups whose anchor gives fixed offsets.
        /// </summary>
        protected virtual void FilterMappedItems(List<FrameGroup> groups)
        {
            base.PlaceInputGroups(groups);
        }

        /// <summary>
        /// The offset tracker of one entry or frame start; the flags are its bit offset.
        /// </summary>
        public class RegisterSettings
        {
            private readonly OffsetTracker m_tracker;

            public RegisterSettings(OffsetTracker tracker)
            {
                m_tracker = tracker;
            }

            public OffsetTracker Tracker
            {
                get { return m_tracker; }
            }

            public uint GetFlags()
            {
                return m_tracker.GetOffset();
            }

            public void SetFlags(uint value)
            {
                m_tracker.SetOffset(value);
            }

            public void AddFlags(uint value)
            {
                m_tracker.Advance(value);
            }

            /// <summary>
            /// Reserves a field of the given byte size and returns its start bit; framed adds the
            /// frame overhead around it.
            /// </summary>
            public uint ComputeSize(uint bytes, bool framed)
            {
                return m_tracker.Reserve(bytes, framed);
            }
        }

        /// <summary>
        /// The two cursors of the pass, one per direction of data.
        /// </summary>
        public class SlaveSettings
        {
            private readonly CursorSet m_cursors;

            public SlaveSettings(CursorSet cursors)
            {
                m_cursors = cursors;
            }

            public CursorSet Cursors
            {
                get { return m_cursors; }
            }

            /// <summary>
            /// Moves both cursors on by the given number of bits.
            /// </summary>
            public void AddControlFlags(uint bits)
            {
                m_cursors.AdvanceAll(bits);
            }

            public void ApplyPdoSettings(SortOrder order, SlaveInitCommandBuilder.RegisterSettings settings)
            {
                m_cursors.ApplyArea(order, settings.Tracker);
            }

            public void ApplyPdoTransferSettings(SortOrder order, SlaveInitCommandBuilder.RegisterSettings settings)
            {
                m_cursors.RestoreArea(order, settings.Tracker);
            }

            /// <summary>
            /// Fixed fields are reserved on the Primary cursor.
            /// </summary>
            public SlaveInitCommandBuilder.RegisterSettings GetSizeCalculator()
            {
                return new RegisterSettings(m_cursors.Primary);
            }
        }
    }
}
