/*
 * Converts object-dictionary data types between the EcEsiOdDataType enum and their text names,
 * using one set of StringTable entries for both directions. GetName picks a fixed name for scalar,
 * bit and time types, and builds a name around an element count for visible strings and arrays.
 * Parse first tries exact matches against the same fixed names. It then recognises strings and
 * arrays by their prefix and suffix and throws the count away. A name from GetName parses back to
 * the same type when it matches after trimming and upper-casing, but any count it carried is lost.
 */
using App.Strings;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi;

/// <summary>
/// Provides helper methods for <see cref="EcEsiOdDataType"/>.
/// </summary>
public static class EcEsiOdDataTypeHelper {
    /// <summary>
    /// arrayMemberCnt only affects the visible-string and array cases; every other type ignores it.
    /// </summary>
    public static string GetName(this EcEsiOdDataType input, int arrayMemberCnt = 0) {
        // Counts of zero or below are raised to 1, so a call without a count still yields a
        // well-formed name: with the default 0, a visible string embeds 1 and an array embeds 0.
        if (arrayMemberCnt <= 1) arrayMemberCnt = 1;

        switch (input) {
            case EcEsiOdDataType.EBoolean:            return StringTable.GetString120();
            case EcEsiOdDataType.EBit:                return StringTable.GetString121();
            case EcEsiOdDataType.EByte:               return StringTable.GetString122();
            case EcEsiOdDataType.EWord:               return StringTable.GetString123();
            case EcEsiOdDataType.EDword:              return StringTable.GetString124();
            case EcEsiOdDataType.EBit1:               return StringTable.GetString125();
            case EcEsiOdDataType.EBit2:               return StringTable.GetString126();
            case EcEsiOdDataType.EBit3:               return StringTable.GetString127();
            case EcEsiOdDataType.EBit4:               return StringTable.GetString128();
            case EcEsiOdDataType.EBit5:               return StringTable.GetString129();
            case EcEsiOdDataType.EBit6:               return StringTable.GetString130();
            case EcEsiOdDataType.EBit7:               return StringTable.GetString131();
            case EcEsiOdDataType.EBit8:               return StringTable.GetString132();
            case EcEsiOdDataType.EBit9:               return StringTable.GetString133();
            case EcEsiOdDataType.EBit10:              return StringTable.GetString134();
            case EcEsiOdDataType.EBit11:              return StringTable.GetString135();
            case EcEsiOdDataType.EBit12:              return StringTable.GetString136();
            case EcEsiOdDataType.EBit13:              return StringTable.GetString137();
            case EcEsiOdDataType.EBit14:              return StringTable.GetString138();
            case EcEsiOdDataType.EBit15:              return StringTable.GetString139();
            case EcEsiOdDataType.EBit16:              return StringTable.GetString140();
            case EcEsiOdDataType.EBitArr8:            return StringTable.GetString141();
            case EcEsiOdDataType.EBitArr16:           return StringTable.GetString142();
            case EcEsiOdDataType.EBitArr32:           return StringTable.GetString143();
            case EcEsiOdDataType.EInteger8:           return StringTable.GetString144();
            case EcEsiOdDataType.EInteger16:          return StringTable.GetString145();
            case EcEsiOdDataType.EInteger24:          return StringTable.GetString146();
            case EcEsiOdDataType.EInteger32:          return StringTable.GetString147();
            case EcEsiOdDataType.EInteger40:          return StringTable.GetString148();
            case EcEsiOdDataType.EInteger48:          return StringTable.GetString149();
            case EcEsiOdDataType.EInteger56:          return StringTable.GetString150();
            case EcEsiOdDataType.EInteger64:          return StringTable.GetString151();
            case EcEsiOdDataType.EUnsigned8:          return StringTable.GetString152();
            case EcEsiOdDataType.EUnsigned16:         return StringTable.GetString153();
            case EcEsiOdDataType.EUnsigned24:         return StringTable.GetString154();
            case EcEsiOdDataType.EUnsigned32:         return StringTable.GetString155();
            case EcEsiOdDataType.EUnsigned40:         return StringTable.GetString156();
            case EcEsiOdDataType.EUnsigned48:         return StringTable.GetString157();
            case EcEsiOdDataType.EUnsigned56:         return StringTable.GetString158();
            case EcEsiOdDataType.EUnsigned64:         return StringTable.GetString159();
            case EcEsiOdDataType.EReal32:             return StringTable.GetString160();
            case EcEsiOdDataType.EReal64:             return StringTable.GetString161();
            // The visible-string name embeds the count itself, e.g. a count of 8 gives the prefix,
            // then 8, then the closing table text.
            case EcEsiOdDataType.EVisibleString:      return StringTable.GetString162() + arrayMemberCnt + StringTable.GetString57();
            // Array names share one prefix, then embed the count minus one, then a suffix for each
            // element type. A count of 4 embeds 3, and because of the clamp above the embedded
            // number is never below 0.
            case EcEsiOdDataType.EArrayOfUnsigned8:   return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString164();
            case EcEsiOdDataType.EArrayOfUnsigned16:  return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString165();
            case EcEsiOdDataType.EArrayOfInteger16:   return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString166();
            case EcEsiOdDataType.EArrayOfInteger8:    return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString167();
            case EcEsiOdDataType.EArrayOfInteger32:   return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString168();
            case EcEsiOdDataType.EArrayOfUnsigned32:  return StringTable.GetString163() + (arrayMemberCnt - 1) + StringTable.GetString169();
            case EcEsiOdDataType.ETimeOfDay:          return StringTable.GetString170();
            case EcEsiOdDataType.ETimeDifference:     return StringTable.GetString171();
        }

        // Any type without a case, such as EUnknown, gets the fallback table name.
        return StringTable.GetString172();
    }

