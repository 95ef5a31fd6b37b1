/*
 * Prepares slaves and finishes the layout without building categories, frame groups or command
 * offsets. IsReady assigns configured addresses and distributed-clock state indices, registers
 * each builder in Result.Slaves and configures the DC master. It then paginates unless skipped and
 * runs the size, relocation, generate and PDO passes in order. GetEntries reads Result.Slaves, so
 * IsReady must run first.
 */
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

		public override bool IsReady() {
			var layout = Character.Result;
			layout.Statistics.Reset();

			int missingAddress = 0;
			uint sequence = 0u, statusSlaveCount = 0u, eoeSlaveCount = 0u;

			foreach (var item in Character.Items) {
				var builder = item.Slave;

				// This pass counts items with a Reference module, not StatusMonitoring, as
				// attribute slaves.
				if (LayoutUtil.FindIndex(item.Slave.GetModules(), AttributeKind.Reference) != -1) {
					++statusSlaveCount;
				}

				if (item.Slave.HasDistributedClock()
					&& ((EoeConfigWrapper)item.Slave.GetDistributedClock()).Settings != null
					&& ((EoeConfigWrapper)item.Slave.GetDistributedClock()).Settings.IsEnabled) {
					++eoeSlaveCount;
				}

				// invisible devices get no position address, the others 0, -1, -2 ...
				if (!builder.GetSlaveConfiguration().Slave.IsInvisible()) {
					builder.ConfiguredAddress(missingAddress--);
				}
				builder.RefreshComponents();

				var owner = builder.GetSlaveConfiguration();
				if (owner.Slave.HasDistributedClock()) {
					if (owner.Settings.StateChange == 0) {
						if (owner.Settings.SupportsStateChange) {
							owner.Slave.GetDistributedClock().StateInfo.Index = sequence++;
						}
						else {
							owner.Slave.GetDistributedClock().StateInfo.Index = null;
							Character.Log.Notify(SolreDor.SolreDorCode.EWrnMboxStateChangeIsNotSupported, new object[] { item.Info.Address });
						}
					}
					else {
						owner.Slave.GetDistributedClock().StateInfo.Index = null;
					}
				}
				Character.Result.Slaves.Add(builder);
			}

			DcSlaveSync.ConfigureDcMaster(Character);

			// No Rebalance step runs before pagination here.
			if (!Character.Config.HasOption(DeviceConfigData.OptionFlag.SkipPagination)) {
				Paginator.Paginate(Character, false);
			}

			PdoLinker.AccumulateSizes(Character);
			RelocationPass.Apply(Character);

			foreach (var slave in Character.Result.Slaves) {
				slave.Generate();
			}

			PdoEntryCounter.UpdateEntryCounts(Character);
			App.Layout.PdoMapper.ResolvePdoOffsets(Character);
			App.Layout.PdoMapper.RemoveDuplicateEntries(Character);
			App.Layout.PdoMapper.MergeContiguousEntries(Character);
			PatchWriter.ApplyPdoOffsets(Character);
			PdoLinker.LinkPdoEntries(Character);

			layout.Statistics.SetAttributeSlaveCount(statusSlaveCount);
			layout.Statistics.SetMailboxStateSlaveCount(eoeSlaveCount);
			return true;
		}

		//----------------------------
		public override List<LayoutEntry> GetEntries(SortOrder direction) {
			var entries = new List<LayoutEntry>();

			foreach (var slave in Character.Result.Slaves) {
				foreach (var pdo in slave.Item.GetInitCmdCollection().AvailableEntries()) {
					// PDOs without a sync manager index are left out, as are those of the other
					// direction.
					if (pdo.Direction == direction && pdo.SyncManagerIndex.HasValue) {
						BuildEntries(slave.Item, pdo, entries);
					}
				}
			}

			// External references appear only in the descending list.
			if (direction == SortOrder.Descending) {
				foreach (var reference in Character.Result.ExternalRefs) {
					entries.Add(new LayoutEntry {
						Text = reference.Info.ProductName,
						Label = reference.Info.Channel,
						Amount = reference.Info.BuildNumber,
						Weight = reference.Offset
					});
				}
			}

			foreach (var slave in Character.Result.Slaves) {
				foreach (var candidate in slave.PdoEntries()) {
					bool isDescending = direction == SortOrder.Descending;
					// Secondary definitions go to the descending list and all others to the
					// ascending list.
					if (isDescending && candidate.Definition.IsSecondary || !isDescending && !candidate.Definition.IsSecondary) {
						entries.Add(new LayoutEntry {
							Text = candidate.Name,
							Label = candidate.Definition.Comment,
							Amount = candidate.Definition.BitLength,
							Weight = candidate.Offset
						});
					}
				}
			}
			return entries;
		}
	}
}
