using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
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
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace App.Configuration
{
    internal class CategoryEntry
    {
        public CategoryEntry(bool p0)
        {
            throw new NotImplementedException();
        }
        public LayoutItem A()
        {
            throw new NotImplementedException();
        }
        public void A(object p0)
        {
            throw new NotImplementedException();
        }
        public object a()
        {
            throw new NotImplementedException();
        }
        public void Add(SlotRange p0)
        {
            throw new NotImplementedException();
        }
        public int B()
        {
            throw new NotImplementedException();
        }
        public bool b()
        {
            throw new NotImplementedException();
        }
        public uint c()
        {
            throw new NotImplementedException();
        }
        public object Category()
        {
            throw new NotImplementedException();
        }
        public int D()
        {
            throw new NotImplementedException();
        }
        public SlotRange d()
        {
            throw new NotImplementedException();
        }
        public SlotRange E()
        {
            throw new NotImplementedException();
        }
        public object e()
        {
            throw new NotImplementedException();
        }
        public object GetDevice()
        {
            throw new NotImplementedException();
        }
        public object GetGroup()
        {
            throw new NotImplementedException();
        }
        public uint GetOffset()
        {
            throw new NotImplementedException();
        }
        public int GetPosition()
        {
            throw new NotImplementedException();
        }
        public int GroupLength { get; set; }
        public bool IsCyclic()
        {
            throw new NotImplementedException();
        }
        public bool IsGrouped { get; set; }
        public LayoutItem Item { get; set; }
        public object Marker { get; set; }
        public uint Offset { get; set; }
        public object PrimaryGroup()
        {
            throw new NotImplementedException();
        }
        public CodeSetTwo Priority { get; set; }
        public SlotRange Range { get; set; }
        public object SecondaryGroup()
        {
            throw new NotImplementedException();
        }
        public object SecondRange { get; set; }
        public void SetCategory(CodeSetTwo p0)
        {
            throw new NotImplementedException();
        }
        public void SetOffset(object p0)
        {
            throw new NotImplementedException();
        }
        public uint Size { get; set; }
    }
}
