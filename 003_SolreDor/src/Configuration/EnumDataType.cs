/*
 * Enumeration data type: it records its base type name and an ordered list of EnumConstant
 * entries. Load runs the shared DataTypeLoader step first. Then, only for an ESI enum element, it
 * reads each constant in source order.
 */
namespace Configuration {
    using System.Collections.Generic;
    using App.Configuration;
    using App.Options;
    using App.Strings;

    class EnumDataType : DataTypeBase {
        string _baseTypeName;
        List<EnumConstant> _constants;

        public string BaseTypeName {
            get { return _baseTypeName; }
            set { _baseTypeName = value; }
        }

        /// <summary>
        /// Hides the base string Name with the constant list. Through a DataTypeBase reference,
        /// Name and ToString still give the string name.
        /// </summary>
        public new List<EnumConstant> Name {
            get { return _constants; }
            private set { _constants = value; }
        }

        public EnumDataType(OdMap parentNode)
            : base(parentNode) {
            // The list starts empty and is never replaced, so later code can always add to it.
            Name = new List<EnumConstant>();
        }

        public override void Load(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoOdDataType odDataType) {
            if (DraneZa.Logger.InternalError.AssertArgument(info != null && odDataType != null, StringTable.GetString2103())) {
                return;
            }

            DataTypeLoader.Load(info, this, odDataType);

            SolreDor.Xml.Esi.EcEsiInfoOdDataTypeEnum enumInfo = odDataType as SolreDor.Xml.Esi.EcEsiInfoOdDataTypeEnum;
            // For a non-enum element only the shared fields are loaded, and the list keeps what it
            // already held.
            if (enumInfo == null) {
                return;
            }

            BaseTypeName = enumInfo.BaseTypeName;
            // Constants are appended, not swapped in. The list is never cleared, so a second Load
            // on the same instance adds a second copy of every constant. If Load on a constant
            // returns early, that constant is still added with a null Text and a zero Value.
            foreach (SolreDor.Xml.Esi.EcEsiInfoOdDataTypeEnumConstant constantInfo in enumInfo.Constants) {
                EnumConstant constant = new EnumConstant();
                constant.Load(info, constantInfo);
                Name.Add(constant);
            }
        }
    }
}
