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
    internal static class EcGlobalStatements
    {
        public static string ABitLen { get; set; }
        public static string AIdn { get; set; }
        public static string AIndex { get; set; }
        public static string ASubIndex { get; set; }
        public static string ATransition { get; set; }
        public static string CDevCommentAddr { get; set; }
        public static string CDevCommentEnd { get; set; }
        public static string CDevCommentType { get; set; }
        public static object SInput { get; set; }
    }
}
