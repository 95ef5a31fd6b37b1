/*
 * Models one slot of a modular device: which module identifiers and classes it accepts, how many
 * instances it allows and how far PDO and object indexes step for each instance. Each slot keeps a
 * reference to its owning SyncManagerCollection, and its four increment values fall back to that
 * parent whenever they have not been set on the slot itself. Create fills a slot from a
 * description entry and converts its identifier and class lists. Matches and DefaultIdent then let
 * callers check a module against the slot and choose a module to use by default.
 */
using App.Configuration;
using App.Strings;
using SolreDor;
using SolreDor.Xml.Esi;
using DraneZa;
using System;
using System.Collections.Generic;
using System.Linq;
using Logger = DraneZa.Logger;

namespace App.Options
{
	internal class SlaveDevice
	{
		/// <summary>
		/// Null means "not set on this slot"; the matching property getter then reads the parent
		/// instead.
		/// </summary>
		private uint? pdoIncrement;

		private uint? slotGroupPdoIncrement;

		private uint? slotIndexIncrement;

		private uint? slotGroupIndexIncrement;

		public SyncManagerCollection Parent { get; private set; }

		public string Name { get; set; }

		public List<ModuleIdent> ModuleIdents { get; set; }

		public List<ModuleClass> ModuleClasses { get; set; }

		public byte[] ImageData { get; set; }

		public uint SlotGroup { get; set; }

		public uint MinInstances { get; set; }

		public uint MaxInstances { get; set; }

		/// <summary>
		/// If no value has been set, the getter returns the parent's MaxSlotCount, not its
		/// SlotPdoIncrement; any setter call stores a value, so later reads ignore the parent.
		/// </summary>
		public uint PdoIncrement
		{
			get
			{
				if (this.pdoIncrement.HasValue)
				{
					return this.pdoIncrement.Value;
				}
				return this.Parent.MaxSlotCount;
			}
			set
			{
				this.pdoIncrement = new uint?(value);
			}
		}

		public uint SlotGroupPdoIncrement
		{
			get
			{
				if (this.slotGroupPdoIncrement.HasValue)
				{
					return this.slotGroupPdoIncrement.Value;
				}
				return this.Parent.MaxSlotGroupCount;
			}
			set
			{
				this.slotGroupPdoIncrement = new uint?(value);
			}
		}

		public uint SlotIndexIncrement
		{
			get
			{
				if (this.slotIndexIncrement.HasValue)
				{
					return this.slotIndexIncrement.Value;
				}
				return this.Parent.SlotIndexIncrement;
			}
			set
			{
				this.slotIndexIncrement = new uint?(value);
			}
		}

		public uint SlotGroupIndexIncrement
		{
			get
			{
				if (this.slotGroupIndexIncrement.HasValue)
				{
					return this.slotGroupIndexIncrement.Value;
				}
				return this.Parent.SlotGroupIndexIncrement;
			}
			set
			{
				this.slotGroupIndexIncrement = new uint?(value);
			}
		}

		public RetryPolicy TreeviewType { get; set; }

		/// <summary>The PDO index increment per slot (PdoIncrement).</summary>
		public uint SlotPdoIncrement
		{
			get { return this.PdoIncrement; }
		}

		/// <summary>The number of positions the slot takes up (MaxInstances).</summary>
		public uint InstanceCount
		{
			get { return this.MaxInstances; }
		}

		/// <summary>The name of the slot.</summary>
		public string a()
		{
			return this.Name;
		}

		/// <summary>The slot group of the slot.</summary>
		public uint c()
		{
			return this.SlotGroup;
		}

		/// <summary>The number of positions the slot takes up.</summary>
		public uint d()
		{
			return this.MaxInstances;
		}

		/// <summary>The PDO index increment per slot.</summary>
		public uint E()
		{
			return this.PdoIncrement;
		}

		/// <summary>The PDO index increment per slot group.</summary>
		public uint e()
		{
			return this.SlotGroupPdoIncrement;
		}

		/// <summary>The object index increment per slot.</summary>
		public uint F()
		{
			return this.SlotIndexIncrement;
		}

		/// <summary>The object index increment per slot group.</summary>
		public uint f()
		{
			return this.SlotGroupIndexIncrement;
		}

