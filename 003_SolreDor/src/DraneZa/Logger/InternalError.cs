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
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace DraneZa.Logger
{
    internal static class InternalError
    {
        public static bool Assert(bool p0)
        {
            throw new NotImplementedException();
        }
        public static bool Assert(bool p0, string p1)
        {
            throw new NotImplementedException();
        }
        public static bool AssertArgument(bool p0)
        {
            throw new NotImplementedException();
        }
        public static bool AssertArgument(bool p0, string p1)
        {
            throw new NotImplementedException();
        }
        public static bool AssertListArgument(IEnumerable p0)
        {
            throw new NotImplementedException();
        }
        public static bool AssertListArgument(object p0, string p1)
        {
            throw new NotImplementedException();
        }
        public static bool AssertPathArgument(string p0, string p1)
        {
            throw new NotImplementedException();
        }
        public static bool AssertStreamArgument(Stream p0, bool p1, string p2)
        {
            throw new NotImplementedException();
        }
        public static bool DebugAssert(bool p0, string p1)
        {
            throw new NotImplementedException();
        }
        public static bool PexMode { get; set; }
        public static void ShowAssertion(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
