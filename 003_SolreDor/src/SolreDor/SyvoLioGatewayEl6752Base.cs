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
    public class SyvoLioGatewayEl6752Base : SyvoLioGateway
    {
        public SyvoLioGatewayEl6752Base(SyvoLioSlave p0)
        {
            throw new NotImplementedException();
        }
        public virtual void AddModule(object p0)
        {
            throw new NotImplementedException();
        }
        public virtual void AddSlave(object p0)
        {
            throw new NotImplementedException();
        }
        public virtual bool Append(SyvoLioTreeDevice p0, CatalogDevice[] p1, bool p2)
        {
            throw new NotImplementedException();
        }
        public virtual bool CanAppend(SyvoLioTreeDevice p0, bool p1)
        {
            throw new NotImplementedException();
        }
        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModule(SyvoLioSlave p0, string p1, SyvoLioGatewayEl6752Base.El6752CatalogDevice p2)
        {
            throw new NotImplementedException();
        }
        public static IEnumerable<object> IoModes { get; set; }
        public bool IsDeviceNetMaster { get; set; }
        public object Settings { get; set; }
        public virtual string ToTreeName()
        {
            throw new NotImplementedException();
        }
        public class El6752CatalogDevice
        {
        }
    }
}
