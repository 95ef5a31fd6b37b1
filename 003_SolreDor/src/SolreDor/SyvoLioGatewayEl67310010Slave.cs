/*
 * Ties the shared base slave logic to the SyvoLioGatewayEl67310010 gateway type and sets its own
 * display name.
 */
namespace SolreDor
{
  using DraneZa = global::DraneZa.GatewayTexts;
  public class SyvoLioGatewayEl67310010Slave : SyvoLioGatewayEl6731BaseSlave
  {
    public SyvoLioGatewayEl67310010Slave(SyvoLioGatewayEl67310010 gateway)
      : base(gateway)
    {
      Name = DraneZa.Slave;
    }
  }
}
