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
    internal class DcOpModeRecord
    {
        public string A()
        {
            throw new NotImplementedException();
        }
        public void A(List<DcOpModeRecord.ajs> p0)
        {
            throw new NotImplementedException();
        }
        public string a()
        {
            throw new NotImplementedException();
        }
        public void a(object p0)
        {
            throw new NotImplementedException();
        }
        public byte B()
        {
            throw new NotImplementedException();
        }
        public void B(int? p0)
        {
            throw new NotImplementedException();
        }
        public byte b()
        {
            throw new NotImplementedException();
        }
        public int? C()
        {
            throw new NotImplementedException();
        }
        public uint c()
        {
            throw new NotImplementedException();
        }
        public uint CycleTimeSync0 { get; set; }
        public int? D()
        {
            throw new NotImplementedException();
        }
        public int E()
        {
            throw new NotImplementedException();
        }
        public int? e()
        {
            throw new NotImplementedException();
        }
        public uint F()
        {
            throw new NotImplementedException();
        }
        public int? f()
        {
            throw new NotImplementedException();
        }
        public int? FactorCycleTimeSync0 { get; set; }
        public int g()
        {
            throw new NotImplementedException();
        }
        public List<object> H()
        {
            throw new NotImplementedException();
        }
        public bool h()
        {
            throw new NotImplementedException();
        }
        public bool I()
        {
            throw new NotImplementedException();
        }
        public bool i()
        {
            throw new NotImplementedException();
        }
        public bool J()
        {
            throw new NotImplementedException();
        }
        public bool j()
        {
            throw new NotImplementedException();
        }
        public bool K()
        {
            throw new NotImplementedException();
        }
        public string Name { get; set; }
        public int RegLatch { get; set; }
        public int RegSyncControl { get; set; }
        public uint ShiftTimeSync0 { get; set; }
        public uint ShiftTimeSync1 { get; set; }
        public class SmAssignment
        {
            public IEnumerable<DcOpModeRecord.SmAssignment.PdoReference> Pdos { get; set; }
            public uint SyncManager { get; set; }
            public class PdoReference
            {
                public uint Index { get; set; }
                public object RepeatCount { get; set; }
            }
        }
        public class ajs
        {
        }
    }
}
