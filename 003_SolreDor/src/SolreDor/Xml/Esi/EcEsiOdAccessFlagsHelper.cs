/*
 * Maps the read-only, write-only and read-write access flags to their StringTable names; any other
 * flag value gets one fallback name.
 */
using App.Strings;

namespace SolreDor.Xml.Esi;

/// <summary>
/// Provides helper methods for <see cref="EcEsiOdAccessFlags"/>.
/// </summary>
public static class EcEsiOdAccessFlagsHelper {
    public static string GetName(this EcEsiOdAccessFlags input) {
        switch (input) {
            case EcEsiOdAccessFlags.EReadOnly:    return StringTable.GetString175();
            case EcEsiOdAccessFlags.EWriteOnly:   return StringTable.GetString176();
            case EcEsiOdAccessFlags.EReadWrite:   return StringTable.GetString177();
        }

        return StringTable.GetString178();
    }
}
