using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Common part of the DeviceNet gateways (master and slave terminal): settings, catalogue of
    /// slaves and IO modules and the process image built from the sub-bus slaves.
    /// </summary>
    public class SyvoLioGatewayEl6752Base : SyvoLioGateway
    {
        #region Sub Classes

        public class El6752Settings
        {
            public bool Activated { get; set; }
            public ushort MacId { get; set; }
        }

        /// <summary>
        /// Catalogue device; module devices carry the IO module they create.
        /// </summary>
        public class El6752CatalogDevice : CatalogDevice
        {
            public SyvoLioGatewayEl6752BaseSlave.El6752SlaveModule Module { get; set; }
        }

        #endregion

        /// <summary>
        /// IO connection modes of the modules.
        /// </summary>
        public static IEnumerable<string> IoModes
        {
            get { return new[] { "IO", "IO: 1 * UINT + 1 * UINT", "IO: 1 * UDINT + 1 * UDINT" }; }
        }

        public El6752Settings Settings { get; set; }

        /// <summary>
        /// True for the DeviceNet master terminal, false for the slave terminal (revision 10).
        /// </summary>
        public bool IsDeviceNetMaster { get; private set; }

        private List<OdEntry> _odEntries;
        private CatalogDeviceGroup[] _catalogDeviceGroups;
        private CatalogDevice[] _catalogDevices;

        public SyvoLioGatewayEl6752Base(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.Add(EGatewayFeature.EChildren);
            GatewayFeatures.Add(EGatewayFeature.ESubChildren);
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.EOdActions);
            GatewayFeatures.Add(EGatewayFeature.EAppendMultipleDevices);

            IsDeviceNetMaster = (slave.RevisionNo & 0x0000FFFF) != 0x0000000A;
            Settings = new El6752Settings();
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        public virtual void AddModule(SyvoLioGatewayEl6752BaseModule module)
        {
            Children.Add(module);
        }

        public virtual void AddSlave(SyvoLioGatewayEl6752BaseSlave slave)
        {
            Children.Add(slave);
        }

        #region Catalog

        private string SlaveGroupName
        {
            get { return IsDeviceNetMaster ? "Diagnostic" : "EtherCAT Gateway EL6752"; }
        }

        public override void ResetCatalog()
        {
            _catalogDeviceGroups = null;
            _catalogDevices = null;
        }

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

            var slaveGroup = new CatalogDeviceGroup { Name = SlaveGroupName };
            groups.Add(slaveGroup);
            devices.Add(new El6752CatalogDevice { Id = "0", Name = IsDeviceNetMaster ? "DeviceNet Slave" : "DeviceNet Node", Group = slaveGroup });

            var modules = new List<SyvoLioGatewayEl6752BaseSlave.El6752SlaveModule>();
            SyvoLioGatewayEl6752BaseSlave.CreateModules(this, modules);
            foreach (var mode in IoModes)
            {
                var group = new CatalogDeviceGroup { Name = mode };
                groups.Add(group);
                foreach (var module in modules.Where(m => m.Mode.Equals(mode)))
                {
                    devices.Add(new El6752CatalogDevice
                    {
                        Id = string.Format("0x{0:X4}", module.Id),
                        Name = module.Name,
                        Description = module.Description,
                        Group = group,
                        Module = module
                    });
                }
            }

            _catalogDeviceGroups = groups.ToArray();
            _catalogDevices = devices.ToArray();
        }

        public override bool IsCatalogDeviceAllowed(SyvoLioTreeDevice parent, CatalogDevice device, bool subModule)
        {
            var el6752Device = device as El6752CatalogDevice;
            if (el6752Device == null)
            {
                return false;
            }
            // below the gateway only slaves, below slaves and modules only modules
            if (parent is SyvoLioGatewayEl6752Base)
            {
                return el6752Device.Module == null;
            }
            return subModule ? el6752Device.Module != null : true;
        }

        /// <summary>
        /// Creates the PDO of an IO module of a sub-bus slave.
        /// </summary>
        /// <param name="slave">EtherCAT slave of the gateway.</param>
        /// <param name="slaveName">Name of the sub-bus slave.</param>
        /// <param name="device">Catalogue device of the module.</param>
        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModule(SyvoLioSlave slave, string slaveName, El6752CatalogDevice device)
        {
            var pdos = new List<SyvoLioSlavePdo.Pdo>();
            if (InternalError.AssertArgument(slave != null && device != null))
            {
                return pdos;
            }
            var module = device.Module;
            if (module == null)
            {
                return pdos;
            }

            var isOutput = !module.IsInput;
            var pdo = CreateGatewayPdo(isOutput ? 0x1600u : 0x1A00u, string.Format("{0} {1}", slaveName, module.Name), isOutput);
            pdo.PdoEntries.Add(CreateGatewayPdoEntry(isOutput ? 0x7000u : 0x6000u, 1, module.Name, module.DataType, module.BitSize));
            pdo.CalcBitLen();
            pdos.Add(pdo);
            return pdos;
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

            uint slaveIdx = 0;
            foreach (var entry in Tree.Entries.Where(e => e.Dst == this && e.Src is SyvoLioGatewayEl6752BaseSlave).OrderBy(e => e.TypeDataAsUint))
            {
                AddSlaveToProcessImage(piData, (SyvoLioGatewaySlave)entry.Src, slaveIdx++);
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

            var entries = CreateActivationEntries(Settings.Activated);
            var od = entries[0];
            od.SubEntries.Add(new OdSubEntry { Name = "Mac Id", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.MacId.ToString(), MinValue = "0", MaxValue = "63", Visible = true });
            od.UpdateParentOfSubEntries();

            _odEntries = entries;
            return _odEntries;
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = uint.Parse(GetOdValue(entries, 1, 0, "0")) == 1;
            Settings.MacId = ushort.Parse(GetOdValue(entries, 1, 1, Settings.MacId.ToString()));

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
