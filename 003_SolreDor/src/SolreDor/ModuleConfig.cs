using System.Collections;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;

namespace SolreDor
{
    /// <summary>
    /// A group of the modules a modular slave offers: all module types of one module class (module
    /// types without a class share the default group). Name and image come from the description of
    /// the class in the slots that accept it.
    /// </summary>
    internal class ModuleConfig : IEnumerable<ModuleEntryConfig>
    {
        /// <summary>
        /// Key of the group of the module types without a class.
        /// </summary>
        public const string DefaultModuleClass = "";

        private readonly List<ModuleEntryConfig> _entries;

        public string ModuleClass { get; private set; }
        public string Name { get; set; }
        public byte[] ImageData { get; set; }

        public ModuleConfig(string moduleClass, IEnumerable<ModuleInfo> modules, SyncManagerCollection slots)
        {
            ModuleClass = moduleClass ?? DefaultModuleClass;

            // description of the class from the slots
            var classInfo = slots == null ? null : slots.SelectMany(s => s.ModuleClasses).FirstOrDefault(c => c.ClassName == moduleClass && !string.IsNullOrEmpty(moduleClass));
            Name = classInfo != null && !string.IsNullOrEmpty(classInfo.Name) ? classInfo.Name : ModuleClass;
            ImageData = classInfo != null ? classInfo.ImageData16X14 : null;

            _entries = new List<ModuleEntryConfig>();
            foreach (var module in modules)
            {
                if ((module.ModuleClass ?? DefaultModuleClass) != ModuleClass) continue;
                _entries.Add(new ModuleEntryConfig(module, ImageData));
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public IEnumerator<ModuleEntryConfig> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }
    }
}
