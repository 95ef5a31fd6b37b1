namespace EniExport
{
    /// <summary>
    /// Error texts of the builder configuration import; {0} is the position of the setting.
    /// </summary>
    internal static class InternalStatements
    {
        public const string nodDbcErrNoOdEntryFound = "Setting {0}: no object dictionary entry with this name found.";
        public const string nodDbcErrOdSubEntryNotFoundEx = "Setting {0}: no sub entry with this name found.";
        public const string nodDbcErrOdWriteSubEntryFailed = "Setting {0}: writing the sub entry failed.";
        public const string nodDbcErrWriteOdEntriesFailed = "Setting {0}: writing the object dictionary entries failed.";
    }
}
