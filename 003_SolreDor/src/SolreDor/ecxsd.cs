namespace SolreDor
{
    namespace Xsd
    {
        namespace Generated
        {
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeTypeCheckSerialNo
            {
                NONE = 0,
                EQ = 1,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeTypeCheckProductCode
            {
                NONE = 0,
                EQ = 1,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeTypeCheckRevisionNo
            {
                NONE = 0,
                EQ = 1,
                EQ_OR_G = 2,
                LW_EQ = 3,
                LW_EQ_HW_EQ_OR_G = 4,
                HW_EQ = 5,
                HW_EQ_LW_EQ_OR_G = 6,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeSlotsIdentifyModuleBy
            {
                ModuleIdent = 0,
                IdentityObjekt = 1,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeMailboxCoEInitCmdTransition
            {
                IP = 0,
                PS = 1,
                SO = 2,
                SP = 3,
                OP = 4,
                OS = 5,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeMailboxSoEInitCmdTransition
            {
                IP = 0,
                PS = 1,
                SO = 2,
                SP = 3,
                OP = 4,
                OS = 5,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeMailboxAoEInitCmdTransition
            {
                IP = 0,
                PS = 1,
                SO = 2,
                SP = 3,
                OP = 4,
                OS = 5,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DeviceTypeMailboxEoEInitCmdTransition
            {
                IP = 0,
                PS = 1,
                SO = 2,
                SP = 3,
                OP = 4,
                OS = 5,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum ModuleTypeMailboxCoEInitCmdTransition
            {
                IP = 0,
                PS = 1,
                SO = 2,
                SP = 3,
                OP = 4,
                OS = 5,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum AccessTypeReadRestrictions
            {
                No = 0,
                PreOP = 1,
                PreOP_SafeOP = 2,
                PreOP_OP = 3,
                SafeOP = 4,
                SafeOP_OP = 5,
                OP = 6,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum AccessTypeWriteRestrictions
            {
                No = 0,
                PreOP = 1,
                PreOP_SafeOP = 2,
                PreOP_OP = 3,
                SafeOP = 4,
                SafeOP_OP = 5,
                OP = 6,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum ObjectTypeFlagsCategory
            {
                [System.Xml.Serialization.XmlEnumAttribute("m")]
                Category0 = 0,
                [System.Xml.Serialization.XmlEnumAttribute("o")]
                Category1 = 1,
                [System.Xml.Serialization.XmlEnumAttribute("c")]
                Category2 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum ObjectTypeFlagsPdoMapping
            {
                No = 0,
                [System.Xml.Serialization.XmlEnumAttribute("T")]
                Mapping1 = 1,
                [System.Xml.Serialization.XmlEnumAttribute("R")]
                Mapping2 = 2,
                [System.Xml.Serialization.XmlEnumAttribute("TR")]
                Mapping3 = 3,
                [System.Xml.Serialization.XmlEnumAttribute("RT")]
                Mapping4 = 4,
                [System.Xml.Serialization.XmlEnumAttribute("t")]
                Mapping5 = 5,
                [System.Xml.Serialization.XmlEnumAttribute("r")]
                Mapping6 = 6,
                [System.Xml.Serialization.XmlEnumAttribute("tr")]
                Mapping7 = 7,
                [System.Xml.Serialization.XmlEnumAttribute("rt")]
                Mapping8 = 8,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum InfoTypeExecutionUnitType
            {
                PRIMARY = 0,
                SECONDARY = 1,
                NONE = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum InfoTypePortType
            {
                MII = 0,
                EBUS = 1,
                NONE = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum InfoTypeStationAliasSupported
            {
                NO_SUPPORT = 0,
                REGISTER_SUPPORT = 1,
                PROCESSDATA_SUPPORT = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum DiagnosticsTypeDiagMessageFlagsDiagClass
            {
                error = 0,
                warning = 1,
                information = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum EntryTypeDataTypeDScale
            {
                [System.Xml.Serialization.XmlEnumAttribute("+/-10")]
                Item10 = 0,
                [System.Xml.Serialization.XmlEnumAttribute("0-10")]
                Item010 = 1,
                [System.Xml.Serialization.XmlEnumAttribute("0-20")]
                Item020 = 2,
                [System.Xml.Serialization.XmlEnumAttribute("4-20")]
                Item420 = 3,
                [System.Xml.Serialization.XmlEnumAttribute("0.1°")]
                Item01 = 4,
                [System.Xml.Serialization.XmlEnumAttribute("0-10(16)")]
                Item01016 = 5,
                [System.Xml.Serialization.XmlEnumAttribute("0-20(16)")]
                Item02016 = 6,
                [System.Xml.Serialization.XmlEnumAttribute("4-20(16)")]
                Item42016 = 7,
                [System.Xml.Serialization.XmlEnumAttribute("0.01°")]
                Item001 = 8,
                [System.Xml.Serialization.XmlEnumAttribute("0-5")]
                Item05 = 9,
                [System.Xml.Serialization.XmlEnumAttribute("0-15")]
                Item015 = 10,
                [System.Xml.Serialization.XmlEnumAttribute("0-30")]
                Item030 = 11,
                [System.Xml.Serialization.XmlEnumAttribute("0-50")]
                Item050 = 12,
                [System.Xml.Serialization.XmlEnumAttribute("+/-5")]
                Item5 = 13,
                [System.Xml.Serialization.XmlEnumAttribute("+/-2.5")]
                Item25 = 14,
                [System.Xml.Serialization.XmlEnumAttribute("+/-20")]
                Item20 = 15,
                [System.Xml.Serialization.XmlEnumAttribute("+/-100")]
                Item100 = 16,
                [System.Xml.Serialization.XmlEnumAttribute("0-5(16)")]
                Item0516 = 17,
                [System.Xml.Serialization.XmlEnumAttribute("0-30(16)")]
                Item03016 = 18,
                [System.Xml.Serialization.XmlEnumAttribute("0-50(16)")]
                Item05016 = 19,
                [System.Xml.Serialization.XmlEnumAttribute("+/-75mV")]
                Item75mV = 20,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
            public enum EntryTypeDataTypeSwapData
            {
                Swap_HB_LB = 0,
                Swap_HW_LW = 1,
                Swap_HB_LB_HW_LW = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemsChoiceType
            {
                DefaultData = 0,
                DefaultString = 1,
                DefaultValue = 2,
                MaxValue = 3,
                MinValue = 4,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemsChoiceType1
            {
                DefaultData = 0,
                DefaultString = 1,
                DefaultValue = 2,
                MaxData = 3,
                MaxValue = 4,
                MinData = 5,
                MinValue = 6,
                SubItem = 7,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemsChoiceType2
            {
                BootStrap = 0,
                ByteSize = 1,
                Category = 2,
                ConfigData = 3,
                Data = 4,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType
            {
                Image16x14 = 0,
                ImageData16x14 = 1,
                ImageFile16x14 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType1
            {
                Image16x14 = 0,
                ImageData16x14 = 1,
                ImageFile16x14 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType2
            {
                Image16x14 = 0,
                ImageData16x14 = 1,
                ImageFile16x14 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType3
            {
                Image16x14 = 0,
                ImageData16x14 = 1,
                ImageFile16x14 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType4
            {
                Image16x14 = 0,
                ImageData16x14 = 1,
                ImageFile16x14 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType5
            {
                Data = 0,
                DataString = 1,
                DataUDINT = 2,
                DataUINT = 3,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
            public enum ItemChoiceType6
            {
                Image16x14 = 0,
                ImageData16x14 = 1,
                ImageFile16x14 = 2,
            }
            [System.Serializable()]
            [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
            public enum EtherCATPLoadType
            {
                SwitchingRegulator = 0,
                Resistor = 1,
                LowDropoutRegulator = 2,
            }
        }
    }
}
