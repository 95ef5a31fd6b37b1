/*
 * Sets ProcessDataOffset on each slave in the layout's cyclic frames whose Dc is
 * CodeSetOne.Value1, using counts of qualifying init commands across all layout items. The Mailbox
 * value picks the formula: input matches for Value10, output matches for Value11, and inputs plus
 * twice the outputs for Value12. Any other Mailbox value leaves the offset as it was.
 */
using App.Configuration;
using SlaveInfo = App.Configuration.SlaveInfo;
using App.Options;
using EniExport;
using SolreDor;

namespace App.Layout
{
	internal class PdoEntryCounter
	{
		public static void UpdateEntryCounts(LayoutContext context)
		{
			foreach (SectionLayout section in context.C().d())
			{
				foreach (CyclicFrameSource frame in section.B())
				{
					foreach (SlaveInfo slave in frame.A())
					{
						if (slave.Dc == CodeSetOne.Value1)
						{
							int num = 0;
							if (slave.Mailbox == CodeSetFour.Value10)
							{
								num += PdoEntryCounter.CountEntries(context, slave, true);
								slave.ProcessDataOffset = new int?(num);
							}
							else if (slave.Mailbox == CodeSetFour.Value11)
							{
								num += PdoEntryCounter.CountEntries(context, slave, false);
								slave.ProcessDataOffset = new int?(num);
							}
							else if (slave.Mailbox == CodeSetFour.Value12)
							{
								num += PdoEntryCounter.CountEntries(context, slave, true);
								// With 3 input matches and 2 output matches, the offset is 3 + 2 *
								// 2 = 7.
								num += PdoEntryCounter.CountEntries(context, slave, false) * 2;
								slave.ProcessDataOffset = new int?(num);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Each layout item adds at most one to the count, because the break stops scanning that
		/// item's commands at the first qualifying one.
		/// </summary>
		private static int CountEntries(LayoutContext context, SlaveInfo slave, bool input)
		{
			int num = 0;
			foreach (LayoutItem item in context.b())
			{
				foreach (InitCmdData cmd in item.GetSlave().InitCommands())
				{
					if (cmd.C() == CodeSetFour.Value5)
					{
						// A command qualifies only if both bits of 1536 are set in D() and its low
						// four bits are clear.
						if ((cmd.D() & 1536u) == 1536u && (cmd.D() & 15u) == 0u)
						{
							// Payload bytes 0–3 are a little-endian start and bytes 4–5 a
							// little-endian length. For example, bytes 00 10 00 00 20 00 give
							// start 4096 and length 32, and a zero length is ignored.
							int start = cmd.E()[0] | cmd.E()[1] << 8 | cmd.E()[2] << 16 | cmd.E()[3] << 24;
							int length = cmd.E()[4] | cmd.E()[5] << 8;
							if (length != 0)
							{
								// The slave matches when SyncManagerControl is at most start +
								// length and SyncManagerControl + ConfiguredAddress reaches start,
								// and byte 12 is nonzero. Bit 0 of byte 11 then counts the command
								// as input and bit 1 as output.
								if (slave.SyncManagerControl <= start + length && slave.SyncManagerControl + slave.ConfiguredAddress >= start && cmd.E()[12] != 0)
								{
									if (input && (cmd.E()[11] & 1) == 1)
									{
										num++;
										break;
									}
									if (!input && (cmd.E()[11] & 2) == 2)
									{
										num++;
										break;
									}
								}
							}
						}
					}
				}
			}
			return num;
		}
	}
}
