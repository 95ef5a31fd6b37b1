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
    internal static class EcByteArrayReader
    {
        public static bool GetBits(byte p0, int p1)
        {
            throw new NotImplementedException();
        }
        public static uint ReadBits(ushort p0, int p1, int p2)
        {
            throw new NotImplementedException();
        }
        public static int SetBits(int p0, int p1, bool p2)
        {
            throw new NotImplementedException();
        }
        public static uint WriteBits(bool[] p0)
        {
            throw new NotImplementedException();
        }
    }
}
