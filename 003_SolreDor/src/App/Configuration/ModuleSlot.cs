/*
 * The place a module description comes from: the module list file of a modular device. Each
 * ModuleInfo keeps the list it was read from as its owner.
 */
namespace App.Configuration
{
    internal class ModuleSlot
    {
        public ModuleSlot(string fileName)
        {
            this.FileName = fileName;
        }

        /// <summary>The name of the module list file, as the device description references it.</summary>
        public string FileName { get; private set; }
    }
}
