using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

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

        // Maps the PDOs of a sub-bus slave and of its modules into one TxPDO (0x1A00 + n, entries in
        // 0x6000 + n * 0x10) and one RxPDO (0x1600 + n, entries in 0x7000 + n * 0x10) of the EtherCAT
        // slave, n being the zero based position of the sub-bus slave.
        protected void AddSlaveToProcessImage(ProcessImageData piData, SyvoLioGatewaySlave gwSlave, uint slaveIdx)
        {
            var inputPdo = CreateGatewayPdo(0x1A00 + slaveIdx, gwSlave.Name, false);
            var outputPdo = CreateGatewayPdo(0x1600 + slaveIdx, gwSlave.Name, true);

            var devices = new List<SyvoLioGatewaySlave> { gwSlave };
            devices.AddRange(GetSubDevices(gwSlave));

            foreach (var device in devices)
            {
                device.ProcessImagePdos.Clear();
                foreach (var pdo in device.Pdos)
                {
                    var target = pdo.IsOutput ? outputPdo : inputPdo;
                    var entryIndex = (pdo.IsOutput ? 0x7000u : 0x6000u) + slaveIdx * 0x10;
                    foreach (var pdoEntry in pdo.PdoEntries)
                    {
                        var newEntry = pdoEntry.Clone();
                        newEntry.EcPdoEntryObject = null;
                        if (pdoEntry.Index != 0)
                        {
                            // padding entries keep index 0
                            newEntry.Index = entryIndex;
                            newEntry.Subindex = (uint)(target.PdoEntries.Count(e => e.Index != 0) + 1);
                        }
                        target.PdoEntries.Add(newEntry);
                    }
                    device.ProcessImagePdos.Add(pdo);
                }
            }

            foreach (var pdo in new[] { inputPdo, outputPdo })
            {
                if (pdo.PdoEntries.Count == 0) continue;
                pdo.CalcBitLen();
                piData.Pdos.Add(pdo);
            }
        }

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
