using System;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Configuration
{
    /// <summary>
    /// Start address and length of one mailbox sync manager as configured for the ENI.
    /// </summary>
    internal class SyncManagerOut
    {
        private uint start;
        private uint length;

        /// <summary>Start address.</summary>
        public uint A()
        {
            return start;
        }

        public void A(uint value)
        {
            start = value;
        }

        /// <summary>Length in bytes.</summary>
        public uint a()
        {
            return length;
        }

        public void a(uint value)
        {
            length = value;
        }
    }
}
