/*
 * Converts the object-dictionary flag enums to and from the text used in ESI XML. Each GetName
 * returns the text for a listed member and an empty string for any other. Each Parse ignores its
 * receiver and maps text back, falling back to a fixed member when nothing matches. The receiver
 * only lets a call read as, for example, EcEsiInfoOdCategory.EOptional.Parse(text). Apart from the
 * string-table check in the PDO mapping Parse, every listed member's GetName text parses back to
 * the same member.
 */
namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Extension methods to ease the handling of the object dictionary flags.
    /// </summary>
    public static class EcEsiInfoOdFlagsHelper
    {
        /// <summary>
        /// A member not listed here gives an empty string, and Parse turns that into ERo, not into
        /// the original member.
        /// </summary>
        public static string GetName(this EcEsiInfoOdAccessFlags input)
        {
            switch (input)
            {
                case EcEsiInfoOdAccessFlags.EWo:
                    return "writeonly";
                case EcEsiInfoOdAccessFlags.ERw:
                    return "rw";
                case EcEsiInfoOdAccessFlags.ERo:
                    return "readonly";
                default:
                    const string UndefName = "";
                    return UndefName;
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Any other text, including null or "ReadOnly",
        /// gives ERo.
        /// </summary>
        public static EcEsiInfoOdAccessFlags Parse(this EcEsiInfoOdAccessFlags input, string value)
        {
            switch (value)
            {
                case "writeonly":
                    return EcEsiInfoOdAccessFlags.EWo;
                case "rw":
                    return EcEsiInfoOdAccessFlags.ERw;
                case "readonly":
                    return EcEsiInfoOdAccessFlags.ERo;
            }
            const EcEsiInfoOdAccessFlags UndefType = EcEsiInfoOdAccessFlags.ERo;
            return UndefType;
        }

        public static string GetName(this EcEsiInfoOdCategory input)
        {
            switch (input)
            {
                case EcEsiInfoOdCategory.EConditional:
                    return "conditional";
                case EcEsiInfoOdCategory.EMandatory:
                    return "mandatory";
                case EcEsiInfoOdCategory.EOptional:
                    return "optional";

                default:
                    const string UndefName = "";
                    return UndefName;
            }
        }

        /// <summary>
        /// ENotSet and any other unlisted member give an empty string, which Parse maps back to
        /// ENotSet.
        /// </summary>
        public static string GetName(this EcEsiInfoOdSdoAccess input)
        {
            switch (input)
            {
                case EcEsiInfoOdSdoAccess.ECompleteAccess:
                    return "singlevalue";

                case EcEsiInfoOdSdoAccess.ESubIndexAccess:
                    return "completeaccess";
                default:
                    const string UndefName = "";
                    return UndefName;
            }
        }
        #region Parse
        /// <summary>
        /// Unknown text, null, or text in a different case falls back to EOptional. For example,
        /// "Mandatory" gives EOptional.
        /// </summary>
        public static EcEsiInfoOdCategory Parse(this EcEsiInfoOdCategory input, string value)
        {
            switch (value)
            {
                case "conditional":
                    return EcEsiInfoOdCategory.EConditional;
                case "mandatory":
                    return EcEsiInfoOdCategory.EMandatory;
                case "optional":
                    return EcEsiInfoOdCategory.EOptional;
            }
            const EcEsiInfoOdCategory UndefType = EcEsiInfoOdCategory.EOptional;
            return UndefType;
        }
        public static EcEsiInfoOdSdoAccess Parse(this EcEsiInfoOdSdoAccess input, string value)
        {
            switch (value)
            {
                case "singlevalue":
                    return EcEsiInfoOdSdoAccess.ECompleteAccess;
                case "completeaccess":
                    return EcEsiInfoOdSdoAccess.ESubIndexAccess;
            }
            return EcEsiInfoOdSdoAccess.ENotSet;
        }
        #endregion
        #region Get Name
        public static string GetName(this EcEsiInfoOdPdoMapping input)
        {
            switch (input)
            {
                case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
                    return "rxtxpdo";
                case EcEsiInfoOdPdoMapping.ERxPdo:
                    return "rxpdo";
                case EcEsiInfoOdPdoMapping.ETxPdo:
                    return "txpdo";
                default:
                    const string UndefName = "";
                    return UndefName;
            }
        }
        #endregion
        #region Parse
        /// <summary>
        /// Null gives ENone. Otherwise the lowered text is first compared with a string-table entry
        /// that yields ETxOrRxPdo, and then with the three names GetName produces. So "RXTXPDO"
        /// gives ETxOrRxPdo, and unknown text gives ENone.
        /// </summary>
        public static EcEsiInfoOdPdoMapping Parse(this EcEsiInfoOdPdoMapping input, string value)
        {
            if (null == value)
                return EcEsiInfoOdPdoMapping.ENone;
            if (value.ToLower() == App.Strings.StringTable.GetString1031())
                return EcEsiInfoOdPdoMapping.ETxOrRxPdo;
            switch (value.ToLower())
            {
                case "rxtxpdo":
                    return EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                case "rxpdo":
                    return EcEsiInfoOdPdoMapping.ERxPdo;
                case "txpdo":
                    return EcEsiInfoOdPdoMapping.ETxPdo;
                default:
                    return EcEsiInfoOdPdoMapping.ENone;
            }
        }
        #endregion
        #region Get Name
        public static string GetName(this EcEsiInfoOdSafetyMapping input)
        {
            switch (input)
            {
                case EcEsiInfoOdSafetyMapping.ESafetyInputs:
                    return "safetyin";
                case EcEsiInfoOdSafetyMapping.ESafetyOutputs:
                    return "safetyout";
                case EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput:
                    return "safetyinout";
                case EcEsiInfoOdSafetyMapping.ESafetyParameterSet:
                    return "sra";
                default:
                    const string UndefName = "";
                    return UndefName;
            }
        }
        #endregion
        #region Parse
        /// <summary>
        /// Null gives ENone. Other text is lowered first, so "SafetyIn" gives ESafetyInputs, while
        /// unknown text gives ENone.
        /// </summary>
        public static EcEsiInfoOdSafetyMapping Parse(this EcEsiInfoOdSafetyMapping input, string value)
        {
            if (null == value)
                return EcEsiInfoOdSafetyMapping.ENone;
            switch (value.ToLower())
            {
                case "safetyin":
                    return EcEsiInfoOdSafetyMapping.ESafetyInputs;
                case "safetyout":
                    return EcEsiInfoOdSafetyMapping.ESafetyOutputs;
                case "safetyinout":
                    return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;
                case "sra":
                    return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;
                default:
                    return EcEsiInfoOdSafetyMapping.ENone;
            }
        }
        #endregion
        #region Get P&O Transitions Name
        /// <summary>
        /// Parse compares input against these exact literals, so any change here must be made in
        /// both switches.
        /// </summary>
        public static string GetName(this EcEsiInfoOdAccessRestrictions input)
        {
            switch (input)
            {
                case EcEsiInfoOdAccessRestrictions.EPreOp:
                    return "PREOP";
                case EcEsiInfoOdAccessRestrictions.EPreOpSafeOp:
                    return "PREOP_SAFEOP ";
                case EcEsiInfoOdAccessRestrictions.EPreOpOp:
                    return "PREOP_OP ";
                case EcEsiInfoOdAccessRestrictions.ESafeOp:
                    return "SAFEOP ";
                case EcEsiInfoOdAccessRestrictions.ESafeOpOp:
                    return "SAFEOP_OP";
                case EcEsiInfoOdAccessRestrictions.EOp:
                    return "OP ";
                default:
                    const string UndefName = "";
                    return UndefName;
            }
        }
        #endregion
        #region Parse
        /// <summary>
        /// Matching is exact, so null, empty text, or any difference in case or spacing gives
        /// ENoRestrictions. GetName turns ENoRestrictions into an empty string.
        /// </summary>
        public static EcEsiInfoOdAccessRestrictions Parse(this EcEsiInfoOdAccessRestrictions input, string value)
        {
            switch (value)
            {
                case "PREOP":
                    return EcEsiInfoOdAccessRestrictions.EPreOp;
                case "PREOP_SAFEOP ":
                    return EcEsiInfoOdAccessRestrictions.EPreOpSafeOp;
                case "PREOP_OP ":
                    return EcEsiInfoOdAccessRestrictions.EPreOpOp;
                case "SAFEOP ":
                    return EcEsiInfoOdAccessRestrictions.ESafeOp;
                case "SAFEOP_OP":
                    return EcEsiInfoOdAccessRestrictions.ESafeOpOp;
                case "OP ":
                    return EcEsiInfoOdAccessRestrictions.EOp;
                default:
                    return EcEsiInfoOdAccessRestrictions.ENoRestrictions;
            }
        }
        #endregion
    }
}
