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
    internal class ModuleType
    {
        public object a()
        {
            throw new NotImplementedException();
        }
        public string D()
        {
            throw new NotImplementedException();
        }
        public List<Pdo2> d()
        {
            throw new NotImplementedException();
        }
        public List<Pdo2> E()
        {
            throw new NotImplementedException();
        }
        public List<CoeInitCommand> F()
        {
            throw new NotImplementedException();
        }
        public EcEsiInfoProfile f()
        {
            throw new NotImplementedException();
        }
    }
}
