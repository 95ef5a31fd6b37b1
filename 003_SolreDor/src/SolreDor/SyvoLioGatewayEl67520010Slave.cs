/*
 * Slave type for this gateway variant; its constructor presets a default name and fixed decimal
 * identity settings for vendor, device type, product code and revision.
 */
namespace SolreDor {
    public class SyvoLioGatewayEl67520010Slave : SyvoLioGatewayEl6752BaseSlave
    {
        public SyvoLioGatewayEl67520010Slave(SyvoLioGatewayEl67520010 gateway) 
            : base(gateway)
        {
            Name = "Erorr";
            Settings.VendorId       = 108;             // 6C
            Settings.DeviceType     = 12;              // C
            Settings.ProductCode    = 6752;            // 1A60
            Settings.Revision       = 17;              // 11
        }
    }
}
