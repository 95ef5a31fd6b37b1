/*
 * Builds an aggregate physics string for each cached device that has sub-devices carrying a
 * product code. The Device and SubDevice tables are joined into per-device groups. For each
 * qualifying group, related devices are linked into a tree of PhysicsNode port slots. That tree is
 * then walked depth first to collect the characters of unused ports. PortMap converts between
 * physics-string positions and child slots in both directions.
 */
using System.Collections.Generic;
using System.Linq;
using App.Layout;
using App.Strings;
using SolreDor;

namespace EniExport
{
    internal class PhysicsAggregator
    {
        /// <summary>
        /// Cache singleton whose tables are read and whose device rows receive the AggregatePhysics
        /// result.
        /// </summary>
        private readonly EsiCacheManager _db;

        public PhysicsAggregator()
        {
            _db = EsiCacheManager.Instance();
        }

        /// <c>
        /// Create physics. This function must be called after the Devices has been updated.
        /// </c>
        public void AssignAggregatePhysics()
        {
            // first create all virtual devices
            List<DeviceGroup2> groups =
                // Table "Device" joined with "SubDevice" by DeviceId
                _db.CacheDb.Device.Cast<EcEsiCacheDb.DeviceRow>().Join(
                    _db.CacheDb.SubDevice.Cast<EcEsiCacheDb.SubDeviceRow>(),
                    device => device.DeviceId,
                    subDevice => subDevice.DeviceId,
                    (device, subDevice) => new { Device = device, SubDevice = subDevice }).
                // Grouping devices by their unique ID
                GroupBy(pair => pair.Device, pair => pair.SubDevice).Select(group => new DeviceGroup2
                {
                    Device = group.Key, SubDevices = group.ToList()
                }).ToList();
            // now convert new groups to device instances
            foreach (DeviceGroup2 group in groups.Where(g => g.SubDevices.Any(subDevice => !subDevice.IsProductCodeNull())).ToList())
            {
                // The inner join above already drops devices with no sub-device row.
                PhysicsNode node = CreateVDev(groups, group);
                string physics = StringTable.GetString58();
                // The result starts with the string-table prefix and the root's own position-0
                // physics character, or a space if its physics string is empty; SetContent then
                // appends the free-port characters.
                physics += (node.GetContent().Device.Physics.Length > 0 ? node.GetContent().Device.Physics[0] : ' ').ToString();

                node.SetContent(ref physics);
                node.GetContent().Device.AggregatePhysics = physics;
            }
        }

        /// <summary>
        /// Node 0 is the root group, followed by one node per sub-device that resolves to a cached
        /// device. Nodes that cannot be attached stay in the list but outside the tree.
        /// </summary>
        private PhysicsNode CreateVDev(List<DeviceGroup2> groups, DeviceGroup2 rootGroup)
        {
            // create root node
            List<PhysicsNode> nodes = new List<PhysicsNode> { new PhysicsNode(rootGroup, null) };
            // find other related virtual devices
            foreach (EcEsiCacheDb.SubDeviceRow subDevice in rootGroup.SubDevices)
            {
                EcEsiCacheDb.DeviceRow deviceRow = _db.CacheDb.FindByDeviceId(subDevice.DeviceId);
                if (deviceRow != null)
                {
                    // A null product code is looked up as 0.
                    EcEsiCacheDb.DeviceRow device = _db.FindDevice(deviceRow.VendorId,
                        (uint)(subDevice.ProductCode.HasValue ? subDevice.ProductCode.Value : 0),
                        subDevice.RevisionNo, null, StringTable.Text611());
                    if (device != null)
                    {
                        // A related device without its own group gets a group whose SubDevices is
                        // null.
                        DeviceGroup2 related = groups.FirstOrDefault(g => g.Device == device) ?? new DeviceGroup2 { Device = device };
                        nodes.Add(new PhysicsNode(related, null));
                    }
                }
            }
            // as first step find out the absolute tree
            for (int index = 1; index < nodes.Count; ++index)
            {
                PhysicsNode node = nodes[index];
                EcEsiCacheDb.SubDeviceRow firstSubDevice = null;
                if (node.GetContent().SubDevices != null)
                {
                    firstSubDevice = node.GetContent().SubDevices.FirstOrDefault();
                }
                // Without an explicit previous device and port, the node attaches to the node just
                // before it in the list. It goes in the first empty port whose character matches
                // the node's own first physics character, and is skipped when no such port exists.
                if (firstSubDevice == null || firstSubDevice.IsPreviousDeviceNull() || firstSubDevice.IsPreviousPortNoNull())
                {
                    PhysicsNode previousNode = nodes[index - 1];
                    if (node.GetContent().Device.Physics.Length == 0) continue;
                    int port = previousNode.FindChildIndex(node.GetContent().Device.Physics[0], true);
                    if (port < 0) continue;
                    previousNode.AttachChildAt(node, port);
                }
                else
                {
                    // we are not connected to PREVIOUS, therefore find out which device and port we are connected to
                    int previousDevice = firstSubDevice.PreviousDevice.HasValue ? (int)firstSubDevice.PreviousDevice.Value : 0;
                    // PreviousDevice indexes the nodes list, with 0 being the root.
                    if (previousDevice >= nodes.Count) continue;
                    PhysicsNode parentNode = nodes[previousDevice];
                    int previousPort = firstSubDevice.PreviousPortNo.HasValue ? (int)firstSubDevice.PreviousPortNo.Value : 0;
                    // PreviousPortNo is a physics-string position; values outside 1 to 3 map to -1
                    // and the node is skipped.
                    int port = PortMap.MapFromPhysicsPort(previousPort);
                    if (port < 0) continue;
                    parentNode.AttachChildAt(node, port);
                }
            }
            return nodes.Count > 0 ? nodes[0] : null;
        }
    }

