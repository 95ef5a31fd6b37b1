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
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;

namespace SyvoLioInitDefinitions
{
    internal class DeviceConfigData
    {
        public IEnumerable<MasterSyncUnit2> GetAllSmuConfigs()
        {
            throw new NotImplementedException();
        }
        public IEnumerable<SyncUnitPair2> GetAllSyncUnitPairs()
        {
            throw new NotImplementedException();
        }
        public List<SlaveIdentity> GetAllTasks()
        {
            throw new NotImplementedException();
        }
        public Bitness GetDcInfo()
        {
            throw new NotImplementedException();
        }
        public IEnumerable<VersionInfo> GetTraceVariables()
        {
            throw new NotImplementedException();
        }
        public class DependencyMode
        {
            public static object NoVerifications { get; set; }
        }
        public class LayoutMode
        {
            public static object a { get; set; }
            public static DeviceConfigData.LayoutMode Alternate { get; set; }
            public static object Combined { get; set; }
            public static object Grouped { get; set; }
        }
        [Flags]
        public enum OptionFlag
        {
            a, B, b, D, d, DcManualActivation, DcSyncMode0, DcSyncMode1, LinkedCopyLink, NoPagination, Option1, Option2, Option3, Option4, Option5, Option6, Option7, SkipPagination, SlaveCountInInputs
        }
    }
}
