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
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace Configuration
{
    internal class Options2
    {
        public uint Address { get; set; }
        public string Comment { get; set; }
        public byte[] Data { get; set; }
        public object DriveNo { get; set; }
        public bool GetEnabled()
        {
            throw new NotImplementedException();
        }
        public object Idn { get; set; }
        public uint Index { get; set; }
        public void SetCapacity(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetEnabled(bool p0)
        {
            throw new NotImplementedException();
        }
        public void SetFilter(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetPolicy(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetSize(uint p0)
        {
            throw new NotImplementedException();
        }
        public void SetVerbose(bool p0)
        {
            throw new NotImplementedException();
        }
        public List<ResultCode> Transitions { get; set; }
    }
}
