/*
 * Builds a slave bound to the given gateway and sets its Name from the string table.
 */
using App.Strings;

namespace SolreDor
{
    public class SyvoLioGatewayEl6752Slave : SyvoLioGatewayEl6752BaseSlave
    {
        public SyvoLioGatewayEl6752Slave(SyvoLioGatewayEl6752 gateway) : base(gateway)
        {
            Name = App.Strings.StringTable.aAt();
        }
    }
}
