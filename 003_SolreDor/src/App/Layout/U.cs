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
    internal class U
    {
        public IEnumerable<EcPdoBase> A()
        {
            throw new NotImplementedException();
        }
        public void A(object p0)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<EcPdoBase> a()
        {
            throw new NotImplementedException();
        }
        public void a(List<Pdo2> p0)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<CoeInitCommand> B()
        {
            throw new NotImplementedException();
        }
        public object b()
        {
            throw new NotImplementedException();
        }
        public int cws { get; set; }
    }
}