		/// <summary>
		/// The parent is kept for the increment fallbacks; if it is null and an increment was never
		/// set, reading that increment throws.
		/// </summary>
		// Names the MDP editor (SyvoLioSlaveMdp) uses.
		/// <summary>Number of slots this entry describes (MaxInstances).</summary>
		public uint Slots { get { return this.MaxInstances; } }
		/// <summary>Index increment of PDOs per slot (PdoIncrement).</summary>
		public uint IndexIncrement { get { return this.PdoIncrement; } }
		/// <summary>Index increment per slot for objects that are not assigned PDOs (SlotIndexIncrement).</summary>
		public uint IndexIncrementNoDefAssign { get { return this.SlotIndexIncrement; } }
		/// <summary>Index increment of PDOs per slot group (SlotGroupPdoIncrement).</summary>
		public uint SgIndexIncrement { get { return this.SlotGroupPdoIncrement; } }
		/// <summary>Index increment per slot group for objects that are not assigned PDOs (SlotGroupIndexIncrement).</summary>
		public uint SgIndexIncrementNoDefAssign { get { return this.SlotGroupIndexIncrement; } }

		public SlaveDevice(SyncManagerCollection parent)
		{
			this.Parent = parent;
			this.ModuleIdents = new List<ModuleIdent>();
			this.ModuleClasses = new List<ModuleClass>();
		}

		public override string ToString()
		{
			return this.Name ?? StringTable.GetString1554();
		}

		/// <summary>
		/// A slot with no identifiers and no classes accepts every module; otherwise both the class
		/// test and the identifier test must pass.
		/// </summary>
		public bool Matches(ModuleInfo module)
		{
			if (this.ModuleIdents.Count == 0 && this.ModuleClasses.Count == 0)
			{
				return true;
			}
			// The class test passes when the module has no class, when the slot lists no classes,
			// or when a listed ClassName equals it; the identifier test passes when no identifiers
			// are listed or one equals ModuleType. Example: with classes ["A"] and identifiers
			// [5], a module of class "A" and type 5 matches, and one of class "B" and type 5 does
			// not.
			return (string.IsNullOrEmpty(module.ModuleClass) || this.ModuleClasses.Count <= 0 || this.ModuleClasses.FirstOrDefault((ModuleClass moduleClass) => moduleClass.ClassName == module.ModuleClass) != null) && (this.ModuleIdents.Count <= 0 || this.ModuleIdents.FirstOrDefault((ModuleIdent ident) => ident.Ident == module.ModuleType) != null);
		}

		/// <summary>
		/// Returns the first identifier flagged as default in list order, or null when none is
		/// flagged.
		/// </summary>
		public ModuleIdent DefaultIdent()
		{
			foreach (ModuleIdent current in this.ModuleIdents)
			{
				if (current.IsDefault)
				{
					return current;
				}
			}
			return null;
		}

		/// <summary>
		/// Create assigns all four increments, so for slots built here the getters always return
		/// the slot's own values and never fall back to the parent.
		/// </summary>
		public static SlaveDevice Create(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoSlot slot, SyncManagerCollection parent)
		{
			if (Logger.InternalError.AssertArgument(info != null, StringTable.GetString1555()))
			{
				return null;
			}
			SlaveDevice slave = new SlaveDevice(parent);
			slave.SlotGroup = slot.SlotGroup;
			slave.MinInstances = slot.MinInstances;
			slave.MaxInstances = slot.MaxInstances;
			slave.PdoIncrement = slot.SlotPdoIncrement;
			slave.SlotGroupPdoIncrement = slot.SlotGroupPdoIncrement;
			slave.SlotIndexIncrement = slot.SlotIndexIncrement;
			slave.SlotGroupIndexIncrement = slot.SlotGroupIndexIncrement;
			slave.TreeviewType = (RetryPolicy)slot.TreeviewType;
			slave.Name = EcEsiText.Get(slot.Name);
			// Identifiers for which ModuleIdent.Create returns null are left out of the list.
			foreach (EcEsiInfoModuleIdent current in slot.ModuleIdents)
			{
				ModuleIdent ident = ModuleIdent.Create(info, current);
				if (ident != null)
				{
					slave.ModuleIdents.Add(ident);
				}
			}
			// Unlike identifiers, class results are added without a null check.
			foreach (EcEsiInfoModuleClass current2 in slot.ModuleClasses)
			{
				ModuleClass item = ModuleClass.Create(info, current2);
				slave.ModuleClasses.Add(item);
			}
			slave.ImageData = slot.ImageData16X14;
			return slave;
		}
	}
}
