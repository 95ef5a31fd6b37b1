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
    public class SyvoLioGatewayEl6731Base : SyvoLioGateway
    {
        public SyvoLioGatewayEl6731Base(SyvoLioSlave p0)
        {
            throw new NotImplementedException();
        }
        public virtual void AddModule(SyvoLioGatewayEl6731Module p0)
        {
            throw new NotImplementedException();
        }
        public virtual void AddSlave(SyvoLioGatewayEl6731Slave p0)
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
        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModule(SyvoLioSlave p0, string p1, SyvoLioGatewayEl6731Base.El6731CatalogDevice p2)
        {
            throw new NotImplementedException();
        }
        public static IEnumerable<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> GetPrmDataOfModule(EcGsdFile p0, SyvoLioGatewayEl6731Base.El6731CatalogDevice p1)
        {
            throw new NotImplementedException();
        }
        public static IEnumerable<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> GetPrmDataOfSlave(EcGsdFile p0)
        {
            throw new NotImplementedException();
        }
        public object Settings { get; set; }
        public static IEnumerable<object> SortPrmDataByPosition(List<SyvoLioGatewayEl6731BaseSlave.El6731SlavePrmData> p0)
        {
            throw new NotImplementedException();
        }
        public virtual string ToTreeName()
        {
            throw new NotImplementedException();
        }
        public class D
        {
            public bool A(byte[] p0)
            {
                throw new NotImplementedException();
            }
            public IEnumerable<object> arn { get; set; }
            public object aro { get; set; }
            public object arp { get; set; }
            public object arq { get; set; }
            public IDictionary<int, int> arr { get; set; }
            public IDictionary<int, int> ars { get; set; }
            public object art { get; set; }
            public IEnumerable<object> B { get; set; }
            public object b { get; set; }
            public object C { get; set; }
        }
        public class El6731CatalogDevice
        {
        }
        public class b
        {
            public IEnumerable<object> A()
            {
                throw new NotImplementedException();
            }
            public bool A(string p0)
            {
                throw new NotImplementedException();
            }
            public IEnumerable<object> a()
            {
                throw new NotImplementedException();
            }
        }
    }
}
