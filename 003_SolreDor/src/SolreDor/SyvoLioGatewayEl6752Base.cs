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

        private readonly CatalogCache _catalog;

        public SyvoLioGatewayEl6752Base(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.AddRange(SubBusFeatures);

            IsDeviceNetMaster = !IsSlaveTerminal(slave);
            Settings = new El6752Settings();
            _catalog = new CatalogCache(FillCatalog);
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

        private void FillCatalog(List<CatalogDeviceGroup> groups, List<CatalogDevice> devices)
        {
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

            pdos.Add(CreateGatewayPdo(0, string.Format("{0} {1}", slaveName, module.Name), !module.IsInput, 1, i => module.Name, module.DataType, module.BitSize));
            return pdos;
        }

        #endregion

        #region Process image

        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            if (ActivateProcessImage(piData))
            {
                AddSlavesToProcessImage<SyvoLioGatewayEl6752BaseSlave>(piData);
            }
        }

        #endregion

        #region OD entries

        public override List<OdEntry> ReadOdEntries()
        {
            return ReadActivationOdEntries(Settings.Activated, od =>
            {
                od.SubEntries.Add(new OdSubEntry { Name = "Mac Id", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.MacId.ToString(), MinValue = "0", MaxValue = "63", Visible = true });
                od.UpdateParentOfSubEntries();
            });
        }

        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            Settings.Activated = IsActivatedIn(entries);
            Settings.MacId = ushort.Parse(GetOdValue(entries, 1, 1, Settings.MacId.ToString()));
            return OnActivationOdEntriesWritten(skipUpdateDependencies);
        }

        public override OdAction[] GetOdActions()
        {
            return CreateActivationActions();
        }

        #endregion
    }
}
