namespace EniExport
{
    /// <summary>
    /// Attribute names of the builder configuration XML that have no counterpart in the ENI file.
    /// </summary>
    internal static class EcDbcXmlStatementsAdditional
    {
        public const string XGenPdoIndex = "PdoIndex";
        public const string XPdoEntryIndex = "EntryIndex";
        public const string XDevEntrySu = "EntrySubIndex";
        public const string XDevEntrySu1 = "SourceEntrySubIndex";
        public const string XPdoExclAlturnativeIndex = "AlternativeIndex";
        public const string XDevSmuWdMultiplier2 = "WatchdogTime";
        public const string XDevTraceVarSizeInBits = "BitSize";
        public const string XGroupPdiOutOffset = "OutputOffset";
        public const string XGroupTaskId = "TaskId";
        public const string XSyncUnitPairSmuId = "SlaveSyncUnitId";
        public const string XModIdent = "ModuleIdent";
        public const string XGwObjSi = "SubEntry";
        public const string XGwValue = "Value";

        /// <summary>
        /// Path of the type specific settings, used in error messages.
        /// </summary>
        public const string XVal = "TypeSpecific/Settings";
    }
}
