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
using SlaveInfo = App.Configuration.SlaveInfo;

namespace App.Layout
{
    internal class CyclicFrameSource
    {
        public IEnumerable<SlaveInfo> A()
        {
            throw new NotImplementedException();
        }
        public SlaveInfo AddBucket(Bucket p0)
        {
            throw new NotImplementedException();
        }
        public void AddCounted(int p0)
        {
            throw new NotImplementedException();
        }
        public void AddDefensive()
        {
            throw new NotImplementedException();
        }
        public SlaveInfo AddFromSnapshot(Bucket p0)
        {
            throw new NotImplementedException();
        }
        public void AddMasterCommand(ushort p0, uint p1)
        {
            throw new NotImplementedException();
        }
        public void AddMirrorCommand(ushort p0, uint p1)
        {
            throw new NotImplementedException();
        }
        public void AddPassive(uint p0)
        {
            throw new NotImplementedException();
        }
        public void AddQuick(ushort p0)
        {
            throw new NotImplementedException();
        }
        public void AddRanged(ushort p0, uint p1)
        {
            throw new NotImplementedException();
        }
        public void AddSpecial(ushort p0, uint p1)
        {
            throw new NotImplementedException();
        }
        public void AddStaged(object p0, object p1, object p2, uint p3, object p4, CategoryEntry p5)
        {
            throw new NotImplementedException();
        }
        public void AddStandard()
        {
            throw new NotImplementedException();
        }
        public void AddTimed(uint p0)
        {
            throw new NotImplementedException();
        }
        public List<SlaveInfo> Entries { get; set; }
        public List<SlaveInfo> GetSlaves()
        {
            throw new NotImplementedException();
        }
        public void Reset()
        {
            throw new NotImplementedException();
        }
        public void SetReferenceAddress(ushort p0)
        {
            throw new NotImplementedException();
        }
        public void SetSlaveCount(int p0)
        {
            throw new NotImplementedException();
        }
        public void SetStatusLength(uint p0)
        {
            throw new NotImplementedException();
        }
        public List<SlaveInfo> Slaves { get; set; }
    }
}
