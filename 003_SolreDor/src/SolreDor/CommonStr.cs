using System;
using SolreDor.Xml.Esi;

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
