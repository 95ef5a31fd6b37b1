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
using SyvoLioInitDefinitions;

namespace SolreDor.Source.Utils
{
    internal static class EcEsiTokenConstants
    {
        public static string EcTokenControlByte { get; set; }
        public static string EcTokenDefaultSize { get; set; }
        public static string EcTokenDevSyncUnit { get; set; }
        public static string EcTokenEnable { get; set; }
        public static string EcTokenInputs { get; set; }
        public static string EcTokenMailboxIn { get; set; }
        public static string EcTokenMailboxOut { get; set; }
        public static string EcTokenManagerInfos { get; set; }
        public static string EcTokenMaxSize { get; set; }
        public static string EcTokenMinSize { get; set; }
        public static string EcTokenOpOnly { get; set; }
        public static string EcTokenOutputs { get; set; }
        public static string EcTokenSeparateFrame { get; set; }
        public static string EcTokenSeparateSu { get; set; }
        public static string EcTokenStartAddress { get; set; }
        public static string EcTokenVirtual { get; set; }
    }
}
