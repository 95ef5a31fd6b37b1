using App.Strings;

namespace App.Layout
{
  /// <summary>
  /// スレーブの識別情報。
  /// </summary>
  internal class SlaveIdentity
  {
    /// <summary>
    /// 名称。
    /// </summary>
    public string Name { get; set; }
    /// <summary>
    /// ベンダ ID。
    /// </summary>
    public uint? VendorId { get; set; }
    /// <summary>
    /// プロダクトコード。
    /// </summary>
    public uint? ProductCode { get; set; }
    /// <summary>
    /// リビジョン。
    /// </summary>
    public uint? Revision { get; set; }
    /// <summary>
    /// 説明。
    /// </summary>
    public string Description { get; set; }

    /// <summary>The name of the identity.</summary>
    public string GetName()
    {
      return this.Name;
    }

    public override string ToString()
    {
      return string.Format(StringTable.IdentityFormat(), this.Description, this.Name, this.VendorId.GetValueOrDefault());
    }

    public SlaveIdentity()
    {
    }
  }
}
