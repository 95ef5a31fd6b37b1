namespace App.Layout
{
  /// <summary>
  /// 開始オフセットとビット長の組。
  /// </summary>
  internal class OffsetPair
  {
    /// <summary>
    /// 開始オフセット。
    /// </summary>
    public uint StartOffset { get; set; }
    /// <summary>
    /// ビット長。
    /// </summary>
    public uint BitLength { get; set; }

    public OffsetPair()
    {
    }
  }
}
