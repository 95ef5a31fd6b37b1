using System;
using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// PROFIBUS slave terminal: the terminal itself is the only slave on the sub-bus, its modules
    /// define the data exchanged with the PROFIBUS master.
    /// </summary>
    public class SyvoLioGatewayEl67310010 : SyvoLioGatewayEl6731Base
    {
        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            return IsGatewayTerminal(slave, EGatewayType.EEl67310010, 0x1A4B3052) && SolreDorDefaults.EnableGatewayMasters && IsSlaveTerminal(slave);
        }

        internal SyvoLioGatewayEl67310010(SyvoLioSlave slave)
            : base(slave)
        {
            GatewayFeatures.Add(EGatewayFeature.ESlaveByRevision);
            GatewayFeatures.Add(EGatewayFeature.EMaxOneChild);
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return "EL6731-0010";
        }

        /// <summary>
        /// Creates the modules a slave terminal offers: inputs, outputs and inputs/outputs of 1 to 16
        /// bytes or words, each described by one identifier of the general identifier format.
        /// </summary>
        /// <param name="name">Name of the catalogue group the modules belong to.</param>
        /// <param name="modules">List that receives the modules.</param>
        public static void GenerateModulesOfNoGsdSlave(string name, List<SyvoLioGatewayEl6731BaseSlave.El6731SlaveModule> modules)
        {
            var group = new CatalogDeviceGroup { Name = name };
            var directions = new[] { Tuple.Create(0x10u, "Input"), Tuple.Create(0x20u, "Output"), Tuple.Create(0x30u, "Input/Output") };
            var units = new[] { Tuple.Create(0x00u, "Byte"), Tuple.Create(0x40u, "Word") };
            var lengths = new uint[] { 1, 2, 4, 8, 16 };

            foreach (var unit in units)
            {
                foreach (var direction in directions)
                {
                    foreach (var length in lengths)
                    {
                        var identifier = unit.Item1 | direction.Item1 | (length - 1);
                        var moduleName = string.Format("{0} {1}{2} {3}", length, unit.Item2, length > 1 ? "s" : "", direction.Item2);
                        var config = string.Format("0x{0:X2}", identifier);
                        var module = new SyvoLioGatewayEl6731BaseSlave.El6731SlaveModuleNoGsd
                        {
                            Id = config,
                            Name = moduleName,
                            ModuleIdentNumber = identifier,
                            SubModuleIdentNumber = 0,
                            ModuleEntryObject = new El6731CatalogDevice { Id = config, Name = moduleName, Description = config, Group = group, Config = config }
                        };
                        modules.Add(module);
                    }
                }
            }
        }

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            if (!Settings.Activated)
                return false;
            if (parent is SyvoLioGatewayEl67310010Module && subModule)
                return false;
            // only one slave: the terminal itself
            if (parent is SyvoLioGatewayEl67310010 && Children.OfType<SyvoLioGatewayEl67310010Slave>().Any())
                return false;
            return true;
        }

        public override bool Append(SyvoLioTreeDevice parent, CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            if (devices == null || devices.Length == 0) return false;
            foreach (var catalogDevice in devices)
            {
                var el6731Device = catalogDevice as El6731CatalogDevice;
                if (el6731Device == null) return false;

                if (el6731Device.Config != null)
                {
                    // module: below the slave, after the selected module
                    var vParent = parent;
                    if (parent is SyvoLioGatewayEl67310010Module)
                    {
                        var entry = Tree.Entries.FirstOrDefault(m => m.Src == parent);
                        if (entry != null)
                            vParent = entry.Dst;
                    }
                    var slave = vParent as SyvoLioGatewayEl67310010Slave;
                    if (slave == null) return false;

                    var parentEntries = Tree.Entries.Where(m => m.Dst == vParent).ToList();
                    uint vPort = 1;
                    if (parentEntries.Count > 0)
                        vPort = parentEntries.Max(m => m.TypeDataAsUint) + 1;

                    var device = new SyvoLioGatewayEl67310010Module(this);
                    device.Name = string.Format("{0} - {1}", vPort, catalogDevice.Name);
                    device.CatalogDevice = catalogDevice;
                    device.LoadCatalogData(slave);
                    AddModule(device);
                    ProcessImage.Update(device);

                    var vTypeData = (uint)1;
                    var lastParent = (parent is SyvoLioGatewayEl67310010Module) ? Tree.Entries.FirstOrDefault(m => m.Src == parent) : null;
                    if (lastParent != null)
                        vTypeData = lastParent.TypeDataAsUint + 1;
                    var exists = Tree.Entries.FirstOrDefault(m => m.Dst == vParent && m.TypeDataAsUint == vTypeData);
                    if (exists != null)
                    {
                        MoveSubsequentModules(vParent, vTypeData, 1);
                        Tree.Insert(Tree.Entries.IndexOf(exists), vParent, device, vTypeData);
                    }
                    else
                        Tree.Add(vParent, device, vTypeData);
                    parent = device;
                }
                else
                {
                    // slave: the terminal itself, only once
                    if (Children.OfType<SyvoLioGatewayEl67310010Slave>().Any()) return false;

                    var slave = new SyvoLioGatewayEl67310010Slave(this);
                    slave.CatalogDevice = catalogDevice;
                    slave.Settings.StationNo = 2;
                    slave.LoadCatalogData();
                    AddSlave(slave);
                    ProcessImage.Update(slave);
                    Tree.Add(this, slave, 1);
                    parent = slave;
                }
            }
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }
    }
}
