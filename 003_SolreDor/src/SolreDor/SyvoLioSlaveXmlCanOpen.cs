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
        private readonly SyvoLioSlaveXml _xml;

        public SyvoLioSlaveXmlCanOpen(SyvoLioSlaveXml xml)
        {
            _xml = xml;
        }

        public override bool Read()
        {
            var item = _xml.XmlDataItem;
            if (item.Entries.Any(e => e.IsVisible))
            {
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.EGeneralSettings);
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.EFilterView);
            }
            if (item.Fixpdos.Enabled)
            {
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.EFixedPdos);
            }
            if (item.Datatypes.Count > 0)
            {
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.ECustomAssignment);
            }
            return true;
        }

        public override bool IsActivated()
        {
            var item = _xml.XmlDataItem;
            return (item.Fixpdos.Enabled && _xml.FixedPdosChanged(item)) || _xml.HasMissingPdos(item);
        }

        public override bool Activate()
        {
            var item = _xml.XmlDataItem;
            if (item.Fixpdos.Enabled)
            {
                _xml.UpdateFromXmlDataItem(item);
            }
            _xml.UpdatePdos(item);
            _xml.Slave.PdosData.Read();
            return true;
        }

        public override void EnsureFilterData()
        {
            var filterData = _xml.FilterData;
            var heads = new Dictionary<uint, SyvoLioSlaveXml.Filter>();

            foreach (var entry in _xml.Entries)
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
