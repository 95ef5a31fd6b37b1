using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// Slave description XML of an EtherCAT slave: the entries are its general settings, whose
    /// values make up the fixed PDOs, and the PDOs of the XML are added to its configuration.
    /// </summary>
    internal class SyvoLioSlaveXmlEtherCat : SyvoLioSlaveXml.SyvoLioSlaveXmlImpl
    {
        private readonly SyvoLioSlaveXml _xml;

        public SyvoLioSlaveXmlEtherCat(SyvoLioSlaveXml xml)
        {
            _xml = xml;
        }

        protected SyvoLioSlaveXml Xml
        {
            get { return _xml; }
        }

        public override bool Read()
        {
            var item = _xml.XmlDataItem;
            if (item.Entries.Any(e => e.IsVisible))
            {
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.EGeneralSettings);
            }
            if (item.Fixpdos.Enabled)
            {
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.EFixedPdos);
            }
            if (item.Pdos.Count > 0)
            {
                _xml.Features.Add(SyvoLioSlaveXml.EFeature.ERenamePdos);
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
    }
}
