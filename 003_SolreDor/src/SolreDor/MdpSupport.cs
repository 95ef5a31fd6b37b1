using System.Collections;
using System.Collections.Generic;
using App.Configuration;
using App.Options;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    /// <summary>
    /// Modular device profile (MDP) data of a slave configuration: whether the slave has slots, the
    /// slot configuration, the CoE start-up commands and the init commands of the plugged modules.
    /// </summary>
    internal class MdpSupport
    {
        private readonly LayoutItem _config;
        private MdpConfiguration _mdpConfiguration;

        public MdpSupport(LayoutItem config)
        {
            _config = config;
            StartupConfig = new MdpStartupConfig(config);
            SlotInitCl = new MdpSlotInitCommands(config);
        }

        /// <summary>
        /// True if the slave describes slots and modules.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                var deviceCategory = _config.CurrentDeviceCategory;
                return deviceCategory != null && deviceCategory.HasMdpConfigData;
            }
        }

        /// <summary>
        /// Slot configuration, null if the slave has no slots.
        /// </summary>
        public MdpConfiguration MDP_Configuration
        {
            get
            {
                if (_mdpConfiguration == null && IsSupported && _config.CurrentDeviceCategory.MdpSlots != null)
                {
                    _mdpConfiguration = new MdpConfiguration(_config.CurrentDeviceCategory.MdpSlots);
                }
                return _mdpConfiguration;
            }
        }

        public MdpStartupConfig StartupConfig { get; private set; }

        public MdpSlotInitCommands SlotInitCl { get; private set; }
    }

    /// <summary>
    /// The slot descriptions of a modular slave with their default index increments, and the way
    /// the slot configuration is downloaded.
    /// </summary>
    internal class MdpConfiguration : IEnumerable<SlaveDevice>
    {
        private readonly SyncManagerCollection _slots;

        public MdpConfiguration(SyncManagerCollection slots)
        {
            _slots = slots;
        }

        /// <summary>
        /// True: object 0x10F3 configures the slots only (plus 0x1C32/0x1C33); false: the PDO
        /// assignment and the init commands of the modules are configured as well.
        /// </summary>
        public bool Value { get; set; }

        /// <summary>
        /// PDO index increment of a slot when the slot description gives none.
        /// </summary>
        public uint DefaultPdoIndexIncrement
        {
            get { return _slots.SlotPdoIncrement ?? 0; }
        }

        /// <summary>
        /// Object index increment of a slot.
        /// </summary>
        public uint AST_AdObAdditionIndex_First
        {
            get { return _slots.SlotIndexIncrement; }
        }

        /// <summary>
        /// Object index increment of a slot group.
        /// </summary>
        public uint SAST_AdObAdditionGroupIndex_First
        {
            get { return _slots.SlotGroupIndexIncrement; }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<SlaveDevice> GetEnumerator()
        {
            return _slots.GetEnumerator();
        }
    }

    /// <summary>
    /// Start-up configuration of a slave.
    /// </summary>
    internal class MdpStartupConfig
    {
        public MdpStartupConfig(LayoutItem config)
        {
            Coe = new MdpCoeCommands(config);
        }

        public MdpCoeCommands Coe { get; private set; }
    }

    /// <summary>
    /// CoE start-up commands of a slave; commands added by the user go into the same list.
    /// </summary>
    internal class MdpCoeCommands
    {
        private readonly LayoutItem _config;
        private readonly List<CoeInitCommand> _empty = new List<CoeInitCommand>();

        public MdpCoeCommands(LayoutItem config)
        {
            _config = config;
        }

        public List<CoeInitCommand> Commands
        {
            get { return _config.PdoConfig.ProfileEntries() ?? _empty; }
        }

        public List<CoeInitCommand> UserCommands
        {
            get { return Commands; }
        }
    }

    /// <summary>
    /// Init commands of the modules plugged into the slots of a slave.
    /// </summary>
    internal class MdpSlotInitCommands
    {
        private readonly LayoutItem _config;

        public MdpSlotInitCommands(LayoutItem config)
        {
            _config = config;
            CoeInitCmd = new List<CoeInitCommand>();
        }

        public List<CoeInitCommand> CoeInitCmd { get; private set; }

        /// <summary>
        /// Collects the init commands of the modules in the slot/module list again.
        /// </summary>
        public void Update()
        {
            CoeInitCmd.Clear();
            foreach (var pair in _config.PdoConfig.SlotModuleList)
            {
                var profile = pair.Profile();
                if (profile == null) continue;
                CoeInitCmd.AddRange(profile.B());
            }
        }
    }
}
