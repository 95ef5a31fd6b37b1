/*
 * Models an EL6751 slave node with its node id, guarding values, heartbeat switch and timeouts,
 * exposed as one editable object-dictionary entry. It is also the parent that the PDO class reads
 * NodeId from when it regenerates a COB-ID. ReadOdEntries builds and caches the entry from
 * Settings. WriteOdEntries parses six sub-entries back, clears the cache and runs the base
 * dependency update. Guard time and life-time factor are shown read-only, but they are still
 * parsed back on write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
namespace SolreDor
{
	using DraneZa = global::DraneZa.GatewayTexts;
	public class SyvoLioGatewayEl6751Slave : SyvoLioGatewaySlave
	{
		/// <summary>
		/// Cached entry list, rebuilt from Settings whenever WriteOdEntries has set it to null.
		/// </summary>
		private List<SyvoLioGatewayDevice.OdEntry> _odEntries;
		public El6751SlaveSettings Settings { get; set; }
		public SyvoLioGatewayEl6751Slave(SyvoLioGatewayEl6751 gateway) : base(gateway)
		{
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ESettingsView);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EPdoView);
			GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EVariablesView);
			Name = DraneZa.DevEl6751Slave;
			Settings = new El6751SlaveSettings();
		}
		public override string ToString()
		{
			return Name;
		}
		public override string ToTreeName()
		{
			return string.Concat(StringTable.Text682(), UniqueId, "#", Name);
		}
		public override List<SyvoLioGatewayDevice.OdEntry> ReadOdEntries()
		{
			if (_odEntries != null) return _odEntries;
			var entries = new List<SyvoLioGatewayDevice.OdEntry>();
			var headEntry =
				new SyvoLioGatewayDevice.OdEntry { Index = 1, Name = DraneZa.HeadDeviceType, Visible = true };
			// The node id is offered over the full ushort range, 0 to 65535. It starts at 0
			// because the settings constructor leaves it unset.
			var subNodeId = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusNodeId,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.NodeId.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subNodeId);
			// Read-only only in the editor. WriteOdEntries still parses sub-index 0x01 back into
			// GuardTime.
			var subGuardTime= new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusGuardTime,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = true,
				Value = Settings.GuardTime.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subGuardTime);
			var subLifeTimeFactor = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusLifeTimeFactor,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = true,
				Value = Settings.LifeTimeFactor.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subLifeTimeFactor);
			var subUseHeartbeat = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusUseHeartbeat,
				DataType = SyvoLioGatewayDevice.OdDataType.EBool,
				ReadOnly = false,
				Value = Settings.UseHeartbeat ? DraneZa.ConstTrue : DraneZa.ConstFalse,
				Visible = true
			};
			headEntry.SubEntries.Add(subUseHeartbeat);
			var subSdoTimeout = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusSdoTimeout,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.SdoTimeout.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subSdoTimeout);
			var subBootTimeout = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusBootTimeout,
				DataType = SyvoLioGatewayDevice.OdDataType.EUint,
				ReadOnly = false,
				Value = Settings.BootTimeout.ToString(),
				MinValue = ushort.MinValue.ToString(),
				MaxValue = ushort.MaxValue.ToString(),
				Visible = true
			};
			headEntry.SubEntries.Add(subBootTimeout);
			// The head entry is added to the list before its last three sub-entries, which still
			// works because the list holds the same object that is filled in below.
			entries.Add(headEntry);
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
			// The exported flag is hidden and always false when the entry is built, and it is not
			// read back.
			var subExported = new SyvoLioGatewayDevice.OdSubEntry
			{
				Name = DraneZa.ParBusExported,
				DataType = SyvoLioGatewayDevice.OdDataType.EBool,
				ReadOnly = false,
				Value = DraneZa.ConstFalse,
				Visible = false
			};
			headEntry.SubEntries.Add(subExported);
			headEntry.UpdateParentOfSubEntries();
			_odEntries = entries;
			return _odEntries;
		}
		public override bool WriteOdEntries(List<SyvoLioGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
		{
			// The sub-indices 0x00 to 0x05 follow the order of the visible sub-entries in
			// ReadOdEntries. The three hidden ones, from 0x06 up, are ignored.
			Settings.NodeId = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x00,
				Settings.NodeId.ToString()));
			Settings.GuardTime = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x01,
				Settings.GuardTime.ToString()));
			Settings.LifeTimeFactor = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x02,
				Settings.LifeTimeFactor.ToString()));
			// The heartbeat switch is parsed as a number, and only 1 makes it true.
			Settings.UseHeartbeat = uint.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x03,
				Settings.UseHeartbeat ? DraneZa.ConstTrue : DraneZa.ConstFalse)) == 1;
			Settings.SdoTimeout = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x04,
				Settings.SdoTimeout.ToString()));
			Settings.BootTimeout = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 1, 0x05,
				Settings.BootTimeout.ToString()));
			_odEntries = null;
			return UpdateSlaveDependencies(skipUpdateDependencies);
		}

		#region -- Subclasses --

		public class El6751SlaveSettings
		{
			#region -- Additional Fields --

			public ushort NodeId { get; set; }
			public ushort GuardTime { get; set; }
			public ushort LifeTimeFactor { get; set; }
			public bool UseHeartbeat { get; set; }
			public ushort SdoTimeout { get; set; }
			public ushort BootTimeout { get; set; }

			#endregion

			/// <summary>
			/// The defaults are guard time 100, life-time factor 3, heartbeat on, and both timeouts
			/// 2000. NodeId keeps its default of 0.
			/// </summary>
			public El6751SlaveSettings()
			{
				GuardTime = 100;
				LifeTimeFactor = 3;
				UseHeartbeat = true;
				SdoTimeout = 2000;
				BootTimeout = 2000;
			}
		}
		#endregion
	}
}
