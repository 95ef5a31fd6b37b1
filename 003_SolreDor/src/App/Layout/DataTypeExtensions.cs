/*
 * Converts ResultCode values to display strings from StringTable and back again. GetDisplayName
 * and ParseDataType use the same fourteen table entries in the same order, so the two stay in step
 * only when a code is added to both methods together.
 */
using App.Strings;

namespace App.Layout
{
  internal static class DataTypeExtensions
  {
    /// <summary>
    /// Each of the fourteen named codes has its own table entry. Any other value, including Success
    /// or an undefined cast integer, falls through to the default text.
    /// </summary>
    public static string GetDisplayName(this ResultCode instance)
    {
      switch (instance)
      {
        case ResultCode.Pending:
          return StringTable.GetString874();
        case ResultCode.Busy:
          return StringTable.Text460();
        case ResultCode.Waiting:
          return StringTable.GetString1129();
        case ResultCode.Failed:
          return StringTable.GetString1130();
        case ResultCode.Aborted:
          return StringTable.GetString875();
        case ResultCode.Timeout:
          return StringTable.GetString1131();
        case ResultCode.Expired:
          return StringTable.GetString1132();
        case ResultCode.Denied:
          return StringTable.GetString1041();
        case ResultCode.Refused:
          return StringTable.GetString1133();
        case ResultCode.Invalid:
          return StringTable.GetString1134();
        case ResultCode.Malformed:
          return StringTable.GetString1135();
        case ResultCode.Missing:
          return StringTable.GetString1136();
        case ResultCode.Absent:
          return StringTable.GetString1137();
        case ResultCode.Unknown:
          return StringTable.GetString1138();
        default:
          return StringTable.GetString1022();
      }
    }

    /// <summary>
    /// The receiver value is never read; it only lets the method be called as an extension.
    /// Comparisons use string ==, which is ordinal and case-sensitive. The checks run top to
    /// bottom, so if two entries had equal text the earlier code would win. Input that matches none
    /// of them returns Success. The default text from GetDisplayName is not compared, so parsing it
    /// also gives Success.
    /// </summary>
    public static ResultCode ParseDataType(this ResultCode instance, string target)
    {
      if (target == StringTable.GetString874())
        return ResultCode.Pending;
      if (target == StringTable.Text460())
        return ResultCode.Busy;
      if (target == StringTable.GetString1129())
        return ResultCode.Waiting;
      if (target == StringTable.GetString1130())
        return ResultCode.Failed;
      if (target == StringTable.GetString875())
        return ResultCode.Aborted;
      if (target == StringTable.GetString1131())
        return ResultCode.Timeout;
      if (target == StringTable.GetString1132())
        return ResultCode.Expired;
      if (target == StringTable.GetString1041())
        return ResultCode.Denied;
      if (target == StringTable.GetString1133())
        return ResultCode.Refused;
      if (target == StringTable.GetString1134())
        return ResultCode.Invalid;
      if (target == StringTable.GetString1135())
        return ResultCode.Malformed;
      if (target == StringTable.GetString1136())
        return ResultCode.Missing;
      if (target == StringTable.GetString1137())
        return ResultCode.Absent;
      if (target == StringTable.GetString1138())
        return ResultCode.Unknown;
      return ResultCode.Success;
    }
  }
}
