using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// Provides access to DC settings of the device (RegHelper and GPIO) V1
    /// </summary>
    public class SyvoLioSlaveDcV1
    {
        /// <summary>
		/// The SyvoLioSlave instance this object belongs to
		/// </summary>
        private readonly SyvoLioSlave m_Slave;
        /// <summary>
        /// Gets all DC operation modes
        /// </summary>
        public ReadOnlyCollection<OpModeEntry> OpModes { get; set; }
        /// <summary>
        /// Gets the current operation modes data object
        /// </summary>
        public DcSettings Settings { get; set; }
        /// <summary>
        /// Gets the current cycle time of the slave
        /// </summary>
        public uint CycleTime { get; set; }

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="slave">The SyvoLioSlave instance this object belongs to</param>
        private SyvoLioSlaveDcV1(SyvoLioSlave slave)
        {
            this.m_Slave = slave;

            // This starts empty and stays empty until Read fills it. Read depends on this for its
            // cache lookup.
            OpModes = new List<OpModeEntry>().AsReadOnly();
            Settings = new DcSettings();

            if (this.m_Slave.SlaveConfig.daz().aI())
            {
                var listDcOpModes = this.m_Slave.SlaveConfig.daz().Dc.OpModes;

                // Description files that require a DC upload always get a free-run mode. It is
                // added once to the shared list, so creating a second instance does not duplicate
                // it.
                if (listDcOpModes.FirstOrDefault(o => o.GetName().Equals(DraneZa.DefaultDcModeFreerun)) == null)
                {
                    var emFreerun = new EsiDcOpMode(this.m_Slave.SlaveConfig.daz().Dc);
                    emFreerun.SetName(DraneZa.DefaultDcModeFreerun);
                    emFreerun.SetDescription(DraneZa.DefaultDcModeFreerunDescription);
                    listDcOpModes.Add(emFreerun);
                }
            }
        }

        /// <summary>
        /// Creates a new instance of this object
        /// </summary>
        /// <param name="slave">The SyvoLioSlave instance this object belongs to</param>
        /// <returns>A new SyvoLioSlaveDcV1 instance or null if the provided slave instance is false</returns>
        public static SyvoLioSlaveDcV1 Create(SyvoLioSlave slave)
        {
            // AssertArgument returns true when the check fails, so a null slave yields null.
            if (global::DraneZa.Logger.InternalError.AssertArgument(slave != null, DraneZa.ILLEGAL_APPLICATION_STATE))
            {
                return null;
            }

            var result = new SyvoLioSlaveDcV1(slave);

            if (slave.SlaveConfig.daz().aI())
            {
                slave.Features.Add(SyvoLioSlave.EFeature.EDc);
            }
            if (slave.SlaveConfig.daz().ag())
            {
                slave.Features.Add(SyvoLioSlave.EFeature.EDcWithOversampling);
            }

            return result;
        }

        /// <summary>
        /// Read DC setting from device
        /// </summary>
        public void Read()
        {
            // Convert OpModes from SyvoLioSlaveDc.OpModeEntry to SyvoLioSlaveDcV1.OpModeEntry
            OpModes = (from m in m_Slave.DcData.OpModes
                       select GetEspAdvFromOpMode(m)).ToList().AsReadOnly();

            // Get current cycle time
            CycleTime = m_Slave.Device.SettingsData.CycleTimeUs;

            // Convert DcSettings from SyvoLioSlaveDc.DcSettings to SyvoLioSlaveDcV1.DcSettings
            var set = new DcSettings();
            // This gives null when the current mode is not among the converted entries.
            set.OpMode = OpModes.FirstOrDefault(o => o.SearchKey.Equals(m_Slave.DcData.Settings.OpMode.SearchKey));
            set.DcActive = m_Slave.DcData.Settings.DcActive;
            this.Settings = set;
        }

        /// <summary>
        /// Write the DC settings to the device.
        /// </summary>
        /// <param name="settings">The new settings object</param>
        /// <param name="skipUpdateDependencies">skipUpdateDependencies</param>
        /// <returns>Returns the SII state [false for no SII state change to RW]</returns>
        public bool Write(DcSettings settings, bool skipUpdateDependencies = false)
        {
            // Mode taken from the ESI file
            if (!settings.OpMode.IsUserDefined)
            {
                var listDcOpModes = this.m_Slave.SlaveConfig.daz().Dc.OpModes;
                // Modes from the description file are matched by search key, which is the name and
                // the description. An unknown key leaves the device unchanged and returns false.
                var opMode = listDcOpModes.FirstOrDefault(o => o.dfm().Equals(settings.OpMode.SearchKey));
                if (opMode == null)
                {
                    return false;
                }

                // If the new dc opmode is valid we can write the sync units to ESI file
                this.m_Slave.SlaveConfig.daz().Dc.SetActiveOpMode(opMode);
                // This writes to the device description, so the device dependencies are always
                // updated and skipUpdateDependencies has no effect here.
                this.m_Slave.Device.UpdateDependencies();
                return true;
            }
            else
            {
                // Convert SyvoLioSlaveDcV1.DcSettings to SyvoLioSlaveDc.DcSettings
                var set = new SyvoLioSlaveDc.DcSettings();
                set.OpMode = GetOpModeFromV1(settings.OpMode);
                set.DcActive = settings.DcActive;

                // Write DcSettings
                return m_Slave.DcData.Write(set, skipUpdateDependencies);
            }
        }

        /// <summary>
        /// Calculates the multiplication factor for a basic cycle time and a sync unit cycle time.
        /// </summary>
        /// <param name="baseCycleTime">Basic cycle time</param>
        /// <param name="cycleTime">Sync unit cycle time</param>
        /// <returns></returns>
        public static int CalcMultiplicator(double baseCycleTime, double cycleTime)
        {
            // The result is signed. A positive value is how many base cycles fit in one unit
            // cycle, and a negative value is how many unit cycles fit in one base cycle. For
            // example, base 1000 and cycle 4000 give 4, base 1000 and cycle 250 give -4, and equal
            // times give 1. The division truncates, so base 1000 and cycle 2500 give 2. A cycle
            // time of 0 with a positive base gives an infinite quotient before the cast to int.
            if (cycleTime > baseCycleTime)
            {
                return (int)(cycleTime / baseCycleTime);
            }
            else if (baseCycleTime > cycleTime)
            {
                return ((int)(baseCycleTime / cycleTime)) * -1;
            }
            return 1;
        }

        private OpModeEntry GetEspAdvFromOpMode(SyvoLioSlaveDc.OpModeEntry m)
        {
            // Get the current opmode by name and cycletime
            OpModeEntry opEntry = null;
            // Reuse the entries from the last Read only while the cycle time is unchanged, because
            // every derived cycle time is scaled by it. A cycle time of 0 means nothing has been
            // read yet.
            if (CycleTime > 0 && CycleTime == m_Slave.Device.SettingsData.CycleTimeUs)
            {
                // User-defined entries are never reused, so a free-run entry is always rebuilt
                // from the current data.
                opEntry = OpModes.FirstOrDefault(o => !o.IsUserDefined && o.Name.Equals(m.Name) && Equals(o.Description, m.Description));
            }
            // Already cached
            if (opEntry != null)
            {
                return opEntry;
            }

            opEntry = new OpModeEntry();

            // Create new v1 opmode from v2 Opmode object
            opEntry.IsUserDefined = m.Name.Equals(DraneZa.DefaultDcModeFreerun);
            opEntry.Name = m.Name;
            opEntry.Description = m.Description;
            opEntry.UseSyncUnits = m.RegHelper.SyncOutEnabled;
            opEntry.AssignActivate = m.RegHelper.AssignActivate;
            opEntry.Latch0Enabled = m.RegHelper.Latch0Enabled;
            opEntry.Latch1Enabled = m.RegHelper.Latch1Enabled;

            // SyncUnit 0
            var sync0Enabled = m.RegHelper.Sync0Enabled;
            var sync0FactorExists = m.CycleTimeSync0 > 0 ? EFactorExists.EYes : EFactorExists.ENo;
            // A factor of 0 or null means no factor and counts as 1. A negative factor divides the
            // master cycle, so a factor of -4 gives a multiplier of 0.25.
            var sync0Factor = m.FactorCycleTimeSync0 != null && m.FactorCycleTimeSync0 != 0
                                  ? ((m.FactorCycleTimeSync0 >= 0)
                                         ? m.FactorCycleTimeSync0.Value
                                         : 1d / Math.Abs(m.FactorCycleTimeSync0.Value))
                                  : 1d;
            
            var sync0CycleTime = sync0Factor * m_Slave.Device.SettingsData.CycleTimeUs;
            // The device stores times in nanoseconds and this class works in microseconds, so
            // 500000 ns becomes 500 us.
            var sync0UserDefCycleTime = m.CycleTimeSync0 > 0 ? m.CycleTimeSync0 / 1000d : sync0CycleTime;
            var sync0ShiftTime = m.ShiftTimeSync0 / 1000d;

            // if sync unit 0 enabled
            opEntry.SyncUnit0.Mode = ECylceTime.EOff;
            if (sync0Enabled)
            {
                // if no own cycle time -> master cyle time
                if (sync0FactorExists == EFactorExists.ENo)
                {
                    opEntry.SyncUnit0.Mode = ECylceTime.EMaster;
                    opEntry.SyncUnit0.CycleTime = sync0CycleTime;
                }
                // if own cycle time exists -> user def cycle time
                if (sync0FactorExists == EFactorExists.EYes)
                {
                    opEntry.SyncUnit0.Mode = ECylceTime.EUserDef;
                    opEntry.SyncUnit0.CycleTime = sync0UserDefCycleTime;
                }

                // shift time always exists
                opEntry.SyncUnit0.ShiftTime = sync0ShiftTime;
            }

            // SyncUnit 1
            var sync1Enabled = m.RegHelper.Sync1Enabled;
            // The sign of the sync 1 factor picks the source. Null or 0 means a user-defined time,
            // a positive factor is a multiple of sync unit 0, and a negative factor is a multiple
            // of the master cycle.
            var sync1FactorExists = m.FactorCycleTimeSync1 == null || m.FactorCycleTimeSync1 == 0 ?
                               EFactorExists.EYes : (m.FactorCycleTimeSync1.Value >= 0 ?
                                                   EFactorExists.ESync0UserDef : EFactorExists.ENo);
            double sync1Factor = 1d;
            if (m.FactorCycleTimeSync1 != null && m.FactorCycleTimeSync1.Value < 0)
            {
                sync1Factor = Math.Abs(m.FactorCycleTimeSync1.Value);
            }
            // This uses the bus cycle time, while sync 0 and the write path use the device cycle
            // time.
            var sync1CycleTime = m_Slave.ParentBus.SettingsData.CycleTimeUs * sync1Factor;

            double sync1Factor3 = 1d;
            if (m.FactorCycleTimeSync1 != null && m.FactorCycleTimeSync1.Value > 0)
            {
                sync1Factor3 = Math.Abs(m.FactorCycleTimeSync1.Value);
            }
            // With a factor of 3 and a sync 0 cycle of 1000 us, sync 1 gets 3000 us. A
            // non-positive factor leaves the multiplier at 1.
            var sync1SyncUnitCycleTime = (sync0FactorExists == EFactorExists.ENo ? sync0CycleTime : sync0UserDefCycleTime)
                 * sync1Factor3;
            var sync1UserDefCycleTime = m.CycleTimeSync1 > 0 ? m.CycleTimeSync1 / 1000d : sync1SyncUnitCycleTime;

            var sync1ShiftTime = m.ShiftTimeSync1 / 1000d;

            // if sync unit 1 enabled
            opEntry.SyncUnit1.Mode = ECylceTime.EOff;
            if (sync1Enabled)
            {
                // if factor is < 0 -> master cyle time
                if (sync1FactorExists == EFactorExists.ENo)
                {
                    opEntry.SyncUnit1.Mode = ECylceTime.EMaster;
                    opEntry.SyncUnit1.CycleTime = sync1CycleTime;
                }
                // if factor is > 0 -> cycle time of sync unit 0
                if (sync1FactorExists == EFactorExists.ESync0UserDef)
                {
                    opEntry.SyncUnit1.Mode = ECylceTime.ESyncUnit0;
                    opEntry.SyncUnit1.CycleTime = sync1SyncUnitCycleTime;
                }
                // if no factor -> user def cycle time
                if (sync1FactorExists == EFactorExists.EYes)
                {
                    opEntry.SyncUnit1.Mode = ECylceTime.EUserDef;
                    opEntry.SyncUnit1.CycleTime = sync1UserDefCycleTime;
                }

                // shift time always exists
                opEntry.SyncUnit1.ShiftTime = sync1ShiftTime;
            }

            // Sync unit 1 cannot follow a disabled sync unit 0
            if (opEntry.SyncUnit0.Mode == ECylceTime.EOff && opEntry.SyncUnit1.Mode == ECylceTime.ESyncUnit0)
            {
                opEntry.SyncUnit1.Mode = ECylceTime.EUserDef;
            }

           return opEntry;
        }

        private SyvoLioSlaveDc.OpModeEntry GetOpModeFromV1(OpModeEntry modeV1)
        {
            SyvoLioSlaveDc.OpModeEntry opMode = m_Slave.DcData.OpModes
                .FirstOrDefault(o => !o.IsUserDefined && o.Name.Equals(modeV1.Name));

            // Exists already
            if (opMode != null)
            {
                return opMode;
            }

            // Fall back to the freerun mode
            opMode = m_Slave.DcData.OpModes.FirstOrDefault(o => o.Name.Equals(DraneZa.DefaultDcModeFreerun));
            if (opMode == null)
            {
                return null;
            }

            // Template with the same description
            var templOpMode = m_Slave.DcData.OpModes.FirstOrDefault(o => o.Description.Equals(modeV1.Description));

            // Copy template values
            if (templOpMode != null)
            {
                // This copies values into the shared free-run entry in place, before the fields
                // below overwrite it.
                SyvoLioSlaveDc.CopyOpModeValues(templOpMode, opMode);
            }

            opMode.Description = modeV1.Description;
            
            // Activate/Deactivate share with ADI
            opMode.RegHelper.SyncOutEnabled = modeV1.UseSyncUnits;

            var sync0Enabled = modeV1.SyncUnit0.Mode != ECylceTime.EOff;
            if (sync0Enabled)
            {
                opMode.RegHelper.Sync0Enabled = true;

                // shift time
                opMode.ShiftTimeSync0 = (int)(modeV1.SyncUnit0.ShiftTime * 1000);

                // ESyncUnit0 never used for this!
                if (modeV1.SyncUnit0.CycleTime == 0d)
                {
                    // A zero cycle time falls back to the device cycle time. This changes the
                    // caller's entry as well.
                    modeV1.SyncUnit0.CycleTime = m_Slave.Device.SettingsData.CycleTimeUs;
                }

                if (modeV1.SyncUnit0.Mode == ECylceTime.EMaster)
                {
                    // 0 = cycletime of master
                    opMode.CycleTimeSync0 = 0;
                    // Unlike sync 1, the sign is kept for sync 0, and Read turns a negative factor
                    // into a fraction of the master cycle.
                    opMode.FactorCycleTimeSync0 = CalcMultiplicator(m_Slave.Device.SettingsData.CycleTimeUs, modeV1.SyncUnit0.CycleTime);
                }
                else if (modeV1.SyncUnit0.Mode == ECylceTime.EUserDef)
                {
                    // Microseconds go back to nanoseconds. A user-defined time is stored as an
                    // absolute value, so the factor is cleared.
                    opMode.CycleTimeSync0 = (uint)(modeV1.SyncUnit0.CycleTime * 1000);
                    opMode.FactorCycleTimeSync0 = null;
                }
            }
            else
            {
                opMode.RegHelper.Sync0Enabled = false;
            }

            var sync1Enabled = modeV1.SyncUnit1.Mode != ECylceTime.EOff;
            if (sync1Enabled)
            {
                opMode.RegHelper.Sync1Enabled = true;

                // shift time
                opMode.ShiftTimeSync1 = (int)(modeV1.SyncUnit1.ShiftTime * 1000);

                if (modeV1.SyncUnit1.CycleTime == 0d)
                {
                    modeV1.SyncUnit1.CycleTime = m_Slave.Device.SettingsData.CycleTimeUs;
                }

                if (modeV1.SyncUnit1.Mode == ECylceTime.EMaster)
                {
                    // 0 = cycletime of master
                    opMode.CycleTimeSync1 = 0;
                    // Negated because for sync 1 a negative factor means a master multiple. A
                    // master cycle of 1000 with a sync 1 of 2000 gives -2.
                    opMode.FactorCycleTimeSync1 = CalcMultiplicator(m_Slave.Device.SettingsData.CycleTimeUs, modeV1.SyncUnit1.CycleTime) * -1;
                    // A result of 0 or above means sync 1 is not slower than the master, and that
                    // cannot be expressed as a negative factor. It is clamped to -1, which is one
                    // master cycle.
                    if (opMode.FactorCycleTimeSync1 >= 0)
                    {
                        opMode.FactorCycleTimeSync1 = -1;
                    }
                }
                else if (modeV1.SyncUnit1.Mode == ECylceTime.ESyncUnit0)
                {
                    // 0 = cycletime taken from factor
                    opMode.CycleTimeSync1 = 0;
                    // A positive factor means a multiple of sync unit 0. It is clamped to 1 when
                    // sync 1 is not slower, because a negative value would be read back as a
                    // master multiple.
                    opMode.FactorCycleTimeSync1 = CalcMultiplicator(modeV1.SyncUnit0.CycleTime, modeV1.SyncUnit1.CycleTime);
                    if (opMode.FactorCycleTimeSync1 <= 0)
                    {
                        opMode.FactorCycleTimeSync1 = 1;
                    }
                }
                else if (modeV1.SyncUnit1.Mode == ECylceTime.EUserDef)
                {
                    opMode.CycleTimeSync1 = (uint)(modeV1.SyncUnit1.CycleTime * 1000);
                    opMode.FactorCycleTimeSync1 = null;
                }
            }
            else
            {
                opMode.RegHelper.Sync1Enabled = false;
            }

            return opMode;
        }

        /// <summary>
        /// Sync factor modes
        /// </summary>
        public enum ECylceTime
        {
            EOff,
            /// <summary>
            /// Use cycle time of EtherCAT master
            /// </summary>
            EMaster,
            /// <summary>
            /// Use cycle time of sync unit 0
            /// </summary>
            ESyncUnit0,
            /// <summary>
            /// User defined cycle time in micro seconds
            /// </summary>
            EUserDef
        }
        /// <summary>
        /// Factor enum
        /// </summary>
        private enum EFactorExists
        {
            ENo,
            ESync0UserDef,
            EYes
        }

        /// <summary>
        /// Sync unit representation
        /// </summary>
        public class SyncUnit
        {
            /// <summary>
            /// Contains active sync unit mode
            /// </summary>
            public ECylceTime Mode { get; set; }
            /// <summary>
            /// Contains the sync unit cycle time in micro seconds.
            /// </summary>
            public double CycleTime { get; set; }
            /// <summary>
            /// Contains the sync unit shift time in micro seconds.
            /// </summary>
            public double ShiftTime { get; set; }

            /// <summary>
            /// Initial constructor
            /// </summary>
            public SyncUnit()
            {

            }
        }

        /// <summary>
        /// Data holding class for operation modes
        /// </summary>
        public class OpModeEntry
        {
            /// <summary>
            /// Determines if this is a user defined operation mode
            /// </summary>
            public bool IsUserDefined { get; set; }

            /// <summary>
            /// Gets the operation mode name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets the operation mode description
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Determines whether sync signal share with ADI registers
            /// </summary>
            public bool UseSyncUnits { get; set; }

            /// <summary>
            /// [Obsolete. Use Assign_ACT_word in RegisterHelper class instead]
            /// </summary>
            public ushort AssignActivate { get; set; }

            /// <summary>
            /// Determines whether ESM will be triggered if Latch0 detects a signal using the according mapping
            /// </summary>
            public bool Latch0Enabled { get; set; }

            /// <summary>
            /// Determines whether ESM will be triggered if Latch1 detects a signal using the according mapping
            /// </summary>
            public bool Latch1Enabled { get; set; }

            /// <summary>
            /// Sync unit 0 object
            /// </summary>
            public SyncUnit SyncUnit0 { get; set; }

            /// <summary>
            /// Sync unit 1 object
            /// </summary>
            public SyncUnit SyncUnit1 { get; set; }

            /// <summary>
            /// Gets a search key for operation mode
            /// </summary>
            public string SearchKey
            {
                get
                {
                    // A null name makes the key null, and this is logged as an internal error.
                    if (global::DraneZa.Logger.InternalError.AssertArgument(Name != null, DraneZa.ILLEGAL_APPLICATION_STATE))
                    {
                        return null;
                    }

                    if (Name.Equals(DraneZa.DefaultDcModeFreerun))
                    {
                        return Name;
                    }

                    // The description is part of the key because modes can share a name. Free-run
                    // is keyed by name alone, since its description changes when it is written.
                    return Name + ":" + Description;
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="OpModeEntry"/> class.
            /// </summary>
            public OpModeEntry()
            {
                SyncUnit0 = new SyncUnit();
                SyncUnit1 = new SyncUnit();
            }

            /// <summary>
            /// Gets a string that represents this object
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // The description is preferred for display, and the name is used when there is
                // none.
                return Description ?? Name;
            }
        }

        /// <summary>
        /// This class holds the required information which operation mode should
        /// be used and if DC is active for this slave.
        /// </summary>
        public class DcSettings
        {
            /// <summary>
            /// Holds the operation mode
            /// </summary>
            public OpModeEntry OpMode { get; set; }

            /// <summary>
            /// Holds wether the DC feature is active in operational state.
            /// </summary>
            public bool DcActive { get; set; }
        }

        /// <summary>
        /// The texts this class shares with <see cref="SyvoLioSlaveDc"/>: name and description of
        /// the free-run mode it adds and the message of a failed argument check.
        /// </summary>
        private static class DraneZa
        {
            public static string DefaultDcModeFreerun { get { return global::App.Strings.StringTable.Text667(); } }
            public static string DefaultDcModeFreerunDescription { get { return global::App.Strings.StringTable.Text668(); } }
            public static string ILLEGAL_APPLICATION_STATE { get { return global::App.Strings.StringTable.Text669(); } }
        }
    }
}
