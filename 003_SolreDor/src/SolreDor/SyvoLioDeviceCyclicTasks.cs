/*
 * Keeps an editable copy of a device's master sync units and sync-unit pairs and moves it to and
 * from the device configuration. Read fills MasterSyncUnits from Config.TaskEntries and
 * SyncUnitPairs from Config.SyncUnitPairs, adding bit sizes and the lowest command offset from
 * ConfigDevice.Options when present. Write replaces both config lists from the given lists, then
 * calls UpdateDependencies unless told to skip it. ChangeSlaveSu edits one pair and writes
 * everything back. The ReadGenerated methods read ConfigDevice.Options instead and by default keep
 * only ids below UserDefinedSyncUnitId; GenerateMsuId uses this to pick the next id.
 */
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using App.Layout;
using App.Strings;
using EniExport;

namespace SolreDor
{
    public class SyvoLioDeviceCyclicTasks
    {
        /// <summary>
        /// Sync unit ids below this value are reserved for the values generated automatically by this class.
        /// </summary>
        public const int UserDefinedSyncUnitId = 1000;

        /// <summary>
        /// Default sync unit id of the task.
        /// </summary>
        public const int GeneratedSyncUnitId = 10;

        public const string DefaultSyncUnitNamePerTask = "Default";

        /// <summary>
        /// Plain data holder for one master sync unit. Only CreateMasterSyncUnitFromObject fills
        /// EcMasterSyncUnitObject; units built by Read leave it null.
        /// </summary>
        public class MasterSyncUnit
        {
            public ushort SyncUnitId { get; set; }
            public string TaskId { get; set; }
            public string Name { get; set; }
            public bool UseFixedOffsets { get; set; }
            public uint InputOffset { get; set; }
            public uint OutputOffset { get; set; }
            public uint InputSize { get; set; }
            public uint OutputSize { get; set; }
            public uint CmdOffset { get; set; }
            
            public object EcMasterSyncUnitObject { get; set; }

            /// <summary>
            /// Explicit cast: null stays null, but an object of any type other than
            /// MasterSyncUnitEntry throws InvalidCastException.
            /// </summary>
            internal MasterSyncUnitEntry EcMasterSyncUnit
            {
                get { return (MasterSyncUnitEntry)EcMasterSyncUnitObject; }
            }
        }

        /// <summary>
        /// Links master sync unit id SyncUnit to the slave sync unit SlaveSu of the slave at
        /// SlaveAddress.
        /// </summary>
        public class SyncUnitPair
        {
            public uint SyncUnit { get; set; }
            public uint SlaveAddress { get; set; }
            public int SlaveSu { get; set; }
        }

        public List<MasterSyncUnit> MasterSyncUnits { get; set; }
        public List<SyncUnitPair> SyncUnitPairs { get; set; }

        private readonly SyvoLioDevice _device;

        /// <summary>
        /// Private, so instances come only from Create, which checks the device first.
        /// </summary>
        private SyvoLioDeviceCyclicTasks(SyvoLioDevice d)
        {
            _device = d;
            MasterSyncUnits = new List<MasterSyncUnit>();
            SyncUnitPairs = new List<SyncUnitPair>();
        }

