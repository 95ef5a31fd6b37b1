using System.Collections.Generic;
using System.Linq;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// One group of the <see cref="EcEsiMdpModulesList">modules</see> of a modular slave: the
    /// module types of one module class that at least one slot accepts. Module types without a
    /// class share the group of <see cref="DefaultModuleClass"/>. Name and image of the group come
    /// from the description of the class in the slots.
    /// </summary>
    public class EcEsiMdpModuleEntries : List<EcEsiMdpModuleEntry>
    {
        /// <summary>
        /// Key of the group of the module types without a module class.
        /// </summary>
        public static readonly string DefaultModuleClass = string.Empty;

        /// <summary>
        /// Module class of the group, <see cref="DefaultModuleClass"/> for the types without one.
        /// </summary>
        public string ModuleClass { get; private set; }

        /// <summary>
        /// Position of the group in the module list, counted from 0.
        /// </summary>
        public int Sort { get; private set; }

        /// <summary>
        /// Name of the module class as a slot describes it, else the class itself.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Image of the module class as a slot describes it, null if none does.
        /// </summary>
        public byte[] ImageData { get; private set; }

        public EcEsiMdpModuleEntries(string moduleClass, EcEsiInfoModuleTypeList moduleTypes, EcEsiInfoSlotList slotList, int sort)
        {
            ModuleClass = moduleClass ?? DefaultModuleClass;
            Sort = sort;

            // description of the class in the first slot that names it
            EcEsiInfoModuleClass classInfo = string.IsNullOrEmpty(moduleClass) || slotList == null ? null
                : slotList.SelectMany(s => s.ModuleClasses).FirstOrDefault(c => c.Class == moduleClass);
            string className = classInfo != null ? EcEsiText.Get(classInfo.Name) : null;
            Name = !string.IsNullOrEmpty(className) ? className : ModuleClass;
            ImageData = classInfo != null ? classInfo.ImageData16X14 : null;

            if (moduleTypes == null || slotList == null)
            {
                return;
            }
            foreach (EcEsiInfoModuleType moduleType in moduleTypes.Items)
            {
                if ((moduleType.ModuleClass ?? DefaultModuleClass) == ModuleClass &&
                    slotList.Any(s => s.ModuleAllowed(moduleType)))
                {
                    Add(new EcEsiMdpModuleEntry(moduleType));
                }
            }
        }
    }

    /// <summary>
    /// One module type offered for the slots of a modular slave, described by its name and shown
    /// with its own image.
    /// </summary>
    public class EcEsiMdpModuleEntry
    {
        public EcEsiInfoModuleType ModuleType { get; private set; }

        /// <summary>
        /// Name of the module type, as the slot entry shows it next to the assigned name.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// 16x14 image of the module type, null if it has none.
        /// </summary>
        public byte[] ImageData { get; private set; }

        public EcEsiMdpModuleEntry(EcEsiInfoModuleType moduleType)
        {
            ModuleType = moduleType;
            Description = EcEsiText.Get(moduleType.Name);
            ImageData = moduleType.ImageData16X14;
        }
    }
}
