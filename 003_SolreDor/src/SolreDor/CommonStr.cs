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
    internal static class CommonStr
    {
        public static string debugDataMissing { get; set; }
        public static object debugSlaveMissing { get; set; }
        public static object debugXmlNonEmpty { get; set; }
        public static string empty { get; set; }
        public static string listSlotModulePair { get; set; }
    }
}
