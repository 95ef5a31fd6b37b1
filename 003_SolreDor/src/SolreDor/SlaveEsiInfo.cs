using System;

namespace SolreDor
{
    /// <summary>
    /// Vendor side of a slave's identity: the vendor id and name and the ESI file the slave was
    /// created from.
    /// </summary>
    internal class SlaveEsiInfo
    {
        public string EsiFileName { get; set; }
        public uint Id { get; set; }
        public string Name { get; set; }

        /// <summary>Same value as <see cref="Id"/>.</summary>
        public uint VendorId { get { return this.Id; } }

        /// <summary>Vendor id.</summary>
        public uint A()
        {
            return this.Id;
        }

        /// <summary>ESI file the slave was created from.</summary>
        public string B()
        {
            return this.EsiFileName;
        }

        public void a(string esiFileName)
        {
            this.EsiFileName = esiFileName;
        }

        public void A(uint vendorId)
        {
            this.Id = vendorId;
        }

        public void A(string vendorName)
        {
            this.Name = vendorName;
        }
    }
}
