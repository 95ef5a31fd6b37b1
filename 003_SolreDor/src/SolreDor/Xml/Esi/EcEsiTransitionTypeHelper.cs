/*
 * Converts EcEsiTransitionType values to their StringTable names and back. GetName and Parse share
 * one entry per transition, so a name from GetName parses to the same value. Values without a name
 * get a fallback text, and text that matches no name parses to EUndef.
 */
using App.Strings;

namespace SolreDor.Xml.Esi;

/// <summary>
/// Provides helper methods for <see cref="EcEsiTransitionType"/>.
/// </summary>
public static class EcEsiTransitionTypeHelper {
    public static string GetName(this EcEsiTransitionType input) {
        switch (input) {
            case EcEsiTransitionType.EIp:     return StringTable.GetString874();
            case EcEsiTransitionType.EPs:     return StringTable.Text460();
            case EcEsiTransitionType.EPi:     return StringTable.GetString1129();
            case EcEsiTransitionType.ESp:     return StringTable.GetString1130();
            case EcEsiTransitionType.ESo:     return StringTable.GetString875();
            case EcEsiTransitionType.ESi:     return StringTable.GetString1131();
            case EcEsiTransitionType.EOs:     return StringTable.GetString1132();
            case EcEsiTransitionType.EOp:     return StringTable.GetString1041();
            case EcEsiTransitionType.EOi:     return StringTable.GetString1133();
            case EcEsiTransitionType.EIb:     return StringTable.GetString1134();
            case EcEsiTransitionType.EBi:     return StringTable.GetString1135();
            case EcEsiTransitionType.EIi:     return StringTable.GetString1136();
            case EcEsiTransitionType.EPp:     return StringTable.GetString1137();
            case EcEsiTransitionType.ESs:     return StringTable.GetString1138();
        }

        // EUndef and any value outside the fourteen listed transitions get this fallback text.
        // Parse has no entry for this text.
        return StringTable.GetString1022();
    }

    /// <summary>
    /// Comparison uses string equality, which is ordinal and case-sensitive with no trimming, so a
    /// name in a different case or with surrounding whitespace parses to EUndef.
    /// </summary>
    public static EcEsiTransitionType Parse(this EcEsiTransitionType input, string value) {
        // The checks run in order and the first match wins, so if two entries held the same text,
        // the earlier transition would be returned.
        if (value == StringTable.GetString874())     return EcEsiTransitionType.EIp;
        if (value == StringTable.Text460())          return EcEsiTransitionType.EPs;
        if (value == StringTable.GetString1129())    return EcEsiTransitionType.EPi;
        if (value == StringTable.GetString1130())    return EcEsiTransitionType.ESp;
        if (value == StringTable.GetString875())     return EcEsiTransitionType.ESo;
        if (value == StringTable.GetString1131())    return EcEsiTransitionType.ESi;
        if (value == StringTable.GetString1132())    return EcEsiTransitionType.EOs;
        if (value == StringTable.GetString1041())    return EcEsiTransitionType.EOp;
        if (value == StringTable.GetString1133())    return EcEsiTransitionType.EOi;
        if (value == StringTable.GetString1134())    return EcEsiTransitionType.EIb;
        if (value == StringTable.GetString1135())    return EcEsiTransitionType.EBi;
        if (value == StringTable.GetString1136())    return EcEsiTransitionType.EIi;
        if (value == StringTable.GetString1137())    return EcEsiTransitionType.EPp;
        if (value == StringTable.GetString1138())    return EcEsiTransitionType.ESs;

        return EcEsiTransitionType.EUndef;
    }
}
