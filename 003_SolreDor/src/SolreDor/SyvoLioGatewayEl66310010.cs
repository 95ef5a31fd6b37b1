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
        private CatalogDeviceGroup[] _catalogDeviceGroups;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            return IsGatewayTerminal(slave, EGatewayType.EEl66310010, 0x19E73052) && IsSlaveTerminal(slave);
        }

        public SyvoLioGatewayEl66310010(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.AddRange(SlotFeatures);
            GatewayFeatures.Add(EGatewayFeature.ESlaveByRevision);

            Settings = new El66310010Settings();
            _slots = CreateSlots(MaxSlots);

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
            var firstIndex = GatewayPdoIndex(isOutput, 0);
            var used = pdos.Where(p => p.IsOutput == isOutput && p.Index >= firstIndex && p.Index < firstIndex + 0x200).ToList();
            var index = used.Count > 0 ? used.Max(p => p.Index) + 1 : firstIndex;
            return CreateGatewayPdo(index - firstIndex, device.Name, isOutput, length, i => string.Format("{0} {1}", isOutput ? "Output" : "Input", i), "BYTE", 8);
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
            return CreateSlotModuleData<SyvoLioGatewayEl66310010Slave>(_slots, _modules, m => m.ModuleEntry);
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
            RemoveFromSlot(slot.Index);

            var module = new SyvoLioGatewayEl66310010Slave(this, moduleEntry);
            module.CatalogDevice = device;
            module.LoadCatalogData(Slave);
            return AddToSlot(slot, module, skipUpdateDependencies);
        }

        public override bool ClearSlot(GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            return ClearGatewaySlot(slot, skipUpdateDependencies);
        }

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            return CanAppendToSlots(subModule, MaxSlots);
        }

        // first free slots behind the selected module
        public override bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            return AppendToSlots<El66310010CatalogDevice>(parent, devices, _slots, d => d.ModuleEntry, skipUpdateDependencies);
        }

        #endregion

        #region Process image

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (!ActivateProcessImage(piData))
            {
                return;
            }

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
