/*
 * Models a bare EL6751 node entry in the gateway tree that has no settings or object-dictionary
 * entries, only a name and a tree key built from the shared prefix, UniqueId, '#' and Name.
 */
using App.Strings;
namespace SolreDor
{
	using DraneZa = global::DraneZa.GatewayTexts;
	public class SyvoLioGatewayEl6751Node : SyvoLioGatewaySlave
	{
		public SyvoLioGatewayEl6751Node(SyvoLioGateway gateway) : base(gateway)
		{
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
			Name = DraneZa.DevEl6751Node;
		}
		public override string ToString()
		{
			return Name;
		}
		public override string ToTreeName()
		{
			return string.Concat(StringTable.Text682(), UniqueId, "#", Name);
		}
	}
}