    /// <summary>
    /// Matching uses ordinal, case-sensitive string equality on the trimmed, upper-cased text, so a
    /// table name matches only where it equals that text exactly.
    /// </summary>
    public static EcEsiOdDataType Parse(this EcEsiOdDataType input, string dtString) {
        // The Assert result decides an early EUnknown return; this check comes before Trim and
        // ToUpper, which would throw on a null string.
        if (Logger.InternalError.Assert(!string.IsNullOrEmpty(dtString), StringTable.GetString1113())) {
            return EcEsiOdDataType.EUnknown;
        }

        // Trimming and upper-casing let padded or lower-case input match its bare upper-case form;
        // ToUpper follows the current culture.
        dtString = dtString.Trim().ToUpper();

        // Exact names are tested before any prefix test, so a fixed name wins even if it also
        // starts with the visible-string or array prefix.
        if (dtString == StringTable.GetString120())    return EcEsiOdDataType.EBoolean;
        if (dtString == StringTable.GetString121())    return EcEsiOdDataType.EBit;
        if (dtString == StringTable.GetString122())    return EcEsiOdDataType.EByte;
        if (dtString == StringTable.GetString123())    return EcEsiOdDataType.EWord;
        if (dtString == StringTable.GetString124())    return EcEsiOdDataType.EDword;
        if (dtString == StringTable.GetString125())    return EcEsiOdDataType.EBit1;
        if (dtString == StringTable.GetString126())    return EcEsiOdDataType.EBit2;
        if (dtString == StringTable.GetString127())    return EcEsiOdDataType.EBit3;
        if (dtString == StringTable.GetString128())    return EcEsiOdDataType.EBit4;
        if (dtString == StringTable.GetString129())    return EcEsiOdDataType.EBit5;
        if (dtString == StringTable.GetString130())    return EcEsiOdDataType.EBit6;
        if (dtString == StringTable.GetString131())    return EcEsiOdDataType.EBit7;
        if (dtString == StringTable.GetString132())    return EcEsiOdDataType.EBit8;
        if (dtString == StringTable.GetString133())    return EcEsiOdDataType.EBit9;
        if (dtString == StringTable.GetString134())    return EcEsiOdDataType.EBit10;
        if (dtString == StringTable.GetString135())    return EcEsiOdDataType.EBit11;
        if (dtString == StringTable.GetString136())    return EcEsiOdDataType.EBit12;
        if (dtString == StringTable.GetString137())    return EcEsiOdDataType.EBit13;
        if (dtString == StringTable.GetString138())    return EcEsiOdDataType.EBit14;
        if (dtString == StringTable.GetString139())    return EcEsiOdDataType.EBit15;
        if (dtString == StringTable.GetString140())    return EcEsiOdDataType.EBit16;
        // Bit arrays of 8, 16 and 32 have fixed names and are matched exactly, unlike the counted
        // arrays below.
        if (dtString == StringTable.GetString141())    return EcEsiOdDataType.EBitArr8;
        if (dtString == StringTable.GetString142())    return EcEsiOdDataType.EBitArr16;
        if (dtString == StringTable.GetString143())    return EcEsiOdDataType.EBitArr32;
        if (dtString == StringTable.GetString144())    return EcEsiOdDataType.EInteger8;
        if (dtString == StringTable.GetString145())    return EcEsiOdDataType.EInteger16;
        if (dtString == StringTable.GetString146())    return EcEsiOdDataType.EInteger24;
        if (dtString == StringTable.GetString147())    return EcEsiOdDataType.EInteger32;
        if (dtString == StringTable.GetString148())    return EcEsiOdDataType.EInteger40;
        if (dtString == StringTable.GetString149())    return EcEsiOdDataType.EInteger48;
        if (dtString == StringTable.GetString150())    return EcEsiOdDataType.EInteger56;
        if (dtString == StringTable.GetString151())    return EcEsiOdDataType.EInteger64;
        if (dtString == StringTable.GetString152())    return EcEsiOdDataType.EUnsigned8;
        if (dtString == StringTable.GetString153())    return EcEsiOdDataType.EUnsigned16;
        if (dtString == StringTable.GetString154())    return EcEsiOdDataType.EUnsigned24;
        if (dtString == StringTable.GetString155())    return EcEsiOdDataType.EUnsigned32;
        if (dtString == StringTable.GetString156())    return EcEsiOdDataType.EUnsigned40;
        if (dtString == StringTable.GetString157())    return EcEsiOdDataType.EUnsigned48;
        if (dtString == StringTable.GetString158())    return EcEsiOdDataType.EUnsigned56;
        if (dtString == StringTable.GetString159())    return EcEsiOdDataType.EUnsigned64;
        if (dtString == StringTable.GetString160())    return EcEsiOdDataType.EReal32;
        if (dtString == StringTable.GetString161())    return EcEsiOdDataType.EReal64;
        // The time types reuse the GetName entries, so their names round-trip like the scalar
        // ones.
        if (dtString == StringTable.GetString170())    return EcEsiOdDataType.ETimeOfDay;
        if (dtString == StringTable.GetString171())    return EcEsiOdDataType.ETimeDifference;

        // Visible strings are recognised by prefix alone and are tested first. Arrays need the
        // shared array prefix plus a type suffix, and the suffixes are checked in order so the
        // first match wins. Two different suffixes both map to EArrayOfUnsigned8. The number
        // between prefix and suffix is never read or checked.
        if      (dtString.StartsWith(StringTable.GetString162()))
            return EcEsiOdDataType.EVisibleString;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString164()))
            return EcEsiOdDataType.EArrayOfUnsigned8;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString174()))
            return EcEsiOdDataType.EArrayOfUnsigned8;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString165()))
            return EcEsiOdDataType.EArrayOfUnsigned16;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString166()))
            return EcEsiOdDataType.EArrayOfInteger16;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString167()))
            return EcEsiOdDataType.EArrayOfInteger8;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString168()))
            return EcEsiOdDataType.EArrayOfInteger32;
        else if (dtString.StartsWith(StringTable.GetString163()) && dtString.EndsWith(StringTable.GetString169()))
            return EcEsiOdDataType.EArrayOfUnsigned32;
        
        // Text that matches no exact name, prefix or prefix-and-suffix pair yields EUnknown, e.g.
        // an array prefix with an unknown suffix.
        return EcEsiOdDataType.EUnknown;
    }
}
