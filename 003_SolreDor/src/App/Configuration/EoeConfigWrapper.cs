using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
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

namespace App.Configuration
{
    internal class EoeConfigWrapper
    {
        public EoeConfigWrapper(LayoutItem p0)
        {
            throw new NotImplementedException();
        }
        public object A()
        {
            throw new NotImplementedException();
        }
        public static MailboxConfigurator A(EcSerializationInfo p0)
        {
            throw new NotImplementedException();
        }
        public object AoE { get; set; }
        public object Aoe { get; set; }
        public bool B()
        {
            throw new NotImplementedException();
        }
        public object b()
        {
            throw new NotImplementedException();
        }
        public object C()
        {
            throw new NotImplementedException();
        }
        public object Eoe { get; set; }
        public object Settings { get; set; }
    }
}
