using System.Collections.Generic;

namespace SolreDor
{
    /// <summary>
    /// Slave description XML of a Modbus slave: the entries are its general settings, whose values
    /// make up the fixed PDOs; the PDOs of the XML are added to the configuration with one variable
    /// for each data type of the XML (inputs in 0x1A00, outputs in 0x1600).
    /// </summary>
    internal class SyvoLioSlaveXmlModbus : SyvoLioSlaveXml.SyvoLioSlaveXmlImpl
    {
        public SyvoLioSlaveXmlModbus(SyvoLioSlaveXml xml) : base(xml)
        {
        }

        protected SyvoLioSlaveXmlModbus(SyvoLioSlaveXml xml, bool swapPdoAreas) : base(xml, swapPdoAreas)
        {
        }

        public override bool Read()
        {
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

        protected override void AddXmlPdos(SyvoLioSlaveXml.XmlRepository.XmlItem item)
        {
            // Only PDOs not yet in the configuration are added, so variables the user changed stay.
            var pdos = new List<EcPdo>();
            Xml.BuildPdos(item, pdos);
            Xml.AddDataTypeVariables(item, item.Datatypes, pdos, SwapPdoAreas);
            Xml.AddPdos(item, pdos);
        }
    }
}
