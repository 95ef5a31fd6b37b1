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

namespace App.Options
{
    internal class ModuleListing : IEnumerable<ModuleInfo>
    {
        public ModuleListing(string p0)
        {
            throw new NotImplementedException();
        }
        public void A(EcSerializationInfo p0)
        {
            throw new NotImplementedException();
        }
        public void AddRange(ModuleListing p0)
        {
            throw new NotImplementedException();
        }
        public void Clear()
        {
            throw new NotImplementedException();
        }
        public int Count { get; set; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<ModuleInfo> GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }
}
