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
    internal class ModuleEntryConfig
    {
        public string Description { get; set; }
        public ModuleInfo GetModule()
        {
            return ModuleInfo;
        }
        public byte[] ImageData { get; set; }
        public byte[] ModuleClassImageData { get; set; }
        public ModuleInfo ModuleInfo { get; set; }
        public string Name { get; set; }

        // entry of a module type: named by its type, described by its name
        public ModuleEntryConfig(ModuleInfo moduleInfo, byte[] moduleClassImageData)
        {
            ModuleInfo = moduleInfo;
            Name = moduleInfo.ModuleIdent;
            Description = moduleInfo.Name;
            ImageData = moduleInfo.ImageData;
            ModuleClassImageData = moduleClassImageData;
        }
    }
}
