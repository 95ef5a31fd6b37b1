using System;
using App.Strings;
using SolreDor.Xml.Eni;

namespace SyvoLioInitDefinitions
{
    internal static class EsiNames
    {
        /// <summary>The string table of the library (App.Strings.StringTable) under this name.</summary>
        internal class StringTable : App.Strings.StringTable { }
    }
}
