/*
 * Base Ebi node whose virtual GetNodeName returns a fixed string-table entry.
 */
namespace SolreDor.Xml.Ebi
{
    public class EcEbiNode
    {
        public virtual string GetNodeName()
        {
            return App.Strings.StringTable.GetString172();
        }
    }
}
