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
using SyvoLioInitDefinitions;

namespace SolreDor.Xml.Eni
{
    internal static class SyvoLioFileStrings
    {
        public static int EncodingISO88591 { get; set; }
        public static int EncodinUTF8 { get; set; }
        public static string HttpW3OrgXmlSchemaInstance { get; set; }
        public static object LogCategoryEniFile { get; set; }
        public static string XmlAttribNoNamespaceSchemaLocation { get; set; }
        public static string XmlAttribXmlns { get; set; }
        public static string XmlLabelCommentCData { get; set; }
        public static string XmlLabelConfig { get; set; }
        public static string XmlLabelCycleTime { get; set; }
        public static string XmlLabelCycleTime0 { get; set; }
        public static string XmlLabelCycleTime1 { get; set; }
        public static string XmlLabelCyclicFrame { get; set; }
        public static string XmlLabelCyclicTask { get; set; }
        public static string XmlLabelDc { get; set; }
        public static string XmlLabelEni { get; set; }
        public static string XmlLabelGroupMemberCnt { get; set; }
        public static string XmlLabelHotConnect { get; set; }
        public static string XmlLabelIdentifyInitCommand { get; set; }
        public static string XmlLabelName { get; set; }
        public static string XmlLabelPotentialReferenceClock { get; set; }
        public static string XmlLabelPriority { get; set; }
        public static string XmlLabelReferenceClock { get; set; }
        public static string XmlLabelShiftTime { get; set; }
        public static string XmlLabelTaskId { get; set; }
        public static string XmlValFalse { get; set; }
        public static string XmlValNoNamespaceSchemaLocation { get; set; }
        public static string XmlValTrue { get; set; }
        public static string XmlValXmlns { get; set; }
        public static string XmlValXmlnsXsi { get; set; }
    }
}
