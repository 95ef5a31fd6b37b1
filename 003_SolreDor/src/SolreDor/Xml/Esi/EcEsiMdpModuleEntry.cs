/*
 * Builds two views of a modular slave's slots: a deduplicated list of module groups that fit at
 * least one slot, and a flat list of slot instances numbered in order. EcEsiMdpModulesList walks
 * the module types once and keeps one EcEsiMdpModuleEntries per module class, with a null class
 * folded into the default class key. Every group is handed the full type and slot lists.
 * EcEsiMdpSlotList expands each slot description into MaxInstances EcEsiMdpSlotEntry objects that
 * share the slave. An entry counts as used once SlotData is assigned, and its assigned module name
 * and icon depend on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// All the <see cref="EcEsiMdpModuleEntries">modules</see> available in an EtherCAT slave.
    /// Alls the modules are peaked from all the <seealso cref="EcEsiInfoSlot">Slots</seealso>
    /// that a slave has and are filtered 
    /// so that only appropriate modules are seen.
    /// </summary>
    public class EcEsiMdpModulesList : List<EcEsiMdpModuleEntries>
    {
        /// <summary>
        /// The list is filled once, here, so later changes to the type or slot lists do not show up
        /// in it.
        /// </summary>
        public EcEsiMdpModulesList(EcEsiInfoModuleTypeList moduleTypes, EcEsiInfoSlotList slotList)
        {
            MakeModuleList(moduleTypes, slotList);
        }

        #region Private constructors

        private void MakeModuleList(EcEsiInfoModuleTypeList moduleTypes, EcEsiInfoSlotList availableSlotTypes)
        {
            // modules is only used for keeping track of what's already in this list.
            Dictionary<string, EcEsiMdpModuleEntries> modules = new Dictionary<string, EcEsiMdpModuleEntries>();

            // Validate input!
            if (InternalError.AssertArgument(((moduleTypes != null) && (availableSlotTypes != null) ),
                       null))
            {
                return;
            }
            // moduleSort only advances when a group is added; types with classes A, A, B give A
            // sort 0 and B sort 1.
            int moduleSort = 0;
            // Process all the modules types that are available on this slave.
            foreach (EcEsiInfoModuleType moduleType in moduleTypes.Items)
            {               
                // Skip modules that already has been added.
                if (moduleType.ModuleClass != null &&
                    modules.ContainsKey(moduleType.ModuleClass))
                {
                    continue;
                }
                // All class-less types share the DefaultModuleClass key, so only the first of them
                // makes a group.
                if (moduleType.ModuleClass == null &&
                    modules.ContainsKey(EcEsiMdpModuleEntries.DefaultModuleClass))
                {
                    continue;
                }
                // Skip a module if no slots matches the modules class.
                if (!String.IsNullOrEmpty(moduleType.ModuleClass))
                {
                    // A type is dropped only when every slot lists at least one class and none of
                    // them equals the type's class. One slot with an empty class list accepts any
                    // class. With no slots at all, All returns true, so every type that has a
                    // class is dropped.
                    if (availableSlotTypes.All(
                        delegate(EcEsiInfoSlot slot)
                        {
                            return (slot.ModuleClasses.Count > 0) &&
                                    slot.ModuleClasses.FirstOrDefault(
                                                    (ec) => ec.Class == moduleType.ModuleClass) == null;
                        }))
                    {

                        continue;
                    }
                }

                // Now we have a module that we want to add to the list.
                EcEsiMdpModuleEntries module = new EcEsiMdpModuleEntries(moduleType.ModuleClass, moduleTypes, availableSlotTypes, moduleSort++);
                // Keep track of the ones that's already been added.
                modules[moduleType.ModuleClass ?? EcEsiMdpModuleEntries.DefaultModuleClass
            ] = module;
                // Add a module to the list.
                this.Add(module);

            }
        }

        #endregion
    }

    /// <summary>
    /// One instance of a slot on a configured slave, carrying the number, display name and image
    /// shown for it and the module data assigned to it.
    /// </summary>
    public class EcEsiMdpSlotEntry
    {
        internal EcEsiInfoSlot Slot { get; set; }

        #region Public properties

        /// <summary>
        /// Get a reference to the slave that this slot belongs to.
        /// </summary>
        public EcEsiConfigSlave Slave { get; private set; }

        /// <summary>
        /// Slot name that is visible for the user. I.e. name of the Slot or an Instance, if multiple instances are allowed.
        /// </summary>
        public string SlotName { get; set; }

        /// <summary>
        /// Slot number appended to name - where multiple slot instances are allowed.
        /// </summary>
        public UInt32 SlotNr { get; internal set; }

        /// <summary>
        /// Returns true if this slot has been configured by the user
        /// </summary>
        public bool SlotUsed { get { return SlotData != null; } }

        /// <summary>
        /// Get/set Slot config data.
        /// </summary>
        public EcEsiSlotData SlotData { get; internal set; }


        /// <summary>
        /// Get type and name of currently assinged module
        /// </summary>
        public string AssignedModuleName
        {
            // Example: SlotData.Name "M1" with module description "Digital In" gives "M1 (Digital
            // In)". An unused slot gives an empty string.
            get
            {
                if (SlotUsed)
                {
                    return string.Format("{0} ({1})", SlotData.Name, SlotData.ModuleEntry.Description);
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Get module image of currently assigned module.
        /// </summary>
        public byte[] AssignedModuleIcon
        {
            get
            {
                // This is the assigned module's image, separate from the slot's own ImageData.
                if (SlotUsed)
                {
                    return SlotData.ModuleEntry.ImageData;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Get/set slot image data.
        /// </summary>
        public byte[] ImageData { get; set;  }
        #endregion

        #region Constructor

        /// <summary>
        /// When either AssertArgument check returns true, the constructor stops before Slave, Slot
        /// and SlotNr are set. ModuleAllowed then returns false because Slot is null.
        /// </summary>
        public EcEsiMdpSlotEntry(EcEsiConfigSlave slave, uint slotNr, EcEsiInfoSlot slot)
        {
            // Validating input...
            if (InternalError.AssertArgument(!(null == slave), Properties.Resources.SID_ERROR__SLAVE_REFERENCE_IS_INVALID))
            {
                return;
            }
            // Validating input...
            if (InternalError.AssertArgument(!(null == slot), Properties.Resources.SID_ERROR__SLOT_REFERENCE_IS_INVALID))
            {
                return;
            }

            Slave = slave;
            Slot = slot;
            SlotNr = slotNr;
            // The slot's own name and 16x14 image are defaults. A slot group entry whose SlotGroup
            // matches overrides each of them independently: the name only when it is non-empty,
            // the image only when it is non-null.
            ImageData = slot.ImageData16X14;


            string defaultSlotName = !string.IsNullOrEmpty(EcEsiText.Get(slot.Name)) ? EcEsiText.Get(slot.Name) : Properties.Resources.SID_LABEL__UNKNOWN_NAME;
            // Get the name and image data from slot group if it's available
            var foundSlotGroupData = 
                slot.SlotList.SlotGroupDataList.FirstOrDefault(d => d.SlotGroup == slot.SlotGroup);
            if (foundSlotGroupData != null)
            {
                if (!string.IsNullOrEmpty(EcEsiText.Get(foundSlotGroupData.Name)))
                {
                    defaultSlotName = EcEsiText.Get(foundSlotGroupData.Name);
                }
                if (foundSlotGroupData.ImageData != null)
                {
                    ImageData = foundSlotGroupData.ImageData;
                }
            }
            // The layout of the display name comes from a resource format string that receives the
            // slot number and the chosen name.
            SlotName = string.Format(Properties.Resources.SID_MISSING_MODULE_LABEL, slotNr, defaultSlotName);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns true if a module of type moduleType can be added to this slot.
        /// </summary>
        /// <param name="moduleType">The module type to validate.</param>
        /// <returns>true if modules is allowed in this slot.</returns>
        public bool ModuleAllowed(EcEsiInfoModuleType moduleType)
        {
            // A null Slot makes the Assert return true, and the answer is then false rather than
            // an exception.
            if (InternalError.Assert(null != Slot, null))
            {
                return false;
            }
            return Slot.ModuleAllowed(moduleType);
        }
        #endregion
    }

    /// <summary>
    /// Flat list of the slave's slot instances, built once in the constructor from the slave's slot
    /// descriptions.
    /// </summary>
    public class EcEsiMdpSlotList : List<EcEsiMdpSlotEntry>
    {
        private readonly EcEsiConfigSlave _slave;

        private void AddSlot(EcEsiMdpSlotEntry slot)
        {
            // All validation are made in caller.
            this.Add(slot);
        }

        /// <summary>
        /// Creates a list of <see cref="EcEsiMdpSlotEntry"/> from a <see cref="EcEsiInfoSlotList">slot list</see>.
        /// </summary>
        private void AddSlotList(EcEsiInfoSlotList slots)
        {
            // Validating input...
            if (InternalError.AssertArgument(!((null == slots) || (slots.Count < 1)), null))
            {
                return;
            }
            uint slotTypeCount = (slots.Count > 1) ? (uint)slots.Count : slots[0].MaxInstances;

            // Process each slot
            uint slotCount = 1;
            // Numbering runs across all slot descriptions, starting at 1. Slot A with MaxInstances
            // 2 and slot B with 3 give A the numbers 1 and 2 and B the numbers 3 to 5. A slot with
            // MaxInstances 0 adds nothing and uses no number.
            foreach (var slot in slots)
            {
                // Process all instances if any.
                for (uint i = 0; i < slot.MaxInstances; i++)
                {
                    AddSlot(new EcEsiMdpSlotEntry(_slave, slotCount++, slot));
                }
            }
        }


        public EcEsiMdpSlotList(EcEsiConfigSlave slave)
        {
            // When AssertArgument returns true for a null slave, the list stays empty and _slave
            // stays null.
            if (InternalError.AssertArgument((null != slave), Properties.Resources.SID_ERROR__SLAVE_REFERENCE_IS_INVALID))
            {
                return;
            }
            _slave = slave;
            // Make a list of all the "empty slots" available from slave.
            AddSlotList(_slave.Information.Slots);
        }
    }
}
