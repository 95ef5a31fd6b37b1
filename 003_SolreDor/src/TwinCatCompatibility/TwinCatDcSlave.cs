/*
 * Changes a base slave init-command builder when the slave's config data has the DC sync-mode
 * options. Prepare must run first because it sets isDcActive, and every other override reads that
 * flag. When it is false, most overrides defer to the base or do nothing. When it is true, the
 * four DC command groups are emitted either in InsertDcStartupCommands or at the start of
 * ApplyDcCommands, depending on the defaults. Register flags, sizes and PDO ordering are also
 * adjusted in that case.
 */
using System.Collections.Generic;

using App.Configuration;
using App.Layout;
using App.Options;
using SyvoLioInitDefinitions;
using EniExport;

namespace TwinCatCompatibility
{
    internal class TwinCatDcSlave : SlaveInitCommandBuilder
    {
        /// <summary>
        /// Only Prepare sets this, so it is false until Prepare has run.
        /// </summary>
        private bool isDcActive;

        public TwinCatDcSlave(LayoutContext context)
            : base(context)
        {
        }

        public override bool Prepare()
        {
            // The flag is set before base.Prepare is called, so it is already in place for
            // anything that runs during that call.
            this.isDcActive = base.GetSlave().GetConfigData().HasOption(DeviceConfigData.OptionFlag.DcSyncMode0 | DeviceConfigData.OptionFlag.DcSyncMode1);
            return base.Prepare();
        }

        protected override void InsertDcStartupCommands()
        {
            // A DC slave reaches neither branch when the defaults put DC commands after process
            // data outside TwinCAT 2/3 mode. Its DC groups are then added by ApplyDcCommands
            // instead, whose condition is the exact complement of this one.
            if (!this.isDcActive) base.InsertDcStartupCommands();
            else if (
                 SolreDor.SolreDorDefaults.AddDcCommandsBeforeProcessDataCommands
                 || (SolreDor.SolreDorDefaults.CompatibilityMode == SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat2
                 || SolreDor.SolreDorDefaults.CompatibilityMode == SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat3))
            {
                this.AddDcControlCommands();
                this.AddDcSystemTimeCommands();
                this.AddDcCycleTimeCommands();
                this.AddDcActivationCommands();
            }
        }

        protected override void ApplyDcCommands()
        {
            if (!this.isDcActive) base.ApplyDcCommands();
            else
            {
                if (
                   !SolreDor.SolreDorDefaults.AddDcCommandsBeforeProcessDataCommands
                    && SolreDor.SolreDorDefaults.CompatibilityMode != SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat2
                    && SolreDor.SolreDorDefaults.CompatibilityMode != SolreDor.SolreDorDefaults.ECompatibilityMode.ETwinCat3
                )
                {
                    this.AddDcControlCommands();
                    this.AddDcSystemTimeCommands();
                    this.AddDcCycleTimeCommands();
                    this.AddDcActivationCommands();
                }

                // In DC mode the base method is not called. The sync manager, FMMU, process data
                // and state commands are added here in this order, after any DC groups.
                this.AddSyncManagerCommands();
                this.AddFmmuCommands();
                this.AddProcessDataCommands();
                this.AddStateCommands();
            }
        }

        public override uint ComputeDataLength(uint i)
        {
            // Takes the value from TruncateTo8, divides it by 8 and subtracts 10 when DC is
            // active. For example, if TruncateTo8 returns 96, the result is 12 without DC and 2
            // with it.
            return AlignmentHelper.TruncateTo8(i) / 8 - (this.isDcActive ? (uint)(10) : 0);
        }

        protected override uint ComputeSlaveSize(SlaveInitCommandBuilder.SlaveSettings slave, uint j)
        {
            return slave.GetSizeCalculator().ComputeSize(j, this.isDcActive);
        }

        protected override void SetControlRegisterFlags(SlaveInitCommandBuilder.RegisterSettings settings)
        {
            if (!this.isDcActive) return;

            // Unless manual activation is set, the flags are passed through AlignUpChecked with
            // 0x3000.
            if (!base.GetSlave().GetConfigData().HasOption(DeviceConfigData.OptionFlag.DcManualActivation))
                settings.SetFlags(AlignmentHelper.AlignUpChecked(settings.GetFlags(), 0x3000u));

            // The two sync-mode bits are independent, so a slave with both options gets both 0x80
            // and 0x20.
            if (base.GetSlave().GetConfigData().HasOption(DeviceConfigData.OptionFlag.DcSyncMode0))
                settings.AddFlags(0x80u);
            if (base.GetSlave().GetConfigData().HasOption(DeviceConfigData.OptionFlag.DcSyncMode1))
                settings.AddFlags(0x20u);
        }

        protected override void SetStatusFlags(SlaveInitCommandBuilder.RegisterSettings settings, bool extended)
        {
            // With DC active, 0x50 is added, or 0x60 when extended is true. Without DC, nothing is
            // added.
            uint flags = 0x50u;
            if (extended) flags += 0x10u;
            if (this.isDcActive) settings.AddFlags(flags);
        }

        protected override void SetSyncFlags(SlaveInitCommandBuilder.RegisterSettings settings)
        {
            if (!this.isDcActive) return;

            settings.AddFlags(0x60u);
        }

        protected override void ApplyPdoSettings(SortOrder order, SlaveInitCommandBuilder.SlaveSettings slave, SlaveInitCommandBuilder.RegisterSettings settings)
        {
            // DC mode forces natural order and ignores the order the caller passes.
            if (this.isDcActive) slave.ApplyPdoSettings(SortOrder.Natural, settings);
            else slave.ApplyPdoSettings(order, settings);
        }

        protected override void ApplyPdoTransferSettings(SortOrder order, SlaveInitCommandBuilder.SlaveSettings slave, SlaveInitCommandBuilder.RegisterSettings settings)
        {
            if (this.isDcActive) slave.ApplyPdoTransferSettings(SortOrder.Natural, settings);
            else slave.ApplyPdoTransferSettings(order, settings);
        }

        protected override uint AdjustMailboxFlags(uint i)
        {
            // The value is aligned when either the mailbox defaults are in use or DC is active.
            if (base.GetSlave().GetConfigData().UsesMailboxDefaults() || this.isDcActive)
                i = AlignmentHelper.AlignUpChecked(i, 0x600u);
            return i;
        }

        protected override void SetMailboxControl(SlaveInitCommandBuilder.SlaveSettings slave)
        {
            if (this.isDcActive) slave.AddControlFlags(0x10u);
        }

        protected override void FilterMappedItems(List<FrameGroup> groups)
        {
            // With DC active the groups are returned unfiltered.
            if (this.isDcActive) return;
            base.FilterMappedItems(groups);
        }
    }
}
