using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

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
