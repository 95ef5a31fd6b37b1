/*
 * Shared base for EL6752 gateway modules: the constructor flags each module as having a hidden
 * address, read-only name and general and PDO views, the name methods prefer the catalog device's
 * name, and LoadCatalogData fills Pdos from the catalog.
 */
using System.Linq;

namespace SolreDor
{
    public class SyvoLioGatewayEl6752BaseModule : SyvoLioGatewaySlave {

        public SyvoLioGatewayEl6752BaseModule(SyvoLioGatewayEl6752Base gateway) : base(gateway)
        {
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ENameIsReadOnly);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EPdoView);

            Name = "Eror Module";
        }

        public override string ToString() {
            return CatalogDevice == null ? Name : CatalogDevice.Name;
        }

        public override string ToTreeName()
        {
            // For UniqueId 3 and a catalog device named "X" this gives "Module 3 - X"; without a
            // catalog device the module's own Name is used.
            return ("Module "
                + UniqueId + " - " 
                + (CatalogDevice != null ? CatalogDevice.Name : Name));
        }

        #region Catalog

        /// <summary>
        /// Loads the PDOs of this module from its EL6752 catalog device.
        /// </summary>
        /// <param name="parentSlave">Parent slave of this module.</param>
        public void LoadCatalogData(SyvoLioGatewayEl6752BaseSlave parentSlave)
        {
            // Only an El6752CatalogDevice carries module PDOs; for any other or no catalog device
            // Pdos is left unchanged.
            SyvoLioGatewayEl6752Base.El6752CatalogDevice catalogDevice = CatalogDevice as SyvoLioGatewayEl6752Base.El6752CatalogDevice;
            if (catalogDevice == null) return;

                // parentSlave is dereferenced here, so it must be non-null once a matching catalog
                // device is set.
                Pdos = SyvoLioGatewayEl6752Base.GetPdosOfModule(parentSlave.Gateway.Slave, parentSlave.Name, catalogDevice);
        }

        #endregion
    }
}
