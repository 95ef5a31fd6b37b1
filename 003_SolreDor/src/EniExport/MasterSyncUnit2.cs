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
    internal class MasterSyncUnit2
    {
        public int A()
        {
            throw new NotImplementedException();
        }
        public void A(object p0)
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
        public bool B()
        {
            throw new NotImplementedException();
        }
        public void B(uint p0)
        {
            throw new NotImplementedException();
        }
        public byte b()
        {
            throw new NotImplementedException();
        }
        public byte C()
        {
            throw new NotImplementedException();
        }
        public object c()
        {
            throw new NotImplementedException();
        }
        public int D()
        {
            throw new NotImplementedException();
        }
        public object Id { get; set; }
        public bool IsSmuRegEnabled()
        {
            throw new NotImplementedException();
        }
        public string Name { get; set; }
        public uint ReservedSyncUnitInputOffset { get; set; }
        public uint ReservedSyncUnitOutputOffset { get; set; }
        public bool ReservedSyncUnitSignLen { get; set; }
        public object SmuWatchdogDivider { get; set; }
        public object SmuWatchdogTime { get; set; }
        public ushort Su { get; set; }
        public string Task { get; set; }
        public string TaskId { get; set; }
    }
}
