/*
 * Models one sync manager from a device description: its kind, size limits, start address, control
 * byte and flags. CreateSyncManagers builds one CyclicTaskInfo for each description entry, and
 * IndexOfType finds the position of the first entry of a given kind. ComputeControlByte changes
 * the stored control byte of the two kinds that take the slave's buffered or mailbox mode into
 * account, and returns that byte.
 */
using App.Configuration;
using App.Strings;
using Slaves;
using System;
using System.Collections.Generic;

namespace App.Options
{
	internal class IDirectional
	{
		public LogLevel Type { get; set; }

		public uint? MinSize { get; set; }

		public uint? MaxSize { get; set; }

		public uint? DefaultSize { get; set; }

		public uint StartAddress { get; set; }

		public byte ControlByte { get; set; }

		public bool? Enable { get; set; }

		public bool? VirtualFlag { get; set; }

		public bool OpOnly { get; set; }

		public bool? AuxiliaryFlag { get; set; }

		public byte? ExtraByte { get; set; }

		protected IDirectional()
		{
		}

		/// <summary>
		/// Gives the zero-based position of the first entry of the requested kind, or -1 for a null
		/// list or no match; null entries are skipped but still count toward positions.
		/// </summary>
		public static int IndexOfType(List<CyclicTaskInfo> syncManagers, LogLevel type)
		{
			if (syncManagers == null)
			{
				return -1;
			}
			int num = 0;
			foreach (IDirectional current in syncManagers)
			{
				if (current != null && current.Type == type)
				{
					return num;
				}
				num++;
			}
			return -1;
		}

		/// <summary>Index of the first sync manager of the given kind, -1 when there is none.</summary>
		public static int A(List<CyclicTaskInfo> syncManagers, LogLevel type)
		{
			return IndexOfType(syncManagers, type);
		}

		public static int FindIndex(List<CyclicTaskInfo> syncManagers, LogLevel type)
		{
			return IndexOfType(syncManagers, type);
		}

		/// <summary>Start address of the sync manager.</summary>
		public uint C()
		{
			return StartAddress;
		}

		/// <summary>Default length of the sync manager, null when the description gives none.</summary>
		public uint? b()
		{
			return DefaultSize;
		}

		/// <summary>Kind of the sync manager (Type).</summary>
		public LogLevel A()
		{
			return Type;
		}

		/// <summary>Minimum length, null when the description gives none.</summary>
		public uint? a()
		{
			return MinSize;
		}

		/// <summary>Maximum length, null when the description gives none.</summary>
		public uint? B()
		{
			return MaxSize;
		}

		/// <summary>Control byte of the description.</summary>
		public byte c()
		{
			return ControlByte;
		}

		/// <summary>Enable flag of the description, null when it leaves it open.</summary>
		public bool? D()
		{
			return Enable;
		}

		/// <summary>The sync manager is virtual and gets no configuration.</summary>
		public bool? d()
		{
			return VirtualFlag;
		}

		/// <summary>The sync manager is activated in Op only.</summary>
		public bool E()
		{
			return OpOnly;
		}

		// The configured enable flag and control byte: the init command builder computes them
		// (enabled when PDOs are assigned; control byte after ComputeControlByte) and stores them
		// in AuxiliaryFlag and ExtraByte.

		public bool? e()
		{
			return AuxiliaryFlag;
		}

		public void B(bool? value)
		{
			AuxiliaryFlag = value;
		}

		public byte? F()
		{
			return ExtraByte;
		}

		public void A(byte? value)
		{
			ExtraByte = value;
		}

		/// <summary>The control byte for the slave's sync manager mode (ComputeControlByte).</summary>
		public static byte A(LayoutItem layout, IDirectional syncManager)
		{
			return ComputeControlByte(layout, syncManager);
		}

		public override string ToString()
		{
			return this.Type + StringTable.GetString1556() + this.Enable;
		}

		/// <summary>
		/// Returns an empty list, never null, when the description has no sync managers;
		/// AuxiliaryFlag and ExtraByte are not filled here and keep their defaults.
		/// </summary>
		internal static List<CyclicTaskInfo> CreateSyncManagers(SolreDor.EcSerializationInfo info)
		{
			List<CyclicTaskInfo> list = new List<CyclicTaskInfo>();
			if (info.SlaveConfiguration.B().SyncManagers == null)
			{
				return list;
			}
			foreach (SolreDor.Xml.Esi.EcEsiInfoSyncManager current in info.SlaveConfiguration.B().SyncManagers)
			{
				// Each entry is tied to the slave configuration and filled through its
				// IDirectional base properties.
				CyclicTaskInfo mdl = new CyclicTaskInfo(info.SlaveConfiguration);
				IDirectional syncManager = mdl;
				syncManager.Type = (LogLevel)current.Type;
				syncManager.MinSize = current.MinSize;
				syncManager.MaxSize = current.MaxSize;
				syncManager.DefaultSize = current.DefaultSize;
				syncManager.StartAddress = current.StartAddress;
				syncManager.ControlByte = current.ControlByte;
				syncManager.Enable = current.Enable;
				syncManager.VirtualFlag = current.Virtual;
				syncManager.OpOnly = current.OpOnly;
				list.Add(mdl);
			}
			return list;
		}

		/// <summary>
		/// Only the Fatal and Warning kinds are affected: buffered mode clears bit 1 (value 2) and
		/// mailbox mode sets it. Example: 0x26 becomes 0x24 in buffered mode, and 0x24 becomes 0x26
		/// in mailbox mode.
		/// </summary>
		public static byte ComputeControlByte(LayoutItem layout, IDirectional syncManager)
		{
			bool flag = syncManager.Type == LogLevel.Fatal || syncManager.Type == LogLevel.Warning;
			byte result;
			if (flag && layout.Settings.SyncManagerMode() == SolreDor.SyvoLioSlaveSettings.SyncManagerModes.EBuffered)
			{
				// The cleared or set bit is written back into the sync manager itself, so this
				// call also changes its ControlByte; calling it again with the same mode gives the
				// same value.
				syncManager.ControlByte = (byte)(syncManager.ControlByte & ~2);
				result = syncManager.ControlByte;
				return result;
			}
			if (flag && layout.Settings.SyncManagerMode() == SolreDor.SyvoLioSlaveSettings.SyncManagerModes.EMailbox)
			{
				syncManager.ControlByte = (byte)(syncManager.ControlByte | 2);
				result = syncManager.ControlByte;
				return result;
			}
			// Other kinds, and any other mode, return the stored byte unchanged.
			return syncManager.ControlByte;
		}
	}
}
