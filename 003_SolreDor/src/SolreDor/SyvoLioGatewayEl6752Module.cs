/*
 * Module type for the plain EL6752 gateway, only overriding the base default name.
 */
namespace SolreDor {
    public class SyvoLioGatewayEl6752Module : SyvoLioGatewayEl6752BaseModule
    {
        public SyvoLioGatewayEl6752Module(SyvoLioGatewayEl6752 gateway) : base(gateway)
        {
            Name = "Erorr Module";
        }
    }
}
