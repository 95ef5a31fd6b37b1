/*
 * Represents a PDO during layout, extending EcPdoBase, with most members being aliases over base
 * fields. Setting StartBit places the entries one after another from that bit, using each entry's
 * Offset as its length. DeepCopy yields a copy whose entry and exclude lists can be edited
 * independently. UpdateIfChanged lets SlaveLayoutBuilder replace a published PDO list only when
 * indices, lengths or entry layout differ.
 */
using System.Collections.Generic;
using App.Options;
using App.Strings;

namespace Configuration
{
  /// <summary>
  /// レイアウト用 PDO。
  /// </summary>
  internal class Pdo2 : EcPdoBase
  {
    private uint startBit;

    /// <summary>
    /// 開始ビット。設定時に各エントリのビットオフセットを更新する。
    /// </summary>
    public uint StartBit {
      get { return startBit; }
      set {
        startBit = value;
        // E.g. StartBit 8 with entry lengths 16 and 8 gives offsets 8 and 24. Each set rewrites
        // all entry offsets, so a later change to an entry's length shows only after the next set.
        uint bit = startBit;
        foreach(PdoEntry2 entry in this.Entries) {
          entry.BitOffset = bit;
          bit += entry.Offset;
        }
      }
    }

    public uint? Index { get; set; }

    /// <summary>
    /// オーバーサンプリング係数（繰り返し数）。オーバーサンプリングなしの場合は null。
    /// </summary>
    public int? RepeatCount {
      // Null when d() has no value; otherwise that value cast to int.
      get { return this.d().HasValue ? (int?)this.d().Value : null; }
    }

    /// <summary>
    /// 繰り返しごとのエントリインデックス増分。オーバーサンプリングなしの場合は null。
    /// </summary>
    public int? EntryOffsetStep {
      get { return this.E(); }
    }

    /// <summary>
    /// 必須 PDO か。記述に指定がない場合は null。
    /// </summary>
    public bool? Mandatory {
      get { return this.b(); }
      set { this.A(value); }
    }

    /// <summary>
    /// 仮想 PDO か。記述に指定がない場合は null。
    /// </summary>
    public bool? Virtual {
      get { return this.C(); }
      set { this.a(value); }
    }

    /// <summary>
    /// 割り当て先 SyncManager。未割り当ての場合は null。
    /// </summary>
    public uint? SmAssignedIndex {
      get { return this.SyncManagerIndex; }
    }

    /// <summary>
    /// EEPROM の PDO フラグ（任意、排他、動的）。EEPROM イメージから読んだ場合に設定される。
    /// </summary>
    public bool Optional { get; set; }

    public bool Exclusive { get; set; }

    public bool Dynamic { get; set; }

    /// <summary>
    /// 除外 PDO の代替インデックス。設定されていない場合は null。
    /// </summary>
    public uint? ExcludeAlternativeIndex { get; set; }

    /// <summary>
    /// PDO インデックス（数値比較用）。
    /// </summary>
    public int Category {
      get { return (int)this.PdoIndex; }
    }

    public uint ObjectIndex()
    {
      return this.PdoIndex;
    }

    public uint GetPdoNumber()
    {
      return this.PdoIndex;
    }

    public List<PdoEntry2> GetEntries()
    {
      return this.Entries;
    }

    public void SetIndex(int index)
    {
      this.PdoIndex = (uint)index;
    }

    public void SetName(string name)
    {
      this.Name = name;
    }

    public void SetSm(uint syncManager)
    {
      this.SyncManagerIndex = syncManager;
    }

    /// <summary>
    /// エントリのビットオフセットと PDO 長を再計算する。
    /// </summary>
    public void L()
    {
      this.RecalculateLength();
    }

    public Pdo2(SortOrder direction) : base(direction)
    {
    }

    public override string ToString()
    {
      return string.Concat(new object[] {
        StringTable.Text585(), this.SyncManager,
        StringTable.PdoNameLabel(), this.Name,
        StringTable.PdoDirectionLabel(), this.Direction,
        StringTable.PdoStartBitLabel(), this.StartBit,
        StringTable.GetString271(), this.BitLength,
        StringTable.GetString57()
      });
    }

    /// <summary>
    /// エントリと除外情報も複製したコピーを作成する。
    /// </summary>
    internal Pdo2 DeepCopy()
    {
      // MemberwiseClone copies every field, so the copy starts out sharing the Entries and
      // Excludes lists. Both are replaced with lists of cloned items; other reference fields stay
      // shared.
      var copy = (Pdo2)MemberwiseClone();
      copy.Entries = new List<PdoEntry2>();
      foreach(PdoEntry2 entry in this.Entries) {
        copy.Entries.Add(entry.Clone());
      }
      copy.Excludes = new List<ItemFlags>();
      foreach(ItemFlags item in this.Excludes) {
        copy.Excludes.Add(item.Clone());
      }
      return copy;
    }

    /// <summary>
    /// 内容が変わっている場合のみ、出力先を新しいリストで置き換える。
    /// </summary>
    public static void UpdateIfChanged(List<Pdo2> source, List<Pdo2> target)
    {
      // Lists of different length are always replaced. Otherwise items at the same position are
      // compared by PdoIndex, BitLength, entry count and entry Width; if all match, the target
      // keeps its existing objects even when names or start bits differ.
      if(source.Count == target.Count) {
        bool changed = false;
        for(int i = 0; i < target.Count; i++) {
          if(target[i].PdoIndex != source[i].PdoIndex) {
            changed = true;
            break;
          }
          if(target[i].BitLength != source[i].BitLength) {
            changed = true;
            break;
          }
          if(target[i].Entries.Count != source[i].Entries.Count) {
            changed = true;
            break;
          }
          for(int j = 0; j < target[i].Entries.Count; j++) {
            if(target[i].Entries[j].Width != source[i].Entries[j].Width) {
              changed = true;
              break;
            }
          }
        }
        if(!changed) {
          return;
        }
      }
      // The target keeps its identity and receives the same Pdo2 instances as the source, not
      // copies.
      target.Clear();
      target.AddRange(source);
    }
  }
}
