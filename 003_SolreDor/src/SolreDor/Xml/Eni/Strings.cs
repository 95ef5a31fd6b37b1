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
    internal static class Strings
    {
        public static object BaseXmlParser_ISerializationInfoObjectMustNotBeNull { get; set; }
        public static object BaseXmlParser_XmlWriterToStreamMustNotBeNull { get; set; }
        public static string SyvoLioFile_GenerateXml_CreateEngineVersionComment { get; set; }
        public static string SyvoLioFile_GenerateXml_CreateEngineVersionCommentMinialInfo { get; set; }
        public static object SyvoLioFile_Save_FilenameVarialbeIsInvalid { get; set; }
    }
}
