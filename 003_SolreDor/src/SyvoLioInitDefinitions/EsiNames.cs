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
    internal static class EsiNames
    {
        /// <summary>The string table of the library (App.Strings.StringTable) under this name.</summary>
        internal class StringTable : App.Strings.StringTable { }
    }
}
