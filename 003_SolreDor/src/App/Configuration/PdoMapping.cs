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
    /// <summary>
    /// State in which a cyclic command is sent (the ENI Cmd State list); numbered as
    /// SyvoLioStateType.
    /// </summary>
    internal enum PdoMapping
    {
        Init = 0,
        Preop = 1,
        Safeop = 2,
        Op = 3
    }
}
