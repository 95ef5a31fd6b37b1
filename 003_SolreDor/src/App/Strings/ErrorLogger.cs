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
using Configuration;
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace App.Strings
{
    internal class ErrorLogger
    {
        public void Add(int p0, int p1, Exception p2)
        {
            throw new NotImplementedException();
        }
        public void FindBestWarn(out int p0, out int p1, out Exception p2)
        {
            throw new NotImplementedException();
        }
        public void GetCombined(out int p0, out int p1, out Exception p2)
        {
            throw new NotImplementedException();
        }
        public void GetException(out int p0, out int p1, out Exception p2)
        {
            throw new NotImplementedException();
        }
        public void Insert(int p0, int p1, Exception p2)
        {
            throw new NotImplementedException();
        }
        public void Reset()
        {
            throw new NotImplementedException();
        }
        public void SetException(int p0, int p1, Exception p2)
        {
            throw new NotImplementedException();
        }
    }
}
