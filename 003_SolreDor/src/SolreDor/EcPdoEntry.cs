namespace SolreDor
{
    /// <summary>
    /// One entry (variable) of an <see cref="EcPdo"/>. An entry with index 0 and no name is a gap.
    /// </summary>
    internal class EcPdoEntry
    {
        public uint Index { get; set; }
        public uint SubIndex { get; set; }
        public string Name { get; set; }

        /// <summary>The name the variable is shown with; null when it has none of its own.</summary>
        public string DisplayName { get; set; }

        public string DataType { get; set; }
        public uint BitLen { get; set; }

        /// <summary>Bit offset of the entry in its PDO (set by <see cref="EcPdo.UpdateOffsets"/>).</summary>
        public uint BitOffset { get; set; }

        public object Value { get; set; }
        public string DefaultValue { get; set; }
        public string Access { get; set; }
    }
}
