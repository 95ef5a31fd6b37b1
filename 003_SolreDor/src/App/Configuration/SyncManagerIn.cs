using System;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Configuration
{
    /// <summary>
    /// Start address and length of one mailbox sync manager as configured for the ENI.
    /// </summary>
    internal class SyncManagerIn
    {
        private uint start;
        private uint length;
        private uint? pollTime;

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

        /// <summary>Polling time of the input mailbox, null when it is not polled.</summary>
        public uint? PollTime()
        {
            return pollTime;
        }

        public void A(uint? value)
        {
            pollTime = value;
        }
    }
}
