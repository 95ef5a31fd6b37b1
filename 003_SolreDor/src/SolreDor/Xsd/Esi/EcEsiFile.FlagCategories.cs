/*
 * Converts object-dictionary flag values in both directions between the enums generated from the
 * XSD and the Esi enums of the file model. It has separate helpers for safety mapping, category,
 * SDO access, access flags, and read and write restrictions. Each conversion is a switch with a
 * fixed fallback for the values it does not list, so none of these switches throws or returns
 * null, even where the return type is nullable. The safety mapping loses information: it folds
 * each Off and On pair into one Esi value, so a round trip can give a different member.
 * EnumXmlHelper uses reflection to map enum values to and from the names in their XmlEnum
 * attributes.
 */
using App.Strings;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;
using DraneZa.Logger;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
namespace SolreDor.Xsd.Esi
{
    public partial class EcEsiFile
    {
        #region private methods for convertion

        /// <summary>
        /// Converts an input type to an Xml.Esi.EcEsiInfoOdSafetyMapping type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private EcEsiInfoOdSafetyMapping? SubItemSafetyToEsi(SubItemTypeFlagsSafetyMapping input)
        {
            // Each Off and On pair collapses to one Esi value, and converting back through
            // EsiCategoryToSubItemFlags yields the Off member. Example: SafetyIoOn gives
            // ESafetyInputOrOutput, which maps back to SafetyIoOff. Any other member gives ENone,
            // never null.
            switch (input)
            {
                case SubItemTypeFlagsSafetyMapping.SafetyInputOff:
                case SubItemTypeFlagsSafetyMapping.SafetyInputOn:
                    return EcEsiInfoOdSafetyMapping.ESafetyInputs;
                case SubItemTypeFlagsSafetyMapping.SafetyOutputOff:
                case SubItemTypeFlagsSafetyMapping.SafetyOutputOn:
                    return EcEsiInfoOdSafetyMapping.ESafetyOutputs;
                case SubItemTypeFlagsSafetyMapping.SafetyIoOff:
                case SubItemTypeFlagsSafetyMapping.SafetyIoOn:
                    return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;
                case SubItemTypeFlagsSafetyMapping.SafetyPulseOff:
                case SubItemTypeFlagsSafetyMapping.SafetyPulseOn:
                    return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;
                default:
                    return EcEsiInfoOdSafetyMapping.ENone;
            }
        }
        /// <summary>
        /// Converts an input type to an Xsd.Generated.ObjectTypeFlagsSafetyMapping type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static ObjectTypeFlagsSafetyMapping EsiCategoryToObjectFlags(
            EcEsiInfoOdSafetyMapping? input)
        {
            // This is one of three EsiCategoryToObjectFlags overloads, chosen by the static type
            // of the argument, so a bare null literal would not compile because it matches all
            // three. Only the four listed constants match. Null and ENone fall through to
            // SafetyInputOff, the same result as ESafetyInputs, so the two cannot be told apart
            // afterwards.
            switch (input)
            {
                case EcEsiInfoOdSafetyMapping.ESafetyInputs:
                    return ObjectTypeFlagsSafetyMapping.SafetyInputOff;
                case EcEsiInfoOdSafetyMapping.ESafetyOutputs:
                    return ObjectTypeFlagsSafetyMapping.SafetyOutputOff;
                case EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput:
                    return ObjectTypeFlagsSafetyMapping.SafetyIoOff;
                case EcEsiInfoOdSafetyMapping.ESafetyParameterSet:
                    return ObjectTypeFlagsSafetyMapping.SafetyPulseOff;
            }
            
            return ObjectTypeFlagsSafetyMapping.SafetyInputOff;
        }

