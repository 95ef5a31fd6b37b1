/*
 * Maps a slave's Ethernet-over-EtherCAT configuration to and from an editable settings object, and
 * offers helpers for MAC address text and init-command list views. Create builds the wrapper and
 * adds the EEoe feature only when the slave configuration has an EoE section. Read then copies
 * that section's flags, addresses and init commands into the slave's EoeData object. Write copies
 * an EoeSettings back into the same section and calls Device.UpdateDependencies. Read dereferences
 * the EoE section without null checks, so it should only run on slaves where Create found that
 * section.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using DraneZa;

namespace SolreDor
{
	public class SyvoLioSlaveEoe
	{
		/// <summary>
		/// This the frame type which is exchanged between master and slave.
		/// <para />slaves only requests the fragment request
		/// <para />master could request the rest of them
		/// </summary>
		public enum EEoeFrameType
		{
			EUnknown = -1,
			/// <summary>
			/// (ETG 1200 chapter: 5.3.2)
			/// </summary>
			EFragmentRequest = 0,
			/// <summary>
			/// (ETG 1200 chapter: 5.3.1)
			/// </summary>
			ETimestampResponse = 1,
			/// <summary>
			/// (ETG 1200 chapter: 5.4.1)
			/// </summary>
			EIpParameterRequest = 2,
			/// <summary>
			/// (ETG 1200 chapter: 5.5.6.1)
			/// </summary>
			ESetMacAddressFilterRequest = 4,
		}

		private readonly SyvoLioSlave _slave;

		/// <summary>
		/// A container with ready-to-write EoE settings.
		/// </summary>
		public EoeSettings Settings { get; private set; }
		/// <summary>
		/// A list represents the initialization commands. <para />
		/// Each command will be sent to the slave, after the slave gets into Pre-Operational state.<para />
		/// After the command was sent, the slave should answer with a response after some time.
		/// </summary>
		public ReadOnlyCollection<InitCmd> InitCmds { get; set; }

		private SyvoLioSlaveEoe(SyvoLioSlave slave)
		{
			_slave = slave;
			// Starts with an empty list, so list views have something to show even when Read never
			// runs or the configuration has no init commands.
			InitCmds = new List<InitCmd>().AsReadOnly();
			Settings = new EoeSettings();
		}

		public static SyvoLioSlaveEoe Create(SyvoLioSlave slave)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, global::App.Strings.StringTable.Text670()))
			{
				return null;
			}

			var eoe = new SyvoLioSlaveEoe(slave);

			// An EoE block missing at either level leaves the object usable but without the EEoe
			// feature.
			if (slave.SlaveConfig.daz().aD() == null)
			{
				return eoe;
			}

			if (slave.SlaveConfig.daz().aD().Eoe == null)
			{
				return eoe;
			}

			slave.Features.Add(SyvoLioSlave.EFeature.EEoe);
			return eoe;
		}

		public void Read()
		{
			// Fills the settings held by the slave's EoeData, which need not be this instance's
			// Settings property.
			var eoeSettings = _slave.EoeData.Settings;

			// eoe settings
			eoeSettings.MacAddress = _slave.SlaveConfig.daz().aD().Eoe.MacAddress;
			eoeSettings.UserdefinedMacAddress = _slave.SlaveConfig.daz().aD().Eoe.HasGateway;
			eoeSettings.TimeStampSupported = _slave.SlaveConfig.daz().aD().Eoe.HasTimestamp;
			eoeSettings.VirtualSwitchPortEnabled = _slave.SlaveConfig.daz().aD().Eoe.HasDataPort;
			eoeSettings.DnsName = _slave.SlaveConfig.daz().aD().Eoe.Hostname;
			eoeSettings.IpAddressAssigned = _slave.SlaveConfig.daz().aD().Eoe.HasIpAddress;
			eoeSettings.EoESetIpRequest = _slave.SlaveConfig.daz().aD().Eoe.HasDnsServer;
			eoeSettings.IpAddress = _slave.SlaveConfig.daz().aD().Eoe.IpAddress;
			eoeSettings.SubnetMask = _slave.SlaveConfig.daz().aD().Eoe.SubnetMask;
			eoeSettings.DefaultGateway = _slave.SlaveConfig.daz().aD().Eoe.Gateway;
			eoeSettings.DnsServerIpAddress = _slave.SlaveConfig.daz().aD().Eoe.DnsServer;

			// Without a user-defined address, the MAC array read from the configuration is
			// overwritten in place with the one derived from the slave's physical address.
			if (!eoeSettings.UserdefinedMacAddress)
			{
				GenerateDefaultMacAddress(_slave.SlaveConfig.b().a(), eoeSettings.MacAddress);
			}

			// With no init commands configured, InitCmds keeps its previous value instead of being
			// cleared.
			if (_slave.SlaveConfig.daz().aD().Eoe.InitCommands != null)
			{
				var initCmds = new List<InitCmd>();

				foreach (var initCmd in _slave.SlaveConfig.daz().aD().Eoe.InitCommands)
				{
					var entry = new InitCmd()
					{
						Fixed = initCmd.Active,
						Data = initCmd.Payload,
						Comment = initCmd.Name
					};

					// Each configured transition is cast directly to ETransition, so both enums
					// must use the same numeric values.
					foreach (var transition in ((global::App.Configuration.EoeCommandFlags)initCmd).Transitions)
					{
						entry.Transition.Add((SyvoLioSlaveInitCmd.ETransition)transition);
					}

					initCmds.Add(entry);
				}

				_slave.EoeData.InitCmds = initCmds.AsReadOnly();
			}
		}

		public bool Write(EoeSettings eoe)
		{
			// Only a missing configuration block makes this return false; every other path writes
			// and then updates the device's dependencies.
			if (_slave.SlaveConfig.daz().aD() == null)
			{
				return false;
			}

			// Bytes are copied into the existing configuration array, so that array must be at
			// least as long as eoe.MacAddress.
			for (var i = 0; i < eoe.MacAddress.Length; i++)
			{
				_slave.SlaveConfig.daz().aD().Eoe.MacAddress[i] = eoe.MacAddress[i];
			}

			_slave.SlaveConfig.daz().aD().Eoe.HasGateway = eoe.UserdefinedMacAddress;
			_slave.SlaveConfig.daz().aD().Eoe.HasTimestamp = eoe.TimeStampSupported;
			_slave.SlaveConfig.daz().aD().Eoe.HasDataPort = eoe.VirtualSwitchPortEnabled;
			_slave.SlaveConfig.daz().aD().Eoe.Hostname = eoe.DnsName;
			_slave.SlaveConfig.daz().aD().Eoe.HasIpAddress = eoe.IpAddressAssigned;
			_slave.SlaveConfig.daz().aD().Eoe.HasDnsServer = eoe.EoESetIpRequest;
			_slave.SlaveConfig.daz().aD().Eoe.IpAddress = eoe.IpAddress;
			_slave.SlaveConfig.daz().aD().Eoe.SubnetMask = eoe.SubnetMask;
			_slave.SlaveConfig.daz().aD().Eoe.Gateway = eoe.DefaultGateway;
			_slave.SlaveConfig.daz().aD().Eoe.DnsServer = eoe.DnsServerIpAddress;

			_slave.Device.UpdateDependencies();

			return true;
		}

		/// <summary>
		/// Generate a default MAC address from the given physical address.
		/// </summary>
		/// <param name="physAddr">The physical address.</param>
		/// <param name="macAddress">Out-address. Should have length for 6 (see ETG1200)</param>
		public static void GenerateDefaultMacAddress(uint physAddr, byte[] macAddress)
		{
			// A true result from AssertArgument means a null array or a length other than 6, and
			// the array is then left unchanged.
			if (DraneZa.Logger.InternalError.AssertArgument(macAddress != null && macAddress.Length == 6, global::App.Strings.StringTable.Text671()))
			{
				return;
			}

			macAddress[0] = 0x02;
			macAddress[1] = 0x00;
			macAddress[2] = 0x00;
			macAddress[3] = 0x00;
			// Only the low 16 bits of physAddr are used: for example, 0x00011234 gives bytes 4 and
			// 5 of 0x12 and 0x34.
			macAddress[4] = (byte)((physAddr & 0xFF00) >> 8);
			macAddress[5] = (byte)((physAddr & 0xFF) >> 0);
		}

		public static string MacAddressToString(byte[] macAddress)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(macAddress != null && macAddress.Length == 6, global::App.Strings.StringTable.Text672()))
			{
				// Invalid input yields this fallback text instead of an exception.
				return global::App.Strings.StringTable.GetString58();
			}

			return string.Format(global::App.Strings.StringTable.Text673(), macAddress[0], macAddress[1], macAddress[2], macAddress[3], macAddress[4], macAddress[5]);
		}

		public static byte[] MacAddressFromString(string macAddressAsString)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(macAddressAsString), global::App.Strings.StringTable.Text674()))
			{
				return null;
			}

			var result = new byte[6];
			// Tokens are separated by spaces, and runs of spaces count as one separator.
			var splits = macAddressAsString.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

			// At most six tokens are read and extra ones are ignored; for example, "0A 1B ff"
			// gives {0x0A, 0x1B, 0xFF, 0, 0, 0}.
			for (var i = 0; i < splits.Length && i < result.Length; i++)
			{
				uint value;
				// A token that is not valid hex leaves its byte at 0, and a value above 255 keeps
				// only its low byte.
				if (uint.TryParse(splits[i], NumberStyles.AllowHexSpecifier, null, out value))
				{
					result[i] = (byte)value;
				}
			}

			return result;
		}

		/// <summary>
		/// Helper class for EcListViewHelper. Provides an item list wrapper for a ReadOnlyCollection of initialization commands.
		/// </summary>
		public class ItemListInitCmd : EcListHelper.IItemList
		{
			private readonly ReadOnlyCollection<InitCmd> _list;

			public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
			{
				// A failed list assertion becomes an ArgumentNullException, so no instance exists
				// without a list.
				if (DraneZa.Logger.InternalError.AssertListArgument(list, global::App.Strings.StringTable.Uu()))
				{
					throw new System.ArgumentNullException(global::App.Strings.StringTable.UT());
				}

				_list = list;
			}

			public EcListHelper.IItem Get(int idx)
			{
				// An index outside the list throws from the ReadOnlyCollection indexer.
				return _list[idx];
			}

			public int Size()
			{
				return _list.Count;
			}
		}

		/// <summary>
		/// A type-class which represents an initialization command for EoE.
		/// </summary>
		public class InitCmd : SyvoLioSlaveInitCmd
		{
			public bool Fixed { get; set; }

			public override string ToListItem()
			{
				// A non-empty comment replaces the default transitions, data and comment text in
				// the list view.
				if (!string.IsNullOrEmpty(Comment))
				{
					return Comment;
				}

				return base.ToListItem();
			}

			public override int ToHashItem()
			{
				// Adding Fixed to the base text means two commands that differ only in Fixed
				// produce different strings before hashing.
				return (global::App.Strings.StringTable.GetString58() +
						base.ToHashItem() +
						Fixed.ToString()).GetHashCode();
			}
		}

		public class EoeSettings
		{
			public bool IpAddressAssigned { get; set; }
			public bool VirtualMacAddressAssigned { get; set; }

			public bool TimeStampSupported { get; set; }
			public bool VirtualSwitchPortEnabled { get; set; }

			public bool EoESetIpRequest { get; set; }
			public bool UserdefinedMacAddress { get; set; }

			public byte[] MacAddress { get; set; }

			public IPAddress IpAddress { get; set; }
			public IPAddress SubnetMask { get; set; }
			public IPAddress DefaultGateway { get; set; }
			public IPAddress DnsServerIpAddress { get; set; }
			public string DnsName { get; set; }
		}
	}
}
