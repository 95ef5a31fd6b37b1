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
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace EniExport
{
    internal class FrameGroup
    {
        public DcConfig Anchor { get; set; }
        public List<object> Entries()
        {
            throw new NotImplementedException();
        }
        public uint Key { get; set; }
        public List<EntryRef> Links { get; set; }
        public object LookupKey(SortOrder p0)
        {
            throw new NotImplementedException();
        }
        public object Owner()
        {
            throw new NotImplementedException();
        }
        public List<CategoryEntry> Records { get; set; }
        public IEnumerable<LayoutItem> Tags { get; set; }
    }
}
