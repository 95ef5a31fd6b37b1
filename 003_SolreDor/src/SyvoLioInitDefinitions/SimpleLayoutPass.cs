using System.Collections.Generic;

using App.Configuration;
using App.Layout;
using App.Options;
using Configuration;
using EniExport;

using SlaveInfo = App.Options.SlaveInfo;

namespace SyvoLioInitDefinitions {

	internal class SimpleLayoutPass : LayoutPassBase {
		public SimpleLayoutPass(LayoutContext data) :
			base(data) {

		}

		public override bool Run() {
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

		//----------------------------
		public override List<LayoutEntry> CollectEntries(SortOrder direction) {
			var entries = new List<LayoutEntry>();

			foreach (var slave in GetData().Layout().Slaves()) {
				foreach (var pdo in slave.SlaveSettings().Pdos()) {
					if (pdo.Direction() == direction && pdo.AssignedSyncManager().HasValue) {
						AddPdoEntry(((SlaveInfo)slave).Item(), pdo, entries);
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
	}
}
