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
    internal class DcConfig
    {
        public DcConfig(InitCmdCollection p0)
        {
            throw new NotImplementedException();
        }
        public void A(object p0)
        {
            throw new NotImplementedException();
        }
        public uint a()
        {
            throw new NotImplementedException();
        }
        public void a(bool p0)
        {
            throw new NotImplementedException();
        }
        public bool B()
        {
            throw new NotImplementedException();
        }
        public void B(bool p0)
        {
            throw new NotImplementedException();
        }
        public bool b()
        {
            throw new NotImplementedException();
        }
        public void b(bool p0)
        {
            throw new NotImplementedException();
        }
        public object C()
        {
            throw new NotImplementedException();
        }
        public void C(bool p0)
        {
            throw new NotImplementedException();
        }
        public uint? c()
        {
            throw new NotImplementedException();
        }
        public object Comment()
        {
            throw new NotImplementedException();
        }
        public uint? D()
        {
            throw new NotImplementedException();
        }
        public bool d()
        {
            throw new NotImplementedException();
        }
        public object e()
        {
            throw new NotImplementedException();
        }
        public object F()
        {
            throw new NotImplementedException();
        }
        public object f()
        {
            throw new NotImplementedException();
        }
        public bool ForceNewFrame { get; set; }
        public string G()
        {
            throw new NotImplementedException();
        }
        public SyncEntryBuilder Hotconnect()
        {
            throw new NotImplementedException();
        }
        public void Hotconnect(object p0)
        {
            throw new NotImplementedException();
        }
        public uint? InputOffset { get; set; }
        public bool IsLogical { get; set; }
        public void MSU(ushort p0)
        {
            throw new NotImplementedException();
        }
        public void Name(string p0)
        {
            throw new NotImplementedException();
        }
        public object NextPDIInOffset()
        {
            throw new NotImplementedException();
        }
        public void NextPDIInOffset(uint? p0)
        {
            throw new NotImplementedException();
        }
        public object NextPDIOutOffset()
        {
            throw new NotImplementedException();
        }
        public void NextPDIOutOffset(uint? p0)
        {
            throw new NotImplementedException();
        }
        public uint Offset { get; set; }
        public uint? OutputOffset { get; set; }
        public object PdiOffset()
        {
            throw new NotImplementedException();
        }
        public void PdiOffset(uint p0)
        {
            throw new NotImplementedException();
        }
        public void Pin(bool p0)
        {
            throw new NotImplementedException();
        }
        public bool Separate { get; set; }
        public void Set(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetCount(uint p0)
        {
            throw new NotImplementedException();
        }
        public void SetRange(SyncEntryBuilder p0)
        {
            throw new NotImplementedException();
        }
        public bool SplitDirections { get; set; }
        public void Task(ushort p0)
        {
            throw new NotImplementedException();
        }
        public bool UsePdiOffset()
        {
            throw new NotImplementedException();
        }
        public void UsePdiOffset(bool p0)
        {
            throw new NotImplementedException();
        }
    }
}
