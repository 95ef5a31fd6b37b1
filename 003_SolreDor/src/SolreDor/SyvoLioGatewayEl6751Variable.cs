/*
 * Models a bare EL6751 variable entry in the gateway tree that has a stored numeric data type and
 * a name, with a tree key built from the shared prefix, UniqueId, '#' and Name. It adds no
 * object-dictionary entries.
 */
using App.Strings;
namespace SolreDor
{
	using DraneZa = global::DraneZa.GatewayTexts;
	public class SyvoLioGatewayEl6751Variable : SyvoLioGatewaySlave
	{
		public uint DataType { get; set; }
		public SyvoLioGatewayEl6751Variable(SyvoLioGateway gateway) : base(gateway)
		{
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
			Name = DraneZa.DevEl6751Variable;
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
