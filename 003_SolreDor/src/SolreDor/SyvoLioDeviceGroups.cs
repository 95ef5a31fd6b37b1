/*
 * Builds and edits the device's slave groups and their hot connect state. Read rebuilds the Groups
 * list by walking the configuration items and bundling each group head with the items that follow
 * it. Add, Update and Remove write a Group back to the head slave's base group configuration. With
 * updateMsus set, they also rewrite the device's sync unit pairs so that every member slave maps
 * to the group's MSU id. The static helpers answer membership and hot connect questions from the
 * device's GroupsData. Those answers are only as current as the last Read or edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Strings;
using Configuration;

namespace SolreDor
{
    public class SyvoLioDeviceGroups
    {
        /// <summary>
        /// One group as held in memory: the head slave, the other member slaves and a copy of the
        /// base group settings that Add and Update write back.
        /// </summary>
        public class Group
        {
            /// <summary>
            /// Base group configuration found by Read; Update writes to this object, while Add
            /// writes to the head slave's own base group.
            /// </summary>
            internal DcConfig EcGroup { get; set; }
            public SyvoLioSlave HeadSlave { get; set; }
            /// <summary>
            /// Member slaves other than the head, in the order of the configuration items; Read
            /// never adds the head itself here.
            /// </summary>
            public List<SyvoLioSlave> Slaves { get; set; }
            /// <summary>
            /// Member count including the head; GetGroupMembers takes this many slaves in bus
            /// order, starting at the head.
            /// </summary>
            public uint GroupMemberCnt { get; set; }
            public bool PinGroup { get; set; }
            public bool UseSeparateInOutOffset { get; set; }
            public uint PdiOffset { get; set; }
            /// <summary>
            /// Null means not set; when separate in/out offsets are enabled, Update fills a null
            /// value from PdiOffset.
            /// </summary>
            public uint? PdiInOffset { get; set; }
            public uint? PdiOutOffset { get; set; }
            /// <summary>
            /// Null means the group has no hot connect entry; IsHcGroup also treats a value of 0 as
            /// not a hot connect group.
            /// </summary>
            public ushort? HcIdentificationValue { get; set; }
            public UInt16 MsuId { get; set; }
            public UInt16 TaskId { get; set; }
            public string Name { get; set; }

            public Group()
            {
                Slaves = new List<SyvoLioSlave>();
            }
        }

        #region variables
        private readonly SyvoLioDevice _device;
        public List<Group> Groups { get; set; }
        #endregion
        #region constructor
        private SyvoLioDeviceGroups(SyvoLioDevice g)
        {
            _device = g;
            Groups = new List<Group>();
        }

        /// <summary>
        /// When the assertion call returns true, null is returned instead of an instance, so
        /// callers must check the result.
        /// </summary>
        public static SyvoLioDeviceGroups Create(SyvoLioDevice device)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.GetString25()))
            {
                return null;
            }
            return new SyvoLioDeviceGroups(device);
        }
        #endregion
        #region methods - device groups handling
        /// <summary>
        /// Rebuilds Groups from scratch on every call and returns true whenever it completes.
        /// </summary>
        public bool Read()
        {
            Groups.Clear();
            // Items are bundled by the position of their group head. Because GroupBy keeps source
            // order, the first element of each bundle is the head item, and its base group becomes
            // the bundle's key. Data holds every item of the bundle, the head included.
            var itemBundles = _device.ConfigDevice.GetItems()
                .Cast<LayoutItem>().GroupBy(i => GroupKeyOf(i)).Select(g => new { Members = g, Items = g.FirstOrDefault() })
                .Where(c => c.Items != null).Select(b => new { BaseGroup = b.Items.Group().BaseGroup(), Data = b.Members.ToList() }).ToList();

            // Slaves whose base group count is 0 are not heads and produce no Group; they only
            // show up as members of another head's bundle.
            foreach (var s in _device.Slaves)
            {
                if (s.SlaveConfig.Group().BaseGroup().Count() == 0)
                {
                    continue;
                }

                var baseGroup = s.SlaveConfig.Group().BaseGroup();

                // The bundle is matched by comparing its base group with ==. A head without a
                // matching bundle is skipped.
                var element = itemBundles.FirstOrDefault(i => i.BaseGroup == baseGroup);
                if (element == null)
                {
                    continue;
                }

                var group = new Group
                {
                    HeadSlave = s,
                    EcGroup = baseGroup,
                    GroupMemberCnt = baseGroup.Count(),
                    PinGroup = baseGroup.Pin(),
                    UseSeparateInOutOffset = baseGroup.UsePdiOffset(),
                    PdiOffset = baseGroup.PdiOffset(),
                    PdiInOffset = baseGroup.NextPDIInOffset(),
                    PdiOutOffset = baseGroup.NextPDIOutOffset(),
                    MsuId = baseGroup.MSU(),
                    TaskId = baseGroup.Task(),
                    Name = baseGroup.Name()
                };

                // Each item is mapped back to the slave whose SlaveConfig it is. Items without a
                // slave are dropped, and the head is excluded so that Slaves holds only the other
                // members.
                foreach (var groupInConfig in element.Data)
                {
                    var slave = _device.Slaves.FirstOrDefault(sl => sl.SlaveConfig == groupInConfig);
                    if (slave != null && slave != s)
                    {
                        group.Slaves.Add(slave);
                    }
                }

                // The hot connect identification is copied only when an entry exists, so
                // HcIdentificationValue stays null for groups without one.
                if (baseGroup.Hotconnect() != null)
                {
                    group.HcIdentificationValue =  baseGroup.Hotconnect().Identification();
                }

                Groups.Add(group);
            }

            return true;
        }

        /// <summary>
        /// Position of the head of the group the item belongs to: a head (group count above 0)
        /// takes itself and the next count - 1 items of the configuration; any other item forms
        /// its own group.
        /// </summary>
        private int GroupKeyOf(LayoutItem item)
        {
            List<LayoutItem> items = _device.ConfigDevice.GetItems();
            int head = -1;
            uint remaining = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (remaining == 0)
                {
                    head = i;
                    // Max with 1 makes a non-head item a group of one, so remaining never starts
                    // at 0 and the decrement below cannot wrap the unsigned counter.
                    remaining = Math.Max(items[i].Group().BaseGroup().Count(), 1u);
                }
                if (items[i] == item)
                {
                    return head;
                }
                remaining--;
            }
            return -1;
        }

        /// <summary>
        /// Copies the Group's settings into the head slave's base group. The steps after that
        /// depend on the flags. updateMsus lets it fill in a missing name and MSU and rebuild the
        /// sync unit pairs. skipUpdateDependencies leaves the device-wide update to the caller.
        /// </summary>
        public bool Add(Group group, bool updateMsus = true, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(@group != null, StringTable.GetString26()))
            {
                return false;
            }

            var config = group.HeadSlave.SlaveConfig.Group().BaseGroup();

            config.Count(group.GroupMemberCnt);

            config.Pin(group.PinGroup);
            config.UsePdiOffset(group.UseSeparateInOutOffset);
            config.PdiOffset(group.PdiOffset);
            config.NextPDIInOffset(group.PdiInOffset);
            config.NextPDIOutOffset(group.PdiOutOffset);
            config.MSU(group.MsuId);
            config.Task(group.TaskId);
            config.Name(group.Name);
            // A hot connect entry is created on demand and then given the identification; a null
            // value leaves any existing entry untouched.
            if (group.HcIdentificationValue != null)
            {
                var hc = config.Hotconnect();
                if (hc == null)
                {
                    hc = new SyncEntryBuilder(config);
                    config.Hotconnect(hc);
                }
                hc.Identification(group.HcIdentificationValue.Value);
            }

            if (updateMsus)
            {
                if (string.IsNullOrEmpty(group.Name))
                {
                    // A default name is formatted from the current number of groups, which is read
                    // before this group is in the list.
                    config.Name(string.Format(StringTable.GetString27(), Groups.Count));
                }
                // The MSU id and the sync unit pairs are only changed when the configuration holds
                // MSU 0. A group that already has an MSU keeps its existing pairs.
                if (config.MSU() == 0)
                {
                    group.MsuId = _device.CyclicTasksData.GenerateMsuId();
                    config.MSU(group.MsuId);
                    // Old pairs of the members are removed first so that AddSyncUnittPairs does
                    // not add duplicates.
                    UpdateFromConfig(@group, skipUpdateDependencies);
                    AddSyncUnittPairs(@group, skipUpdateDependencies);
                }
            }
            if (!skipUpdateDependencies)
            {
                _device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// A hot connect group whose head is currently detached cannot be removed; every other
        /// non-null group can.
        /// </summary>
        public bool CanRemove(Group group)
        {
            if (DraneZa.Logger.InternalError.Assert(@group != null, StringTable.GetString28()))
            {
                return false;
            }

            if (group.HcIdentificationValue != null && IsHeadOfDetachedHcGroup(@group.HeadSlave))
            {
                return false;
            }

            return true;
        }

        public bool Remove(Group group, bool updateMsus = true, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(@group != null, StringTable.GetString29()))
            {
                return false;
            }

            // Settings are reset before the detach call, so when the detach returns false the
            // group settings are already reset and nothing after it runs.
            ResetGroupSettings(@group.HeadSlave);

            if (!HcSlaveDetach(@group.HeadSlave, false))
            {
                return false;
            }

            // Removal only clears the members' sync unit pairs; no new pairs are added.
            if(updateMsus)
            {
                UpdateFromConfig(@group, skipUpdateDependencies);
            }

            if (!skipUpdateDependencies)
            {
                _device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Writes every setting to the stored EcGroup, and, unlike Add, removes the hot connect
        /// entry when HcIdentificationValue is null. With updateMsus set, it always rebuilds the
        /// members' sync unit pairs for the current MsuId.
        /// </summary>
        public bool Update(Group @group, bool updateMsus = true, bool skipUpdateDependencies = false)
        {
            if (DraneZa.Logger.InternalError.Assert(@group != null, StringTable.GetString30()))
            {
                return false;
            }

            var config = @group.EcGroup;
            config.Count(@group.GroupMemberCnt);

            config.Pin(@group.PinGroup);
            config.UsePdiOffset(@group.UseSeparateInOutOffset);
            config.PdiOffset(@group.PdiOffset);
            config.NextPDIInOffset(@group.PdiInOffset);
            config.NextPDIOutOffset(@group.PdiOutOffset);
            config.MSU(@group.MsuId);
            config.Task(@group.TaskId);
            config.Name(@group.Name);

            // With separate in/out offsets enabled, a missing next in or out offset defaults to
            // the group's PDI offset, so both are set after this step.
            if (config.UsePdiOffset())
            {
                if (config.NextPDIInOffset() == null)
                {
                    config.NextPDIInOffset(config.PdiOffset());
                }
                if (config.NextPDIOutOffset() == null)
                {
                    config.NextPDIOutOffset(config.PdiOffset());
                }
            }
            if (group.HcIdentificationValue != null)
            {
                var hc = config.Hotconnect();
                if (hc == null)
                {
                    hc = new SyncEntryBuilder(config);
                    config.Hotconnect(hc);
                }
                hc.Identification(group.HcIdentificationValue.Value);
            }
            else
            {
                config.Hotconnect(null);
            }
            if (updateMsus)
            {
                UpdateFromConfig(@group, skipUpdateDependencies);
                AddSyncUnittPairs(@group, skipUpdateDependencies);
            }
            if (!skipUpdateDependencies)
            {
                _device.UpdateDependencies();
            }
            return true;
        }

        private void UpdateFromConfig(Group g, bool skipUpdateDependencies = false)
        {
            var slaves = GetGroupMembers(g);

            ResetSyncUnitsOfSlaves(slaves, skipUpdateDependencies);
        }

        /// <summary>
        /// Removes every sync unit pair whose slave address belongs to one of the given slaves. It
        /// then writes the master sync units and the remaining pairs back through CyclicTasksData.
        /// </summary>
        public void ResetSyncUnitsOfSlaves(List<SyvoLioSlave> slaves, bool skipUpdateDependencies = false)
        {
            var syncunitPairsToBeRemoved = new List<SyvoLioDeviceCyclicTasks.SyncUnitPair>();

            // Pairs are collected first and removed afterwards, so the collection is not changed
            // while it is being enumerated.
            foreach (var member in slaves)
            {
                foreach (var pair in _device.CyclicTasksData.SyncUnitPairs)
                {
                    if (pair.SlaveAddress == member.Address)
                    {
                        syncunitPairsToBeRemoved.Add(pair);
                    }
                }
            }

            foreach (var pair in syncunitPairsToBeRemoved)
            {
                _device.CyclicTasksData.SyncUnitPairs.Remove(pair);
            }

            _device.CyclicTasksData.Write(_device.CyclicTasksData.MasterSyncUnits, _device.CyclicTasksData.SyncUnitPairs, skipUpdateDependencies);
        }

        /// <summary>
        /// Adds one pair per sync unit of each member slave, mapping the slave's sync unit index to
        /// the group's MSU id. No check is made for existing pairs, so callers remove them first.
        /// </summary>
        private void AddSyncUnittPairs(Group g, bool skipUpdateDependencies = false)
        {
            var slaves = GetGroupMembers(g);

            foreach (var slave in slaves)
            {
                foreach (var pdos in slave.PdosData.SyncUnits)
                {
                    var pair = new SyvoLioDeviceCyclicTasks.SyncUnitPair
                    {
                        SlaveAddress = slave.Address,
                        SlaveSu = slave.PdosData.SyncUnits.IndexOf(pdos),
                        SyncUnit = g.MsuId
                    };
                    _device.CyclicTasksData.SyncUnitPairs.Add(pair);
                }
            }
            _device.CyclicTasksData.Write(_device.CyclicTasksData.MasterSyncUnits, _device.CyclicTasksData.SyncUnitPairs, skipUpdateDependencies);
        }

        /// <summary>
        /// Members are taken from bus order rather than from Slaves. A head missing from the bus
        /// order gives an empty list. Otherwise the bus order needs GroupMemberCnt slaves from the
        /// head onward.
        /// </summary>
        private List<SyvoLioSlave> GetGroupMembers(Group group)
        {
            var members = new List<SyvoLioSlave>();
            var col = _device.SlavesInBusOrder;
            int index = col.IndexOf(@group.HeadSlave);
            if (index == -1)
            {
                return members;
            }

            for (int i = index; i < index + @group.GroupMemberCnt; i++)
            {
                members.Add(col[i]);
            }
            return members;
        }
        #endregion

        #region methods - helpers only
        /// <summary>
        /// Without a hot connect entry, the answer is whether the node could join a hot connect
        /// group. With one, it is whether the node is already part of one.
        /// </summary>
        public static bool IsHotConnectChangable(SyvoLioSlave slave)
        {
            SyncEntryBuilder hc = null;
            if (slave.SlaveConfig.Group() != null && slave.SlaveConfig.Group().BaseGroup() != null)
            {
                hc = slave.SlaveConfig.Group().BaseGroup().Hotconnect();
            }
            if (hc == null)
            {
                return slave.PhysicalSlaveNode.CanBePartOfHotConnectGroup(false);
            }
            return slave.PhysicalSlaveNode.IsPartOfHotConnectGroup();
        }

        internal static void HcSlaveAttach(SyvoLioSlave slave, bool testOnly)
        {
            slave.PhysicalSlaveNode.AttachHcNode(testOnly);
            slave.Device.UpdateDependencies();
        }

        /// <summary>
        /// Returns the node's answer. With testOnly true nothing is committed and the device
        /// dependencies are not updated.
        /// </summary>
        internal static bool HcSlaveDetach(SyvoLioSlave slave, bool testOnly)
        {
            if (slave.PhysicalSlaveNode.DetachHcNode(testOnly))
            {
                if (!testOnly)
                {
                    slave.Device.UpdateDependencies();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Legacy form of DetachHcGroup for one slave: moves the slave's hot connect group to the
        /// end. Only detaching is supported; with detachHcNode false nothing is changed.
        /// </summary>
        internal static void SetHotConnect(SyvoLioSlave slave, bool detachHcNode)
        {
            // Passes the negated flag as testOnly, so a true detachHcNode makes a real call.
            HcSlaveAttach(slave, !detachHcNode);
        }

        /// <summary>
        /// Legacy form of CanAttachHcGroup (tryOnly) and AttachHcGroup for one slave.
        /// </summary>
        internal static bool TrySetHotConnect(SyvoLioSlave slave, bool tryOnly)
        {
            // The test path needs both a detached head and a successful test call; the real path
            // only asks the node.
            if (tryOnly)
            {
                return IsHeadOfDetachedHcGroup(slave) && HcSlaveDetach(slave, true);
            }
            return HcSlaveDetach(slave, false);
        }

        /// <summary>
        /// Links both directions, setting the root as parent and appending the slave to the root's
        /// child list, so the slave hangs directly under the root.
        /// </summary>
        public static void AddAsDetachedHcNode(SyvoLioSlave slave)
        {
            slave.PhysicalTreeNode.SetParent(slave.Device.RootSlave.PhysicalTreeNode);
            slave.Device.RootSlave.PhysicalTreeNode.GetChildren().Add(slave.PhysicalTreeNode);
        }

        public static void ResetGroupSettings(SyvoLioSlave slave)
        {
            slave.SlaveConfig.Group().BaseGroup().ResetGroupMemberSettings();
        }

        /// <summary>
        /// Finds a group only by its head, so a non-head member returns null here.
        /// </summary>
        public static Group GetGroupMemberData(SyvoLioSlave slave)
        {
            return slave.Device.GroupsData.Groups.FirstOrDefault(g => g.HeadSlave == slave);
        }

        /// <summary>
        /// True only for group heads, unlike IsMemberOfGroup, which also counts the other members.
        /// </summary>
        public static bool IsGroupMember(SyvoLioSlave slave)
        {
            return GetGroupMemberData(slave) != null;
        }

        /// <summary>
        /// Both conditions are checked in order, so the test detach runs only for a node that is
        /// part of a hot connect group.
        /// </summary>
        public static bool IsHcRemovalAllowed(SyvoLioSlave slave)
        {
            return slave.PhysicalSlaveNode.IsPartOfHotConnectGroup() && HcSlaveDetach(slave, true);
        }

        public static bool IsHcGroupAllowed(SyvoLioSlave slave)
        {
            return slave.PhysicalSlaveNode.CanBePartOfHotConnectGroup(true);
        }

        public bool IsHcGroup(Group group)
        {
            var v = group.HcIdentificationValue ?? 0;
            return v != 0;
        }

        /// <summary>
        /// Requires a non-zero hot connect identification and a head that is not already detached.
        /// </summary>
        public bool CanDetachHcGroup(Group group)
        {
            if (!IsHcGroup(group))
            {
                return false;
            }
            if (IsHeadOfDetachedHcGroup(@group.HeadSlave))
            {
                return false;
            }
            return true;
        }

        public bool DetachHcGroup(Group @group)
        {
            HcSlaveAttach(@group.HeadSlave, false);
            return true;
        }

        /// <summary>
        /// Returns false for a head that is not detached. Otherwise it returns the result of a
        /// test-only call, so nothing is changed.
        /// </summary>
        public bool CanAttachHcGroup(Group @group)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(@group != null, StringTable.GetString31()))
            {
                return false;
            }

            if (!IsHeadOfDetachedHcGroup(@group.HeadSlave))
            {
                return false;
            }

            return HcSlaveDetach(@group.HeadSlave, true);
        }

        public bool AttachHcGroup(Group group)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(group != null, StringTable.GetString32()))
            {
                return false;
            }
            return HcSlaveDetach(group.HeadSlave, false);
        }

        public static bool IsHeadOfDetachedHcGroup(SyvoLioSlave slave)
        {
            return slave.PhysicalSlaveNode.IsDetachedHcNode();
        }

        /// <summary>
        /// Checks the head and then the Slaves list of each group, returning on the first match.
        /// </summary>
        public static bool IsMemberOfGroup(SyvoLioSlave slave)
        {
            foreach (var g in slave.Device.GroupsData.Groups)
            {
                if (g.HeadSlave == slave)
                {
                    return true;
                }
                if (g.Slaves.FirstOrDefault(s => s == slave) != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like IsMemberOfGroup, but only groups with a hot connect identification are searched.
        /// </summary>
        public static bool IsMemberOfHcGroup(SyvoLioSlave slave)
        {
            foreach (var g in slave.Device.GroupsData.Groups)
            {
                if (g.HcIdentificationValue != null)
                {
                    if (g.HeadSlave == slave)
                    {
                        return true;
                    }
                    if (g.Slaves.FirstOrDefault(s => s == slave) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsHeadOfGroup(SyvoLioSlave slave)
        {
            return slave.Device.GroupsData.Groups.FirstOrDefault(g => g.HeadSlave == slave) != null;
        }

        public static bool IsHeadOfHcGroup(SyvoLioSlave slave)
        {
            var g = slave.Device.GroupsData.Groups.FirstOrDefault(item => item.HeadSlave == slave);
            return g != null && g.HcIdentificationValue != null;
        }

        public static bool IsHeadOfSingleGroup(SyvoLioSlave slave)
        {
            var g = slave.Device.GroupsData.Groups.FirstOrDefault(item => item.HeadSlave == slave);
            return g != null && g.Slaves.Count == 0;
        }

        /// <summary>
        /// A head counts as last only when its group has no other members. Any other slave counts
        /// as last when it is the final entry of some group's Slaves list. The first group headed
        /// by the slave decides the answer.
        /// </summary>
        public static bool IsLastOfGroup(SyvoLioSlave slave)
        {
            foreach (var g in slave.Device.GroupsData.Groups)
            {
                if (g.HeadSlave == slave)
                {
                    return g.Slaves.Count == 0;
                }
                if (g.Slaves.Count > 0 && g.Slaves[g.Slaves.Count - 1] == slave)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the slave itself when it heads a group and the group's head when it is a member.
        /// It returns null when it belongs to no group.
        /// </summary>
        public static SyvoLioSlave GetHeadOfGroup(SyvoLioSlave slave)
        {

            foreach (var g in slave.Device.GroupsData.Groups)
            {
                if (g.HeadSlave == slave)
                {
                    return g.HeadSlave;
                }
                if (g.Slaves.FirstOrDefault(item => item == slave) != null)
                {
                    return g.HeadSlave;
                }
            }
            return null;
        }
        #endregion
    }
}
