/*
 * The configuration of one device (network): its slave configurations in station order, the
 * device settings (DeviceConfigData), the copy links, the bus cycle, the ESI configuration that
 * the slaves' descriptions belong to, and the process image laid out by the current layout pass.
 * The ESI parser's notifications reach the application through the engine created here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Layout;
using Configuration;
using EniExport;
using SolreDor;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;

namespace App.Configuration
{
    internal class LayoutContext
    {
        private readonly List<LayoutItem> items = new List<LayoutItem>();

        private readonly List<CopyLinkEntry> copyLinks = new List<CopyLinkEntry>();

        private readonly DeviceConfigData settings = new DeviceConfigData();

        private readonly EcEsiConfigDevice esiDevice;

        private ModuleLayout processData = new ModuleLayout();

        /// <summary>Process data devices of the slaves in the current layout.</summary>
        private readonly Dictionary<LayoutItem, LayoutDevice> devices = new Dictionary<LayoutItem, LayoutDevice>();

        /// <summary>The pass that lays out the process image; ProcessImageBuilder unless replaced.</summary>
        private LayoutPassBase pass;

        /// <summary>Slave chosen as DC reference clock, null while none is chosen.</summary>
        private InitCommandBuilder referenceClock;

        public LayoutContext(SolreDorApp app)
        {
            this.AppInstance = app;
            this.settings.Owner = this;
            EcEsiEngineApp engine = new EcEsiEngineApp();
            if (app != null)
            {
                engine.AddNotification(app.HandleEsiEngineNotification);
            }

            this.esiDevice = engine.CreateConfigDevice();
            this.Name = string.Empty;
            this.pass = new ProcessImageBuilder(this);
        }

        #region Application

        public SolreDorApp AppInstance { get; set; }

        public SolreDorApp App
        {
            get { return AppInstance; }
        }

        public SolreDorApp EsiDefinitions
        {
            get { return AppInstance; }
        }

        public SolreDorApp Log
        {
            get { return AppInstance; }
        }

        public SolreDorApp Reporter
        {
            get { return AppInstance; }
        }

        public SolreDorApp GetNotifier()
        {
            return AppInstance;
        }

        public SolreDorApp daq()
        {
            return AppInstance;
        }

        public string Name { get; set; }

        public string GetName()
        {
            return Name;
        }

        #endregion

        #region ESI configuration

        public EcEsiConfigDevice DeviceConfiguration
        {
            get { return esiDevice; }
        }

        public EcEsiConfigDevice EsiDevice
        {
            get { return esiDevice; }
        }

        #endregion

        #region Slaves

        /// <summary>The slave configurations in station order.</summary>
        public List<LayoutItem> b()
        {
            return items;
        }

        public List<LayoutItem> GetItems()
        {
            return items;
        }

        public List<LayoutItem> SlaveConfigs
        {
            get { return items; }
        }

        public IEnumerable<LayoutItem> Items
        {
            get { return items; }
        }

        /// <summary>The slave settings of all slaves, in station order.</summary>
        public IEnumerable<InitCommandBuilder> Slaves
        {
            get { return items.Select(item => item.Slave); }
        }

        public LayoutContext Topology
        {
            get { return this; }
        }

        public InitCommandBuilder ReferenceClock
        {
            get { return referenceClock; }
        }

        public void SetReferenceClock(InitCommandBuilder slave)
        {
            referenceClock = slave;
        }

        #endregion

        #region Device settings

        public DeviceConfigData GetGlobal()
        {
            return settings;
        }

        public DeviceConfigData c()
        {
            return settings;
        }

        public DeviceConfigData GetConfig()
        {
            return settings;
        }

        public DeviceConfigData GetConfigData()
        {
            return settings;
        }

        public DeviceConfigData Config
        {
            get { return settings; }
        }

        public DeviceConfigData ConfigData
        {
            get { return settings; }
        }

        public DeviceConfigData Settings
        {
            get { return settings; }
        }

        public DeviceConfigData Options
        {
            get { return settings; }
        }

        public DeviceConfigData EcLogging
        {
            get { return settings; }
        }

        #endregion

        #region Cycle

        public LayoutContext Master
        {
            get { return this; }
        }

        /// <summary>Bus cycle time in microseconds.</summary>
        public uint CycleTimeUs { get; set; }

        /// <summary>Bus cycle frequency; when set it decides the cycle time (see CycleTimeInfo).</summary>
        public uint? CycleTimeFactor { get; set; }

        public uint GetCycleTimeUs()
        {
            return CycleTimeUs;
        }

        /// <summary>The tasks: Description is the task id, VendorId the cycle time in µs and
        /// ProductCode the cycle frequency.</summary>
        public List<SlaveIdentity> CycleDefinitions
        {
            get { return settings.GetAllTasks(); }
        }

        /// <summary>Retries of the generated init commands.</summary>
        public uint Retries
        {
            get { return settings.InitCmdRetries; }
        }

        public Bitness DcSettings
        {
            get { return settings.GetDcInfo(); }
        }

        /// <summary>
        /// Id of the task that runs the slave: the task of the master sync unit that the slave's
        /// first sync-unit pair is assigned to; 0 when the slave has none or the id is no number.
        /// </summary>
        public uint GetCycleId(LayoutItem item)
        {
            if (item == null)
            {
                return 0u;
            }

            uint address = item.b().a();
            SyncUnitPair2 pair = settings.GetAllSyncUnitPairs().FirstOrDefault(p => p.SlaveAddress == address);
            if (pair == null)
            {
                return 0u;
            }

            MasterSyncUnit2 unit = settings.GetAllSmuConfigs().FirstOrDefault(m => m.Su == pair.Su);
            uint id;
            if (unit == null || !uint.TryParse(unit.TaskId, out id))
            {
                return 0u;
            }

            return id;
        }

        /// <summary>
        /// The bus cycle, replaced by the cycle of the slave's task when the slave runs in one.
        /// </summary>
        public SyvoLioDevice.CycleTimeInfo GetCycleTimeInfo(LayoutItem item)
        {
            SyvoLioDevice.CycleTimeInfo cycle = new SyvoLioDevice.CycleTimeInfo(CycleTimeUs, CycleTimeFactor);
            uint cycleId = GetCycleId(item);
            if (cycleId != 0u)
            {
                SlaveIdentity task = CycleDefinitions.FirstOrDefault(t => cycleId.ToString().Equals(t.Description));
                if (task != null)
                {
                    cycle.Update(task.VendorId, task.ProductCode);
                }
            }

            return cycle;
        }

        public uint GetCycleTime(LayoutItem item)
        {
            return GetCycleTimeInfo(item).CycleTimeUs;
        }

        #endregion

        #region Copy links

        /// <summary>Copy links defined on the device itself.</summary>
        public List<CopyLinkEntry> CopyLinks
        {
            get { return copyLinks; }
        }

        /// <summary>The device's copy links followed by those of each slave, in station order.</summary>
        public IEnumerable<CopyLinkEntry> GetAllCopyLinks()
        {
            return copyLinks.Concat(items.SelectMany(item => item.b().PendingItems()));
        }

        public IEnumerable<CopyLinkEntry> D()
        {
            return GetAllCopyLinks();
        }

        #endregion

        #region Process image

        /// <summary>The process image laid out by the last rebuild.</summary>
        public ModuleLayout ProcessData
        {
            get { return processData; }
            set { processData = value ?? new ModuleLayout(); }
        }

        public ModuleLayout Result
        {
            get { return processData; }
        }

        public ModuleLayout Layout
        {
            get { return processData; }
        }

        public ModuleLayout C()
        {
            return processData;
        }

        public ModuleLayout GetLayout()
        {
            return processData;
        }

        public ModuleLayout GetProject()
        {
            return processData;
        }

        /// <summary>The cyclic frames of all sections of the process image.</summary>
        public List<CyclicFrameSource> GetCyclicFrames()
        {
            List<CyclicFrameSource> frames = new List<CyclicFrameSource>();
            if (processData.Markers != null)
            {
                foreach (SectionLayout section in processData.Markers)
                {
                    frames.AddRange(section.Frames);
                }
            }

            return frames;
        }

        /// <summary>True while the rebuild that precedes writing the ENI file runs.</summary>
        public bool IsFinalRebuild { get; set; }

        /// <summary>The context hosts its layout pass.</summary>
        public LayoutContext GetPassHost()
        {
            return this;
        }

        public LayoutPassBase GetPass()
        {
            return pass;
        }

        public void SetPass(LayoutPassBase value)
        {
            pass = value ?? new ProcessImageBuilder(this);
        }

        /// <summary>Drops the laid-out process image; it has no strategy until the next rebuild.</summary>
        /// <summary>The sections of the laid-out process image.</summary>
        public List<SectionLayout> GetSections()
        {
            return processData.Sections;
        }

        public void ResetLayout()
        {
            processData = new ModuleLayout();
            devices.Clear();
        }

        /// <summary>
        /// The process data device of a slave in the current layout, created on first use; the
        /// devices are dropped with the layout.
        /// </summary>
        public LayoutDevice GetDevice(LayoutItem item)
        {
            LayoutDevice device;
            if (!devices.TryGetValue(item, out device))
            {
                device = new LayoutDevice(item);
                devices.Add(item, device);
            }
            return device;
        }

        /// <summary>
        /// Lays the process image out again with the current pass; the pass becomes the strategy
        /// of the new image only when it completes.
        /// </summary>
        public void Rebuild()
        {
            ResetLayout();
            if (pass.IsReady())
            {
                processData.Strategy = pass;
            }
        }

        #endregion
    }
}
