using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// Slave description XML of a CANopen slave: the entries are its object dictionary settings,
    /// shown in a filter view grouped by object area (the first entry of an 0x100 block heads the
    /// others); their values make up the fixed PDOs. The process data variables are assigned by
    /// the user from the data types of the XML (GetDataTypes).
    /// </summary>
    internal class SyvoLioSlaveXmlCanOpen : SyvoLioSlaveXml.SyvoLioSlaveXmlImpl
    {
        public SyvoLioSlaveXmlCanOpen(SyvoLioSlaveXml xml) : base(xml)
        {
        }

        public override bool Read()
        {
            AddSettingsFeatures(SyvoLioSlaveXml.EFeature.EFilterView);
            if (Xml.XmlDataItem.Datatypes.Count > 0)
            {
                Xml.Features.Add(SyvoLioSlaveXml.EFeature.ECustomAssignment);
            }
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

        public override void EnsureFilterData()
        {
            var filterData = Xml.FilterData;
            var heads = new Dictionary<uint, SyvoLioSlaveXml.Filter>();

            foreach (var entry in Xml.Entries)
            {
                if (!entry.Visible)
                    continue;

                var filter = new SyvoLioSlaveXml.Filter
                {
                    Name = entry.Name,
                    Id = entry.Index,
                    ReadOnly = entry.SubEntries.All(s => s.ReadOnly)
                };
                filter.FilterSettings.Add(entry);

                SyvoLioSlaveXml.Filter head;
                if (heads.TryGetValue(entry.Index & 0xFF00, out head))
                {
                    filter.ParentId = head.Id;
                    head.FilterChildrenCollection.Add(filter);
                }
                else
                {
                    heads.Add(entry.Index & 0xFF00, filter);
                    filterData.NoParentCollection.Add(filter);
                }
                filterData.FilterCollection.Add(filter);
            }
        }
    }
}
