/*
 * Module type for this gateway variant; it only replaces the base module's default name.
 */
using System.Xml.Serialization;

namespace SolreDor {
    public class SyvoLioGatewayEl67520010Module : SyvoLioGatewayEl6752BaseModule
    {
             public SyvoLioGatewayEl67520010Module(SyvoLioGatewayEl67520010 gateway)
            : base(gateway)
        {
            Name = "EcErrorModule";
        }
    }
}