        /// <summary>
        /// Converts an input type to an Xsd.Generated.SubItemTypeFlagsSafetyMapping type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static SubItemTypeFlagsSafetyMapping EsiCategoryToSubItemFlags(
            EcEsiInfoOdSafetyMapping? input)
        {
            // Same table as the object version but targets the sub-item enum. Null and ENone
            // likewise fall back to SafetyInputOff.
            switch (input)
            {
                case EcEsiInfoOdSafetyMapping.ESafetyInputs:
                    return SubItemTypeFlagsSafetyMapping.SafetyInputOff;
                case EcEsiInfoOdSafetyMapping.ESafetyOutputs:
                    return SubItemTypeFlagsSafetyMapping.SafetyOutputOff;
                case EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput:
                    return SubItemTypeFlagsSafetyMapping.SafetyIoOff;
                case EcEsiInfoOdSafetyMapping.ESafetyParameterSet:
                    return SubItemTypeFlagsSafetyMapping.SafetyPulseOff;
            }

            return SubItemTypeFlagsSafetyMapping.SafetyInputOff;
        }

        /// <summary>
        /// Converts an input type to an Xml.Esi.EcEsiInfoOdCategory type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private EcEsiInfoOdCategory? ObjectCategoryToEsi(ObjectTypeFlagsCategory input)
        {
            // Category0 maps to mandatory, Category1 to optional and Category2 to conditional. Any
            // unlisted value falls back to EOptional, so the nullable result is never null.
            switch (input)
            {
                case ObjectTypeFlagsCategory.Category1:
                    return EcEsiInfoOdCategory.EOptional;
                case ObjectTypeFlagsCategory.Category0:
                    return EcEsiInfoOdCategory.EMandatory;
                case ObjectTypeFlagsCategory.Category2:
                    return EcEsiInfoOdCategory.EConditional;
            }

            return EcEsiInfoOdCategory.EOptional;
        }

        /// <summary>
        /// Converts an input type to an Xml.Esi.EcEsiInfoOdSdoAccess type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private EcEsiInfoOdSdoAccess? SdoAccessToEsi(ObjectTypeFlagsSdoAccess input)
        {
            // Only the two access kinds have Esi counterparts. NotSet and any other value become
            // ENotSet.
            switch (input)
            {
                case ObjectTypeFlagsSdoAccess.CompleteAccess:
                    return EcEsiInfoOdSdoAccess.ECompleteAccess;
                case ObjectTypeFlagsSdoAccess.SubIndexAccess:
                    return EcEsiInfoOdSdoAccess.ESubIndexAccess;
            }

            return EcEsiInfoOdSdoAccess.ENotSet;
        }

        /// <summary>
        /// Converts an input type to an Xml.Esi.EcEsiInfoOdCategory type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private EcEsiInfoOdCategory? SubItemCategoryToEsi(SubItemTypeFlagsCategory input)
        {
            // Same fallback as ObjectCategoryToEsi: unlisted sub-item categories become EOptional.
            switch (input)
            {
                case SubItemTypeFlagsCategory.Optional:
                    return EcEsiInfoOdCategory.EOptional;
                case SubItemTypeFlagsCategory.Mandatory:
                    return EcEsiInfoOdCategory.EMandatory;
                case SubItemTypeFlagsCategory.Conditional:
                    return EcEsiInfoOdCategory.EConditional;
            }

            return EcEsiInfoOdCategory.EOptional;
        }

        /// <summary>
        /// Converts an input type to an Xsd.Generated.ObjectTypeFlagsCategory type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static ObjectTypeFlagsCategory EsiCategoryToObjectFlags(EcEsiInfoOdCategory? input)
        {
            // Inverse of ObjectCategoryToEsi for the three listed values, so EMandatory
            // round-trips as Category0. Null and any other Esi category become Category1.
            switch (input)
            {
                case EcEsiInfoOdCategory.EOptional:
                    return ObjectTypeFlagsCategory.Category1;
                case EcEsiInfoOdCategory.EMandatory:
                    return ObjectTypeFlagsCategory.Category0;
                case EcEsiInfoOdCategory.EConditional:
                    return ObjectTypeFlagsCategory.Category2;
            }

            return ObjectTypeFlagsCategory.Category1;
        }

        /// <summary>
        /// Converts an input type to an Xsd.Generated.ObjectTypeFlagsSdoAccess type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static ObjectTypeFlagsSdoAccess EsiCategoryToObjectFlags(EcEsiInfoOdSdoAccess? input)
        {
            // Null, ENotSet and any other value become NotSet, so NotSet and the two access kinds
            // round-trip with SdoAccessToEsi.
            switch (input)
            {
                case EcEsiInfoOdSdoAccess.ECompleteAccess:
                    return ObjectTypeFlagsSdoAccess.CompleteAccess;
                case EcEsiInfoOdSdoAccess.ESubIndexAccess:
                    return ObjectTypeFlagsSdoAccess.SubIndexAccess;
            }

            return ObjectTypeFlagsSdoAccess.NotSet;
        }

        /// <summary>
        /// Converts an input type to an Xsd.Generated.SubItemTypeFlagsCategory type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static SubItemTypeFlagsCategory EsiCategoryToSubItemFlags(EcEsiInfoOdCategory? input)
        {
            // Null and unlisted categories fall back to Optional, matching the EOptional fallback
            // of SubItemCategoryToEsi.
            switch (input)
            {
                case EcEsiInfoOdCategory.EOptional:
                    return SubItemTypeFlagsCategory.Optional;
                case EcEsiInfoOdCategory.EMandatory:
                    return SubItemTypeFlagsCategory.Mandatory;
                case EcEsiInfoOdCategory.EConditional:
                    return SubItemTypeFlagsCategory.Conditional;
            }

            return SubItemTypeFlagsCategory.Optional;
        }

        /// <summary>
        /// Converts an Xml.Esi.EcEsiInfoOdAccessFlags value to its string representation
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string AccessFlagsToString(EcEsiInfoOdAccessFlags input)
        {
            // The three StringTable entries must stay the same ones StringToAccessFlags compares
            // against. Any unlisted flag is written with the ERo string.
            switch (input)
            {
                case EcEsiInfoOdAccessFlags.EWo:
                    return StringTable.GetString886();
                case EcEsiInfoOdAccessFlags.ERw:
                    return StringTable.GetString887();
                case EcEsiInfoOdAccessFlags.ERo:
                    return StringTable.GetString888();
            }

            return StringTable.GetString888();
        }

        /// <summary>
        /// Converts a string representation to an Xml.Esi.EcEsiInfoOdAccessFlags type
        /// </summary>
        private EcEsiInfoOdAccessFlags StringToAccessFlags(string input)
        {
            // String == compares ordinally and is case-sensitive. A null, differently cased or
            // unknown string falls through to ERo, so read-only is the fallback in both
            // directions.
            if (input == StringTable.GetString886())
                return EcEsiInfoOdAccessFlags.EWo;
            if (input == StringTable.GetString888())
                return EcEsiInfoOdAccessFlags.ERo;
            if (input == StringTable.GetString887())
                return EcEsiInfoOdAccessFlags.ERw;
            return EcEsiInfoOdAccessFlags.ERo; // default
        }

        /// <summary>
        /// Converts an input type to an Xsd.Generated.AccessTypeWriteRestrictions type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static AccessTypeWriteRestrictions EsiRestrictionsToWriteRestrictions(EcEsiInfoOdAccessRestrictions input)
        {
            // The six listed states map one to one, so WriteRestrictionsToEsi restores them.
            // ENoRestrictions and any unlisted value become No.
            switch (input)
            {
                case EcEsiInfoOdAccessRestrictions.EPreOp:
                    return AccessTypeWriteRestrictions.PreOP;
                case EcEsiInfoOdAccessRestrictions.EPreOpSafeOp:
                    return AccessTypeWriteRestrictions.PreOP_SafeOP;
                case EcEsiInfoOdAccessRestrictions.EPreOpOp:
                    return AccessTypeWriteRestrictions.PreOP_OP;
                case EcEsiInfoOdAccessRestrictions.ESafeOp:
                    return AccessTypeWriteRestrictions.SafeOP;
                case EcEsiInfoOdAccessRestrictions.ESafeOpOp:
                    return AccessTypeWriteRestrictions.SafeOP_OP;
                case EcEsiInfoOdAccessRestrictions.EOp:
                    return AccessTypeWriteRestrictions.OP;
            }

            return AccessTypeWriteRestrictions.No;
        }

        /// <summary>
        /// Converts an input type to an Xml.Esi.EcEsiInfoOdAccessRestrictions type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private EcEsiInfoOdAccessRestrictions WriteRestrictionsToEsi(AccessTypeWriteRestrictions input)
        {
            // Inverse of EsiRestrictionsToWriteRestrictions. No and any unlisted member become
            // ENoRestrictions.
            switch (input)
            {
                case AccessTypeWriteRestrictions.PreOP:
                    return EcEsiInfoOdAccessRestrictions.EPreOp;
                case AccessTypeWriteRestrictions.PreOP_SafeOP:
                    return EcEsiInfoOdAccessRestrictions.EPreOpSafeOp;
                case AccessTypeWriteRestrictions.PreOP_OP:
                    return EcEsiInfoOdAccessRestrictions.EPreOpOp;
                case AccessTypeWriteRestrictions.SafeOP:
                    return EcEsiInfoOdAccessRestrictions.ESafeOp;
                case AccessTypeWriteRestrictions.SafeOP_OP:
                    return EcEsiInfoOdAccessRestrictions.ESafeOpOp;
                case AccessTypeWriteRestrictions.OP:
                    return EcEsiInfoOdAccessRestrictions.EOp;
            }

            return EcEsiInfoOdAccessRestrictions.ENoRestrictions;
        }

        /// <summary>
        /// Converts an input type to an Xsd.Generated.AccessTypeReadRestrictions type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static AccessTypeReadRestrictions EsiRestrictionsToReadRestrictions(EcEsiInfoOdAccessRestrictions input)
        {
            // Same table as the write direction, but producing the read enum. The Esi type is
            // shared by read and write restrictions, so the caller selects the target by choosing
            // the method.
            switch (input)
            {
                case EcEsiInfoOdAccessRestrictions.EPreOp:
                    return AccessTypeReadRestrictions.PreOP;
                case EcEsiInfoOdAccessRestrictions.EPreOpSafeOp:
                    return AccessTypeReadRestrictions.PreOP_SafeOP;
                case EcEsiInfoOdAccessRestrictions.EPreOpOp:
                    return AccessTypeReadRestrictions.PreOP_OP;
                case EcEsiInfoOdAccessRestrictions.ESafeOp:
                    return AccessTypeReadRestrictions.SafeOP;
                case EcEsiInfoOdAccessRestrictions.ESafeOpOp:
                    return AccessTypeReadRestrictions.SafeOP_OP;
                case EcEsiInfoOdAccessRestrictions.EOp:
                    return AccessTypeReadRestrictions.OP;
            }

            return AccessTypeReadRestrictions.No;
        }

        /// <summary>
        /// Converts an input type to an Xml.Esi.EcEsiInfoOdAccessRestrictions type
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private EcEsiInfoOdAccessRestrictions ReadRestrictionsToEsi(AccessTypeReadRestrictions input)
        {
            // Inverse of EsiRestrictionsToReadRestrictions. No and any unlisted member become
            // ENoRestrictions.
            switch (input)
            {
                case AccessTypeReadRestrictions.PreOP:
                    return EcEsiInfoOdAccessRestrictions.EPreOp;
                case AccessTypeReadRestrictions.PreOP_SafeOP:
                    return EcEsiInfoOdAccessRestrictions.EPreOpSafeOp;
                case AccessTypeReadRestrictions.PreOP_OP:
                    return EcEsiInfoOdAccessRestrictions.EPreOpOp;
                case AccessTypeReadRestrictions.SafeOP:
                    return EcEsiInfoOdAccessRestrictions.ESafeOp;
                case AccessTypeReadRestrictions.SafeOP_OP:
                    return EcEsiInfoOdAccessRestrictions.ESafeOpOp;
                case AccessTypeReadRestrictions.OP:
                    return EcEsiInfoOdAccessRestrictions.EOp;
            }

            return EcEsiInfoOdAccessRestrictions.ENoRestrictions;
        }
        #endregion

        /// <summary>
        /// Maps enum values to and from the names given by their XmlEnum attributes.
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        private static class EnumXmlHelper<T> where T : struct, IConvertible
        {
            /// <summary>
            /// Returns the xml name of the given enum value or null if none is set.
            /// </summary>
            public static string GetXmlName(T value)
            {
                // The struct and IConvertible constraint also admits non-enum types, hence this
                // runtime check, which returns null for them.
                Type type = typeof(T);
                if (!type.IsEnum)
                    return null;

                // value.ToString() gives a member name only for a named value. An undefined number
                // or a combination of flags gives text that GetMember cannot find, so the result
                // is null.
                MemberInfo member = type.GetMember(value.ToString()).FirstOrDefault();
                if (member == null)
                    return null;

                // Only an explicit XmlEnum attribute counts. A member without one yields null,
                // even though XmlSerializer would fall back to the member name.
                XmlEnumAttribute attribute = member.GetCustomAttributes(false).OfType<XmlEnumAttribute>().FirstOrDefault();
                if (attribute == null)
                    return null;

                return attribute.Name;
            }

            /// <summary>
            /// Returns the enum value with the given xml name, or the first value of the enum if none matches.
            /// </summary>
            public static T ParseFromXmlName(string xmlName)
            {
                // Enum.GetValues returns members sorted by their binary value, and both the search
                // and the fallback follow that order, so when two members share an XML name the
                // one that sorts first wins. For a non-enum T this call throws ArgumentException.
                Array values = Enum.GetValues(typeof(T));
                if (xmlName != null)
                {
                    foreach (T value in values)
                    {
                        // Equals is ordinal and case-sensitive. Members without an XmlEnum
                        // attribute give null and never match.
                        if (xmlName.Equals(GetXmlName(value)))
                            return value;
                    }
                }

                // A null or unmatched name returns the first value in GetValues order, which need
                // not be the first member declared.
                foreach (object value in values)
                    return (T)value;

                // Reached only when the enum has no members.
                throw new InvalidOperationException();
            }
        }
    }
}
