/*
 * Holds the module types loaded from a Modules element, together with the file name they came
 * from, and looks modules up by ident. Reading creates one EcEsiInfoModuleType per Module child,
 * with this list as its owner, and keeps only the modules whose own parse succeeds. Writing emits
 * a Modules element with a FileName attribute and then each module in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoModuleTypeList : IEcEsiSerializeable
    {
        public string ModulesFilename { get; set; }
        public List<EcEsiInfoModuleType> Items { get; private set; }
        public EcEsiInfoModuleTypeList(string modulesFilename = null)
        {
            this.ModulesFilename = modulesFilename;
            this.Items = new List<EcEsiInfoModuleType>();
        }
        /// <summary>
        /// Returns the first module with a matching ident, so when idents repeat the earlier module
        /// wins. Returns null when no module matches.
        /// </summary>
        public EcEsiInfoModuleType GetModuleById(uint id)
        {
            return this.Items.FirstOrDefault(c => c.ModuleIdent == id);
        }

        #region Serialization
        /// <summary>
        /// A null node returns false. Modules that fail to parse are dropped without notice, and
        /// the method still returns true. Items is appended to, not cleared, so repeated calls
        /// accumulate modules.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (null == node)
            {
                return false;
            }
            XPathNodeIterator moduleIt = node.Select("Module");
            while (moduleIt.MoveNext())
            {
                EcEsiInfoModuleType module = new EcEsiInfoModuleType(this);
                if (module.DeserializeXml(serInfo, moduleIt.Current))
                {
                    this.Items.Add(module);
                }
            }
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement("Modules");
            writer.WriteAttributeString("FileName", this.ModulesFilename);
            foreach (var item in this.Items)
            {
                item.SerializeXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// A named list of module type lists that adds no members of its own.
    /// </summary>
    public class EcEsiInfoReferenceList : List<EcEsiInfoModuleTypeList>
    {
    }
}
