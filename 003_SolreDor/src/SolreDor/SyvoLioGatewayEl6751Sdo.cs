/*
 * Models one EL6751 SDO write job with an index, sub-index, length and value, and exposes these as
 * one editable object-dictionary entry. ReadOdEntries builds and caches the entry from Settings,
 * with ranges taken from each field's type. WriteOdEntries parses the first four sub-entries back
 * into Settings, clears the cache so the next read reflects them, and then calls the base
 * dependency update.
 */
using System.Collections.Generic;
using App.Strings;
namespace SolreDor
{
	using DraneZa = global::DraneZa.GatewayTexts;
	public class SyvoLioGatewayEl6751Sdo : SyvoLioGatewaySlave
	{
		/// <summary>
		/// Cached entry list; null forces ReadOdEntries to rebuild it from Settings.
		/// </summary>
		private List<SyvoLioGatewayDevice.OdEntry> _odEntries;
		public El6751SdoSettings Settings { get; set; }
		public SyvoLioGatewayEl6751Sdo(SyvoLioGateway gateway) : base(gateway)
		{
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ESettingsView);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
			Name = DraneZa.DevEl6751Sdo;
			Settings = new El6751SdoSettings();
		}
		public override string ToString()
		{
			return Name;
		}
		public override string ToTreeName()
		{
			return StringTable.Text682() + UniqueId + "#" + Name;
		}
		public override List<SyvoLioGatewayDevice.OdEntry> ReadOdEntries()
		{
			if (_odEntries != null) return _odEntries;
			var entries = new List<SyvoLioGatewayDevice.OdEntry>();
			var headEntry =
				new SyvoLioGatewayDevice.OdEntry { Index = 1, Name = DraneZa.HeadDeviceType, Visible = true };
			// MinValue and MaxValue are the limits of the ushort field, 0 to 65535, so the editor
			// range matches what WriteOdEntries can parse.
			var subIndex = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParSdoIndex,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.Index.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subIndex);
			var subSubIndex = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParSdoSubIndex,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.SubIndex.ToString(),
				MinValue = byte.MinValue.ToString(),
				MaxValue = byte.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subSubIndex);
			// The length offers a fixed list of five named choices, with each choice's value equal
			// to its name.
			var subLength = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParSdoLength,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.Length.ToString(),
				Visible = true,
				EnumValues = new List<SyvoLioGatewayDevice.OdEnumEntry>
				{
					new SyvoLioGatewayDevice.OdEnumEntry {Name = DraneZa.ConstFalse, Value = DraneZa.ConstFalse},
					new SyvoLioGatewayDevice.OdEnumEntry {Name = DraneZa.ConstTrue, Value = DraneZa.ConstTrue},
					new SyvoLioGatewayDevice.OdEnumEntry {Name = DraneZa.Const32Bit, Value = DraneZa.Const32Bit},
					new SyvoLioGatewayDevice.OdEnumEntry {Name = DraneZa.ConstUdint, Value = DraneZa.ConstUdint},
					new SyvoLioGatewayDevice.OdEnumEntry {Name = DraneZa.ConstDword, Value = DraneZa.ConstDword},
				}
			};
			headEntry.SubEntries.Add(subLength);
			var subValue = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParSdoValue,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.Value.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subValue);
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
			// The sub-indices 0x00 to 0x03 follow the order in which ReadOdEntries adds index,
			// sub-index, length and value. Each parse throws if the text is not a number within
			// its field type.
			Settings.Index = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x00,
				Settings.Index.ToString()));
			Settings.SubIndex = byte.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x01,
				Settings.SubIndex.ToString()));
			Settings.Length = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x02,
				Settings.Length.ToString()));
			Settings.Value = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x03,
				Settings.Value.ToString()));
			_odEntries = null;
			return UpdateSlaveDependencies(skipUpdateDependencies);
		}

		#region -- Subclasses --

		/// <summary>
		/// The class has no constructor, so every field starts at 0.
		/// </summary>
		public class El6751SdoSettings
		{
			public ushort Index { get; set; }
			public byte SubIndex { get; set; }
			public ushort Length { get; set; }
			public uint Value { get; set; }
		}
		#endregion

	}
}
