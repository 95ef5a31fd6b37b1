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
    internal static class EcXmlTags
    {
        public static string AddrAliasOffset { get; set; }
        public static string AddrProcessDataInOffset { get; set; }
        public static string AddrWatchdogDivider { get; set; }
        public static string Comment { get; set; }
        public static string CyclicTaskOffset { get; set; }
        public static string IdentificationValue { get; set; }
        public static string IsInput { get; set; }
        public static string Name { get; set; }
        public static string TaskId { get; set; }
        public static string TerminalAddressList { get; set; }
        public static string Type { get; set; }
    }
}
