/*
 * Lays out the process image compactly when the configuration allows it, and otherwise hands every
 * request to a ProcessImageBuilder fallback. Run first checks CanOptimize, then prepares and
 * registers each item's builder. BuildLayout then sorts each group's category entries and gives
 * them bit offsets in an ascending and a descending image. LayoutFrameGroup packs those entries
 * into buckets, frames and logical addresses, and PlaceRemainingCommands gives the leftover
 * commands their byte offsets. The usesFallback flag set by Run decides whether CollectEntries,
 * CodeSize and DataSize answer from this pass or from the fallback, so Run must come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using EniExport;

using SlaveInfo = App.Options.SlaveInfo;

namespace SyvoLioInitDefinitions {
	internal class OptimizedLayoutPass : LayoutPassBase {

		/// <summary>
		/// Byte counts: BuildLayout sets both to one value and PlaceRemainingCommands grows them
		/// together, so they stay equal on the optimized path.
		/// </summary>
		private uint codeSize;
		private uint dataSize;
		/// <summary>
		/// Groups whose anchor is not logical, set by BuildLayout and walked by Run in that order.
		/// </summary>
		private List<FrameGroup> frameGroups;
		private readonly LayoutPassBase fallbackPass;
		/// <summary>
		/// Set only by Run; true means CanOptimize rejected the configuration and the fallback
		/// supplies every later answer.
		/// </summary>
		private bool usesFallback;

		/// <summary>
		/// Size passed with the status commands in AddMasterCommands: 4 unless the configured width
		/// is wide, then 8.
		/// </summary>
		private uint AddressSize {
			get {
				if (!GetData().Config.Width.IsWide) {
					return 4u;
				}
				return 8u;
			}
		}

		//-------------------------------
		public OptimizedLayoutPass(LayoutContext data)
			: base(data) {
			fallbackPass = new ProcessImageBuilder(data);
		}

		public override bool Run() {
			// Cleared on every run, so an earlier rejected configuration does not keep later
			// answers routed to the fallback.
			usesFallback = false;
			if (!CanOptimize()) {
				usesFallback = true;
				// The fallback's result is returned as is, and none of the steps below run.
				return fallbackPass.IsReady();
			}

			var layout = GetData().Layout;
			layout.Statistics.Reset();

			int missingAddress = 0;
			uint sequence = 0u, statusSlaveCount = 0u, eoeSlaveCount = 0u;

			foreach (var item in GetData().Items) {
				var builder = item.Builder();

				// AddMasterCommands repeats this same count; here it only feeds the statistics
				// written at the end.
				if (LayoutUtil.FindIndex(item.Builder().GetModules(), AttributeKind.StatusMonitoring) != -1) {
					++statusSlaveCount;
				}

				if (item.Builder().HasDistributedClock()
					&& ((EoeConfigWrapper)item.Builder().GetDistributedClock()).Settings != null
					&& ((EoeConfigWrapper)item.Builder().GetDistributedClock()).Settings.IsEnabled) {
					++eoeSlaveCount;
				}

				// invisible devices get no position address, the others 0, -1, -2 ...
				if (!builder.IsInvisible()) {
					builder.ConfiguredAddress(missingAddress--);
				}
				builder.RefreshComponents();

				var owner = builder.Item;
				if (owner.Builder().HasDistributedClock()) {
					// Sequence numbers go only to items with StateChange 0 that support it: three
					// such items get 0, 1 and 2 in item order. Unsupported ones get null and a
					// warning, and all others get null.
					if (owner.Settings.StateChange == 0) {
						if (owner.Settings.SupportsStateChange) {
							owner.Builder().GetDistributedClock().StateInfo.Index = sequence++;
						}
						else {
							owner.Builder().GetDistributedClock().StateInfo.Index = null;
							GetData().Log.Notify(SolreDor.SolreDorCode.EWrnMboxStateChangeIsNotSupported, new object[] { item.Info.Address });
						}
					}
					else {
						owner.Builder().GetDistributedClock().StateInfo.Index = null;
					}
				}
				GetData().Layout.Slaves.Add(builder);
			}

			// Runs after every builder is in Layout.Slaves and before any layout is built.
			DcSlaveSync.ConfigureDcMaster(GetData());

			BuildLayout();

			uint sectionIndex = 0u;
			uint bitOffset = 0u;
			uint logicalAddress = 0x80000000u;
			foreach (var group in frameGroups) {
				if (group.Records.Count != 0) {
					// Empty groups are skipped and do not advance the index. sectionIndex picks
					// the section's identity, and only index 0 gets the master commands.
					if (group.Anchor != null && group.Anchor.ForceNewFrame) {
						++sectionIndex;
					}
					LayoutFrameGroup(sectionIndex, group, ref bitOffset, ref logicalAddress);
					// The next group's logical address starts at AlignUp of the current one with
					// 8388607.
					logicalAddress = AlignmentHelper.AlignUp(logicalAddress, 8388607u);
				}
			}
			// Remaining commands are placed after the last bucket's bits, passed through AlignTo8.
			bitOffset = AlignmentHelper.AlignTo8(bitOffset);
			PlaceRemainingCommands(bitOffset);

			Paginator.Rebalance(GetData());
			if (!GetData().Config.HasOption(DeviceConfigData.OptionFlag.SkipPagination)) {
				Paginator.Paginate(GetData(), false);
			}

			// From here on, the steps match SimpleLayoutPass.IsReady after its pagination step.
			PdoLinker.AccumulateSizes(GetData());
			RelocationPass.Apply(GetData());

			foreach (var slave in GetData().Layout.Slaves) {
				slave.Generate();
			}

			PdoEntryCounter.UpdateEntryCounts(GetData());
			App.Layout.PdoMapper.ResolvePdoOffsets(GetData());
			App.Layout.PdoMapper.RemoveDuplicateEntries(GetData());
			App.Layout.PdoMapper.MergeContiguousEntries(GetData());
			PatchWriter.ApplyPdoOffsets(GetData());
			PdoLinker.LinkPdoEntries(GetData());

			layout.Statistics.SetAttributeSlaveCount(statusSlaveCount);
			layout.Statistics.SetMailboxStateSlaveCount(eoeSlaveCount);
			return true;
		}

		//------------------------------
		public override List<LayoutEntry> CollectEntries(SortOrder direction) {
			if (usesFallback) {
				return fallbackPass.GetEntries(direction);
			}

			var entries = new List<LayoutEntry>();

			// A category can hold one range per direction, so a combined category adds PDOs to
			// both the ascending and the descending list.
			foreach (var category in GetData().Layout.Categories) {
				if (category.Range != null && category.Range.Direction == direction) {
					foreach (var pdo in category.Range.Pdos) {
						AddPdoEntry(category.Item, pdo, entries);
					}
				}
				if (category.SecondRange != null && category.SecondRange.Direction == direction) {
					foreach (var pdo in category.SecondRange.Pdos) {
						AddPdoEntry(category.Item, pdo, entries);
					}
				}
			}

			// External references appear only in the descending list.
			if (direction == SortOrder.Descending) {
				foreach (var reference in GetData().Layout.ExternalRefs) {
					entries.Add(new LayoutEntry {
						Name = reference.Info.ProductName,
						DataType = reference.Info.Channel,
						BitSize = reference.Info.BuildNumber,
						BitOffset = reference.Offset
					});
				}
			}

			// Secondary definitions go to the descending list and all others to the ascending
			// list.
			foreach (var slave in GetData().Layout.Slaves) {
				foreach (var candidate in slave.PdoEntries()) {
					bool isDescending = direction == SortOrder.Descending;
					if (isDescending && candidate.Definition.IsSecondary || !isDescending && !candidate.Definition.IsSecondary) {
						entries.Add(new LayoutEntry {
							Name = candidate.Name,
							DataType = candidate.Definition.Comment,
							BitSize = candidate.Definition.BitLength,
							BitOffset = candidate.Offset
						});
					}
				}
			}
			return entries;
		}

		public override uint CodeSize() {
			if (usesFallback) {
				return fallbackPass.GetBaseValue();
			}
			return codeSize;
		}

		public override uint DataSize() {
			if (usesFallback) {
				return fallbackPass.GetBonus();
			}
			return dataSize;
		}

		//------------------------------
		private void BuildLayout() {
			EniExport.PdoMapper.BuildMappings(GetData());

			foreach (var group in GetData().Layout.Groups) {
				bool hasExcluded = false;
				var entries = new List<CategoryEntry>();

				// Each link yields two entry pairs. The first is built with the flag true and may
				// be combined, and the second with false is never combined.
				foreach (var entryRef in group.Links) {
					var item = entryRef.get_Parent().Item;
					int index = item.Builder().GetMailboxes().IndexOf(entryRef);
					item.Builder().MailboxSettings(group);

					bool combine = item.Info.LrwEnabled;
					// In Combined mode a locked item is not combined and marks the group, which
					// then keeps its default priorities.
					if (GetData().Config.Layout == DeviceConfigData.LayoutMode.Combined) {
						combine = !item.Builder().IsLocked() && item.Info.LrwEnabled;
						if (item.Builder().IsLocked()) {
							hasExcluded = true;
						}
					}

					var outputs = ProcessImageBuilder.CreateBitRange(item, item.Info.OutputPdos, true, index);
					var inputs = ProcessImageBuilder.CreateBitRange(item, item.Info.InputPdos, true, index);
					ProcessImageBuilder.AddEntryPair(entries, outputs, inputs, combine && outputs != null && inputs != null);

					outputs = ProcessImageBuilder.CreateBitRange(item, item.Info.OutputPdos, false, index);
					inputs = ProcessImageBuilder.CreateBitRange(item, item.Info.InputPdos, false, index);
					ProcessImageBuilder.AddEntryPair(entries, outputs, inputs, false);
				}

				if (!hasExcluded && GetData().Config.Layout == DeviceConfigData.LayoutMode.Combined) {
					int mixedCount = 0;
					int ascendingCount = 0;
					int descendingCount = 0;
					foreach (var entry in entries) {
						if (entry.IsGrouped) {
							if (entry.SecondRange != null) {
								++mixedCount;
							}
							else if (entry.Range.Direction == SortOrder.Ascending) {
								++ascendingCount;
							}
							else if (entry.Range.Direction == SortOrder.Descending) {
								++descendingCount;
							}
						}
					}

					foreach (var entry in entries) {
						if (entry.IsGrouped) {
							// Any mixed entry, or grouped entries of both directions, gives
							// Value1. Only ascending gives Value3, and only descending gives
							// Value2.
							if (ascendingCount > 0 && descendingCount > 0 || mixedCount > 0) {
								entry.Priority = CodeSetTwo.Value1;
							}
							else if (ascendingCount > 0) {
								entry.Priority = CodeSetTwo.Value3;
							}
							else if (descendingCount > 0) {
								entry.Priority = CodeSetTwo.Value2;
							}
						}
					}
				}

				// Visible items got addresses 0, -1, -2 in item order, so sorting descending keeps
				// item order within each priority.
				var sorted = entries
					.OrderBy(x => x.Priority)
					.ThenByDescending(x => x.Item.Builder().ConfiguredAddress());
				group.Records = sorted.ToList();
				GetData().Layout.Categories.AddRange(group.Records);
			}

			// Only groups whose anchor is not logical get offsets here and later frames.
			var unpinnedGroups = GetData().Layout.Groups.Where(x => !x.Anchor.IsLogical).ToList();

			uint ascendingBits = 0u;
			uint descendingBits = 0u;
			foreach (var group in unpinnedGroups) {
				foreach (var entry in group.Records) {
					if (entry.Range != null) {
						var direction = entry.Range.Direction;
						uint current = direction == SortOrder.Ascending ? ascendingBits : descendingBits;
						uint alignment = ProcessImageBuilder.ComputeEntryFlags(GetData(), group, direction, entry);
						// Padding is the distance from the running total of that direction to
						// AlignUp with the entry's alignment. The entry starts after the padding,
						// and the total grows by padding plus size. Entries without a Range get no
						// offset.
						uint padding = AlignmentHelper.AlignUp(current, alignment) - current;
						if (direction == SortOrder.Ascending) {
							entry.SetOffset(ascendingBits + padding);
							ascendingBits += entry.Size + padding;
						}
						else {
							entry.SetOffset(descendingBits + padding);
							descendingBits += entry.Size + padding;
						}
					}
				}
			}

			ascendingBits = AlignmentHelper.AlignTo8(ascendingBits);
			descendingBits = AlignmentHelper.AlignTo8(descendingBits);
			// Both totals become the larger one: 24 and 16 bits give 24, so codeSize and dataSize
			// are both 3.
			descendingBits = ascendingBits = Math.Max(ascendingBits, descendingBits);
			codeSize = ascendingBits / 8u;
			dataSize = descendingBits / 8u;
			frameGroups = unpinnedGroups;
		}

		private void LayoutFrameGroup(uint sectionIndex, FrameGroup group, ref uint bitOffset, ref uint logicalAddress) {
			SlaveIdentity identity = null;
			// Identities are sorted by Description. A section index past the end leaves the
			// identity null.
			var identities = GetData().Config.Identities.OrderBy(x => x.Description).ToList();
			if (sectionIndex < identities.Count) {
				identity = identities[(int)sectionIndex];
			}

			var section = new SectionLayout(GetData(), identity);
			GetData().Layout.Sections.Add(section);

			var source = new CyclicFrameSource();
			section.Frames.Add(source);
			if (sectionIndex == 0u) {
				AddMasterCommands(source);
			}

			Bucket bucket = null;
			var buckets = new List<Bucket>();
			// Records[0] is safe because Run calls this only for groups with records.
			var firstAddress = group.Records[0].Item.Info.Address;

			foreach (var entry in group.Records) {
				if (entry.Range != null && entry.IsGrouped) {
					// A new bucket starts for the first entry, on a priority change, or when the
					// range asks for a separate frame.
					bool isNewBucket = bucket == null
						|| entry.Priority != bucket.Priority
						|| entry.Range.Settings.SeparateFrame == true;

					if (isNewBucket) {
						bucket = new Bucket(entry.Priority, entry.GroupLength);
						buckets.Add(bucket);
					}
					bucket.Entries.Add(entry);

					// An entry joining an existing bucket adds its group length only if its item
					// address differs from the first record's.
					if (firstAddress != entry.Item.Info.Address && !isNewBucket) {
						bucket.GroupLength = bucket.GroupLength + entry.GroupLength;
					}
				}
			}

			foreach (var current in buckets) {
				if (current.Entries.Count != 0) {
					var last = current.Entries[current.Entries.Count - 1];
					// The bucket's size is the last entry's end, which relies on entries ordered
					// by the offsets BuildLayout gave them.
					uint length = last.Offset + last.Size;
					current.BitSize = length;

					foreach (var entry in current.Entries) {
						// Markers hold the bucket's start address while the frame is built from
						// the snapshot, then each moves on by its own entry's offset.
						entry.Marker.SetPosition(logicalAddress);
					}

					var frame = source.AddFromSnapshot(current);
					foreach (var entry in current.Entries) {
						entry.Marker.SetPosition(entry.Marker.A() + entry.Offset);
					}
					App.Layout.PdoMapper.AddMappedEntries(GetData(), current, frame);

					logicalAddress = logicalAddress + length;
					logicalAddress = AlignmentHelper.AlignUp(logicalAddress, 16383u);

					// The frame's byte offset comes from the bucket's Offset, and the running
					// bitOffset moves past the bucket.
					bitOffset = current.Offset;
					frame.VendorId = AlignmentHelper.TruncateTo8(bitOffset) / 8u;
					frame.ProductCode = frame.VendorId;
					bitOffset = bitOffset + length;
				}
			}
		}

		private void AddMasterCommands(CyclicFrameSource source) {
			var layout = GetData().Layout;
			// The counted command gets the number of visible slaves.
			int unfixedCount = layout.Slaves.Count(x => !x.IsInvisible());
			source.AddCounted(unfixedCount);

			if (layout.StatusInfo != null) {
				bool isDual = GetData().Config.Width.Mode == Bitness.BitnessMode.Double;
				bool isDualWithClock = GetData().Config.Width.Mode == Bitness.BitnessMode.Split;

				source.AddStandard();
				source.AddRanged((ushort)layout.StatusInfo.Address, AddressSize);
				// Double mode adds one special command. Split adds a special command and a quick
				// command at the control address, or 0 when there is none.
				if (isDual) {
					source.AddSpecial((ushort)layout.StatusInfo.Address, AddressSize);
				}
				if (isDualWithClock) {
					source.AddSpecial((ushort)layout.StatusInfo.Address, AddressSize);
					source.AddQuick((ushort)(layout.ControlInfo != null ? layout.ControlInfo.Address : 0));
				}
			}

			uint statusSlaveCount = 0u;
			foreach (var item in GetData().Items) {
				if (LayoutUtil.FindIndex(item.Builder().GetModules(), AttributeKind.StatusMonitoring) != -1) {
					++statusSlaveCount;
				}
			}

			if (statusSlaveCount > 0u) {
				// One bit per status-monitored slave, aligned to 16 or to 8 as configured, then
				// divided by 8 to give bytes.
				uint statusBytes = (GetData().Config.UseWordAlignment
					? AlignmentHelper.AlignTo16(statusSlaveCount)
					: AlignmentHelper.AlignTo8(statusSlaveCount)) / 8u;
				source.AddTimed(statusBytes);
			}
		}

		private void PlaceRemainingCommands(uint bitOffset) {
			foreach (var section in GetData().Layout.Sections) {
				foreach (var source in section.Frames) {
					foreach (var command in source.Entries) {
						// Commands whose Dc is Value1 are skipped. Each other command takes
						// ConfiguredAddress bytes: at bitOffset 24 a value of 2 gives offset 3,
						// bitOffset 40 and codeSize plus 2.
						if (command.Dc != CodeSetOne.Value1) {
							uint bits = command.ConfiguredAddress * 8u;
							command.VendorId = AlignmentHelper.TruncateTo8(bitOffset) / 8u;
							command.ProductCode = command.VendorId;
							bitOffset += bits;
							codeSize += bits / 8u;
							// Keeps dataSize equal to codeSize as commands are added.
							dataSize = codeSize;
						}
					}
				}
			}
		}

		private bool CanOptimize() {
			// Any single failed condition sends the whole run to the fallback.
			if (!GetData().Config.HasOption(DeviceConfigData.OptionFlag.OptimizedLayout)) {
				return false;
			}
			if (GetData().Config.ProcessImageLayout != 0) {
				return false;
			}
			if (GetData().Config.Identities.Count > 1) {
				return false;
			}
			if (GetData().Items.Any(x => x.Info.Modules.Count > 0)) {
				return false;
			}
			if (GetData().Config.TaskEntries.Count > 1) {
				return false;
			}
			if (GetData().Items.Any(x => x.Settings.Records().Count > 0)) {
				return false;
			}
			if (GetData().Items.Any(x => x.Settings.Chain.Offset != 0u)) {
				return false;
			}

			uint inputBits = 0u;
			uint outputBits = 0u;
			foreach (var item in GetData().Items) {
				foreach (var pdo in item.Info.InputPdos) {
					// Only PDOs with a sync manager index count toward the image sizes.
					if (pdo.SyncManagerIndex.HasValue) {
						inputBits += pdo.BitLength;
					}
				}
				foreach (var pdo in item.Info.OutputPdos) {
					if (pdo.SyncManagerIndex.HasValue) {
						outputBits += pdo.BitLength;
					}
				}
			}

			// both images must fit into a single frame
			uint inputBytes = inputBits / 8u;
			uint outputBytes = outputBits / 8u;
			// Integer division drops partial bytes: 11990 input bits give 1498 bytes and still
			// pass, while 11992 give 1499 and fail.
			if (inputBytes > 1498u || outputBytes > 1498u) {
				return false;
			}
			return true;
		}
	}
}
