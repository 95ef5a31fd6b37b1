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
    internal class AliasVariableSource
    {
        public void A(object p0)
        {
            throw new NotImplementedException();
        }
        public void a(object p0)
        {
            throw new NotImplementedException();
        }
        public void B(uint p0)
        {
            throw new NotImplementedException();
        }
        public void b(uint p0)
        {
            throw new NotImplementedException();
        }
        public object BitLength { get; set; }
        public void C(uint p0)
        {
            throw new NotImplementedException();
        }
        public string Comment { get; set; }
        public bool IsInput { get; set; }
        public string Name { get; set; }
        public object PdoEntryIndex { get; set; }
        public object PdoEntrySubIndex { get; set; }
        public object PdoIndex { get; set; }
        public object SourcePdoEntrySubIndex { get; set; }
    }
}
