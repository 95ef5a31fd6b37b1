using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Bus coupler with a terminal bus: every slot holds one terminal whose process data is given
    /// by its module entry (data type and direction). The terminals are mapped in slot order into
    /// one input and one output PDO of the EtherCAT slave.
    /// </summary>
    public class SyvoLioGatewayBk1120 : SyvoLioGateway
    {
        #region Sub Classes

        public class Bk1120Settings
        {
            public bool Activated { get; set; }
        }

        /// <summary>
        /// Catalogue device of a terminal.
        /// </summary>
        public class Bk1120CatalogDevice : CatalogDevice
        {
            public GatewayModuleEntry ModuleEntry { get; set; }
        }

        #endregion

        private const uint MaxSlots = 64;

        // data types of the terminals: name, bit length
        private static readonly Tuple<string, uint>[] DataTypes =
        {
            Tuple.Create("BOOL", 1u),
            Tuple.Create("BYTE", 8u),
            Tuple.Create("WORD", 16u),
            Tuple.Create("DWORD", 32u)
        };

        public Bk1120Settings Settings { get; set; }

        private readonly List<GatewaySlot> _slots;
        private readonly List<GatewayModule> _modules;
        private readonly CatalogCache _catalog;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            return IsGatewayTerminal(slave, EGatewayType.EBk1120, 0x04602C22);
        }

        public SyvoLioGatewayBk1120(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.AddRange(SlotFeatures);

            Settings = new Bk1120Settings();
            _catalog = new CatalogCache(FillCatalog);
            _slots = CreateSlots(MaxSlots);

            _modules = new List<GatewayModule>();
            foreach (var dataType in DataTypes)
            {
                var module = new GatewayModule { Name = dataType.Item1, ModuleEntries = new List<GatewayModuleEntry>() };
                module.ModuleEntries.Add(new GatewayModuleEntry { Name = dataType.Item1 + " In", TerminalName = dataType.Item1, TypeName = "In" });
                module.ModuleEntries.Add(new GatewayModuleEntry { Name = dataType.Item1 + " Out", TerminalName = dataType.Item1, TypeName = "Out" });
                _modules.Add(module);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "BK1120";
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        /// <summary>
        /// Creates the PDO of a terminal.
        /// </summary>
        public static List<SyvoLioSlavePdo.Pdo> GetModulePdos(SyvoLioSlave slave, GatewayModuleEntry moduleEntry)
        {
            var pdos = new List<SyvoLioSlavePdo.Pdo>();
            if (InternalError.AssertArgument(slave != null && moduleEntry != null))
            {
                return pdos;
            }
            var dataType = DataTypes.FirstOrDefault(t => t.Item1.Equals(moduleEntry.TerminalName));
            if (dataType == null)
            {
                return pdos;
            }

            pdos.Add(CreateGatewayPdo(0, moduleEntry.Name, moduleEntry.TypeName == "Out", 1, i => moduleEntry.Name, dataType.Item1, dataType.Item2));
            return pdos;
        }

        /// <summary>
        /// Creates the PDO of the terminal of a catalogue device.
        /// </summary>
        public static List<SyvoLioSlavePdo.Pdo> GetModulePdos(SyvoLioSlave slave, Bk1120CatalogDevice device)
        {
            if (InternalError.AssertArgument(device != null))
            {
                return new List<SyvoLioSlavePdo.Pdo>();
            }
            return GetModulePdos(slave, device.ModuleEntry);
        }

        #region Catalog

        public override CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            return _catalog.Groups;
        }

        public override CatalogDevice[] GetCatalogDevices()
        {
            return _catalog.Devices;
        }

        private void FillCatalog(List<CatalogDeviceGroup> groups, List<CatalogDevice> devices)
        {
            foreach (var module in _modules)
            {
                var group = new CatalogDeviceGroup { Name = module.Name };
                groups.Add(group);
                foreach (var entry in module.ModuleEntries)
                {
                    devices.Add(new Bk1120CatalogDevice { Id = entry.Name, Name = entry.Name, Group = group, ModuleEntry = entry });
                }
            }
        }

        #endregion

        #region Slots

        public override GatewaySlotModuleData ReadSlotModuleData()
        {
            return CreateSlotModuleData<SyvoLioGatewayBk1120Slave>(_slots, _modules, t => t.ModuleEntry);
        }

        public override bool ApplySlot(GatewaySlot slot, GatewayModuleEntry moduleEntry, bool skipUpdateDependencies = false)
        {
            if (slot == null || moduleEntry == null || slot.Index < 1 || slot.Index > MaxSlots)
            {
                return false;
            }
            RemoveFromSlot(slot.Index);

            var terminal = new SyvoLioGatewayBk1120Slave(this, moduleEntry);
            terminal.CatalogDevice = (GetCatalogDevices() ?? new CatalogDevice[0]).OfType<Bk1120CatalogDevice>().FirstOrDefault(d => d.ModuleEntry == moduleEntry);
            terminal.LoadCatalogData(Slave);
            return AddToSlot(slot, terminal, skipUpdateDependencies);
        }

        public override bool ClearSlot(GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            return ClearGatewaySlot(slot, skipUpdateDependencies);
        }

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            return CanAppendToSlots(subModule, MaxSlots);
        }

        // first free slots behind the selected terminal
        public override bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            return AppendToSlots<Bk1120CatalogDevice>(parent, devices, _slots, d => d.ModuleEntry, skipUpdateDependencies);
        }

        #endregion

        #region Process image

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (!ActivateProcessImage(piData))
            {
                return;
            }

            // the terminals in slot order, the entries of slot n in 0x6000/0x7000 + (n - 1) * 0x10
            var inputPdo = CreateGatewayPdo(0x1A00, "Inputs", false);
            var outputPdo = CreateGatewayPdo(0x1600, "Outputs", true);
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is SyvoLioGatewayBk1120Slave).OrderBy(e => e.TypeDataAsUint))
            {
                var slotIdx = entry.TypeDataAsUint - 1;
                MapDevicePdos((SyvoLioGatewayBk1120Slave)entry.Src, inputPdo, outputPdo, (newEntry, target) => newEntry.Index = GatewayEntryIndex(target.IsOutput, slotIdx));
            }
            AddFilledPdos(piData, inputPdo, outputPdo);
        }

        #endregion

        #region OD entries

        public override List<OdEntry> ReadOdEntries()
        {
            return ReadActivationOdEntries(Settings.Activated);
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = IsActivatedIn(entries);
            return OnActivationOdEntriesWritten(skipUpdateDependencies);
        }

        public override OdAction[] GetOdActions()
        {
            return CreateActivationActions();
        }

        #endregion
    }
}
