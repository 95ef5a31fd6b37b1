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
    /// <summary>
    /// A trace variable (Info; BuildNumber is its bit size) placed in the process image at the
    /// bit Offset.
    /// </summary>
    internal class ExternalRef
    {
        public ExternalRef(VersionInfo info)
        {
            this.Info = info;
        }
        public VersionInfo GetTarget()
        {
            return this.Info;
        }
        public VersionInfo Info { get; set; }
        public uint Offset { get; set; }
        public void SetOffset(uint offset)
        {
            this.Offset = offset;
        }
    }
}
