/*
 * Builds a slave's process-data layout from its module configuration. Depending on the slave's
 * ProcessOptions, BuildLayout gathers the slave's own PDOs and init commands, then shifts each
 * module's PDO, init-command and object-dictionary indices by slot and slot group. It renames and
 * collects module PDOs per FMMU, pads each FMMU's assigned bit length to its alignment, and
 * publishes the result into PdoInputs and PdoOutputs. The merged object dictionary is only marked
 * dirty there; EnsureProfile rebuilds it on the next read from the ESI's first profile plus each
 * module's objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;
using SyvoLioInitDefinitions;
using SlaveInfo = App.Options.SlaveInfo;

namespace App.Layout
{
  /// <summary>
  /// スレーブのモジュール構成から PDO・OD・初期化コマンドのレイアウトを作成する。
  /// </summary>
  internal class SlaveLayoutBuilder
  {
    private bool profileDirty;
    private EcEsiInfoProfile profile;

    /// <summary>
    /// 対象スレーブ。
    /// </summary>
    public LayoutItem Project { get; set; }
    /// <summary>
    /// 入力 PDO リスト。
    /// </summary>
    public List<Pdo2> PdoInputs { get; protected set; }
    /// <summary>
    /// 出力 PDO リスト。
    /// </summary>
    public List<Pdo2> PdoOutputs { get; protected set; }
    /// <summary>
    /// 初期化コマンドリスト。
    /// </summary>
    public List<CoeInitCommand> ProcessVariables { get; protected set; }

    /// <summary>
    /// モジュールを統合した ESI Profile。必要なら再作成してから返す。
    /// </summary>
    public EcEsiInfoProfile EnsureProfile {
      get {
        // The flag is cleared before rebuilding, so one rebuild serves all reads until the next
        // BuildLayout.
        if(profileDirty) {
          profileDirty = false;
          this.RebuildProfile();
        }
        return profile;
      }
    }

    /// <summary>
    /// コンストラクタ。
    /// </summary>
    /// <param name="project"></param>
    public SlaveLayoutBuilder(LayoutItem project)
    {
      this.Project = project;
      this.PdoInputs = new List<Pdo2>();
      this.PdoOutputs = new List<Pdo2>();
      this.ProcessVariables = new List<CoeInitCommand>();
    }

    /// <summary>
    /// モジュール構成からレイアウトを作成する。
    /// </summary>
    public void BuildLayout()
    {
      ModuleCollection modules = this.Project.Slave.Modules;
      modules.PruneUnusedProfiles();
      if(this.Project.Slave.HasOption(global::t.ProcessOptions.InitCommands)) {
        // ProcessVariables is refilled from scratch only when the InitCommands option is set;
        // without it, the list keeps its previous content.
        this.ProcessVariables.Clear();
        if(this.Project.Info.Mailbox != null && this.Project.Info.Mailbox.Coe != null) {
          this.ProcessVariables.AddRange(this.Project.Info.Mailbox.Coe.InitCommands());
        }
      }
      if(this.Project.Slave.HasOption(global::t.ProcessOptions.ObjectDictionary)) {
        // The dictionary is not rebuilt here; the flag defers that to the next EnsureProfile read,
        // after the loop below has shifted module OD indices.
        this.Project.Slave.ResetProfile();
        profileDirty = true;
      }
      // Keyed by FMMU index; SortedDictionary makes AppendPadding visit FMMUs in ascending order.
      var inputsByFmmu = new SortedDictionary<uint, List<Pdo2>>();
      var outputsByFmmu = new SortedDictionary<uint, List<Pdo2>>();
      if(this.Project.Slave.HasOption(global::t.ProcessOptions.Pdos)) {
        // The slave's own PDOs go in first under its FmmuIndex, so module PDOs for the same FMMU
        // follow them.
        this.CollectPdos(((SlaveInfo)this.Project.Info).FmmuIndex, inputsByFmmu, this.Project.Info.InputPdos);
        this.CollectPdos(((SlaveInfo)this.Project.Info).FmmuIndex, outputsByFmmu, this.Project.Info.OutputPdos);
      }
      foreach(ModuleEntry2 module in modules) {
        var moduleType = module.ModuleType();
        // When EnsureModule returns false, the module's indices are shifted by slot here; when it
        // returns true, RemapModule runs instead and nothing is shifted.
        if(!modules.EnsureModule(module)) {
          if(this.Project.Slave.HasOption(global::t.ProcessOptions.Pdos)) {
            this.ShiftPdos(module, module.Profile().InputPdos);
            this.ShiftPdos(module, module.Profile().OutputPdos);
          }
          if(this.Project.Slave.HasOption(global::t.ProcessOptions.InitCommands)) {
            this.ShiftInitCommands(module);
          }
          if(this.Project.Slave.HasOption(global::t.ProcessOptions.ObjectDictionary)) {
            this.ShiftObjectDictionary(module);
          }
        }
        else {
          modules.RemapModule(module);
        }
        // Renaming, marking dirty and collecting run for every module, whichever branch was taken.
        if(this.Project.Slave.HasOption(global::t.ProcessOptions.Pdos)) {
          this.RenamePdos(module, module.Profile().InputPdos);
          this.RenamePdos(module, module.Profile().OutputPdos);
          if(module.Profile().InputPdos != null) {
            module.Profile().InputPdos.ForEach(pdo => pdo.IsDirty = true);
          }
          this.CollectPdos(moduleType.FmmuIndex, inputsByFmmu, module.Profile().InputPdos);
          if(module.Profile().OutputPdos != null) {
            module.Profile().OutputPdos.ForEach(pdo => pdo.IsDirty = true);
          }
          this.CollectPdos(moduleType.FmmuIndex, outputsByFmmu, module.Profile().OutputPdos);
        }
        if(this.Project.Slave.HasOption(global::t.ProcessOptions.InitCommands)) {
          this.ProcessVariables.AddRange(module.Profile().InitCommands);
        }
      }
      modules.ClearPendingRemaps();
      if(this.Project.Slave.HasOption(global::t.ProcessOptions.Pdos)) {
        // Inputs pass SortOrder.Ascending and outputs pass SortOrder.Descending; CreatePaddingPdo
        // uses this value to pick the cyclic task and the error code.
        this.AppendPadding(inputsByFmmu, SortOrder.Ascending, this.PdoInputs);
        this.AppendPadding(outputsByFmmu, SortOrder.Descending, this.PdoOutputs);
      }
    }

    /// <summary>
    /// 除外されていない PDO を FMMU 毎に集める。
    /// </summary>
    private void CollectPdos(uint fmmuIndex, SortedDictionary<uint, List<Pdo2>> pdosByFmmu, List<Pdo2> pdos)
    {
      // A null or empty list creates no FMMU key, so an FMMU that receives no PDOs from any list
      // gets no padding.
      if(pdos == null || pdos.Count <= 0) {
        return;
      }
      if(!pdosByFmmu.ContainsKey(fmmuIndex)) {
        pdosByFmmu[fmmuIndex] = new List<Pdo2>();
      }
      // Excluded PDOs are dropped here.
      pdosByFmmu[fmmuIndex].AddRange(pdos.Where(pdo => !pdo.IsExcluded));
    }

    /// <summary>
    /// スロット位置（詰めて数える設定の場合は詰めた位置）。
    /// </summary>
    private uint SlotPosition(uint slot)
    {
      // The compacted position is used only when the project asks for it; otherwise the 0-based
      // slot number is used as is.
      return this.Project.CompactSlotIndices ? this.CompactSlotIndex(slot) : slot;
    }

    /// <summary>
    /// スロット・スロットグループに応じて PDO のインデックスをずらし、名称を付け直す。
    /// </summary>
    private void ShiftPdos(ModuleEntry2 module, List<Pdo2> pdos)
    {
      // Module Ids are 1-based slot numbers; slot is the 0-based position.
      uint slot = module.Id() - 1u;
      uint slotGroup = module.Device().SlotGroup;
      foreach(Pdo2 pdo in pdos) {
        if(pdo.DependOnSlot) {
          // E.g. position 2 with SlotPdoIncrement 0x10 adds 0x20 to PdoIndex; a slot-group shift
          // adds on top of it.
          pdo.PdoIndex += this.SlotPosition(slot) * module.Device().SlotPdoIncrement;
        }
        if(pdo.DependOnSlotGroup) {
          pdo.PdoIndex += slotGroup * module.Device().SlotGroupPdoIncrement;
        }
        pdo.Name = string.Format(StringTable.ModulePdoNameFormat(), module.Name(), module.ModuleType().TypeName, pdo.Name);
        foreach(PdoEntry2 entry in pdo.Entries) {
          // This writes the base TypeDescriptor.BitOffset, which PdoEntry2 hides with its own
          // BitOffset, so it is a separate value from the one StartBit assigns.
          if(entry.DependOnSlot) {
            ((TypeDescriptor)entry).BitOffset = entry.Width + this.SlotPosition(slot) * module.Device().SlotIndexIncrement;
          }
          if(entry.DependOnSlotGroup) {
            ((TypeDescriptor)entry).BitOffset = entry.Width + slotGroup * module.Device().SlotGroupIndexIncrement;
          }
        }
        foreach(ItemFlags item in pdo.Excludes) {
          if(item.DependOnSlot) {
            // Exclude indices get the same slot-based PDO increment as PdoIndex above.
            item.Index += this.SlotPosition(slot) * module.Device().SlotPdoIncrement;
          }
          if(item.IsWritable) {
            item.Index += slotGroup * module.Device().SlotGroupPdoIncrement;
          }
        }
      }
    }

    /// <summary>
    /// 空きスロットを詰めた場合のスロット位置（0 オリジン）を求める。
    /// </summary>
    private uint CompactSlotIndex(uint slotNumber)
    {
      // Numbers every slot instance 1-based in declaration order and counts the occupied numbers
      // before the target. E.g. instance counts [2, 2] give numbers 1 to 4; with modules at Ids 1
      // and 3 and slotNumber 3, numbers 1 and 3 are counted before 4 is reached, so the result is
      // 2.
      List<uint> moduleIds = this.Project.Slave.Modules.Select(module => module.Id()).ToList();
      uint occupied = 0u;
      uint current = 1u;
      foreach(SlaveDevice slot in this.Project.Info.Slots) {
        for(uint i = 0u; i < slot.InstanceCount; i++) {
          if(current == slotNumber + 1u) {
            return occupied;
          }
          if(moduleIds.Any(id => id == current)) {
            occupied++;
          }
          current++;
        }
      }
      // A slot number beyond all instances is returned unchanged.
      return slotNumber;
    }

    /// <summary>
    /// PDO 名をモジュール名を付けた名称にする。
    /// </summary>
    private void RenamePdos(ModuleEntry2 module, List<Pdo2> pdos)
    {
      foreach(Pdo2 pdo in pdos) {
        // LastIndexOf gives -1 when there is no '.', so the whole name is kept; otherwise only the
        // text after the last '.' is kept.
        string suffix = pdo.Name.Substring(pdo.Name.LastIndexOf('.') + 1);
        pdo.Name = string.Format(StringTable.GetString345(), module.Name(), suffix);
      }
    }

    /// <summary>
    /// スロット・スロットグループに応じて初期化コマンドのインデックスをずらす。
    /// </summary>
    private void ShiftInitCommands(ModuleEntry2 module)
    {
      // Unlike ShiftPdos, this uses the raw 0-based slot, not SlotPosition.
      uint slot = module.Id() - 1u;
      uint slotGroup = module.Device().SlotGroup;
      foreach(CoeInitCommand command in module.Profile().InitCommands) {
        if(command.DependOnSlot) {
          command.Index += slot * module.Device().SlotIndexIncrement;
        }
        if(command.DependOnSlotGroup) {
          command.Index += slotGroup * module.Device().SlotGroupIndexIncrement;
        }
      }
    }

    /// <summary>
    /// スロット・スロットグループに応じて OD オブジェクトのインデックスをずらす。
    /// </summary>
    private void ShiftObjectDictionary(ModuleEntry2 module)
    {
      if(module.Profile().EsiProfile == null || module.Profile().EsiProfile.ObjectDictionary == null) {
        return;
      }
      // Template PDO indices decide which objects count as PDOs; those use the PDO increments and
      // the rest use the index increments.
      var pdos = new List<EcPdoBase>();
      pdos.AddRange(module.Profile().Template.OutputPdos);
      pdos.AddRange(module.Profile().Template.InputPdos);
      uint slot = module.Id() - 1u;
      uint slotGroup = module.Device().SlotGroup;
      SortedDictionary<uint, EcEsiInfoOdObject> objects = module.Profile().EsiProfile.ObjectDictionary.Objects;
      // ToList takes a snapshot because the loop removes and adds keys, which would throw if done
      // while enumerating the SortedDictionary itself.
      foreach(var pair in objects.ToList()) {
        EcEsiInfoOdObject odObject = pair.Value;
        bool isPdo = pdos.Any(pdo => pdo.PdoIndex == odObject.Index);
        if(odObject.DependOnSlot) {
          odObject.Index += slot * (isPdo ? module.Device().SlotPdoIncrement : module.Device().SlotIndexIncrement);
        }
        if(odObject.DependOnSlotGroup) {
          odObject.Index += slotGroup * (isPdo ? module.Device().SlotGroupPdoIncrement : module.Device().SlotGroupIndexIncrement);
        }
        // A moved object is re-keyed under its new index. If that index is already taken, a
        // warning is sent and the moved object is left out of the dictionary.
        if(pair.Key != odObject.Index) {
          objects.Remove(pair.Key);
          if(objects.ContainsKey(odObject.Index)) {
            this.Project.Owner.App.Notify(SolreDorCode.EWrnDuplicateOdObj, new object[] { module.ModuleType().TypeName, odObject.Index, this.Project.Slave.Name });
          }
          else {
            objects.Add(odObject.Index, odObject);
          }
        }
      }
    }

    /// <summary>
    /// モジュールの OD をスレーブの Profile に統合する。
    /// </summary>
    private void MergeProfile(ModuleEntry2 module)
    {
      SolreDorApp app = this.Project.Owner.App;
      EcEsiInfoProfile source = module.Profile().EsiProfile;
      // A module contributes only when its dictionary has at least one object and one data type.
      if(source == null || source.ObjectDictionary == null || source.ObjectDictionary.Objects.Count == 0 || source.ObjectDictionary.DataTypes.Count == 0) {
        return;
      }
      EcEsiInfoOd sourceOd = source.ObjectDictionary;
      if(profile == null) {
        profile = new EcEsiInfoProfile() { ObjectDictionary = new EcEsiInfoOd() };
      }
      bool changed = false;
      foreach(var pair in sourceOd.Objects) {
        EcEsiInfoOdObject odObject = pair.Value;
        // The first object for a key wins, and later duplicates only raise a warning; data types
        // are matched by name and skipped silently.
        if(profile.ObjectDictionary.Objects.ContainsKey(pair.Key)) {
          app.Notify(SolreDorCode.EWrnDuplicateOdObj, new object[] { module.ModuleType().TypeName, odObject.Index, this.Project.Slave.Name });
        }
        else {
          profile.ObjectDictionary.Objects.Add(pair.Key, pair.Value);
          changed = true;
        }
      }
      foreach(EcEsiInfoOdDataType dataType in sourceOd.DataTypes.Entries) {
        if(!profile.ObjectDictionary.DataTypes.ContainsKey(dataType.Name)) {
          profile.ObjectDictionary.DataTypes.Add(dataType);
          changed = true;
        }
      }
      // Caches are rebuilt only when this module added something.
      if(changed) {
        profile.ResetCacheData();
        profile.UpdateCacheData();
      }
    }

    /// <summary>
    /// 割り当て済み PDO のビット長合計。
    /// </summary>
    private uint SumBitLength(List<Pdo2> pdos)
    {
      uint total = 0u;
      foreach(Pdo2 pdo in pdos) {
        // PDOs that have no SyncManagerIndex or are not assigned add nothing to the total.
        if(pdo.SyncManagerIndex.HasValue && pdo.IsAssigned) {
          total += pdo.BitLength;
        }
      }
      return total;
    }

    /// <summary>
    /// 境界合わせ用のパディング PDO を作成する。
    /// </summary>
    private Pdo2 CreatePaddingPdo(SortOrder direction, uint bitLength, uint pdoIndex)
    {
      SolreDorApp app = this.Project.Owner.App;
      var pdo = new Pdo2(direction) {
        IsAssigned = true,
        IsMandatory = true,
        IsDirty = true,
      };
      // Ascending looks up the LogLevel.Fatal task and Descending the LogLevel.Warning task; if
      // none is found, an error is sent and null is returned, which AppendPadding skips.
      int syncManager = IDirectional.FindIndex(this.Project.Info.CyclicTasks, direction == SortOrder.Ascending ? LogLevel.Fatal : LogLevel.Warning);
      if(syncManager == -1) {
        app.Notify(direction == SortOrder.Descending ? SolreDorCode.EErrNoOutputSyncUnit : SolreDorCode.EErrNoInputSyncUnit, new object[] { this.Project.Slave.Name });
        return null;
      }
      pdo.SyncManager = (uint)syncManager;
      pdo.PdoIndex = pdoIndex;
      pdo.Name = StringTable.PaddingPdoName();
      // The single entry carries the padding size as Offset, which is what BitLen reads, and a
      // base BitOffset of 0.
      var entry = new PdoEntry2();
      pdo.Entries.Add(entry);
      entry.Offset = bitLength;
      ((TypeDescriptor)entry).BitOffset = 0u;
      return pdo;
    }

    /// <summary>
    /// 固定でエントリがパディング 1 つだけの PDO か。
    /// </summary>
    public static bool IsFixedSingleEntry(EcPdoBase pdo)
    {
      // Width is the entry's object index per PdoEntry2.Index, so this tests for an assigned PDO
      // with one entry at index 0.
      return pdo.IsAssigned && pdo.Entries.Count == 1 && pdo.Entries[0].Width == 0u;
    }

    /// <summary>
    /// モジュール上書き対象を除いた、元になる ESI Profile の複製を作成する。
    /// </summary>
    private EcEsiInfoProfile CreateBaseProfile()
    {
      // Null when the ESI has no first profile; MergeProfile then starts from a new empty profile.
      EcEsiInfoProfile first = this.Project.Esi.FirstProfile;
      if(first == null) {
        return null;
      }
      EcEsiInfoProfile copy = first.ShallowCopy();
      if(copy.ObjectDictionary == null) {
        copy.ObjectDictionary = new EcEsiInfoOd();
      }
      if(first.ObjectDictionary != null) {
        // Data types get a new map, and objects marked OverwrittenByModule are left out; the
        // objects that are kept are the same instances as in the first profile.
        copy.ObjectDictionary.DataTypes = EcEsiInfoOdDataTypeMap.Create(first.ObjectDictionary.DataTypes);
        foreach(var pair in first.ObjectDictionary.Objects) {
          if(!pair.Value.OverwrittenByModule) {
            copy.ObjectDictionary.Objects.Add(pair.Key, pair.Value);
          }
        }
      }
      return copy;
    }

    /// <summary>
    /// FMMU 毎にパディングを追加し、結果を出力先リストに反映する。
    /// </summary>
    private void AppendPadding(SortedDictionary<uint, List<Pdo2>> pdosByFmmu, SortOrder direction, List<Pdo2> target)
    {
      var all = new List<Pdo2>();
      foreach(var pair in pdosByFmmu) {
        uint fmmuIndex = pair.Key;
        List<Pdo2> pdos = pair.Value;
        // FMMU indices without an FmmuSetting still pass their PDOs through, but without padding.
        if(fmmuIndex < this.Project.Info.Slots.Fmmus.Count) {
          FmmuSetting fmmu = this.Project.Info.Slots.Fmmus[(int)fmmuIndex];
          uint bitLength = this.SumBitLength(pdos);
          if(!fmmu.Alignment.HasValue) {
            EcXmlUtility.ReportSlaveError(this.Project, StringTable.MissingAlignment());
            // A missing alignment is reported and then stored as 1 byte, so later calls on the
            // same setting don't report it again.
            fmmu.Alignment = 1u;
          }
          // Alignment is in bytes, so the boundary is Alignment times 8 bits; e.g. Alignment 2
          // means a 16-bit boundary. A sum already on the boundary gives zero padding and adds no
          // PDO.
          uint padding = EniExport.AlignmentHelper.AlignUpChecked(bitLength, fmmu.Alignment.Value * 8u) - bitLength;
          if(padding > 0u) {
            // Outputs read OutputPaddingIndex and inputs read InputPaddingIndex; without one, the
            // error is reported and no padding is added.
            uint? paddingIndex = direction == SortOrder.Descending ? fmmu.OutputPaddingIndex : fmmu.InputPaddingIndex;
            if(!paddingIndex.HasValue) {
              EcXmlUtility.ReportSlaveError(this.Project, StringTable.MissingPaddingIndex());
            }
            else {
              Pdo2 paddingPdo = this.CreatePaddingPdo(direction, padding, paddingIndex.Value);
              if(paddingPdo != null) {
                pdos.Add(paddingPdo);
              }
            }
          }
        }
        all.AddRange(pdos);
      }
      // The lists are flattened in ascending FMMU order; UpdateIfChanged then replaces the
      // target's contents only if the layout differs.
      LayoutItem.ArrangePdos(all);
      Pdo2.UpdateIfChanged(all, target);
    }

    /// <summary>
    /// 初期化コマンドをモジュールから削除する。
    /// </summary>
    internal bool RemoveProcessVariable(CoeInitCommand variable)
    {
      ModuleCollection modules = this.Project.Slave.Modules;
      if(modules == null) {
        return false;
      }
      ModuleEntry2 module = modules.FirstOrDefault(m => m.Id() == variable.ModuleId);
      if(module == null) {
        return false;
      }
      List<CoeInitCommand> commands = module.Profile().InitCommands;
      if(commands != null) {
        // First tries List.Remove's equality match, then falls back to the first command with the
        // same Index and SubIndex.
        if(commands.Remove(variable)) {
          return true;
        }
        CoeInitCommand match = commands.Find(c => c.Index == variable.Index && c.SubIndex == variable.SubIndex);
        if(match != null) {
          return commands.Remove(match);
        }
      }
      return false;
    }

    /// <summary>
    /// 割り当てられていない初期化コマンドを削除し、削除数を返す。
    /// </summary>
    internal uint RemoveUnusedVariables()
    {
      ModuleCollection modules = this.Project.Slave.Modules;
      if(modules == null) {
        return 0u;
      }
      uint removed = 0u;
      foreach(ModuleEntry2 module in modules) {
        List<CoeInitCommand> commands = module.Profile().InitCommands;
        if(commands != null) {
          // FindAll returns a separate list, so removing from commands inside the loop is allowed;
          // ProcessVariables still holds the removed commands until BuildLayout refills it.
          foreach(CoeInitCommand command in commands.FindAll(c => !c.Assigned)) {
            if(commands.Remove(command)) {
              removed++;
            }
          }
        }
      }
      return removed;
    }

    /// <summary>
    /// ESI Profile を再作成する。
    /// </summary>
    private void RebuildProfile()
    {
      // Without the option, the previous profile is left as it is.
      if(!this.Project.Slave.HasOption(global::t.ProcessOptions.ObjectDictionary)) {
        return;
      }
      // Modules are merged in collection order onto the base copy, so on duplicate keys the base
      // and earlier modules win.
      profile = this.CreateBaseProfile();
      foreach(ModuleEntry2 module in this.Project.Slave.Modules) {
        this.MergeProfile(module);
      }
    }
  }
}
