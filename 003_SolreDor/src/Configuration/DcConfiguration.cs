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
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;
using SlaveInfo = App.Options.SlaveInfo;

namespace Configuration
{
    internal class DcConfiguration
    {
        public DcConfiguration(SlaveInfo p0)
        {
            throw new NotImplementedException();
        }
        public static DcSlaveSync A(EcSerializationInfo p0, SlaveInfo p1)
        {
            throw new NotImplementedException();
        }
        public object C()
        {
            throw new NotImplementedException();
        }
        public object d()
        {
            throw new NotImplementedException();
        }
        public bool DcEnabled { get; set; }
        public DcOpModeRecord E()
        {
            throw new NotImplementedException();
        }
        public bool e()
        {
            throw new NotImplementedException();
        }
        public object OpMode { get; set; }
        public object OpModes { get; set; }
        public object ReferenceClock { get; set; }
        public void SetActiveOpMode(object p0)
        {
            throw new NotImplementedException();
        }
        public object Slave { get; set; }
        public bool Sync0Enabled { get; set; }
    }
}
