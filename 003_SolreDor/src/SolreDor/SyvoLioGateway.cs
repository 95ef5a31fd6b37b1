using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraneZa.Logger;

using App.Strings;

namespace SolreDor
{
    public class SyvoLioGateway : SyvoLioGatewayDevice
    {
        bool _skipNextUpdateDependencies;

        public string Name { get; private set; }
        public List<SyvoLioTreeDevice> Children { get; private set; }
        // the slaves under the gateway
        public ReadOnlyCollection<SyvoLioGatewaySlave> Slaves { get { return Children.OfType<SyvoLioGatewaySlave>().ToList().AsReadOnly(); } }
        public SyvoLioSlave Slave { get; set; }
        public SyvoLioTree Tree { get; set; }
        public SyvoLioGatewayProcessImage ProcessImage { get; private set; }

        private uint _uniqueId = 1;
        public uint NextUniqueId { get { return _uniqueId++; } }

        internal bool DisableNotifyObjectChanged { get; set; }

        protected SyvoLioGateway(SyvoLioSlave slave)
        {
            Name = slave.Type;
            Slave = slave;
            
            Children = new List<SyvoLioTreeDevice>();
            
            Tree = new SyvoLioTree();

            ProcessImage = new SyvoLioGatewayProcessImage(this);
        }

        public override string ToString()
        {
            return StringTable.UM() + UniqueId + StringTable.GetString77();
        }

        public override string ToTreeName()
        {
            return StringTable.Um() + UniqueId;
        }

        internal void SyncUniqueIdCounter()
        {
            if (Children.Count == 0) return;
            var maxUId = Children.Max(child => child.UniqueId);
            if (maxUId >= _uniqueId) _uniqueId = maxUId + 1;
        }

        public virtual void ResetCatalog() { /* NOP */ }

        public virtual CatalogDeviceGroup[] GetCatalogDeviceGroups() { return null; }
        public virtual CatalogDevice[] GetCatalogDevices() { return null; }
        public virtual bool IsCatalogDeviceAllowed(SyvoLioTreeDevice parent, CatalogDevice device, bool subModule) { return true; }

        public virtual bool GatewayIsActivated()
        {
            return false;
        }

        public virtual void OnUpdateDependency()
        {
            if (ProcessImage == null) return;

            if (_skipNextUpdateDependencies)
            {
                _skipNextUpdateDependencies = false;
                return;
            }

            if (!ProcessImage.IsDirty)
            {
                return;
            }

            if (!ProcessImage.IsActivated())
            {
                return;
            }

            var inputPdos = ProcessImage.GetPdos().Where(pdo => pdo.IsOutput == false).ToList();
            var ouptutPdos = ProcessImage.GetPdos().Where(pdo => pdo.IsOutput).ToList();
            var coeInitCmds = ProcessImage.GetCoeInitCmds().ToList();

            if (_CompareObjects(inputPdos, Slave.PdosData.InputPdos))
            {
                foreach (var gw in Slave.Gateways.Gateways)
                {
                    gw.DisableNotifyObjectChanged = true;
                }

                Slave.PdosData.ClearPdos(false, true);
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
                foreach (var pdo in inputPdos) Slave.PdosData.Add(pdo, pdo.Excluded, pdo.PdoEntries, false, true);

                foreach (var gw in Slave.Gateways.Gateways)
                {
                    gw.DisableNotifyObjectChanged = false;
                }

                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
            }
            if (_CompareObjects(ouptutPdos, Slave.PdosData.OutputPdos))
            {
                foreach (var gw in Slave.Gateways.Gateways)
                {
                    gw.DisableNotifyObjectChanged = true;
                }

                Slave.PdosData.ClearPdos(true, true);
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
                foreach (var pdo in ouptutPdos) Slave.PdosData.Add(pdo, pdo.Excluded, pdo.PdoEntries, true, true);

                foreach (var gw in Slave.Gateways.Gateways)
                {
                    gw.DisableNotifyObjectChanged = false;
                }

                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
            }

            _FilterInitCmds(Slave, coeInitCmds);

            var slaveInitCmds = Slave.CoeData.InitCmds.ToList();
            _FilterInitCmds(Slave, slaveInitCmds);

            if (_CompareObjects(coeInitCmds, slaveInitCmds))
            {
                foreach (var gw in Slave.Gateways.Gateways)
                {
                    gw.DisableNotifyObjectChanged = true;
                }

                foreach (var cmd in Slave.CoeData.InitCmds.ToArray()) Slave.CoeData.RemoveInitCmd(cmd, true);
                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
                foreach (var cmd in coeInitCmds) Slave.CoeData.AddInitCmd(cmd, true);

                foreach (var gw in Slave.Gateways.Gateways)
                {
                    gw.DisableNotifyObjectChanged = false;
                }

                _skipNextUpdateDependencies = true;
                Slave.Device.VerifyUpdateDependencies(true);
            }
        }

