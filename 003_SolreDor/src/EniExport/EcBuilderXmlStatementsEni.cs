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
    internal static class EcBuilderXmlStatementsEni
    {
        public static string XDevBacktoinitTimeout { get; set; }
        public static string XDevBacktosafeopTimeout { get; set; }
        public static string XDevCheckProductCode { get; set; }
        public static string XDevCheckRevisionNo { get; set; }
        public static string XDevCheckSerialnumber { get; set; }
        public static string XDevCheckVendorId { get; set; }
        public static string XDevDataExchangeMode { get; set; }
        public static string XDevIdentificationAdo { get; set; }
        public static string XDevMailboxAccessTimeout { get; set; }
        public static string XDevMailboxInputSize { get; set; }
        public static string XDevMailboxOutputSize { get; set; }
        public static string XDevOverwriteDefRefClockChoice { get; set; }
        public static string XDevPdiWatchdog { get; set; }
        public static string XDevPreopTimeout { get; set; }
        public static string XDevSafeopTimeout { get; set; }
        public static string XDevSmWatchdog { get; set; }
        public static string XDevWatchdogMultiplier { get; set; }
    }
}
