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
    internal class SectionLayout
    {
        public SectionLayout(LayoutContext p0, SlaveIdentity p1)
        {
            throw new NotImplementedException();
        }
        public List<CyclicFrameSource> B()
        {
            throw new NotImplementedException();
        }
        public List<CyclicFrameSource> Frames { get; set; }
        public object FrameSources()
        {
            throw new NotImplementedException();
        }
        public List<CyclicFrameSource> GetFrameSources()
        {
            throw new NotImplementedException();
        }
        public object GetOwner()
        {
            throw new NotImplementedException();
        }
        public uint Size { get; set; }
    }
}
