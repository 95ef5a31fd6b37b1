/*
 * Lists the safety PDO roles and converts each role to and from its XML string, with EFSoeNone
 * used when nothing matches.
 */
namespace SolreDor.Xml.Esi {
    using App.Strings;

    public enum EcEsiSafetyPdoType { EFSoeNone, EFSoeMaster, EFSoeMultipleMaster, EFSoeSlave, EFSoeMultipleSlave }


    public static class EcEsiSafetyPdoTypeHelper {
        /// <summary>
        /// EFSoeNone and any undefined value take the default branch, whose string Parse does not
        /// match and so reads back as EFSoeNone.
        /// </summary>
        public static string GetName(this EcEsiSafetyPdoType input) {
            switch (input) {
                case EcEsiSafetyPdoType.EFSoeSlave:
                    return StringTable.GetString1044();
                case EcEsiSafetyPdoType.EFSoeMultipleSlave:
                    return StringTable.GetString1045();
                case EcEsiSafetyPdoType.EFSoeMaster:
                    return StringTable.GetString1046();
                case EcEsiSafetyPdoType.EFSoeMultipleMaster:
                    return StringTable.GetString1047();
                default:
                    return StringTable.GetString1048();
            }
        }

        /// <summary>
        /// Only the value argument matters; exact, case-sensitive comparison against the four named
        /// strings, with EFSoeNone for anything else, including null.
        /// </summary>
        public static EcEsiSafetyPdoType Parse(this EcEsiSafetyPdoType input, string value) {
            if (value == StringTable.GetString1044()) {
                return EcEsiSafetyPdoType.EFSoeSlave;
            } else
                if (value == StringTable.GetString1045()) {
                    return EcEsiSafetyPdoType.EFSoeMultipleSlave;
                } else
                    if (value == StringTable.GetString1046()) {
                        return EcEsiSafetyPdoType.EFSoeMaster;
                    } else
                        if (value == StringTable.GetString1047()) {
                            return EcEsiSafetyPdoType.EFSoeMultipleMaster;
                        }

            return EcEsiSafetyPdoType.EFSoeNone;
        }
    }
}
