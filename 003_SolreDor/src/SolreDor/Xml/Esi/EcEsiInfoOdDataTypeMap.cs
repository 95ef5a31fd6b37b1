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
using SolreDor;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoOdDataTypeMap
    {
        public void Add(object p0)
        {
            throw new NotImplementedException();
        }
        public bool ContainsKey(string p0)
        {
            throw new NotImplementedException();
        }
        public int Count { get; set; }
        public IEnumerable<EcEsiInfoOdDataType> Entries { get; set; }
        public void Remove(EcEsiInfoOdDataType p0)
        {
            throw new NotImplementedException();
        }
        public bool TryGetValue(string p0, out EcEsiInfoOdDataType p1)
        {
            throw new NotImplementedException();
        }
    }
}
