using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Configuration;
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

namespace App.Layout
{
    internal class Bucket
    {
        public Bucket(Delegate p0, object p1)
        {
            throw new NotImplementedException();
        }
        public uint A()
        {
            throw new NotImplementedException();
        }
        public void A(uint p0)
        {
            throw new NotImplementedException();
        }
        public object a()
        {
            throw new NotImplementedException();
        }
        public void a(int p0)
        {
            throw new NotImplementedException();
        }
        public int B()
        {
            throw new NotImplementedException();
        }
        public uint b()
        {
            throw new NotImplementedException();
        }
        public uint BitSize { get; set; }
        public List<CategoryEntry> c()
        {
            throw new NotImplementedException();
        }
        public object Category()
        {
            throw new NotImplementedException();
        }
        public object Entries { get; set; }
        public int GroupLength { get; set; }
        public uint Offset { get; set; }
        public object Priority { get; set; }
        public void SetLength(uint p0)
        {
            throw new NotImplementedException();
        }
        public void SetSize(object p0)
        {
            throw new NotImplementedException();
        }
        public int Size()
        {
            throw new NotImplementedException();
        }
        public uint StartOffset()
        {
            throw new NotImplementedException();
        }
    }
}
