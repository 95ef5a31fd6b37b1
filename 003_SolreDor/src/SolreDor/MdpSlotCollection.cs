using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Layout;

namespace SolreDor
{
    /// <summary>
    /// The slot instances of a modular slave, numbered from 1 in the order of the slot
    /// descriptions (each description gives MaxInstances slots), and the modules assigned to them.
    /// </summary>
    internal class MdpSlotCollection : IEnumerable<SlotConfig>
    {
        private readonly List<SlotConfig> _slots = new List<SlotConfig>();

        public MdpSlotCollection(SyvoLioSlave slave)
        {
            var slots = slave.SlaveConfig.CurrentDeviceCategory.MdpSlots;
            if (slots == null)
            {
                return;
            }

            uint slotNr = 1;
            foreach (var slot in slots)
            {
                // the slot group data overrides name and image of the slot
                var name = slot.Name;
                var imageData = slot.ImageData;
                var groupData = slots.SlotGroupData != null ? slots.SlotGroupData.FirstOrDefault(d => d.SlotGroup == slot.SlotGroup) : null;
                if (groupData != null)
                {
                    if (!string.IsNullOrEmpty(groupData.Name)) name = groupData.Name;
                    if (groupData.ImageData != null) imageData = groupData.ImageData;
                }

                for (uint i = 0; i < slot.MaxInstances; i++)
                {
                    _slots.Add(new SlotConfig(slot, slotNr, string.Format("{0}: {1}", slotNr, name), imageData));
                    slotNr++;
                }
            }
        }

        private SlotConfig Find(uint slotNr)
        {
            return _slots.FirstOrDefault(s => s.SlotNr == slotNr);
        }

        /// <summary>
        /// Assigns a module to a slot. If the slot is used and moveSubsequentAssignments is set, the
        /// module of the slot and all assignments behind it move one slot further first.
        /// </summary>
        /// <returns>False if the slot or module is unknown, the module is not allowed or the
        /// assignments can not be moved.</returns>
        public bool ApplySlotAndMoveSubsequentAssignments(uint slotNr, ModuleEntryConfig moduleEntry, string name, bool moveSubsequentAssignments, Dictionary<uint, uint> movedAssignments)
        {
            var slot = Find(slotNr);
            if (slot == null || moduleEntry == null || !slot.IsModuleAllowed(moduleEntry.ModuleInfo))
            {
                return false;
            }
            if (moveSubsequentAssignments && slot.IsSet && !MoveAssignments(slotNr, true, movedAssignments))
            {
                return false;
            }

            slot.SlotName = new SlotConfig.SlotData { ModuleEntry = moduleEntry, Value = name };
            return true;
        }

        /// <summary>
        /// Removes the module of a slot. With moveSubsequentAssignments the assignments behind the
        /// slot move one slot back.
        /// </summary>
        public bool ClearSlot(uint slotNr, bool moveSubsequentAssignments, Dictionary<uint, uint> movedAssignments)
        {
            var slot = Find(slotNr);
            if (slot == null || !slot.IsSet)
            {
                return false;
            }
            slot.SlotName = null;
            if (moveSubsequentAssignments)
            {
                MoveAssignments(slotNr + 1, false, movedAssignments);
            }
            return true;
        }

        /// <summary>
        /// Moves the module of a slot into an empty slot that accepts it.
        /// </summary>
        public bool MoveModule(SlotConfig src, SlotConfig dst, Dictionary<uint, uint> movedAssignments)
        {
            if (src == null || dst == null || !src.IsSet || dst.IsSet || !dst.IsModuleAllowed(src.SlotName.ModuleEntry.ModuleInfo))
            {
                return false;
            }
            dst.SlotName = src.SlotName;
            src.SlotName = null;
            if (movedAssignments != null)
            {
                movedAssignments[src.SlotNr] = dst.SlotNr;
            }
            return true;
        }

        // Moves every assignment from slot firstSlotNr on by one slot forward or back; nothing moves
        // if one of them has no target slot that accepts its module.
        private bool MoveAssignments(uint firstSlotNr, bool forward, Dictionary<uint, uint> movedAssignments)
        {
            var used = _slots.Where(s => s.IsSet && s.SlotNr >= firstSlotNr).ToList();
            var targets = new Dictionary<SlotConfig, SlotConfig>();
            foreach (var slot in used)
            {
                var target = Find(forward ? slot.SlotNr + 1 : slot.SlotNr - 1);
                if (target == null || !target.IsModuleAllowed(slot.SlotName.ModuleEntry.ModuleInfo))
                {
                    return false;
                }
                targets[slot] = target;
            }

            var data = used.ToDictionary(s => s, s => s.SlotName);
            foreach (var slot in used)
            {
                slot.SlotName = null;
            }
            foreach (var slot in used)
            {
                targets[slot].SlotName = data[slot];
                if (movedAssignments != null)
                {
                    movedAssignments[slot.SlotNr] = targets[slot].SlotNr;
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the assignments from the slot/module pairs of the configuration.
        /// </summary>
        public void Rebuild(List<ModuleEntry2> pairs, MdpModuleList modules)
        {
            foreach (var slot in _slots)
            {
                slot.SlotName = null;
            }
            if (pairs == null || modules == null)
            {
                return;
            }
            foreach (var pair in pairs)
            {
                var slot = Find(pair.Id());
                var moduleEntry = pair.ModuleType() != null ? modules.FindModuleEntry(pair.ModuleType().Ident) : null;
                if (slot != null && moduleEntry != null)
                {
                    slot.SlotName = new SlotConfig.SlotData { ModuleEntry = moduleEntry, Value = pair.Name() };
                }
            }
        }

        /// <summary>
        /// Takes the assignments from the slot/module list of the configuration.
        /// </summary>
        public void Update(ModuleCollection slotModuleList, MdpModuleList modules)
        {
            Rebuild(slotModuleList, modules);
        }

        /// <summary>
        /// Writes the assignments into the slot/module list of the configuration.
        /// </summary>
        public void WriteTo(ModuleCollection slotModuleList)
        {
            foreach (var slot in _slots.Where(s => s.IsSet))
            {
                slotModuleList.AddModule(slot.SlotNr, slot.SlotName.ModuleEntry.ModuleInfo.ModuleType, slot.SlotName.Value);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<SlotConfig> GetEnumerator()
        {
            return _slots.GetEnumerator();
        }
    }
}
