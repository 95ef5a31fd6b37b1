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
    public class EcEsiMdpModuleEntries
    {
        public EcEsiMdpModuleEntries(string p0, EcEsiInfoModuleTypeList p1, EcEsiInfoSlotList p2, int p3)
        {
            throw new NotImplementedException();
        }
        public static string DefaultModuleClass { get; set; }
    }
}