        public static SyvoLioDeviceCyclicTasks Create(SyvoLioDevice device)
        {
            // Returns null instead of an instance when AssertArgument returns true for a missing
            // device.
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.GetString246()))
                return null;
            return new SyvoLioDeviceCyclicTasks(device);
        }
        
        public bool Read()
        {
            // Copies the entries into a new list, so the loop walks a snapshot of
            // Config.TaskEntries.
            var entries = new List<MasterSyncUnit2>();
            entries.AddRange(_device.ConfigDevice.Config.TaskEntries);

            MasterSyncUnits.Clear();
            for (int i = 0; i < entries.Count; i++)
            {
                var entry = entries[i];
                var mu = CreateMasterSyncUnit(entry);
                if (_device.ConfigDevice.Options != null)
                {
                    // Finds the computed unit whose Config is this entry, compared with ==.
                    // Without a match, InputSize, OutputSize and CmdOffset stay 0.
                    var msu = _device.ConfigDevice.Options.MasterSyncUnits.FirstOrDefault(d => d.Config == entry);
                    if (msu != null)
                    {
                        // InBitSize and OutBitSize are stored as they are, so InputSize and
                        // OutputSize hold bit counts here.
                        mu.InputSize = msu.InBitSize;
                        mu.OutputSize = msu.OutBitSize;
                        // CmdOffset becomes the smallest offset among the unit's complete-access
                        // commands; for example, offsets 40, 12 and 28 give 12.
                        if (msu.CompleteAccessCmds.Count > 0)
                            mu.CmdOffset = msu.CompleteAccessCmds.Min(d => d.Cmd.Offset.Data);
                    }
                }
                MasterSyncUnits.Add(mu);
            }

            SyncUnitPairs.Clear();
            foreach (var syncUnitPair in _device.ConfigDevice.Config.SyncUnitPairs)
            {
                var pair = new SyncUnitPair
                {
                    SyncUnit = syncUnitPair.Su,
                    SlaveAddress = syncUnitPair.SlaveAddress,
                    SlaveSu = syncUnitPair.SlaveSu
                };
                SyncUnitPairs.Add(pair);
            }
            // Always returns true; nothing in this method reports failure.
            return true;
        }

        /// <summary>
        /// Both lists must be non-null. They are stored by reference, so later edits to the
        /// caller's lists also change MasterSyncUnits and SyncUnitPairs.
        /// </summary>
        public bool Write(List<MasterSyncUnit> masterSyncUnits, List<SyncUnitPair> syncUnitPairs, bool skipUpdateDependencies = false)
        {
            MasterSyncUnits = masterSyncUnits;
            SyncUnitPairs = syncUnitPairs;

            // The config lists are cleared and rebuilt, so entries missing from the given lists
            // are dropped. Only id, task, name, the fixed-offset flag and the two offsets are
            // written; InputSize, OutputSize and CmdOffset are not stored.
            _device.ConfigDevice.Config.TaskEntries.Clear();
            if (MasterSyncUnits.Count > 0)
            {
                foreach (var muSyncUnit in MasterSyncUnits)
                {
                    var list = _device.ConfigDevice.Config.TaskEntries;
                    var entry = new MasterSyncUnit2();
                    entry.Su = muSyncUnit.SyncUnitId;
                    entry.Task = muSyncUnit.TaskId;
                    entry.Name = muSyncUnit.Name;
                    entry.ReservedSyncUnitSignLen = muSyncUnit.UseFixedOffsets;
                    entry.ReservedSyncUnitInputOffset = muSyncUnit.InputOffset;
                    entry.ReservedSyncUnitOutputOffset = muSyncUnit.OutputOffset;
                    list.Add(entry);
                }
            }

            _device.ConfigDevice.Config.SyncUnitPairs.Clear();

            if (SyncUnitPairs.Count > 0)
            {
                foreach (var slaveSyncUnit in SyncUnitPairs)
                {
                    var list = _device.ConfigDevice.Config.SyncUnitPairs;
                    var pair = new SyncUnitPair2();
                    pair.Su = slaveSyncUnit.SyncUnit;
                    pair.SlaveAddress = slaveSyncUnit.SlaveAddress;
                    pair.SlaveSu = slaveSyncUnit.SlaveSu;
                    list.Add(pair);
                }
            }

            // UpdateDependencies runs after both config lists are rebuilt. Callers that pass
            // skipUpdateDependencies must call it themselves.
            if (!skipUpdateDependencies)
                _device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Sets the SyncUnit of the pair for this slave address and slave sync unit to taskId,
        /// replacing an existing pair or adding a new one, then writes the whole state. Example:
        /// with a pair (5, 1001, 0), a call for the slave at 1001 with su 0 and taskId 12 leaves
        /// (12, 1001, 0).
        /// </summary>
        public void ChangeSlaveSu(SyvoLioSlave slave, int su, uint taskId)
        {
            // Only the first match is removed; any further pairs with the same address and su
            // remain.
            var pair = SyncUnitPairs.FirstOrDefault(d => d.SlaveAddress == slave.Address && d.SlaveSu == su);
            if (pair != null)
                SyncUnitPairs.Remove(pair);

            var slaveSyncUnit = new SyncUnitPair
            {
                SyncUnit = taskId,
                SlaveAddress = slave.Address,
                SlaveSu = su
            };
            SyncUnitPairs.Add(slaveSyncUnit);

            Write(MasterSyncUnits, SyncUnitPairs);
        }

        /// <summary>
        /// Returns an empty list when Options is null. With generatedOnly, ids of
        /// UserDefinedSyncUnitId (1000) and above are skipped. These units carry their entry
        /// object, so GetSlavesOfMasterSyncUnits can resolve their slaves.
        /// </summary>
        public List<MasterSyncUnit> ReadGeneratedMasterSyncUnits(bool generatedOnly = true)
        {
            var masterSyncUnits = new List<MasterSyncUnit>();
            if (_device.ConfigDevice.Options == null)
                return masterSyncUnits;

            foreach (var msuEntry in _device.ConfigDevice.Options.MasterSyncUnits)
            {
                if (!generatedOnly || msuEntry.Config.Su < UserDefinedSyncUnitId)
                {
                    var mu = CreateMasterSyncUnitFromObject(msuEntry);
                    mu.InputSize = msuEntry.InBitSize;
                    mu.OutputSize = msuEntry.OutBitSize;
                    if (msuEntry.CompleteAccessCmds.Count > 0)
                        mu.CmdOffset = msuEntry.CompleteAccessCmds.Min(d => d.Cmd.Offset.Data);
                    masterSyncUnits.Add(mu);
                }
            }

            return masterSyncUnits;
        }

        /// <summary>
        /// Applies the same filtering as ReadGeneratedMasterSyncUnits to Options.SlaveSyncUnits.
        /// </summary>
        public List<SyncUnitPair> ReadGeneratedSyncUnitPairs(bool generatedOnly = true)
        {
            var syncUnitPairs = new List<SyncUnitPair>();
            if (_device.ConfigDevice.Options == null)
                return syncUnitPairs;

            foreach (var subuEntry in _device.ConfigDevice.Options.SlaveSyncUnits)
            {
                if (!generatedOnly || subuEntry.Su < UserDefinedSyncUnitId)
                {
                    var subu = new SyncUnitPair
                    {
                        SlaveAddress = subuEntry.SlaveAddress,
                        SlaveSu = subuEntry.SlaveSu,
                        SyncUnit = subuEntry.Su
                    };
                    syncUnitPairs.Add(subu);
                }
            }

            return syncUnitPairs;
        }

        /// <summary>
        /// The next id is one above the highest generated id (below 1000) but never less than
        /// GeneratedSyncUnitId. No units gives 0 + 1, raised to 10; a highest of 9 gives 10; a
        /// highest of 14 gives 15. Ids of 1000 or more are not counted.
        /// </summary>
        public ushort GenerateMsuId()
        {
            var msus = ReadGeneratedMasterSyncUnits();
            if (msus == null)
                return 0;

            var lastId = msus.Count > 0 ? msus.Max(d => d.SyncUnitId) : 0;
            var newId = lastId + 1;
            return (ushort)((newId > GeneratedSyncUnitId) ? newId : GeneratedSyncUnitId);
        }

        /// <summary>
        /// Returns null when an argument check fails. Returns an empty list when the unit has no
        /// entry object or options, which always holds for units built by Read. Otherwise returns
        /// the device's slaves, in device order, whose SlaveConfig appears in the unit's
        /// Options.SlaveConfigs.
        /// </summary>
        public static List<SyvoLioSlave> GetSlavesOfMasterSyncUnits(SyvoLioDevice device, MasterSyncUnit msu)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.GetString247()))
                return null;
            if (DraneZa.Logger.InternalError.AssertArgument(msu != null, StringTable.GetString248()))
                return null;

            if (msu.EcMasterSyncUnit == null || msu.EcMasterSyncUnit.Options == null)
                return new List<SyvoLioSlave>();

            var slaves = device.Slaves.Where(item =>
                msu.EcMasterSyncUnit.Options.SlaveConfigs.Any(d => d == item.SlaveConfig)
            ).ToList();

            return slaves;
        }

        /// <summary>
        /// Maps a config entry to a MasterSyncUnit without sizes, CmdOffset or entry object. This
        /// is the reverse of the field mapping in Write.
        /// </summary>
        internal static MasterSyncUnit CreateMasterSyncUnit(MasterSyncUnit2 d)
        {
            var mu = new MasterSyncUnit
            {
                SyncUnitId = d.Su,
                TaskId = d.Task,
                Name = d.Name,
                UseFixedOffsets = d.ReservedSyncUnitSignLen,
                InputOffset = d.ReservedSyncUnitInputOffset,
                OutputOffset = d.ReservedSyncUnitOutputOffset
            };
            return mu;
        }

        /// <summary>
        /// Uses the same mapping, read from the entry's Config, and also keeps the entry itself in
        /// EcMasterSyncUnitObject.
        /// </summary>
        internal static MasterSyncUnit CreateMasterSyncUnitFromObject(MasterSyncUnitEntry d)
        {
            var mu = new MasterSyncUnit
            {
                EcMasterSyncUnitObject = d,
                SyncUnitId = d.Config.Su,
                TaskId = d.Config.Task,
                Name = d.Config.Name,
                UseFixedOffsets = d.Config.ReservedSyncUnitSignLen,
                InputOffset = d.Config.ReservedSyncUnitInputOffset,
                OutputOffset = d.Config.ReservedSyncUnitOutputOffset
            };
            return mu;
        }
    }
}
