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
    internal static class EcDbcXmlStatementsAdditional
    {
        public static string XDevEntrySu { get; set; }
        public static string XDevEntrySu1 { get; set; }
        public static string XDevSmuWdMultiplier2 { get; set; }
        public static string XDevTraceVarSizeInBits { get; set; }
        public static string XGenPdoIndex { get; set; }
        public static string XGroupPdiOutOffset { get; set; }
        public static string XGroupTaskId { get; set; }
        public static string XGwObjSi { get; set; }
        public static string XGwValue { get; set; }
        public static string XModIdent { get; set; }
        public static string XPdoEntryIndex { get; set; }
        public static string XPdoExclAlturnativeIndex { get; set; }
        public static string XSyncUnitPairSmuId { get; set; }
        public static string XVal { get; set; }
    }
}
