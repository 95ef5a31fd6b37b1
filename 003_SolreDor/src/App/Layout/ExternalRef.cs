using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Configuration;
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

namespace App.Layout
{
    internal class ExternalRef
    {
        public ExternalRef(VersionInfo p0)
        {
            throw new NotImplementedException();
        }
        public object A()
        {
            throw new NotImplementedException();
        }
        public void A(uint p0)
        {
            throw new NotImplementedException();
        }
        public object a()
        {
            throw new NotImplementedException();
        }
        public VersionInfo GetTarget()
        {
            throw new NotImplementedException();
        }
        public object Info { get; set; }
        public uint Offset { get; set; }
        public void SetOffset(uint p0)
        {
            throw new NotImplementedException();
        }
    }
}
