/*
 * Models an acceptance-range filter under an EL6751 gateway and exposes its two bounds as one
 * editable object-dictionary entry. ReadOdEntries builds that entry from Settings and caches it.
 * WriteOdEntries parses the edited bounds back into Settings, drops the cache so the next read
 * rebuilds from the new values, and then runs the base dependency update. The two hidden
 * sub-entries carry the name and an inactive flag, and they are never read back.
 */
using System.Collections.Generic;
using App.Strings;
namespace SolreDor
{
	using DraneZa = global::DraneZa.GatewayTexts;
	public class SyvoLioGatewayEl6751Filter : SyvoLioGatewaySlave
	{
		/// <summary>
		/// Cached result of ReadOdEntries; null means the list must be rebuilt from Settings.
		/// WriteOdEntries clears it after every write.
		/// </summary>
		private List<SyvoLioGatewayDevice.OdEntry> _odEntries;
		public El6751FilterSettings Settings { get; set; }
		public SyvoLioGatewayEl6751Filter(SyvoLioGatewayEl6751 gateway) : base(gateway)
		{
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ESettingsView);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
			Name = DraneZa.DevEl6751Filter;
			Settings = new El6751FilterSettings();
		}
		public override string ToString()
		{
			return Name;
		}
		public override string ToTreeName()
		{
			// The key is the shared text prefix, then UniqueId, '#' and Name, so two filters with
			// the same display name still get distinct keys.
			return StringTable.Text682() + UniqueId + "#" + Name;
		}
		public override List<SyvoLioGatewayDevice.OdEntry> ReadOdEntries()
		{
			// While the cache is set, callers get the same list instance, so changes they make to
			// it last until WriteOdEntries clears it.
			if (_odEntries != null) return _odEntries;
			var entries = new List<SyvoLioGatewayDevice.OdEntry>();
			var headEntry =
				new SyvoLioGatewayDevice.OdEntry { Index = 1, Name = DraneZa.HeadDeviceType, Visible = true };
			var subAcceptStart = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusFilterAcceptanceStart,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.AcceptanceStart.ToString(),
				Visible = true
			};
			// Adding order fixes the sub-index: start is 0x00 and end is 0x01, which is what
			// WriteOdEntries reads back.
			headEntry.SubEntries.Add(subAcceptStart);
			var subAcceptEnd = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusFilterAcceptanceEnd,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.AcceptanceEnd.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subAcceptEnd);
			var subId = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusId,
				DataType = SyvoLioGatewayDevice.OdDataType.EString,
				ReadOnly = false,
				Value = Name,
				Visible = false
			};
			headEntry.SubEntries.Add(subId);
			var subActive = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusActive,
				DataType = SyvoLioGatewayDevice.OdDataType.EBool,
				ReadOnly = false,
				Value = DraneZa.ConstFalse,
				Visible = false
			};
			headEntry.SubEntries.Add(subActive);
			headEntry.UpdateParentOfSubEntries();
			entries.Add(headEntry);
			_odEntries = entries;
			return _odEntries;
		}

		public override bool WriteOdEntries(List<SyvoLioGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
		{
			// The current bound is passed as the last argument of each lookup. uint.Parse throws
			// if the resulting text is not a whole number from 0 to uint.MaxValue.
			Settings.AcceptanceStart = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x00,
				Settings.AcceptanceStart.ToString()));
			Settings.AcceptanceEnd = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x01,
				Settings.AcceptanceEnd.ToString()));
			_odEntries = null;
			return UpdateSlaveDependencies(skipUpdateDependencies);
		}

		#region -- Subclasses --

		public class El6751FilterSettings
		{
			public uint AcceptanceStart { get; set; }
			public uint AcceptanceEnd { get; set; }
		}

		#endregion

	}
}
