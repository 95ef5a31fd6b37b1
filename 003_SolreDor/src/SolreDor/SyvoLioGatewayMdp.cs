using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Implements the MultiDevicePackage (MDP) gateway of EtherCAT devices.
    /// </summary>
    public class SyvoLioGatewayMdp : SyvoLioGateway
    {
        #region Type definitions

        #region Class MdpCatalogDevice

        /// <summary>
        /// A device that can be assigned to a slot.
        /// </summary>
        public class MdpCatalogDevice : CatalogDevice
        {
            internal Object Data { get; set; }

            /// <summary>
            /// Returns device as module entry.
            /// </summary>
            public ModuleEntry ModuleEntry
            {
                get { return this.Data as ModuleEntry; }
            }
        }

        #endregion

        #region Class ItemListSlotModule

        /// <summary>
        /// Implementation of the <see cref="EcListHelper.IItemList"/> interface for the EtherCAT slot module class.
        /// </summary>
        public class ItemListSlotModule : EcListHelper.IItemList
        {
            private readonly ReadOnlyCollection<SlotModule> _list;

            public ItemListSlotModule(ReadOnlyCollection<SlotModule> list)
            {
                if (Logger.InternalError.AssertListArgument(list))
                    throw new ArgumentNullException(Error.EC_ERR_MSG_015);

                this._list = list;
            }
            /// <summary>
            /// <see cref="EcListHelper.IItem"/>.Get(int idx).
            /// </summary>
            public EcListHelper.IItem Get(int idx)
            {
                return this._list[idx];
            }
            /// <summary>
            /// <see cref="EcListHelper.IItem"/>.Size().
            /// </summary>
            public int Size()
            {
                return this._list.Count;
            }
        }

        #endregion

        #region Class Slot

        /// <summary>
        /// Represents a slot of an EtherCAT device.
        /// </summary>
        public class Slot : GatewaySlot
        {
            internal SyvoLioGatewayMdp Parent { get; set; }
            internal SlotConfig EcSlot { get; set; }
            /// <summary>
            /// Slot number/index, number starts with 1.
            /// </summary>
            public uint Nr { get; set; }
            /// <summary>
            /// Bitmap data of the slot symbol.
            /// </summary>
            public byte[] ImageData { get; set; }

            public bool IsModuleAssigned
            {
                get { return this.ModuleEntry != null; }
            }

            public ModuleEntry ModuleEntry
            {
                get
                {
                    if (this.Parent == null)
                        return null;

                    return this.Parent.GetAssignedModuleOfSlot(this);
                }
            }
        }

        #endregion

        #region Class Module

        /// <summary>
        /// Represents a module of an EtherCAT device with all available module entries.
        /// </summary>
        public class Module : GatewayModule
        {
            internal SyvoLioGatewayMdp Parent { get; set; }
            /// <summary>
            /// Bitmap data of the module symbol.
            /// </summary>
            public byte[] ImageData { get; set; }
        }

        #endregion

        #region Class ModuleEntry

        /// <summary>
        /// Represents a module entry of a module of an EtherCAT device.
        /// </summary>
        public class ModuleEntry : GatewayModuleEntry
        {
            internal Module Parent { get; set; }
            internal ModuleEntryConfig SyvoLioModuleEntry { get; set; }
            /// <summary>
            /// Module ID.
            /// </summary>
            public uint ModuleIdent { get; set; }
            /// <summary>
            /// Module name.
            /// </summary>
            public string ModuleName { get; set; }
            /// <summary>
            /// Module type.
            /// </summary>
            public string ModuleType { get; set; }
            /// <summary>
            /// Module class.
            /// </summary>
            public string ModuleClass { get; set; }
            /// <summary>
            /// Description of the module, e.g. an output term.
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// Bitmap data of the module symbol.
            /// </summary>
            public byte[] ImageData { get; set; }
            /// <summary>
            /// Bitmap data of the module class symbol.
            /// </summary>
            public byte[] ModuleClassImageData { get; set; }
            /// <summary>
            /// Related safety parameters to generate the 0x80nn entry.
            /// </summary>
            public List<SyvoLioSlavePdo.Pdo> SafetyParaMapping { get; set; }

            /// <summary>
            /// Creates an instance of the <see cref="ModuleEntry"/> class.
            /// </summary>
            public ModuleEntry()
            {
                this.SafetyParaMapping = new List<SyvoLioSlavePdo.Pdo>();
            }
        }

        #endregion

        #region Class SlotModule

        /// <summary>
        /// Slot and module tuple.
        /// </summary>
        public class SlotModule : EcListHelper.IItem
        {
            #region Members

            internal ModuleEntry2 EcSlotModulePair { get; set; }
            public string Name { get; set; }
            public Slot Slot { get; set; }
            public ModuleEntry ModuleEntry { get; set; }
            public List<uint> RelatedOdEntries { get; set; }
            #endregion
            #region EcListHelper.IItem
            /// <summary>
            /// Converts to list entry.
            /// </summary>
            /// <returns>Returns a list entry.</returns>
            public string ToListItem()
            {
                return string.Format("Slot {0} - {1}", Slot != null ? Slot.Nr : 0, ModuleEntry != null ? ModuleEntry.ModuleIdent : 0);
            }
            /// <summary>
            /// Calculates a hash value key from attributes.
            /// </summary>
            /// <returns>Returns a has value key.</returns>
            public int ToHashItem()
            {
                return string.Format("{0}{1}{2}", string.IsNullOrEmpty(Name) ? "" : Name, Slot != null ? Slot.Nr : 0, ModuleEntry != null ? ModuleEntry.ModuleIdent : 0).GetHashCode();
            }
            #endregion
        }

        #endregion

        #endregion

        /// <summary>
        /// Gets or sets a <see cref="System.Collections.ObjectModel.ReadOnlyCollection"/> of all supplied slots.
        /// </summary>
        public ReadOnlyCollection<Slot> Slots { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="System.Collections.ObjectModel.ReadOnlyCollection"/> of all supplied modules.
        /// </summary>
        public ReadOnlyCollection<Module> Modules { get; set; }

        /// <summary>
        /// Gets or sets a <see cref="System.Collections.ObjectModel.ReadOnlyCollection"/> of all assigned modules to slots.
        /// </summary>
        public ReadOnlyCollection<SlotModule> SlotModulePairs { get; set; }

        /// <summary>
        /// Depending on the mode, this gateway either configures the whole PDO
        /// assignments of a slave or the 0x10F3 and 0x1C32/0x1C33 objects only.
        /// </summary>
        public bool DownloadSlotConfiguration { get; set; }

        private CatalogDeviceGroup[] _catalogDeviceGroups;
        private CatalogDevice[] _catalogDevices;
        private List<SyvoLioGatewayDevice.OdEntry> _odEntries;

        /// <summary>
        /// Indicates if the gateway must be initialized first.
        /// It uses the values of the object dictionary and writes all required OD values.
        /// </summary>
        public bool Deactivated { get; set; }

        /// <summary>
        /// Determines whether a specified slave supports the MDP gateway (supported feature and device category is available).
        /// </summary>
        /// <param name="slave">Slave that should be checked.</param>
        /// <returns>Returns true if the MDP gateway should be used, otherwise false.</returns>
        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            if (Logger.InternalError.AssertArgument(slave != null))
                return false;

            if (SolreDorDefaults.IsSupported(EGatewayType.EMdp) == false)
                return false;
                
            if (slave.IsSupported(SyvoLioSlave.EFeature.EMdp) == false)
            {
                return false;
            }

            return true;
        }

        private SyvoLioGatewayMdp(SyvoLioSlave parent) : base(parent)
        {
            this.GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            this.GatewayFeatures.Add(EGatewayFeature.ESettingsView);
            this.GatewayFeatures.Add(EGatewayFeature.ESlotModuleData);
            this.GatewayFeatures.Add(EGatewayFeature.EModulesView);
            this.GatewayFeatures.Add(EGatewayFeature.EHideTree);

            this.Slots = new List<Slot>().AsReadOnly();
            this.Modules = new List<Module>().AsReadOnly();
            this.SlotModulePairs = new List<SlotModule>().AsReadOnly();
        }

        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.ToString().
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.ToTreeName().
        /// </summary>
        public override string ToTreeName()
        {
            return DraneZa.Info.MdpGateway;
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.GatewayIsActivated().
        /// </summary>
        public override bool GatewayIsActivated()
        {
            return true;
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.OnUpdateDependencies().
        /// </summary>
        public override void OnUpdateDependency()
        {
            Read();
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.OnAfterUpdateDependencies().
        /// </summary>
        public override void OnAfterUpdateDependency()
        {
        }
        /// <summary>
        /// <see cref="SyvoLioGateway"/>.GetCatalogDeviceGroups().
        /// </summary>
        public override CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            FillCatalog();

            return this._catalogDeviceGroups;
        }
        /// <summary>
        /// <see cref="SyvoLioGateway"/>.GetCatalogDevices().
        /// </summary>
        public override CatalogDevice[] GetCatalogDevices()
        {
            FillCatalog();

            return this._catalogDevices;
        }
        /// <summary>
        /// <see cref="SyvoLioGateway"/>.OnRebuildProcessImage().
        /// </summary>
        public override void OnRebuildProcessImage(SyvoLioGateway.ProcessImageData piData, bool force)
        {

        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.ReadOdEntries().
        /// </summary>
        public override List<SyvoLioGatewayDevice.OdEntry> ReadOdEntries()
        {
            if (this._odEntries != null)
                return this._odEntries;
            
            //
            // Generate and update entries
            //
            List<SyvoLioGatewayDevice.OdEntry> entries = new List<SyvoLioGatewayDevice.OdEntry>();
            SyvoLioGatewayDevice.OdEntry entry;
            SyvoLioGatewayDevice.OdSubEntry subEntry;
            
            //
            // 0x0001
            //
            entry = new SyvoLioGatewayDevice.OdEntry();
            entry.Index = 0x0001;
            entry.Name = DraneZa.Info.MdpHeader;
            entry.Visible = true;

            subEntry = new SyvoLioGatewayDevice.OdSubEntry();
            subEntry.Name = DraneZa.Info.MdpDeactivated;
            subEntry.DataType = SyvoLioGatewayDevice.OdDataType.EInt;
            subEntry.ReadOnly = false;
            subEntry.Value = !this.Deactivated ? DraneZa.Info.True : DraneZa.Info.False;
            subEntry.Visible = true;
            subEntry.EnumValues = new List<SyvoLioGatewayDevice.OdEnumEntry>(new SyvoLioGatewayDevice.OdEnumEntry[] { new SyvoLioGatewayDevice.OdEnumEntry { Name = DraneZa.Info.Disabled, Value = DraneZa.Info.False }, new SyvoLioGatewayDevice.OdEnumEntry { Name = DraneZa.Info.Enabled, Value = DraneZa.Info.True } });
            
            entry.SubEntries.Add(subEntry);

            entries.Add(entry);

            //
            // 0x8000
            //
            entry = new SyvoLioGatewayDevice.OdEntry();
            entry.Index = 0x8000;
            entry.Name = DraneZa.Info.MdpObject8000;
            entry.Visible = true;

            subEntry = new SyvoLioGatewayDevice.OdSubEntry();
            subEntry.Name = DraneZa.Info.MdpDownloadSlotConfiguration;
            subEntry.DataType = SyvoLioGatewayDevice.OdDataType.EInt;
            subEntry.ReadOnly = false;
            subEntry.Value = this.DownloadSlotConfiguration ? DraneZa.Info.True : DraneZa.Info.False;
            subEntry.Visible = true;
            subEntry.EnumValues = new List<SyvoLioGatewayDevice.OdEnumEntry>(new SyvoLioGatewayDevice.OdEnumEntry[] { new SyvoLioGatewayDevice.OdEnumEntry { Name = DraneZa.Info.MdpDownloadSlotConfigurationSlotAndModulePdo, Value = DraneZa.Info.False }, new SyvoLioGatewayDevice.OdEnumEntry { Name = DraneZa.Info.MdpDownloadSlotConfigurationSlotOnly, Value = DraneZa.Info.True } });
            
            entry.SubEntries.Add(subEntry);

            entries.Add(entry);
            
            this._odEntries = entries;
            
            return this._odEntries;
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.WriteOdEntries().
        /// </summary>
        public override bool WriteOdEntries(List<SyvoLioGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
        {
            //
            // Clean up
            //
            this.Tree.Clear();
            this.Children.Clear();
            this._odEntries = null;
            
            bool deactivated = uint.Parse(GetOdValue(entries, 0x0001, 0, DraneZa.Info.False)) == 0;
            if (deactivated != this.Deactivated)
                this.Deactivated = deactivated;

            bool downloadSlotConfiguration = ushort.Parse(GetOdValue(entries, 0x8000, 0, DraneZa.Info.False)) == 1;
            if (downloadSlotConfiguration != this.DownloadSlotConfiguration)
                SetDownloadSlotConfiguration(downloadSlotConfiguration);

            return UpdateGatewayDependencies(skipUpdateDependencies);
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.ReadSlotModuleData().
        /// </summary>
        public override SyvoLioGatewayDevice.GatewaySlotModuleData ReadSlotModuleData()
        {
            SyvoLioGatewayDevice.GatewaySlotModuleData data = new SyvoLioGatewayDevice.GatewaySlotModuleData();

            data.Slots = this.Slots.Cast<SyvoLioGatewayDevice.GatewaySlot>().ToList();
            data.Modules = this.Modules.Cast<SyvoLioGatewayDevice.GatewayModule>().ToList();

            Dictionary<SyvoLioGatewayDevice.GatewaySlot, SyvoLioGatewayDevice.GatewayModuleEntry> pairs = new Dictionary<SyvoLioGatewayDevice.GatewaySlot, SyvoLioGatewayDevice.GatewayModuleEntry>();

            foreach (SlotModule pair in this.SlotModulePairs)
            {
                Slot slot = FindSlot(pair.Slot.Nr);
                ModuleEntry moduleEntry = FindModuleEntry(pair.ModuleEntry.ModuleIdent);

                pairs.Add(slot, moduleEntry);
            }

            data.Pairs = pairs;

            return data;
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.ApplySlot().
        /// </summary>
        public override bool ApplySlot(SyvoLioGatewayDevice.GatewaySlot slot, SyvoLioGatewayDevice.GatewayModuleEntry moduleEntry, bool skipUpdateDependencies = false)
        {
            Slot slt = slot as Slot;
            if (slt == null)
                return false;

            ModuleEntry mEntry = moduleEntry as ModuleEntry;
            if (mEntry == null)
                return false;

            return ApplySlot(slt, mEntry, null);
        }
        /// <summary>
        /// <see cref="SyvoLioGatewayDevice"/>.ClearSlot().
        /// </summary>
        public override bool ClearSlot(SyvoLioGatewayDevice.GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            Slot slt = slot as Slot;
            if (slt == null)
                return false;

            return ClearSlot(slt);
        }

        /// <summary>
        /// Creates and initializes a MDP gateway instance from the supplied slave.
        /// If the slave doesn't support MDP then a gateway without slots and modules is returned.
        /// </summary>
        /// <param name="slave">A slave device.</param>
        /// <returns>Returns the created gateway, or null if the supplied slave is invalid.</returns>
        public static SyvoLioGatewayMdp Create(SyvoLioSlave slave)
        {
            if (Logger.InternalError.AssertArgument(slave != null))
                return null;

            SyvoLioGatewayMdp gateway = new SyvoLioGatewayMdp(slave);
            if (!slave.SlaveConfig.SupportsMdp().IsSupported)
                return gateway;

            List<Module> mdpModules = new List<Module>();
            foreach (ModuleConfig ecEsiModule in slave.MdpModulesList)
            {
                Module module = new Module { Parent = gateway, ImageData = ecEsiModule.ImageData, Name = ecEsiModule.Name };

                List<ModuleEntry> moduleEntries = new List<ModuleEntry>();
                foreach (ModuleEntryConfig ecEsiModuleEntry in ecEsiModule)
                {
                    
                    ModuleEntry moduleEntry = new ModuleEntry
                    {
                        Parent = module,
                        ImageData = ecEsiModuleEntry.ImageData,
                        ModuleClassImageData = ecEsiModuleEntry.ModuleClassImageData,
                        Name = ecEsiModuleEntry.Name,
                        ModuleIdent = ecEsiModuleEntry.ModuleInfo.ModuleType,
                        ModuleName = ecEsiModuleEntry.ModuleInfo.Name,
                        ModuleType = ecEsiModuleEntry.ModuleInfo.ModuleIdent,
                        ModuleClass = ecEsiModuleEntry.ModuleInfo.ModuleClass,
                        Description = ecEsiModuleEntry.Description,
                        SyvoLioModuleEntry = ecEsiModuleEntry,
                        SafetyParaMapping = ecEsiModuleEntry.ModuleInfo.SafetyPdos.Select(x => SyvoLioSlavePdo.From(x, null)).ToList(),
                    };

                    moduleEntries.Add(moduleEntry);
                }

                module.ModuleEntries = moduleEntries.Cast<SyvoLioGatewayDevice.GatewayModuleEntry>().ToList();

                mdpModules.Add(module);
            }

            gateway.Modules = mdpModules.AsReadOnly();

            List<Slot> slots = new List<Slot>();

            foreach (SlotConfig ecEsiSlot in slave.MdpSlotList)
            {
                Slot slot = new Slot { Parent = gateway, ImageData = ecEsiSlot.ImageData, Nr = ecEsiSlot.SlotNr, Name = ecEsiSlot.Name, EcSlot = ecEsiSlot };

                slots.Add(slot);
            }

            gateway.Slots = slots.AsReadOnly();

            return gateway;
        }

        /// <summary>
        /// Read all supplied properties.
        /// </summary>
        public void Read()
        {
            List<SlotModule> pairs = new List<SlotModule>();
            List<ModuleCollection.MappingSlot> mappingSlots = this.Slave.SlaveConfig.PdoConfig.SlotModuleList.BuildMappingSlots();
            foreach (ModuleEntry2 ecPair in this.Slave.SlaveConfig.PdoConfig.SlotModuleList)
            {
                Slot slot = FindSlot(ecPair.Id());
                if (slot != null)
                {
                    ModuleEntry moduleEntry = FindModuleEntry(ecPair.ModuleType().Ident);
                    if (moduleEntry != null)
                    {
                        SlotModule pair = new SlotModule
                        {
                            EcSlotModulePair = ecPair,
                            Slot = slot,
                            ModuleEntry = moduleEntry,
                            Name = ecPair.Name(),
                            RelatedOdEntries = GetRelatedOdEntries(mappingSlots, ecPair, slot.Nr),
                        };
                        pairs.Add(pair);
                    }
                }
            }

            this.SlotModulePairs = pairs.AsReadOnly();

            this.DownloadSlotConfiguration = this.Slave.SlaveConfig.SupportsMdp().MDP_Configuration.Value;
            this._odEntries = null;
        }

        #region Methods

        private void FillCatalog()
        {
            if (this._catalogDeviceGroups != null &&
               this._catalogDeviceGroups.Length > 0 &&
               this._catalogDevices != null)
            {
                return;
            }
            

            List<CatalogDeviceGroup> groupsList = new List<CatalogDeviceGroup>();
            List<CatalogDevice> deviceList = new List<CatalogDevice>();

            foreach (Module ecModule in this.Modules)
            {
                CatalogDeviceGroup group = new CatalogDeviceGroup { Name = ecModule.Name };
                
                groupsList.Add(group);

                foreach (GatewayModuleEntry entry in ecModule.ModuleEntries)
                {
                    ModuleEntry module = entry as ModuleEntry;
                    if (module != null)
                    {
                        MdpCatalogDevice device = new MdpCatalogDevice
                        {
                            Id = "" + module.ModuleIdent,
                            Name = module.ModuleName,
                            Description = module.Description,
                            Group = group,
                            Data = module
                        };

                        deviceList.Add(device);
                    }
                }
            }

            this._catalogDeviceGroups = groupsList.ToArray();
            this._catalogDevices = deviceList.ToArray();
        }

        //get related OD entries
        private List<uint> GetRelatedOdEntries(List<ModuleCollection.MappingSlot> mappingSlots, ModuleEntry2 pair, uint slotNr)
        {
            List<uint> result = new List<uint>();

            EcEsiInfoProfile profile = pair.Profile().OdProfile;

            if (profile == null || profile.ObjectDictionary == null) return result;
            ModuleCollection.MappingSlot mappingSlot;
            foreach (var item in profile.ObjectDictionary.Objects.ToList())
            {
                mappingSlot = mappingSlots.FirstOrDefault(x => x.Index() == slotNr && x.Direction() == (item.Value.DependOnSlot ? ModuleCollection.MappingSlot.PortDirection.Input : ModuleCollection.MappingSlot.PortDirection.Output));

                if (mappingSlot != null)
                {
                    uint index = item.Value.Index + mappingSlot.Offset();
                    result.Add(index);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the module entry by its identification number.
        /// </summary>
        /// <param name="moduleIdent">Module indentification number.</param>
        /// <returns>Returns the module entry by its identification number.
        /// </returns>
        public ModuleEntry FindModuleEntry(uint moduleIdent)
        {
            foreach (Module module in this.Modules)
            {
                foreach (GatewayModuleEntry entry in module.ModuleEntries)
                {
                    ModuleEntry modEntry = entry as ModuleEntry;
                    if (modEntry != null &&
                        modEntry.SyvoLioModuleEntry.ModuleInfo.ModuleType == moduleIdent)
                    {
                        return modEntry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the module entry by its module type.
        /// </summary>
        /// <param name="moduleType">Module type string.</param>
        /// <returns>Returns the module entry by its module type.
        /// </returns>
        public ModuleEntry FindModuleEntry(string moduleType)
        {
            foreach (Module module in this.Modules)
            {
                foreach (GatewayModuleEntry entry in module.ModuleEntries)
                {
                    ModuleEntry modEntry = entry as ModuleEntry;
                    if (modEntry != null &&
                        modEntry.SyvoLioModuleEntry.ModuleInfo.ModuleIdent.Equals(moduleType))
                    {
                        return modEntry;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the slot by its slot number.
        /// </summary>
        /// <param name="slotNr">Slot number.</param>
        /// <returns>Returns the slot by its slot number.
        /// </returns>
        public Slot FindSlot(uint slotNr)
        {
            return this.Slots.FirstOrDefault(x => x.Nr == slotNr);
        }

        /// <summary>
        /// Returns the module entry of a slot if one is available.
        /// </summary>
        /// <param name="slot">Slot that should be returned.</param>
        /// <returns>Returns the module entry of the given slot if one is available,
        /// else null.</returns>
        public ModuleEntry GetAssignedModuleOfSlot(Slot slot)
        {
            foreach (SlotModule pair in this.SlotModulePairs)
            {
                if (pair.Slot == slot)
                    return pair.ModuleEntry;
            }
            return null;
        }

        /// <summary>
        /// Returns the custom name of the module in the slot.
        /// </summary>
        /// <param name="slot">Slot that should be checked.</param>
        /// <returns>Returns the custom name of the module of the supplied slot.</returns>
        public string GetCustomModuleNameOfSlot(Slot slot)
        {
            foreach (SlotModule pair in this.SlotModulePairs)
            {
                if (pair.Slot == slot)
                    return pair.Name;
            }
            return "";
        }

        /// <summary>
        /// Determines the index of the last used slot by searching from the last slot to the first one.
        /// </summary>
        /// <returns>Zero based index of last used slot, or -1 if not slots are used.</returns>
        public int GetLastUsedSlotIdx()
        {
            int idx = 0;
            int lastUsedSlotIdx = -1;
            foreach (Slot slot in this.Slots)
            {
                if (slot.IsModuleAssigned)
                    lastUsedSlotIdx = idx;
                idx++;
            }
            return lastUsedSlotIdx;
        }

        /// <summary>
        /// Assigns the supplied module to the supplied slot. If there is already an assignment then
        /// it will be replaced. All further assignments will be moved.
        /// </summary>
        /// <param name="slot">Slot that should be assigned.</param>
        /// <param name="moduleEntry">Module that should be assigned to a slot.</param>
        /// <param name="name">Devices name.</param>
        /// <param name="movedAssignments">Map each slot number of all moved assignments to the new slot number.</param>
        /// <returns>Returns false if validation failed or an internal error occurred, otherwise true.</returns>
        public bool ApplySlotAndMoveSubsequentAssignments(Slot slot, ModuleEntry moduleEntry, string name = null, Dictionary<uint, uint> movedAssignments = null)
        {
            if (!this.Slave.MdpSlotList.ApplySlotAndMoveSubsequentAssignments(slot.EcSlot.SlotNr, moduleEntry.SyvoLioModuleEntry, name, slot.IsModuleAssigned, movedAssignments))
            {
                return false;
            }

            this.UpdateMdpSlots();
            this.Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Assigns the supplied module to the supplied slot. If there is already an assignment then
        /// it will be replaced. All further assignments will not be moved.
        /// </summary>
        /// <param name="slot">Slot that should be assigned.</param>
        /// <param name="moduleEntry">Module that should be assigned to a slot.</param>
        /// <returns>Returns (c.)true on success and (c.)false on failure.</returns>
        public bool ApplySlot(Slot slot, ModuleEntry moduleEntry, string name)
        {
            if (!this.Slave.MdpSlotList.ApplySlotAndMoveSubsequentAssignments(slot.EcSlot.SlotNr, moduleEntry.SyvoLioModuleEntry, name, false, null))
            {
                return false;
            }

            UpdateMdpSlots();
            this.Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Removes the module from the supplied slot. Furthermore, all module entries 
        /// can be moved inside the hash table as well. However, this parameter isn't
        /// used yet and should always be set to false. 
        /// </summary>
        /// <param name="slot">Slot that should be cleared.</param>
        /// <param name="movedAssignments">Map each slot number of all moved module entries to the new slot number.</param>
        /// <param name="moveSubsequentAssignments">If true then all subsequent slot assignments are
        /// moved to preserve an index continuing hash table. This parameter isn't used yet and should
        /// always be set to false.</param>
        /// <returns>Returns false if validation failed or an internal error occurred, otherwise true.</returns>
        public bool ClearSlot(Slot slot, Dictionary<uint, uint> movedAssignments = null, bool moveSubsequentAssignments = false)
        {
            if (!this.Slave.MdpSlotList.ClearSlot(slot.EcSlot.SlotNr, moveSubsequentAssignments, movedAssignments))
            {
                return false;
            }

            this.UpdateMdpSlots();
            this.Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Moves a module from one slot to another.
        /// </summary>
        /// <param name="src">Source slot.</param>
        /// <param name="dst">Destination slot.</param>
        /// <returns>Returns (c.)true on success and (c.)false on failure.</returns>
        public bool MoveModule(Slot src, Slot dst)
        {
            if (!src.IsModuleAssigned)
                return false;
            if (dst.IsModuleAssigned)
                return false;

            Dictionary<uint, uint> movedAssignments = new Dictionary<uint, uint>();
            if (!this.Slave.MdpSlotList.MoveModule(src.EcSlot, dst.EcSlot, movedAssignments))
            {
                return false;
            }

            this.UpdateMdpSlots();
            this.Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Copies all module properties from the source slot to the destination slot.
        /// </summary>
        /// <param name="src">Source slot.</param>
        /// <param name="dst">Destination slot.</param>
        /// <returns>Returns (c.)true on success and (c.)false on failure.</returns>
        public bool CopyModule(Slot src, Slot dst)
        {
            if (!src.IsModuleAssigned)
                return false;
            
            ModuleEntry srcModuleEntry = FindModuleEntry(src.ModuleEntry.SyvoLioModuleEntry.ModuleInfo.ModuleType);
            if (srcModuleEntry == null)
                return false;

            Dictionary<uint, uint> movedAssignments = new Dictionary<uint, uint>();
            if (!this.Slave.MdpSlotList.ApplySlotAndMoveSubsequentAssignments(dst.Nr, srcModuleEntry.SyvoLioModuleEntry, null, true, movedAssignments))
            {
                return false;
            }

            this.UpdateMdpSlots();
            CopyCustomModuleName(src, dst);
            this.Slave.Device.UpdateDependencies();
            return true;
        }

        private void CopyCustomModuleName(Slot src, Slot dst)
        {
            SyvoLioGatewayMdp srcGateway = src.Parent.Slave.Gateways.GetByType(EGatewayType.EMdp) as SyvoLioGatewayMdp;
            if (srcGateway == null)
                return;

            string customName = srcGateway.GetCustomModuleNameOfSlot(src);
            if (!string.IsNullOrEmpty(customName))
            {
                if (!this.Slots.Where(x => x.IsModuleAssigned).Any(x => GetCustomModuleNameOfSlot(x).Equals(customName)))
                    SetCustomModuleName(dst, customName);
            }

            ModuleCollection srcModules = src.Parent.Slave.SlaveConfig.PdoConfig.SlotModuleList;
            ModuleCollection dstModules = dst.Parent.Slave.SlaveConfig.PdoConfig.SlotModuleList;
            List<ModuleCollection.MappingSlot> srcMappingSlots = srcModules.BuildMappingSlots();
            List<ModuleCollection.MappingSlot> dstMappingSlots = dstModules.BuildMappingSlots();

            foreach (ModuleEntry2 pair in srcModules)
            {
                if (pair.Id() != src.Nr)
                    continue;

                EcEsiInfoProfile profile = pair.Profile().OdProfile;
                if (profile == null || profile.ObjectDictionary == null)
                    return;

                foreach (KeyValuePair<uint, EcEsiInfoOdObject> item in profile.ObjectDictionary.Objects.ToList())
                {
                    ModuleCollection.MappingSlot.PortDirection direction = item.Value.DependOnSlot ? ModuleCollection.MappingSlot.PortDirection.Input : ModuleCollection.MappingSlot.PortDirection.Output;
                    ModuleCollection.MappingSlot srcSlot = srcMappingSlots.FirstOrDefault(x => x.Index() == src.Nr && x.Direction() == direction);
                    ModuleCollection.MappingSlot dstSlot = dstMappingSlots.FirstOrDefault(x => x.Index() == dst.Nr && x.Direction() == direction);
                    if (srcSlot == null || dstSlot == null)
                        continue;

                    foreach (CoeInitCommand cmd in src.Parent.Slave.SlaveConfig.SupportsMdp().StartupConfig.Coe.Commands.ToArray())
                    {
                        if (cmd.IsFixed || cmd.Index != item.Value.Index)
                            continue;

                        CoeInitCommand copy = new CoeInitCommand();
                        copy.Index = cmd.Index;
                        copy.Comment = cmd.Comment;
                        copy.SubIndex = cmd.SubIndex;
                        copy.Data = cmd.Data;
                        copy.CompleteAccess = cmd.CompleteAccess;
                        foreach (ResultCode transition in cmd.Transitions)
                            copy.Transitions.Add(transition);

                        copy.Index = copy.Index - srcSlot.Offset();
                        copy.Index = copy.Index + dstSlot.Offset();
                        dst.Parent.Slave.SlaveConfig.SupportsMdp().StartupConfig.Coe.UserCommands.Add(copy);
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the specified module is allowed in the specified slot.
        /// </summary>
        /// <param name="slot">Slot to check.</param>
        /// <param name="moduleEntry">Module entry to check.</param>
        /// <returns>Returns (c.)true if a module is allowed to be assigned to a slot, or else (c.)false.</returns>
        public bool IsModuleAllowed(Slot slot, ModuleEntry moduleEntry)
        {
            return slot.EcSlot.IsModuleAllowed(moduleEntry.SyvoLioModuleEntry.ModuleInfo);
        }

        /// <summary>
        /// Set the custom module name. The name of the slot number will be changed.
        /// </summary>
        /// <param name="slot">Slot to check.</param>
        /// <param name="name">Name to set.</param>
        public void SetCustomModuleName(Slot slot, string name)
        {
            foreach (SlotConfig listItem in this.Slave.MdpSlotList)
            {
                if (listItem.IsSet && listItem.SlotNr == slot.Nr)
                {
                    listItem.SlotName.Value = name;
                    break;
                }
            }

            UpdateMdpSlots();

            this.Slave.Device.UpdateDependencies();
        }

        /// <summary>
        /// Changes the download slot configuration mode.
        /// </summary>
        /// <param name="value">If true then CoE entry 0x10F3 configures
        /// the whole slot configuration of a slave (slot assignments, PDO records 
        /// and CoE initialization commands). Otherwise, if false, objects
        /// 0x2n33.1-0x2n33.9 are written with the PDO records and CoE initialization
        /// commands of assigned modules to slots.</param>
        public void SetDownloadSlotConfiguration(bool value)
        {
            this.Slave.SlaveConfig.SupportsMdp().MDP_Configuration.Value = value;
            this.Slave.Device.UpdateDependencies();
        }

        private void UpdateMdpSlots()
        {
            this.Slave.SlaveConfig.PdoConfig.SlotModuleList.Clear();
            this.Slave.MdpSlotList.WriteTo(this.Slave.SlaveConfig.PdoConfig.SlotModuleList);
            if (this.Slave.SlaveConfig != null && this.Slave.SlaveConfig.SupportsMdp().SlotInitCl != null)
                this.Slave.SlaveConfig.SupportsMdp().SlotInitCl.Update();
            this.Slave.MdpSlotList.Update(this.Slave.SlaveConfig.PdoConfig.SlotModuleList, this.Slave.MdpModulesList);
        }

        #region Static Helper

        /// <summary>
        /// Creates a list of PDO indices for a specific slot.
        /// </summary>
        /// <param name="slot">Slot of the device.</param>
        /// <param name="module">Module to the slot.</param>
        /// <returns>Returns a list of uint values with all PDO indices of the supplied module entry and slot.</returns>
        public static List<uint> CreatePdoIndexList(Slot slot, ModuleEntry module)
        {
            if (Logger.InternalError.Assert(slot != null))
                return null;
            if (Logger.InternalError.Assert(slot.EcSlot != null))
                return null;

            if (Logger.InternalError.Assert(module != null))
                return null;
            if (Logger.InternalError.Assert(module.SyvoLioModuleEntry != null))
                return null;

            List<uint> pdoIndex = new List<uint>();

            List<List<Pdo2>> lists = new List<List<Pdo2>>();
            lists.Add(module.SyvoLioModuleEntry.ModuleInfo.RxPdos);
            lists.Add(module.SyvoLioModuleEntry.ModuleInfo.TxPdos);

            foreach (List<Pdo2> list in lists)
            {
                foreach (Pdo2 pdo in list)
                {
                    uint index = ComputePdoIndex(slot, pdo);
                    if (index > 0)
                        pdoIndex.Add(index);
                }
            }

            return pdoIndex;
        }

        /// <summary>
        /// Relocates a PDO entry by moving it to the corresponding slot location.
        /// </summary>
        /// <param name="slot">Slot of the device.</param>
        /// <param name="module">Module to the slot.</param>
        /// <param name="pdoIndex">PDO index that should be relocated.</param>
        /// <param name="pdoEntryIndex">PDO entry index that should be relocated.</param>
        /// <returns>Returns a PDO entry index if it can be adjusted to the slot location, or else 0.</returns>
        public static uint RelocatePdoEntryIndex(Slot slot, ModuleEntry module, uint pdoIndex, uint pdoEntryIndex)
        {
            if (Logger.InternalError.AssertArgument(slot != null))
                return 0;
            if (Logger.InternalError.AssertArgument(slot.EcSlot != null))
                return 0;


            if (Logger.InternalError.AssertArgument(module != null))
                return 0;
            if (Logger.InternalError.AssertArgument(module.SyvoLioModuleEntry != null))
                return 0;

            List<EcPdoBase> pdoList = new List<EcPdoBase>();
            pdoList.AddRange(module.SyvoLioModuleEntry.ModuleInfo.RxPdos);
            pdoList.AddRange(module.SyvoLioModuleEntry.ModuleInfo.TxPdos);
            EcPdoBase pdo = pdoList.FirstOrDefault(x => x.PdoIndex == pdoIndex);
            if (pdo == null)
                return 0;

            PdoEntry2 pdoEntry = pdo.PdoEntryList.FirstOrDefault(x => x.Width == pdoEntryIndex);
            if (pdoEntry == null)
                return 0;

            return ComputePdoEntryIndex(slot, module, pdoEntry);
        }

        internal static uint ComputePdoEntryIndex(Slot slot, ModuleEntry module, TypeDescriptor pdoEntry)
        {
            uint slotIdx = slot.EcSlot.SlotNr - 1;
            uint slotSlave = slot.EcSlot.BaseConfiguration.SlaveNr;

            if (pdoEntry.DependOnSlot)
                return pdoEntry.Width + (uint)(slotIdx * slot.EcSlot.BaseConfiguration.SlotIndexIncrement);
            else if (pdoEntry.DependOnSlotGroup)
                return pdoEntry.Width + (uint)(slotSlave * slot.EcSlot.BaseConfiguration.SlaveIndexIncrement);
            else
                return pdoEntry.Width;
        }

        /// <summary>
        /// Relocates a PDO index by moving it to the corresponding slot location.
        /// </summary>
        /// <param name="slot">Slot of the device.</param>
        /// <param name="module">Module to the slot.</param>
        /// <param name="pdoIndex">PDO index that should be relocated.</param>
        /// <returns>Returns a PDO index if it can be adjusted to the slot location, or else 0.</returns>
        public static uint RelocatePdoIndex(Slot slot, ModuleEntry module, uint pdoIndex)
        {
            if (Logger.InternalError.AssertArgument(slot != null))
                return 0;
            if (Logger.InternalError.AssertArgument(slot.EcSlot != null))
                return 0;

            if (Logger.InternalError.AssertArgument(module != null))
                return 0;
            if (Logger.InternalError.AssertArgument(module.SyvoLioModuleEntry != null))
                return 0;

            List<EcPdoBase> pdoList = new List<EcPdoBase>();
            pdoList.AddRange(module.SyvoLioModuleEntry.ModuleInfo.RxPdos);
            pdoList.AddRange(module.SyvoLioModuleEntry.ModuleInfo.TxPdos);
            EcPdoBase pdo = pdoList.FirstOrDefault(x => x.PdoIndex == pdoIndex);
            if (pdo == null)
                return 0;

            return ComputePdoIndex(slot, pdo);
        }

        internal static uint ComputePdoIndex(Slot slot, EcPdoBase pdo)
        {
            uint slotIdx = slot.EcSlot.SlotNr - 1;
            uint slotSlave = slot.EcSlot.BaseConfiguration.SlaveNr;

            if (pdo.IsSlotIndex)
                return pdo.PdoIndex + (uint)(slotIdx * slot.EcSlot.BaseConfiguration.SlotPdoIndexIncrement);
            else if (pdo.IsSlaveIndex)
                return pdo.PdoIndex + (uint)(slotSlave * slot.EcSlot.BaseConfiguration.SlavePdoIndexIncrement);
            else
                return pdo.PdoIndex;
        }

        /// <summary>
        /// Relocates an init command by moving it to the corresponding slot location.
        /// </summary>
        /// <param name="slot">Slot of the device.</param>
        /// <param name="module">Module to the slot.</param>
        /// <param name="initCmdIndex">Initcommand index that should be relocated.</param>
        /// <returns>Returns an init command index if it can be adjusted to the slot location, or else 0.</returns>
        public static uint RelocateInitCmdIndex(Slot slot, ModuleEntry module, uint initCmdIndex)
        {
            if (Logger.InternalError.AssertArgument(slot != null))
                return 0;
            if (Logger.InternalError.AssertArgument(slot.EcSlot != null))
                return 0;

            if (Logger.InternalError.AssertArgument(module != null))
                return 0;
            if (Logger.InternalError.AssertArgument(module.SyvoLioModuleEntry != null))
                return 0;

            CoeInitCommand initCmd = module.SyvoLioModuleEntry.ModuleInfo.CoeInitCommands.FirstOrDefault(x => x.Index == initCmdIndex);
            if (initCmd == null)
                return 0;

            return ComputeInitCmdIndex(slot, initCmd);
        }

        internal static uint ComputeInitCmdIndex(Slot slot, CoeInitCommand initCmd)
        {
            uint slotIdx = slot.EcSlot.SlotNr - 1;
            uint slotSlave = slot.EcSlot.BaseConfiguration.SlaveNr;


            if (initCmd.DependOnSlot)
                return initCmd.Index + (uint)(slotIdx * slot.EcSlot.BaseConfiguration.SlotIndexIncrement);
            else if (initCmd.DependOnSlotGroup)
                return initCmd.Index + (uint)(slotSlave * slot.EcSlot.BaseConfiguration.SlaveIndexIncrement);
            else
                return initCmd.Index;
        }

        /// <summary>
        /// Determines the slot number to a specified PDO index. If more than one slot has the same ID then
        /// the first slot will returned. E.g. all slots of a single slot device have the ID 0x0002 but
        /// the slots 2 and 3 have different PDO indices and ID.
        /// </summary>
        /// <param name="pdoIndex">PDO to search for.</param>
        /// <param name="isInput">If true then it is an input PDO, otherwise an output.</param>
        /// <param name="skipDependOn">If true then only slot indices or slave indices will be considered (0x102nn or 0x101nn), otherwise all indices.</param>
        /// <returns>Returns a slot number if a specific PDO is assigned to a slot or null if the PDO is never assigned to any slot.</returns>
        public uint? GetSlotNumberForPdoIndex(uint pdoIndex, bool isInput, bool skipDependOn = false)
        {
            foreach (SlotModule pair in this.SlotModulePairs)
            {
                foreach (Pdo2 pdo in isInput ? pair.EcSlotModulePair.Profile().RxPdoList : pair.EcSlotModulePair.Profile().TxPdoList)
                {
                    if (pdo != null && pdoIndex == pdo.PdoIndex)
                    {
                        if (skipDependOn || pdo.IsSlaveIndex || pdo.IsSlotIndex)
                            return pair.EcSlotModulePair.Id();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Determines the module identifier to a specified PDO index. If more than one slot has the same ID then
        /// the first module ID will returned.
        /// </summary>
        /// <param name="pdoIndex">PDO to search for.</param>
        /// <param name="isInput">If true then it is an input PDO, otherwise an output.</param>
        /// <param name="skipDependOn">If true then only slot indices or slave indices will be considered (0x102nn or 0x101nn), otherwise all indices.</param>
        /// <returns>Returns a module number if a specific PDO is assigned to a slot or null if the PDO is never assigned to any slot.</returns>
        public uint? GetModuleIdentForPdoIndex(uint pdoIndex, bool isInput, bool skipDependOn = false)
        {
            uint? slotNr = GetSlotNumberForPdoIndex(pdoIndex, isInput, skipDependOn);
            if (slotNr == null)
                return null;
            return GetModuleIdentOfSlotNumber(slotNr.Value);
        }

        /// <summary>
        /// Determines the slot number to a specified CoE index. If more than one slot has the same ID then
        /// the first slot will returned. E.g. all slots of a single slot device have the ID 0x0002 but
        /// the slots 2 and 3 have different CoE indices and ID.
        /// </summary>
        /// <param name="coeObjectIndex">CoE object to search for.</param>
        /// <param name="skipDependOn">If true then only slot indices or slave indices will be considered (0x102nn or 0x101nn), otherwise all indices.</param>
        /// <returns>Returns a slot number if a specific COE entry is assigned to a slot or null if the COE is never assigned to any slot.</returns>
        public uint? GetSlotNumberForCoeIndex(uint coeObjectIndex, bool skipDependOn = false)
        {
            foreach (SlotModule pair in this.SlotModulePairs)
            {
                EcEsiInfoProfile profile = pair.EcSlotModulePair.Profile().OdProfile;
                if (profile != null && profile.ObjectDictionary != null && profile.ObjectDictionary.Objects != null && profile.ObjectDictionary.Objects.ContainsKey(coeObjectIndex))
                {
                    EcEsiInfoOdObject coeObject = profile.ObjectDictionary.Objects[coeObjectIndex];
                    if (skipDependOn || coeObject.DependOnSlot || coeObject.DependOnSlotGroup)
                        return pair.EcSlotModulePair.Id();
                }
            }
            return null;
        }

        /// <summary>
        /// Determines the module identifier to a specified CoE index. If more than one slot has the same ID then
        /// the first module ID will returned.
        /// </summary>
        /// <param name="coeObjectIndex">CoE object to search for.</param>
        /// <param name="skipDependOn">If true then only slot indices or slave indices will be considered (0x102nn or 0x101nn), otherwise all indices.</param>
        /// <returns>Returns module number if a specific COE is assigned to a slot or null if the COE is never assigned to any slot.</returns>
        public uint? GetModuleIdentForCoeIndex(uint coeObjectIndex, bool skipDependOn = false)
        {
            uint? slotNr = GetSlotNumberForCoeIndex(coeObjectIndex, skipDependOn);
            if (slotNr == null)
                return null;
            return GetModuleIdentOfSlotNumber(slotNr.Value);
        }

        /// <summary>
        /// Return the module number to a specified slot number.
        /// </summary>
        /// <param name="slotNr">Number of the slot to get the module ID for.</param>
        /// <returns>Module identifier, or null if no module is assigned.</returns>
        public uint? GetModuleIdentOfSlotNumber(uint slotNr)
        {
            SlotModule pair = this.SlotModulePairs.FirstOrDefault(x => x.Slot.Nr == slotNr);
            if (pair == null)
                return null;
            return pair.EcSlotModulePair.ModuleType().Ident;
        }

        /// <summary>
        /// Determines the index increment of a specified object index and slot number.
        /// </summary>
        /// <param name="pdoIndex">Specific PDO index to calculate the index increment.</param>
        /// <param name="slotNb">Specific slot number to calculate the index increment.</param>
        /// <returns>Returns the increment otherwise null.</returns>
        public uint? GetPdoIndexIncrement(uint pdoIndex, ushort slotNb, bool isInput)
        {
            LayoutItem config = this.Slave.SlaveConfig;

            Pdo2 pdo = isInput ? config.Description.GetInputPdos().FirstOrDefault(x => x.PdoIndex == pdoIndex) : config.Description.GetOutputPdos().FirstOrDefault(x => x.PdoIndex == pdoIndex);
            if (pdo == null)
                return null;

            if ((pdo.IsSlotIndex || pdo.IsSlaveIndex) && config.SupportsMdp() != null && config.SupportsMdp().MDP_Configuration != null)
            {
                // calculate the increment for indices which depend on a slot or slave
                uint increment = config.SupportsMdp().MDP_Configuration.DefaultPdoIndexIncrement;
                uint slot = 1;
                foreach (SlaveDevice entry in config.SupportsMdp().MDP_Configuration)
                {
                    if (slot + entry.MaxInstances > slotNb)
                    {
                        if (pdo.IsSlotIndex)
                        {
                            increment = entry.PdoIncrement;
                            break;
                        }
                        else if (pdo.IsSlaveIndex)
                        {
                            increment = entry.SlotGroupPdoIncrement;
                            break;
                        }
                    }
                    slot += entry.MaxInstances;
                }
                return increment;
            }

            return null;
        }

        /// <summary>
        /// Relocates a CoE index by moving it to the corresponding slot location.
        /// </summary>
        /// <param name="slot">Slot the CoE index is relocated for.</param>
        /// <param name="coeIndex">CoE index that should be relocated.</param>
        /// <returns>Returns the relocated CoE index, or the supplied index if no increment is available.</returns>
        public static uint RelocateCoeIndex(Slot slot, uint coeIndex)
        {
            if (Logger.InternalError.AssertArgument(slot != null))
                return 0;
            if (Logger.InternalError.AssertArgument(slot.Parent != null))
                return 0;

            uint? increment = slot.Parent.GetCoeIndexIncrement(coeIndex, (ushort)slot.Nr);
            if (increment != null)
            {
                return coeIndex + increment.Value * (slot.Nr - 1);
            }

            return coeIndex;
        }

        /// <summary>
        /// Determines the CoE index increment of a specified object index and slot number.
        /// </summary>
        /// <param name="coeIndex">Specific object index to calculate the index increment.</param>
        /// <param name="slotNb">Specific slot number to the the index increment for.</param>
        /// <returns>Returns the increment otherwise null.</returns>
        public uint? GetCoeIndexIncrement(uint coeIndex, ushort slotNb)
        {
            LayoutItem config = this.Slave.SlaveConfig;
            if (config == null || config.Description == null || config.Description.ObjectDictionary == null || config.SupportsMdp() == null || config.SupportsMdp().MDP_Configuration == null)
                return null;

            OdMap catalogObjDict = config.Description.ObjectDictionary.Map;
            if (catalogObjDict == null || !catalogObjDict.Objects.ContainsKey(coeIndex))
                return null;

            OdIndexEntry obj = catalogObjDict.Objects[coeIndex];


            if (!(obj.DependOnSlot || obj.DependOnSlotGroup))
                return null;

            uint result = obj.DependOnSlot ? config.SupportsMdp().MDP_Configuration.AST_AdObAdditionIndex_First : config.SupportsMdp().MDP_Configuration.SAST_AdObAdditionGroupIndex_First;

            // -- check if a module maps the object --
            // collect all PDOs of the assigned modules
            List<EcPdoBase> pdos = new List<EcPdoBase>();
            foreach (ModuleEntry2 pair in this.Slave.SlaveConfig.PdoConfig.SlotModuleList)
            {
                pdos.AddRange(pair.Profile().RxPdoList);
                pdos.AddRange(pair.Profile().TxPdoList);
            }
            bool found = pdos.Any(x => x.PdoIndex == coeIndex);

            // configure multiply indices
            uint slot = 1;
            foreach (SlaveDevice entry in config.SupportsMdp().MDP_Configuration)
            {
                if (slot + entry.MaxInstances > slotNb)
                {
                    if (obj.DependOnSlot)
                    {
                        result = found ? entry.PdoIncrement : entry.SlotIndexIncrement;
                        break;
                    }
                    else if (obj.DependOnSlotGroup)
                    {
                        result = found ? entry.SlotGroupPdoIncrement : entry.SlotGroupIndexIncrement;
                        break;
                    }
                }
                slot += entry.MaxInstances;
            }

            return result;
        }

        /// <summary>
        /// Returns a list of all init commands belonging to a module.
        /// </summary>
        /// <returns>Returns a list of all init commands belonging to a module.</returns>
        public List<SyvoLioSlaveCoe.InitCmd> GetModuleDefaultInitCommands()
        {
            LayoutItem config = this.Slave.SlaveConfig;

            List<SyvoLioSlaveCoe.InitCmd> initCommands = new List<SyvoLioSlaveCoe.InitCmd>();

            foreach (CoeInitCommand item in config.SupportsMdp().SlotInitCl.CoeInitCmd)
            {
                initCommands.Add(ToInitCmd(item));
            }

            return initCommands;
        }

        /// <summary>
        /// Returns a list of all init commands of the specified slot module.
        /// </summary>
        /// <param name="slotModule">Slot module object whose init commands should be returned.</param>
        /// <returns>Returns a list of all init commands of the specified slot module.</returns>
        public List<SyvoLioSlaveCoe.InitCmd> GetInitCommandsOfSlotModule(SlotModule slotModule)
        {
            List<SyvoLioSlaveCoe.InitCmd> initCommands = new List<SyvoLioSlaveCoe.InitCmd>();

            if (slotModule.EcSlotModulePair != null)
            {
                List<CoeInitCommand> ecInitCmds = slotModule.EcSlotModulePair.Profile().CoeInitCmd;
                if (ecInitCmds != null)
                {
                    initCommands.AddRange(ecInitCmds.Select(x => ToInitCmd(x)));
                }
            }

            return initCommands;
        }

        private static SyvoLioSlaveCoe.InitCmd ToInitCmd(CoeInitCommand ecInitCmd)
        {
            SyvoLioSlaveCoe.InitCmd initCmd = SyvoLioSlaveCoe.CreateInitCmd(ecInitCmd);
            initCmd.EcInitCmd = null;
            return initCmd;
        }

        #endregion

        #endregion
    }
}