        public virtual void OnAfterUpdateDependency() { /* NOP */ }

        private static bool _CompareObjects(IList<SyvoLioSlavePdo.Pdo> src, IList<SyvoLioSlavePdo.Pdo> dst)
        {
            if (src.Count != dst.Count) return true;
            for (var i = 0; i < src.Count; i++)
            {
                var strSrc = "" + src[i] + src[i].PdoEntries.Aggregate("", (current, entry) => current + (", " + entry));
                var strDst = "";
                strDst += dst[i];
                strDst += dst[i].PdoEntries.Aggregate("", (current, pdoEntry) => current + (", " + pdoEntry));
                if (!strSrc.Equals(strDst)) return true;
            }
            return false;
        }

        private static bool _CompareObjects(IList<SyvoLioSlaveCoe.InitCmd> src, IList<SyvoLioSlaveCoe.InitCmd> dst)
        {
            if (src.Count != dst.Count) return true;
            for (var i = 0; i < src.Count; i++)
            {
                if (src[i].ToHashItem() != dst[i].ToHashItem()) return true;
            }
            return false;
        }

        private static void _FilterInitCmds(SyvoLioSlave slave, IList<SyvoLioSlaveCoe.InitCmd> initCmds)
        {
            var filteredInitCmds = new List<SyvoLioSlaveCoe.InitCmd>();
            foreach (var cmd in initCmds)
            {
                if ((cmd.Id == 0) && slave.CoeData.IsGeneratedOnlyInitCmd(cmd)) continue;
                filteredInitCmds.Add(cmd);
            }
            initCmds.Clear();
            foreach (var cmd in filteredInitCmds) initCmds.Add(cmd);
        }

        public virtual void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
        }

