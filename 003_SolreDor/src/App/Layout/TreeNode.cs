/*
 * A generic tree whose nodes hold disposable content and a fixed-size list of child slots, where
 * empty slots are null and each child keeps a reference to its parent. The edit methods swap, move
 * or clear slots and update parent references to match. They return without change on null or
 * out-of-range input. Dispose releases a whole subtree. Two lazy preorder walks use an explicit
 * stack, and the pruned one also reorders the three children of one kind of slave.
 */
using App.Strings;
using SolreDor;
using DraneZa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace App.Layout
{
	internal class TreeNode<T> where T : IDisposable
	{
		private List<TreeNode<T>> children;

		private TreeNode<T> parent;

		private T content;

		/// <summary>
		/// A negative childs counts as zero. The list is filled with nulls so that slots 0 to
		/// childs-1 exist and can be assigned by index.
		/// </summary>
		public TreeNode(T value, int childs, TreeNode<T> parent)
		{
			if (childs < 0)
			{
				childs = 0;
			}
			this.children = new List<TreeNode<T>>(childs);
			for (int i = 0; i < childs; i++)
			{
				this.children.Add(null);
			}
			this.SetParent(parent);
			this.SetContent(value);
		}

		/// <summary>
		/// Children are disposed before their parent, so the subtree is released bottom-up. Slots
		/// are then nulled, the parent link is cleared, and the content is disposed and reset to
		/// default.
		/// </summary>
		public void Dispose()
		{
			for (int i = 0; i < this.children.Count; i++)
			{
				if (this.children[i] != null)
				{
					this.children[i].Dispose();
					this.children[i] = null;
				}
			}
			this.SetParent(null);
			if (this.GetContent() != null)
			{
				T t = this.GetContent();
				t.Dispose();
				t = default(T);
				this.SetContent(t);
			}
		}

		public TreeNode<T> GetParent()
		{
			return this.parent;
		}

		public void SetParent(TreeNode<T> a)
		{
			this.parent = a;
		}

		public List<TreeNode<T>> GetChildren()
		{
			return this.children;
		}

		public void SetChildren(List<TreeNode<T>> value)
		{
			this.children = value;
		}

		public T GetContent()
		{
			return this.content;
		}

		public void SetContent(T value)
		{
			this.content = value;
		}

		public TreeNode<T> FindRoot()
		{
			TreeNode<T> b = this;
			while (b.GetParent() != null)
			{
				b = b.GetParent();
			}
			return b;
		}

		/// <summary>
		/// Returns -1 for a root. TreeNode does not override Equals, so IndexOf finds this exact
		/// instance.
		/// </summary>
		public int IndexInParent()
		{
			if (this.GetParent() == null)
			{
				return -1;
			}
			return this.GetParent().GetChildren().IndexOf(this);
		}

		/// <summary>
		/// Puts victim in this node's parentchild slot and moves the node that held it into
		/// newparent's newparentchild slot, overwriting that slot. Victim's former slot elsewhere
		/// is left untouched.
		/// </summary>
		public void ExchangeChildAt(TreeNode<T> victim, TreeNode<T> newparent, int parentchild, int newparentchild)
		{
			if (victim == null || newparent == null)
			{
				return;
			}
			if (parentchild >= this.GetChildren().Count || parentchild < 0 || newparentchild >= newparent.GetChildren().Count || newparentchild < 0)
			{
				return;
			}
			TreeNode<T> b = this.GetChildren()[parentchild];
			this.GetChildren()[parentchild] = victim;
			victim.SetParent(this);
			newparent.GetChildren()[newparentchild] = b;
			if (b != null)
			{
				b.SetParent(newparent);
			}
		}

		/// <summary>
		/// Moves the node at targetchild's childindex slot into this node's slot in its parent,
		/// nulls the source slot and detaches this node. A root node changes nothing.
		/// </summary>
		public void ReplaceWithChildAt(TreeNode<T> targetchild, int childindex)
		{
			if (targetchild == null)
			{
				return;
			}
			if (childindex >= targetchild.GetChildren().Count || childindex < 0)
			{
				return;
			}
			int num = this.IndexInParent();
			if (num == -1)
			{
				return;
			}
			TreeNode<T> b = targetchild.GetChildren()[childindex];
			targetchild.GetChildren()[childindex] = null;
			if (b != null)
			{
				b.SetParent(this.GetParent());
			}
			if (this.GetParent() != null)
			{
				this.GetParent().GetChildren()[num] = b;
				this.SetParent(null);
			}
		}

		/// <summary>
		/// Through the parent's ExchangeChildAt, targetchild takes this node's slot and this node
		/// moves into newchild's parentindex slot.
		/// </summary>
		public void ExchangeInParent(TreeNode<T> targetchild, TreeNode<T> newchild, int parentindex)
		{
			if (this.GetParent() == null)
			{
				return;
			}
			int num = this.IndexInParent();
			this.GetParent().ExchangeChildAt(targetchild, newchild, num, parentindex);
		}

		/// <summary>
		/// The previous occupant of the slot is overwritten without having its parent reference
		/// cleared. Newchild is not removed from an earlier parent.
		/// </summary>
		public bool AttachChildAt(TreeNode<T> newchild, int childindex)
		{
			if (newchild == null)
			{
				return false;
			}
			if (childindex >= this.GetChildren().Count || childindex < 0)
			{
				return false;
			}
			this.GetChildren()[childindex] = newchild;
			newchild.SetParent(this);
			return true;
		}

		/// <summary>
		/// Victim leaves its parent's slot and takes this node's slot, and this node is detached.
		/// Nothing happens if either node is a root.
		/// </summary>
		public void ReplaceWith(TreeNode<T> victim)
		{
			if (victim == null || victim == this)
			{
				return;
			}
			int num = victim.IndexInParent();
			if (num == -1)
			{
				return;
			}
			this.ReplaceWithChildAt(victim.GetParent(), num);
		}

		/// <summary>
		/// Only the link upward is cut, and the subtree below stays attached to this node.
		/// </summary>
		public void Detach()
		{
			if (this.GetParent() == null)
			{
				return;
			}
			int num = this.IndexInParent();
			if (num == -1)
			{
				return;
			}
			this.GetParent().GetChildren()[num] = null;
			this.SetParent(null);
		}

		public IEnumerable<TreeNode<T>> Descendants()
		{
			return this.TraverseDescendants(null, null);
		}

		public IEnumerable<TreeNode<T>> DescendantsWithPruning()
		{
			return this.TraversePruned(null, null);
		}

		/// <summary>
		/// Children are pushed from last to first so the first child is popped next, which gives a
		/// preorder walk. A child for which walkThrough is true is not entered. If beSkipped also
		/// holds for it, every queued node is dropped, including higher-index siblings pushed just
		/// before, while lower-index siblings are still pushed afterwards.
		/// </summary>
		public IEnumerable<TreeNode<T>> TraverseDescendants(Predicate<TreeNode<T>> walkThrough, Predicate<TreeNode<T>> beSkipped = null)
		{
			Stack<TreeNode<T>> pending = new Stack<TreeNode<T>>();
			pending.Push(this);
			int visited = 0;
			while (pending.Count > 0)
			{
				TreeNode<T> current = pending.Pop();
				visited++;
				// The walk ends as soon as the assertion call on visited < 5000 returns true.
				if (DraneZa.Logger.InternalError.Assert(visited < 5000, StringTable.GetString2018()))
				{
					yield break;
				}
				yield return current;
				if (current.GetChildren().Count != 0)
				{
					for (int i = current.GetChildren().Count - 1; i >= 0; i--)
					{
						TreeNode<T> child = current.GetChildren()[i];
						if (child != null)
						{
							if (walkThrough == null || !walkThrough(child))
							{
								pending.Push(child);
							}
							else if (beSkipped != null && beSkipped(child))
							{
								pending.Clear();
							}
						}
					}
				}
			}
		}

		public IEnumerable<TreeNode<T>> TraversePruned(Predicate<TreeNode<T>> walkThrough, Predicate<TreeNode<T>> beSkipped = null)
		{
			Stack<TreeNode<T>> pending = new Stack<TreeNode<T>>();
			pending.Push(this);
			int visited = 0;
			while (pending.Count > 0)
			{
				TreeNode<T> current = pending.Pop();
				visited++;
				if (DraneZa.Logger.InternalError.Assert(visited < 5000, StringTable.GetString2019()))
				{
					yield break;
				}
				yield return current;
				List<TreeNode<T>> list = current.GetChildren();
				SyvoLioSlave ecSlave = current.GetContent() as SyvoLioSlave;
				// For SyvoLioSlave content with VendorId 24776, a PortPhysics equal to the table
				// string and exactly three non-null children, the visit order becomes child 1, 2,
				// 0 instead of 0, 1, 2. This uses a new list, so the node's own children are not
				// reordered.
				if (ecSlave != null && ecSlave.VendorId == 24776U && ecSlave.PortPhysics.Equals(StringTable.GetString2020()) && list.Count == 3)
				{
					if (list.Count(child => child != null) == 3)
					{
						list = new List<TreeNode<T>>
						{
							current.GetChildren()[1],
							current.GetChildren()[2],
							current.GetChildren()[0]
						};
					}
				}
				if (list.Count != 0)
				{
					for (int i = list.Count - 1; i >= 0; i--)
					{
						if (list[i] != null)
						{
							if (walkThrough == null || !walkThrough(list[i]))
							{
								pending.Push(list[i]);
							}
							else if (beSkipped != null && beSkipped(list[i]))
							{
								pending.Clear();
							}
						}
					}
				}
			}
		}
	}
}
