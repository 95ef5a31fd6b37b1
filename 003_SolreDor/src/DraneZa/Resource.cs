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
    internal static class Resource
    {
        public static int ARR_OF { get; set; }
        public static string BIT_1 { get; set; }
        public static string BIT_2 { get; set; }
        public static string BIT_3 { get; set; }
        public static string BIT_4 { get; set; }
        public static string BIT_5 { get; set; }
        public static string BIT_6 { get; set; }
        public static string BIT_7 { get; set; }
        public static string BIT_8 { get; set; }
        public static string BITARR_16 { get; set; }
        public static string BITARR_32 { get; set; }
        public static string BITARR_8 { get; set; }
        public static string BOOLEAN { get; set; }
        public static int BRACKET_CLOSE { get; set; }
        public static string BYTE { get; set; }
        public static string DWORD { get; set; }
        public static string ESIError_MalformedHex { get; set; }
        public static string ESIError_MissingMandatoryAttr { get; set; }
        public static object INT_PAR_NULL { get; set; }
        public static string INTEGER_16 { get; set; }
        public static string INTEGER_24 { get; set; }
        public static string INTEGER_32 { get; set; }
        public static string INTEGER_40 { get; set; }
        public static string INTEGER_48 { get; set; }
        public static string INTEGER_56 { get; set; }
        public static string INTEGER_64 { get; set; }
        public static string INTEGER_8 { get; set; }
        public static int OCTETSTRING { get; set; }
        public static string REAL_32 { get; set; }
        public static string REAL_64 { get; set; }
        public static string SOE_DT_UNKNOWN { get; set; }
        public static string SOE_FLAGS_RO { get; set; }
        public static string SOE_FLAGS_RW { get; set; }
        public static string SOE_FLAGS_UNKNOWN { get; set; }
        public static string SOE_FLAGS_WO { get; set; }
        public static int UNICODESTRING { get; set; }
        public static string UNSIGNED_16 { get; set; }
        public static string UNSIGNED_24 { get; set; }
        public static string UNSIGNED_32 { get; set; }
        public static string UNSIGNED_40 { get; set; }
        public static string UNSIGNED_48 { get; set; }
        public static string UNSIGNED_56 { get; set; }
        public static string UNSIGNED_64 { get; set; }
        public static string UNSIGNED_8 { get; set; }
        public static int VISIBLESTRING { get; set; }
        public static string WORD { get; set; }
    }
}
