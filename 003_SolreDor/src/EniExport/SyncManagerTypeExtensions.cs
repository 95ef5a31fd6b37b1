/*
 * Maps each sync manager type to the text used for it in XML output. Each of the four known types
 * resolves its own string from the string table, and any other value resolves a fifth.
 */
using App.Strings;

namespace EniExport
{
    internal static class SyncManagerTypeExtensions
    {
        /// <summary>
        /// Extension method, so it is called as type.ToXmlName() on any sync manager type value.
        /// </summary>
        public static string ToXmlName(this SolreDor.Xml.Esi.EcEsiSyncManagerType syncManagerType)
        {
            switch (syncManagerType)
            {
                case SolreDor.Xml.Esi.EcEsiSyncManagerType.EMboxOut:
                    return StringTable.ResolveString1108();
                case SolreDor.Xml.Esi.EcEsiSyncManagerType.EMboxIn:
                    return StringTable.ResolveString1109();
                case SolreDor.Xml.Esi.EcEsiSyncManagerType.EOutputs:
                    return StringTable.ResolveString1110();
                case SolreDor.Xml.Esi.EcEsiSyncManagerType.EInputs:
                    return StringTable.ResolveString1111();
                default:
                    // Every value outside the four known cases, including ones added to the enum
                    // later, ends here.
                    return StringTable.ResolveString1112();
            }
        }
    }
}
