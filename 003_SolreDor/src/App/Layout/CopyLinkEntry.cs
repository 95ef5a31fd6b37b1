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
    internal class CopyLinkEntry
    {
        public CopyLinkEntry(LayoutItem p0)
        {
            throw new NotImplementedException();
        }
        public LayoutItem A()
        {
            throw new NotImplementedException();
        }
        public int a()
        {
            throw new NotImplementedException();
        }
        public uint Address { get; set; }
        public int B()
        {
            throw new NotImplementedException();
        }
        public object b()
        {
            throw new NotImplementedException();
        }
        public uint BitSize { get; set; }
        public SyvoLioDeviceSlaveToSlave.PdoInfo C()
        {
            throw new NotImplementedException();
        }
        public SyvoLioDeviceSlaveToSlave.PdoInfo c()
        {
            throw new NotImplementedException();
        }
        public uint D()
        {
            throw new NotImplementedException();
        }
        public object Destination { get; set; }
        public object DestinationOffset { get; set; }
        public uint DstAddress { get; set; }
        public uint DstBitOffset { get; set; }
        public SyvoLioDeviceSlaveToSlave.PdoInfo DstPdo { get; set; }
        public bool E()
        {
            throw new NotImplementedException();
        }
        public object GetEntryRef()
        {
            throw new NotImplementedException();
        }
        public object GetSlaveId()
        {
            throw new NotImplementedException();
        }
        public bool InCycle { get; set; }
        public bool IsBitwise { get; set; }
        public object Length { get; set; }
        public object Offset { get; set; }
        public SyvoLioDeviceSlaveToSlave.PdoInfo Pdo { get; set; }
        public bool ReadOnly { get; set; }
        public void SetSize(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetSlaveAddress(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetTargetAddress(object p0)
        {
            throw new NotImplementedException();
        }
        public void SetTargetOffset(object p0)
        {
            throw new NotImplementedException();
        }
        public object Source { get; set; }
        public object SourceOffset { get; set; }
        public uint SrcBitOffset { get; set; }
    }
}
