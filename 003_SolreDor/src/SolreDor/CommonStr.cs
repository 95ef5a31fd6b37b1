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
    /// <summary>
    /// Assertion texts and formats of the MDP editor.
    /// </summary>
    internal static class CommonStr
    {
        public const string debugDataMissing = "data missing";
        public const string debugSlaveMissing = "slave missing";
        public const string debugXmlNonEmpty = "value missing";
        public const string empty = "";
        /// <summary>Slot number and module ident of a slot/module pair.</summary>
        public const string listSlotModulePair = "{0}:{1}";
    }
}
