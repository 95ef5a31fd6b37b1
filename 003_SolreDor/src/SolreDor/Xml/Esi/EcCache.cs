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
    internal class EcCache
    {
        public EcCache(int p0)
        {
            throw new NotImplementedException();
        }
        public void Add(object p0)
        {
            throw new NotImplementedException();
        }
        public void Clear()
        {
            throw new NotImplementedException();
        }
        public IEntry Find(object p0)
        {
            throw new NotImplementedException();
        }
        public interface IEntry
        {
        }
    }
}
