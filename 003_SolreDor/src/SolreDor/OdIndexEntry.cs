namespace SolreDor
{
    /// <summary>
    /// Object of the module object dictionary: tells whether its index moves with the slot or with
    /// the slot group a module is plugged into.
    /// </summary>
    internal class OdIndexEntry
    {
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotGroup { get; set; }
    }
}
