using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraneZa;

namespace SolreDor
{
	public class SyvoLioSlaveDc
	{
		private readonly SyvoLioSlave _slave;

		public ReadOnlyCollection<OpModeEntry> OpModes { get; set; }
		public DcSettings Settings { get; set; }

		public bool DcActive
		{
			get { return _slave.SlaveConfig.daz().ad().e(); }
		}

		private SyvoLioSlaveDc(SyvoLioSlave slave)
		{
			_slave = slave;
			OpModes = new List<OpModeEntry>().AsReadOnly();
			Settings = new DcSettings();

			if (_slave.SlaveConfig.daz().aI())
			{
				if (_slave.SlaveConfig.daz().ad().d().FirstOrDefault(obj => obj.A().Equals(global::App.Strings.StringTable.Text667())) == null)
				{
					var userDefined = new global::App.Configuration.DcOpModeRecord();
					userDefined.A(global::App.Strings.StringTable.Text667());
					userDefined.a(global::App.Strings.StringTable.Text668());
					_slave.SlaveConfig.daz().ad().d().Add(userDefined);
				}
			}
		}

		public static SyvoLioSlaveDc Create(SyvoLioSlave slave)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, global::App.Strings.StringTable.Text669()))
			{
				return null;
			}

			var result = new SyvoLioSlaveDc(slave);

			if (slave.SlaveConfig.daz().aI())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.EDc);
			}

			if (slave.SlaveConfig.daz().ag())
			{
				slave.Features.Add(SyvoLioSlave.EFeature.EDcWithOversampling);
			}

			return result;
		}

		public void Read()
		{
			// create entries
			var entries = new List<OpModeEntry>();

			foreach (var opMode in _slave.SlaveConfig.daz().ad().d())
			{
				if (entries.FirstOrDefault(entry => entry.SearchKey.Equals(opMode.dfm())) == null)
				{
					entries.Add(CreateOpMode(opMode));
				}
			}

			// set entries
			OpModes = entries.AsReadOnly();

			// set settings
			Settings.OpMode = OpModes.FirstOrDefault(IsSearchable); // find currently active config

			if (Settings.OpMode == null)
			{
				Settings.OpMode = CreateOpMode(_slave.SlaveConfig.daz().ad().E());
			}

			Settings.DcActive = DcActive;
		}

		public bool Write(DcSettings settings, bool skipUpdateDependencies = false)
		{
			if (!settings.OpMode.IsUserDefined)
			{
				var opMode = _slave.SlaveConfig.daz().ad().d().FirstOrDefault(entry => entry.dfm().Equals(settings.OpMode.SearchKey));

				if (opMode == null)
				{
					return false;
				}

				_slave.SlaveConfig.daz().ad().A(opMode);

				if (!skipUpdateDependencies)
				{
					_slave.Device.UpdateDependencies();
				}

				return true;
			}

			var group = settings.OpMode;
			var output = CreateOpModes(@group);

			if (output == null)
			{
				return false;
			}

			_slave.SlaveConfig.daz().ad().A(output);

			if (!skipUpdateDependencies)
			{
				_slave.Device.UpdateDependencies();
			}

			return true;
		}

		private static void CopyToOpModes(global::App.Configuration.DcOpModeRecord opModeEntryToLoad, global::App.Configuration.DcOpModeRecord customEntry)
		{
			// update entry
			customEntry.a(opModeEntryToLoad.a());
			customEntry.A(opModeEntryToLoad.B());
			customEntry.a(opModeEntryToLoad.b());
			customEntry.A(opModeEntryToLoad.C());
			customEntry.A(opModeEntryToLoad.c());
			customEntry.a(opModeEntryToLoad.D());
			customEntry.A(opModeEntryToLoad.E());
			customEntry.B(opModeEntryToLoad.e());
			customEntry.a(opModeEntryToLoad.F());
			customEntry.a(opModeEntryToLoad.g());

			if (opModeEntryToLoad.H() != null)
			{
				customEntry.A(new List<global::App.Configuration.DcOpModeRecord.ajs>());

				foreach (var node in opModeEntryToLoad.H())
				{
					customEntry.H().Add(node);
				}
			}
		}

		internal static void CopyOpModeValues(OpModeEntry src, OpModeEntry dst)
		{
			dst.Description = src.Description;
			dst.RegLatch = src.RegLatch;
			dst.RegSyncControl = src.RegSyncControl;
			dst.FactorCycleTimeSync0 = src.FactorCycleTimeSync0;
			dst.CycleTimeSync0 = src.CycleTimeSync0;
			dst.FactorShiftTimeSync0 = src.FactorShiftTimeSync0;
			dst.ShiftTimeSync0 = src.ShiftTimeSync0;
			dst.FactorCycleTimeSync1 = src.FactorCycleTimeSync1;
			dst.CycleTimeSync1 = src.CycleTimeSync1;
			dst.FactorShiftTimeSync1 = src.FactorShiftTimeSync1;
			dst.ShiftTimeSync1 = src.ShiftTimeSync1;

			if (src.SmList != null)
			{
				dst.SmList.Clear();
				foreach (var smVal in src.SmList)
				{
					dst.SmList.Add(smVal);
				}
			}
		}

		private OpModeEntry CreateOpMode(global::App.Configuration.DcOpModeRecord input)
		{
			return new OpModeEntry
			{
				IsUserDefined = input.A().Equals(global::App.Strings.StringTable.Text667()),
				Name = input.A(),
				Description = input.a(),
				RegLatch = input.B(),
				RegSyncControl = input.b(),
				FactorCycleTimeSync0 = input.C(),
				CycleTimeSync0 = input.c(),
				FactorShiftTimeSync0 = input.D(),
				ShiftTimeSync0 = input.E(),
				FactorCycleTimeSync1 = input.e(),
				CycleTimeSync1 = input.F(),
				FactorShiftTimeSync1 = input.f(),
				ShiftTimeSync1 = input.g()
			};
		}

		private global::App.Configuration.DcOpModeRecord CreateOpModes(OpModeEntry input)
		{
			// copy
			var result = _slave.SlaveConfig.daz().ad().d().FirstOrDefault(entry => entry.A().Equals(global::App.Strings.StringTable.Text667()));

			if (result == null)
			{
				return null;
			}

			var loadedSetting = _slave.SlaveConfig.daz().ad().d().FirstOrDefault(entry => entry.a().Equals(input.Description));

			if (loadedSetting != null)
			{
				CopyToOpModes(loadedSetting, result);
			}

			// set
			result.a(input.Description);
			result.A(input.RegLatch);
			result.a(input.RegSyncControl);
			result.A(input.FactorCycleTimeSync0);
			result.A(input.CycleTimeSync0);
			result.a(input.FactorShiftTimeSync0);
			result.A(input.ShiftTimeSync0);
			result.B(input.FactorCycleTimeSync1);
			result.a(input.CycleTimeSync1);
			result.b(input.FactorShiftTimeSync1);
			result.a(input.ShiftTimeSync1);

			return result;
		}

		private bool IsSearchable(OpModeEntry obj)
		{
			return obj.SearchKey.Equals(_slave.SlaveConfig.daz().ad().E().dfm());
		}

		/// <summary>
		/// Low-level helper interface for better GUI data-binding.
		/// </summary>
		public interface IOpModeEntry
		{
			byte RegLatch { get; set; }
			byte RegSyncControl { get; set; }
		}

		/// <summary>
		/// The helper for the OpModeEntry. Could be used to easier access the latch and sync control bytes with 2 byte length.
		/// </summary>
		public class OpModeEntryHelper
		{
			private readonly IOpModeEntry _entry;

			private byte RegLatch
			{
				get { return _entry.RegLatch; }
				set { _entry.RegLatch = value; }
			}

			private byte RegSyncControl
			{
				get { return _entry.RegSyncControl; }
				set { _entry.RegSyncControl = value; }
			}

			/// <summary>
			/// (unit less) Configuration value of the assign activate. Changes on after a SDO write has to be commited by writing the slave configuration.    
			/// </summary>
			public ushort AssignActivate
			{
				get { return (ushort)((RegSyncControl << 8) | RegLatch); }
				set
				{
					RegLatch = (byte)value;
					RegSyncControl = (byte)(value >> 8);
				}
			}

			public bool SyncOutEnabled
			{
				get { return (RegSyncControl & 1) != 0; }
				set
				{
					if (value)
					{
						RegSyncControl |= 1;
					}
					else
					{
						RegSyncControl = (byte)(RegSyncControl & ~1);
					}
				}
			}

			public bool Sync0Enabled
			{
				get { return (RegSyncControl & 2) != 0; }
				set
				{
					if (value)
					{
						RegSyncControl |= 2;
					}
					else
					{
						RegSyncControl = (byte)(RegSyncControl & ~2);
					}
				}
			}

			public bool Sync1Enabled
			{
				get { return (RegSyncControl & 4) != 0; }
				set
				{
					if (value)
					{
						RegSyncControl |= 4;
					}
					else
					{
						RegSyncControl = (byte)(RegSyncControl & ~4);
					}
				}
			}

			public bool CyclicUnitEnabled
			{
				get { return (RegLatch & 1) != 0; }
				set
				{
					if (value)
					{
						RegLatch |= 1;
					}
					else
					{
						RegLatch = (byte)(RegLatch & ~1);
					}
				}
			}

			public bool Latch0Enabled
			{
				get { return (RegLatch & 16) != 0; }
				set
				{
					if (value)
					{
						RegLatch |= 16;
					}
					else
					{
						RegLatch = (byte)(RegLatch & ~16);
					}
				}
			}

			public bool Latch1Enabled
			{
				get { return (RegLatch & 32) != 0; }
				set
				{
					if (value)
					{
						RegLatch |= 32;
					}
					else
					{
						RegLatch = (byte)(RegLatch & ~32);
					}
				}
			}

			public OpModeEntryHelper(IOpModeEntry entry)
			{
				_entry = entry;
			}
		}

		/// <summary>
		/// Represents a data-container with all DC settings and read-only DC state of the slave.
		/// </summary>
		public class OpModeEntry : IOpModeEntry
		{
			private readonly OpModeEntryHelper _helper;

			public bool IsUserDefined { get; set; }
			/// <summary>
			/// The title of the OpMode configuration.
			/// </summary>
			public string Name { get; set; }
			/// <summary>
			/// A short information about the OpMode configuration.
			/// </summary>
			public string Description { get; set; }
			/// <summary>
			/// Configuration value of the assign activate. Changes on after SDO write has to be commit by writing the slave configuration.    
			/// </summary>
			public byte RegLatch { get; set; }
			/// <summary>
			/// Configuration value of the assign activate. Changes on after SDO write has to be commit by writing the slave configuration.    
			/// </summary>
			public byte RegSyncControl { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public int? FactorCycleTimeSync0 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public uint CycleTimeSync0 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public int? FactorShiftTimeSync0 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public int ShiftTimeSync0 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public int? FactorCycleTimeSync1 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public uint CycleTimeSync1 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public int? FactorShiftTimeSync1 { get; set; }
			/// <summary>
			/// (unit less) Configuration value. Changes on after SDO write has to be commit by writing the slave configuration.
			/// </summary>
			public int ShiftTimeSync1 { get; set; }

			public List<Sm> SmList { get; set; }

			public OpModeEntryHelper RegHelper
			{
				get { return _helper; }
			}

			public string SearchKey
			{
				get
				{
					if (DraneZa.Logger.InternalError.AssertArgument(Name != null, global::App.Strings.StringTable.UU()))
					{
						return null;
					}
					return Name.Equals(global::App.Strings.StringTable.Text667()) ? Name : Name + global::App.Strings.StringTable.GetString290() + Description;
				}
			}

			public OpModeEntry()
			{
				_helper = new OpModeEntryHelper(this);
				SmList = new List<Sm>();
			}

			public override string ToString()
			{
				return Description ?? Name;
			}
		}

		/// <summary>
		/// A sync manager container.
		/// </summary>
		public class Sm
		{
			public int No { get; set; }
			public List<Pdo> Pdos { get; protected set; }

			public Sm()
			{
				Pdos = new List<Pdo>();
			}

			/// <summary>
			/// A PDO container.
			/// </summary>
			public class Pdo
			{
				public uint Index { get; set; }
				public int? OsFac { get; set; }
			}
		}

		/// <summary>
		/// A container for all DC settings the slave supports.
		/// </summary>
		public class DcSettings
		{
			public OpModeEntry OpMode { get; set; }
			// whether the active operation mode activates a DC unit, as read by Read
			public bool DcActive { get; set; }
		}
	}
}
