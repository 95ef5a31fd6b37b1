namespace SolreDor
{
    /// <summary>
    /// Slave description XML of an EtherCAT gateway: as an EtherCAT slave; the variables passed
    /// through the gateway are assigned by the user from the data types of the XML (GetDataTypes).
    /// </summary>
    internal class SyvoLioSlaveXmlEtherCatGateway : SyvoLioSlaveXmlEtherCat
    {
        public SyvoLioSlaveXmlEtherCatGateway(SyvoLioSlaveXml xml) : base(xml)
        {
        }

        public override bool Read()
        {
            base.Read();
            if (Xml.XmlDataItem.Datatypes.Count > 0)
            {
                Xml.Features.Add(SyvoLioSlaveXml.EFeature.ECustomAssignment);
            }
            return true;
        }
    }
}
