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
    internal class MdpSlotCollection : IEnumerable<SlotConfig>
    {
        public MdpSlotCollection(SyvoLioSlave p0)
        {
            throw new NotImplementedException();
        }
        public bool ApplySlotAndMoveSubsequentAssignments(uint p0, ModuleEntryConfig p1, string p2, bool p3, Dictionary<uint, uint> p4)
        {
            throw new NotImplementedException();
        }
        public bool ClearSlot(object p0, bool p1, Dictionary<uint, uint> p2)
        {
            throw new NotImplementedException();
        }
        public bool MoveModule(SlotConfig p0, SlotConfig p1, Dictionary<uint, uint> p2)
        {
            throw new NotImplementedException();
        }
        public void Rebuild(List<ModuleEntry2> p0, MdpModuleList p1)
        {
            throw new NotImplementedException();
        }
        public void Update(object p0, MdpModuleList p1)
        {
            throw new NotImplementedException();
        }
        public void WriteTo(object p0)
        {
            throw new NotImplementedException();
        }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<SlotConfig> GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }
}
