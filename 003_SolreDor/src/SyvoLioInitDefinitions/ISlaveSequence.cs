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
    internal class ISlaveSequence : TreeNode<SyvoLioSlave>
    {
        public ISlaveSequence(SyvoLioSlave p0, int p1, ISlaveSequence p2)
        {
            throw new NotImplementedException();
        }
        public SyvoLioSlave A(PortKind p0, out int p1, object p2)
        {
            throw new NotImplementedException();
        }
        public bool A(SyvoLioSlave p0, SyvoLioSlave p1, uint p2, int p3)
        {
            throw new NotImplementedException();
        }
        public bool CanAppendSlaves()
        {
            throw new NotImplementedException();
        }
        public bool CanLinkSlave(SyvoLioSlave p0, ErrorCode p1)
        {
            throw new NotImplementedException();
        }
        public List<TreeNode<SyvoLioSlave>> GetChildren()
        {
            throw new NotImplementedException();
        }
        public object GetContent()
        {
            throw new NotImplementedException();
        }
        public int GetNextPortIndex(Delegate p0, bool p1)
        {
            throw new NotImplementedException();
        }
        public IEnumerable<ISlaveSequence> GetNodes()
        {
            throw new NotImplementedException();
        }
        public bool LinkSlave(SyvoLioSlave p0, ErrorCode p1)
        {
            throw new NotImplementedException();
        }
        public bool LinkSlaves(List<SyvoLioSlave> p0, ErrorCode p1)
        {
            throw new NotImplementedException();
        }
        public bool LinkSlavesAfter(List<SyvoLioSlave> p0, ErrorCode p1)
        {
            throw new NotImplementedException();
        }
        public void SetParent(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
