/*
 * Keeps a node's children as three fixed leading slots followed by any further children.
 * ArrangeSlaves collects the non-null children, resets the slots, may put the first child into
 * slot 1, and appends the rest after the slots.
 */
using App.Layout;
using SolreDor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvoLioInitDefinitions
{
	internal class SlaveSequencer : ISlaveSequence, IDisposable
	{
		public SlaveSequencer(SyvoLioSlave slave) : base(slave, -1, null)
		{
			InitializeSlots();
		}

		public void InitializeSlots()
		{
			this.GetChildren().Clear();
			this.GetChildren().Add(null);
			this.GetChildren().Add(null);
			this.GetChildren().Add(null);
		}

		public void ArrangeSlaves()
		{
			List<TreeNode<SyvoLioSlave>> children = new List<TreeNode<SyvoLioSlave>>();
			children.AddRange(this.GetChildren().Where(node => node != null));
			InitializeSlots();
			if (children.Count <= 0)
			{
				return;
			}
			// The first child goes to slot 1 when B() is true, when ViewModel() is null, or when
			// ViewModel().e() is null.
			bool moveFirstToSlot = children[0].GetContent().SlaveConfig.b().B();
			if (!moveFirstToSlot)
			{
				if (children[0].GetContent().SlaveConfig.b().ViewModel() != null)
				{
					moveFirstToSlot = children[0].GetContent().SlaveConfig.b().ViewModel().e() == null;
				}
				else
				{
					moveFirstToSlot = true;
				}
			}
			if (moveFirstToSlot)
			{
				this.GetChildren()[1] = children[0];
				children.RemoveAt(0);
			}
			// For example, children A and B with A moved give null, A, null, B.
			this.GetChildren().AddRange(children);
			foreach (PhysicalSlaveTreeNode item in this.GetChildren().Cast<PhysicalSlaveTreeNode>().Where(node => node != null))
			{
				item.SetParent(this);
			}
		}
	}
}
