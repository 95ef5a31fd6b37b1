/*
 * Keeps parsed module type lists keyed by a unique module type key and writes them to or reads
 * them from XML. SaveConfiguration emits one wrapper element holding each list's own
 * serialization. LoadConfiguration rebuilds the dictionary from the matching nodes, reading each
 * key from an attribute and letting each list deserialize itself.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using App.Strings;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// While EsiEngine might have more options in the future, to capture flags etc.
    /// it makes sense to cache the source 'Module::ModuleProfile`s 
    /// This will save loading time when device creation is involved.
    /// </summary>
    public class EcEsiConfigModulesCache
    {
        internal Dictionary<string, EcEsiInfoModuleTypeList> ModulesCache { get; private set; }

        /// <summary>
        /// Configuration class that carries the last ESI cache `EcEsiInfoModuleTypeList`
        /// This saves lookups in the source ESI data.
        /// </summary>
        public EcEsiConfigModulesCache()
        {
            ModulesCache = new Dictionary<string, EcEsiInfoModuleTypeList>();
        }

        /// <summary>
        /// Save module cache configuration of EsiEngine settings
        /// </summary>
        /// <param name="writer"></param>
        public void SaveConfiguration(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, StringTable.GetString949()))
            {
                return;
            }

            // An empty cache writes nothing, not even the wrapper element.
            if (ModulesCache.Count > 0)
            {
                writer.WriteStartElement(StringTable.GetString950());

                foreach (KeyValuePair<string, EcEsiInfoModuleTypeList> moduleType in ModulesCache)
                {
                    moduleType.Value.SerializeXml(writer);
                }
                
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Load module cache configuration of EsiEngine settings
        /// </summary>
        /// <param name="serInfo"></param>
        /// <param name="cacheNode"></param>
        public void LoadConfiguration(EcEsiSerializationInfo serInfo, XPathNavigator cacheNode)
        {
            // Cleared before the argument check, so a failed load leaves the cache empty rather
            // than holding earlier contents.
            ModulesCache.Clear();

            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && cacheNode != null, StringTable.GetString951()))
            {
                return;
            }

            XPathNodeIterator moduleTypeIt = cacheNode.Select(StringTable.GetString928());

            while (moduleTypeIt.MoveNext())
            {
                var moduleTypeNav = moduleTypeIt.Current;

                string uniqueModuleTypeKey = moduleTypeNav.GetAttribute(StringTable.Text425(), StringTable.GetString58());

                // GetAttribute returns an empty string when the attribute is missing, so such
                // nodes are logged and skipped.
                if (uniqueModuleTypeKey == String.Empty)
                {
                    DraneZa.Logger.LogManager.GlobalLogger.LogInternal(StringTable.GetString952());
                    continue;
                }

                var moduleType = new EcEsiInfoModuleTypeList(uniqueModuleTypeKey);
                moduleType.DeserializeXml(serInfo, moduleTypeNav);

                // Dictionary.Add throws on a key that is already loaded, so keys must be unique
                // within the saved data.
                ModulesCache.Add(uniqueModuleTypeKey, moduleType);
            }
        }

    }
}
