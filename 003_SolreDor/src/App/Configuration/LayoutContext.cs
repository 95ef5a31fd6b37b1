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
    internal class LayoutContext
    {
        public LayoutContext(SolreDorApp p0)
        {
            throw new NotImplementedException();
        }
        public SolreDorApp AppInstance { get; set; }
        public List<LayoutItem> b()
        {
            throw new NotImplementedException();
        }
        public object C()
        {
            throw new NotImplementedException();
        }
        public object c()
        {
            throw new NotImplementedException();
        }
        public object Config { get; set; }
        public object ConfigData { get; set; }
        public object CopyLinks { get; set; }
        public uint CycleTimeUs { get; set; }
        public IEnumerable<CopyLinkEntry> D()
        {
            throw new NotImplementedException();
        }
        public EcEsiConfigDevice DeviceConfiguration { get; set; }
        public object EcLogging { get; set; }
        public SolreDorApp EsiDefinitions { get; set; }
        public EcEsiConfigDevice EsiDevice { get; set; }
        public IEnumerable<CopyLinkEntry> GetAllCopyLinks()
        {
            throw new NotImplementedException();
        }
        public object GetConfig()
        {
            throw new NotImplementedException();
        }
        public uint GetCycleId(LayoutItem p0)
        {
            throw new NotImplementedException();
        }
        public uint GetCycleTime(LayoutItem p0)
        {
            throw new NotImplementedException();
        }
        public SyvoLioDevice.CycleTimeInfo GetCycleTimeInfo(LayoutItem p0)
        {
            throw new NotImplementedException();
        }
        public uint GetCycleTimeUs()
        {
            throw new NotImplementedException();
        }
        public object GetCyclicFrames()
        {
            throw new NotImplementedException();
        }
        public DeviceConfigData GetGlobal()
        {
            throw new NotImplementedException();
        }
        public List<LayoutItem> GetItems()
        {
            throw new NotImplementedException();
        }
        public object GetLayout()
        {
            throw new NotImplementedException();
        }
        public string GetName()
        {
            throw new NotImplementedException();
        }
        public object GetNotifier()
        {
            throw new NotImplementedException();
        }
        public object GetPassHost()
        {
            throw new NotImplementedException();
        }
        public object GetProject()
        {
            throw new NotImplementedException();
        }
        public bool IsFinalRebuild { get; set; }
        public IEnumerable<LayoutItem> Items { get; set; }
        public object Layout { get; set; }
        public object Log { get; set; }
        public object Master { get; set; }
        public string Name { get; set; }
        public object Options { get; set; }
        public ModuleLayout ProcessData { get; set; }
        public void Rebuild()
        {
            throw new NotImplementedException();
        }
        public object Reporter { get; set; }
        public void ResetLayout()
        {
            throw new NotImplementedException();
        }
        public object Result { get; set; }
        public object Settings { get; set; }
        public object SlaveConfigs { get; set; }
        public object Topology { get; set; }
    }
}
