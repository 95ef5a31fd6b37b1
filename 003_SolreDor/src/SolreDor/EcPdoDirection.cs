namespace SolreDor
{
    /// <summary>
    /// Direction of a PDO of a slave description XML: Input is a TxPDO (0x1Axx), Output an RxPDO (0x16xx).
    /// </summary>
    internal enum EcPdoDirection
    {
        Input, Output
    }
}
