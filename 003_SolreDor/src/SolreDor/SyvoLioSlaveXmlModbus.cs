using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// Slave description XML of a Modbus slave: the entries are its general settings, whose values
    /// make up the fixed PDOs; the PDOs of the XML are added to the configuration with one variable
    /// for each data type of the XML (inputs in 0x1A00, outputs in 0x1600).
    /// </summary>
    internal class SyvoLioSlaveXmlModbus : SyvoLioSlaveXml.SyvoLioSlaveXmlImpl
    {
        private readonly SyvoLioSlaveXml _xml;
        private readonly bool _swapPdoAreas;

        public SyvoLioSlaveXmlModbus(SyvoLioSlaveXml xml) : this(xml, false)
        {
        }

        /// <param name="swapPdoAreas">true for a gateway, whose inputs are the outputs of the other side.</param>
        protected SyvoLioSlaveXmlModbus(SyvoLioSlaveXml xml, bool swapPdoAreas)
        {
            _xml = xml;
            _swapPdoAreas = swapPdoAreas;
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

            // Only PDOs not yet in the configuration are added, so variables the user changed stay.
            var pdos = new List<EcPdo>();
            _xml.BuildPdos(item, pdos);
            _xml.AddDataTypeVariables(item, item.Datatypes, pdos, _swapPdoAreas);
            _xml.AddPdos(item, pdos);
            _xml.Slave.PdosData.Read();
            return true;
        }
    }
}
