namespace SolreDor.Source.Utils
{
    /// <summary>
    /// Element names, attribute names and values of the sync manager (Sm) and sync unit (Su)
    /// elements of the ESI format.
    /// </summary>
    internal static class EcEsiTokenConstants
    {
        public const string EcTokenManagerInfos = "Sm";
        public const string EcTokenMinSize = "MinSize";
        public const string EcTokenMaxSize = "MaxSize";
        public const string EcTokenDefaultSize = "DefaultSize";
        public const string EcTokenStartAddress = "StartAddress";
        public const string EcTokenControlByte = "ControlByte";
        public const string EcTokenEnable = "Enable";
        public const string EcTokenVirtual = "Virtual";
        public const string EcTokenOpOnly = "OpOnly";

        // values of the Sm element
        public const string EcTokenMailboxOut = "MBoxOut";
        public const string EcTokenMailboxIn = "MBoxIn";
        public const string EcTokenOutputs = "Outputs";
        public const string EcTokenInputs = "Inputs";

        public const string EcTokenDevSyncUnit = "Su";
        public const string EcTokenSeparateSu = "SeparateSu";
        public const string EcTokenSeparateFrame = "SeparateFrame";
    }
}
