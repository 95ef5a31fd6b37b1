using System;
using App.Configuration;
using App.Options;

namespace App.Layout
{
    internal class ModuleEntryConfig
    {
        public string Description { get; set; }
        public ModuleInfo GetModule()
        {
            return ModuleInfo;
        }
        public byte[] ImageData { get; set; }
        public byte[] ModuleClassImageData { get; set; }
        public ModuleInfo ModuleInfo { get; set; }
        public string Name { get; set; }

        // entry of a module type: named by its type, described by its name
        public ModuleEntryConfig(ModuleInfo moduleInfo, byte[] moduleClassImageData)
        {
            ModuleInfo = moduleInfo;
            Name = moduleInfo.ModuleIdent;
            Description = moduleInfo.Name;
            ImageData = moduleInfo.ImageData;
            ModuleClassImageData = moduleClassImageData;
        }
    }
}
