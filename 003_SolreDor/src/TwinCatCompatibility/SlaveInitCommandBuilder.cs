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
using SyvoLioInitDefinitions;

namespace TwinCatCompatibility
{
    internal class SlaveInitCommandBuilder
    {
        public SlaveInitCommandBuilder(LayoutContext p0)
        {
            throw new NotImplementedException();
        }
        protected virtual uint AdjustMailboxFlags(uint p0)
        {
            throw new NotImplementedException();
        }
        protected virtual void ApplyDcCommands()
        {
            throw new NotImplementedException();
        }
        protected virtual void ApplyPdoSettings(SortOrder p0, SlaveInitCommandBuilder.SlaveSettings p1, SlaveInitCommandBuilder.RegisterSettings p2)
        {
            throw new NotImplementedException();
        }
        protected virtual void ApplyPdoTransferSettings(SortOrder p0, SlaveInitCommandBuilder.SlaveSettings p1, SlaveInitCommandBuilder.RegisterSettings p2)
        {
            throw new NotImplementedException();
        }
        public virtual uint ComputeDataLength(uint p0)
        {
            throw new NotImplementedException();
        }
        protected virtual uint ComputeSlaveSize(SlaveInitCommandBuilder.SlaveSettings p0, uint p1)
        {
            throw new NotImplementedException();
        }
        protected virtual void FilterMappedItems(List<FrameGroup> p0)
        {
            throw new NotImplementedException();
        }
        public virtual object GetSlave()
        {
            throw new NotImplementedException();
        }
        protected virtual void InsertDcStartupCommands()
        {
            throw new NotImplementedException();
        }
        public virtual bool Prepare()
        {
            throw new NotImplementedException();
        }
        protected virtual void SetControlRegisterFlags(SlaveInitCommandBuilder.RegisterSettings p0)
        {
            throw new NotImplementedException();
        }
        protected virtual void SetMailboxControl(SlaveInitCommandBuilder.SlaveSettings p0)
        {
            throw new NotImplementedException();
        }
        protected virtual void SetStatusFlags(SlaveInitCommandBuilder.RegisterSettings p0, bool p1)
        {
            throw new NotImplementedException();
        }
        protected virtual void SetSyncFlags(SlaveInitCommandBuilder.RegisterSettings p0)
        {
            throw new NotImplementedException();
        }
        public class RegisterSettings
        {
            public void AddFlags(uint p0)
            {
                throw new NotImplementedException();
            }
            public uint GetFlags()
            {
                throw new NotImplementedException();
            }
            public void SetFlags(uint p0)
            {
                throw new NotImplementedException();
            }
        }
        public class SlaveSettings
        {
            public void AddControlFlags(uint p0)
            {
                throw new NotImplementedException();
            }
            public void ApplyPdoSettings(SortOrder p0, SlaveInitCommandBuilder.RegisterSettings p1)
            {
                throw new NotImplementedException();
            }
            public void ApplyPdoTransferSettings(SortOrder p0, SlaveInitCommandBuilder.RegisterSettings p1)
            {
                throw new NotImplementedException();
            }
            public object GetSizeCalculator()
            {
                throw new NotImplementedException();
            }
        }
    }
}
