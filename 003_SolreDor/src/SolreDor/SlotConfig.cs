using App.Configuration;
using App.Layout;
using App.Options;

namespace SolreDor
{
    /// <summary>
    /// One slot instance of a modular slave: number, display name and image, the slot description
    /// and the module assigned to it.
    /// </summary>
    internal class SlotConfig
    {
        /// <summary>
        /// Index increments of a slot: object and PDO indices of a module move by the slot index
        /// times the slot increment, or by the slot group ("slave") number times the group increment.
        /// </summary>
        public class SlotBase
        {
            public uint SlaveNr { get; set; }
            public uint SlotIndexIncrement { get; set; }
            public uint SlaveIndexIncrement { get; set; }
            public uint SlotPdoIndexIncrement { get; set; }
            public uint SlavePdoIndexIncrement { get; set; }
        }

        /// <summary>
        /// Module assigned to a slot and its custom name.
        /// </summary>
        public class SlotData
        {
            public ModuleEntryConfig ModuleEntry { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// Description of the slot.
        /// </summary>
        public SlaveDevice Slot { get; private set; }

        public SlotBase BaseConfiguration { get; private set; }

        /// <summary>
        /// Slot number, starting with 1.
        /// </summary>
        public uint SlotNr { get; private set; }

        public string Name { get; set; }

        public byte[] ImageData { get; set; }

        /// <summary>
        /// Assigned module, null if the slot is empty.
        /// </summary>
        public SlotData SlotName { get; set; }

        public bool IsSet
        {
            get { return SlotName != null; }
        }

        public SlotConfig(SlaveDevice slot, uint slotNr, string name, byte[] imageData)
        {
            Slot = slot;
            SlotNr = slotNr;
            Name = name;
            ImageData = imageData;
            BaseConfiguration = new SlotBase
            {
                SlaveNr = slot.SlotGroup,
                SlotIndexIncrement = slot.SlotIndexIncrement,
                SlaveIndexIncrement = slot.SlotGroupIndexIncrement,
                SlotPdoIndexIncrement = slot.PdoIncrement,
                SlavePdoIndexIncrement = slot.SlotGroupPdoIncrement
            };
        }

        /// <summary>
        /// True if the module may be plugged into this slot.
        /// </summary>
        public bool IsModuleAllowed(ModuleInfo module)
        {
            return module != null && Slot.Matches(module);
        }
    }
}
