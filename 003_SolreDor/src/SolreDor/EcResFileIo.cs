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
    public class EcResFileIo
    {
        public string FixPlatformPath(string p0)
        {
            throw new NotImplementedException();
        }
        public string GetInstallDir()
        {
            throw new NotImplementedException();
        }
        public Stream OpenFile(string p0, FileMode p1, FileAccess p2, FileShare p3)
        {
            throw new NotImplementedException();
        }
        public HashSet<string> ReadDirectory(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