        public virtual bool CanAppend(SyvoLioTreeDevice parent, bool subModule) { return false; }
        public virtual bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false) { return false; }

        public virtual bool CanRemove(SyvoLioTreeDevice parent) { return false; }
        public virtual bool Remove(SyvoLioTreeDevice device) { return false; }

        public virtual bool CanMove(SyvoLioTreeDevice src, SyvoLioTreeDevice dst) { return false; }
        public virtual bool Move(SyvoLioTreeDevice src, SyvoLioTreeDevice dst, bool skipUpdateDependencies = false) { return false; }

        public virtual bool CanCopy(SyvoLioTreeDevice src, SyvoLioTreeDevice dst) { return false; }
        public virtual bool Copy(SyvoLioTreeDevice src, SyvoLioTreeDevice dst, bool skipUpdateDependencies = false) { return false; }

        internal void NotifyObjectChanged(EObjectType type, object[] data)
        {
            if (DisableNotifyObjectChanged) return;
            OnObjectChanged(type, data);
        }

        protected virtual void OnObjectChanged(EObjectType type, object[] data)
        {
            /* NOP */
        }

        public static OdSubEntry GetOdSubEntry(List<OdEntry> entries, uint index, uint subIndex)
        {
            var odEntry = entries.FirstOrDefault(x => x.Index == index);
            if (odEntry == null) return null;
            if (odEntry.SubEntries.Count <= subIndex) return null;
            return odEntry.SubEntries[(int)subIndex];
        }

        public static string GetOdValue(List<OdEntry> entries, uint index, uint subIndex, string defValue)
        {
            var subEntry = GetOdSubEntry(entries, index, subIndex);
            if (subEntry == null || subEntry.Value == null) return defValue;
            if (string.IsNullOrEmpty(subEntry.Value)) return defValue;
            return subEntry.Value;
        }

        public static bool SetOdValue(List<OdEntry> entries, uint index, uint subIndex, string value)
        {
            var subEntry = GetOdSubEntry(entries, index, subIndex);
            if (subEntry == null) return false;
            subEntry.Value = value;
            return true;
        }

        public bool UpdateGatewayDependencies(bool skipUpdateDependencies = false)
        {
            ProcessImage.MarkDirty();

            if (skipUpdateDependencies)
            {
                return true;
            }

            return Slave.UpdateDependency();
        }

        public bool UpdateGatewaySlaveDependencies(SyvoLioGatewaySlave slave, bool skipUpdateDependencies = false)
        {
            ProcessImage.MarkSlaveDirty(slave);

            if (skipUpdateDependencies)
            {
                return true;
            }

            return Slave.UpdateDependency();
        }

        public static string GenerateDeviceName(string format, int startIdx, IEnumerable<string> usedNames = null)
        {
            var name = string.Format(format, startIdx);
            if (usedNames == null) return name;

            var names = usedNames.ToArray();
            while (names.Contains(name))
            {
                name = string.Format(format, ++startIdx);
            }

            return name;
        }

        protected void MoveSubsequentSlaves(SyvoLioTreeDevice device, uint slotId, int steps)
        {
            foreach (var entry in Tree.Entries.Where(entry => entry.Src.GetType() == device.GetType() && entry.TypeDataAsUint >= slotId))
            {
                entry.TypeDataAsUint = (uint)(entry.TypeDataAsUint + steps);
            }
        }

        protected void MoveSubsequentModules(SyvoLioTreeDevice gatewaySlave, uint slotId, int steps)
        {
            foreach (var entry in Tree.Entries.Where(entry => entry.Dst == gatewaySlave && entry.TypeDataAsUint >= slotId))
            {
                entry.TypeDataAsUint = (uint)(entry.TypeDataAsUint + steps);
            }
        }

        #region Shared code of the gateways

        // features of the gateways whose devices form a tree below the gateway (sub-bus slaves, modules...)
        protected static readonly EGatewayFeature[] SubBusFeatures =
        {
            EGatewayFeature.EChildren, EGatewayFeature.ESubChildren, EGatewayFeature.EOdEntries,
            EGatewayFeature.EOdActions, EGatewayFeature.EAppendMultipleDevices
        };

        // features of the gateways with numbered slots, one device in each
        protected static readonly EGatewayFeature[] SlotFeatures =
        {
            EGatewayFeature.EChildren, EGatewayFeature.EOdEntries, EGatewayFeature.EOdActions,
            EGatewayFeature.ESlotModuleData, EGatewayFeature.EModulesView, EGatewayFeature.EAppendMultipleDevices
        };

        // True if the gateway type is supported and the slave is the terminal of vendor 2 with the product code.
        protected static bool IsGatewayTerminal(SyvoLioSlave slave, EGatewayType type, uint productCode)
        {
            if (InternalError.AssertArgument(slave != null))
                return false;
            if (!SolreDorDefaults.IsSupported(type))
                return false;
            return slave.VendorId == 0x00000002 && slave.ProductCode == productCode;
        }

        // revision 10 (low word) is the slave terminal of a fieldbus, which has no master
        protected static bool IsSlaveTerminal(SyvoLioSlave slave)
        {
            return (slave.RevisionNo & 0x0000FFFF) == 0x0000000A;
        }

        // Index of the n-th (zero based) PDO of a gateway: RxPDO 0x1600 + n, TxPDO 0x1A00 + n.
        protected static uint GatewayPdoIndex(bool isOutput, uint n)
        {
            return (isOutput ? 0x1600u : 0x1A00u) + n;
        }

        // Index of the entries of the n-th (zero based) PDO of a gateway: 0x7000 or 0x6000 + n * 0x10.
        protected static uint GatewayEntryIndex(bool isOutput, uint n)
        {
            return (isOutput ? 0x7000u : 0x6000u) + n * 0x10;
        }

        // Creates an empty gateway PDO; outputs are assigned to SM2 and inputs to SM3.
        internal static SyvoLioSlavePdo.Pdo CreateGatewayPdo(uint index, string name, bool isOutput)
        {
            return new SyvoLioSlavePdo.Pdo
            {
                Index = index,
                Name = name,
                IsOutput = isOutput,
                Sm = isOutput ? 2u : 3u
            };
        }

        // Creates the n-th (zero based) gateway PDO of a direction with count entries of one data
        // type (sub indexes 1 to count, named by entryName from the sub index).
        protected static SyvoLioSlavePdo.Pdo CreateGatewayPdo(uint n, string name, bool isOutput, uint count, Func<uint, string> entryName, string dataType, uint bitLen)
        {
            var pdo = CreateGatewayPdo(GatewayPdoIndex(isOutput, n), name, isOutput);
            for (uint i = 1; i <= count; i++)
            {
                pdo.PdoEntries.Add(CreateGatewayPdoEntry(GatewayEntryIndex(isOutput, n), i, entryName(i), dataType, bitLen));
            }
            pdo.CalcBitLen();
            return pdo;
        }

        // Creates a PDO entry for a gateway variable.
        internal static SyvoLioSlavePdo.PdoEntry CreateGatewayPdoEntry(uint index, uint subIndex, string name, string dataType, uint bitLen)
        {
            return new SyvoLioSlavePdo.PdoEntry
            {
                Index = index,
                Subindex = subIndex,
                Name = name,
                Datatype = dataType,
                BitLen = bitLen
            };
        }

        // Marks the process image activated; false if the gateway is not activated (no process image).
        protected bool ActivateProcessImage(ProcessImageData piData)
        {
            if (!GatewayIsActivated())
            {
                return false;
            }
            piData.Activated = true;
            return true;
        }

        // Copies the PDO entries of a device into the input or the output PDO of the EtherCAT slave,
        // as the direction of their PDO tells; placeEntry sets index and sub index of each copy in
        // its target PDO before it is added. The device keeps its PDOs as process image PDOs.
        protected static void MapDevicePdos(SyvoLioGatewaySlave device, SyvoLioSlavePdo.Pdo inputPdo, SyvoLioSlavePdo.Pdo outputPdo, Action<SyvoLioSlavePdo.PdoEntry, SyvoLioSlavePdo.Pdo> placeEntry)
        {
            device.ProcessImagePdos.Clear();
            foreach (var pdo in device.Pdos)
            {
                var target = pdo.IsOutput ? outputPdo : inputPdo;
                foreach (var pdoEntry in pdo.PdoEntries)
                {
                    var newEntry = pdoEntry.Clone();
                    newEntry.EcPdoEntryObject = null;
                    placeEntry(newEntry, target);
                    target.PdoEntries.Add(newEntry);
                }
                device.ProcessImagePdos.Add(pdo);
            }
        }

        // Adds the PDOs that got entries to the process image.
        protected static void AddFilledPdos(ProcessImageData piData, params SyvoLioSlavePdo.Pdo[] pdos)
        {
            foreach (var pdo in pdos)
            {
                if (pdo.PdoEntries.Count == 0) continue;
                pdo.CalcBitLen();
                piData.Pdos.Add(pdo);
            }
        }

        // Maps every sub-bus slave of type T below the gateway, in port order, into the process image.
        protected void AddSlavesToProcessImage<T>(ProcessImageData piData) where T : SyvoLioGatewaySlave
        {
            uint slaveIdx = 0;
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is T).OrderBy(e => e.TypeDataAsUint))
            {
                AddSlaveToProcessImage(piData, (SyvoLioGatewaySlave)entry.Src, slaveIdx++);
            }
        }

        // Maps the PDOs of a sub-bus slave and of its modules into one TxPDO (0x1A00 + n, entries in
        // 0x6000 + n * 0x10) and one RxPDO (0x1600 + n, entries in 0x7000 + n * 0x10) of the EtherCAT
        // slave, n being the zero based position of the sub-bus slave.
        private void AddSlaveToProcessImage(ProcessImageData piData, SyvoLioGatewaySlave gwSlave, uint slaveIdx)
        {
            var inputPdo = CreateGatewayPdo(GatewayPdoIndex(false, slaveIdx), gwSlave.Name, false);
            var outputPdo = CreateGatewayPdo(GatewayPdoIndex(true, slaveIdx), gwSlave.Name, true);

            var devices = new List<SyvoLioGatewaySlave> { gwSlave };
            devices.AddRange(GetSubDevices(gwSlave));
            foreach (var device in devices)
            {
                MapDevicePdos(device, inputPdo, outputPdo, (newEntry, target) =>
                {
                    if (newEntry.Index != 0)
                    {
                        // padding entries keep index 0
                        newEntry.Index = GatewayEntryIndex(target.IsOutput, slaveIdx);
                        newEntry.Subindex = (uint)(target.PdoEntries.Count(e => e.Index != 0) + 1);
                    }
                });
            }
            AddFilledPdos(piData, inputPdo, outputPdo);
        }

        // Returns the devices below a device of the gateway tree, depth first and in port order.
        internal List<SyvoLioGatewaySlave> GetSubDevices(SyvoLioTreeDevice parent)
        {
            var result = new List<SyvoLioGatewaySlave>();
            foreach (var entry in Tree.Entries.Where(e => e.Dst == parent).OrderBy(e => e.TypeDataAsUint))
            {
                var device = entry.Src as SyvoLioGatewaySlave;
                if (device == null) continue;
                result.Add(device);
                result.AddRange(GetSubDevices(device));
            }
            return result;
        }

        // OD entries of a gateway activated by OD entry 1, sub index 0: built on first read, dropped when written
        private List<OdEntry> _activationOdEntries;

        // settings object 1 with the activation as sub index 0
        internal static List<OdEntry> CreateActivationEntries(bool activated)
        {
            var od = new OdEntry { Index = 1, Name = DraneZa.GatewayTexts.Settings, Visible = true };
            od.SubEntries.Add(new OdSubEntry
            {
                Name = "Activated",
                DataType = OdDataType.EInt,
                ReadOnly = false,
                Value = activated ? DraneZa.GatewayTexts.ConstTrue : DraneZa.GatewayTexts.ConstFalse,
                Visible = true,
                EnumValues = new List<OdEnumEntry>
                {
                    new OdEnumEntry { Name = "Disabled", Value = DraneZa.GatewayTexts.ConstFalse },
                    new OdEnumEntry { Name = "Enabled", Value = DraneZa.GatewayTexts.ConstTrue }
                }
            });
            od.UpdateParentOfSubEntries();
            return new List<OdEntry> { od };
        }

        // Returns the OD entries of the gateway: the activation entries, to whose settings object
        // addSubEntries adds the further settings; built once until the entries are written.
        protected List<OdEntry> ReadActivationOdEntries(bool activated, Action<OdEntry> addSubEntries = null)
        {
            if (_activationOdEntries == null)
            {
                var entries = CreateActivationEntries(activated);
                if (addSubEntries != null) addSubEntries(entries[0]);
                _activationOdEntries = entries;
            }
            return _activationOdEntries;
        }

        // the activation written to OD entry 1, sub index 0
        protected static bool IsActivatedIn(List<OdEntry> entries)
        {
            return uint.Parse(GetOdValue(entries, 1, 0, DraneZa.GatewayTexts.ConstFalse)) == 1;
        }

        // Drops the OD entries read before and updates the dependencies once the entries are written.
        protected bool OnActivationOdEntriesWritten(bool skipUpdateDependencies)
        {
            _activationOdEntries = null;
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        // the action that activates the gateway: OD entry 1, sub index 0
        protected static OdAction[] CreateActivationActions()
        {
            return new[] { new OdAction { Name = EGatewayAction.EActivate, OdIndex = 1, OdSubIndex = 0 } };
        }

        // Catalogue of a gateway, built on first use and kept until it is reset.
        protected class CatalogCache
        {
            private readonly Action<List<CatalogDeviceGroup>, List<CatalogDevice>> _fill;
            private CatalogDeviceGroup[] _groups;
            private CatalogDevice[] _devices;

            public CatalogCache(Action<List<CatalogDeviceGroup>, List<CatalogDevice>> fill)
            {
                _fill = fill;
            }

            public CatalogDeviceGroup[] Groups
            {
                get { Fill(); return _groups; }
            }

            public CatalogDevice[] Devices
            {
                get { Fill(); return _devices; }
            }

            public void Reset()
            {
                _groups = null;
                _devices = null;
            }

            private void Fill()
            {
                if (_groups != null && _devices != null)
                {
                    return;
                }
                var groups = new List<CatalogDeviceGroup>();
                var devices = new List<CatalogDevice>();
                _fill(groups, devices);
                _groups = groups.ToArray();
                _devices = devices.ToArray();
            }
        }

        // Slots 1 to count of a gateway with numbered slots. In such a gateway every slot holds one
        // device directly below the gateway, the slot number being the type data of its tree entry.
        protected static List<GatewaySlot> CreateSlots(uint count)
        {
            var slots = new List<GatewaySlot>();
            for (uint i = 1; i <= count; i++)
            {
                slots.Add(new GatewaySlot { Index = i, Name = string.Format("Slot {0}", i) });
            }
            return slots;
        }

        // Slots and modules, with the module entry of each device of type T paired to its slot.
        protected GatewaySlotModuleData CreateSlotModuleData<T>(List<GatewaySlot> slots, List<GatewayModule> modules, Func<T, GatewayModuleEntry> moduleEntryOf) where T : SyvoLioTreeDevice
        {
            var data = new GatewaySlotModuleData();
            data.Slots.AddRange(slots);
            data.Modules.AddRange(modules);
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is T))
            {
                var slot = slots.FirstOrDefault(s => s.Index == entry.TypeDataAsUint);
                var moduleEntry = moduleEntryOf((T)entry.Src);
                if (slot != null && moduleEntry != null)
                {
                    data.Pairs[slot] = moduleEntry;
                }
            }
            return data;
        }

        // Puts a device into a slot that RemoveFromSlot emptied.
        protected bool AddToSlot(GatewaySlot slot, SyvoLioGatewaySlave device, bool skipUpdateDependencies)
        {
            Children.Add(device);
            ProcessImage.Update(device);
            Tree.Add(this, device, slot.Index);
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        // Removes the device of a slot; false if the slot is empty.
        protected bool RemoveFromSlot(uint slotNr)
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

        // Empties a slot; false if it is empty already.
        protected bool ClearGatewaySlot(GatewaySlot slot, bool skipUpdateDependencies)
        {
            if (slot == null || !RemoveFromSlot(slot.Index))
            {
                return false;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        // A device can be appended to an activated gateway while one of its slots is free.
        protected bool CanAppendToSlots(bool subModule, uint slotCount)
        {
            return GatewayIsActivated() && !subModule && Tree.Entries.Count(e => e.Dst == this) < slotCount;
        }

        // Puts the catalogue devices (of type T) into the first free slots behind the selected device.
        protected bool AppendToSlots<T>(SyvoLioTreeDevice selected, CatalogDevice[] devices, List<GatewaySlot> slots, Func<T, GatewayModuleEntry> moduleEntryOf, bool skipUpdateDependencies) where T : CatalogDevice
        {
            if (devices == null || devices.Length == 0) return false;

            uint slotNr = 1;
            var selectedEntry = Tree.Entries.FirstOrDefault(e => e.Src == selected);
            if (selectedEntry != null)
                slotNr = selectedEntry.TypeDataAsUint + 1;

            foreach (var catalogDevice in devices)
            {
                var device = catalogDevice as T;
                if (device == null) return false;

                while (slotNr <= slots.Count && Tree.Entries.Any(e => e.Dst == this && e.TypeDataAsUint == slotNr))
                    slotNr++;
                if (slotNr > slots.Count) return false;

                if (!ApplySlot(slots[(int)slotNr - 1], moduleEntryOf(device), true)) return false;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        #endregion

        public enum EGatewayType
        {
            EUnknown,

            EBk1120,

            EEl6224,

            EEl66310010,
            EEl6731,
            EEl67310010,
            EEl6751,
            EEl67510010,
            EEl6752,
            EEl67520010,

            EMdp
        }

        public class CatalogDeviceGroup
        {
            public string Name { get; set; }
            public byte[] Image { get; set; }
            public CatalogDeviceGroup Parent { get; set; }

            public override string ToString()
            {
                return string.Format(StringTable.GetString38(), Name ?? StringTable.GetString172());
            }
        }

        public class CatalogDevice
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public byte[] Image { get; set; }
            public CatalogDeviceGroup Group { get; set; }

            public override string ToString()
            {
                return string.Format(StringTable.GetString837(), Name ?? StringTable.GetString172(), Id ?? StringTable.GetString172());
            }
        }

        public class ProcessImageData
        {
            public bool Activated { get; set; }
            public List<SyvoLioSlavePdo.Pdo> Pdos { get; private set; }
            public List<SyvoLioSlaveCoe.InitCmd> InitCmds { get; private set; }

            public ProcessImageData()
            {
                Pdos = new List<SyvoLioSlavePdo.Pdo>();
                InitCmds = new List<SyvoLioSlaveCoe.InitCmd>();
            }
        }

        public enum EObjectType
        {
            EUnknown,

            EPdoAdd,
            EPdoBeforeEdit,
            EPdoEdit,
            EPdoRemove,
            EPdoChangeAssignment,

            ECoeInitCmdAdd,
            ECoeInitCmdEdit,
            ECoeInitCmdRemove
        }
    }
}
