using System.Collections.Generic;

namespace SolreDor
{
    /// <summary>
    /// A fixed PDO of a slave description XML: the data written to one object (index, sub index),
    /// built from the values of the settings entries it refers to.
    /// </summary>
    internal class EcFixedPdo
    {
        public uint Index { get; set; }
        public uint SubIndex { get; set; }
        public string Name { get; set; }
        public byte[] Data { get; set; }
        public bool Enabled { get; set; }
        public bool Mandatory { get; set; }
        public uint Kind { get; set; }
        public List<EcFixedPdoFlag> Flags { get; set; }
    }
}
