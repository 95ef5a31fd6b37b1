/*
 * Models one gateway module as a slave that shows general settings under a fixed, read-only name
 * and a hidden address. Display text comes from the module entry's name, or falls back to Name
 * when there is no entry. Loading catalog data gets the slave's PDO list from the gateway, passes
 * it with the catalog devices to the gateway's module filter, and appends the result to Pdos.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using App.Strings;

namespace SolreDor
{
    public class SyvoLioGatewayEl66310010Slave : SyvoLioGatewaySlave
    {
        /// <summary>
        /// Entry from SI_Module_Info box which contains image version, name  and index group.
        /// </summary>
        public SyvoLioGatewayDevice.GatewayModuleEntry ModuleEntry { get; set; }

        public SyvoLioGatewayEl66310010Slave(SyvoLioGatewayEl66310010 gateway, SyvoLioGatewayDevice.GatewayModuleEntry moduleEntry)
            : base(gateway)
        {
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ENameIsReadOnly);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
            // This name is the fallback label whenever ModuleEntry is null.
            Name = StringTable.GeneralSettingsText();
            ModuleEntry = moduleEntry;
        }

        public override string ToString()
        {
            if (ModuleEntry == null)
            {
                return Name;
            }
            return ModuleEntry.Name;
        }

        public override string ToTreeName()
        {
            // The tree label joins the prefix text, UniqueId, the separator text and the module
            // name, so UniqueId 3 gives prefix, "3", separator, name.
            return $"{StringTable.Text682()}{UniqueId}{StringTable.SpaceHyphenSpaceText()}{(ModuleEntry != null ? ModuleEntry.Name : Name)}";
        }

        public void LoadCatalogData(SyvoLioSlave slave)
        {         
            // If CatalogDevice is of another type, the as cast gives null, which goes into the
            // array as its only element.
            List<SyvoLioSlavePdo.Pdo> pdoContainer = GetPdosOfModule(slave, CatalogDevice as SyvoLioGatewayEl66310010.El66310010CatalogDevice);
            if (pdoContainer.Count > 0)
            {
                Pdos.AddRange(pdoContainer);
            }
        }

        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModule(SyvoLioSlave slave, SyvoLioGatewayEl66310010.El66310010CatalogDevice device)
        {
            return GetPdosOfModules(slave, new SyvoLioGatewayEl66310010.El66310010CatalogDevice[] { device });
        }

        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModules(SyvoLioSlave slave, SyvoLioGatewayEl66310010.El66310010CatalogDevice[] devices)
        {
            List<SyvoLioSlavePdo.Pdo> pdos = SyvoLioGatewayEl66310010.GetPdos(slave, false);
            // The return value is not used, and the same list from GetPdos is returned.
            SyvoLioGatewayEl66310010.GetModulePdos(pdos, devices);
            return pdos;
        }
    }
}
