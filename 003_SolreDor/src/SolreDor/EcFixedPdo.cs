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
    internal class EcFixedPdo
    {
        public byte[] Data { get; set; }
        public bool Enabled { get; set; }
        public List<EcFixedPdoFlag> Flags { get; set; }
        public uint Index { get; set; }
        public uint Kind { get; set; }
        public bool Mandatory { get; set; }
        public string Name { get; set; }
        public uint SubIndex { get; set; }
    }
}
