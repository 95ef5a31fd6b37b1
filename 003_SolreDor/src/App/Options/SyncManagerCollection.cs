/*
 * Gathers a device's slot description into a list of SlaveDevice slots together with the settings
 * the slots share. These are default counts and index increments, whether module identifiers and
 * addresses are downloaded and at which transition, plus the device's slot group and module PDO
 * group entries. Create builds the collection and passes itself to every slot, so a slot with no
 * increment of its own reads the value from here. GetSlotByIndex treats the slots as a flat
 * sequence in which each slot takes up MaxInstances consecutive positions.
 */
using App.Layout;
using SolreDor;
using SolreDor.Xml.Esi;
using System.Collections.Generic;

namespace App.Options
{
	internal class SyncManagerCollection : List<SlaveDevice>
	{
		/// <summary>
		/// These nullable fields record whether a value was set; each getter replaces an unset
		/// value with a fixed default.
		/// </summary>
		private uint? maxSlotCount;

		private uint? maxSlotGroupCount;

		private uint? slotIndexIncrement;

		private uint? slotGroupIndexIncrement;

		public uint? SlotPdoIncrement { get; set; }

		// Names the MDP editor (SyvoLioSlaveMdp) uses.
		/// <summary>PDO index increment of the slots, 0 when the description gives none.</summary>
		public uint StartIndex { get { return this.SlotPdoIncrement ?? 0; } }
		/// <summary>Object index increment of the slots (SlotIndexIncrement).</summary>
		public uint CoeStartIndex { get { return this.SlotIndexIncrement; } }
		/// <summary>Object index increment of the slot groups (SlotGroupIndexIncrement).</summary>
		public uint CoeSgStartIndex { get { return this.SlotGroupIndexIncrement; } }

		public uint? SlotGroupPdoIncrement { get; set; }

		public uint MaxSlotCount
		{
			get
			{
				uint? num = this.maxSlotCount;
				if (!num.HasValue)
				{
					return 0u;
				}
				return num.GetValueOrDefault();
			}
			set
			{
				this.maxSlotCount = new uint?(value);
			}
		}

		public uint MaxSlotGroupCount
		{
			get
			{
				uint? num = this.maxSlotGroupCount;
				if (!num.HasValue)
				{
					return 0u;
				}
				return num.GetValueOrDefault();
			}
			set
			{
				this.maxSlotGroupCount = new uint?(value);
			}
		}

		/// <summary>
		/// Defaults to 16 when unset, while the other three counts and increments default to 0.
		/// </summary>
		public uint SlotIndexIncrement
		{
			get
			{
				uint? num = this.slotIndexIncrement;
				if (!num.HasValue)
				{
					return 16u;
				}
				return num.GetValueOrDefault();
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
				uint? num = this.slotGroupIndexIncrement;
				if (!num.HasValue)
				{
					return 0u;
				}
				return num.GetValueOrDefault();
			}
			set
			{
				this.slotGroupIndexIncrement = new uint?(value);
			}
		}

		public bool UsesDownloadModuleIdents { get; set; }

		public bool? DownloadModuleAddresses { get; set; }

		public ResultCode DownloadTransition { get; set; }

		public List<FmmuSetting> ModulePdoGroups { get; set; }

		public List<SlotType2> SlotGroupData { get; set; }

		/// <summary>
		/// Returns null when the device has no Slots element, so callers must handle a missing
		/// collection.
		/// </summary>
		public static SyncManagerCollection Create(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoSlave slave)
		{
			if (slave.Slots == null)
			{
				return null;
			}
			SyncManagerCollection collection = new SyncManagerCollection();
			collection.MaxSlotCount = slave.Slots.MaxSlotCount.GetValueOrDefault();
			collection.MaxSlotGroupCount = slave.Slots.MaxSlotGroupCount.GetValueOrDefault();
			collection.SlotPdoIncrement = slave.Slots.SlotPdoIncrement;
			collection.SlotGroupPdoIncrement = slave.Slots.SlotGroupPdoIncrement;
			collection.SlotIndexIncrement = slave.Slots.SlotIndexIncrement;
			collection.SlotGroupIndexIncrement = slave.Slots.SlotGroupIndexIncrement;
			collection.UsesDownloadModuleIdents = slave.Slots.DownloadModuleIdentList;
			collection.DownloadModuleAddresses = slave.Slots.DownloadModuleAddressList;
			collection.DownloadTransition = (ResultCode)slave.Slots.DownloadModuleListTransition;
			// Slots are added in description order, and that order fixes the positions used by
			// GetSlotByIndex.
			foreach (EcEsiInfoSlot current in slave.Slots.Items)
			{
				SlaveDevice item = SlaveDevice.Create(info, current, collection);
				collection.Add(item);
			}
			collection.SlotGroupData = new List<SlotType2>();
			foreach (EcEsiInfoSlotGroupData current2 in slave.Slots.SlotGroupDataList)
			{
				SlotType2 item2 = SlotType2.Create(info, current2);
				collection.SlotGroupData.Add(item2);
			}
			collection.ModulePdoGroups = new List<FmmuSetting>();
			foreach (EcEsiInfoModulePdoGroup current3 in slave.Slots.ModulePdoGroupList)
			{
				FmmuSetting item3 = FmmuSetting.Create(info, current3);
				collection.ModulePdoGroups.Add(item3);
			}
			return collection;
		}

		/// <summary>The slot at the given position (GetSlotByIndex).</summary>
		public SlaveDevice C(uint index)
		{
			return this.GetSlotByIndex(index);
		}

		/// <summary>The slot group data of the device.</summary>
		public List<SlotType2> F()
		{
			return this.SlotGroupData;
		}

		/// <summary>
		/// The module PDO groups with their alignment and padding PDOs; a module's PDO group
		/// number is the position in this list.
		/// </summary>
		public List<FmmuSetting> Fmmus
		{
			get { return this.ModulePdoGroups; }
		}

		/// <summary>
		/// Positions start at 1 and run through every instance of every slot in list order.
		/// Example: slot A with MaxInstances 2 and slot B with MaxInstances 3 give positions 1–2
		/// for A and 3–5 for B, so index 4 returns B. Index 0 or any index past the total returns
		/// null, and a slot with MaxInstances 0 takes up no positions.
		/// </summary>
		public SlaveDevice GetSlotByIndex(uint index)
		{
			uint num = 1u;
			foreach (SlaveDevice current in this)
			{
				for (uint num2 = 0u; num2 < current.MaxInstances; num2++)
				{
					if (num++ == index)
					{
						return current;
					}
				}
			}
			return null;
		}
	}
}
