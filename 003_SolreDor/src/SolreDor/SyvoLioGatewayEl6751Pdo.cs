/*
 * Models one EL6751 PDO and exposes its COB-ID, transmission type, inhibit time, event time and
 * own-COB-ID switch as one editable object-dictionary entry. ReadOdEntries builds and caches that
 * entry from Settings. WriteOdEntries parses the values back and clears the cache. When the
 * own-COB-ID switch is turned off, it also looks up the parent node in the gateway tree and
 * regenerates the COB-ID with GenCobId. The default COB-ID is built from the same transmit base
 * that GenCobId uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
namespace SolreDor
{
	using DraneZa = global::DraneZa.GatewayTexts;
	public class SyvoLioGatewayEl6751Pdo : SyvoLioGatewaySlave
	{
		/// <summary>
		/// Base COB-IDs for the transmit and receive directions, added to by GenCobId.
		/// </summary>
		public const uint CobIdTx = 0x180;
		public const uint CobIdRx = 0x200;
		private List<SyvoLioGatewayDevice.OdEntry> _odEntries;
		public El6751PdoSettings Settings { get; set; }
		public SyvoLioGatewayEl6751Pdo(SyvoLioGateway gateway) : base(gateway)
		{
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ESettingsView);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
			Name = DraneZa.DevEl6751Pdo;
			Settings = new El6751PdoSettings();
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
			// The COB-ID can be edited only while UseOwnCobId is set; otherwise it stays
			// read-only, because WriteOdEntries may regenerate it.
			var subCobId = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBuspCobId,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = !Settings.UseOwnCobId,
				Value = Settings.CobId.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subCobId);
			var subTransType = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBuspTransType,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.TransType.ToString(),
				MinValue = byte.MinValue.ToString(),
				MaxValue = byte.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subTransType);
			// Inhibit time is shown only when the owning gateway is an SyvoLioGatewayEl6751, since
			// this class accepts any SyvoLioGateway. The value is still built and written back in
			// either case.
			var subInhibitTime = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBuspInhibitTime,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.InhibitTime.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = Gateway is SyvoLioGatewayEl6751
			};
			headEntry.SubEntries.Add(subInhibitTime);
			var subEventTime = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBuspEventTime,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.EventTime.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subEventTime);
			var subUseOwnCobId = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBuspUseOwnCobId,
				DataType = SyvoLioGatewayDevice.OdDataType.EBool,
				ReadOnly = false,
				Value = Settings.UseOwnCobId ? DraneZa.ConstTrue : DraneZa.ConstFalse,
				Visible = true
			};
			headEntry.SubEntries.Add(subUseOwnCobId);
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
			// The sub-indices 0x00 to 0x04 follow the order in which ReadOdEntries adds the
			// sub-entries. byte.Parse and ushort.Parse throw on values outside 0–255 and 0–65535.
			Settings.CobId = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x00, Settings.CobId.ToString()));
			Settings.TransType = byte.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x01,
				Settings.TransType.ToString()));
			Settings.InhibitTime = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x02,
				Settings.InhibitTime.ToString()));
			Settings.EventTime = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x03,
				Settings.EventTime.ToString()));
			// The switch is parsed as a number, and only 1 counts as true.
			var useOwnCobId = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x04,
				Settings.UseOwnCobId ? DraneZa.ConstTrue : DraneZa.ConstFalse)) == 1;
			// Only a change from own COB-ID to generated COB-ID triggers regeneration. Turning the
			// switch on keeps whatever COB-ID was just written.
			var owCobIdChanged = Settings.UseOwnCobId && !useOwnCobId;
			Settings.UseOwnCobId = useOwnCobId;
			if (owCobIdChanged)
			{
				// This finds the tree link whose source is this PDO. Its TypeDataAsUint is the
				// module id, and the entry whose source is its destination leads to the owning
				// node.
				var element = Gateway.Tree.Entries.FirstOrDefault(c => c.Src == this);
				uint? nodeId = null;
				uint moduleId = 0u;
				if (element != null)
				{
					moduleId = element.TypeDataAsUint;
					var parent = Gateway.Tree.Entries.FirstOrDefault(c => c.Src == element.Dst);
					if (parent != null)
					{
						// The node id is taken only from an EL6751 slave or an
						// SyvoLioGatewayEl67510010 parent. With any other parent, or no tree
						// entry, nodeId stays null and the COB-ID written above is kept.
						if (parent.Dst is SyvoLioGatewayEl6751Slave) nodeId = ((SyvoLioGatewayEl6751Slave)parent.Dst).Settings.NodeId;
						if (parent.Dst is SyvoLioGatewayEl67510010) nodeId = ((SyvoLioGatewayEl67510010)parent.Dst).Settings.NodeId;
					}
				}
				if (nodeId != null)
				{
					// The regenerated COB-ID is always a transmit COB-ID, and it replaces the
					// value parsed at sub-index 0x00.
					Settings.CobId = GenCobId((uint)nodeId, moduleId, false);
				}
			}
			_odEntries = null;
			return UpdateSlaveDependencies(skipUpdateDependencies);
		}

		/// <summary>
		/// Each module after the first moves the COB-ID up by 0x100. For example, node 5, module 2,
		/// transmit gives 0x180 + 5 + 0x100 = 0x285. Module 1 adds nothing, so node 5 then gives
		/// 0x185.
		/// </summary>
		public static uint GenCobId(uint nodeId, uint moduleId, bool isRx)
		{
			return (isRx ? CobIdRx : CobIdTx) + nodeId + (moduleId - 1) * 0x100;
		}

		#region -- Subclasses --

		public class El6751PdoSettings
		{
			public uint CobId { get; set; }
			public byte TransType { get; set; }
			public ushort InhibitTime { get; set; }
			public ushort EventTime { get; set; }
			public bool UseOwnCobId { get; set; }
			public El6751PdoSettings()
			{
				// 0x181 equals GenCobId(1, 1, false), the transmit COB-ID for node 1, module 1.
				// TransType starts at 0xFF, the top of its 0–255 range.
				CobId = CobIdTx + 1;
				TransType = 0xFF;
				InhibitTime = 0;
				EventTime = 0;
				UseOwnCobId = false;
			}
		}
		#endregion

	}
}
