using System.Linq;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor 
{
    public class SyvoLioGatewayEl67520010 : SyvoLioGatewayEl6752Base 
    {

        public static new bool IsSupportedGateway(SyvoLioSlave slave) 
        {
            if (Logger.InternalError.AssertArgument(slave != null, "Slave cannot be null."))  return false;

            if (!SolreDorDefaults.IsSupported(SyvoLioGateway.EGatewayType.EEl67520010))
                return false;

            if (!SolreDorDefaults.EnableGatewayMasters)
                return false;

            if (slave.VendorId       != 2)          return false;
            if (slave.ProductCode    != 0x1a603052)  return false;
            if ((slave.RevisionNo & 0xFFFF) != 0x0a) return false;

            return true;
        }

        internal SyvoLioGatewayEl67520010(SyvoLioSlave slave) : base(slave)
        {
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ESlaveByRevision);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EMaxOneChild);
            Settings.MacId = 1;
        }

        public override string ToString() 
        {
            return Name;
        }

        public override string ToTreeName() 
        {
            return "EtherCAT gateway: EL6752 (16 byte inputs, 8 byte outputs )";
        }

        /// <summary>
        /// Checks whether a device can be added as child in the tree structure.
        /// </summary>
        /// <param name="parent">Device that would become the parent of the new device
        /// within a branch of the tree structure.</param>
        /// <param name="subModule">If set to <c>true</c> the addition is checked to be a sub module,
        /// otherwise appending a child device is checked.</param>
        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule) 
        {
            // do not append child to parent, if parent is deactivated
            if (!Settings.Activated) return false;

            // a module does not accept sub modules
            if ((parent is SyvoLioGatewayEl67520010Module) && subModule) return false;
            
            // for gateways default child includes
            if (!subModule) 
            {
                // a child can only be appended as long as the gateway has no slave
                if ((parent is SyvoLioGatewayEl67520010) && Children.OfType<SyvoLioGatewayEl67520010Slave>().Any())
                    return false;
                if ((parent is SyvoLioGatewayEl67520010Slave) && Children.OfType<SyvoLioGatewayEl67520010Slave>().Any())
                    return false;
                
            }

            // all fine...
            return true;
        }

        /// <summary>
        /// Append the new EtherCAT device within a child collection of the passed parent device.
        /// </summary>
        /// <param name="parent">The parent device in whose collection children devices will be appended.</param>
        /// <param name="devices">The list of EtherCAT devices that shall be appended.</param>
        /// <param name="skipUpdateDependencies">If you have multiple append operations you should skip updating the topology for each operation and only need to call it once. Set <c>true</c> to skip the call, otherwise the call will be performed.</param>
        /// <returns>
        ///                                   <c>True</c> if the new device can be successfully
        ///                                   appended, <c>false</c> if the device at least partially could not be appended.
        /// </returns>
        public override bool Append(SyvoLioTreeDevice parent, SyvoLioGateway.CatalogDevice[] devices, bool skipUpdateDependencies = false) 
        {
            if (devices == null || devices.Length == 0)
                return false;
            if (parent is SyvoLioGatewayEl67520010 && devices.Length > 1)
                return false;
            // parent may only submodules not slaves for the EL6752... 
            if (parent is SyvoLioGatewayEl67520010Slave && 
                    devices[0].Group.Name.Equals("EtherCAT Gateway EL6752")) 
                return false;

            foreach (var catalogDevice in devices) 
            {
                if (parent is SyvoLioGatewayEl67520010Module ||
                    (parent is SyvoLioGatewayEl67520010Slave && !catalogDevice.Group.Name.Equals("EtherCAT Gateway EL6752")))
                {
                    // find new unique number
                    SyvoLioTreeDevice parentSubModule = parent;

                    var newCounter = 1u;

                    // a module appended to a module is placed below the parent of that module
                    if (parent is SyvoLioGatewayEl67520010Module)
                    {
                        var firstDirectParentSubModuleEntry = Tree.Entries.FirstOrDefault(e => e.Src == parent);
                        if (firstDirectParentSubModuleEntry != null)
                        {
                            parentSubModule = firstDirectParentSubModuleEntry.Dst;
                        }
                    }

                    var moduleEntries = Tree.Entries.Where(e => e.Dst == parentSubModule).ToList();
    
                    if (moduleEntries.Count > 0)
                        newCounter = moduleEntries.Max(e => e.TypeDataAsUint) + 1;

                    // new module instance
                    var instance = new SyvoLioGatewayEl67520010Module(this);
                    instance.Name = string.Format("IO Module {0} - {1}", newCounter, catalogDevice.Name);
                    instance.CatalogDevice = catalogDevice;
                    instance.LoadCatalogData(parentSubModule as SyvoLioGatewayEl67520010Slave);

                    AddModule(instance);
                    ProcessImage.AddForGatewaySlave(instance);

                    // new position

                    var newPosition = 1u;
                    SyvoLioTree.Entry lastPosition;
                    if (parent is SyvoLioGatewayEl67520010Module)
                        lastPosition = Tree.Entries.FirstOrDefault(e => e.Src == parent);
                    else
                        lastPosition = null;
                    if (lastPosition != null)
                        newPosition = lastPosition.TypeDataAsUint + 1u;

                    // find appropriate position

                    var subsequentEntry = Tree.Entries.FirstOrDefault(e => e.Dst == parentSubModule && e.TypeDataAsUint == newPosition);
                    if (subsequentEntry != null) {
                        MoveSubsequentModules(parentSubModule, newPosition, 1); // submodules will be moved additionaly...
                        Tree.Insert(Tree.Entries.IndexOf(subsequentEntry), parentSubModule, instance, newPosition);
                    } else
                        Tree.Add(parentSubModule, instance, newPosition);

                    parent = instance;
                }
                else 
                {
                    var entries = Tree.Entries.ToList();

                    // new module instance
                    var newCounter = 1;

                    var moduleEntries = entries.Where(e => e.Src is SyvoLioGatewayEl67520010Slave).ToList();
                    if (moduleEntries.Count > 0)
                        newCounter = moduleEntries.Max(e => ((SyvoLioGatewayEl67520010Slave)e.Src).Settings.MacId) + 1;

                    var instance = new SyvoLioGatewayEl67520010Slave(this);
                    instance.Name = string.Format("IO Module {0}", newCounter);
                    instance.CatalogDevice = catalogDevice;
                    instance.Settings.MacId = (ushort) newCounter;
                    instance.LoadCatalogData();

                    AddSlave(instance);
                    ProcessImage.AddForGatewaySlave(instance);

                    // new position

                    var newPosition = 1u;
                    var lastPosition = Tree.Entries.FirstOrDefault(e => e.Src == parent);
                    if (lastPosition != null)
                        newPosition = lastPosition.TypeDataAsUint + 1;

                    // find appropriate position

                    var subsequentEntry = Tree.Entries.FirstOrDefault(e => e.Src is SyvoLioGatewayEl67520010Slave && e.TypeDataAsUint == newPosition);
                    if (subsequentEntry != null) 
                    {
                        MoveSubsequentSlaves(instance, newPosition, 1); // submodules will be moved...
                        Tree.Insert(Tree.Entries.IndexOf(subsequentEntry), this, instance, newPosition);
                    } else
                        Tree.Add(this, instance, newPosition);

                    parent = instance;
                }

            }

            return UpdateGatewayDependencies(skipUpdateDependencies);
        }
    }
}
