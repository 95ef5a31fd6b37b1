using System;
using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// CANopen master terminal: CANopen slaves with their PDOs (grouped in nodes), PDO variables,
    /// start-up SDOs and receive filters. Every CANopen PDO becomes a PDO of the EtherCAT slave.
    /// </summary>
    public class SyvoLioGatewayEl6751 : SyvoLioGateway
    {
        #region Sub Classes

        public class El6751Settings
        {
            public bool Activated { get; set; }
        }

        public enum EEl6751DeviceKind
        {
            ESlave,
            EFilter,
            ENode,
            ESdo,
            ETxPdo,
            ERxPdo,
            EVariable
        }

        /// <summary>
        /// Catalogue device of the CANopen gateways.
        /// </summary>
        public class El6751CatalogDevice : CatalogDevice
        {
            public EEl6751DeviceKind Kind { get; set; }
            /// <summary>
            /// CANopen data type of a variable.
            /// </summary>
            public uint DataType { get; set; }
        }

        #endregion

        // CANopen basic data types: index, name, bit length
        private static readonly Tuple<uint, string, uint>[] DataTypes =
        {
            Tuple.Create(0x0001u, "BOOL", 1u),
            Tuple.Create(0x0002u, "SINT", 8u),
            Tuple.Create(0x0003u, "INT", 16u),
            Tuple.Create(0x0004u, "DINT", 32u),
            Tuple.Create(0x0005u, "USINT", 8u),
            Tuple.Create(0x0006u, "UINT", 16u),
            Tuple.Create(0x0007u, "UDINT", 32u),
            Tuple.Create(0x0008u, "REAL", 32u),
            Tuple.Create(0x0011u, "LREAL", 64u),
            Tuple.Create(0x0015u, "LINT", 64u),
            Tuple.Create(0x001Bu, "ULINT", 64u)
        };

        public El6751Settings Settings { get; set; }

        private readonly CatalogCache _catalog;

        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            // the slave terminal has no master
            return IsGatewayTerminal(slave, EGatewayType.EEl6751, 0x1A5F3052) && SolreDorDefaults.EnableGatewayMasters && !IsSlaveTerminal(slave);
        }

        internal SyvoLioGatewayEl6751(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.AddRange(SubBusFeatures);
            GatewayFeatures.Add(EGatewayFeature.EMasterByRevision);

            Settings = new El6751Settings();
            _catalog = new CatalogCache((groups, devices) => CreateCatalog(true, groups, devices));
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "EL6751";
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        #region Catalog

        public override void ResetCatalog()
        {
            _catalog.Reset();
        }

        public override CatalogDeviceGroup[] GetCatalogDeviceGroups()
        {
            return _catalog.Groups;
        }

        public override CatalogDevice[] GetCatalogDevices()
        {
            return _catalog.Devices;
        }

        // Catalogue of the CANopen gateways; slaves, SDOs and filters exist on the master only.
        internal static void CreateCatalog(bool master, List<CatalogDeviceGroup> groups, List<CatalogDevice> devices)
        {
            var deviceGroup = new CatalogDeviceGroup { Name = "Devices" };
            groups.Add(deviceGroup);
            if (master)
            {
                devices.Add(new El6751CatalogDevice { Id = "Slave", Name = "CANopen Slave", Group = deviceGroup, Kind = EEl6751DeviceKind.ESlave });
                devices.Add(new El6751CatalogDevice { Id = "Filter", Name = "Filter", Group = deviceGroup, Kind = EEl6751DeviceKind.EFilter });
                devices.Add(new El6751CatalogDevice { Id = "Sdo", Name = "SDO", Group = deviceGroup, Kind = EEl6751DeviceKind.ESdo });
            }
            devices.Add(new El6751CatalogDevice { Id = "Node", Name = "Node", Group = deviceGroup, Kind = EEl6751DeviceKind.ENode });

            var pdoGroup = new CatalogDeviceGroup { Name = "PDO" };
            groups.Add(pdoGroup);
            devices.Add(new El6751CatalogDevice { Id = "TxPdo", Name = "TxPDO", Group = pdoGroup, Kind = EEl6751DeviceKind.ETxPdo });
            devices.Add(new El6751CatalogDevice { Id = "RxPdo", Name = "RxPDO", Group = pdoGroup, Kind = EEl6751DeviceKind.ERxPdo });

            var variableGroup = new CatalogDeviceGroup { Name = "Variable" };
            groups.Add(variableGroup);
            foreach (var dataType in DataTypes)
            {
                devices.Add(new El6751CatalogDevice { Id = string.Format("0x{0:X4}", dataType.Item1), Name = dataType.Item2, Group = variableGroup, Kind = EEl6751DeviceKind.EVariable, DataType = dataType.Item1 });
            }
        }

        #endregion

        #region Tree

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            if (!Settings.Activated)
                return false;
            if (parent is SyvoLioGatewayEl6751Variable && subModule)
                return false;
            if ((parent is SyvoLioGatewayEl6751Filter || parent is SyvoLioGatewayEl6751Sdo) && subModule)
                return false;
            return true;
        }

        public override bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            if (devices == null || devices.Length == 0) return false;
            foreach (var catalogDevice in devices)
            {
                var device = catalogDevice as El6751CatalogDevice;
                if (device == null) return false;

                SyvoLioTreeDevice created;
                if (device.Kind == EEl6751DeviceKind.ESlave)
                {
                    var nodeId = 1;
                    var slaves = Tree.Entries.Where(e => e.Src is SyvoLioGatewayEl6751Slave).ToList();
                    if (slaves.Count > 0)
                        nodeId = slaves.Max(e => ((SyvoLioGatewayEl6751Slave)e.Src).Settings.NodeId) + 1;

                    var slave = new SyvoLioGatewayEl6751Slave(this);
                    slave.Name = string.Format("{0} {1}", DraneZa.GatewayTexts.DevEl6751Slave, nodeId);
                    slave.CatalogDevice = catalogDevice;
                    slave.Settings.NodeId = (ushort)nodeId;
                    created = slave;
                    AddAfter(this, parent, slave);
                }
                else if (device.Kind == EEl6751DeviceKind.EFilter)
                {
                    var filter = new SyvoLioGatewayEl6751Filter(this);
                    filter.CatalogDevice = catalogDevice;
                    created = filter;
                    AddAfter(this, parent, filter);
                }
                else
                {
                    created = AppendDevice(this, parent, device);
                }

                if (created == null) return false;
                Children.Add(created);
                ProcessImage.Update((SyvoLioGatewaySlave)created);
                parent = created;
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        // Appends nodes, SDOs, PDOs and variables; the parent that fits the device kind is searched
        // upwards from the selected device.
        internal static SyvoLioGatewaySlave AppendDevice(SyvoLioGateway gateway, SyvoLioTreeDevice selected, El6751CatalogDevice device)
        {
            SyvoLioGatewaySlave created;
            SyvoLioTreeDevice parent;
            switch (device.Kind)
            {
                case EEl6751DeviceKind.ENode:
                    parent = FindParent(gateway, selected, d => d is SyvoLioGatewayEl6751Slave || d is SyvoLioGatewayEl67510010);
                    created = new SyvoLioGatewayEl6751Node(gateway) { CatalogDevice = device };
                    break;
                case EEl6751DeviceKind.ESdo:
                    parent = FindParent(gateway, selected, d => d is SyvoLioGatewayEl6751Slave);
                    created = new SyvoLioGatewayEl6751Sdo(gateway) { CatalogDevice = device };
                    break;
                case EEl6751DeviceKind.ETxPdo:
                case EEl6751DeviceKind.ERxPdo:
                    parent = FindParent(gateway, selected, d => d is SyvoLioGatewayEl6751Node);
                    created = new SyvoLioGatewayEl6751Pdo(gateway) { CatalogDevice = device };
                    break;
                case EEl6751DeviceKind.EVariable:
                    parent = FindParent(gateway, selected, d => d is SyvoLioGatewayEl6751Pdo);
                    created = new SyvoLioGatewayEl6751Variable(gateway) { CatalogDevice = device, DataType = device.DataType };
                    break;
                default:
                    return null;
            }
            if (parent == null)
            {
                return null;
            }

            var port = AddAfter(gateway, selected == parent ? null : selected, created, parent);

            var pdo = created as SyvoLioGatewayEl6751Pdo;
            if (pdo != null)
            {
                var nodeId = GetNodeId(gateway, parent);
                pdo.Name = string.Format("{0} {1}", device.Name, port);
                if (nodeId != null)
                {
                    pdo.Settings.CobId = SyvoLioGatewayEl6751Pdo.GenCobId(nodeId.Value, port, device.Kind == EEl6751DeviceKind.ERxPdo);
                }
            }
            var variable = created as SyvoLioGatewayEl6751Variable;
            if (variable != null)
            {
                variable.Name = string.Format("{0} {1}", DraneZa.GatewayTexts.DevEl6751Variable, port);
            }
            return created;
        }

        // the selected device or the first of its ancestors that matches
        private static SyvoLioTreeDevice FindParent(SyvoLioGateway gateway, SyvoLioTreeDevice selected, Func<SyvoLioTreeDevice, bool> match)
        {
            var device = selected;
            while (device != null)
            {
                if (match(device)) return device;
                var entry = gateway.Tree.Entries.FirstOrDefault(e => e.Src == device);
                device = entry != null ? entry.Dst : null;
            }
            return null;
        }

        // Adds a device below its parent, behind the selected sibling or as last child; returns its position.
        private static uint AddAfter(SyvoLioGateway gateway, SyvoLioTreeDevice selected, SyvoLioTreeDevice device, SyvoLioTreeDevice parent = null)
        {
            if (parent == null)
            {
                parent = gateway;
            }
            var siblings = gateway.Tree.Entries.Where(e => e.Dst == parent).ToList();
            var selectedEntry = siblings.FirstOrDefault(e => e.Src == selected);
            uint position;
            if (selectedEntry != null)
            {
                position = selectedEntry.TypeDataAsUint + 1;
                foreach (var entry in siblings.Where(e => e.TypeDataAsUint >= position))
                {
                    entry.TypeDataAsUint = entry.TypeDataAsUint + 1;
                }
                gateway.Tree.Insert(gateway.Tree.Entries.IndexOf(selectedEntry) + 1, parent, device, position);
            }
            else
            {
                position = siblings.Count > 0 ? siblings.Max(e => e.TypeDataAsUint) + 1 : 1;
                gateway.Tree.Add(parent, device, position);
            }
            return position;
        }

        // node id of the CANopen device a node belongs to
        private static uint? GetNodeId(SyvoLioGateway gateway, SyvoLioTreeDevice node)
        {
            var entry = gateway.Tree.Entries.FirstOrDefault(e => e.Src == node);
            if (entry == null) return null;
            if (entry.Dst is SyvoLioGatewayEl6751Slave) return ((SyvoLioGatewayEl6751Slave)entry.Dst).Settings.NodeId;
            if (entry.Dst is SyvoLioGatewayEl67510010) return ((SyvoLioGatewayEl67510010)entry.Dst).Settings.NodeId;
            return null;
        }

        #endregion

        #region Process image

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (ActivateProcessImage(piData))
            {
                AddCanPdosToProcessImage(this, piData, false);
            }
        }

        // Every CANopen PDO becomes one PDO of the EtherCAT slave with its variables as entries.
        // The master receives the transmit PDOs of its slaves (inputs) and sends their receive PDOs
        // (outputs); a slave terminal sends its own transmit PDOs.
        internal static void AddCanPdosToProcessImage(SyvoLioGateway gateway, ProcessImageData piData, bool slaveTerminal)
        {
            uint inputIdx = 0;
            uint outputIdx = 0;
            foreach (var canPdo in gateway.GetSubDevices(gateway).OfType<SyvoLioGatewayEl6751Pdo>())
            {
                var isOutput = IsRxCobId(canPdo.Settings.CobId) != slaveTerminal;
                var idx = isOutput ? outputIdx++ : inputIdx++;

                var pdo = CreateGatewayPdo(GatewayPdoIndex(isOutput, idx), canPdo.Name, isOutput);
                canPdo.ProcessImagePdos.Clear();
                foreach (var variableEntry in gateway.Tree.Entries.Where(e => e.Dst == canPdo && e.Src is SyvoLioGatewayEl6751Variable).OrderBy(e => e.TypeDataAsUint))
                {
                    var variable = (SyvoLioGatewayEl6751Variable)variableEntry.Src;
                    var dataType = DataTypes.FirstOrDefault(t => t.Item1 == variable.DataType);
                    if (dataType == null) continue;
                    pdo.PdoEntries.Add(CreateGatewayPdoEntry(GatewayEntryIndex(isOutput, idx), (uint)(pdo.PdoEntries.Count + 1), variable.Name, dataType.Item2, dataType.Item3));
                }
                pdo.CalcBitLen();
                canPdo.ProcessImagePdos.Add(pdo);
                if (pdo.PdoEntries.Count > 0)
                {
                    piData.Pdos.Add(pdo);
                }
            }
        }

        // receive PDOs use the function codes 0x200, 0x300, 0x400 and 0x500
        private static bool IsRxCobId(uint cobId)
        {
            var functionCode = cobId & 0x780;
            return functionCode == 0x200 || functionCode == 0x300 || functionCode == 0x400 || functionCode == 0x500;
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
