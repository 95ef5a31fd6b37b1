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
    internal class EcPdo
    {
        public EcPdo(object p0)
        {
            throw new NotImplementedException();
        }
        public object Direction { get; set; }
        public List<object> Entries { get; set; }
        public uint Index { get; set; }
        public bool IsFixed { get; set; }
        public bool? IsMandatory { get; set; }
        public bool? IsVirtual { get; set; }
        public string Name { get; set; }
        public uint SyncManager { get; set; }
        public object SyncUnit { get; set; }
        public void UpdateOffsets()
        {
            throw new NotImplementedException();
        }
    }
}
