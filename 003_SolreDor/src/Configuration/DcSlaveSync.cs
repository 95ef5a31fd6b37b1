/*
 * Derives a slave's distributed-clock timing and its process data lists from the master cycle
 * settings and the slave's operating mode, and chooses the reference clock slave for a layout.
 * ApplyCycleSettings is the per-slave entry point. It runs ConfigureCycleTimes first, because that
 * step fills ShiftTime, ShiftCorrection, Sync0Time and Sync0Delay. It then derives
 * SystemTimeOffset, SendCycleTime and DriftCorrection from those values and rebuilds InputEntries
 * and OutputEntries through MapEntries, ExpandAssignment and ExpandPdo. The static
 * ConfigureDcMaster works across all slaves of a context and marks the reference clock slave
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using SlaveInfo = App.Options.SlaveInfo;
using App.Strings;
using SolreDor;

namespace Configuration
{
    /// <summary>
    /// Distributed clock synchronization settings of a slave.
    /// </summary>
    internal class DcSlaveSync : DcConfiguration
    {
        #region Properties
        public bool DcActive
        {
            get;
            set;
        }
        public UInt32 SendCycleTime
        {
            get;
            set;
        }
        public Int32 SystemTimeOffset
        {
            get;
            set;
        }
        public Int32 DriftCorrection
        {
            get;
            set;
        }
        public UInt32 ShiftTime
        {
            get;
            set;
        }
        public Int32 ShiftCorrection
        {
            get;
            set;
        }
        public UInt32 Sync0Time
        {
            get;
            set;
        }
        public Int32 Sync0Delay
        {
            get;
            set;
        }
        public List<Pdo2> InputEntries { get; protected set; }
        public List<Pdo2> OutputEntries { get; protected set; }
        #endregion Properties

        #region Methods
        public DcSlaveSync(SlaveInfo aSlave)
            : base(aSlave)
        {
            // Both lists start empty so MapEntries can hand them to Pdo2.UpdateIfChanged even
            // before any mapping has run.
            InputEntries = new List<Pdo2>();
            OutputEntries = new List<Pdo2>();
        }
        /// <summary>
        /// SYNC0 cycle time in ns as computed by ApplyCycleSettings (written to register 0x09A0).
        /// </summary>
        public override UInt32 GetCycleTime()
        {
            return SendCycleTime;
        }
        public bool ReadReferenceFlag()
        {
            // An unset ReferenceClock counts as false.
            if (ReferenceClock.HasValue)
            {
                return ReferenceClock.Value;
            }
            return false;
        }
        public bool IsSyncCandidate()
        {
            // A null OpMode makes the slave no candidate; otherwise the mode must be
            // DC-synchronous and neither SM-synchronous nor free-running.
            return OpMode != null && OpMode.IsDcSync && !OpMode.IsSmSync && !OpMode.IsFreeRun;
        }
        public void ApplyCycleSettings()
        {
            // Cleared on every call, so a slave without DC support leaves with DcActive false and
            // its timing fields unchanged.
            DcActive = false;
            if (!Slave.DcSupported)
            {
                return;
            }
            ConfigureCycleTimes();

            // Sync0Time is raised to at least ShiftTime so the difference below cannot wrap around
            // as an unsigned value.
            if (Sync0Time < ShiftTime)
            {
                Sync0Time = ShiftTime;
            }
            // Example: Sync0Time 3,000,000, ShiftTime 2,000,000 and Sync0Delay 500 give 1,000,500.
            this.SystemTimeOffset = (Int32)((Int64)(Sync0Time - ShiftTime) + Sync0Delay);
            Int32? factorCycleTime = OpMode.CycleFactor;
            // Only an explicit CycleFactor of 0 selects the mode's SyncCycleTime; a missing or
            // nonzero factor uses the ShiftTime computed from the master cycle.
            this.SendCycleTime = (factorCycleTime.HasValue && (factorCycleTime.Value == 0))
                ? OpMode.SyncCycleTime : ShiftTime;
            this.DriftCorrection = ShiftCorrection;
            this.MapEntries(Slave.InputPdos, InputEntries);
            this.MapEntries(Slave.OutputPdos, OutputEntries);
        }

        /// <summary>
        /// Computes all times in nanoseconds from the master cycle time in microseconds, optionally
        /// replaced by a cycle definition that matches this item's cycle id.
        /// </summary>
        private void ConfigureCycleTimes()
        {
            LayoutContext context = Slave.Item.Context;
            LayoutItem item = Slave.Item;
            SyvoLioDevice.CycleTimeInfo cycle = new SyvoLioDevice.CycleTimeInfo(
                context.Master.CycleTimeUs, context.Master.CycleTimeFactor);
            // A cycle id of 0 keeps the master's default cycle; otherwise the first definition
            // whose Description equals the id's decimal text updates the cycle, and no match also
            // keeps the default.
            UInt32 cycleId = context.GetCycleId(item);
            if (cycleId != 0)
            {
                SlaveIdentity masterDcCycleTime =
                        context.Master.CycleDefinitions.FirstOrDefault(
                            t => t.Description.Equals(cycleId.ToString()));
                if (masterDcCycleTime != null)
                {
                    cycle.Update(masterDcCycleTime.VendorId, masterDcCycleTime.ProductCode);
                }
            }
            UInt32 cycleTimeNs = cycle.CycleTimeUs * 1000;
            Int32? factorCycleTime = OpMode.CycleFactor;
            // The cycle's factor replaces the mode's factor only when the mode gives none, 0 or 1.
            if ((cycle.FactorCycleTime != 0)
                && (!factorCycleTime.HasValue || (factorCycleTime.Value == 0)
                     || (factorCycleTime.Value == 1)))
            {
                factorCycleTime = cycle.FactorCycleTime;
            }
            // A positive factor multiplies and a negative factor divides: with cycleTimeNs
            // 1,000,000, factor 2 gives 2,000,000 and factor -4 gives 250,000.
            if (factorCycleTime.HasValue && (factorCycleTime.Value != 0))
            {
                this.ShiftTime = 0;
                if (factorCycleTime > 0)
                {
                    this.ShiftTime = cycleTimeNs * (UInt32)Math.Abs(factorCycleTime.Value);
                }
                else if (factorCycleTime < 0)
                {
                    this.ShiftTime = cycleTimeNs / (UInt32)Math.Abs(factorCycleTime.Value);
                }
            }
            else if (DcEnabled && (OpMode.SyncCycleTime > 0))
            {
                this.ShiftTime = OpMode.SyncCycleTime;
            }
            else
            {
                this.ShiftTime = cycleTimeNs;
            }
            // The correction starts at the mode's ShiftOffset and adds ShiftTime scaled by
            // ShiftFactor: with ShiftTime 2,000,000 and factor -2 it adds 1,000,000; the sum is
            // computed in 64 bits, then cast to Int32.
            this.ShiftCorrection = OpMode.ShiftOffset;
            Int32? factorShiftTime = OpMode.ShiftFactor;
            if (factorShiftTime.HasValue)
            {
                if (factorShiftTime > 0)
                {
                    this.ShiftCorrection += (Int32)((Int64)this.ShiftTime
                            * Math.Abs(factorShiftTime.Value));
                }
                else if (factorShiftTime < 0)
                {
                    this.ShiftCorrection += (Int32)((Int64)this.ShiftTime
                            / Math.Abs(factorShiftTime.Value));
                }
            }
            factorCycleTime = OpMode.Sync0Factor;
            // A positive Sync0Factor scales ShiftTime, while a negative one multiplies the plain
            // master cycle by its magnitude; without a factor the mode's fixed Sync0CycleTime is
            // used.
            if (factorCycleTime.HasValue && (factorCycleTime.Value != 0))
            {
                this.Sync0Time = 0;
                if (factorCycleTime > 0)
                {
                    this.Sync0Time = this.ShiftTime * (UInt32)Math.Abs(factorCycleTime.Value);
                }
                else if (factorCycleTime < 0)
                {
                    this.Sync0Time = cycleTimeNs * (UInt32)Math.Abs(factorCycleTime.Value);
                }
            }
            else
            {
                this.Sync0Time = OpMode.Sync0CycleTime;
            }
            this.Sync0Delay = OpMode.Sync0Shift;
        }

        /// <summary>
        /// Returns an empty list when no repeat count is available (the reference's count wins over
        /// the template's) or when the template has no EntryOffsetStep; a count of 0 or less also
        /// yields no copies.
        /// </summary>
        private List<Pdo2> ExpandPdo(DcOpModeRecord.SmAssignment assignment,
                DcOpModeRecord.SmAssignment.PdoReference reference, Pdo2 template)
        {
            List<Pdo2> copies = new List<Pdo2>();
            Int32? repeatCount = reference.RepeatCount ?? template.RepeatCount;
            if (!repeatCount.HasValue || !template.EntryOffsetStep.HasValue)
            {
                return copies;
            }
            for (int index = 0; index < repeatCount.Value; index++)
            {
                Pdo2 copy = template.DeepCopy();
                copy.Name = string.Format(StringTable.GetPdoNameFormat(), copy.Name, index);
                copy.SyncManager = (UInt32)assignment.SyncManager;
                // Each copy's index is the template's index plus the repeat number, so copies 0, 1
                // and 2 of index 0x1A00 become 0x1A00, 0x1A01 and 0x1A02.
                copy.PdoIndex = copy.PdoIndex + (UInt32)index;
                if (copy.Entries != null && copy.Entries.Count > 0)
                {
                    PdoEntry2[] entries = copy.Entries.ToArray();
                    copy.Entries.Clear();
                    foreach (PdoEntry2 entry in entries)
                    {
                        PdoEntry2 entryCopy = entry.Clone();
                        Int32? step = template.EntryOffsetStep;
                        ((TypeDescriptor)entryCopy).BitOffset = entryCopy.Width
                                + (UInt32)(index * (step.HasValue ? step.GetValueOrDefault() : 0));
                        copy.Entries.Add(entryCopy);
                    }
                }
                copies.Add(copy);
            }
            return copies;
        }

        /// <summary>
        /// Resolves each PDO reference of one sync manager assignment against the given list,
        /// keeping the order of the assignment.
        /// </summary>
        private List<Pdo2> ExpandAssignment(DcOpModeRecord.SmAssignment assignment, List<Pdo2> pdos)
        {
            List<Pdo2> expanded = new List<Pdo2>();
            foreach (DcOpModeRecord.SmAssignment.PdoReference syncUnit in assignment.Pdos)
            {
                // References with no PDO of that index are skipped, and with duplicate indexes
                // only the first PDO is used.
                Pdo2 pdo = pdos.FirstOrDefault(t => t.PdoIndex == syncUnit.Index);
                if (pdo == null)
                {
                    continue;
                }
                // This changes the PDO object inside the source list, not a copy.
                pdo.SyncManager = (UInt32)assignment.SyncManager;
                List<Pdo2> copies = ExpandPdo(assignment, syncUnit, pdo);
                if (copies.Count > 0)
                {
                    expanded.AddRange(copies);
                }
                else
                {
                    // A PDO that is not repeated goes into the result as the source object itself.
                    expanded.Add(pdo);
                }
            }
            return expanded;
        }

        private void MapEntries(List<Pdo2> source, List<Pdo2> target)
        {
            // With no source PDOs the target list is left as it is.
            if (source.Count == 0)
            {
                return;
            }
            List<Pdo2> matchedSlaves = new List<Pdo2>();
            foreach (DcOpModeRecord.SmAssignment assignment in OpMode.Assignments)
            {
                matchedSlaves.AddRange(ExpandAssignment(assignment, source));
            }
            if (OpMode.Assignments.Count > 0)
            {
                // When the mode defines assignments, mandatory PDOs that have a SyncManagerIndex
                // but were not picked up by any assignment are still added, as deep copies with
                // SyncManagerIndex cleared.
                List<Pdo2> remaining = source.Where(
                    reference => reference.Mandatory.HasValue
                        && reference.Mandatory.Value
                        && reference.SyncManagerIndex.HasValue
                        && matchedSlaves.All(t => t.PdoIndex != reference.PdoIndex)).ToList();
                if (remaining.Count > 0)
                {
                    foreach (Pdo2 pdo in remaining)
                    {
                        Pdo2 copy = pdo.DeepCopy();
                        copy.SyncManagerIndex = null;
                        matchedSlaves.Add(copy);
                    }
                }
            }
            Pdo2.UpdateIfChanged(matchedSlaves, target);
        }

        /// <summary>
        /// Without a configured reference address, only the first slave that has DcSync, DC enabled
        /// and DC support in its description is chosen, because each path after choosing it leaves
        /// the loop.
        /// </summary>
        public static void ConfigureDcMaster(LayoutContext context)
        {
            UInt32? referenceAddress = context.Master.DcSettings.ReferenceClockAddress;
            if (!referenceAddress.HasValue)
            {
                foreach (InitCommandBuilder slave in context.Topology.Slaves)
                {
                    if (slave.DcSync == null || !slave.DcSync.DcEnabled
                            || !slave.Item.Description.SupportsDc)
                    {
                        continue;
                    }
                    slave.DcSync.DcActive = true;
                    context.Topology.SetReferenceClock(slave);
                    // The master check runs after the slave is already marked, so a master without
                    // DC support reports an error but leaves the reference clock set.
                    if (!context.Master.DcSettings.MasterSupportsDc)
                    {
                        context.Reporter.Notify(SolreDorCode.EErrMasterHasNoDcSupport,
                            new object[] { slave.Item.Info.Name });
                        return;
                    }
                    // The search ends quietly if the slave supports oversampling or its
                    // description does not use it; otherwise a warning is reported.
                    if (slave.Item.Info.OversamplingSupported
                            || !slave.Item.Description.UsesOversampling)
                    {
                        break;
                    }
                    context.Reporter.Notify(SolreDorCode.EWrnDcOversamplingNotSupported,
                        new object[] { slave.Item.Info.Name });
                    return;
                }
            }
            else
            {
                // With a configured address, every slave whose physical address matches it and
                // which has DcSync becomes active.
                foreach (InitCommandBuilder slave in context.Topology.Slaves)
                {
                    UInt32 address = slave.Item.Info.PhysicalAddress;
                    referenceAddress = context.Master.DcSettings.ReferenceClockAddress;
                    if (referenceAddress.HasValue && (address == referenceAddress.Value)
                            && slave.DcSync != null)
                    {
                        slave.DcSync.DcActive = true;
                        context.Topology.SetReferenceClock(slave);
                        // A zero SendCycleTime falls back to the context cycle in nanoseconds,
                        // e.g. 500 µs gives 500,000.
                        if (slave.DcSync.SendCycleTime == 0)
                        {
                            slave.DcSync.SendCycleTime = context.CycleTimeUs * 1000;
                        }
                    }
                    // This check runs on the first slave visited whether or not it matches, so a
                    // master without DC support stops the loop there and reports that slave's
                    // name.
                    if (!context.Master.DcSettings.MasterSupportsDc)
                    {
                        context.Reporter.Notify(SolreDorCode.EErrMasterHasNoDcSupport,
                            new object[] { slave.Item.Info.Name });
                        return;
                    }
                }
            }
        }
        #endregion Methods
    }
}
