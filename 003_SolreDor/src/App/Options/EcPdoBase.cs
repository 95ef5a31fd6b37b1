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
    internal class EcPdoBase
    {
        public EcPdoBase(SortOrder p0)
        {
            throw new NotImplementedException();
        }
        public List<PdoEntry2> A()
        {
            throw new NotImplementedException();
        }
        public void A(object p0)
        {
            throw new NotImplementedException();
        }
        public static uint A(List<Pdo2> p0, uint p1)
        {
            throw new NotImplementedException();
        }
        public static uint A(List<Pdo2> p0, IDirectional p1, uint p2)
        {
            throw new NotImplementedException();
        }
        public List<uint> a()
        {
            throw new NotImplementedException();
        }
        public bool B()
        {
            throw new NotImplementedException();
        }
        public bool? b()
        {
            throw new NotImplementedException();
        }
        public bool? C()
        {
            throw new NotImplementedException();
        }
        public uint? c()
        {
            throw new NotImplementedException();
        }
        public static Pdo2 Create(object p0, EcEsiInfoPdo p1)
        {
            throw new NotImplementedException();
        }
        public static List<Pdo2> CreatePdos(EcSerializationInfo p0, List<EcEsiInfoPdo> p1)
        {
            throw new NotImplementedException();
        }
        public uint? D()
        {
            throw new NotImplementedException();
        }
        public object d()
        {
            throw new NotImplementedException();
        }
        public object Direction { get; set; }
        public SortOrder dnw()
        {
            throw new NotImplementedException();
        }
        public object E()
        {
            throw new NotImplementedException();
        }
        public List<PdoEntry2> Entries { get; set; }
        public bool Fixed { get; set; }
        public static IEnumerable<object> FromEsi(EcSerializationInfo p0, List<EcEsiInfoPdo> p1)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<PdoEntry2> GetAllPdoEntriesOrdered()
        {
            throw new NotImplementedException();
        }
        public int? GetEntryIndex()
        {
            throw new NotImplementedException();
        }
        public object GetSyncManager()
        {
            throw new NotImplementedException();
        }
        public uint H()
        {
            throw new NotImplementedException();
        }
        public bool h()
        {
            throw new NotImplementedException();
        }
        public bool I()
        {
            throw new NotImplementedException();
        }
        public string i()
        {
            throw new NotImplementedException();
        }
        public uint Index { get; set; }
        public bool IsAssigned { get; set; }
        public bool IsFixed { get; set; }
        public bool IsMandatory { get; set; }
        public bool IsSlaveIndex { get; set; }
        public bool IsSlotIndex { get; set; }
        public IEnumerable<ItemFlags> J()
        {
            throw new NotImplementedException();
        }
        public int j()
        {
            throw new NotImplementedException();
        }
        public bool K()
        {
            throw new NotImplementedException();
        }
        public string k()
        {
            throw new NotImplementedException();
        }
        public string Name { get; set; }
        public object PdoEntryList { get; set; }
        public uint PdoIndex { get; set; }
        public void RecalculateLength()
        {
            throw new NotImplementedException();
        }
        public uint SyncManager { get; set; }
        public object SyncManagerIndex { get; set; }
        public uint? SyncUnitIndex { get; set; }
    }
}
