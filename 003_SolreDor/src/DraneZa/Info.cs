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
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace DraneZa
{
    internal static class Info
    {
        public static string Disabled { get; set; }
        public static string Enabled { get; set; }
        public static string False { get; set; }
        public static string MdpDeactivated { get; set; }
        public static string MdpDownloadSlotConfiguration { get; set; }
        public static string MdpDownloadSlotConfigurationSlotAndModulePdo { get; set; }
        public static string MdpDownloadSlotConfigurationSlotOnly { get; set; }
        public static string MdpGateway { get; set; }
        public static string MdpHeader { get; set; }
        public static string MdpObject8000 { get; set; }
        public static string True { get; set; }
    }
}