    internal class DeviceGroup2 : System.IDisposable
    {
        public EcEsiCacheDb.DeviceRow Device;

        public List<EcEsiCacheDb.SubDeviceRow> SubDevices;

        public void Dispose()
        {
        }
    }

    internal class PhysicsNode : TreeNode<DeviceGroup2>
    {
        /// <summary>
        /// Three child slots, one per port position 1 to 3 of the device's physics string.
        /// </summary>
        public PhysicsNode(DeviceGroup2 group, TreeNode<DeviceGroup2> parent) : base(group, 3, parent)
        {
        }

        /// <c>
        /// Iterate physics of this node and return real port number. If no
        /// port number can be found return -1.
        /// </c>
        public int FindChildIndex(char physicsChar, bool checkIsNull)
        {
            string physics = GetContent().Device.Physics;
            for (int portNo = 0; portNo < 3; portNo++)
            {
                // Positions are scanned as 1, 2, 3 and the scan stops at the end of the string.
                // Example: for physics "abcb" and character 'b', position 1 gives slot 1 if that
                // slot is free, otherwise position 3 gives slot 0.
                if (portNo + 1 >= physics.Length) return -1;
                if (physics[portNo + 1] != physicsChar) continue;
                int port = PortMap.MapFromPhysicsPort(portNo + 1);
                if (!checkIsNull || GetChildren()[port] == null) return port;
            }
            return -1;
        }

        public void SetContent(ref string physics)
        {
            for (int i = 0; i < GetChildren().Count; ++i)
            {
                PhysicsNode child = (PhysicsNode)GetChildren()[i];
                // Slots 0, 1, 2 stand for positions 3, 1, 2. Example: root "abcd" with child "xyz"
                // in slot 1 appends 'd', then the child's 'y' and 'z' (its position 3 is out of
                // range), then 'c'. A child's position-0 character is never added, and spaces are
                // skipped.
                int realPortNo = PortMap.MapToPhysicsPort(i);
                if (child == null)
                {
                    if (realPortNo > 0 && realPortNo < GetContent().Device.Physics.Length)
                    {
                        char physicsChar = GetContent().Device.Physics[realPortNo];
                        if (physicsChar != ' ') physics += physicsChar;
                    }
                }
                else child.SetContent(ref physics);
            }
        }
    }

    internal class PortMap
    {
        /// <summary>
        /// Positions 1, 2, 3 map to slots 1, 2, 0; anything else gives -1.
        /// </summary>
        public static int MapFromPhysicsPort(int physicsPort)
        {
            switch (physicsPort)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 0;
                default: return -1;
            }
        }

        /// <summary>
        /// Inverse of MapFromPhysicsPort.
        /// </summary>
        public static int MapToPhysicsPort(int port)
        {
            switch (port)
            {
                case 0: return 3;
                case 1: return 1;
                case 2: return 2;
                default: return -1;
            }
        }
    }
}
