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
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using SlaveInfo = EniExport.SlaveInfo;

namespace SolreDor.Xml.Eni
{
    internal class EsiLoader
    {
        public EsiLoader(SyvoLioFile p0)
        {
            throw new NotImplementedException();
        }
        public bool Read(Stream p0)
        {
            throw new NotImplementedException();
        }
        public void SetErrorEsiInfoHandling(bool p0)
        {
            throw new NotImplementedException();
        }
        public void SetImportFormat(SyvoLioImport.EFormat p0)
        {
            throw new NotImplementedException();
        }
        public List<SlaveInfo> Slaves()
        {
            throw new NotImplementedException();
        }
    }
}
