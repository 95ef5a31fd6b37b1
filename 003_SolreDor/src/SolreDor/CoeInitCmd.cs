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
using EniExport;
using Slaves;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    internal class CoeInitCmd
    {
        public bool A()
        {
            throw new NotImplementedException();
        }
        public void A(object p0)
        {
            throw new NotImplementedException();
        }
        public void a(uint p0)
        {
            throw new NotImplementedException();
        }
        public void B(uint p0)
        {
            throw new NotImplementedException();
        }
        public uint b()
        {
            throw new NotImplementedException();
        }
        public void C(uint p0)
        {
            throw new NotImplementedException();
        }
        public uint D()
        {
            throw new NotImplementedException();
        }
        public byte[] d()
        {
            throw new NotImplementedException();
        }
        public string E()
        {
            throw new NotImplementedException();
        }
        public uint G()
        {
            throw new NotImplementedException();
        }
    }
}
