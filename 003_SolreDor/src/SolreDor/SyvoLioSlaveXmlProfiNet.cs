using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// Slave description XML of a PROFINET slave, configured by slots and modules. Slot n is the
    /// PDO pair 0x1A00 + n - 1 (inputs) / 0x1600 + n - 1 (outputs) of the XML; the modules are the
    /// data types of the XML, one module per direction. The module of a slot is the one whose data
    /// type the first variable of the slot's PDOs in the configuration has. The entries are the
    /// general settings, whose values make up the fixed PDOs.
    /// </summary>
    internal class SyvoLioSlaveXmlProfiNet : SyvoLioSlaveXml.SyvoLioSlaveXmlImpl
    {
        public SyvoLioSlaveXmlProfiNet(SyvoLioSlaveXml xml) : base(xml)
        {
        }

        protected SyvoLioSlaveXmlProfiNet(SyvoLioSlaveXml xml, bool swapPdoAreas) : base(xml, swapPdoAreas)
        {
        }

        public override bool Read()
        {
            var item = Xml.XmlDataItem;
            if (item.Pdos.Count > 0 && item.Datatypes.Count > 0)
            {
                Xml.Features.Add(SyvoLioSlaveXml.EFeature.ESlotModuleAssignment);
            }
            AddSettingsFeatures();
            return true;
        }

        public override bool IsActivated()
        {
            return FixedPdosOrPdosChanged();
        }

        public override bool Activate()
        {
            return ActivatePdos();
        }

        public override void EnsureSlotModData()
        {
            // Slots and modules depend on the XML only and are shared by all slaves of its type.
            var item = Xml.XmlDataItem;
            var cache = SyvoLioSlaveXml.XmlSlotModCache.Instance;
            var slotMod = cache.GetSlotMod(item.Type);
            if (slotMod == null)
            {
                slotMod = new SyvoLioSlaveXml.XmlSlotModCache.SlotModEntry
                {
                    Slots = BuildSlots(item),
                    Modules = BuildModules(item)
                };
                cache.Set(item.Type, slotMod);
            }

            var slotModData = Xml.SlotModData;
            slotModData.Slots = slotMod.Slots.AsReadOnly();
            slotModData.Modules = slotMod.Modules.AsReadOnly();
            foreach (var slot in slotMod.Slots)
            {
                var moduleEntry = FindModuleEntryOfSlot(slot.Index);
                if (moduleEntry != null)
                {
                    slotModData.Pairs[slot] = moduleEntry;
                }
            }
        }

        private static List<SyvoLioSlaveXml.Slot> BuildSlots(SyvoLioSlaveXml.XmlRepository.XmlItem item)
        {
            var slots = new List<SyvoLioSlaveXml.Slot>();
            foreach (var xmlPdo in item.Pdos.OrderBy(p => p.Index & 0x1FF))
            {
                uint slotIndex = (xmlPdo.Index & 0x1FF) + 1;
                if (slots.Any(s => s.Index == slotIndex))
                    continue;

                slots.Add(new SyvoLioSlaveXml.Slot { Data = xmlPdo, Index = slotIndex, Name = xmlPdo.Name });
            }
            return slots;
        }

        private static List<SyvoLioSlaveXml.Module> BuildModules(SyvoLioSlaveXml.XmlRepository.XmlItem item)
        {
            var modules = new List<SyvoLioSlaveXml.Module>();
            var directions = new[]
            {
                SyvoLioSlaveXml.XmlRepository.Datatype.EDirection.Input,
                SyvoLioSlaveXml.XmlRepository.Datatype.EDirection.Output,
                SyvoLioSlaveXml.XmlRepository.Datatype.EDirection.InOut
            };

            foreach (var direction in directions)
            {
                var moduleEntries = item.Datatypes.Where(d => d.Direction == direction).Select(d => new SyvoLioSlaveXml.ModuleEntry
                {
                    Data = d,
                    Name = string.IsNullOrEmpty(d.Description) ? d.DataType : d.Description,
                    Values = new[] { d.DataType, (d.ByteSize * 8).ToString() }
                }).ToList();

                if (moduleEntries.Count > 0)
                {
                    modules.Add(new SyvoLioSlaveXml.Module { Name = direction.ToString(), ModuleEntries = moduleEntries.AsReadOnly() });
                }
            }
            return modules;
        }

        /// <summary>
        /// The module entry of the data type of the first variable in the input, else the output
        /// PDO of the slot in the configuration; null when there is none or no module has it.
        /// </summary>
        private SyvoLioSlaveXml.ModuleEntry FindModuleEntryOfSlot(uint slotIndex)
        {
            var pdosData = Xml.Slave.PdosData;
            foreach (var isInput in new[] { true, false })
            {
                var pdos = isInput ? pdosData.InputPdos : pdosData.OutputPdos;
                uint pdoIndex = (isInput ? 0x1A00u : 0x1600u) + slotIndex - 1;
                var pdo = pdos == null ? null : pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null || pdo.PdoEntries == null)
                    continue;

                var variable = pdo.PdoEntries.FirstOrDefault(e => !string.IsNullOrEmpty(e.Datatype));
                if (variable == null)
                    continue;

                var moduleEntry = Xml.FindXmlModuleEntry(Xml.Slave, variable.Datatype, isInput != SwapPdoAreas);
                if (moduleEntry != null)
                    return moduleEntry;
            }
            return null;
        }
    }
}
