/*
 * Ties the shared base module logic to the SyvoLioGatewayEl67310010 gateway type and sets its own
 * display name.
 */
namespace SolreDor
{
  using DraneZa = global::DraneZa.GatewayTexts;
  public class SyvoLioGatewayEl67310010Module : SyvoLioGatewayEl6731BaseModule
  {
    public SyvoLioGatewayEl67310010Module(SyvoLioGatewayEl67310010 gateway)
      : base(gateway)
    {
      Name = DraneZa.Module;
    }
  }
}
