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
        private List<OdEntry> _odEntries;
        private CatalogDeviceGroup[] _catalogDeviceGroups;
        private CatalogDevice[] _catalogDevices;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            if (InternalError.AssertArgument(slave != null))
                return false;
            if (!SolreDorDefaults.IsSupported(EGatewayType.EBk1120))
                return false;
            if (slave.VendorId != 0x00000002)
                return false;
            if (slave.ProductCode != 0x04602C22)
                return false;
            return true;
        }

        public SyvoLioGatewayBk1120(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.Add(EGatewayFeature.EChildren);
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.EOdActions);
            GatewayFeatures.Add(EGatewayFeature.ESlotModuleData);
            GatewayFeatures.Add(EGatewayFeature.EModulesView);
            GatewayFeatures.Add(EGatewayFeature.EAppendMultipleDevices);

            Settings = new Bk1120Settings();

            _slots = new List<GatewaySlot>();
            for (uint i = 1; i <= MaxSlots; i++)
            {
                _slots.Add(new GatewaySlot { Index = i, Name = string.Format("Slot {0}", i) });
            }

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

            var isOutput = moduleEntry.TypeName == "Out";
            var pdo = CreateGatewayPdo(isOutput ? 0x1600u : 0x1A00u, moduleEntry.Name, isOutput);
            pdo.PdoEntries.Add(CreateGatewayPdoEntry(isOutput ? 0x7000u : 0x6000u, 1, moduleEntry.Name, dataType.Item1, dataType.Item2));
            pdo.CalcBitLen();
            pdos.Add(pdo);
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
            FillCatalog();
            return _catalogDeviceGroups;
        }

        public override CatalogDevice[] GetCatalogDevices()
        {
            FillCatalog();
            return _catalogDevices;
        }

        private void FillCatalog()
        {
            if (_catalogDeviceGroups != null && _catalogDevices != null)
            {
                return;
            }
            var groups = new List<CatalogDeviceGroup>();
            var devices = new List<CatalogDevice>();
            foreach (var module in _modules)
            {
                var group = new CatalogDeviceGroup { Name = module.Name };
                groups.Add(group);
                foreach (var entry in module.ModuleEntries)
                {
                    devices.Add(new Bk1120CatalogDevice { Id = entry.Name, Name = entry.Name, Group = group, ModuleEntry = entry });
                }
            }
            _catalogDeviceGroups = groups.ToArray();
            _catalogDevices = devices.ToArray();
        }

        #endregion

        #region Slots

        public override GatewaySlotModuleData ReadSlotModuleData()
        {
            var data = new GatewaySlotModuleData();
            data.Slots.AddRange(_slots);
            data.Modules.AddRange(_modules);
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is SyvoLioGatewayBk1120Slave))
            {
                var slot = _slots.FirstOrDefault(s => s.Index == entry.TypeDataAsUint);
                var terminal = (SyvoLioGatewayBk1120Slave)entry.Src;
                if (slot != null && terminal.ModuleEntry != null)
                {
                    data.Pairs[slot] = terminal.ModuleEntry;
                }
            }
            return data;
        }

        public override bool ApplySlot(GatewaySlot slot, GatewayModuleEntry moduleEntry, bool skipUpdateDependencies = false)
        {
            if (slot == null || moduleEntry == null || slot.Index < 1 || slot.Index > MaxSlots)
            {
                return false;
            }
            RemoveTerminal(slot.Index);

            var terminal = new SyvoLioGatewayBk1120Slave(this, moduleEntry);
            terminal.CatalogDevice = (GetCatalogDevices() ?? new CatalogDevice[0]).OfType<Bk1120CatalogDevice>().FirstOrDefault(d => d.ModuleEntry == moduleEntry);
            terminal.LoadCatalogData(Slave);
            Children.Add(terminal);
            ProcessImage.Update(terminal);
            Tree.Add(this, terminal, slot.Index);

            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        public override bool ClearSlot(GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            if (slot == null || !RemoveTerminal(slot.Index))
            {
                return false;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        private bool RemoveTerminal(uint slotNr)
        {
            var entry = Tree.Entries.FirstOrDefault(e => e.Dst == this && e.TypeDataAsUint == slotNr);
            if (entry == null)
            {
                return false;
            }
            Tree.Remove(entry);
            Children.Remove(entry.Src);
            return true;
        }

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            if (!Settings.Activated)
                return false;
            if (subModule)
                return false;
            return Tree.Entries.Count(e => e.Dst == this) < MaxSlots;
        }

        public override bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            if (devices == null || devices.Length == 0) return false;

            // first slot behind the selected terminal
            uint slotNr = 1;
            var selected = Tree.Entries.FirstOrDefault(e => e.Src == parent);
            if (selected != null)
                slotNr = selected.TypeDataAsUint + 1;

            foreach (var catalogDevice in devices)
            {
                var device = catalogDevice as Bk1120CatalogDevice;
                if (device == null) return false;

                while (slotNr <= MaxSlots && Tree.Entries.Any(e => e.Dst == this && e.TypeDataAsUint == slotNr))
                    slotNr++;
                if (slotNr > MaxSlots) return false;

                if (!ApplySlot(_slots[(int)slotNr - 1], device.ModuleEntry, true)) return false;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        #endregion

        #region Process image

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (!Settings.Activated)
            {
                return;
            }
            piData.Activated = true;

            var inputPdo = CreateGatewayPdo(0x1A00, "Inputs", false);
            var outputPdo = CreateGatewayPdo(0x1600, "Outputs", true);
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is SyvoLioGatewayBk1120Slave).OrderBy(e => e.TypeDataAsUint))
            {
                var terminal = (SyvoLioGatewayBk1120Slave)entry.Src;
                terminal.ProcessImagePdos.Clear();
                foreach (var pdo in terminal.Pdos)
                {
                    var target = pdo.IsOutput ? outputPdo : inputPdo;
                    foreach (var pdoEntry in pdo.PdoEntries)
                    {
                        var newEntry = pdoEntry.Clone();
                        newEntry.EcPdoEntryObject = null;
                        newEntry.Index = (pdo.IsOutput ? 0x7000u : 0x6000u) + (entry.TypeDataAsUint - 1) * 0x10;
                        target.PdoEntries.Add(newEntry);
                    }
                    terminal.ProcessImagePdos.Add(pdo);
                }
            }
            foreach (var pdo in new[] { inputPdo, outputPdo })
            {
                if (pdo.PdoEntries.Count == 0) continue;
                pdo.CalcBitLen();
                piData.Pdos.Add(pdo);
            }
        }

        #endregion

        #region OD entries

        public override List<OdEntry> ReadOdEntries()
        {
            if (_odEntries != null)
            {
                return _odEntries;
            }
            _odEntries = CreateActivationEntries(Settings.Activated);
            return _odEntries;
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = uint.Parse(GetOdValue(entries, 1, 0, "0")) == 1;

            _odEntries = null;
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        public override OdAction[] GetOdActions()
        {
            return new[] { new OdAction { Name = EGatewayAction.EActivate, OdIndex = 1, OdSubIndex = 0 } };
        }

        #endregion
    }
}
