/*
 * Gateway slave built from a catalog device. Its ToString text, tree label and numeric ModuleIdent
 * are all derived from the catalog entry's Id.
 */
namespace SolreDor
{
    public class SyvoLioGatewayMdpSlave : SyvoLioGatewaySlave
    {
        public uint ModuleIdent
        {
            get
            {
                // Returns 0 when no catalog device is attached.
                if (CatalogDevice == null)
                {
                    return 0;
                }
                // uint.Parse throws when Id is not a decimal number within the uint range.
                return uint.Parse(CatalogDevice.Id);
            }
        }

        public SyvoLioGatewayMdpSlave(SyvoLioGatewayMdp gateway, SyvoLioGateway.CatalogDevice device)
            : base(gateway) // you must call the base constructor if there is no parameterless constructor
        {
            // Replaces the "new slave" name that the base constructor sets.
            Name = "new device";
            CatalogDevice = device;
        }

        public override string ToString()
        {
            return CatalogDevice.Name + " (" + CatalogDevice.Id + ")";
        }

        public override string ToTreeName()
        {
            return "! " + CatalogDevice.Id;
        }
    }
}
