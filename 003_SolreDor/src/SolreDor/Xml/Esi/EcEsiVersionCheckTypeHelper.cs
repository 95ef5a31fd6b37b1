/*
 * Converts EcEsiVersionCheckType values to their StringTable names and back, using the same
 * entries in both directions.
 */
using App.Strings;

namespace SolreDor.Xml.Esi;

/// <summary>
/// Provides helper methods for <see cref="EcEsiVersionCheckType"/>.
/// </summary>
public static class EcEsiVersionCheckTypeHelper {
    public static string GetName(this EcEsiVersionCheckType input) {
        switch (input) {
            case EcEsiVersionCheckType.ENone:              return StringTable.GetString879();
            case EcEsiVersionCheckType.EEq:                return StringTable.GetString1065();
            case EcEsiVersionCheckType.ELwEq:              return StringTable.GetString1139();
            case EcEsiVersionCheckType.EHwEq:              return StringTable.GetString1140();
            case EcEsiVersionCheckType.EEqOrG:             return StringTable.GetString1141();
            case EcEsiVersionCheckType.ELwEqHwEqOrG:       return StringTable.GetString1142();
            case EcEsiVersionCheckType.EHwEqLwEqOrG:       return StringTable.GetString1143();
        }

        // Values outside the seven listed get a fallback text that Parse has no entry for.
        return StringTable.GetString1107();
    }

    /// <summary>
    /// Matching is exact, ordinal and case-sensitive, with no trimming.
    /// </summary>
    public static EcEsiVersionCheckType Parse(this EcEsiVersionCheckType input, string value) {
        if (value == StringTable.GetString879())     return EcEsiVersionCheckType.ENone;
        if (value == StringTable.GetString1065())    return EcEsiVersionCheckType.EEq;
        if (value == StringTable.GetString1139())    return EcEsiVersionCheckType.ELwEq;
        if (value == StringTable.GetString1140())    return EcEsiVersionCheckType.EHwEq;
        if (value == StringTable.GetString1141())    return EcEsiVersionCheckType.EEqOrG;
        if (value == StringTable.GetString1142())    return EcEsiVersionCheckType.ELwEqHwEqOrG;
        if (value == StringTable.GetString1143())    return EcEsiVersionCheckType.EHwEqLwEqOrG;

        // Unmatched text falls back to ENone, so an unknown or misspelled value can't be told
        // apart from an explicit ENone name.
        return EcEsiVersionCheckType.ENone;
    }
}
