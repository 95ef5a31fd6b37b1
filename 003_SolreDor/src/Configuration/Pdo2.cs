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
        uint bit = startBit;
        foreach(PdoEntry2 entry in this.Entries) {
          entry.BitOffset = bit;
          bit += entry.Offset;
        }
      }
    }

    public uint? Index { get; set; }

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
      target.Clear();
      target.AddRange(source);
    }
  }
}
