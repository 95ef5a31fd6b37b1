using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using DraneZa.Logger;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace EniExport
{
    internal class SyncUnitPair2
    {
        public uint A()
        {
            throw new NotImplementedException();
        }
        public void A(int p0)
        {
            throw new NotImplementedException();
        }
        public uint a()
        {
            throw new NotImplementedException();
        }
        public void a(uint p0)
        {
            throw new NotImplementedException();
        }
        public int B()
        {
            throw new NotImplementedException();
        }
        public uint Id { get; set; }
        public object MasterSyncUnitId { get; set; }
        public uint SlaveAddress { get; set; }
        public int SlaveSu { get; set; }
        public uint Su { get; set; }
        public object TaskId { get; set; }
    }
}
