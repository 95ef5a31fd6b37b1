/*
 * Models one module behind a Bk1120 gateway as a gateway slave. The constructor turns on a fixed
 * set of view features and takes a new name from the string table. The module entry, when set,
 * supplies the displayed name. LoadCatalogData fills Pdos from the gateway's module data.
 */
using System.Collections.Generic;
using App.Strings;

namespace SolreDor
{
    public class SyvoLioGatewayBk1120Slave : SyvoLioGatewaySlave
    {
        public SyvoLioGatewayDevice.GatewayModuleEntry ModuleEntry { get; set; }

        public SyvoLioGatewayBk1120Slave(SyvoLioGatewayBk1120 gateway, SyvoLioGatewayDevice.GatewayModuleEntry moduleEntry)
            : base(gateway)
        {
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ENameIsReadOnly);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EPdoView);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EVariablesView);

            Name = StringTable.GetNewSlaveName();
            ModuleEntry = moduleEntry;
        }

        public override string ToString()
        {
            // Falls back to Name when no module entry is set.
            return (ModuleEntry == null) ? Name : ModuleEntry.Name;
        }

        public override string ToTreeName()
        {
            return StringTable.Text682() + UniqueId + StringTable.GetTreeNameSeparator() + (ModuleEntry != null ? ModuleEntry.Name : Name);
        }

        /// <summary>
        /// Appends a Clone() of each module PDO without clearing Pdos first, so a second call adds
        /// them again.
        /// </summary>
        public void LoadCatalogData(SyvoLioSlave slave)
        {
            var pdos = SyvoLioGatewayBk1120.GetModulePdos(slave, ModuleEntry);
            foreach (var pdo in pdos)
                Pdos.Add(pdo.Clone());
        }

        public static List<SyvoLioSlavePdo.Pdo> GetPdosOfModule(SyvoLioSlave slave, SyvoLioGatewayBk1120.Bk1120CatalogDevice device)
        {
            return SyvoLioGatewayBk1120.GetModulePdos(slave, device);
        }
    }
}
