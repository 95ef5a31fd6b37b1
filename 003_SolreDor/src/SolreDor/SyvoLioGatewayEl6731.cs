/*
 * Decides whether a slave qualifies as this gateway type, and builds the gateway's tree of slaves
 * and modules from catalog devices. IsSupportedGateway applies the configured defaults first, then
 * identity checks. Append handles the selected catalog devices in order: each one becomes either a
 * slave or a module, is numbered, registered, added to the process image and placed in Tree. The
 * next device then chains onto it. UpdateGatewayDependencies is called once, after the loop.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using App.Strings;
using DraneZa.Logger;

namespace SolreDor
{
    public class SyvoLioGatewayEl6731 : SyvoLioGatewayEl6731Base
    {
        public new static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            if (InternalError.AssertArgument(slave != null, StringTable.SlaveNotSpecified()))
                return false;
            if (!SolreDorDefaults.IsSupported(EGatewayType.EEl6731))
                return false;
            if (!SolreDorDefaults.EnableGatewayMasters)
                return false;
            if (slave.VendorId != 0x00000002)
                return false;
            if (slave.ProductCode != 0x1A4B3052)
                return false;
            // Only the low 16 bits of the revision are compared, so revision 0x0005000A masks to
            // 0x000A and is rejected.
            if ((slave.RevisionNo & 0x0000FFFF) == 0x0000000A) // This device has no master
                return false;
            return true;
        }

        internal SyvoLioGatewayEl6731(SyvoLioSlave m) : base(m)
        {
            // Returns false as soon as any check fails.
            GatewayFeatures.Add(EGatewayFeature.EMasterByRevision);
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            return StringTable.EniGatewayEl6731Tree();
        }

        public override bool CanAppend(SyvoLioTreeDevice parent, bool subModule)
        {
            if (!Settings.Activated)
                return false;
            // A slave without a GSD file takes no submodules, and a module never takes any.
            if (parent is SyvoLioGatewayEl6731Slave && subModule && String.IsNullOrEmpty(((SyvoLioGatewayEl6731Slave)parent).Settings.GsdFile))
                return false;
            if (parent is SyvoLioGatewayEl6731Module && subModule)
                return false;
            return true;
        }

        public override bool Append(SyvoLioTreeDevice parent, SyvoLioGateway.CatalogDevice[] devices, bool skipUpdateDependencies = false)
        {
            // A null or empty list returns false without updating dependencies.
            if (devices == null || devices.Length == 0) return false;
            foreach (var catalogDevice in devices)
            {
                // A module is created under a module, or under a slave when the catalog group is
                // not "Module". Every other case creates a slave.
                if (parent is SyvoLioGatewayEl6731Module || (parent is SyvoLioGatewayEl6731Slave && !catalogDevice.Group.Name.Equals("Module")))
                {
                    // Search parent device
                    var vParent = parent;
                    if (parent is SyvoLioGatewayEl6731Module)
                    {
                        // A module's owning slave is the Dst of the module's tree entry. If no
                        // entry is found, vParent stays the module.
                        var entry = Tree.Entries.FirstOrDefault(m => m.Src == parent);
                        if (entry != null)
                            vParent = entry.Dst;
                    }
                    // Uses a port not yet occupied
                    var parentEntries = Tree.Entries.Where(m => m.Dst == vParent).ToList();
                    // The port is one above the highest TypeData among the owner's children. For
                    // example, children 1, 2 and 4 give port 5, and no children give port 1.
                    uint vPort = 1;
                    if (parentEntries.Count > 0)
                        vPort = parentEntries.Max(m => m.TypeDataAsUint) + 1;
                    // Create Device
                    var device = new SyvoLioGatewayEl6731Module(this);
                    device.Name = String.Format(StringTable.EniGatewayEl6731Module(), vPort, catalogDevice.Name);
                    device.CatalogDevice = catalogDevice;
                    device.LoadCatalogData(vParent as SyvoLioGatewayEl6731Slave);
                    AddModule(device);
                    ProcessImage.Update(device);
                    // Add to tree
                    var vTypeData = (uint)1;
                    var lastParent = (parent is SyvoLioGatewayEl6731Module) ? Tree.Entries.FirstOrDefault(m => m.Src == parent) : null; // Get Last Inserted
                    if (lastParent != null)
                        vTypeData = lastParent.TypeDataAsUint + 1;
                    // The module goes right after the parent module's slot. If that slot is taken,
                    // later modules are shifted by one and the new module takes the occupant's
                    // index. For example, with the parent at 2 and a module at 3, that module
                    // moves and the new one is inserted at 3.
                    var exists = Tree.Entries.FirstOrDefault(m => m.Dst == vParent && m.TypeDataAsUint == vTypeData);
                    if (exists != null)
                    {
                        MoveSubsequentModules(vParent, vTypeData, 1);
                        Tree.Insert(Tree.Entries.IndexOf(exists), vParent, device, vTypeData);
                    }
                    else
                        Tree.Add(vParent, device, vTypeData);
                    // Chaining onto the new device keeps a multi-device append in the given order.
                    parent = device;
                }
                else
                {
                    // Uses a unique station number
                    int sNo = 2;
                    // The station number is one above the highest among all slave entries,
                    // starting at 2. The name uses sNo - 1, so station 2 is named with 1.
                    var entries = Tree.Entries.Where(m => m.Src is SyvoLioGatewayEl6731Slave).ToList();
                    if (entries.Count > 0)
                        sNo = entries.Max(m => ((SyvoLioGatewayEl6731Slave)m.Src).Settings.StationNo) + 1;
                    // Create Slave
                    var slave = new SyvoLioGatewayEl6731Slave(this);
                    slave.Name = String.Format(StringTable.EniGatewayEl6731Slave(), sNo - 1);
                    slave.CatalogDevice = catalogDevice;
                    slave.Settings.StationNo = (ushort)sNo;
                    slave.LoadCatalogData();
                    AddSlave(slave);
                    ProcessImage.Update(slave);
                    // Add to tree
                    var vTypeData = (uint)1;
                    // If parent has a tree entry, the new slave's slot follows its TypeData.
                    // Otherwise the slot is 1.
                    var lastGateway = Tree.Entries.FirstOrDefault(m => m.Src == parent);
                    if (lastGateway != null)
                        vTypeData = lastGateway.TypeDataAsUint + 1;
                    // The collision check looks only at slave entries, across the whole tree.
                    var exists = Tree.Entries.FirstOrDefault(m => m.TypeDataAsUint == vTypeData && m.Src is SyvoLioGatewayEl6731Slave);
                    if (exists != null)
                    {
                        MoveSubsequentSlaves(slave, vTypeData, 1);
                        Tree.Insert(Tree.Entries.IndexOf(exists), this, slave, vTypeData);
                    }
                    else
                        Tree.Add(this, slave, vTypeData);
                    parent = slave;
                }
            }
            // Append returns whatever UpdateGatewayDependencies returns.
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }
    }
}
