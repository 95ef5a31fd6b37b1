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
    internal class AoeCommandSource
    {
        public string Comment { get; set; }
        public byte[] Data { get; set; }
        public uint DataLength { get; set; }
        public bool Fixed { get; set; }
        public List<ResultCode> Transitions { get; set; } = new List<ResultCode>();
    }
}
