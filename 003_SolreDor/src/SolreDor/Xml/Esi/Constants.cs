namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Element and attribute names of the ESI format read and written by the PDO and profile
    /// descriptions, and the texts of their argument checks.
    /// </summary>
    internal static class Constants
    {
        public const string EMPTY_STRING = "";

        // attributes of RxPdo/TxPdo and their Index element
        public const string SF_Fixed = "Fixed";
        public const string SF_Mandatory = "Mandatory";
        public const string SF_Virtual = "Virtual";
        public const string SF_Sm = "Sm";
        public const string SF_Su = "Su";
        public const string SF_OsFac = "OSFac";
        public const string SF_OsIndexInc = "OSIndexInc";
        public const string SF_OverwrittenByModule = "OverwrittenByModule";
        public const string SF_SraParameter = "SRA-Parameter";
        public const string SF_SafetyPdoType = "SafetyPdoType";
        public const string SF_SafetyConnNumber = "SafetyConnNumber";
        public const string SF_DependOnSlot = "DependOnSlot";
        public const string SF_DependOnSlotGroup = "DependOnSlotGroup";

        // elements of RxPdo/TxPdo
        public const string SN_RxMappedObject = "RxPdo";
        public const string SN_TxMappedObject = "TxPdo";
        public const string SN_RxSafetyParaObject = "SafetyParaMapping";
        public const string SN_Index = "Index";
        public const string SN_Name = "Name";
        public const string SN_Exclude = "Exclude";
        public const string SN_Entry = "Entry";
        public const string SN_ExcludedSm = "ExcludedSm";

        // elements of Profile
        public const string SN_Profile = "Profile";
        public const string SN_Profileno = "ProfileNo";
        public const string SN_Addinfo = "AddInfo";
        public const string SN_ChannelCount = "ChannelCount";
        public const string SN_ChannelInfo = "ChannelInfo";
        public const string SN_DisplayName = "DisplayName";
        public const string SN_Dictionary = "Dictionary";
        public const string SN_Objects = "DictionaryFile";
        public const string SN_DiagMessages = "DiagMessages";
        public const string SN_DiagFile = "DiagFile";
        public const string SN_DiagMessage = "DiagMessage";
        public const string SN_DiagNumber = "TextId";
        public const string SN_TextId = "MessageText";
        public const string XML_xmlLang = "LcId";

        // argument checks and parse errors
        public const string strErrMissingSerializationInfo = "Serialization info missing";
        public const string strErrMissingNode = "XML node missing";
        public const string strErrMissingOutputForXmlSerialization = "XML writer missing";
        public const string strErrInvalidSm = "Invalid Sm attribute";
        public const string strErrInvalidSu = "Invalid Su attribute";
    }
}
