/*
 * Base of the physical topology nodes: a tree node holding one slave whose child slots are the
 * output ports of the slave, in processing order D (slot 0), B (slot 1) and C (slot 2); port A is
 * the link to the parent. A slave fits a slot when the physics of that output port matches the
 * physics of its own port A. The root node (SlaveSequencer) keeps the first slave in slot 1 and
 * slaves without a predecessor (detached hot connect heads) after slot 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Layout;
using App.Options;
using SolreDor;

namespace SyvoLioInitDefinitions
{
	internal class ISlaveSequence : TreeNode<SyvoLioSlave>
	{
		/// <summary>
		/// Slots tried for a new child: B continues the line, then C, then D.
		/// </summary>
		private static readonly int[] SlotOrder = { (int)ModeKind.Automatic, (int)ModeKind.Hybrid, (int)ModeKind.Manual };

		public ISlaveSequence(SyvoLioSlave slave, int childs, ISlaveSequence parent)
			: base(slave, childs, parent)
		{
		}

		/// <summary>
		/// True for the root node, whose content is the master.
		/// </summary>
		private bool IsRootNode
		{
			get { return GetContent() != null && GetContent().IsRootSlave; }
		}

		/// <summary>
		/// Ethernet physics (MII and the hot connect variant) connect to each other; E-bus only to
		/// E-bus. An unused port connects nothing.
		/// </summary>
		private static bool IsCompatible(PortKind output, PortKind input)
		{
			if (output == PortKind.Unused || input == PortKind.Unused) {
				return false;
			}
			if (output == input) {
				return true;
			}
			bool outputIsEthernet = output == PortKind.Mii || output == PortKind.HotConnect;
			bool inputIsEthernet = input == PortKind.Mii || input == PortKind.HotConnect;
			return outputIsEthernet && inputIsEthernet;
		}

		/// <summary>
		/// True if a slave with input physics port may hang in the slot; the root takes any slave
		/// in slot 1 only.
		/// </summary>
		private bool SlotFits(int slot, PortKind port)
		{
			if (slot < 0 || slot > 2 || slot >= GetChildren().Count) {
				return false;
			}
			if (IsRootNode) {
				return slot == (int)ModeKind.Automatic;
			}
			return IsCompatible(GetContent().Port.Ports()[slot], port);
		}

		/// <summary>
		/// Finds below this node (this node included) the slot where a slave with input physics
		/// port is hung at the end of the line: the last node in processing order that has a free
		/// fitting slot and, if match is given, passes it. Returns that node's slave and the slot
		/// in index, or null and -1.
		/// </summary>
		public SyvoLioSlave A(PortKind port, out int index, Predicate<ISlaveSequence> match)
		{
			index = -1;
			SyvoLioSlave found = null;
			foreach (ISlaveSequence node in Descendants().Cast<ISlaveSequence>()) {
				if (node.GetContent() == null) {
					continue;
				}
				if (match != null && !match(node)) {
					continue;
				}
				foreach (int slot in SlotOrder) {
					if (node.SlotFits(slot, port) && node.GetChildren()[slot] == null) {
						found = node.GetContent();
						index = slot;
						break;
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Completes the insertion of inserted (with count nodes in its subtree) before current,
		/// which now hangs in slot index of inserted's subtree: if current is a member, not the
		/// head, of a hot connect group, the inserted slaves join that group and the head's member
		/// count grows by count. Returns false if a slave is missing or current didn't get a slot.
		/// </summary>
		public static bool A(SyvoLioSlave current, SyvoLioSlave inserted, uint count, int index)
		{
			if (current == null || inserted == null || index < 0) {
				return false;
			}
			SyvoLioSlave head = SyvoLioDeviceGroups.GetHeadOfGroup(current);
			if (head != null && head != current && head.PhysicalTreeNode is PhysicalSlaveTreeNode) {
				DcConfig config = head.SlaveConfig.b().ViewModel();
				if (config.a() != 0) {
					config.A(config.a() + count);
				}
			}
			return true;
		}

		/// <summary>
		/// Slot of this node for a new child with the input physics primaryPort: with append the
		/// first free fitting slot, otherwise the first fitting slot even if taken (the child is
		/// inserted there). -1 if no slot fits.
		/// </summary>
		public int GetNextPortIndex(Func<PortKind> primaryPort, bool append)
		{
			PortKind port = primaryPort();
			foreach (int slot in SlotOrder) {
				if (SlotFits(slot, port) && (!append || GetChildren()[slot] == null)) {
					return slot;
				}
			}
			return -1;
		}

		/// <summary>
		/// True if this node has a free slot a slave can be appended to.
		/// </summary>
		public bool CanAppendSlaves()
		{
			if (GetContent() == null) {
				return false;
			}
			foreach (int slot in SlotOrder) {
				if (slot < GetChildren().Count && GetChildren()[slot] == null && (IsRootNode ? slot == (int)ModeKind.Automatic : GetContent().Port.Ports()[slot] != PortKind.Unused)) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Slot for newSlave at port (Unset: the first free fitting slot); -1 if the port is taken,
		/// doesn't fit, or newSlave is this slave or one of its predecessors.
		/// </summary>
		private int GetLinkSlot(SyvoLioSlave newSlave, ErrorCode port)
		{
			if (newSlave == null || newSlave.PhysicalTreeNode == null || GetContent() == null) {
				return -1;
			}
			// linking a predecessor below this node would close a ring
			for (TreeNode<SyvoLioSlave> node = this; node != null; node = node.GetParent()) {
				if (node.GetContent() == newSlave) {
					return -1;
				}
			}
			PortKind input = newSlave.Port.PrimaryPort();
			if (port == ErrorCode.Unset) {
				return GetNextPortIndex(newSlave.Port.PrimaryPort, true);
			}
			int slot = (int)port.KindToRoute();
			if (!SlotFits(slot, input) || GetChildren()[slot] != null) {
				return -1;
			}
			return slot;
		}

		public bool CanLinkSlave(SyvoLioSlave newSlave, ErrorCode port)
		{
			return GetLinkSlot(newSlave, port) >= 0;
		}

		/// <summary>
		/// Takes node out of its parent: a slot is emptied, an entry after the root's slots is
		/// removed.
		/// </summary>
		private static void Unlink(TreeNode<SyvoLioSlave> node)
		{
			TreeNode<SyvoLioSlave> parent = node.GetParent();
			if (parent == null) {
				return;
			}
			int position = node.IndexInParent();
			if (position >= 3) {
				parent.GetChildren().RemoveAt(position);
				node.SetParent(null);
			} else {
				node.Detach();
			}
		}

		/// <summary>
		/// Hangs newSlave with its subtree into a free slot of this node (port Unset: the first
		/// free fitting one).
		/// </summary>
		public bool LinkSlave(SyvoLioSlave newSlave, ErrorCode port)
		{
			int slot = GetLinkSlot(newSlave, port);
			if (slot < 0) {
				return false;
			}
			Unlink(newSlave.PhysicalTreeNode);
			AttachChildAt(newSlave.PhysicalTreeNode, slot);
			return true;
		}

		/// <summary>
		/// Appends a list of slaves: each slave whose predecessor is not in the list is hung
		/// behind the one before it, the first one at port of this node; slaves below another
		/// listed slave keep their place.
		/// </summary>
		public bool LinkSlaves(List<SyvoLioSlave> slaves, ErrorCode port)
		{
			if (slaves == null || slaves.Count == 0) {
				return false;
			}
			ISlaveSequence target = this;
			ErrorCode targetPort = port;
			foreach (SyvoLioSlave slave in slaves) {
				TreeNode<SyvoLioSlave> parent = slave.PhysicalTreeNode.GetParent();
				if (parent != null && parent.GetChildren().Contains(slave.PhysicalTreeNode) && parent.GetContent() != null && slaves.Contains(parent.GetContent())) {
					continue;
				}
				if (!target.LinkSlave(slave, targetPort)) {
					return false;
				}
				target = slave.PhysicalTreeNode;
				targetPort = ErrorCode.Unset;
			}
			return true;
		}

		/// <summary>
		/// Inserts a list of slaves behind this node at port: the slave hanging there so far moves
		/// to the end of the inserted line.
		/// </summary>
		public bool LinkSlavesAfter(List<SyvoLioSlave> slaves, ErrorCode port)
		{
			if (slaves == null || slaves.Count == 0 || GetContent() == null) {
				return false;
			}
			int slot = port == ErrorCode.Unset ? GetNextPortIndex(slaves[0].Port.PrimaryPort, false) : (int)port.KindToRoute();
			if (!SlotFits(slot, slaves[0].Port.PrimaryPort())) {
				return false;
			}
			TreeNode<SyvoLioSlave> follower = GetChildren()[slot];
			if (follower != null) {
				// the follower must find a place at the end of the inserted line
				follower.Detach();
				if (!LinkSlaves(slaves, PortPhysicsDescriptor.KindFromIndex(slot))) {
					AttachChildAt(follower, slot);
					return false;
				}
				int index;
				SyvoLioSlave last = slaves[0].PhysicalTreeNode.A(follower.GetContent().Port.PrimaryPort(), out index, null);
				if (last == null) {
					return false;
				}
				last.PhysicalTreeNode.AttachChildAt(follower, index);
				return true;
			}
			return LinkSlaves(slaves, PortPhysicsDescriptor.KindFromIndex(slot));
		}

		/// <summary>
		/// All nodes below and including this one in ENI order (processing order of the ports).
		/// </summary>
		public IEnumerable<ISlaveSequence> GetNodes()
		{
			return DescendantsWithPruning().Cast<ISlaveSequence>();
		}
	}
}
