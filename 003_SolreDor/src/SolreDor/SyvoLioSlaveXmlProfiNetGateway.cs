namespace SolreDor
{
    /// <summary>
    /// Slave description XML of a PROFINET gateway: as a PROFINET slave, with the input and
    /// output PDO areas swapped (an input module of the PROFINET side is an output of the gateway).
    /// </summary>
    internal class SyvoLioSlaveXmlProfiNetGateway : SyvoLioSlaveXmlProfiNet
    {
        public SyvoLioSlaveXmlProfiNetGateway(SyvoLioSlaveXml xml) : base(xml, true)
        {
        }
    }
}
