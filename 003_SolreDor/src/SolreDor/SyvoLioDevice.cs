/*
 * Holds one master configuration: a root slave whose physical tree carries every slave, a layout
 * context that receives the slave configs, and data objects for settings, groups, cyclic tasks,
 * slave-to-slave links and trace data. Editing calls change the tree and only set
 * UpdateDependenciesNeeded. VerifyUpdateDependencies later rebuilds the slave order, resets the
 * layout, refreshes per-slave data, port links and flags, rereads the data objects and runs the
 * duplicate and protocol checks. Export methods force that update first, check the license state
 * and then write the network or report file. EniDeviceTree snapshots and restores the topology by
 * slave address, CycleTimeInfo turns a frequency into a factored cycle time, and DuplicateFinder
 * groups equal string keys for the checks.
 */
namespace SolreDor
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Collections.ObjectModel;

    using App.Configuration;
    using App.Layout;
    using App.Options;
    using App.Strings;
    using SyvoLioInitDefinitions;
    using EniExport;
    using DraneZa;
    using Logger = DraneZa.Logger;

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Represents a Device or Module with CoE, EoE, FoE, SoE and/or VoE access.
    /// </para>
    /// </summary>
    public class SyvoLioDevice : IDisposable
    {
    /// <summary>
    /// Next value handed out by NextStationAddress; it starts at 1 and changes only through that
    /// getter or through StartStationAddress.
    /// </summary>
    private uint _stationAddressCounter = 1;

#region Public_methods

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Creates a new SyvoLioDevice object.
    /// </para>
    /// <para>
    /// Note: Should be called only once for each AppInstance. It's the root node for all SolreDor classes.
    /// </para>
    /// </summary>
    /// <param name="appInstance"> AppInstance </param>
    /// <returns> New SyvoLioDevice object </returns>
    public static SyvoLioDevice CreateDevice(SyvoLioFile appInstance)
    {
    // The code treats a true result from the assert as the check failing, so a null instance makes
    // the factory return null instead of a device.
    if (Logger.InternalError.Assert(appInstance != null, "appInstance != null"))
    {
    return null;
    }
    // Errors are muted for the first dependency update of a new device; hideErrors records whether
    // this call switched the flag on, so a caller who had already muted errors keeps them muted
    // afterwards.
    bool hideErrors = false;
    if (!appInstance.HideErrors)
    {
    appInstance.HideErrors = true;
    hideErrors = true;
    }
    SyvoLioDevice syvoLioDevice = new SyvoLioDevice(appInstance);
    // The constructor leaves UpdateDependenciesNeeded set, so this call always runs the full
    // update once and fills the slave order, layout and verifications before the device is
    // returned.
    syvoLioDevice.VerifyUpdateDependencies();
    if (hideErrors)
    {
    appInstance.HideErrors = false;
    }
    return syvoLioDevice;
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Obsolete, has no effect.
    /// </para>
    /// </summary>
    /// <param name="settings"> Object containing settings </param>
    /// <param name="skipUpdateDependencies"> Not used </param>
    /// <returns> Always true </returns>
    [Obsolete("SettingsUpdate is deprecated, please use SettingsData2.Write() instead.", true)]
    public bool SettingsUpdate(Settings settings, bool skipUpdateDependencies = false)
    {
        // The Obsolete attribute has its error flag set, so any call site fails to compile; the
        // body does nothing and returns true.
        return true;
    }

    #region Group operations

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Adds an EtherCAT group (Slave Array with HC Identification Value).
    /// </para>
    /// </summary>
    /// <param name="group"> Object containing group properties </param>
    /// <param name="skipUpdateDependencies"> If true, skips updating the dependencies </param>
    /// <returns> True if successful, false if not </returns>
    [Obsolete("GroupAdd is deprecated, please use SyvoLioDeviceGroups.Add instead.")]
    public bool GroupAdd(GroupMember group, bool skipUpdateDependencies = false)
    {
        // Here updateMsus is true because we assume the MSUs may have been changed by client app manually
        return GroupsData.Add(ToGroup(group), updateMsus: true, skipUpdateDependencies: skipUpdateDependencies);
    }

    /// <summary>
    /// Same as GroupAdd, except that the caller chooses whether MSU assignments are updated.
    /// </summary>
    [Obsolete("GroupAdd2 is deprecated, please use SyvoLioDeviceGroups.Add instead.")]
    public bool GroupAdd2(GroupMember group, bool updateMsus, bool skipUpdateDependencies = false)
    {
        return GroupsData.Add(ToGroup(group), updateMsus: updateMsus, skipUpdateDependencies: skipUpdateDependencies);
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Removes an EtherCAT group (Slave Array with HC Identification Value).
    /// </para>
    /// </summary>
    /// <param name="group"> Object containing group properties </param>
    /// <param name="skipUpdateDependencies"> If true, skips updating the dependencies </param>
    /// <returns> True if successful, false if not </returns>
    [Obsolete("GroupRemove is deprecated, please use SyvoLioDeviceGroups.Remove instead.")]
    public bool GroupRemove(GroupMember group, bool skipUpdateDependencies = false)
    {
        // Here updateMsus is true because we assume the MSUs may have been changed by client app manually
        return GroupsData.Remove(ToGroup(group), updateMsus: true, skipUpdateDependencies: skipUpdateDependencies);
    }

    /// <summary>
    /// Same as GroupRemove, except that the caller chooses whether MSU assignments are updated.
    /// </summary>
    [Obsolete("GroupRemove2 is deprecated, please use SyvoLioDeviceGroups.Remove instead.")]
    public bool GroupRemove2(GroupMember group, bool updateMsus, bool skipUpdateDependencies = false)
    {
        return GroupsData.Remove(ToGroup(group), updateMsus: updateMsus, skipUpdateDependencies: skipUpdateDependencies);
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Updates an EtherCAT group (Slave Array with HC Identification Value).
    /// </para>
    /// </summary>
    /// <param name="group"> Object containing group properties </param>
    /// <param name="skipUpdateDependencies"> If true, skips updating the dependencies </param>
    /// <returns> True if successful, false if not </returns>
    [Obsolete("GroupUpdate is deprecated, please use SyvoLioDeviceGroups.Update instead.")]
    public bool GroupUpdate(GroupMember group, bool skipUpdateDependencies = false)
    {
        // Here updateMsus is true because we assume the MSUs may have been changed by client app manually
        return GroupsData.Update(ToGroup(group), updateMsus: true, skipUpdateDependencies: skipUpdateDependencies);
    }

    /// <summary>
    /// Same as GroupUpdate, except that the caller chooses whether MSU assignments are updated.
    /// </summary>
    [Obsolete("GroupUpdate2 is deprecated, please use SyvoLioDeviceGroups.Update instead.")]
    public bool GroupUpdate2(GroupMember group, bool updateMsus, bool skipUpdateDependencies = false)
    {
        return GroupsData.Update(ToGroup(group), updateMsus: updateMsus, skipUpdateDependencies: skipUpdateDependencies);
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Sets MSU and task of every slave in "slaves" back to auto assignment.
    /// </para>
    /// </summary>
    /// <param name="slaves"> List of EcSlaves </param>
    /// <param name="skipUpdateDependencies"> If true, skips updating the dependencies </param>
    [Obsolete("ResetSyncUnitsOfSlaves is deprecated, please use SyvoLioDeviceGroups.ResetSyncUnitsOfSlaves instead.")]
    public void ResetSyncUnitsOfSlaves(List<SyvoLioSlave> slaves, bool skipUpdateDependencies = false)
    {
        // Forwards to the group data object, which owns the MSU and task assignment.
        GroupsData.ResetSyncUnitsOfSlaves(slaves, skipUpdateDependencies);
    }

    /// <summary>
    /// Field-by-field copy from the legacy group shape to the group data object's shape. The Slaves
    /// list is assigned by reference, not copied, so later edits to one list show in the other.
    /// </summary>
    internal static SyvoLioDeviceGroups.Group ToGroup(GroupMember groupMember)
    {
        SyvoLioDeviceGroups.Group deviceGroupsGroup = new SyvoLioDeviceGroups.Group();
        deviceGroupsGroup.EcGroup = groupMember.EcGroup;
        deviceGroupsGroup.HeadSlave = groupMember.HeadSlave;
        deviceGroupsGroup.Slaves = groupMember.Slaves;
        deviceGroupsGroup.GroupMemberCnt = groupMember.GroupMemberCnt;
        deviceGroupsGroup.PinGroup = groupMember.PinGroup;
        deviceGroupsGroup.UseSeparateInOutOffset = groupMember.UseSeparateInOutOffset;
        deviceGroupsGroup.PdiOffset = groupMember.PdiOffset;
        deviceGroupsGroup.PdiInOffset = groupMember.PdiInOffset;
        deviceGroupsGroup.PdiOutOffset = groupMember.PdiOutOffset;
        deviceGroupsGroup.HcIdentificationValue = groupMember.HcIdentificationValue;
        deviceGroupsGroup.MsuId = groupMember.MsuId;
        deviceGroupsGroup.TaskId = groupMember.TaskId;
        deviceGroupsGroup.Name = groupMember.Name;
        return deviceGroupsGroup;
    }

    /// <summary>
    /// Mirror of ToGroup; here too the Slaves list is shared with the source group rather than
    /// copied.
    /// </summary>
    internal static SyvoLioDevice.GroupMember ToGroupMember(SyvoLioDeviceGroups.Group deviceGroupsGroup)
    {
        SyvoLioDevice.GroupMember groupMember = new SyvoLioDevice.GroupMember();
        groupMember.EcGroup = deviceGroupsGroup.EcGroup;
        groupMember.HeadSlave = deviceGroupsGroup.HeadSlave;
        groupMember.Slaves = deviceGroupsGroup.Slaves;
        groupMember.GroupMemberCnt = deviceGroupsGroup.GroupMemberCnt;
        groupMember.PinGroup = deviceGroupsGroup.PinGroup;
        groupMember.UseSeparateInOutOffset = deviceGroupsGroup.UseSeparateInOutOffset;
        groupMember.PdiOffset = deviceGroupsGroup.PdiOffset;
        groupMember.PdiInOffset = deviceGroupsGroup.PdiInOffset;
        groupMember.PdiOutOffset = deviceGroupsGroup.PdiOutOffset;
        groupMember.HcIdentificationValue = deviceGroupsGroup.HcIdentificationValue;
        groupMember.MsuId = deviceGroupsGroup.MsuId;
        groupMember.TaskId = deviceGroupsGroup.TaskId;
        groupMember.Name = deviceGroupsGroup.Name;
        return groupMember;
    }

    #endregion //Group operations

    /// <summary>
    /// Tries a free compatible port first and only then any compatible port, so appending is
    /// preferred over inserting, and forInsert reports which pass succeeded. Example: if the only
    /// matching output port on every parent is occupied, the first pass fails and the second
    /// returns the first such occupied port with forInsert true.
    /// </summary>
    public static bool FindCompatibleParentSlave(IEnumerable<SyvoLioSlave> parentSlaves, SyvoLioSlave slave, out bool forInsert, out SyvoLioSlave compatibleSlave, out SyvoLioSlave.SlavePort.PortName compatiblePort)
    {
        forInsert = false;
        compatibleSlave = null;
        compatiblePort = SyvoLioSlave.SlavePort.PortName.EPortUndef;
        if (Logger.InternalError.AssertArgument(parentSlaves != null, "parentSlaves != null"))
        {
            return false;
        }
        if (Logger.InternalError.AssertArgument(slave != null, "slave != null"))
        {
            return false;
        }
        if (FindCompatibleParentSlave(parentSlaves, slave, false, out compatibleSlave, out compatiblePort))
        {
            return true;
        }
        if (FindCompatibleParentSlave(parentSlaves, slave, true, out compatibleSlave, out compatiblePort))
        {
            forInsert = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scans parents in enumeration order and stops at the first one that has a matching port, so
    /// the order of parentSlaves decides which parent wins.
    /// </summary>
    public static bool FindCompatibleParentSlave(IEnumerable<SyvoLioSlave> parentSlaves, SyvoLioSlave slave, bool forInsert, out SyvoLioSlave compatibleSlave, out SyvoLioSlave.SlavePort.PortName compatiblePort)
    {
        compatibleSlave = null;
        compatiblePort = SyvoLioSlave.SlavePort.PortName.EPortUndef;
        if (Logger.InternalError.AssertArgument(parentSlaves != null, "parentSlaves != null"))
        {
            return false;
        }
        if (Logger.InternalError.AssertArgument(slave != null, "slave != null"))
        {
            return false;
        }
        foreach (SyvoLioSlave parentSlave in parentSlaves)
        {
            // In insert mode occupied ports are accepted as well; otherwise only ports without a
            // connected slave qualify.
            SyvoLioSlave.SlavePort firstCompatibleFreePort = (forInsert ? GetFirstCompatiblePort(parentSlave, slave) : GetFirstCompatibleAndFreePort(parentSlave, slave));
            if (firstCompatibleFreePort != null)
            {
                compatibleSlave = parentSlave;
                compatiblePort = firstCompatibleFreePort.Name;
                return true;
            }
        }
        return false;
    }

    public static SyvoLioSlave.SlavePort GetFirstCompatibleAndFreePort(SyvoLioSlave parentSlave, SyvoLioSlave slave)
    {
        if (Logger.InternalError.AssertArgument(parentSlave != null, "parentSlave != null"))
        {
            return null;
        }
        if (Logger.InternalError.AssertArgument(slave != null, "slave != null"))
        {
            return null;
        }
        // GetCompatiblePorts is deferred, so ToArray evaluates the free-port filter at this moment
        // against the current connections; the first port in the parent's port order wins.
        var compatiblePorts = GetCompatiblePorts(parentSlave, slave, freePortsOnly: true).ToArray();
        if (Logger.InternalError.AssertListArgument(compatiblePorts, "GetCompatiblePorts() shouldn't return null"))
        {
            return null;
        }
        // An empty array means no match and maps to null.
        return compatiblePorts.Length == 0 ? null : compatiblePorts[0];
    }

    public static SyvoLioSlave.SlavePort GetFirstCompatiblePort(SyvoLioSlave parentSlave, SyvoLioSlave slave)
    {
        if (Logger.InternalError.AssertArgument(parentSlave != null, "parentSlave != null"))
        {
            return null;
        }
        if (Logger.InternalError.AssertArgument(slave != null, "slave != null"))
        {
            return null;
        }
        var compatiblePorts = GetCompatiblePorts(parentSlave, slave, freePortsOnly: false).ToArray();
        if (Logger.InternalError.AssertListArgument(compatiblePorts, "GetCompatiblePorts() shouldn't return null"))
        {
            return null;
        }
        return compatiblePorts.Length == 0 ? null : compatiblePorts[0];
    }

    /// <summary>
    /// Compatibility is decided by port type only: the slave's first non-output port is taken as
    /// its input, and any parent output port of the same type matches. Example: a slave whose input
    /// port has type X matches every parent output of type X, and with freePortsOnly only those
    /// whose ConnectedSlave is null.
    /// </summary>
    public static IEnumerable<SyvoLioSlave.SlavePort> GetCompatiblePorts(SyvoLioSlave parentSlave, SyvoLioSlave slave, bool freePortsOnly)
    {
        if (Logger.InternalError.AssertArgument(parentSlave != null, "parentSlave != null"))
        {
            return null;
        }
        if (Logger.InternalError.AssertArgument(slave != null, "slave != null"))
        {
            return null;
        }
        SyvoLioSlave.SlavePort parentPort = slave.Ports.FirstOrDefault(p => !p.IsOutput);
        // A slave with no input port matches no parent port, so the result is an empty list rather
        // than null.
        if (parentPort == null)
        {
            // Slave without input port
            return new List<SyvoLioSlave.SlavePort>();
        }
        // This query is deferred and reads port connections each time it is enumerated, so callers
        // materialize it when the topology may change in between.
        return parentSlave.Ports.Where(p => p.IsOutput && p.Type == parentPort.Type && (!freePortsOnly || p.ConnectedSlave == null));
    }

    /// <summary>
    /// Passes this device as owner to the slave factory, together with the identity values and the
    /// optional sciName.
    /// </summary>
    public SyvoLioSlave CreateSlave(uint vendorId, uint productCode, uint? revisionNo, bool forTryOnly = false, string sciName = null)
    {
        return SyvoLioSlave.CreateSlave(this, vendorId, productCode, revisionNo, null, forTryOnly, sciName);
    }

    public bool AddSlave(SyvoLioSlave slave, bool skipUpdateDependencies = false)
    {
        if (Logger.InternalError.Assert(slave != null, "slave != null"))
        {
            return false;
        }
        // Appends below the root with an undefined port name, leaving the port choice to
        // AppendSlave; this overload doesn't call UpdateDependencies itself.
        return this.RootSlave.AppendSlave(slave, SyvoLioSlave.SlavePort.PortName.EPortUndef, false);
    }

    public bool AddSlave(SyvoLioSlave parentSlave, SyvoLioSlave.SlavePort parentSlavePort, SyvoLioSlave slave, bool skipUpdateDependencies = false)
    {
        if (Logger.InternalError.Assert(parentSlave != null, "parentSlave != null"))
        {
            return false;
        }
        if (Logger.InternalError.Assert(slave != null, "slave != null"))
        {
            return false;
        }
        // Without an explicit port the first free port of matching type is used; if none is free
        // the slave is not added and false is returned.
        if (parentSlavePort == null)
        {
            parentSlavePort = SyvoLioDevice.GetFirstCompatibleAndFreePort(parentSlave, slave);
            if (parentSlavePort == null)
            {
                return false;
            }
        }
        parentSlave.AppendSlave(slave, parentSlavePort.Name, false);
        // This only sets the dirty flag; the real update runs in VerifyUpdateDependencies, so a
        // batch of edits can pass true and mark once at the end.
        if (!skipUpdateDependencies)
        {
            this.UpdateDependencies();
        }
        return true;
    }

    public bool RemoveSlave(SyvoLioSlave slave, bool skipUpdateDependencies = false)
    {
        if (Logger.InternalError.Assert(slave != null, "slave != null"))
        {
            return false;
        }
        // The skip flag is passed on to the slave's own removal.
        return slave.RemoveSlaves(skipUpdateDependencies);
    }

    /// <summary>
    /// Wraps the index-based overload and turns each parent port index into a port name through its
    /// physical kind and port letter; the slave and parent-index lists pass through unchanged.
    /// </summary>
    public bool GetSubSlaves(SyvoLioSlave slave, bool insert, out List<SyvoLioSlave> subSlaves2, out List<SyvoLioSlave.SlavePort.PortName> subSlavePortNames, out List<int> subSlaveParents)
    {
        subSlavePortNames = null;
        List<int> subSlavePorts;
        bool rv = GetSubSlaves(slave, insert, out subSlaves2, out subSlavePorts, out subSlaveParents);
        if (!rv)
        {
            return false;
        }
        subSlavePortNames = new List<SyvoLioSlave.SlavePort.PortName>();
        foreach (int subSlavePort in subSlavePorts)
        {
            SyvoLioSlave.SlavePort.PortName portSubIndex = SyvoLioSlave.SlavePort.LetterToPortName(PortPhysicsDescriptor.KindFromIndex(subSlavePort));
            subSlavePortNames.Add(portSubIndex);
        }
        return true;
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Gets a slave device and its sub devices from static ESI data.
    /// </para>
    /// <para>
    /// Note: Requires a valid ESI cache.
    /// </para>
    /// </summary>
    /// <param name="slave"> The device for which to query all sub slaves  </param>
    /// <param name="insert"> If true, the next port is searched for inserting </param>
    /// <param name="subSlaves2"> Output list of SyvoLioSlave objects          </param>
    /// <param name="subSlavePorts"> Output list of parent port indices </param>
    /// <param name="subSlaveParents"> Output list of parent indices </param>
    /// <returns> True if sub slaves were found, false if not       </returns>
    public bool GetSubSlaves(SyvoLioSlave slave, bool insert, out List<SyvoLioSlave> subSlaves2, out List<int> subSlavePorts, out List<int> subSlaveParents)
    {
        // Outputs are nulled first, so every false return leaves all three lists null; a true
        // return always gives non-null lists, which may be empty.
        subSlaves2 = null;
        subSlavePorts = null;
        subSlaveParents = null;

        if (Logger.InternalError.Assert(slave != null, "at least one slave parameter is NULL")) return false;
        // Sub-device data comes from the slave's ESI information, so a slave without valid ESI
        // data yields no sub slaves.
        if (!slave.IsEsiInfoValid)
        {
            return false;
        }

        // Query slaves with valid product code and revision
        List<SubDevice> esiSlaves = slave.SlaveConfig.PbSlave.GetCategories();
        // No categories means no sub devices, reported as false rather than as empty lists.
        if (esiSlaves.Count == 0)
        {
            return false;
        }

        // Index 0 of eniSlaves is the queried slave; sub slaves follow in category order, and the
        // PreviousDevice values below index into this list. Categories without product code or
        // revision, and created slaves without valid ESI data, are left out, which shifts the
        // indices of later entries.
        List<SyvoLioSlave> eniSlaves = new List<SyvoLioSlave>() { slave };
        foreach (SubDevice esiSlave in esiSlaves)
        {
            if (!esiSlave.ProductCode.HasValue || !esiSlave.RevisionNo.HasValue)
            {
                continue;
            }
            SyvoLioSlave newDevice = SyvoLioSlave.CreateSlaveFromIdentity(this, slave.VendorId, esiSlave.ProductCode.Value, esiSlave.RevisionNo.Value, null, false, null);
            if (newDevice.IsEsiInfoValid)
            {
                eniSlaves.Add(newDevice);
            }
        }

        subSlaves2 = new List<SyvoLioSlave>();
        subSlavePorts = new List<int>();
        subSlaveParents = new List<int>();

        // Starting at 1 skips the queried slave, which only ever acts as a parent.
        for (int i = 1; i < eniSlaves.Count; i++)
        {
            SyvoLioSlave subSlave = eniSlaves[i];
            SyvoLioSlave rootSlave;
            int rootSlaveInputPort;
            // Each sub slave's own first category describes where it connects.
            SubDevice subSlaveEsiSlave = (subSlave.SlaveConfig.PbSlave.GetCategories()).FirstOrDefault();
            // Without an explicit predecessor the sub slave chains to the entry just before it.
            // Example: for categories A and B with no predecessor data, A hangs under the queried
            // slave and B under A, each at the port index GetNextPortIndex returns for that
            // parent.
            if (subSlaveEsiSlave == null || subSlaveEsiSlave.PreviousDevice == null || subSlaveEsiSlave.PreviousPortNo == null)
            {
                // Prev device in list + next free port
                rootSlave = eniSlaves[i - 1];
                rootSlaveInputPort = rootSlave.PhysicalTreeNode.GetNextPortIndex(subSlave.Port.PrimaryPort, insert == false);
            }
            else
            {
                // A predecessor index beyond the list, such as 3 when only the slave and two sub
                // slaves were created, skips this sub slave; the remaining ones are still
                // processed.
                int rootSlaveIndex = (int)subSlaveEsiSlave.PreviousDevice.Value;
                if (rootSlaveIndex >= eniSlaves.Count)
                {
                    continue;
                }
                // Specified device in list + specified port (port is index in EC port numbering)
                rootSlave = eniSlaves[rootSlaveIndex];
                // The ESI port number is mapped to a tree port index; a negative result means no
                // mapping, and the sub slave is skipped.
                rootSlaveInputPort = PortMap.MapFromPhysicsPort((int)subSlaveEsiSlave.PreviousPortNo.Value);
                if (rootSlaveInputPort < 0)
                {
                    continue;
                }
            }
            // The three lists stay parallel: entry k of each belongs to the same sub slave, and
            // the parent index refers to eniSlaves, so 0 means the queried slave.
            subSlaves2.Add(subSlave);
            subSlavePorts.Add(rootSlaveInputPort);
            subSlaveParents.Add(eniSlaves.IndexOf(rootSlave));
            // Attaching happens inside the loop, so later entries chained to the same parent find
            // this child already in the parent's tree node.
            rootSlave.PhysicalTreeNode.AttachChildAt(subSlave.PhysicalTreeNode, rootSlaveInputPort);
        }
        return true;
    }

    /// <summary>
    /// Attaches at a raw tree port index without any port type check and without marking
    /// dependencies.
    /// </summary>
    public void AppendSubSlave(SyvoLioSlave parentSlave, SyvoLioSlave subSlave, int parentTreePortIdx)
    {
        if (Logger.InternalError.Assert(parentSlave != null, "parentSlave != null"))
        {
            return;
        }
        if (Logger.InternalError.Assert(subSlave != null, "subSlave != null"))
        {
            return;
        }
        parentSlave.PhysicalTreeNode.AttachChildAt(subSlave.PhysicalTreeNode, parentTreePortIdx);
    }

    /// <summary>
    /// With recursively set, the start slave and every slave below it in the physical tree move to
    /// the target device, and each slave config's End is pointed at that device's layout context.
    /// </summary>
    public static void ChangeSlaveDevice(SyvoLioSlave slave, SyvoLioDevice device, bool recursively = true)
    {
        List<SyvoLioSlave> list;
        if (!recursively)
        {
            list = new List<SyvoLioSlave>();
            list.Add(slave);
        }
        else
        {
            // The collected list holds only descendants; the collector updates the start slave
            // itself while walking, and the loop below repeats the assignment for the listed
            // slaves.
            list = SyvoLioDevice.CollectSlavesByPhysicalTreeNode(slave, device);
        }
        foreach (SyvoLioSlave item in list)
        {
            item.Device = device;
            item.SlaveConfig.End = device.ConfigDevice;
        }
    }

    public static List<SyvoLioSlave> CollectSlavesByPhysicalTreeNode(SyvoLioSlave slave, SyvoLioDevice device)
    {
        List<SyvoLioSlave> list = new List<SyvoLioSlave>();
        CollectSlavesByPhysicalTreeNode(slave, device, list);
        return list;
    }

    /// <summary>
    /// Depth-first walk over the physical children in port slot order; null slots are skipped.
    /// </summary>
    private static void CollectSlavesByPhysicalTreeNode(SyvoLioSlave slave, SyvoLioDevice device, List<SyvoLioSlave> slaves)
    {
        if (Logger.InternalError.AssertArgument(slave != null, "EcSlave != null"))
        {
            return;
        }
        if (Logger.InternalError.AssertArgument(device != null, "SyvoLioDevice != null"))
        {
            return;
        }
        slave.Device = device;
        slave.SlaveConfig.End = device.ConfigDevice;
        foreach (TreeNode<SyvoLioSlave> item in slave.PhysicalTreeNode.GetChildren())
        {
            if (item != null)
            {
                // A slave already in the list means the tree reaches it twice; the assert reports
                // it and the walk of this branch stops, which also keeps a cycle from recursing
                // without end.
                if (Logger.InternalError.Assert(slaves.All((SyvoLioSlave s) => s != item.GetContent()), $"Slave {item.GetContent().Address} is used twice in the topology. Please check for potential cycles."))
                {
                    return;
                }
                slaves.Add(item.GetContent());
                CollectSlavesByPhysicalTreeNode(item.GetContent(), device, slaves);
            }
        }
    }

    /// <summary>
    /// Replaces the physical topology with the one recorded in deviceTree. Slaves are found by
    /// address in the current Slaves list, so each address must belong to an existing slave. A
    /// missing slave or parent, or an unparsable port, returns false with the tree already reset
    /// and partly rebuilt and no update requested.
    /// </summary>
    public bool RebuildTree(EniDeviceTree deviceTree)
    {
        // All tree nodes are reset first so no old links survive; entries can then be applied in
        // any order, because parents are looked up in Slaves rather than in the tree.
        RootSlave.ResetPhysicalTreeNode();
        foreach (SyvoLioSlave item in Slaves)
        {
            item.ResetPhysicalTreeNode();
        }
        foreach (EniDeviceTree.Entry entry2 in deviceTree.Entries)
        {
            SyvoLioSlave slave = Slaves.FirstOrDefault((SyvoLioSlave s) => s.Address == entry2.Slave);
            if (slave == null)
            {
                return false;
            }
            switch (entry2.Type)
            {
                case EniDeviceTree.EntryType.EMaster:
                    {
                        // A master entry becomes the root's child in slot 1, and the back link to
                        // the root is set explicitly.
                        RootSlave.PhysicalTreeNode.GetChildren()[1] = slave.PhysicalSlaveNode;
                        slave.PhysicalSlaveNode.SetParent(RootSlave.PhysicalTreeNode);
                        break;
                    }
                case EniDeviceTree.EntryType.ESlave:
                    {
                        SyvoLioSlave rootSlave = Slaves.FirstOrDefault((SyvoLioSlave s) => s.Address == entry2.ParentSlave);
                        if (rootSlave == null)
                        {
                            return false;
                        }
                        // The port is stored as a short name; EPortUndef signals that it couldn't
                        // be parsed.
                        SyvoLioSlave.SlavePort.PortName port = SyvoLioSlave.SlavePort.ParseShortName(entry2.ParentPort);
                        if (port == SyvoLioSlave.SlavePort.PortName.EPortUndef)
                        {
                            return false;
                        }
                        rootSlave.PhysicalSlaveNode.AttachSlaveAt(slave, SyvoLioSlave.SlavePort.PortNameToLetter(port));
                        break;
                    }
                case EniDeviceTree.EntryType.EHcSlave:
                    {
                        // Entries of type EUnknown match no case and are ignored.
                        SyvoLioDeviceGroups.AddAsDetachedHcNode(slave);
                        break;
                    }
            }
        }
        // Only marks the update as needed; Slaves keeps its old order until
        // VerifyUpdateDependencies rebuilds it.
        UpdateDependencies();
        return true;
    }

    /// <summary>
    /// True if any bit of feature is set, so a combined mask asks whether any of them is on.
    /// Example: feature 0x6 with settings 0x4 gives true; EDefaultLayout is 0 and always gives
    /// false.
    /// </summary>
    public bool IsProcessImageLayoutFeatureSet(SettingsProcessImageLayout feature)
    {
        return (SettingsData2.Settings.ProcessImageLayout & feature) != 0;
    }

    public bool IsCyclicFrameLayoutFeatureSet(SettingsCyclicFrameLayoutMode feature)
    {
        return (SettingsData2.Settings.CyclicFrameLayout & feature) != 0;
    }

    /// <summary>
    /// Two rules are checked in order; the first failure ends the check and is reported through
    /// firstSlave and rule.
    /// </summary>
    public bool VerifyValidTopology(out SyvoLioSlave firstSlave, out string rule)
    {
        firstSlave = null;
        rule = null;
        // Rule one: a slave outside every HC group may not hang below a slave that belongs to one.
        List<SyvoLioSlave> hcMembers = Slaves.Where((SyvoLioSlave s) => SyvoLioDeviceGroups.IsMemberOfHcGroup(s)).ToList();
        foreach (SyvoLioSlave slave in Slaves.Where((SyvoLioSlave s) => hcMembers.All((SyvoLioSlave m) => m != s)).ToList())
        {
            SyvoLioSlave parent = slave.Parent;
            if (parent != null && hcMembers.Any((SyvoLioSlave m) => m == parent))
            {
                firstSlave = slave;
                rule = "Slave-to-Slave connections to other masters are not allowed";
                return false;
            }
        }
        // Rule two: every slave connected to a port other than A must have a port A of the same
        // type as that port; a connected slave without port A passes.
        foreach (SyvoLioSlave slave2 in Slaves)
        {
            foreach (SyvoLioSlave.SlavePort item in slave2.Ports.Where((SyvoLioSlave.SlavePort p) => p.Name != SyvoLioSlave.SlavePort.PortName.EPortA))
            {
                SyvoLioSlave connectedSlave = item.ConnectedSlave;
                if (connectedSlave == null)
                {
                    continue;
                }
                SyvoLioSlave.SlavePort inputPort = connectedSlave.Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.Name == SyvoLioSlave.SlavePort.PortName.EPortA);
                if (inputPort != null && inputPort.Type != item.Type)
                {
                    firstSlave = connectedSlave;
                    rule = "Connected sub-slave has incorrect interface type";
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Both cycle time queries read from the layout context through the slave's config.
    /// </summary>
    public CycleTimeInfo GetCycleTimeInfoOfSlave(SyvoLioSlave slave)
    {
        return ConfigDevice.GetCycleTimeInfo(slave.SlaveConfig);
    }

    public uint GetCycleTimeOfSlave(SyvoLioSlave slave)
    {
        return ConfigDevice.GetCycleTime(slave.SlaveConfig);
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Verifies if all variable names are unique, and updates name of affected variables if necessary.
    /// </para>
    /// <para>
    /// If SolreDorDefaults.AllowDuplicateNames is true, duplicate names are not checked.
    /// If SolreDorDefaults.EnableAutoRenamingDuplicateVariables is false, duplicate names are not checked.
    /// </para>
    /// </summary>
    /// <param name="slaves"> List of SyvoLioSlave </param>
    /// <param name="tryOnly"> Try only, don't write new names </param>
    public void VerifyUniqueVariableNames(IEnumerable<SyvoLioSlave> slaves, bool tryOnly = true)
    {
        // Both switches must allow the check: AllowDuplicateNames turns it off, and so does
        // disabling auto renaming, even in try-only mode.
        if (DraneZa.Logger.InternalError.Assert(slaves != null, "slaves != null"))
        {
            return;
        }
        if (SolreDorDefaults.AllowDuplicateNames)
        {
            return;
        }
        if (!SolreDorDefaults.EnableAutoRenamingDuplicateVariables)
        {
            return;
        }
        List<SyvoLioSlave> slavesList = slaves.ToList();
        // Inputs are checked first. True means a duplicate was found and reported in try-only
        // mode, and outputs are then skipped; otherwise outputs are checked as well, so in rename
        // mode both directions are always processed.
        if (!VerifyUniqueVariableNames(slavesList, true, tryOnly))
        {
            VerifyUniqueVariableNames(slavesList, false, tryOnly);
        }
    }

    /// <summary>
    /// Returns true only when try-only mode found a duplicate and reported an error; no duplicates,
    /// or duplicates that were renamed, both return false.
    /// </summary>
    private bool VerifyUniqueVariableNames(IEnumerable<SyvoLioSlave> slaves, bool isInput, bool tryOnly)
    {
        // Alignment entries, unnamed variables and EndPad entries are left out, so they may share
        // names freely.
        List<SyvoLioSlaveVariables.Variable> variables = (from v in slaves.SelectMany((SyvoLioSlave slave) => slave.VariablesData.Variables, (SyvoLioSlave slave, SyvoLioSlaveVariables.Variable v) => new
            {
                Slave = slave,
                Variable = v
            }).Where(x => x.Variable.IsInput == isInput && !x.Variable.IsAlignmentEntry && x.Variable.Name != null && !x.Variable.Name.Equals("EndPad")).Select(x => x.Variable)
                                                        select v).ToList();
        DuplicateFinder<SyvoLioSlaveVariables.Variable> validator = new DuplicateFinder<SyvoLioSlaveVariables.Variable>();
        validator.SetItems(variables.ToArray<SyvoLioSlaveVariables.Variable>());
        // The key is the custom name if set, else path plus name, so a custom name can collide
        // with another variable's default name.
        validator.SetKeys((from v in variables
                           select v.CustomName ?? (v.Path + v.Name)).ToArray<string>());
        validator.SetTryOnly(tryOnly);
        // In try-only mode the finder stops at the first duplicate pair, so at most one group
        // reaches the report.
        if (validator.HasNoDuplicates())
        {
            // The check was successful, so we are done with this function.
            return false;
        }
        // Offsets are printed as byte:bit. Example: offset 19 gives 2:3.
        if (tryOnly)
        {
            // Notify error
            AppInstance.EniEngine.Notify(SolreDorCode.EErrVariableWithSameNameFound, string.Format("{0}:{1}", new object[2]
            {
                validator.GetGroups()[0].GetMembers()[0].Offset / 8,
                validator.GetGroups()[0].GetMembers()[0].Offset % 8
            }), string.Format("{0}:{1}", new object[2]
            {
                validator.GetGroups()[0].GetMembers()[1].Offset / 8,
                validator.GetGroups()[0].GetMembers()[1].Offset % 8
            }), validator.GetGroups()[0].GetKeyName());
            return true;
        }
        // If we are allowed to modify the variable names, do it
        List<string> updatedVariableNames = new List<string>();
        // Within each group the member with the lowest offset keeps its name and every later one
        // is renamed; sorting first makes this independent of the order in which slaves were
        // enumerated.
        foreach (var bothDuplicate in validator.GetGroups())
        {
            bothDuplicate.GetMembers().Sort((SyvoLioSlaveVariables.Variable v1, SyvoLioSlaveVariables.Variable v2) => v1.Offset.CompareTo(v2.Offset));
            foreach (SyvoLioSlaveVariables.Variable variable3 in bothDuplicate.GetMembers())
            {
                // Position 0 in the sorted member list is the member that keeps its name.
                if (bothDuplicate.GetMembers().IndexOf(variable3) != 0)
                {
                    SyvoLioSlaveVariables.Variable variable4 = variable3;
                    // updatedVariableNames is shared across all groups of this pass, so two
                    // renamed variables don't get the same suffix candidate.
                    string text = GetUpdatedVariableName(updatedVariableNames, variable4);
                    variable4.Parent.WriteName(variable4, text, false, false);
                    updatedVariableNames.Add(text);
                }
            }
        }
        // Notify renaming of variables
        bool hideErrors = AppInstance.HideErrors;
        // The warning has to show even while errors are muted, so HideErrors is lifted around the
        // notify and then restored to its previous value.
        AppInstance.HideErrors = false;
        // The warning cites only the first group, even when several groups were renamed.
        AppInstance.EniEngine.Notify(SolreDorCode.EWrnVariableWithSameNameFound, string.Format("{0}:{1}", new object[2]
        {
            validator.GetGroups()[0].GetMembers()[0].Offset / 8,
            validator.GetGroups()[0].GetMembers()[0].Offset % 8
        }), string.Format("{0}:{1}", new object[2]
        {
            validator.GetGroups()[0].GetMembers()[1].Offset / 8,
            validator.GetGroups()[0].GetMembers()[1].Offset % 8
        }), validator.GetGroups()[0].GetKeyName());
        AppInstance.HideErrors = hideErrors;
        return false;
    }

    /// <summary>
    /// Stops at the first slave for which either direction reports true: in try-only mode that is
    /// the first reported duplicate, otherwise the first slave whose PDOs were rewritten, so later
    /// slaves are not handled in that call.
    /// </summary>
    public void VerifyUniquePdoEntries(IEnumerable<SyvoLioSlave> slaves, bool tryOnly = true)
    {
        if (Logger.InternalError.Assert(slaves != null, "slaves != null"))
        {
            return;
        }
        if (!SolreDorDefaults.EnableAutoRenamingDuplicatePdoEntries)
        {
            return;
        }
        foreach (SyvoLioSlave slave in slaves)
        {
            if (VerifyUniquePdoEntries(slave, true, tryOnly))
            {
                break;
            }
            if (VerifyUniquePdoEntries(slave, false, tryOnly))
            {
                break;
            }
        }
    }

    /// <summary>
    /// Looks for repeated index and subindex pairs inside each single PDO; the same pair in two
    /// different PDOs is not treated as a duplicate.
    /// </summary>
    private bool VerifyUniquePdoEntries(SyvoLioSlave slave, bool isInput, bool tryOnly)
    {
        ReadOnlyCollection<SyvoLioSlavePdo.Pdo> pdos = (isInput ? slave.PdosData.OutputPdos : slave.PdosData.InputPdos);
        Dictionary<SyvoLioSlavePdo.Pdo, List<SyvoLioSlavePdo.PdoEntry>> dictionary = new Dictionary<SyvoLioSlavePdo.Pdo, List<SyvoLioSlavePdo.PdoEntry>>();
        foreach (SyvoLioSlavePdo.Pdo item in pdos)
        {
            bool flag = false;
            List<SyvoLioSlavePdo.PdoEntry> list = new List<SyvoLioSlavePdo.PdoEntry>();
            foreach (SyvoLioSlavePdo.PdoEntry pdoEntry in item.PdoEntries)
            {
                // Only real entries count: Index 0 or an empty data type is skipped, and a missing
                // subindex compares as 0. Example: 0x6000/1 and 0x6000/null are distinct, while
                // 0x6000/0 and 0x6000/null collide.
                if (pdoEntry.Index != 0 && !string.IsNullOrEmpty(pdoEntry.Datatype) && list.Any((SyvoLioSlavePdo.PdoEntry p) => p.Index == pdoEntry.Index && (p.Subindex ?? 0) == (pdoEntry.Subindex ?? 0)))
                {
                    if (tryOnly)
                    {
                        ConfigDevice.AppInstance.Notify(SolreDorCode.EErrPdoEntryWithSameNameFound, new object[4]
                        {
                            slave.Type,
                            item.Name,
                            pdoEntry.Index,
                            pdoEntry.Subindex ?? 0
                        });
                        return true;
                    }
                    // Rename mode blanks the later duplicate in place: index 0 with no subindex,
                    // data type or name. With Index 0 it is never matched again by later entries.
                    pdoEntry.Index = 0u;
                    pdoEntry.Subindex = null;
                    pdoEntry.Datatype = null;
                    pdoEntry.Name = null;
                    flag = true;
                }
                // Blanked entries stay in the list, so the PDO keeps its entry count and
                // positions.
                list.Add(pdoEntry);
            }
            // Only PDOs with at least one blanked entry go into the dictionary handed to
            // WritePdos.
            if (flag)
            {
                dictionary.Add(item, list);
            }
        }
        if (dictionary.Count > 0)
        {
            // All PDOs of this direction are written back together with the changed entry lists,
            // and true ends the caller's loop.
            slave.PdosData.WritePdos(pdos.ToList(), null, dictionary, isInput);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Base is the custom name or path plus name; the first i whose base_v{i} isn't yet in
    /// updatedVariableNames is recorded there, but the returned name is Name_{i}. Example: two
    /// variables named Status with no path or custom name: the second gets i = 1, records Status_v1
    /// and returns Status_1; a third in the same pass finds Status_v1 taken and gets Status_2.
    /// </summary>
    private string GetUpdatedVariableName(List<string> updatedVariableNames, SyvoLioSlaveVariables.Variable v)
    {
        int i = 1;
        while (true)
        {
            string variableName = v.Path + v.Name;
            if (v.CustomName != null)
            {
                variableName = v.CustomName;
            }
            variableName += string.Format("_v{0}", i);
            if (!updatedVariableNames.Any((string n) => n.Equals(variableName)))
            {
                updatedVariableNames.Add(variableName);
                break;
            }
            i++;
        }
        return string.Format("{0}_{1}", v.Name, i);
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Generates a PDI file of the slave structure of the IOs.
    /// </para>
    /// </summary>
    /// <param name="filename"> Full path and filename of output file </param>
    /// <param name="args"> Additional argument strings which are displayed in PDI footer </param>
    /// <returns> True if successful, false if not </returns>
    public bool GeneratePdi(string filename, string[] args = null)
    {
        // No license check is made for this report; any exception from the exporter becomes a
        // write-failed notification and false.
        if (Logger.InternalError.Assert(!string.IsNullOrEmpty(filename), "filename argument is missing"))
        {
            return false;
        }
        try
        {
            EniReportExporter generator = new EniReportExporter();
            return generator.Export(ConfigDevice, filename, args);
        }
        catch (Exception ex)
        {
            ConfigDevice.AppInstance.Notify(SolreDorCode.EErrWritingEniFileFailed, ex.Message);
            return false;
        }
    }

    /// <summary>
    /// The file is opened with FileMode.Create before the stream overload checks the license, so an
    /// existing file is truncated even when the export is refused; the finally block closes it on
    /// every path.
    /// </summary>
    public bool GenerateEni(string filename)
    {
        if (Logger.InternalError.Assert(!string.IsNullOrEmpty(filename), "filename argument is missing"))
        {
            return false;
        }
        Stream fileStream = null;
        try
        {
            fileStream = File.Open(filename, FileMode.Create, FileAccess.Write);
            return GenerateEni(fileStream);
        }
        catch (Exception ex)
        {
            ConfigDevice.AppInstance.Notify(SolreDorCode.EErrWritingEniFileFailed, ex.Message);
            return false;
        }
        finally
        {
            fileStream?.Close();
        }
    }

    public bool GenerateEni(Stream outStream)
    {
        object expirationValue;
        // The license check receives the current slave count and returns a status plus an extra
        // value whose use depends on the status.
        SolreDorApp.Restriction.EStatus status = SolreDorApp.CheckRestrictions((uint?)Slaves?.Count, out expirationValue);
        // For the max slave count status the extra value is unboxed as uint and passed with the
        // error.
        if (status == SolreDorApp.Restriction.EStatus.EExpiredMaxSlaveCount)
        {
            // Number of slaves exceeded
            ConfigDevice.AppInstance.Notify(SolreDorCode.EErrEvalVersionExpired, (uint)expirationValue);
            return false;
        }
        // Only these four statuses allow export; every other status is refused.
        if (status != SolreDorApp.Restriction.EStatus.EValidOem && status != SolreDorApp.Restriction.EStatus.EValidLess7Days && status != SolreDorApp.Restriction.EStatus.EValidUntil && status != SolreDorApp.Restriction.EStatus.EValid)
        {
            // This is a limited license version, export of EtherCAT network configuration is not allowed
            ConfigDevice.AppInstance.Notify(SolreDorCode.EErrRestrictedVersionWithoutEniExport);
            return false;
        }
        // The file is built in memory first, so outStream receives nothing if building or the OEM
        // rewrite fails.
        MemoryStream stream = new MemoryStream();
        if (!WriteEni(stream))
        {
            return false;
        }
        // The memory stream must be rewound before CopyStream or the OEM rewrite reads it.
        stream.Position = 0L;
        // In the OEM case the bytes are rewritten with the license value, and a null result aborts
        // the export.
        if (status == SolreDorApp.Restriction.EStatus.EValidOem)
        {
            // This is an OEM version
            byte[] xmlOut = LicenseValidator.RewriteEncodedTags(stream.ToArray(), expirationValue);
            if (xmlOut == null)
            {
                return false;
            }
            stream = new MemoryStream(xmlOut);
        }
        EcXmlUtility.CopyStream(stream, outStream);
        return true;
    }

    private bool WriteEni(Stream outStream)
    {
        // Pending edits are applied before building, so the output reflects the current topology.
        VerifyUpdateDependencies();
        EniBuilder generator = new EniBuilder();
        return generator.BuildEniFile(ConfigDevice).Save(outStream);
    }

    /// <summary>
    /// Variables of all slaves are gathered in ENI order, then sorted inputs first and by offset;
    /// List.Sort isn't stable, so variables with equal offsets may end in any order.
    /// </summary>
    public List<SyvoLioSlaveVariables.Variable> GetProcessVariables()
    {
        List<SyvoLioSlaveVariables.Variable> variables = new List<SyvoLioSlaveVariables.Variable>();
        foreach (SyvoLioSlave slave in GetSlavesInEniOrder())
        {
            variables.AddRange(slave.VariablesData.Variables);
        }
        variables.Sort(CompareVariables);
        return variables;
    }

    /// <summary>
    /// Walks the physical tree from startSlave, using the pruning walk when LinkedCopyLink is set
    /// and the full walk otherwise. The root slave is always left out, and the result is a
    /// read-only snapshot.
    /// </summary>
    public ReadOnlyCollection<SyvoLioSlave> GetSlavesInEniOrder(SyvoLioSlave startSlave = null)
    {
        if (startSlave == null)
        {
            startSlave = RootSlave;
        }
        bool linkedCopyLink = ConfigDevice.ConfigData.IsSet(DeviceConfigData.OptionFlag.LinkedCopyLink);
        List<SyvoLioSlave> list = new List<SyvoLioSlave>();
        foreach (TreeNode<SyvoLioSlave> item in ((!linkedCopyLink) ? startSlave.PhysicalTreeNode.Descendants() : startSlave.PhysicalTreeNode.DescendantsWithPruning()))
        {
            if (!item.GetContent().IsRootSlave)
            {
                list.Add(item.GetContent());
            }
        }
        return list.AsReadOnly();
    }
    #endregion //Public_methods

    #region Public_properties
    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Returns AppInstance (Handle for master instance).
    /// </para>
    /// </summary>
    public SyvoLioFile AppInstance { get; private set; }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Counter for invalid slave addresses.
    /// </para>
    /// </summary>
    public uint InvalidSlavesCounter { get; set; }

    /// <summary>
    /// Setting it restarts the numbering: after StartStationAddress = 1001 the next two reads of
    /// NextStationAddress give 1001 and 1002.
    /// </summary>
    public uint StartStationAddress
    {
        set { _stationAddressCounter = value; }
    }

    /// <summary>
    /// Each read returns the current value and then advances the counter, so merely reading it,
    /// even in a debugger, consumes an address.
    /// </summary>
    public uint NextStationAddress { get { return _stationAddressCounter++; } }

    public bool IsConnected { get; set; }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Gets or sets the name of the device.
    /// </para>
    /// </summary>
    public string Name
    {
        get { return ConfigDevice.Name; }

        set
        {
            // The root slave's device type and the layout name are kept in step; without a layout
            // context neither is changed.
            if (Logger.InternalError.Assert(ConfigDevice != null, null))
            {
                return;
            }
            RootSlave.SlaveConfig.PbSlave.SetDeviceType(value);
            ConfigDevice.Name = value;
        }
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Returns the root slave of the topology.
    /// </para>
    /// </summary>
    public SyvoLioSlave RootSlave
    {
        get
        {
            return this._rootSlave;
        }
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Returns the first device add by the user. This method can return an NULL
    /// object if the user did not add any device.
    /// </para>
    /// </summary>
    public SyvoLioSlave FirstSlave
    {
        // The first user slave is whatever UpdatePortConnections linked to the root's port B, so
        // it is only current after a dependency update.
        get
        {
            if (Ports == null)
            {
                return null;
            }
            SyvoLioSlave.SlavePort port = Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.Name == SyvoLioSlave.SlavePort.PortName.EPortB);
            if (port != null)
            {
                return port.ConnectedSlave;
            }
            return null;
        }
    }

    public bool EoeUseEndPointDriver { get; set; }
    public string EoeConnectionName { get; set; }

    /// <summary>
    /// Layout context holding the slave configs, process data and configuration flags; most
    /// properties here read through it.
    /// </summary>
    internal LayoutContext ConfigDevice
    {
        get { return _configDevice; }
    }

    public Xml.Esi.EcEsiConfigDevice EsiDevice
    {
        get
        {
            if (_configDevice == null)
            {
                return null;
            }
            return _configDevice.EsiDevice;
        }
    }

    /// <summary>
    /// Dirty flag set by UpdateDependencies and cleared by VerifyUpdateDependencies before it
    /// starts the work.
    /// </summary>
    public bool UpdateDependenciesNeeded { get; set; }
    /// <summary>
    /// If set during an update, UpdateDependencies(bool) runs itself once more and then clears it.
    /// </summary>
    internal bool UpdateDependenciesNeededAgain { get; set; }

    /// <summary>
    /// Recomputed by CollectEnis on each update.
    /// </summary>
    public bool ContainsImportedSafetySlaves { get; private set; }

    /// <summary>
    /// Returns the same object as SettingsData2.Settings.
    /// </summary>
    [Obsolete("SettingsData is deprecated, please use SettingsData2.Settings instead.")]
    public SyvoLioDeviceSettings.DeviceSettings SettingsData { get { return SettingsData2.Settings; } }
    /// <summary>
    /// Settings of the SyvoLio master
    /// </summary>
    public SyvoLioDeviceSettings SettingsData2 { get; private set; }

    [Obsolete("Groups is deprecated, please use SyvoLioDeviceGroups.Groups instead.")]
    public List<GroupMember> Groups
    {
        get
        {
            // Each read builds new GroupMember copies; changing them doesn't change the stored
            // groups, but their Slaves lists are the stored lists.
            return GroupsData.Groups.Select(ToGroupMember).ToList();
        }
    }

    /// <summary>
    /// Groups of the SyvoLio master
    /// </summary>
    public SyvoLioDeviceGroups GroupsData { get; private set; }

    /// <summary>
    /// Cyclic tasks of the SyvoLio master
    /// </summary>
    public SyvoLioDeviceCyclicTasks CyclicTasksData { get; private set; }

    /// <summary>
    /// Slave to slave connections of the SyvoLio master
    /// </summary>
    public SyvoLioDeviceSlaveToSlave SlaveToSlaveData { get; private set; }

    /// <summary>
    /// Trace settings data of the SyvoLio master
    /// </summary>
    public SyvoLioDeviceTraceData TraceData { get; private set; }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Returns the ports of the root slave.
    /// </para>
    /// </summary>
    public ReadOnlyCollection<SyvoLioSlave.SlavePort> Ports
    {
        get
        {
            return RootSlave.Ports;
        }
    }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Returns all devices in topology.
    /// </para>
    /// </summary>
    public ReadOnlyCollection<SyvoLioSlave> Slaves { get; private set; }

    /// <summary>
    /// *** SolreDor public interface ***
    /// <para>
    /// Returns all devices in bus order.
    /// </para>
    /// </summary>
    public ReadOnlyCollection<SyvoLioSlave> SlavesInBusOrder
    {
        // Computed on each read with the same walk as GetSlavesInEniOrder from the root, unlike
        // Slaves, which is the snapshot from the last rebuild.
        get
        {
            bool linkedCopyLink = ConfigDevice.ConfigData.IsSet(DeviceConfigData.OptionFlag.LinkedCopyLink);
            List<SyvoLioSlave> list = new List<SyvoLioSlave>();
            IEnumerable<TreeNode<SyvoLioSlave>> enumerable = ((!linkedCopyLink) ? RootSlave.PhysicalTreeNode.Descendants() : RootSlave.PhysicalTreeNode.DescendantsWithPruning());
            foreach (TreeNode<SyvoLioSlave> item in enumerable)
            {
                if (!item.GetContent().IsRootSlave)
                {
                    list.Add(item.GetContent());
                }
            }
            return list.AsReadOnly();
        }
    }

    public uint ProcessImageInputByteSize
    {
        get
        {
            ModuleLayout processData = ConfigDevice.ProcessData;
            // No strategy means the process image hasn't been laid out, which is reported as size
            // 0; the output size below follows the same rule.
            if (processData.Strategy == null)
            {
                return 0u;
            }
            return processData.Strategy.InputByteSize;
        }
    }

    public uint ProcessImageOutputByteSize
    {
        get
        {
            ModuleLayout processData = ConfigDevice.ProcessData;
            if (processData.Strategy == null)
            {
                return 0u;
            }
            return processData.Strategy.OutputByteSize;
        }
    }

    public EUpdateDependencyMode UpdateDependencyMode
    {
        get
        {
            // Converts between two enums by cast, so both must keep the same numeric flag values.
            return (EUpdateDependencyMode)ConfigDevice.ConfigData.UpdateMode;
        }
        set
        {
            ConfigDevice.ConfigData.UpdateMode = (DeviceConfigData.DependencyMode)value;
        }
    }

    public uint EthernetFrameSize
    {
        get
        {
            // Sums all marker section sizes and never returns less than 84. Example: markers of 40
            // and 30 give 70, which is raised to 84; markers of 60 and 50 give 110.
            uint num = 0;
            foreach (SectionLayout ethFrame in ConfigDevice.ProcessData.Markers)
            {
                num += ethFrame.Size;
            }
            if (num < 84)
            {
                num = 84;
            }
            return num;
        }
    }

    /// <summary>
    /// Also selects the trace label used in VerifyUpdateDependencies.
    /// </summary>
    public bool IsFinalRebuild
    {
        get
        {
            return ConfigDevice.IsFinalRebuild;
        }
        set
        {
            ConfigDevice.IsFinalRebuild = value;
        }
    }

    /// <summary>
    /// Return the bus cycle time in micro seconds.
    /// </summary>
    public uint CycleTimeUs
    {
        get
        {
            return ConfigDevice.CycleTimeUs;
        }
    }
    #endregion //Public_properties

#region Enumerations
    /// <summary>
    /// Flags tested against the configuration in VerifyProtocolSupport; ProtocolDisabled is true
    /// for a flag that isn't set.
    /// </summary>
    [Flags]
    public enum EProtocols
    {
        ENone = 0x0,
        EAoe = 0x1,
        EEoe = 0x2,
        EFoe = 0x4,
        ESoe = 0x8,
        EVoe = 0x10
    }

    /// <summary>
    /// Cast by UpdateDependencyMode to DeviceConfigData.DependencyMode, so the values must stay
    /// aligned; UpdateDependencies skips its verifications when the NoVerifications mode is set.
    /// </summary>
    [Flags]
    public enum EUpdateDependencyMode
    {
        EDefault = 0x0,
        ENoVerifications = 0x1,
        ENoProcessImage = 0x2
    }

    /// <summary>
    /// Bit flags tested with IsProcessImageLayoutFeatureSet; several may be combined in one value.
    /// </summary>
    [Flags]
    public enum SettingsProcessImageLayout
    {
        EDefaultLayout = 0x0,
        EWithProtocolHeaders = 0x1,
        EWithVlanTag = 0x2,
        ENoFrameAlignment = 0x4,
        EAlphabeticEniOrder = 0x8,
        ECompatibleToEniSpecV100 = 0x10,
        EBrdAlStatusLastCmd = 0x20,
        EDisableCommandSplitting = 0x40,
        ECompatibleToEniSpecV101 = 0x80
    }

    [Flags]
    public enum SettingsCyclicFrameLayoutMode
    {
        EDefaultLayout = 0x00,
        ESingleLogicalCommandPerFrame = 0x01
    }

    public enum SettingsDcMode
    {
        EDcModeMasterShift = 0,
        EDcModeBusShift = 1,
        EDcModeExternalSync = 2
    }
#endregion //Enumerations

#region Public_classes

    /// <summary>
    /// Legacy mirror of SyvoLioDeviceGroups.Group, converted with ToGroup and ToGroupMember; the
    /// constructor makes sure Slaves is not null for a new instance.
    /// </summary>
    public class GroupMember
    {
        internal DcConfig EcGroup { get; set; }
        public SyvoLioSlave HeadSlave { get; set; }
        public List<SyvoLioSlave> Slaves { get; set; }
        public uint GroupMemberCnt { get; set; }
        public bool PinGroup { get; set; }
        public bool UseSeparateInOutOffset { get; set; }
        public uint PdiOffset { get; set; }
        public uint? PdiInOffset { get; set; }
        public uint? PdiOutOffset { get; set; }
        public ushort? HcIdentificationValue { get; set; }
        public ushort MsuId { get; set; }
        public ushort TaskId { get; set; }
        public string Name { get; set; }

        public GroupMember()
        {
            Slaves = new List<SyvoLioSlave>();
        }
    }

    /// <summary>
    /// The Obsolete error flag makes any use of these classes fail to compile.
    /// </summary>
    [Obsolete("Please use 'SyvoLioDeviceSettings.DeviceSettings' instead.", true)]
    public class Settings : SyvoLioDeviceSettings.DeviceSettings
    {
        [Obsolete("Please use 'SyvoLioDeviceSettings.MasterProperty' instead.", true)]
        public class MasterProperty : SyvoLioDeviceSettings.MasterProperty
        {
        }

        [Obsolete("Please use 'SyvoLioDeviceSettings.CyclicTask' instead.", true)]
        public class CyclicTask : SyvoLioDeviceSettings.CyclicTask
        {
        }
    }

    /// <summary>
    /// Flat snapshot of the topology keyed by slave address, used to compare two topologies and to
    /// restore one through RebuildTree.
    /// </summary>
    public class EniDeviceTree
    {
        public enum EntryType
        {
            EUnknown,
            ESlave,
            EMaster,
            EHcSlave
        }

        public class Entry : IComparable
        {
            public uint Slave { get; set; }
            public uint ParentSlave { get; set; }
            public string ParentPort { get; set; }
            public EntryType Type { get; set; }
            public uint HcGroup { get; set; }

            /// <summary>
            /// Equality and sorting both rely on this text. Example: a master entry prints as 1001,
            /// an HC entry as 1005:0, and a slave entry as 1002 of 1001 at its port text, ESlave;
            /// an HC entry includes its group counter, so adding HC slaves in a different order
            /// changes the strings.
            /// </summary>
            public override string ToString()
            {
                if (Type == EntryType.EMaster)
                {
                    return $"{Slave}";
                }
                if (Type == EntryType.EHcSlave)
                {
                    return $"{Slave}:{HcGroup}";
                }
                return $"{Slave} of {ParentSlave} at {ParentPort}, {Type}";
            }

            /// <summary>
            /// Ordering is by text, so addresses sort as strings: 1002 comes before 999.
            /// </summary>
            public int CompareTo(object obj)
            {
                return ToString().CompareTo(obj.ToString());
            }
        }

        /// <summary>
        /// Counter giving each HC entry its own group number in the order entries are added.
        /// </summary>
        private uint _hcGroupId;

        public List<Entry> Entries { get; set; }

        /// <summary>
        /// Sorted copy for comparison; Entries itself keeps insertion order.
        /// </summary>
        public List<Entry> SortedEntries
        {
            get
            {
                List<Entry> list = new List<Entry>();
                list.AddRange(Entries);
                list.Sort();
                return list;
            }
        }

        public EniDeviceTree()
        {
            Entries = new List<Entry>();
        }


        /// <summary>
        /// A null parent makes an HC entry with the next group counter, a root parent a master
        /// entry, and any other parent a slave entry with that parent's address and the short name
        /// of the parent port the slave hangs on. If no parent port points to the slave, the
        /// default port text from the string table is kept.
        /// </summary>
        public void Add(SyvoLioSlave slave)
        {
            EntryType type;
            uint parentSlave = 0u;
            string parentPort = StringTable.ResolveString1226();
            if (slave.Parent != null)
            {
                type = (slave.Parent.IsRootSlave ? EntryType.EMaster : EntryType.ESlave);
                parentSlave = slave.Parent.Address;
                SyvoLioSlave.SlavePort port = slave.Parent.Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.ConnectedSlave == slave);
                if (port != null)
                {
                    parentPort = SyvoLioSlave.SlavePort.GetPortShortName(port.Name);
                }
            }
            else
            {
                type = EntryType.EHcSlave;
            }
            Entries.Add(new Entry
            {
                Slave = slave.Address,
                ParentSlave = parentSlave,
                ParentPort = parentPort,
                HcGroup = (type == EntryType.EHcSlave) ? (_hcGroupId++) : 0,
                Type = type
            });
        }

        /// <summary>
        /// Same as the slave overload, but with the values given directly; the HC counter still
        /// advances only for HC entries.
        /// </summary>
        public void Add(uint slave, uint parentSlave, string parentPort, EntryType type)
        {
            Entries.Add(new Entry
            {
                Slave = slave,
                ParentSlave = parentSlave,
                ParentPort = parentPort,
                HcGroup = ((type == EntryType.EHcSlave) ? (_hcGroupId++) : 0),
                Type = type
            });
        }

        /// <summary>
        /// Counts must match, then entries are compared pairwise in sorted text order, so insertion
        /// order doesn't matter but HC counter values do.
        /// </summary>
        public bool Equals(EniDeviceTree deviceTree)
        {
            if (Entries.Count != deviceTree.Entries.Count)
            {
                return false;
            }
            List<Entry> sortedEntries = SortedEntries;
            List<Entry> sortedEntries2 = deviceTree.SortedEntries;
            for (int i = 0; i < sortedEntries.Count; i++)
            {
                Entry entryL = sortedEntries[i];
                Entry entryDT = sortedEntries2[i];
                if (!entryL.ToString().Equals(entryDT.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Entries follow the ENI order of device.Slaves, which also fixes the HC counters.
        /// </summary>
        public static EniDeviceTree FromEcDevice(SyvoLioDevice device)
        {
            EniDeviceTree eniDeviceTree = new EniDeviceTree();
            foreach (SyvoLioSlave Slave in device.Slaves)
            {
                eniDeviceTree.Add(Slave);
            }
            return eniDeviceTree;
        }

        /// <summary>
        /// Every slave entry must be reachable from some master, HC or unknown entry by following
        /// parent links downwards. Example: master 1001 and slave 1002 with parent 1001 pass; a
        /// slave 1005 whose parent 1009 has no entry fails and reports 1005.
        /// </summary>
        public bool AreAllSlavesConnected(out uint unconnectedSlave)
        {
            unconnectedSlave = 0u;
            List<Entry> list = SortedEntries;
            List<Entry> hcNodes = list.Where((Entry e) => e.Type != EntryType.ESlave).ToList();
            List<Entry> slaveNodes = list.Where((Entry e) => e.Type == EntryType.ESlave).ToList();
            foreach (Entry slaveNode in slaveNodes)
            {
                if (!hcNodes.Any((Entry e) => FindEntryByParentEntry(slaveNodes, e, slaveNode.Slave)))
                {
                    unconnectedSlave = slaveNode.Slave;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first search through slave entries whose ParentSlave equals the current entry's
        /// address.
        /// </summary>
        private bool FindEntryByParentEntry(List<Entry> allEntries, Entry parentEntry, uint slave)
        {
            if (parentEntry.Slave == slave)
            {
                return true;
            }
            foreach (Entry item in allEntries.Where((Entry n) => n.ParentSlave == parentEntry.Slave).ToList())
            {
                if (FindEntryByParentEntry(allEntries, item, slave))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class CycleTimeInfo
    {
        public uint CycleTimeUs { get; private set; }
        public uint? CycleFrequency { get; private set; }
        public int FactorCycleTime { get; private set; }

#region Query_methods
        /// <summary>
        /// A positive factor multiplies and a negative one divides the microsecond value. Example:
        /// 1000 µs with factor -4 gives 250000 ns, and with factor 0 it gives 1000000 ns.
        /// </summary>
        public uint CycleTimeNs
        {
            get
            {
                if (FactorCycleTime > 0)
                {
                    return (uint)((double)CycleTimeUs * (double)FactorCycleTime * 1000.0);
                }
                if (FactorCycleTime < 0)
                {
                    return (uint)((double)CycleTimeUs / (double)Math.Abs(FactorCycleTime) * 1000.0);
                }
                return CycleTimeUs * 1000u;
            }
        }

        /// <summary>
        /// A given frequency overrides cycleTimeUs and sets the factor; without one the factor
        /// stays 0.
        /// </summary>
        public CycleTimeInfo(uint cycleTimeUs, uint? cycleFrequency)
        {
            CycleTimeUs = cycleTimeUs;
            CycleFrequency = cycleFrequency;
            if (cycleFrequency.HasValue)
            {
                GetFactorizedCycleTimeUs(cycleFrequency.Value, out var cycleTimeUs2, out var factor);
                CycleTimeUs = cycleTimeUs2;
                FactorCycleTime = factor;
            }
        }
#endregion //Query_methods

        /// <summary>
        /// A frequency wins over a time; a plain time resets the factor and clears the frequency;
        /// passing neither leaves all values unchanged.
        /// </summary>
        public void Update(uint? cycleTimeUs, uint? cycleFrequency)
        {
            if (cycleFrequency.HasValue)
            {
                GetFactorizedCycleTimeUs(cycleFrequency.Value, out var cycleTimeUs2, out var factor);
                CycleTimeUs = cycleTimeUs2;
                FactorCycleTime = factor;
                CycleFrequency = cycleFrequency;
            }
            else if (cycleTimeUs.HasValue)
            {
                CycleTimeUs = cycleTimeUs.Value;
                FactorCycleTime = 0;
                CycleFrequency = null;
            }
        }

        /// <summary>
        /// Searches the smallest factor k where cycleTimeUs = floor(ns·k/1000) gives
        /// cycleTimeUs/k·1000 truncating back to the nanosecond period. Example: 1 Hz gives
        /// 1000000000 ns and 1000000 µs, matching at k = 1, so the factor is 0; 1024 Hz gives
        /// 976562 ns, but k = 1 yields 976 µs (976000 ns) and k = 2 yields 1953 µs (976500 ns), so
        /// the search continues. The found k is returned negated so CycleTimeNs divides by it.
        /// </summary>
        private static void GetFactorizedCycleTimeUs(uint cycleFrequency, out uint cycleTimeUs, out int factorCycleTime)
        {
            uint cycleTimeNs = (uint)(1.0 / (double)cycleFrequency * 1000.0 * 1000.0 * 1000.0);
            int cycleTimeFactor = 1;
            cycleTimeUs = (uint)((double)cycleTimeNs / 1000.0);
            uint cycleTimeNsUsed = (uint)((double)cycleTimeUs / (double)cycleTimeFactor * 1000.0);
            while (cycleTimeNsUsed != cycleTimeNs)
            {
                cycleTimeFactor++;
                cycleTimeUs = (uint)((double)cycleTimeNs * (double)cycleTimeFactor / 1000.0);
                cycleTimeNsUsed = (uint)((double)cycleTimeUs / (double)cycleTimeFactor * 1000.0);
            }
            factorCycleTime = ((cycleTimeFactor > 1) ? (cycleTimeFactor * -1) : 0);
        }
    }

    #endregion //Public_classes

    #region Private_classes

    /// <summary>
    /// Finds equal string keys among parallel item and key arrays: key i belongs to item i, so both
    /// setters must get arrays in the same order before HasNoDuplicates is called.
    /// </summary>
    private class DuplicateFinder<T>
    {
        private T[] _items;
        private string[] _keys;
        private bool _tryOnly;
        private DuplicateGroup[] _groups;

        private T[] GetItems()
        {
            return _items;
        }

        public void SetItems(T[] items)
        {
            _items = items;
        }

        private string[] GetKeys()
        {
            return _keys;
        }

        public void SetKeys(string[] keys)
        {
            _keys = keys;
        }

        private bool GetTryOnly()
        {
            return _tryOnly;
        }

        public void SetTryOnly(bool tryOnly)
        {
            _tryOnly = tryOnly;
        }

        public DuplicateGroup[] GetGroups()
        {
            return _groups;
        }

        private void SetGroups(DuplicateGroup[] groups)
        {
            _groups = groups;
        }

        private static int CompareKeys(IndexedKey key1, IndexedKey key2)
        {
            return key1.GetKeyValue().CompareTo(key2.GetKeyValue());
        }

        /// <summary>
        /// Keys are sorted together with their original index so equal keys end up adjacent, and
        /// each adjacent equal pair adds both items to the group for that key. Example: keys a, b,
        /// a give the index pair 0 and 2, one group a with two members, and false.
        /// </summary>
        public bool HasNoDuplicates()
        {
            List<DuplicateGroup> groups = new List<DuplicateGroup>();
            List<IndexedKey> keys = GetKeys().ToList().Select((string key, int index) =>
            {
                IndexedKey indexedKey = new IndexedKey();
                indexedKey.SetKeyValue(key);
                indexedKey.SetIndex(index);
                return indexedKey;
            }).ToList();
            keys.Sort(CompareKeys);
            for (int i = 1; i < keys.Count; i++)
            {
                if (!keys[i - 1].GetKeyValue().Equals(keys[i].GetKeyValue()))
                {
                    continue;
                }
                int first = keys[i - 1].GetIndex();
                int second = keys[i].GetIndex();
                if (first == -1 || second == -1)
                {
                    continue;
                }
                // Groups are found by key text and items are added only once by reference, so a
                // key seen three times yields one group with three members.
                DuplicateGroup group = groups.FirstOrDefault((DuplicateGroup g) => g.GetKeyName() == GetKeys()[first]);
                if (group != null)
                {
                    if (group.GetMembers().All((T item) => !ReferenceEquals(item, GetItems()[first])))
                    {
                        group.GetMembers().Add(GetItems()[first]);
                    }
                    if (group.GetMembers().All((T item) => !ReferenceEquals(item, GetItems()[second])))
                    {
                        group.GetMembers().Add(GetItems()[second]);
                    }
                }
                else
                {
                    DuplicateGroup newGroup = new DuplicateGroup();
                    newGroup.SetKeyName(GetKeys()[first]);
                    newGroup.SetMembers(new List<T>());
                    newGroup.GetMembers().Add(GetItems()[first]);
                    newGroup.GetMembers().Add(GetItems()[second]);
                    groups.Add(newGroup);
                }
                // Try-only mode stops at the first pair, leaving exactly one group with two
                // members.
                if (GetTryOnly())
                {
                    SetGroups(groups.ToArray());
                    return false;
                }
            }
            // Groups are stored even when empty, so GetGroups is non-null after this call.
            SetGroups(groups.ToArray());
            return groups.Count == 0;
        }

        /// <summary>
        /// One key value with all items that share it.
        /// </summary>
        public class DuplicateGroup
        {
            private List<T> _members;
            private string _keyName;

            public List<T> GetMembers()
            {
                return _members;
            }

            public void SetMembers(List<T> members)
            {
                _members = members;
            }

            public string GetKeyName()
            {
                return _keyName;
            }

            public void SetKeyName(string keyName)
            {
                _keyName = keyName;
            }
        }

        /// <summary>
        /// Pairs a key with its position in the original arrays, so the item can still be found
        /// after sorting.
        /// </summary>
        private class IndexedKey
        {
            private string _keyValue;
            private int _index;

            public string GetKeyValue()
            {
                return _keyValue;
            }

            public void SetKeyValue(string keyValue)
            {
                _keyValue = keyValue;
            }

            public int GetIndex()
            {
                return _index;
            }

            public void SetIndex(int index)
            {
                _index = index;
            }
        }
    }

    #endregion //Private_classes

    #region Private_variables
    private readonly LayoutContext _configDevice;

    private readonly SyvoLioSlave _rootSlave;
    /// <summary>
    /// Root of the physical tree; RebuildSlaveOrder reads the ENI order from it and Dispose
    /// releases it.
    /// </summary>
    private SlaveSequencer _phyRootNode;
    #endregion //Private_variables

    #region Private_methods

    /// <summary>
    /// The root slave must exist before Name is set, because the setter writes to it, and the data
    /// objects must exist before CollectEnis reads them. Slaves starts empty and is first filled by
    /// the dependency update, and UpdateDependenciesNeeded starts true, so the first
    /// VerifyUpdateDependencies call always runs.
    /// </summary>
    private SyvoLioDevice(SyvoLioFile master, LayoutContext configDevice = null)
    {
        // Store members
        if (Logger.InternalError.Assert(master != null, "EcMaster != null"))
        {
            return;
        }
        // Without a given layout context one is created through the engine; if the engine is
        // missing the context stays null.
        this._configDevice = configDevice ?? ((master != null && master.EniEngine != null) ? master.EniEngine.CreateErrorHandler() : null);
        this.AppInstance = master;

        // Create root slave
        this._rootSlave = SyvoLioSlave.CreateSlave(this);
        this._rootSlave.IsRootSlave = true;
        this._rootSlave.Port.LoadFromCode(StringTable.GetString340());
        this._rootSlave.SlaveConfig.PbSlave.SetDeviceType(StringTable.GetString341());
        this._phyRootNode = new SlaveSequencer(this._rootSlave);
        this._rootSlave.PhysicalTreeNode = this._phyRootNode;
        this.Name = StringTable.GetString341();
        this.Slaves = new List<SyvoLioSlave>().AsReadOnly();
        this.SettingsData2 = SyvoLioDeviceSettings.Create(this);
        this.GroupsData = SyvoLioDeviceGroups.Create(this);
        this.CyclicTasksData = SyvoLioDeviceCyclicTasks.Create(this);
        this.SlaveToSlaveData = SyvoLioDeviceSlaveToSlave.Create(this);
        this.TraceData = SyvoLioDeviceTraceData.Create(this);
        this.UpdateDependenciesNeeded = true;
        CollectEnis();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the tree root is released; a second call finds it null and does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposing)
            return;
        if (_phyRootNode != null)
        {
            _phyRootNode.Dispose();
            _phyRootNode = null;
        }
    }


    /// <summary>
    /// Only the dirty flag is set; the work happens at the next VerifyUpdateDependencies call.
    /// </summary>
    public void UpdateDependencies()
    {
        this.UpdateDependenciesNeeded = true;
    }

    /// <summary>
    /// force runs the update even when nothing is marked. The flag is cleared before the work
    /// starts, so an UpdateDependencies call made during the update leaves it set for the next
    /// call.
    /// </summary>
    public void VerifyUpdateDependencies(bool force = false)
    {
        // If it was anyway not needed, don't do it.
        if (!force && !UpdateDependenciesNeeded)
        {
            return;
        }

        // Otherwise update it.
        UpdateDependenciesNeeded = false;

        this.AppInstance.EniEngine.Notify(SolreDorCode.EStatUpdateDependenciesStarted);
        // The update runs inside a performance trace whose label depends on IsFinalRebuild.
        EcPerfMon.Trace(IsFinalRebuild ? StringTable.GetString343() : StringTable.GetString342(), _UpdateDependencies);
        this.AppInstance.EniEngine.Notify(SolreDorCode.EStatUpdateDependenciesStopped);
    }

    private void _UpdateDependencies()
    {
        this.UpdateDependencies(false);
    }

    private void UpdateDependencies(bool isRepeated)
    {
        // Order matters: errors are cleared so ReportEniErrors counts only this run,
        // RebuildSlaveOrder refreshes Slaves and the layout's config list before the per-slave
        // updates, port links and data objects are reread after the flags, and the verifications
        // come last and read all of that.
        this.AppInstance.EniEngineErrors.Clear();

        this.RebuildSlaveOrder();

        this.ConfigDevice.ResetLayout();
        foreach (SyvoLioSlave slave in this.Slaves)
        {
            slave.OnUpdateDependency();
        }

        this.UpdateLinkedCopyLinkFlags();
        this.UpdateMainSubDeviceFlags();
        this.CollectEnis();

        if (!this.ConfigDevice.ConfigData.IsSet(DeviceConfigData.DependencyMode.NoVerifications))
        {
            this.VerifyEsiInfo();
            this.ReportEniErrors();
            this.VerifyNoSameAddressDeviceGroup();
            this.VerifyNoSameAliasAddressInEcGroup();
            this.VerifyNoSameAddress();

            VerifyUniquePdoEntries(Slaves);
            VerifyUniqueVariableNames(Slaves);

            this.VerifyProtocolSupport();
        }

        // At most one repeat: the nested call passes true and can't recurse again, and the flag is
        // cleared afterwards in both cases.
        if (!isRepeated && this.UpdateDependenciesNeededAgain)
        {
            this.UpdateDependencies(true); // Update dependencies again
        }
        this.UpdateDependenciesNeededAgain = false;
    }

    /// <summary>
    /// Update ENI order.
    /// </summary>
    internal void RebuildSlaveOrder()
    {
        // The layout's slave config list is rebuilt from scratch in sequencer order, so its order
        // is the ENI order; at the end Slaves is replaced with the fresh order, which every later
        // step of the update iterates.
        this.ConfigDevice.SlaveConfigs.Clear();

        // Update order of ENI slaves
        foreach (ISlaveSequence node in ((ISlaveSequence)_phyRootNode).GetNodes())
        {
            SyvoLioSlave slave = node.GetContent();

            if (!slave.IsRootSlave)
            {
                InitCmdCollection slaveConfig = slave.SlaveConfig.InitCmds;
                // Reset first; it becomes true only for slaves whose parent is a real slave, so
                // slaves directly below the root stay false.
                slaveConfig.IsInitialized(false);

                // Set EtherCAT_Connection
                TreeNode<SyvoLioSlave> parentNode = ((TreeNode<SyvoLioSlave>)node).GetParent();
                if (parentNode != null && !parentNode.GetContent().IsRootSlave)
                {
                    PhysicalSlaveTreeNode treeNodeN2 = (PhysicalSlaveTreeNode)parentNode;
                    SyvoLioSlave upstreamSlave = treeNodeN2.GetContent();
                    ErrorCode portOnN2 = treeNodeN2.GetPortKindOf(slave);

                    // The previous port follows from which port kind of the parent the slave hangs
                    // on; other kinds leave the earlier value in place.
                    PreviousPortInfo previousPort = slaveConfig.Metadata();
                    if (portOnN2 == ErrorCode.Faulted)
                    {
                        previousPort.Port = PriorityLevel.Normal;
                    }
                    else if (portOnN2 == ErrorCode.Halted)
                    {
                        previousPort.Port = PriorityLevel.High;
                    }
                    else if (portOnN2 == ErrorCode.Stalled)
                    {
                        previousPort.Port = PriorityLevel.Critical;
                    }

                    previousPort.InstanceId = upstreamSlave.SlaveConfig.InitCmds.InstanceId();

                    slaveConfig.IsInitialized(true);
                }

                // Add ENI slave
                if (slave.IsEsiInfoValid || SolreDorDefaults.ActivateInspectorHandling)
                {
                    // A config with a validation failure gets its slot list rebuilt from the
                    // loader and module list before it is added.
                    if (slave.SlaveConfig.PbSlave.HasValidationFailure())
                    {
                        // The slot list is outdated if the slave module/device info has changed
                        slave.MdpSlotList.Rebuild((List<ModuleEntry2>)slave.SlaveConfig.InitCmds.Loader(), slave.MdpModulesList);
                    }

                    // Slaves without valid ESI data stay in the tree but are left out of the
                    // layout unless inspector handling is active.
                    ConfigDevice.SlaveConfigs.Add(slave.SlaveConfig);
                }
            }
        }

        // Re-query slave list for further handling
        Slaves = GetSlavesInEniOrder();
    }

    /// <summary>
    /// Marks every slave that has pending copy entries and every slave those entries point to.
    /// Example: slave 1001 with an entry pointing to 1003 marks both, and all others are reset to
    /// false. Addresses without a matching slave are ignored, and for a duplicated address only the
    /// first slave in ENI order is marked.
    /// </summary>
    private void UpdateLinkedCopyLinkFlags()
    {
        List<uint> list = new List<uint>();
        foreach (SyvoLioSlave item in Slaves)
        {
            foreach (CopyLinkEntry item2 in item.SlaveConfig.InitCmds.PendingItems())
            {
                if (list.All((uint s) => s != item.Address))
                {
                    list.Add(item.Address);
                }
                if (list.All((uint s) => s != item2.Address))
                {
                    list.Add(item2.Address);
                }
            }
        }
        foreach (SyvoLioSlave slave in Slaves)
        {
            slave.LinkedCopyLinkSlave = false;
        }
        foreach (uint item3 in list)
        {
            foreach (SyvoLioSlave slave2 in Slaves)
            {
                if (slave2.Address == item3)
                {
                    slave2.LinkedCopyLinkSlave = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// For each slave X with sub-device categories, every other slave of the same vendor whose
    /// product code, and revision when the category gives one, matches a category of X is tied to
    /// its nearest ancestor with categories. That ancestor is marked as main and its address is
    /// stored in MainSubDevice. Example: a matching slave two levels below a categorized slave,
    /// with an uncategorized parent in between, gets the upper slave's address. The ancestor need
    /// not be X.
    /// </summary>
    private void UpdateMainSubDeviceFlags()
    {
        foreach (SyvoLioSlave slave in Slaves)
        {
            slave.IsMainSubDevice = false;
            slave.MainSubDevice = 0u;
        }
        foreach (SyvoLioSlave slave2 in Slaves)
        {
            if (slave2.SlaveConfig.PbSlave.GetCategories() != null && slave2.SlaveConfig.PbSlave.GetCategories().Count != 0)
            {
                foreach (SyvoLioSlave item in Slaves)
                {
                    if (item == slave2 || item.VendorId != slave2.VendorId || !slave2.SlaveConfig.PbSlave.GetCategories().Any((SubDevice s) => s.ProductCode == item.ProductCode && (!s.RevisionNo.HasValue || s.RevisionNo == item.RevisionNo)))
                    {
                        continue;
                    }
                    SyvoLioSlave parent = item.Parent;
                    while (parent != null)
                    {
                        if (parent.SlaveConfig.PbSlave.GetCategories() != null && parent.SlaveConfig.PbSlave.GetCategories().Count != 0)
                        {
                            parent.IsMainSubDevice = true;
                            item.MainSubDevice = parent.Address;
                            break;
                        }
                        parent = parent.Parent;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports only the first slave without ESI data, then stops.
    /// </summary>
    private void VerifyEsiInfo()
    {
        foreach (SyvoLioSlave slave in Slaves)
        {
            if (!slave.IsEsiInfoValid && !SolreDorDefaults.ActivateInspectorHandling)
            {
                AppInstance.EniEngine.Notify(SolreDorCode.EErrNoEsiEntryFoundInCache, slave.SlaveConfig.InitCmds.InstanceId(), slave.SlaveConfig.Identity.VendorId, slave.SlaveConfig.PbSlave.GetProductCode(), slave.SlaveConfig.PbSlave.GetRevisionNo());
                return;
            }
        }
    }

    /// <summary>
    /// Engine-level errors take precedence: if any exist they are counted and cleared; only when
    /// there are none are the per-slave error counts summed, and those lists are left as they are.
    /// </summary>
    private void ReportEniErrors()
    {
        int errorCount = 0;
        if (AppInstance.EniEngineErrors.Count > 0)
        {
            errorCount += AppInstance.EniEngineErrors.Count;
            AppInstance.EniEngineErrors.Clear();
        }
        else
        {
            foreach (SyvoLioSlave slave in Slaves)
            {
                if (slave.EniEngineErrors.Count > 0)
                {
                    errorCount += slave.EniEngineErrors.Count;
                }
            }
        }
        if (errorCount > 0)
        {
            AppInstance.EniEngine.Notify(SolreDorCode.EStatEniErrorsOccurred, errorCount);
        }
    }

    /// <summary>
    /// Check for visible slaves with the same address.
    /// </summary>
    private void VerifyNoSameAddressDeviceGroup()
    {
        // Invisible slaves are excluded and the keys are addresses as text; only the first pair is
        // reported, by name.
        List<SyvoLioSlave> slavesWithHcIdentification = Slaves.Where((SyvoLioSlave s) => !s.SettingsData.Settings.Invisible).ToList();
        DuplicateFinder<SyvoLioSlave> idValidator = new DuplicateFinder<SyvoLioSlave>();
        idValidator.SetItems(slavesWithHcIdentification.ToArray());
        idValidator.SetKeys((from s in slavesWithHcIdentification
                             select s.Address.ToString()).ToArray());
        idValidator.SetTryOnly(true);
        if (idValidator.HasNoDuplicates())
        {
            return;
        }

        // Notify error
        AppInstance.EniEngine.Notify(SolreDorCode.EErrSlavesWithSamePhyAddressFound, idValidator.GetGroups()[0].GetMembers()[0].Name, idValidator.GetGroups()[0].GetMembers()[1].Name);
    }

    private void VerifyNoSameAliasAddressInEcGroup()
    {
        // Only groups with an HC value take part; the first pair is reported with both head slave
        // names and the shared value.
        List<SyvoLioDeviceGroups.Group> slavesWithAliasAddresses = GroupsData.Groups.Where((SyvoLioDeviceGroups.Group s) => s.HcIdentificationValue.HasValue).ToList();
        DuplicateFinder<SyvoLioDeviceGroups.Group> idValidator = new DuplicateFinder<SyvoLioDeviceGroups.Group>();
        idValidator.SetItems(slavesWithAliasAddresses.ToArray());
        idValidator.SetKeys((from s in slavesWithAliasAddresses
                             select s.HcIdentificationValue.Value.ToString()).ToArray());
        idValidator.SetTryOnly(true);
        if (idValidator.HasNoDuplicates())
        {
            return;
        }

        // Notify error
        AppInstance.EniEngine.Notify(SolreDorCode.EErrSlavesWithSameStationAliasAddressFound, idValidator.GetGroups()[0].GetMembers()[0].HeadSlave.Name, idValidator.GetGroups()[0].GetMembers()[1].HeadSlave.Name, idValidator.GetGroups()[0].GetMembers()[0].HcIdentificationValue.Value);
    }

    /// <summary>
    /// Compares the names of visible slaves; AllowDuplicateNames or inspector handling skips the
    /// check, and the first pair is reported with both addresses.
    /// </summary>
    private void VerifyNoSameAddress()
    {
        if (SolreDorDefaults.AllowDuplicateNames)
        {
            return;
        }
        if (SolreDorDefaults.ActivateInspectorHandling)
        {
            return;
        }
        List<SyvoLioSlave> slavesList = Slaves.Where((SyvoLioSlave s) => !s.SettingsData.Settings.Invisible).ToList();
        DuplicateFinder<SyvoLioSlave> validator = new DuplicateFinder<SyvoLioSlave>();
        validator.SetItems(slavesList.ToArray());
        validator.SetKeys((from s in slavesList
                           select s.Name).ToArray());
        validator.SetTryOnly(true);
        if (validator.HasNoDuplicates())
        {
            return;
        }

        // Notify error
        AppInstance.EniEngine.Notify(SolreDorCode.EErrSlavesWithSameNameFound, validator.GetGroups()[0].GetMembers()[0].Address, validator.GetGroups()[0].GetMembers()[1].Address);
    }

    private void VerifyProtocolSupport()
    {
        // The three arrays are parallel: index i names the same protocol in each.
        EProtocols[] verifyFeatures = new EProtocols[5]
        {
            EProtocols.EAoe,
            EProtocols.EEoe,
            EProtocols.EFoe,
            EProtocols.ESoe,
            EProtocols.EVoe
        };
        // If no protocol flag is set in the configuration, nothing is checked.
        if (verifyFeatures.All(ProtocolDisabled))
        {
            return;
        }
        string[] featureNames = new string[5]
        {
            "AoE",
            "EoE",
            "FoE",
            "SoE",
            "VoE"
        };
        SyvoLioSlave.EFeature[] slaveFeatures = new SyvoLioSlave.EFeature[5]
        {
            SyvoLioSlave.EFeature.EAoe,
            SyvoLioSlave.EFeature.EEoe,
            SyvoLioSlave.EFeature.EFoe,
            SyvoLioSlave.EFeature.ESoe,
            SyvoLioSlave.EFeature.EVoe
        };
        foreach (SyvoLioSlave slave in Slaves)
        {
            for (int i = 0; i < slaveFeatures.Length; i++)
            {
                // A notify is raised for the first slave and protocol where the slave supports it
                // and the configuration flag is set; ReportNotSupportedProtocolsAsError picks
                // error or warning, and the check ends there.
                if (!slave.IsSupported(slaveFeatures[i]) || !ConfigDevice.ConfigData.IsSet(verifyFeatures[i]))
                {
                    continue;
                }
                if (SolreDorDefaults.ReportNotSupportedProtocolsAsError)
                {
                    AppInstance.EniEngine.Notify(SolreDorCode.EErrProtocolIsNotSupportedFromMaster, slave.Name, featureNames[i]);
                    return;
                }
                AppInstance.EniEngine.Notify(SolreDorCode.EWrnProtocolIsNotSupportedFromMaster, slave.Name, featureNames[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Refreshes the port connections and the dependent data.
    /// </summary>
    private void CollectEnis()
    {
        // Port links come first, then each data object rereads its state;
        // ContainsImportedSafetySlaves is true if at least one slave is an imported safety slave.
        this.UpdatePortConnections();

        // Update dependent data
        this.SettingsData2.Read();
        this.GroupsData.Read();
        this.CyclicTasksData.Read();
        this.SlaveToSlaveData.Read();
        this.TraceData.Read();

        this.ContainsImportedSafetySlaves = false;
        foreach (SyvoLioSlave slave in Slaves)
        {
            if (slave.IsImportedSafetySlave)
            {
                this.ContainsImportedSafetySlaves = true;
                break;
            }
        }
    }

    /// <summary>
    /// All links are cleared and rebuilt from the physical tree, so ConnectedSlave is only as
    /// current as the last Slaves snapshot.
    /// </summary>
    private void UpdatePortConnections()
    {
        foreach (SyvoLioSlave.SlavePort rootPort in RootSlave.Ports)
        {
            rootPort.ConnectedSlave = null;
        }
        foreach (SyvoLioSlave slave in Slaves)
        {
            foreach (SyvoLioSlave.SlavePort port in slave.Ports)
            {
                port.ConnectedSlave = null;
            }
        }
        foreach (SyvoLioSlave slave in Slaves)
        {
            // The first slave in ENI order is linked both ways with the root's port B.
            if (slave == Slaves[0])
            {
                SyvoLioSlave firstSlave = Slaves[0];
                SyvoLioSlave.SlavePort inputPort = firstSlave.Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.Name == SyvoLioSlave.SlavePort.PortName.EPortA);
                if (inputPort != null)
                {
                    inputPort.ConnectedSlave = RootSlave;
                }
                SyvoLioSlave.SlavePort rootPort = RootSlave.Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.Name == SyvoLioSlave.SlavePort.PortName.EPortB);
                if (rootPort != null)
                {
                    rootPort.ConnectedSlave = firstSlave;
                }
            }
            // Only child slots 0 to 2 are examined; each slot's port kind picks the parent's
            // output port name, and a kind outside the mapping leaves EPortUndef, which matches no
            // port.
            for (int portIndex = 0; portIndex < 3; portIndex++)
            {
                ErrorCode portKind = PortPhysicsDescriptor.KindFromIndex(portIndex);
                if (slave.PhysicalTreeNode.GetChildren()[portIndex] == null)
                {
                    continue;
                }
                SyvoLioSlave childSlave = slave.PhysicalTreeNode.GetChildren()[portIndex].GetContent();
                if (childSlave == null)
                {
                    continue;
                }
                // A child that isn't in the Slaves snapshot gets no link.
                foreach (SyvoLioSlave candidate in Slaves)
                {
                    if (childSlave != candidate)
                    {
                        continue;
                    }
                    SyvoLioSlave.SlavePort.PortName portName = SyvoLioSlave.SlavePort.PortName.EPortUndef;
                    if (portKind == ErrorCode.Reset)
                    {
                        portName = SyvoLioSlave.SlavePort.PortName.EPortA;
                    }
                    else if (portKind == ErrorCode.Faulted)
                    {
                        portName = SyvoLioSlave.SlavePort.PortName.EPortB;
                    }
                    else if (portKind == ErrorCode.Halted)
                    {
                        portName = SyvoLioSlave.SlavePort.PortName.EPortC;
                    }
                    else if (portKind == ErrorCode.Stalled)
                    {
                        portName = SyvoLioSlave.SlavePort.PortName.EPortD;
                    }
                    else if (portKind == ErrorCode.Overflow)
                    {
                        portName = SyvoLioSlave.SlavePort.PortName.EPortBackplane;
                    }
                    SyvoLioSlave.SlavePort outputPort = slave.Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.Name == portName);
                    if (outputPort != null)
                    {
                        // Links are set on both sides: the parent output points to the child and
                        // the child's port A to the parent.
                        outputPort.ConnectedSlave = candidate;
                    }
                    SyvoLioSlave.SlavePort childInputPort = candidate.Ports.FirstOrDefault((SyvoLioSlave.SlavePort p) => p.Name == SyvoLioSlave.SlavePort.PortName.EPortA);
                    if (childInputPort != null)
                    {
                        childInputPort.ConnectedSlave = slave;
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Inputs sort before outputs, then by ascending offset. Example: input at 16, output at 0 and
    /// input at 8 sort as input 8, input 16, output 0.
    /// </summary>
    private static int CompareVariables(SyvoLioSlaveVariables.Variable v1, SyvoLioSlaveVariables.Variable v2)
    {
        bool isInput1 = v1.IsInput;
        bool isInput2 = v2.IsInput;
        if (isInput1 && !isInput2)
        {
            return -1;
        }
        if (!isInput1 && isInput2)
        {
            return 1;
        }
        uint offset1 = v1.Offset;
        uint offset2 = v2.Offset;
        if (offset1 == offset2)
        {
            return 0;
        }
        return (offset1 <= offset2) ? -1 : 1;
    }

    /// <summary>
    /// Used by VerifyProtocolSupport to skip the whole check when no protocol flag is set.
    /// </summary>
    private bool ProtocolDisabled(EProtocols feature)
    {
        return !ConfigDevice.ConfigData.IsSet(feature);
    }
#endregion //Private_methods
    }
}
