/*
 * Keeps slave devices in a tree where each node has three child slots, one per port route. Nodes
 * move between slots and parents as devices are linked, unlinked or regrouped. AddSlaves
 * builds the tree once from saved configuration, matching each slave to its predecessor by
 * instance id and priority; later edits go through ConnectPort, InsertSlaveBeforeCurrentInTree,
 * AttachHcNode and AttachMatching. Group heads keep a count in ViewModel().a(), which every move
 * adjusts by the size of the subtree joining or leaving. CanBePartOfHotConnectGroup,
 * CountSlotsAfter and IsPartOfHotConnectGroup check those counts against the tree without
 * changing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Layout;
using App.Options;
using App.Strings;
using SolreDor;

namespace SyvoLioInitDefinitions
{
	/// <summary>
	/// The base receives 3 as the slot count; slot indexes are the int values of the ModeKind
	/// routes.
	/// </summary>
	internal class PhysicalSlaveTreeNode : ISlaveSequence, IDisposable
	{
// Construction/Destruction
		public PhysicalSlaveTreeNode(SyvoLioSlave slave, ISlaveSequence parent)
			: base(slave, 3, parent)
		{
		}

// Methods
		public void Dispose()
		{
			// Slots are set to null rather than removed, so the children list keeps its length;
			// the children themselves are not disposed.
			for (int index = 0; index < GetChildren().Count; index++) {
				GetChildren()[index] = null;
			}
			base.SetParent((TreeNode<SyvoLioSlave>)null);
			base.SetContent((SyvoLioSlave)null);
		}

		public Boolean InsertSlaveBeforeCurrentInTree(SyvoLioSlave slave)
		{
			if (!IsSamePortChild(slave)) {
				return false;
			}
			// Only a node sitting in one of its parent's three slots can be swapped.
			int position = base.IndexInParent();
			if (position < 0 || position >= 3) {
				return false;
			}
			int index;
			SyvoLioSlave target = slave.PhysicalTreeNode.A(GetContent().Port.PrimaryPort(), out index, null);
			if (target == null) {
				return false;
			}
			// Counted before ExchangeInParent moves the subtree, so the count reflects slave's
			// subtree as it stood.
			UInt32 count = (UInt32)slave.PhysicalTreeNode.Descendants().Count();
			this.ExchangeInParent(slave.PhysicalTreeNode, target.PhysicalTreeNode, index);
			return ISlaveSequence.A(GetContent(), slave, count, index);
		}

		/// <summary>
		/// The checks of InsertSlaveBeforeCurrentInTree without changing the tree.
		/// </summary>
		public Boolean TryInsertSlaveBeforeCurrentInTree(SyvoLioSlave slave)
		{
			if (!IsSamePortChild(slave)) {
				return false;
			}
			int position = base.IndexInParent();
			return position >= 0 && position < 3;
		}

		/// <summary>
		/// Hangs slave with its subtree into the slot of port kind of this node, replacing what
		/// the slot held; used when the tree is rebuilt from a saved topology.
		/// </summary>
		public void AttachSlaveAt(SyvoLioSlave slave, ErrorCode kind)
		{
			if (slave == null || slave.PhysicalTreeNode == null) {
				return;
			}
			this.AttachChildAt(slave.PhysicalTreeNode, (int)kind.KindToRoute());
		}

		/// <summary>
		/// Takes this node out of its hot connect line and keeps it as a detached node under the
		/// root (see ApplyGroupState). Not possible for a node that is already detached, has no
		/// slave, or is the first slave of the root. With testOnly only the check is made.
		/// </summary>
		public Boolean DetachHcNode(Boolean testOnly)
		{
			if (GetContent() == null || base.GetParent() == null) {
				return false;
			}
			if (base.GetParent().GetContent() != null && base.GetParent().GetContent().IsRootSlave) {
				return false;
			}
			if (testOnly) {
				return true;
			}
			this.ApplyGroupState(true);
			return true;
		}

		public void ApplyGroupState(Boolean leaveGroup)
		{
			if (GetContent() == null) {
				return;
			}
			TreeNode<SyvoLioSlave> root = base.FindRoot();
			// Leaving a group marks the slave uninitialized and lets FindNth put the descendant at
			// the saved position in this node's place. It then restores the saved value, because
			// FindNth can lower it through ReleaseGroupSlots, and hangs this node under the root.
			if (leaveGroup) {
				InitCmdCollection config = GetContent().SlaveConfig.b();
				config.IsInitialized(false);
				UInt32 slotCount = config.ViewModel().a();
				this.FindNth(config.ViewModel().a());
				config.ViewModel().A(slotCount);
				base.SetParent(root);
				root.GetChildren().Add(this);
				return;
			}
			SyvoLioSlave head = SyvoLioDeviceGroups.GetHeadOfGroup(GetContent());
			if (head == null) {
				return;
			}
			if (!(head.PhysicalTreeNode is PhysicalSlaveTreeNode)) {
				return;
			}
			// Shrinks the head's count by this subtree only while the result stays positive: a
			// head at 5 with 2 nodes here becomes 3, while a head at 2 with 2 nodes stays 2.
			int count = Descendants().Count();
			int remaining = (int)head.SlaveConfig.b().ViewModel().a() - count;
			if (remaining > 0) {
				head.SlaveConfig.b().ViewModel().A((UInt32)remaining);
			}
		}

		public Boolean AttachHcNode(Boolean checkOnly)
		{
			if (GetContent() == null) {
				return false;
			}
			TreeNode<SyvoLioSlave> root = base.FindRoot();
			// Initialized slaves and the anchor in root slot 1 need no relinking, which counts as
			// success.
			if (!IsDetachedHcNode()) {
				return true;
			}
			int index;
			Boolean rootIsTarget;
			// First tries only places whose group head is missing or has no e() value; if none
			// qualifies, it searches again with no filter.
			SyvoLioSlave target = this.FindTarget(out index, out rootIsTarget, GetContent().Port.PrimaryPort(), x => SyvoLioDeviceGroups.GetHeadOfGroup(x.GetContent()) == null || SyvoLioDeviceGroups.GetHeadOfGroup(x.GetContent()).SlaveConfig.b().ViewModel().e() == null);
			if (target == null) {
				target = this.FindTarget(out index, out rootIsTarget, GetContent().Port.PrimaryPort(), null);
			}
			if (checkOnly) {
				return target != null;
			}
			if (target != null) {
				InitCmdCollection config = GetContent().SlaveConfig.b();
				// Linking under the root leaves the slave uninitialized. Any other target records
				// that target's instance id and a priority from the slot: Automatic Normal, Hybrid
				// High, Manual Critical. This is the inverse of the mapping in AddSlaves.
				config.IsInitialized(!rootIsTarget);
				if (config.IsInitialized()) {
					config.Metadata().A(target.SlaveConfig.b().InstanceId());
					switch ((ModeKind)index) {
					case ModeKind.Automatic:
						config.Metadata().A(PriorityLevel.Normal);
						break;
					case ModeKind.Hybrid:
						config.Metadata().A(PriorityLevel.High);
						break;
					case ModeKind.Manual:
						config.Metadata().A(PriorityLevel.Critical);
						break;
					}
				}
				// Under the root the node leaves the root list before being attached; otherwise it
				// is removed only after being attached elsewhere.
				if (rootIsTarget) {
					root.GetChildren().Remove(this);
				}
				target.PhysicalTreeNode.AttachChildAt(this, index);
			} else {
				return false;
			}
			if (!rootIsTarget) {
				root.GetChildren().Remove(this);
			}
			return true;
		}

		public SyvoLioSlave AttachMatching(Predicate<ISlaveSequence> match)
		{
			if (GetContent() == null) {
				return null;
			}
			ISlaveSequence found = null;
			int count = 0;
			// The first node Descendants yields is skipped, but count still includes it along with
			// every node walked up to the match.
			foreach (ISlaveSequence node in Descendants()) {
				if (count++ == 0) {
					continue;
				}
				if (match(node)) {
					found = node;
					break;
				}
			}
			// A match takes this node's place and is not counted as released. Example: the walk
			// yields self, c1, c2 and c2 matches, so count 3 becomes 2. With no match the subtree
			// is detached and every node counts.
			if (found != null) {
				this.ReplaceWith(found);
				count--;
			} else {
				Detach();
			}
			ReleaseGroupSlots(GetContent(), (UInt32)count);
			return GetContent();
		}

		private static void ReleaseGroupSlots(SyvoLioSlave slave, UInt32 count)
		{
			// AssertArgument returns true on failure, so a null slave makes this a no-op.
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, null)) {
				return;
			}
			SyvoLioSlave head = SyvoLioDeviceGroups.GetHeadOfGroup(slave);
			if (head == null) {
				return;
			}
			DcConfig config = head.SlaveConfig.b().ViewModel();
			if (config.a() == 0) {
				return;
			}
			// A count larger than the head's value is ignored rather than wrapping the unsigned
			// value: 5 less 2 gives 3, but 5 less 6 leaves 5.
			if (count > config.a()) {
				return;
			}
			config.A(config.a() - count);
		}

		public SyvoLioSlave CutUntilCompatibleOwnChild()
		{
			return this.AttachMatching(new Predicate<ISlaveSequence>(this.IsOnSamePort));
		}

		public SyvoLioSlave FindNth(UInt32 position)
		{
			// Position is 1-based over the nodes AttachMatching tests, so 1 picks the first one
			// after the skipped node; 0 returns null and leaves the tree alone.
			if (position == 0) {
				return null;
			}
			int visited = 0;
			// visited lives in the closure and advances on each predicate call, so the match is
			// the call whose prior count equals position minus 1.
			return this.AttachMatching((ISlaveSequence node) => {
				int current = visited;
				visited = current + 1;
				return current == position - 1;
			});
		}

		public System.Collections.Generic.IEnumerable<ISlaveSequence> GetContinuousSlavesDownward()
		{
			return this.TraverseDescendants(new Predicate<TreeNode<SyvoLioSlave>>(this.IsOnSamePort), null).Cast<ISlaveSequence>();
		}

		public System.Collections.Generic.IEnumerable<ISlaveSequence> GetSlavesUntilNextGroup()
		{
			// TraverseDescendants gets two filters here: one requires a nonzero a(), the other a
			// missing e().
			return this.TraverseDescendants(new Predicate<TreeNode<SyvoLioSlave>>((TreeNode<SyvoLioSlave> node) => node.GetContent().SlaveConfig.b().ViewModel().a() != 0), new Predicate<TreeNode<SyvoLioSlave>>((TreeNode<SyvoLioSlave> node) => node.GetContent().SlaveConfig.b().ViewModel().e() == null)).Cast<ISlaveSequence>();
		}

		public Boolean CanBePartOfHotConnectGroup(Boolean requireGroup = false)
		{
			bool blocked = false;
			int pending = 0;
			// Walks backwards while pending counts nodes since the last reset, including the
			// current one. A node with positive a() must equal pending, which resets it, or be
			// smaller, which subtracts; a larger value fails. Example: values 0, 0, 3 give pending
			// 1, 2, 3 and then a reset, while 4 instead of 3 fails.
			foreach (TreeNode<SyvoLioSlave> node in Descendants().Reverse()) {
				if (node == null) {
					continue;
				}
				if (node.GetContent() == null) {
					continue;
				}
				// Once a node with positive a() and no e() value has been passed, any further node
				// with content makes the chain invalid.
				if (blocked) {
					return false;
				}
				// With requireGroup, if this node's slave is in a group, every node checked must
				// be in one too.
				if (requireGroup) {
					if (SyvoLioDeviceGroups.GetHeadOfGroup(GetContent()) != null) {
						if (SyvoLioDeviceGroups.GetHeadOfGroup(node.GetContent()) == null) {
							return false;
						}
					}
				}
				pending++;
				DcConfig config = node.GetContent().SlaveConfig.b().ViewModel();
				if (config.a() <= 0) {
					continue;
				}
				if (config.a() == pending) {
					pending = 0;
				} else if (config.a() < pending) {
					pending -= (int)config.a();
				} else {
					return false;
				}
				if (config.e() == null) {
					blocked = true;
				}
			}
			return true;
		}

		public Boolean IsPartOfHotConnectGroup()
		{
			ISlaveSequence node = this;
			while (node.GetParent() != null) {
				node = (ISlaveSequence)node.GetParent();
				DcConfig config = node.GetContent().SlaveConfig.b().ViewModel();
				// Fails at the first ancestor whose a() is positive and whose e() is set; reaching
				// the root without one succeeds.
				if (config.a() > 0) {
					if (config.e() != null) {
						return false;
					}
				}
			}
			return true;
		}

		public Boolean IsDetachedHcNode()
		{
			TreeNode<SyvoLioSlave> root = base.FindRoot();
			// Assert returns true on failure, so a node without content is never treated as
			// secondary.
			if (DraneZa.Logger.InternalError.Assert(GetContent() != null, null)) {
				return false;
			}
			PhysicalSlaveTreeNode second = (PhysicalSlaveTreeNode)root.GetChildren()[1];
			return !GetContent().SlaveConfig.b().IsInitialized() && this != second;
		}

		public int CountSlotsAfter(PhysicalSlaveTreeNode start)
		{
			int count = 0;
			bool found = false;
			// Once start has been passed in reverse order, nodes are counted until the first with
			// positive a(). The count is returned only if that value covers it. Example: start,
			// then a()=0, then a()=3 gives 2; no start or no such node gives 0.
			foreach (TreeNode<SyvoLioSlave> node in Descendants().Reverse()) {
				if (found) {
					count++;
					DcConfig config = node.GetContent().SlaveConfig.b().ViewModel();
					if (config.a() > 0) {
						return config.a() >= count ? count : 0;
					}
				}
				if (node == start) {
					found = true;
				}
			}
			return 0;
		}

		public Boolean CanUseSlot(SyvoLioSlave slave, Boolean hasLink, int index)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, StringTable.LookupString2025())) {
				return false;
			}
			Boolean result = true;
			SyvoLioSlave head = SyvoLioDeviceGroups.GetHeadOfGroup(slave);
			// Without a link and for slot 0 or 1, every occupied later slot up to 2 must share the
			// same group head; otherwise the answer is whether the head has an e() value.
			if (!hasLink && index <= 1) {
				for (int position = index + 1; position <= 2; position++) {
					TreeNode<SyvoLioSlave> child = slave.PhysicalTreeNode.GetChildren()[position];
					if (child != null) {
						SyvoLioSlave childHead = SyvoLioDeviceGroups.GetHeadOfGroup(child.GetContent());
						if (childHead == null || (childHead != head)) {
							result = false;
							break;
						}
					}
				}
			} else {
				result = head.SlaveConfig.b().ViewModel().e() != null;
			}
			return result;
		}

		private void TransferGroupSlots(SyvoLioSlave slave, int index)
		{
			// count stays 0 unless the old head is another PhysicalSlaveTreeNode; in that case it
			// is this subtree's size, already taken off that head as in ApplyGroupState.
			int count = 0;
			SyvoLioSlave currentHead = SyvoLioDeviceGroups.GetHeadOfGroup(GetContent());
			if (currentHead != null) {
				if (currentHead.PhysicalTreeNode != this) {
					if (currentHead.PhysicalTreeNode is PhysicalSlaveTreeNode) {
						count = Descendants().Count();
						int remaining = (int)currentHead.SlaveConfig.b().ViewModel().a() - count;
						if (remaining > 0) {
							currentHead.SlaveConfig.b().ViewModel().A((UInt32)remaining);
						}
					}
				}
			}
			SyvoLioSlave newHead = SyvoLioDeviceGroups.GetHeadOfGroup(slave);
			// Moving out of every group clears this slave's own value to 0 if it was a member
			// under another head.
			if (newHead == null) {
				if (currentHead != null) {
					if (currentHead.PhysicalTreeNode != this) {
						GetContent().SlaveConfig.b().ViewModel().A(0);
					}
				}
				return;
			}
			Boolean hasLink = newHead.SlaveConfig.b().ViewModel().e() != null;
			if (count == 0) {
				count = Descendants().Count();
			}
			// When joining a group, the subtree size moves onto the new head and this slave's own
			// value becomes 0. This happens only if slave neither ends its group nor heads a
			// single-member group, and CanUseSlot agrees. Example with a 2-node subtree: the old
			// head goes from 5 to 3 and the new head from 4 to 6.
			if (!SyvoLioDeviceGroups.IsLastOfGroup(slave)) {
				if (!SyvoLioDeviceGroups.IsHeadOfSingleGroup(slave)) {
					if (this.CanUseSlot(slave, hasLink, index)) {
						DcConfig config = newHead.SlaveConfig.b().ViewModel();
						config.A(config.a() + (UInt32)count);
						GetContent().SlaveConfig.b().ViewModel().A(0);
					}
				}
			}
		}

		public void ConnectPort(ErrorCode kind, SyvoLioSlave slave = null)
		{
			// The route of kind is the slot index in the new parent.
			int target = (int)kind.KindToRoute();
			int position = base.IndexInParent();
			if (position < 0 || position >= 3) {
				return;
			}
			// The old parent is captured before SetParent so its slot can still be cleared.
			TreeNode<SyvoLioSlave> parent = base.GetParent();
			if (slave != null) {
				// Runs before reparenting, while the node still sits in its old group and subtree,
				// since TransferGroupSlots reads both.
				this.TransferGroupSlots(slave, target);
				base.SetParent(slave.PhysicalTreeNode);
			}
			// The old slot is cleared before the new one is set, so a node moved to the slot it
			// already holds stays placed.
			parent.GetChildren()[position] = null;
			base.GetParent().GetChildren()[target] = this;
		}

		public ErrorCode GetPortKindOf(SyvoLioSlave slave)
		{
			// Returns the route kind of the slot holding slave, or Unset when none of the three
			// does.
			for (int index = 0; index < 3; index++) {
				if (base.GetChildren()[index] != null) {
					if (base.GetChildren()[index].GetContent() == slave) {
						return PortPhysicsDescriptor.KindFromIndex(index);
					}
				}
			}
			return ErrorCode.Unset;
		}

		public Boolean IsSamePortChild(SyvoLioSlave slave)
		{
			if (slave == null) {
				return false;
			}
			// Requires a PhysicalSlaveTreeNode whose A call for this port returns a slave, and the
			// same primary port on both slaves.
			if (!(slave.PhysicalTreeNode is PhysicalSlaveTreeNode)) {
				return false;
			}
			int index;
			if (slave.PhysicalTreeNode.A(GetContent().Port.PrimaryPort(), out index, null) == null) {
				return false;
			}
			return slave.Port.PrimaryPort() == GetContent().Port.PrimaryPort();
		}

		private SyvoLioSlave FindTarget(out int index, out Boolean rootIsTarget, PortKind port, Predicate<ISlaveSequence> match = null)
		{
			TreeNode<SyvoLioSlave> root = base.FindRoot();
			PhysicalSlaveTreeNode anchor = (PhysicalSlaveTreeNode)root.GetChildren()[1];
			rootIsTarget = false;
			// With root slot 1 empty, the root itself is the target at slot 1.
			if (anchor == null) {
				rootIsTarget = true;
				index = 1;
				return root.GetContent();
			}
			return anchor.A(port, out index, match);
		}

		private static void ConnectSlavesCore(System.Collections.Generic.List<SyvoLioSlave> slaves, SlaveSequencer sequencer)
		{
			SyvoLioFile file = sequencer.GetContent().Device.AppInstance;
			Dictionary<UInt32, PhysicalSlaveTreeNode> nodes = new Dictionary<UInt32, PhysicalSlaveTreeNode>();
			// Invisible slaves get fresh ids counting up from 65536 in list order, so two of them
			// get 65536 and 65537; for a repeated id the map keeps the first node.
			UInt32 nextId = 65536;
			foreach (SyvoLioSlave slave in slaves) {
				if (((SlaveInfo)slave.SlaveConfig.daz()).IsInvisible()) {
					slave.SlaveConfig.b().InstanceId(nextId++);
				}
				if (!nodes.ContainsKey(slave.SlaveConfig.b().InstanceId())) {
					nodes.Add(slave.SlaveConfig.b().InstanceId(), (PhysicalSlaveTreeNode)slave.PhysicalTreeNode);
				}
			}
			foreach (SyvoLioSlave slave in slaves) {
				PhysicalSlaveTreeNode node = (PhysicalSlaveTreeNode)slave.PhysicalTreeNode;
				// Uninitialized slaves become top-level children of the sequencer.
				if (!slave.SlaveConfig.b().IsInitialized()) {
					((TreeNode<SyvoLioSlave>)sequencer).GetChildren().Add(slave.PhysicalTreeNode);
				} else {
					PreviousPortInfo previous = slave.SlaveConfig.b().Metadata();
					// An unset previous id falls back to the Address of the slave just before it
					// in the list; the first slave keeps 0.
					if (previous.A() == 0) {
						int position = slaves.IndexOf(slave);
						if (position > 0) {
							slave.SlaveConfig.b().Metadata().A(slaves[position - 1].Address);
						}
					}
					previous = slave.SlaveConfig.b().Metadata();
					if (!nodes.ContainsKey(previous.A())) {
						// An unknown previous id is reported and ends the whole pass, leaving
						// later slaves unlinked.
						file.EniEngine.Notify(SolreDor.SolreDorCode.EDebug, StringTable.LookupString2026() + previous.A() + StringTable.LookupString2027() + slave.SlaveConfig.b().InstanceId());
						return;
					}
					PhysicalSlaveTreeNode parent = nodes[previous.A()];
					PriorityLevel level = previous.a();
					ModeKind route;
					// The priority picks the slot: Normal gives Automatic, High gives Hybrid,
					// Critical gives Manual, and anything else throws.
					switch (level) {
					case PriorityLevel.Normal:
						route = ModeKind.Automatic;
						break;
					case PriorityLevel.High:
						route = ModeKind.Hybrid;
						break;
					case PriorityLevel.Critical:
						route = ModeKind.Manual;
						break;
					default:
						throw new ArgumentOutOfRangeException();
					}
					// Walks down through invisible occupants of the same slot, looking each up by
					// Address, until the slot is empty or holds a visible slave.
					while (parent.GetChildren()[(int)route] != null) {
						TreeNode<SyvoLioSlave> occupant = parent.GetChildren()[(int)route];
						if (!((SlaveInfo)occupant.GetContent().SlaveConfig.daz()).IsInvisible()) {
							break;
						}
						parent = nodes[occupant.GetContent().Address];
					}
					// Both the slot and the parent link are set, since the tree keeps both
					// directions.
					parent.GetChildren()[(int)route] = node;
					node.SetParent(parent);
				}
			}
		}

		internal static void AddSlaves(System.Collections.Generic.List<SyvoLioSlave> slaves, SlaveSequencer sequencer)
		{
			ConnectSlavesCore(slaves, sequencer);
		}

		private Boolean IsOnSamePort(ISlaveSequence node)
		{
			// A candidate shares this slave's primary port and is a direct child of this node;
			// both overloads apply the same rule.
			return node.GetContent().Port.PrimaryPort() == GetContent().Port.PrimaryPort() && node.GetParent() == this;
		}

		private Boolean IsOnSamePort(TreeNode<SyvoLioSlave> node)
		{
			return node.GetContent().Port.PrimaryPort() == GetContent().Port.PrimaryPort() && node.GetParent() == this;
		}
	}
}
