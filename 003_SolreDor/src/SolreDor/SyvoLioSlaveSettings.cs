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
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    public class SyvoLioSlaveSettings
    {
        public void Read()
        {
            throw new NotImplementedException();
        }
        public object Settings { get; set; }
        internal static SyvoLioSlaveSettings.CheckType ToEnum(CheckTypeTable p0)
        {
            throw new NotImplementedException();
        }
        internal static CheckTypeTable ToValue(SyvoLioSlaveSettings.CheckType p0)
        {
            throw new NotImplementedException();
        }
        public enum CheckType
        {
            EEq, EEqOrG, EHwEq, EHwEqLwEqOrG, ELwEq, ELwEqHwEqOrG
        }
        public class SyncManagerModes
        {
            public static object EBuffered { get; set; }
            public static object EMailbox { get; set; }
        }
    }
}
