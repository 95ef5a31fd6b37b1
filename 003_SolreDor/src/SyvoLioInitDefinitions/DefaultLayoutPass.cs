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
using SolreDor.Xml.Eni;

namespace SyvoLioInitDefinitions
{
    internal class DefaultLayoutPass : LayoutPassBase
    {
        public DefaultLayoutPass(LayoutContext p0)
        {
            throw new NotImplementedException();
        }
        public static void AddEntries(List<CategoryEntry> p0, object p1, object p2, bool p3)
        {
            throw new NotImplementedException();
        }
        public static object CreateSlotRange(object p0, object p1, bool p2, int p3)
        {
            throw new NotImplementedException();
        }
        public static uint GetAlignment(object p0, object p1, object p2, object p3)
        {
            throw new NotImplementedException();
        }
    }
}
