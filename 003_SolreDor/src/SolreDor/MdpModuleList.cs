using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;

namespace SolreDor
{
    /// <summary>
    /// All modules a modular slave offers, one <see cref="ModuleConfig"/> per module class. A class
    /// is left out when every slot restricts the classes and none of them accepts it.
    /// </summary>
    internal class MdpModuleList : IEnumerable<ModuleConfig>
    {
        private readonly List<ModuleConfig> _modules = new List<ModuleConfig>();

        public MdpModuleList(ModuleListing moduleTypes, SyncManagerCollection slots)
        {
            if (moduleTypes == null || slots == null)
            {
                return;
            }

            var moduleList = moduleTypes.ToList();
            var classes = new HashSet<string>();
            foreach (var module in moduleList)
            {
                var moduleClass = module.ModuleClass ?? ModuleConfig.DefaultModuleClass;
                if (classes.Contains(moduleClass))
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(module.ModuleClass) &&
                    slots.All(slot => slot.ModuleClasses.Count > 0 && slot.ModuleClasses.All(c => c.ClassName != module.ModuleClass)))
                {
                    continue;
                }

                classes.Add(moduleClass);
                _modules.Add(new ModuleConfig(module.ModuleClass, moduleList, slots));
            }
        }

        /// <summary>
        /// Returns the module entry of a module ident, or null.
        /// </summary>
        public ModuleEntryConfig FindModuleEntry(uint moduleIdent)
        {
            return _modules.SelectMany(m => m).FirstOrDefault(e => e.ModuleInfo.ModuleType == moduleIdent);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<ModuleConfig> GetEnumerator()
        {
            return _modules.GetEnumerator();
        }
    }
}
