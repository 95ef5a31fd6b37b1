using System;
using System.Collections.Generic;
using System.Linq;
using App.Options;
using DraneZa.Logger;
using SolreDor.Xml.Esi;

namespace SolreDor
{
    /// <summary>
    /// PROFINET device terminal: every slot holds one IO module (inputs and/or outputs of a byte
    /// length). The modules are mapped in slot order behind the PDOs of the EtherCAT slave.
    /// </summary>
    public class SyvoLioGatewayEl66310010 : SyvoLioGateway
    {
        #region Sub Classes

        public class El66310010Settings
        {
            public bool Activated { get; set; }
        }

        /// <summary>
        /// Catalogue device of an IO module.
        /// </summary>
        public class El66310010CatalogDevice : CatalogDevice
        {
            public GatewayModuleEntry ModuleEntry { get; set; }
            public uint InputLength { get; set; }
            public uint OutputLength { get; set; }
        }

        #endregion

        private const uint MaxSlots = 64;

        public El66310010Settings Settings { get; set; }

        private readonly List<GatewaySlot> _slots;
        private readonly List<GatewayModule> _modules;
        private readonly List<El66310010CatalogDevice> _moduleDevices;
        private List<OdEntry> _odEntries;
        private CatalogDeviceGroup[] _catalogDeviceGroups;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            if (InternalError.AssertArgument(slave != null))
                return false;
            if (!SolreDorDefaults.IsSupported(EGatewayType.EEl66310010))
                return false;
            if (slave.VendorId != 0x00000002)
                return false;
            if (slave.ProductCode != 0x19E73052)
                return false;
            if ((slave.RevisionNo & 0x0000FFFF) != 0x0000000A)
                return false;
            return true;
        }

        public SyvoLioGatewayEl66310010(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.Add(EGatewayFeature.EChildren);
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.EOdActions);
            GatewayFeatures.Add(EGatewayFeature.ESlotModuleData);
            GatewayFeatures.Add(EGatewayFeature.EModulesView);
            GatewayFeatures.Add(EGatewayFeature.EAppendMultipleDevices);
            GatewayFeatures.Add(EGatewayFeature.ESlaveByRevision);

            Settings = new El66310010Settings();

            _slots = new List<GatewaySlot>();
            for (uint i = 1; i <= MaxSlots; i++)
            {
                _slots.Add(new GatewaySlot { Index = i, Name = string.Format("Slot {0}", i) });
            }

