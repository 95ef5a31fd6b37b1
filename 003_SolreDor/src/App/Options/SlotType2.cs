/*
 * Holds one slot group's number, display name and image, copied from a description entry, with the
 * name resolved through EcEsiText.Get using the serialization info.
 */
namespace App.Options
{
	internal class SlotType2
	{
		public uint SlotGroup { get; set; }

		public string Name { get; set; }

		public byte[] ImageData { get; set; }

		/// <summary>The number of the slot group.</summary>
		public uint A()
		{
			return this.SlotGroup;
		}

		/// <summary>The name of the slot group.</summary>
		public string a()
		{
			return this.Name;
		}

		/// <summary>
		/// Returns the resolved Name, so a group without a name shows as null.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		public static SlotType2 Create(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoSlotGroupData slotGroupData)
		{
			SlotType2 slotGroup = new SlotType2();
			slotGroup.SlotGroup = slotGroupData.SlotGroup;
			slotGroup.Name = SolreDor.Xml.Esi.EcEsiText.Get(info, slotGroupData.Name);
			slotGroup.ImageData = slotGroupData.ImageData;
			return slotGroup;
		}
	}
}
