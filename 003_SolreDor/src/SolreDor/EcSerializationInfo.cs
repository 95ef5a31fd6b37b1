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
    internal class EcSerializationInfo : IEcSerializationInfo
    {
        public string GetLanguageTag()
        {
            throw new NotImplementedException();
        }
        public string GetSlaveType()
        {
            throw new NotImplementedException();
        }
        public string GetXmlSource()
        {
            throw new NotImplementedException();
        }
        public void ReportError(string msg, string data)
        {
            throw new NotImplementedException();
        }
        public string CurrentXmlSource { get; set; }
        public LayoutContext DeviceConfiguration { get; set; }
        public static object EFileType { get; set; }
        public object FileType { get; set; }
        public string LanguageTag { get; set; }
        public LayoutItem SlaveConfiguration { get; set; }
    }
}
