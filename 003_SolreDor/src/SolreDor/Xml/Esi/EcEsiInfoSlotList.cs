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
using SolreDor;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoSlotList : IEnumerable<object>
    {
        public bool All(object p0)
        {
            throw new NotImplementedException();
        }
        public int Count { get; set; }
        public bool DeserializeXml(EcEsiSerializationInfo p0, XPathNavigator p1)
        {
            throw new NotImplementedException();
        }
        public bool? DownloadModuleAddressList { get; set; }
        public bool DownloadModuleIdentList { get; set; }
        public EcEsiTransitionType DownloadModuleListTransition { get; set; }
        public List<EcEsiInfoSlot> Items { get; set; }
        public uint? MaxSlotCount { get; set; }
        public uint? MaxSlotGroupCount { get; set; }
        public List<EcEsiInfoModulePdoGroup> ModulePdoGroupList { get; set; }
        public void SerializeXml(XmlWriter p0)
        {
            throw new NotImplementedException();
        }
        public List<EcEsiInfoSlotGroupData> SlotGroupDataList { get; set; }
        public uint SlotGroupIndexIncrement { get; set; }
        public uint SlotGroupPdoIncrement { get; set; }
        public uint SlotIndexIncrement { get; set; }
        public uint SlotPdoIncrement { get; set; }
        public object this[int p0] => throw new NotImplementedException();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<object> GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }
}
