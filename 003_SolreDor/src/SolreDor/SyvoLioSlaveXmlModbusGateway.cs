namespace SolreDor
{
    /// <summary>
    /// Slave description XML of a Modbus gateway: as a Modbus slave, with the input and output
    /// PDO areas swapped (the Modbus inputs are outputs of the gateway).
    /// </summary>
    internal class SyvoLioSlaveXmlModbusGateway : SyvoLioSlaveXmlModbus
    {
        public SyvoLioSlaveXmlModbusGateway(SyvoLioSlaveXml xml) : base(xml, true)
        {
        }
    }
}
