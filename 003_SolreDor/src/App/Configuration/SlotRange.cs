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
using LogLevel = App.Options.LogLevel;

namespace App.Configuration
{
    internal class SlotRange
    {
        public SlotRange(LayoutItem p0, int p1)
        {
            throw new NotImplementedException();
        }
        public object A()
        {
            throw new NotImplementedException();
        }
        public uint A(object p0)
        {
            throw new NotImplementedException();
        }
        public uint A(LogLevel p0, int p1)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<Pdo2> a()
        {
            throw new NotImplementedException();
        }
        public bool a(int p0)
        {
            throw new NotImplementedException();
        }
        public object B()
        {
            throw new NotImplementedException();
        }
        public object b()
        {
            throw new NotImplementedException();
        }
        public uint BitLength { get; set; }
        public uint BitOffset { get; set; }
        public object C()
        {
            throw new NotImplementedException();
        }
        public uint c()
        {
            throw new NotImplementedException();
        }
        public uint D()
        {
            throw new NotImplementedException();
        }
        public object Direction { get; set; }
        public uint e()
        {
            throw new NotImplementedException();
        }
        public uint EntryBitLength { get; set; }
        public bool IsReferenced { get; set; }
        public object Item { get; set; }
        public List<Pdo2> Pdos { get; set; }
        public object Settings { get; set; }
    }
}