            // IO modules of 1 to 64 bytes
            _modules = new List<GatewayModule>();
            _moduleDevices = new List<El66310010CatalogDevice>();
            _catalogDeviceGroups = new[] { "In", "Out", "In/Out" }.Select(n => new CatalogDeviceGroup { Name = n }).ToArray();
            for (var kind = 0; kind < 3; kind++)
            {
                var module = new GatewayModule { Name = _catalogDeviceGroups[kind].Name, ModuleEntries = new List<GatewayModuleEntry>() };
                foreach (var length in new uint[] { 1, 2, 4, 8, 16, 32, 64 })
                {
                    var entry = new GatewayModuleEntry
                    {
                        Name = string.Format("{0} Byte {1}", length, module.Name),
                        TerminalName = "BYTE",
                        TypeName = module.Name
                    };
                    module.ModuleEntries.Add(entry);
                    _moduleDevices.Add(new El66310010CatalogDevice
                    {
                        Id = entry.Name,
                        Name = entry.Name,
                        Group = _catalogDeviceGroups[kind],
                        ModuleEntry = entry,
                        InputLength = kind != 1 ? length : 0,
                        OutputLength = kind != 0 ? length : 0
                    });
                }
                _modules.Add(module);
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "EL6631-0010";
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        #region PDOs

        /// <summary>
        /// Returns a new list for the process image PDOs.
        /// </summary>
        /// <param name="slave">EtherCAT slave of the gateway.</param>
        /// <param name="withEsiPdos">True to start with the PDOs the ESI file describes.</param>
        public static List<SyvoLioSlavePdo.Pdo> GetPdos(SyvoLioSlave slave, bool withEsiPdos)
        {
            var pdos = new List<SyvoLioSlavePdo.Pdo>();
            if (InternalError.AssertArgument(slave != null) || !withEsiPdos)
            {
                return pdos;
            }

            if (slave.EsiSlave.Information.InputPdos.Count > 0)
            {
                foreach (var pdo in EcPdoBase.FromEsi((EcSerializationInfo)null, slave.EsiSlave.Information.InputPdos))
                {
                    pdos.Add(SyvoLioSlavePdo.FromEcMaster(pdo, false));
                }
            }
            if (slave.EsiSlave.Information.OutputPdos.Count > 0)
            {
                foreach (var pdo in EcPdoBase.FromEsi((EcSerializationInfo)null, slave.EsiSlave.Information.OutputPdos))
                {
                    pdos.Add(SyvoLioSlavePdo.FromEcMaster(pdo, true));
                }
            }
            return pdos;
        }

        /// <summary>
        /// Appends the PDOs of the modules: each module gets the next free input PDO (0x1A00 + n,
        /// entries in 0x6000 + n * 0x10) and output PDO (0x1600 + n, entries in 0x7000 + n * 0x10)
        /// with one BYTE entry per data byte.
        /// </summary>
        public static void GetModulePdos(List<SyvoLioSlavePdo.Pdo> pdos, El66310010CatalogDevice[] devices)
        {
            if (InternalError.AssertArgument(pdos != null && devices != null))
            {
                return;
            }
            foreach (var device in devices)
            {
                if (device == null) continue;
                if (device.InputLength > 0) pdos.Add(CreateModulePdo(pdos, device, false, device.InputLength));
                if (device.OutputLength > 0) pdos.Add(CreateModulePdo(pdos, device, true, device.OutputLength));
            }
        }

        private static SyvoLioSlavePdo.Pdo CreateModulePdo(List<SyvoLioSlavePdo.Pdo> pdos, El66310010CatalogDevice device, bool isOutput, uint length)
        {
            var firstIndex = isOutput ? 0x1600u : 0x1A00u;
            var used = pdos.Where(p => p.IsOutput == isOutput && p.Index >= firstIndex && p.Index < firstIndex + 0x200).ToList();
            var index = used.Count > 0 ? used.Max(p => p.Index) + 1 : firstIndex;
            var entryIndex = (isOutput ? 0x7000u : 0x6000u) + (index - firstIndex) * 0x10;

            var pdo = CreateGatewayPdo(index, device.Name, isOutput);
            for (uint i = 1; i <= length; i++)
            {
                pdo.PdoEntries.Add(CreateGatewayPdoEntry(entryIndex, i, string.Format("{0} {1}", isOutput ? "Output" : "Input", i), "BYTE", 8));
            }
            pdo.CalcBitLen();
            return pdo;
        }

        #endregion

        #region Catalog and slots

        public override CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            return _catalogDeviceGroups;
        }

        public override CatalogDevice[] GetCatalogDevices()
        {
            return _moduleDevices.Cast<CatalogDevice>().ToArray();
        }

        public override GatewaySlotModuleData ReadSlotModuleData()
        {
            var data = new GatewaySlotModuleData();
            data.Slots.AddRange(_slots);
            data.Modules.AddRange(_modules);
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is SyvoLioGatewayEl66310010Slave))
            {
                var slot = _slots.FirstOrDefault(s => s.Index == entry.TypeDataAsUint);
                var module = (SyvoLioGatewayEl66310010Slave)entry.Src;
                if (slot != null && module.ModuleEntry != null)
                {
                    data.Pairs[slot] = module.ModuleEntry;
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
            var device = _moduleDevices.FirstOrDefault(d => d.ModuleEntry == moduleEntry);
            if (device == null)
            {
                return false;
            }
            RemoveModule(slot.Index);

            var module = new SyvoLioGatewayEl66310010Slave(this, moduleEntry);
            module.CatalogDevice = device;
            module.LoadCatalogData(Slave);
            Children.Add(module);
            ProcessImage.Update(module);
            Tree.Add(this, module, slot.Index);

            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        public override bool ClearSlot(GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            if (slot == null || !RemoveModule(slot.Index))
            {
                return false;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        private bool RemoveModule(uint slotNr)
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

            // first free slot behind the selected module
            uint slotNr = 1;
            var selected = Tree.Entries.FirstOrDefault(e => e.Src == parent);
            if (selected != null)
                slotNr = selected.TypeDataAsUint + 1;

            foreach (var catalogDevice in devices)
            {
                var device = catalogDevice as El66310010CatalogDevice;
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

            var modules = Tree.Entries.Where(e => e.Dst == this && e.Src is SyvoLioGatewayEl66310010Slave)
                .OrderBy(e => e.TypeDataAsUint)
                .Select(e => (SyvoLioGatewayEl66310010Slave)e.Src)
                .ToList();

            var pdos = GetPdos(Slave, true);
            GetModulePdos(pdos, modules.Select(m => m.CatalogDevice as El66310010CatalogDevice).Where(d => d != null).ToArray());
            piData.Pdos.AddRange(pdos);

            foreach (var module in modules)
            {
                module.ProcessImagePdos.Clear();
                module.ProcessImagePdos.AddRange(module.Pdos);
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
