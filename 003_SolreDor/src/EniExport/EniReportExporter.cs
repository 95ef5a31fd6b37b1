/*
 * Writes a plain-text report of a layout context to a file. The report has a configuration
 * summary, each item's process image and its prefixed init commands, per-section frame and slave
 * details, and the current pass's layout entries in ascending and then descending order. Export
 * first copies an option from the arguments into a single string state. If that state differs from
 * its initial value, Export installs a SimpleLayoutPass for the one recognised value, or returns
 * false for any other value. It then rebuilds, writes the report, and restores and rebuilds the
 * previous pass. The state persists across calls on the same instance, because parsing only sets
 * it and never resets it.
 */
namespace EniExport
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using App.Configuration;
	using App.Layout;
	using App.Options;
	using App.Strings;
	using SyvoLioInitDefinitions;
	using TaskGroup = EniExport.PdoMapper;

	internal class EniReportExporter
	{
		/// <summary>
		/// Holds the option value taken from the arguments. Its initial table value means no pass
		/// swap is requested.
		/// </summary>
		private readonly EniReportExporter.StateHolder state = new EniReportExporter.StateHolder();

		/// <summary>
		/// Wraps one string. The constructor seeds it with the same table entry that Export
		/// compares against to detect the default.
		/// </summary>
		private class StateHolder
		{
			private string value;

			public string GetValue()
			{
				return this.value;
			}

			public void SetValue(string newValue)
			{
				this.value = newValue;
			}

			public StateHolder()
			{
				this.SetValue(StringTable.GetString1403());
			}
		}

		/// <summary>
		/// Returns false without writing anything, and without touching the pass, when the option
		/// names an unrecognised value. ParseArguments returns true on both of its paths. The
		/// report always describes whatever pass is current when WriteReport runs.
		/// </summary>
		public bool Export(LayoutContext context, string path, string[] args = null)
		{
			if (!this.ParseArguments(args))
			{
				return false;
			}
			LayoutPassBase previousPass = null;
			// Any value other than the seeded default triggers a swap. The previous pass is
			// captured first so it can be put back afterwards.
			if (!state.GetValue().Equals(StringTable.GetString1403()))
			{
				previousPass = context.GetPassHost().GetPass();
				if (state.GetValue().Equals(StringTable.GetString1404()))
				{
					context.GetPassHost().SetPass(new SimpleLayoutPass(context));
				}
				else
				{
					return false;
				}
				// Rebuilding after the pass change makes the context's items and frames reflect
				// the new pass before the report reads them.
				context.Rebuild();
			}
			try
			{
				this.WriteReport(context, path);
			}
			finally
			{
				// Runs even when writing throws, for example on a file error, so the context is
				// always returned to its prior pass and rebuilt. This happens only if a swap took
				// place.
				if (previousPass != null)
				{
					context.GetPassHost().SetPass(previousPass);
					context.Rebuild();
				}
			}
			return true;
		}

		/// <summary>
		/// Every argument that starts with the table prefix overwrites the state, so the last such
		/// argument wins. Only the text between the first and second '=' is kept, so "a=b=c" stores
		/// "b". A prefixed argument with no '=' produces a one-element split, and indexing [1] then
		/// throws IndexOutOfRangeException.
		/// </summary>
		private bool ParseArguments(string[] args)
		{
			if (args == null)
			{
				return true;
			}
			foreach (string text in args)
			{
				if (text.StartsWith(StringTable.GetString1405()))
				{
					state.SetValue(text.Split(new char[]
					{
						'='
					})[1]);
				}
			}
			return true;
		}

		/// <summary>
		/// Checks seven flags in a fixed order and collects one name for each flag that is set. The
		/// aggregate appends a separator after every name, including the last one, so Option1 and
		/// Option3 give name1, separator, name3, separator. When no flag is set, it returns the
		/// same fallback text that FormatLayoutMode uses.
		/// </summary>
		private static string FormatOptionFlags(DeviceConfigData.OptionFlag flags)
		{
			List<string> list = new List<string>();
			if ((flags & DeviceConfigData.OptionFlag.Option1) != 0)
			{
				list.Add(StringTable.GetString1406());
			}
			if ((flags & DeviceConfigData.OptionFlag.Option2) != 0)
			{
				list.Add(StringTable.GetString1407());
			}
			if ((flags & DeviceConfigData.OptionFlag.Option3) != 0)
			{
				list.Add(StringTable.GetString1408());
			}
			if ((flags & DeviceConfigData.OptionFlag.Option4) != 0)
			{
				list.Add(StringTable.GetString1409());
			}
			if ((flags & DeviceConfigData.OptionFlag.Option5) != 0)
			{
				list.Add(StringTable.GetString1410());
			}
			if ((flags & DeviceConfigData.OptionFlag.Option6) != 0)
			{
				list.Add(StringTable.GetString1411());
			}
			if ((flags & DeviceConfigData.OptionFlag.Option7) != 0)
			{
				list.Add(StringTable.GetString1412());
			}
			if (list.Count > 0)
			{
				return list.Aggregate(StringTable.GetString58(), (current, item) => current + item + StringTable.Text552());
			}
			return StringTable.GetString1413();
		}

		/// <summary>
		/// Only Alternate has its own text. Every other mode prints the shared fallback string.
		/// </summary>
		private static string FormatLayoutMode(DeviceConfigData.LayoutMode mode)
		{
			if (mode == DeviceConfigData.LayoutMode.Alternate)
			{
				return StringTable.GetString1414();
			}
			return StringTable.GetString1413();
		}

		/// <summary>
		/// Builds the whole report in memory and then writes it in one call. Each section is framed
		/// by banner lines between two copies of the same table string.
		/// </summary>
		private void WriteReport(LayoutContext context, string path)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString1416());
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString58());
			stringBuilder.AppendLine(string.Format(StringTable.GetString1417(), context.GetConfig().GetName()));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1418(), context.GetConfig().GetDescription()));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1419(), EniReportExporter.FormatOptionFlags(context.GetConfig().GetOptionFlags())));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1420(), context.GetConfig().GetVersion()));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1421(), EniReportExporter.FormatLayoutMode(context.GetConfig().GetLayoutMode())));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1422(), context.GetConfig().GetCycleTime()));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1423(), Bitness.DcModeConverter.ToText(context.GetConfig().GetDcSettings().GetMode())));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1424(), SolreDor.SolreDorDefaults.AddDcCommandsBeforeProcessDataCommands));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1425(), SolreDor.SolreDorDefaults.CompatibilityMode));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1426(), context.GetConfig().GetSlaves().Count));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1427(), context.GetConfig().GetInitCommands().Count));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1428(), context.GetConfig().GetGroups().Count));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1429(), context.GetCyclicFrames().Count));
			// The four totals are computed across all items. They are the number of device
			// mappings, then the number of devices with option one set, a DC cycle time above
			// zero, and DC enabled.
			stringBuilder.AppendLine(string.Format(StringTable.GetString1430(), context.GetItems().Sum(item => item.GetDevice().GetMappings().Count)));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1431(), context.GetItems().Sum(item => item.GetDevice().IsOptionOneSet() ? 1 : 0)));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1432(), context.GetItems().Sum(item => item.GetDevice().GetDcInfo().GetCycleTime() > 0 ? 1 : 0)));
			stringBuilder.AppendLine(string.Format(StringTable.GetString1433(), context.GetItems().Sum(item => item.GetDevice().GetDcInfo().IsEnabled() ? 1 : 0)));
			stringBuilder.AppendLine(StringTable.GetString58());
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString1331());
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString58());
			foreach (LayoutItem item in context.GetItems())
			{
				stringBuilder.AppendLine(item.GetDevice().GetTitle());
				stringBuilder.AppendLine(StringTable.GetString1434());
				stringBuilder.AppendLine(string.Format(StringTable.GetString1435(), item.GetDevice().GetAddress()));
				stringBuilder.AppendLine(string.Format(StringTable.GetString1436(), item.GetProcessImage().GetSize()));
				foreach (OffsetPair input in item.GetProcessImage().GetLayout().GetInputs())
				{
					// The index comes from IndexOf, so every entry costs a scan of the list, and
					// an entry equal to an earlier one reports the earlier index.
					stringBuilder.AppendLine(string.Format(StringTable.GetString1437(), item.GetProcessImage().GetLayout().GetInputs().IndexOf(input)));
					stringBuilder.AppendLine(string.Format(StringTable.GetString1438(), input.StartOffset));
					stringBuilder.AppendLine(string.Format(StringTable.GetString1439(), input.BitLength));
				}
				foreach (OffsetPair output in item.GetProcessImage().GetLayout().GetOutputs())
				{
					stringBuilder.AppendLine(string.Format(StringTable.GetString1440(), item.GetProcessImage().GetLayout().GetOutputs().IndexOf(output)));
					stringBuilder.AppendLine(string.Format(StringTable.GetString1438(), output.StartOffset));
					stringBuilder.AppendLine(string.Format(StringTable.GetString1439(), output.BitLength));
				}
				// Keeps only init commands whose comment is non-null and starts with a table
				// prefix. These are the only commands whose data is decoded below.
				List<InitCmdData> list = item.GetProcessImage().GetInitCommands().Where(command => command.GetComment() != null && command.GetComment().StartsWith(StringTable.GetString2017())).ToList();
				if (list.Count > 0)
				{
					stringBuilder.AppendLine(StringTable.GetString1441());
					foreach (InitCmdData command in list)
					{
						// Reads the first eight data bytes little-endian: bytes 0–3 form a 32-bit
						// value, bytes 4–5 a 16-bit value, and bytes 6 and 7 are printed as they
						// are. For example, bytes 4 and 5 of 01 02 give 0x0201, which is 513. Data
						// shorter than eight bytes throws IndexOutOfRangeException.
						uint num = (uint)command.GetData()[3] << 24 | (uint)command.GetData()[2] << 16 | (uint)command.GetData()[1] << 8 | command.GetData()[0];
						uint num2 = (uint)command.GetData()[5] << 8 | command.GetData()[4];
						byte b = command.GetData()[6];
						byte b2 = command.GetData()[7];
						stringBuilder.AppendLine(string.Format(StringTable.GetString1442(), list.IndexOf(command)));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1443(), command.GetComment() != null ? command.GetComment() : StringTable.GetString265()));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1444(), num));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1445(), num2));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1446(), b));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1447(), b2));
					}
				}
			}
			stringBuilder.AppendLine(StringTable.GetString58());
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString1297());
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString58());
			foreach (SectionLayout section in context.GetPassHost().GetProject().GetSections())
			{
				// Falls back to a fixed table text when the section has no owner, or the owner has
				// no name.
				string text = (section.GetOwner() != null && section.GetOwner().Name != null) ? section.GetOwner().Name : StringTable.GetString22();
				stringBuilder.AppendLine(string.Format(StringTable.GetString1448(), text));
				foreach (CyclicFrameSource frame in section.GetFrameSources())
				{
					stringBuilder.AppendLine(string.Format(StringTable.GetString1449(), section.GetFrameSources().IndexOf(frame)));
					foreach (App.Configuration.SlaveInfo slave in frame.GetSlaves())
					{
						stringBuilder.AppendLine(string.Format(StringTable.GetString1450(), frame.GetSlaves().IndexOf(slave)));
						// Finds the first PDO mapper with an entry that refers to this exact slave
						// object, compared by reference rather than by value. When no mapper
						// matches, the task line is omitted.
						TaskGroup task = context.GetPassHost().GetProject().GetPdoMappers().FirstOrDefault(group => group.GetEntries().Any(entry => ReferenceEquals(entry.GetSlave(), slave)));
						if (task != null)
						{
							stringBuilder.AppendLine(string.Format(StringTable.GetString1451(), task.GetTask().GetName(), task.GetTask().GetId()));
						}
						// Appends each formatted mapping followed by the separator, starting from
						// a table string, so a slave with no mappings prints only that starting
						// string.
						stringBuilder.AppendLine(string.Format(StringTable.GetString1452(), slave.PdoMappings.Aggregate(StringTable.GetString58(), (current, mapping) => current + PdoMappingFormatter.Format(mapping) + StringTable.Text552())));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1453(), slave.Name ?? StringTable.GetString58()));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1454(), MailboxFormatter.Format(slave.Mailbox)));
						// Missing sync-manager values print as 0, so an unset field and an
						// explicit zero look the same in the report.
						stringBuilder.AppendLine(string.Format(StringTable.GetString1455(), slave.SyncManagerControl ?? 0U));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1456(), slave.SyncManagerLength ?? 0U));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1457(), slave.SyncManagerStart ?? 0U));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1458(), slave.ConfiguredAddress));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1459(), slave.ProcessDataOffset));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1460(), slave.VendorId));
						stringBuilder.AppendLine(string.Format(StringTable.GetString1461(), slave.ProductCode));
						if (slave.Registers.Count > 0)
						{
							stringBuilder.AppendLine(StringTable.GetString1462());
							foreach (ConfigBase register in slave.Registers)
							{
								stringBuilder.AppendLine(string.Format(StringTable.GetString1463(), register.GetAddress(), register.GetLength(), register.GetValue()));
							}
						}
					}
				}
			}
			stringBuilder.AppendLine(StringTable.GetString58());
			stringBuilder.AppendLine(StringTable.GetString1415());
			// Both entry tables come from the pass that is current now, which is the
			// SimpleLayoutPass when the option selected it.
			stringBuilder.AppendLine(string.Format(StringTable.GetString1464(), context.GetPassHost().GetPass().GetBaseValue()));
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString58());
			this.AppendEntries(context.GetPassHost().GetPass(), SortOrder.Ascending, stringBuilder);
			stringBuilder.AppendLine(StringTable.GetString58());
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(string.Format(StringTable.GetString1465(), context.GetPassHost().GetPass().GetBonus()));
			stringBuilder.AppendLine(StringTable.GetString1415());
			stringBuilder.AppendLine(StringTable.GetString58());
			this.AppendEntries(context.GetPassHost().GetPass(), SortOrder.Descending, stringBuilder);
			// Creates the file or overwrites it. If this throws, the finally block in Export still
			// restores the previous pass.
			File.WriteAllText(path, stringBuilder.ToString());
		}

		/// <summary>
		/// The header row uses the same format string as the data rows, with three table strings as
		/// column titles. The rows then list each entry's name, offset and length in the order the
		/// pass returns for the given sort order.
		/// </summary>
		private void AppendEntries(LayoutPassBase pass, SortOrder order, StringBuilder builder)
		{
			List<LayoutPassBase.LayoutEntry> list = pass.GetEntries(order);
			builder.AppendLine(string.Format(StringTable.GetString1466(), StringTable.GetString909(), StringTable.GetString1182(), StringTable.GetString1223()));
			foreach (LayoutPassBase.LayoutEntry entry in list)
			{
				builder.AppendLine(string.Format(StringTable.GetString1466(), entry.GetName(), entry.GetOffset(), entry.GetLength()));
			}
		}
	}
}
