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

namespace Configuration
{
    internal class HcIdentitySetting
    {
        public HcIdentitySetting(DcConfig p0)
        {
            throw new NotImplementedException();
        }
        public object a()
        {
            throw new NotImplementedException();
        }
        public object Config { get; set; }
        public byte IdentityValue { get; set; }
    }
}
