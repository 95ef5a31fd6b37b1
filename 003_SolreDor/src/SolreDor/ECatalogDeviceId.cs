namespace SolreDor
{
    /// <summary>
    /// Ids of the catalogue devices that stand for a PROFIBUS slave.
    /// </summary>
    internal static class ECatalogDeviceId
    {
        // slave terminal on the PROFIBUS, its modules are generated
        public const string EEl6731 = "EL6731-0010";
        // slave described by a GSD file
        public const string EEl6731GsdSlave = "GSD";
    }
}
