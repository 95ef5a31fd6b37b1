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
    internal class PreviousPortInfo
    {
        public int A()
        {
            throw new NotImplementedException();
        }
        public void A(PriorityLevel p0)
        {
            throw new NotImplementedException();
        }
        public PriorityLevel a()
        {
            throw new NotImplementedException();
        }
        public uint GetNodeAddress()
        {
            throw new NotImplementedException();
        }
        public object GetPort()
        {
            throw new NotImplementedException();
        }
        public object InstanceId { get; set; }
        public object Mode { get; set; }
        public PriorityLevel Port { get; set; }
        public uint Value { get; set; }
    }
}
