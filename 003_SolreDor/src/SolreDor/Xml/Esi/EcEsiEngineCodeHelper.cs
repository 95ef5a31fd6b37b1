/*
 * Turns engine codes into display text. A private switch maps each code to a string table entry,
 * falling back to one shared entry for unlisted codes. GetName then puts the default slave name in
 * place of a placeholder string in that text.
 */
using App.Strings;

namespace SolreDor.Xml.Esi
{
    public static class EcEsiEngineCodeHelper
    {
        public static string GetName( this EcEsiEngineCode input )
        {
            // Every occurrence of the placeholder entry is replaced by
            // SolreDorDefaults.DefaultSlaveName, and a message without it comes back unchanged.
            return input.GetErrorMessageAsString().Replace( StringTable.GetString254(), SolreDorDefaults.DefaultSlaveName );
        }

        private static string GetErrorMessageAsString( this EcEsiEngineCode code )
        {
            // Ten codes have their own entry. Note that the entries come from two accessor
            // families, Text and GetString.
            switch ( code ) {
                case EcEsiEngineCode.EDebug:
                    return StringTable.Text685();
                case EcEsiEngineCode.EInfUnableToHandleOdObject:
                    return StringTable.Text690();
                case EcEsiEngineCode.EInfDatatypeNotFound:
                    return StringTable.Text691();
                case EcEsiEngineCode.EWrnProcessingExtModuleFailed:
                    return StringTable.Text693();
                case EcEsiEngineCode.EWrnParsingEsiFileFailed:
                    return StringTable.Text701();
                case EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared:
                    return StringTable.Text704();
                case EcEsiEngineCode.EWrnOdBaseTypeNameIsNotDeclared:
                    return StringTable.Text705();
                case EcEsiEngineCode.EWrnParsingExtModuleFailed:
                    return StringTable.GetString709();
                case EcEsiEngineCode.EWrnCrc32ContainsInvalidWhiteSpaces:
                    return StringTable.GetString716();
                case EcEsiEngineCode.EErrReadingEsiFileFailed:
                    return StringTable.GetString727();
                // Any code not listed above, whatever its severity, gets this same fallback text.
                default:
                    return StringTable.GetString172();
            }
        }
    }
}
