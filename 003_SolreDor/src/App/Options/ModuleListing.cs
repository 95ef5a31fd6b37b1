/*
 * The modules one module list file of a modular device offers. A reads the module types of the
 * referenced list from the device description into ModuleType objects, in description order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
    internal class ModuleListing : ModuleSlot, IEnumerable<ModuleInfo>
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public ModuleListing(string fileName) : base(fileName)
        {
        }

        public int Count
        {
            get { return this.modules.Count; }
        }

        /// <summary>
        /// Reads the module types of the list with this file name from the description of the
        /// slave in the info; a list the description does not reference adds nothing.
        /// </summary>
        public void A(EcSerializationInfo info)
        {
            EcEsiInfoReferenceList references = info.SlaveConfiguration.D().Information.InfoReferenceList;
            if (references == null)
            {
                return;
            }
            EcEsiInfoModuleTypeList moduleTypes = references.FirstOrDefault(list => list.ModulesFilename == this.FileName);
            if (moduleTypes == null)
            {
                return;
            }
            foreach (EcEsiInfoModuleType esiModule in moduleTypes.Items)
            {
                ModuleType module = new ModuleType(this);
                module.LoadFromModuleType(info, esiModule);
                this.modules.Add(module);
            }
        }

        /// <summary>Appends the modules of another listing.</summary>
        public void AddRange(ModuleListing other)
        {
            this.modules.AddRange(other);
        }

        public void Clear()
        {
            this.modules.Clear();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public IEnumerator<ModuleInfo> GetEnumerator()
        {
            return this.modules.GetEnumerator();
        }
    }
}
