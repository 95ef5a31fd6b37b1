/*
 * The device-wide settings of one configuration (network): options of the process image and
 * frame layout, the dependency update mode, protocols the master lacks, the DC settings, the
 * cyclic tasks, the master sync units and their slave assignments, the trace variables and the
 * master's own init commands. The owning LayoutContext sets Owner; the members that report the
 * slaves, the bus cycle or layout results read them from there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using EniExport;
using SolreDor;

namespace SyvoLioInitDefinitions
{
    internal class DeviceConfigData
    {
        /// <summary>
        /// Switches of the layout. Option1 to Option7 name the same bits in their order; the
        /// report lists them by these names.
        /// </summary>
        [Flags]
        public enum OptionFlag
        {
            None = 0,
            /// <summary>Copy links follow the pruned (linked) order of the topology.</summary>
            LinkedCopyLink = 0x1,
            /// <summary>The frames of a section are not paginated.</summary>
            NoPagination = 0x2,
            /// <summary>The slave count is laid out with the input fields, not the output ones.</summary>
            SlaveCountInInputs = 0x4,
            /// <summary>DC of the slaves is activated by the application, not at start-up.</summary>
            DcManualActivation = 0x8,
            DcSyncMode0 = 0x10,
            DcSyncMode1 = 0x20,
            /// <summary>Frames are sent as UDP datagrams.</summary>
            UseUdp = 0x40,
            /// <summary>Pagination splits oversized frames instead of shifting commands (ProcessImageMapper).</summary>
            SplitOversized = 0x80,
            /// <summary>Simple networks may be laid out by OptimizedLayoutPass.</summary>
            OptimizedLayout = 0x100,
            SkipPagination = NoPagination,
            Option1 = LinkedCopyLink,
            Option2 = NoPagination,
            Option3 = SlaveCountInInputs,
            Option4 = DcManualActivation,
            Option5 = DcSyncMode0,
            Option6 = DcSyncMode1,
            Option7 = UseUdp,
        }

        /// <summary>
        /// What a dependency update leaves out; same values as SyvoLioDevice.EUpdateDependencyMode.
        /// </summary>
        [Flags]
        public enum DependencyMode
        {
            Default = 0x0,
            NoVerifications = 0x1,
            NoProcessImage = 0x2,
        }

        /// <summary>
        /// How the process data of the frame groups is arranged: in one block, alternating by
        /// direction, combined, or grouped by sync unit.
        /// </summary>
        public enum LayoutMode
        {
            Default = 0,
            Alternate = 1,
            Combined = 2,
            Grouped = 3,
        }

        private readonly Bitness dcSettings = new Bitness();
        private readonly List<SlaveIdentity> tasks = new List<SlaveIdentity>();
        private readonly List<MasterSyncUnit2> taskEntries = new List<MasterSyncUnit2>();
        private readonly List<SyncUnitPair2> syncUnitPairs = new List<SyncUnitPair2>();
        private readonly List<VersionInfo> traceVariables = new List<VersionInfo>();
        private readonly List<InitCmdData> initCommands = new List<InitCmdData>();

        public DeviceConfigData()
        {
            InitCmdRetries = 3u;
        }

        /// <summary>The configuration these settings belong to.</summary>
        public LayoutContext Owner { get; set; }

        #region Identification

        public string Description { get; set; }

        public string Version { get; set; }

        /// <summary>Name of the configuration (the owner's name).</summary>
        public string GetName()
        {
            return Owner != null ? Owner.GetName() : string.Empty;
        }

        public string GetDescription()
        {
            return Description;
        }

        public string GetVersion()
        {
            return Version;
        }

        #endregion

        #region Options

        public OptionFlag Options { get; set; }

        public OptionFlag GetOptionFlags()
        {
            return Options;
        }

        /// <summary>True if any bit of flag is set.</summary>
        public bool HasFlag(OptionFlag flag)
        {
            return (Options & flag) != 0;
        }

        public bool HasOption(OptionFlag flag)
        {
            return HasFlag(flag);
        }

        public bool IsSet(OptionFlag flag)
        {
            return HasFlag(flag);
        }

        public void SetOption(OptionFlag flag, bool set)
        {
            Options = set ? (Options | flag) : (Options & ~flag);
        }

        public bool UseUdp
        {
            get { return HasFlag(OptionFlag.UseUdp); }
            set { SetOption(OptionFlag.UseUdp, value); }
        }

        public LayoutMode Layout { get; set; }

        public LayoutMode GetLayoutMode()
        {
            return Layout;
        }

        /// <summary>Bit fields are aligned to words (16 bits) instead of bytes.</summary>
        public bool UseWordAlignment { get; set; }

        /// <summary>The slave status field is left out of the image.</summary>
        public bool SkipSlaveStatus { get; set; }

        /// <summary>The image size is rounded up to a whole number of frames.</summary>
        public bool AlignImageSize { get; set; }

        public bool UsesMailboxDefaults()
        {
            return AlignImageSize;
        }

        /// <summary>Every sync unit starts on a byte boundary.</summary>
        public bool ForceByteAlignment { get; set; }

        /// <summary>Retries of the generated init commands.</summary>
        public uint InitCmdRetries { get; set; }

        public uint b()
        {
            return InitCmdRetries;
        }

        #endregion

        #region Dependency update

        public DependencyMode UpdateMode { get; set; }

        public bool IsSet(DependencyMode mode)
        {
            return (UpdateMode & mode) != 0;
        }

        /// <summary>Mailbox protocols the master doesn't support.</summary>
        public SyvoLioDevice.EProtocols UnsupportedProtocols { get; set; }

        public bool IsSet(SyvoLioDevice.EProtocols protocol)
        {
            return (UnsupportedProtocols & protocol) != 0;
        }

        /// <summary>Features of the process image layout (protocol headers, VLAN tag, ...).</summary>
        public SyvoLioDevice.SettingsProcessImageLayout ProcessImageLayout { get; set; }

        public bool IsSet(SyvoLioDevice.SettingsProcessImageLayout feature)
        {
            return (ProcessImageLayout & feature) != 0;
        }

        #endregion

        #region Bus cycle and distributed clocks

        /// <summary>Bus cycle time in µs (the owner's).</summary>
        public uint GetCycleTime()
        {
            return Owner != null ? Owner.CycleTimeUs : 0u;
        }

        /// <summary>DC settings of the master.</summary>
        public Bitness Width
        {
            get { return dcSettings; }
        }

        public Bitness GetDcInfo()
        {
            return dcSettings;
        }

        public Bitness GetDcSettings()
        {
            return dcSettings;
        }

        #endregion

        #region Tasks and sync units

        /// <summary>
        /// The cyclic tasks: Description is the task id, VendorId the cycle time in µs and
        /// ProductCode the cycle frequency. Each task gets a section of the image and a master
        /// sync unit.
        /// </summary>
        public List<SlaveIdentity> Identities
        {
            get { return tasks; }
        }

        public List<SlaveIdentity> GetAllTasks()
        {
            return tasks;
        }

        public List<SlaveIdentity> GetGroups()
        {
            return tasks;
        }

        public List<SlaveIdentity> G()
        {
            return tasks;
        }

        /// <summary>Master sync units defined by the user.</summary>
        public List<MasterSyncUnit2> TaskEntries
        {
            get { return taskEntries; }
        }

        public List<MasterSyncUnit2> GetAllSmuConfigs()
        {
            return taskEntries;
        }

        public List<MasterSyncUnit2> g()
        {
            return taskEntries;
        }

        /// <summary>Assignments of slave sync units to master sync units.</summary>
        public List<SyncUnitPair2> SyncUnitPairs
        {
            get { return syncUnitPairs; }
        }

        public List<SyncUnitPair2> GetAllSyncUnitPairs()
        {
            return syncUnitPairs;
        }

        public List<SyncUnitPair2> H()
        {
            return syncUnitPairs;
        }

        /// <summary>
        /// The owner's laid-out process image, null while no layout pass has completed; the
        /// generated sync units below come from it.
        /// </summary>
        public ModuleLayout Config
        {
            get { return (Owner != null && Owner.Result.Strategy != null) ? Owner.Result : null; }
        }

        /// <summary>Master sync units of the last layout (generated and user defined).</summary>
        public IEnumerable<MasterSyncUnitEntry> MasterSyncUnits
        {
            get { return Config != null ? Config.E().Select(m => new MasterSyncUnitEntry(m)) : new List<MasterSyncUnitEntry>(); }
        }

        /// <summary>Slave sync unit assignments of the last layout.</summary>
        public IEnumerable<SyncUnitPair2> SlaveSyncUnits
        {
            get { return Config != null ? Config.F() : new List<SyncUnitPair2>(); }
        }

        #endregion

        #region Trace variables

        /// <summary>Variables traced by the master; BuildNumber is the bit size.</summary>
        public List<VersionInfo> ExternalVersions
        {
            get { return traceVariables; }
        }

        public List<VersionInfo> EcLoggingVariables
        {
            get { return traceVariables; }
        }

        public List<VersionInfo> GetTraceVariables()
        {
            return traceVariables;
        }

        public List<VersionInfo> h()
        {
            return traceVariables;
        }

        /// <summary>
        /// A trace variable with the bit offset the last layout gave it in the image.
        /// </summary>
        public class TraceVariable
        {
            public TraceVariable(VersionInfo data, uint bitOffset)
            {
                Data = data;
                BitOffset = bitOffset;
            }

            public VersionInfo Data { get; private set; }

            public uint BitOffset { get; private set; }
        }

        /// <summary>
        /// The trace variables in their order, each with its offset in the owner's laid-out image
        /// (0 while it has none).
        /// </summary>
        public IEnumerable<TraceVariable> AllVariables
        {
            get
            {
                List<ExternalRef> placed = Owner != null ? Owner.Result.ExternalRefs : new List<ExternalRef>();
                foreach (VersionInfo variable in traceVariables)
                {
                    ExternalRef reference = placed.FirstOrDefault(r => ReferenceEquals(r.Info, variable));
                    yield return new TraceVariable(variable, reference != null ? reference.Offset : 0u);
                }
            }
        }

        #endregion

        #region Master and slaves

        /// <summary>Init commands of the master itself.</summary>
        public List<InitCmdData> InitCommands
        {
            get { return initCommands; }
        }

        public List<InitCmdData> GetInitCommands()
        {
            return initCommands;
        }

        /// <summary>The slave configurations (the owner's, in station order).</summary>
        public List<LayoutItem> GetSlaves()
        {
            return Owner != null ? Owner.GetItems() : new List<LayoutItem>();
        }

        #endregion
    }
}
