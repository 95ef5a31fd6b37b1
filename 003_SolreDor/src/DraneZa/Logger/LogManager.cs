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
    internal class LogManager
    {
        public static LogManager GlobalLogger { get; set; }
        public void LogDebug(string p0)
        {
            throw new NotImplementedException();
        }
        public void LogError(string p0)
        {
            throw new NotImplementedException();
        }
        public void LogException(object p0, Exception p1)
        {
            throw new NotImplementedException();
        }
        public void LogInternal(object p0)
        {
            throw new NotImplementedException();
        }
        public void LogMsg(LogLevel p0, string p1)
        {
            throw new NotImplementedException();
        }
        public void LogWarn(string p0)
        {
            throw new NotImplementedException();
        }
        public void RegisterLogger(FileLogger p0)
        {
            throw new NotImplementedException();
        }
        public void SetLogLevel(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
