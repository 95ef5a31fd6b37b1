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

		private uint codeSize;
		private uint dataSize;
		private List<FrameGroup> frameGroups;
		private readonly LayoutPassBase fallbackPass;
		private bool usesFallback;

		private uint AddressSize {
			get {
				if (!GetData().config().Bitness().Is64Bit()) {
					return 4u;
				}
				return 8u;
			}
		}

		//-------------------------------
		public OptimizedLayoutPass(LayoutContext data)
			: base(data) {
			fallbackPass = new DefaultLayoutPass(data);
		}

		public override bool Run() {
			usesFallback = false;
			if (!CanOptimize()) {
				usesFallback = true;
				return fallbackPass.Run();
			}

			var layout = GetData().Layout();
			layout.Counters().Reset();

			int missingAddress = 0;
			uint sequence = 0u, statusSlaveCount = 0u, eoeSlaveCount = 0u;

			foreach (var item in GetData().Items()) {
				var builder = item.Builder();

				if (LayoutUtil.IndexOf(item.Builder().Attributes(), AttributeKind.StatusMonitoring) != -1) {
					++statusSlaveCount;
				}

				if (item.Builder().IsEnabled()
					&& ((EoeConfigWrapper)item.Builder().DeviceSettings()).Eoe() != null
					&& ((EoeConfigWrapper)item.Builder().DeviceSettings()).Eoe().IsEnabled()) {
					++eoeSlaveCount;
				}

				// devices without a fixed address get negative placeholder addresses
				if (!((SlaveInfo)((SlaveInfo)builder).Item().Builder()).IsFixed()) {
					builder.ConfiguredAddress(missingAddress--);
				}
				builder.RefreshComponents();

				var owner = ((SlaveInfo)builder).Item();
				if (owner.Builder().IsEnabled()) {
					if (owner.Slave().InitState() == 0) {
						if (owner.Slave().SupportsStateChange()) {
							owner.Builder().DeviceSettings().Sequence().Set(sequence++);
						}
						else {
							owner.Builder().DeviceSettings().Sequence().Set(null);
							GetData().GetDelegateAccess().Notify(SolreDor.SolreDorCode.EWrnMboxStateChangeIsNotSupported, new object[] { item.Slave().Address() });
						}
					}
					else {
						owner.Builder().DeviceSettings().Sequence().Set(null);
					}
				}
				GetData().Layout().Slaves().Add(builder);
			}

			DcSlaveSync.ConfigureDcMaster(GetData());

			BuildLayout();

			uint sectionIndex = 0u;
			uint bitOffset = 0u;
			uint logicalAddress = 0x80000000u;
			foreach (var group in frameGroups) {
				if (group.Entries().Count != 0) {
					if (group.Owner() != null && group.Owner().StartsNewSection()) {
						++sectionIndex;
					}
					LayoutFrameGroup(sectionIndex, group, ref bitOffset, ref logicalAddress);
					logicalAddress = AlignmentHelper.AlignUp(logicalAddress, 8388607u);
				}
			}
			bitOffset = AlignmentHelper.AlignTo8(bitOffset);
			PlaceRemainingCommands(bitOffset);

			Paginator.Rebalance(GetData());
			if (!GetData().config().HasOption(DeviceConfigData.OptionFlag.SkipPagination)) {
				Paginator.Paginate(GetData(), false);
			}

			PdoLinker.AccumulateSizes(GetData());
			RelocationPass.Apply(GetData());

			foreach (var slave in GetData().Layout().Slaves()) {
				slave.Generate();
			}

			PdoEntryCounter.UpdateEntryCounts(GetData());
			PdoMapper.ResolvePdoOffsets(GetData());
			PdoMapper.RemoveDuplicateEntries(GetData());
			PdoMapper.MergeContiguousEntries(GetData());
			PatchWriter.Apply(GetData());
			PdoLinker.LinkPdoEntries(GetData());

			layout.Counters().SetStatusSlaveCount(statusSlaveCount);
			layout.Counters().SetEoeSlaveCount(eoeSlaveCount);
			return true;
		}

		//------------------------------
		public override List<LayoutEntry> CollectEntries(SortOrder direction) {
			if (usesFallback) {
				return fallbackPass.CollectEntries(direction);
			}

			var entries = new List<LayoutEntry>();

			foreach (var category in GetData().Layout().CategoryEntries()) {
				if (category.PrimaryGroup() != null && category.PrimaryGroup().Direction() == direction) {
					foreach (var pdo in category.PrimaryGroup().Pdos()) {
						AddPdoEntry(category.Item(), pdo, entries);
					}
				}
				if (category.SecondaryGroup() != null && category.SecondaryGroup().Direction() == direction) {
					foreach (var pdo in category.SecondaryGroup().Pdos()) {
						AddPdoEntry(category.Item(), pdo, entries);
					}
				}
			}

			if (direction == SortOrder.Descending) {
				foreach (var reference in GetData().Layout().ExternalRefs()) {
					entries.Add(new LayoutEntry {
						Name = reference.Variable().Name(),
						DataType = reference.Variable().DataType(),
						BitSize = reference.Variable().BitSize(),
						BitOffset = reference.BitOffset()
					});
				}
			}

			foreach (var slave in GetData().Layout().Slaves()) {
				foreach (var candidate in slave.PdoEntries()) {
					bool isDescending = direction == SortOrder.Descending;
					if (isDescending && candidate.Variable().IsInput() || !isDescending && !candidate.Variable().IsInput()) {
						entries.Add(new LayoutEntry {
							Name = candidate.Name(),
							DataType = candidate.Variable().DataType(),
							BitSize = candidate.Variable().BitSize(),
							BitOffset = candidate.BitOffset()
						});
					}
				}
			}
			return entries;
		}

		public override uint CodeSize() {
			if (usesFallback) {
				return fallbackPass.CodeSize();
			}
			return codeSize;
		}

		public override uint DataSize() {
			if (usesFallback) {
				return fallbackPass.DataSize();
			}
			return dataSize;
		}

		//------------------------------
		private void BuildLayout() {
			FrameGroupBuilder.Build(GetData());

			foreach (var group in GetData().Layout().FrameGroups()) {
				bool hasExcluded = false;
				var entries = new List<CategoryEntry>();

				foreach (var entryRef in group.EntryRefs()) {
					var item = entryRef.Source().Item();
					int index = item.Builder().EntryRefs().IndexOf(entryRef);
					item.Builder().SetFrameGroup(group);

					bool combine = item.Slave().IsCyclic();
					if (GetData().config().Mode() == DeviceConfigData.LayoutMode.Combined) {
						combine = !((SlaveInfo)item.Builder()).IsExcluded() && item.Slave().IsCyclic();
						if (((SlaveInfo)item.Builder()).IsExcluded()) {
							hasExcluded = true;
						}
					}

					var outputs = DefaultLayoutPass.CreateSlotRange(item, item.Slave().OutputPdos(), true, index);
					var inputs = DefaultLayoutPass.CreateSlotRange(item, item.Slave().InputPdos(), true, index);
					DefaultLayoutPass.AddEntries(entries, outputs, inputs, combine && outputs != null && inputs != null);

					outputs = DefaultLayoutPass.CreateSlotRange(item, item.Slave().OutputPdos(), false, index);
					inputs = DefaultLayoutPass.CreateSlotRange(item, item.Slave().InputPdos(), false, index);
					DefaultLayoutPass.AddEntries(entries, outputs, inputs, false);
				}

				if (!hasExcluded && GetData().config().Mode() == DeviceConfigData.LayoutMode.Combined) {
					int mixedCount = 0;
					int ascendingCount = 0;
					int descendingCount = 0;
					foreach (var entry in entries) {
						if (entry.IsCyclic()) {
							if (entry.SecondaryGroup() != null) {
								++mixedCount;
							}
							else if (entry.PrimaryGroup().Direction() == SortOrder.Ascending) {
								++ascendingCount;
							}
							else if (entry.PrimaryGroup().Direction() == SortOrder.Descending) {
								++descendingCount;
							}
						}
					}

					foreach (var entry in entries) {
						if (entry.IsCyclic()) {
							if (ascendingCount > 0 && descendingCount > 0 || mixedCount > 0) {
								entry.SetCategory(CodeSetTwo.Value1);
							}
							else if (ascendingCount > 0) {
								entry.SetCategory(CodeSetTwo.Value3);
							}
							else if (descendingCount > 0) {
								entry.SetCategory(CodeSetTwo.Value2);
							}
						}
					}
				}

				var sorted = entries
					.OrderBy(x => x.Category())
					.ThenByDescending(x => x.Item().Builder().ConfiguredAddress());
				group.SetEntries(sorted.ToList());
				GetData().Layout().CategoryEntries().AddRange(group.Entries());
			}

			var unpinnedGroups = GetData().Layout().FrameGroups().Where(x => !x.Owner().IsPinned()).ToList();

			uint ascendingBits = 0u;
			uint descendingBits = 0u;
			foreach (var group in unpinnedGroups) {
				foreach (var entry in group.Entries()) {
					if (entry.PrimaryGroup() != null) {
						var direction = entry.PrimaryGroup().Direction();
						uint current = direction == SortOrder.Ascending ? ascendingBits : descendingBits;
						uint alignment = DefaultLayoutPass.GetAlignment(GetData(), group, direction, entry);
						uint padding = AlignmentHelper.AlignUp(current, alignment) - current;
						if (direction == SortOrder.Ascending) {
							entry.SetBitOffset(ascendingBits + padding);
							ascendingBits += entry.BitLength() + padding;
						}
						else {
							entry.SetBitOffset(descendingBits + padding);
							descendingBits += entry.BitLength() + padding;
						}
					}
				}
			}

			ascendingBits = AlignmentHelper.AlignTo8(ascendingBits);
			descendingBits = AlignmentHelper.AlignTo8(descendingBits);
			descendingBits = ascendingBits = Math.Max(ascendingBits, descendingBits);
			codeSize = ascendingBits / 8u;
			dataSize = descendingBits / 8u;
			frameGroups = unpinnedGroups;
		}

		private void LayoutFrameGroup(uint sectionIndex, FrameGroup group, ref uint bitOffset, ref uint logicalAddress) {
			SlaveIdentity identity = null;
			var identities = GetData().config().Identities().OrderBy(x => x.Description()).ToList();
			if (sectionIndex < identities.Count) {
				identity = identities[(int)sectionIndex];
			}

			var section = new SectionLayout(GetData(), identity);
			GetData().Layout().Sections().Add(section);

			var source = new CyclicFrameSource();
			section.FrameSources().Add(source);
			if (sectionIndex == 0u) {
				AddMasterCommands(source);
			}

			Bucket bucket = null;
			var buckets = new List<Bucket>();
			var firstAddress = group.Entries()[0].Item().Slave().Address();

			foreach (var entry in group.Entries()) {
				if (entry.PrimaryGroup() != null && entry.IsCyclic()) {
					bool isNewBucket = bucket == null
						|| entry.Category() != bucket.Category()
						|| entry.PrimaryGroup().Options().StartsNewBucket() == true;

					if (isNewBucket) {
						bucket = new Bucket(entry.Category(), entry.Size());
						buckets.Add(bucket);
					}
					bucket.Entries().Add(entry);

					if (firstAddress != entry.Item().Slave().Address() && !isNewBucket) {
						bucket.SetSize(bucket.Size() + entry.Size());
					}
				}
			}

			foreach (var current in buckets) {
				if (current.Entries().Count != 0) {
					var last = current.Entries()[current.Entries().Count - 1];
					uint length = last.BitOffset() + last.BitLength();
					current.SetLength(length);

					foreach (var entry in current.Entries()) {
						entry.SlotOffset().Value = logicalAddress;
					}

					var frame = source.AddBucket(current);
					foreach (var entry in current.Entries()) {
						entry.SlotOffset().Value += entry.BitOffset();
					}
					PdoMapper.AddMappedEntries(GetData(), current, frame);

					logicalAddress = logicalAddress + length;
					logicalAddress = AlignmentHelper.AlignUp(logicalAddress, 16383u);

					bitOffset = current.StartOffset();
					frame.VendorId = AlignmentHelper.TruncateTo8(bitOffset) / 8u;
					frame.ProductCode = frame.VendorId;
					bitOffset = bitOffset + length;
				}
			}
		}

		private void AddMasterCommands(CyclicFrameSource source) {
			var layout = GetData().Layout();
			int unfixedCount = layout.Slaves().Count(x => !((SlaveInfo)((SlaveInfo)x).Item().Builder()).IsFixed());
			source.SetSlaveCount(unfixedCount);

			if (layout.Master() != null) {
				bool isDual = GetData().config().Bitness().Mode() == Bitness.BitnessMode.Dual;
				bool isDualWithClock = GetData().config().Bitness().Mode() == Bitness.BitnessMode.DualWithClock;

				source.Reset();
				source.AddMasterCommand((ushort)layout.Master().Address(), AddressSize);
				if (isDual) {
					source.AddMirrorCommand((ushort)layout.Master().Address(), AddressSize);
				}
				if (isDualWithClock) {
					source.AddMirrorCommand((ushort)layout.Master().Address(), AddressSize);
					source.SetReferenceAddress((ushort)(layout.ReferenceClock() != null ? layout.ReferenceClock().Address() : 0));
				}
			}

			uint statusSlaveCount = 0u;
			foreach (var item in GetData().Items()) {
				if (LayoutUtil.IndexOf(item.Builder().Attributes(), AttributeKind.StatusMonitoring) != -1) {
					++statusSlaveCount;
				}
			}

			if (statusSlaveCount > 0u) {
				uint statusBytes = (GetData().config().UseWordAlignment()
					? AlignmentHelper.AlignTo16(statusSlaveCount)
					: AlignmentHelper.AlignTo8(statusSlaveCount)) / 8u;
				source.SetStatusLength(statusBytes);
			}
		}

		private void PlaceRemainingCommands(uint bitOffset) {
			foreach (var section in GetData().Layout().Sections()) {
				foreach (var source in section.FrameSources()) {
					foreach (var command in source.Commands()) {
						if (command.Dc != CodeSetOne.Value1) {
							uint bits = command.ConfiguredAddress * 8u;
							command.VendorId = AlignmentHelper.TruncateTo8(bitOffset) / 8u;
							command.ProductCode = command.VendorId;
							bitOffset += bits;
							codeSize += bits / 8u;
							dataSize = codeSize;
						}
					}
				}
			}
		}

		private bool CanOptimize() {
			if (!GetData().AllowsOptimizedLayout()) {
				return false;
			}
			if (GetData().config().ProcessImageMode() != 0) {
				return false;
			}
			if (GetData().config().Identities().Count > 1) {
				return false;
			}
			if (GetData().Modules().Count > 0) {
				return false;
			}
			if (GetData().config().Tasks().Count > 1) {
				return false;
			}
			if (GetData().Items().Any(x => x.Slave().Labels().Count > 0)) {
				return false;
			}
			if (GetData().Items().Any(x => x.Slave().Alignment().Value() != 0u)) {
				return false;
			}

			uint inputBits = 0u;
			uint outputBits = 0u;
			foreach (var item in GetData().Items()) {
				foreach (var pdo in item.Slave().InputPdos()) {
					if (pdo.AssignedSyncManager().HasValue) {
						inputBits += pdo.BitLength();
					}
				}
				foreach (var pdo in item.Slave().OutputPdos()) {
					if (pdo.AssignedSyncManager().HasValue) {
						outputBits += pdo.BitLength();
					}
				}
			}

			// both images must fit into a single frame
			uint inputBytes = inputBits / 8u;
			uint outputBytes = outputBits / 8u;
			if (inputBytes > 1498u || outputBytes > 1498u) {
				return false;
			}
			return true;
		}
	}
}
