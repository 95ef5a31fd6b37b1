/*
 * Holds the device-level data of an Ebi XML document: scalar attributes, a nested DcInfo settings
 * object and six lists of sub-elements, where each entry is a string-to-string dictionary. The
 * constructor creates DcInfo and every list up front, so callers can add entries without null
 * checks. GetNodeName overrides the base name with a fixed string-table entry.
 */
using System.Collections.Generic;

namespace SolreDor.Xml.Ebi
{
    public class EcEbiDevice : EcEbiNode
    {
        // Attributes
        public string    Name        { get; set; }
        public uint      CycleTimeUs { get; set; }
        public DeviceDcInfo DcInfo   { get; set; }

        /// <summary>
        /// Plain holder for DcInfo; its bool properties default to false and DcMode to null until
        /// they are set.
        /// </summary>
        public class DeviceDcInfo
        {
            public string DcMode              { get; set; }
            public bool   SyncWindowMonitoring { get; set; }
            public bool   SystemTime64Bit      { get; set; }
        }

        // SubElements
        public List<Dictionary<string, string>> Groups         { get; private set; }
        public List<Dictionary<string, string>> CyclicTasks    { get; private set; }
        public List<Dictionary<string, string>> MasterSyncUnits { get; private set; }
        public List<Dictionary<string, string>> SyncUnitPairs  { get; private set; }
        public List<Dictionary<string, string>> TraceVariables { get; private set; }
        public List<Dictionary<string, string>> CopyLinks      { get; private set; }

        /// <summary>
        /// Each sub-element list is created once here and has only a private setter, so outside
        /// code adds entries to it rather than replacing it.
        /// </summary>
        public EcEbiDevice()
        {
            DcInfo          = new DeviceDcInfo();
            Groups          = new List<Dictionary<string, string>>();
            CyclicTasks     = new List<Dictionary<string, string>>();
            MasterSyncUnits = new List<Dictionary<string, string>>();
            SyncUnitPairs   = new List<Dictionary<string, string>>();
            TraceVariables  = new List<Dictionary<string, string>>();
            CopyLinks       = new List<Dictionary<string, string>>();
        }

        /// <summary>
        /// Returns a fixed string-table entry and uses no data from this instance.
        /// </summary>
        public override string GetNodeName()
        {
            return App.Strings.StringTable.GetString252();
        }
    }
}
