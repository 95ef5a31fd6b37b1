namespace SolreDor
{
    /// <summary>
    /// Slave description XML of an EtherCAT slave: the entries are its general settings, whose
    /// values make up the fixed PDOs, and the PDOs of the XML are added to its configuration.
    /// </summary>
    internal class SyvoLioSlaveXmlEtherCat : SyvoLioSlaveXml.SyvoLioSlaveXmlImpl
    {
        public SyvoLioSlaveXmlEtherCat(SyvoLioSlaveXml xml) : base(xml)
        {
        }

        public override bool Read()
        {
            AddSettingsFeatures();
            if (Xml.XmlDataItem.Pdos.Count > 0)
            {
                Xml.Features.Add(SyvoLioSlaveXml.EFeature.ERenamePdos);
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
    }
}
