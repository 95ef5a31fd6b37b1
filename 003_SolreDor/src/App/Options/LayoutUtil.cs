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

namespace App.Options
{
    internal class LayoutUtil
    {
        public SyvoLioSlavePdo.EFmmuType A()
        {
            throw new NotImplementedException();
        }
        public int A(object p0, AttributeKind p1)
        {
            throw new NotImplementedException();
        }
        public static List<LayoutUtil> A(EcSerializationInfo p0)
        {
            throw new NotImplementedException();
        }
        public uint? a()
        {
            throw new NotImplementedException();
        }
        public uint? B()
        {
            throw new NotImplementedException();
        }
        public static int FindIndex(List<LayoutUtil> p0, AttributeKind p1)
        {
            throw new NotImplementedException();
        }
        public static int IndexOf(object p0, object p1)
        {
            throw new NotImplementedException();
        }
        public object Kind()
        {
            throw new NotImplementedException();
        }
        public uint? SyncUnitIndex { get; set; }
        public object Type { get; set; }
    }
}
