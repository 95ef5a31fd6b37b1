/*
 * Edits each slave's Registers list of ConfigBase entries. Duplicates are dropped, and entries are
 * sorted and adjacent ones merged. Entries are added for the copy links of a bucket's categories,
 * and their bit offsets are resolved from PDO data. AddMappedEntries also files every added entry
 * in the dictionary from context.C().G() under the link's a() key. ResolvePdoOffsets reads only
 * that dictionary, so entries must be added before offsets are resolved. An entry's C() flag marks
 * it as handled, and later resolve passes skip it.
 */
using App.Configuration;
using SlaveInfo = App.Configuration.SlaveInfo;
using App.Options;
using Configuration;
using EniExport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Layout
{
	internal class PdoMapper
	{
		public static void RemoveDuplicateEntries(LayoutContext context)
		{
			foreach (SectionLayout section in context.C().d())
			{
				foreach (CyclicFrameSource frame in section.B())
				{
					foreach (SlaveInfo slave in frame.A())
					{
						// Deduplication runs only if some register's link reports E() true. The
						// list is then rebuilt in its original order, keeping the first entry for
						// each distinct ToString() text.
						if (!slave.Registers.All(entry => !entry.A().E()))
						{
							ConfigBase[] array = slave.Registers.ToArray();
							slave.Registers.Clear();
							foreach (ConfigBase candidate in array)
							{
								if (!slave.Registers.Any(entry => entry.ToString().Equals(candidate.ToString())))
								{
									slave.Registers.Add(candidate);
								}
							}
						}
					}
				}
			}
		}

		public static void MergeContiguousEntries(LayoutContext context)
		{
			foreach (SectionLayout section in context.C().d())
			{
				foreach (CyclicFrameSource frame in section.B())
				{
					foreach (SlaveInfo slave in frame.A())
					{
						// Sorting by a() places candidate neighbours side by side. A merge needs
						// both the next entry's a() and its dbi() to equal the current entry's
						// value plus b().
						slave.Registers = slave.Registers.OrderBy(entry => (int)entry.a()).ToList();
						for (int i = 0; i < slave.Registers.Count; i++)
						{
							if (i + 1 < slave.Registers.Count)
							{
								ConfigBase b = slave.Registers[i];
								ConfigBase b2 = slave.Registers[i + 1];
								if (b.a() + b.b() == b2.a() && b.dbi() + b.b() == b2.dbi())
								{
									// The current entry's dbi is set to the combined b() of both
									// entries, and the next entry is removed. The i-- makes the
									// loop retry the same index against its new neighbour, so a
									// run of three touching entries collapses into one.
									b.dbi(b.b() + b2.b());
									slave.Registers.RemoveAt(i + 1);
									i--;
								}
							}
						}
					}
				}
			}
		}

		public static void AddMappedEntries(LayoutContext context, Bucket bucket, SlaveInfo slave)
		{
			// Only slaves whose Mailbox is Value10 or Value12 get mapped entries.
			if (slave.Mailbox != CodeSetFour.Value10 && slave.Mailbox != CodeSetFour.Value12)
			{
				return;
			}
			foreach (CategoryEntry category in bucket.c())
			{
				foreach (CopyLinkEntry link in category.A().b().l())
				{
					// A link that a register already holds is skipped, so repeated calls do not
					// add it twice.
					if (!slave.Registers.Any(entry => entry.A() == link))
					{
						ConfigBase item = new ConfigBase();
						item.A(link);
						item.dbi(link.D());
						item.A(category.D() + link.B());
						item.a(link.b());
						slave.Registers.Add(item);
						// The list is created on the first use of a key, so several entries can
						// share one link key.
						if (!context.C().G().ContainsKey(link.a()))
						{
							context.C().G()[link.a()] = new List<ConfigBase>();
						}
						context.C().G()[link.a()].Add(item);
					}
				}
			}
		}

		public static void ResolvePdoOffsets(LayoutContext context)
		{
			// Only categories whose a() is CodeSetTwo.Value1 or Value2 are resolved, looked up by
			// their link's a() key.
			foreach (CategoryEntry category in context.C().dck().Where(entry => entry.a() == CodeSetTwo.Value2 || entry.a() == CodeSetTwo.Value1))
			{
				uint key = category.A().b().a();
				List<ConfigBase> list;
				if (context.C().G().TryGetValue(key, out list))
				{
					foreach (ConfigBase entry in list)
					{
						if (!entry.C())
						{
							CopyLinkEntry link = entry.A();
							LayoutItem target = context.b().FirstOrDefault(item => item.b().a() == link.a());
							// If no layout item matches the link, or either link endpoint is null,
							// the entry instead gets dbi() plus the category's D().
							if (target != null && link.C() != null && link.c() != null)
							{
								Pdo2 sourcePdo = link.A().daz().GetProcessData().B().FirstOrDefault(pdo => pdo.H() == link.C().PdoIndex);
								Pdo2 targetPdo = target.daz().GetProcessData().B().FirstOrDefault(pdo => pdo.H() == link.c().PdoIndex);
								if (sourcePdo != null && targetPdo != null)
								{
									// The offset starts at the PDO's StartBit. It is replaced by
									// the matching entry's BitOffset when an entry index is given,
									// plus AliasOffset if one is set. For example, BitOffset 16
									// with AliasOffset 4 gives 20.
									uint num = sourcePdo.StartBit;
									if (link.C().PdoEntryIndex.HasValue)
									{
										PdoEntry2 sourceEntry = ((EcPdoBase)sourcePdo).A().FirstOrDefault(pdoEntry => pdoEntry.d() == link.C().PdoEntryIndex.Value && pdoEntry.E() == link.C().PdoEntrySubIndex);
										if (sourceEntry != null)
										{
											num = sourceEntry.BitOffset;
											if (link.C().AliasOffset.HasValue)
											{
												num = sourceEntry.BitOffset + link.C().AliasOffset.Value;
											}
										}
									}
									uint num2 = targetPdo.StartBit;
									if (link.c().PdoEntryIndex.HasValue)
									{
										PdoEntry2 targetEntry = ((EcPdoBase)targetPdo).A().FirstOrDefault(pdoEntry => pdoEntry.d() == link.c().PdoEntryIndex.Value && pdoEntry.E() == link.c().PdoEntrySubIndex);
										if (targetEntry != null)
										{
											num2 = targetEntry.BitOffset;
											if (link.c().AliasOffset.HasValue)
											{
												num2 = targetEntry.BitOffset + link.c().AliasOffset.Value;
											}
										}
									}
									// Offsets are written only while b() still equals the link's
									// D(). A merged entry with a larger b() keeps its offsets.
									if (entry.b() == link.D())
									{
										entry.dbi(link.D());
										entry.A(num);
										entry.a(num2);
									}
								}
							}
							else
							{
								entry.a(entry.dbi() + category.D());
							}
							// The entry is marked even when a PDO was not found, so it is not
							// revisited.
							entry.A(true);
						}
					}
				}
			}
		}
	}
}
