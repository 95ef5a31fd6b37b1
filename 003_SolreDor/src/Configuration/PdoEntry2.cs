/*
 * Gives TypeDescriptor's general fields their PDO-entry meaning: Width holds the object index,
 * MaxSize the subindex, Offset the bit length and Format the data type name. The short-named
 * methods read those same fields. Its own BitOffset hides the base one, so code that casts to
 * TypeDescriptor reaches a different value.
 */
using App.Options;

namespace Configuration
{
  /// <summary>
  /// PDO エントリ。
  /// </summary>
  internal class PdoEntry2 : TypeDescriptor
  {
    /// <summary>
    /// PDO 内のビットオフセット。
    /// </summary>
    public new uint BitOffset { get; set; }

    /// <summary>
    /// オブジェクトインデックス。
    /// </summary>
    public uint Index {
      get { return this.Width; }
      set { this.Width = value; }
    }

    /// <summary>
    /// サブインデックス。記述に指定がない場合は null。
    /// </summary>
    public uint? Subindex {
      // Subindex and SubIndex share MaxSize, so setting either one writes it.
      get { return this.MaxSize; }
      set { this.MaxSize = value; }
    }

    /// <summary>
    /// サブインデックス（未指定は 0）。
    /// </summary>
    public uint SubIndex {
      // A missing subindex reads as 0 here, while Subindex and GetSubIndex return null.
      get { return this.MaxSize ?? 0u; }
      set { this.MaxSize = value; }
    }

    /// <summary>
    /// ビット長。
    /// </summary>
    public uint BitLen {
      get { return this.Offset; }
      set { this.Offset = value; }
    }

    /// <summary>
    /// データ型名（UINT8 など）。
    /// </summary>
    public string DataType {
      get { return this.Format; }
      set { this.Format = value; }
    }

    public string Datatype {
      get { return this.Format; }
    }

    public uint GetEntryIndex()
    {
      return this.Width;
    }

    public uint? GetSubIndex()
    {
      return this.MaxSize;
    }

    /// <summary>インデックス。</summary>
    public uint? d()
    {
      return this.Width;
    }

    /// <summary>サブインデックス。</summary>
    public uint? E()
    {
      return this.MaxSize;
    }

    /// <summary>ビット長。</summary>
    public uint e()
    {
      return this.Offset;
    }

    /// <summary>変数のグループ名。</summary>
    public string b()
    {
      return this.Group;
    }

    /// <summary>ユーザー定義の変数名。未設定の場合は null。</summary>
    public string C()
    {
      return this.ShortName;
    }

    /// <summary>ルート変数名。</summary>
    public string H()
    {
      return this.Category;
    }

    /// <summary>データ型名。</summary>
    public string F()
    {
      return this.Format;
    }

    /// <summary>エントリ名。</summary>
    public string dmz()
    {
      return this.Name;
    }

    internal new PdoEntry2 Clone()
    {
      // MemberwiseClone is shallow: value fields are copied and reference fields are shared;
      // Pdo2.DeepCopy calls this for each entry.
      return (PdoEntry2)MemberwiseClone();
    }

    public PdoEntry2()
    {
    }
  }
}
