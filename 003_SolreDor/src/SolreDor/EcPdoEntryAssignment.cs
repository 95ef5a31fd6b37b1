namespace SolreDor
{
    /// <summary>
    /// Names one entry of one PDO: the PDO index and the entry's index and sub index.
    /// </summary>
    internal class EcPdoEntryAssignment
    {
        public uint PdoIndex { get; set; }
        public uint EntryIndex { get; set; }
        public uint EntrySubIndex { get; set; }
    }
}
