/*
 * Extension helpers that convert three enums to display text and back, with every text taken from
 * StringTable. Each Parse compares the input with the same table entries its GetName returns, so
 * GetName followed by Parse gives back the original value for every named member. Text with no
 * match yields the type's undefined member. The input parameter of Parse is ignored and only
 * serves to hang the method on the enum, as in default(SyvoLioTransitionType).Parse(text).
 */
using App.Strings;

namespace SolreDor.Xml.Eni
{
  /// <summary>
  /// TransitionType Converter
  /// </summary>
  public static class SyvoLioTransitionTypeHelper
  {
    /// <summary>
    /// Convert to string
    /// </summary>
    /// <param name="input">Value</param>
    /// <returns>Value as string</returns>
    public static string GetName(this SyvoLioTransitionType input)
    {
      // Each named transition has its own table entry. EUndef and any numeric value not listed
      // fall to one shared default text.
      switch (input)
      {
        case SyvoLioTransitionType.EIp: return (StringTable.GetString874());
        case SyvoLioTransitionType.EPs: return (StringTable.Text460());
        case SyvoLioTransitionType.EPi: return (StringTable.GetString1129());
        case SyvoLioTransitionType.ESp: return (StringTable.GetString1130());
        case SyvoLioTransitionType.ESo: return (StringTable.GetString875());
        case SyvoLioTransitionType.ESi: return (StringTable.GetString1131());
        case SyvoLioTransitionType.EOs: return (StringTable.GetString1132());
        case SyvoLioTransitionType.EOp: return (StringTable.GetString1041());
        case SyvoLioTransitionType.EOi: return (StringTable.GetString1133());
        case SyvoLioTransitionType.EIb: return (StringTable.GetString1134());
        case SyvoLioTransitionType.EBi: return (StringTable.GetString1135());
        case SyvoLioTransitionType.EIi: return (StringTable.GetString1136());
        case SyvoLioTransitionType.EPp: return (StringTable.GetString1137());
        case SyvoLioTransitionType.ESs: return (StringTable.GetString1138());

        case SyvoLioTransitionType.EUndef:
        default: return (StringTable.GetString1022());
      }
    }

    /// <summary>
    /// Return enum type
    /// </summary>
    /// <param name="input">Not used</param>
    /// <param name="value">Value to parse</param>
    /// <returns>Found Type or default</returns>
    public static SyvoLioTransitionType Parse(this SyvoLioTransitionType input, string value)
    {
      // Checks run in order and the first equal string wins. The comparison is an ordinal,
      // case-sensitive == on strings, so text that differs only in case does not match.
      if (value == StringTable.GetString874()) { return SyvoLioTransitionType.EIp; }
      if (value == StringTable.Text460()) { return SyvoLioTransitionType.EPs; }
      if (value == StringTable.GetString1129()) { return SyvoLioTransitionType.EPi; }
      if (value == StringTable.GetString1130()) { return SyvoLioTransitionType.ESp; }
      if (value == StringTable.GetString875()) { return SyvoLioTransitionType.ESo; }
      if (value == StringTable.GetString1131()) { return SyvoLioTransitionType.ESi; }
      if (value == StringTable.GetString1132()) { return SyvoLioTransitionType.EOs; }
      if (value == StringTable.GetString1041()) { return SyvoLioTransitionType.EOp; }
      if (value == StringTable.GetString1133()) { return SyvoLioTransitionType.EOi; }
      if (value == StringTable.GetString1134()) { return SyvoLioTransitionType.EIb; }
      if (value == StringTable.GetString1135()) { return SyvoLioTransitionType.EBi; }
      if (value == StringTable.GetString1136()) { return SyvoLioTransitionType.EIi; }
      if (value == StringTable.GetString1137()) { return SyvoLioTransitionType.EPp; }
      if (value == StringTable.GetString1138()) { return SyvoLioTransitionType.ESs; }

      // not found
      return SyvoLioTransitionType.EUndef;
    }
  }

  /// <summary>
  /// RequiresType Converter
  /// </summary>
  public static class SyvoLioRequiresTypeHelper
  {
    /// <summary>
    /// Convert to string
    /// </summary>
    /// <param name="input">Value</param>
    /// <returns>Value as string</returns>
    public static string GetName(this SyvoLioRequiresType input)
    {
      // Only EFrame and ECycle have their own text. Everything else, EUndefined included, returns
      // the default entry.
      switch (input)
      {
        case SyvoLioRequiresType.EFrame: return (StringTable.GetString1209());
        case SyvoLioRequiresType.ECycle: return (StringTable.GetString1210());

        case SyvoLioRequiresType.EUndefined:
        default: return (StringTable.GetString1211());
      }
    }

    /// <summary>
    /// Return enum type
    /// </summary>
    /// <param name="input">Not used</param>
    /// <param name="value">Value to parse</param>
    /// <returns>Found Type or default</returns>
    public static SyvoLioRequiresType Parse(this SyvoLioRequiresType input, string value)
    {
      // Any other text, including the default entry GetName returns, parses as EUndefined.
      if (value == StringTable.GetString1209()) { return SyvoLioRequiresType.EFrame; }
      if (value == StringTable.GetString1210()) { return SyvoLioRequiresType.ECycle; }

      // not found
      return SyvoLioRequiresType.EUndefined;
    }
  }

  /// <summary>
  /// ValidateType Converter
  /// </summary>
  public static class SyvoLioValidateTypeHelper
  {
    /// <summary>
    /// Convert to string
    /// </summary>
    /// <param name="input">Value</param>
    /// <returns>Value as string</returns>
    public static string GetName(this SyvoLioValidateType input)
    {
      // Seven members have their own text. EUndefined and unknown values share the default entry
      // used by the requires-type helper.
      switch (input)
      {
        case SyvoLioValidateType.EEqual: return (StringTable.GetString1065());
        case SyvoLioValidateType.ENotEqual: return (StringTable.GetString1212());
        case SyvoLioValidateType.EEqualOrGreater: return (StringTable.GetString1141());
        case SyvoLioValidateType.EEqualOrLower: return (StringTable.GetString1213());
        case SyvoLioValidateType.EGreater: return (StringTable.GetString1214());
        case SyvoLioValidateType.ELower: return (StringTable.GetString1215());
        case SyvoLioValidateType.ENotCompared: return (StringTable.GetString879());
        case SyvoLioValidateType.EUndefined:
        default:
          return (StringTable.GetString1211());
      }
    }

    /// <summary>
    /// Return enum type
    /// </summary>
    /// <param name="input">Not used</param>
    /// <param name="value">Value to parse</param>
    /// <returns>Found Type or default</returns>
    public static SyvoLioValidateType Parse(this SyvoLioValidateType input, string value)
    {
      // Same ordered, case-sensitive matching as the other Parse methods. No match yields
      // EUndefined.
      if (value == StringTable.GetString1065()) { return SyvoLioValidateType.EEqual; }
      if (value == StringTable.GetString1212()) { return SyvoLioValidateType.ENotEqual; }
      if (value == StringTable.GetString1141()) { return SyvoLioValidateType.EEqualOrGreater; }
      if (value == StringTable.GetString1213()) { return SyvoLioValidateType.EEqualOrLower; }
      if (value == StringTable.GetString1214()) { return SyvoLioValidateType.EGreater; }
      if (value == StringTable.GetString1215()) { return SyvoLioValidateType.ELower; }
      if (value == StringTable.GetString879()) { return SyvoLioValidateType.ENotCompared; }

      // not found
      return SyvoLioValidateType.EUndefined;
    }
  }
}
