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

    internal new PdoEntry2 Clone()
    {
      return (PdoEntry2)MemberwiseClone();
    }

    public PdoEntry2()
    {
    }
  }
}
