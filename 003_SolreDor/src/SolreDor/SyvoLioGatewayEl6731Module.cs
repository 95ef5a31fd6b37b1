/*
 * Module for the SyvoLioGatewayEl6731 gateway that adds the settings view feature to the base
 * module and sets its name.
 */
namespace SolreDor
{
  using DraneZa = global::DraneZa.GatewayTexts;
  public class SyvoLioGatewayEl6731Module : SyvoLioGatewayEl6731BaseModule
  {
    public SyvoLioGatewayEl6731Module(SyvoLioGatewayEl6731 gateway)
      : base(gateway)
    {
      GatewayFeatures.Add(EGatewayFeature.ESettingsView);

      Name = DraneZa.Module;
    }
  }
}
