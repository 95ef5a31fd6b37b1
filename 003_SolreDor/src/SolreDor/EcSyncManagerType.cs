namespace SolreDor
{
    /// <summary>
    /// The process data sync managers a PDO of a slave description XML can be assigned to.
    /// </summary>
    internal enum EcSyncManagerType
    {
        ProcessDataInput, ProcessDataOutput
    }
}
