/*
 * Converts ESI file data between the in-memory EcEsi* descriptor classes and the schema-generated
 * XML types, in both directions. It covers object dictionary data types, localized names, device
 * revision checks, FMMU and SyncManager type names, PDOs with their entries and excludes, profile
 * numbers, and data type properties. Optional XML values follow the XmlSerializer convention of a
 * value plus a matching *Specified flag: nullable descriptor fields map to HasValue and back, and
 * bool flags are written only when true. Name and parse helpers for FMMU and SyncManager read the
 * same StringTable entries, so a type turned into text parses back to the same type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using App.Strings;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;


namespace SolreDor.Xsd.Esi
{
    /// <summary>
    /// ESI file representation.
    /// </summary>
    public partial class EcEsiFile
    {
        #region helpers

        #region object dictionary

        /// <summary>
        /// Builds the serializable DataTypeType from a descriptor. Name, bit size and properties
        /// are always set, and Items is filled only for the array, enum or complex subclass. Each
        /// check is a separate cast, so the last matching branch decides Items. The complex branch
        /// leaves BaseType unset.
        /// </summary>
        private static DataTypeType ConvertOdDataType(EcEsiInfoOdDataType dsc)
        {
            var xsd = new DataTypeType
            {
                BitSize = Convert.ToInt32(dsc.BitSize),
                Name = dsc.Name,
                Properties = ToXsdOdDataProperties(dsc.Properties)
            };

            // For arrays, each dimension becomes one ArrayInfoType whose element count and lower
            // bound are written as decimal text, kept in the order Dim enumerates them.
            var oda = dsc as EcEsiInfoOdDataTypeArray;
            if (oda != null)
            {
                xsd.BaseType = oda.BaseTypeName;

                var folder = new List<object>();
                foreach (var info in oda.Dim)
                {
                    var elm = new ArrayInfoType
                    {
                        Elements = info.Elements.ToString(),
                        LBound = info.LBound.ToString()
                    };
                    folder.Add(elm);
                }
                xsd.Items = folder.ToArray();
            }

            // For enums, each constant keeps its localized text through ToNameTypes and writes its
            // value with ToString.
            var ode = dsc as EcEsiInfoOdDataTypeEnum;
            if (ode != null)
            {
                xsd.BaseType = ode.BaseTypeName;

                var folder = new List<object>();
                foreach (var info in ode.Constants)
                {
                    var elm = new EnumInfoType
                    {
                        Text = ToNameTypes(info.Text),
                        Enum = info.Enum.ToString()
                    };
                    folder.Add(elm);
                }
                xsd.Items = folder.ToArray();
            }

            // For complex types, sub items are read through info.Value, so the output order is the
            // enumeration order of SubItems. A missing SubIndex leaves SubIdx null, so the
            // serializer can omit it. BitSize and BitOffs go through plain unchecked int casts.
            var ods = dsc as EcEsiInfoOdDataTypeComplex;
            if (ods != null)
            {
                var folder = new List<object>();
                foreach (var info in ods.SubItems)
                {
                    var elm = new SubItemType
                    {
                        SubIdx = info.Value.SubIndex != null ? info.Value.SubIndex.Value.ToString() : null,
                        Name = info.Value.Name,
                        Type = info.Value.TypeName,
                        BitSize = (int)info.Value.BitSize,
                        BitOffs = (int)info.Value.BitOffs,
                        Flags = ToSubItemTypeFlags(info.Value.Flags)
                    };
                    folder.Add(elm);
                }
                xsd.Items = folder.ToArray();
            }

            return  xsd;
        }

        /// <summary>
        /// Rebuilds localized text from XML name elements by calling Set once per element, passing
        /// its value and language id. Null and empty arrays both give null, so an EcEsiText with no
        /// languages becomes an empty array in ToNameTypes and then null on the way back.
        /// </summary>
        private static EcEsiText ToEsiText(NameType[] xsds)
        {
            if (xsds == null || xsds.Length < 1)
            {
                return null;
            }
            var dsc = new EcEsiText();
            foreach (var xsd in xsds)
            {
                dsc.Set(xsd.Value, xsd.LcId);
            }
            return dsc;
        }

        /// <summary>
        /// Reverse of ToEsiText: one NameType per language, in the order Languages yields them,
        /// with the language id written as text. Null gives null, while a text with no languages
        /// gives an empty array, not null.
        /// </summary>
        internal static NameType[] ToNameTypes(EcEsiText dsc)
        {
            if (dsc == null)
            {
                return null;
            }
            var xsds = new List<NameType>();
            foreach (var item in dsc.Languages)
            {
                var xsd = new NameType
                {
                    LcId = item.LcId.ToString(),
                    Value = item.Text,
                };
                xsds.Add(xsd);
            }
            return xsds.ToArray();
        }

        /// <summary>
        /// Returns the same array instance when the object is a byte[]. Any other value, including
        /// null, gives null instead of throwing.
        /// </summary>
        private static byte[] AsByteArray(object xsd)
        {
            if (xsd is byte[])
            {
                return (byte[])xsd;
            }
            return null;
        }

        #endregion object dictionary


        #region devicetype

        /// <summary>
        /// Maps the XML revision check attribute to the descriptor enum. Every listed value has its
        /// own counterpart, and any other value, including NONE, falls to ENone.
        /// </summary>
        internal static EcEsiVersionCheckType ToVersionCheckType(DeviceTypeTypeCheckRevisionNo xsd)
        {
            switch (xsd)
            {
                case DeviceTypeTypeCheckRevisionNo.EQ:
                {
                    return EcEsiVersionCheckType.EEq;
                }
                case DeviceTypeTypeCheckRevisionNo.HW_EQ:
                {
                    return EcEsiVersionCheckType.EHwEq;
                }
                case DeviceTypeTypeCheckRevisionNo.LW_EQ:
                {
                    return EcEsiVersionCheckType.ELwEq;
                }
                case DeviceTypeTypeCheckRevisionNo.EQ_OR_G:
                {
                    return EcEsiVersionCheckType.EEqOrG;
                }
                case DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G:
                {
                    return EcEsiVersionCheckType.ELwEqHwEqOrG;
                }
                case DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G:
                {
                    return EcEsiVersionCheckType.EHwEqLwEqOrG;
                }
                default:
                {
                    return EcEsiVersionCheckType.ENone;
                }
            }
        }

        /// <summary>
        /// Inverse of ToVersionCheckType. ENone and any unlisted value become NONE, so the six
        /// named checks survive a round trip unchanged.
        /// </summary>
        internal static DeviceTypeTypeCheckRevisionNo ToRevisionNo(EcEsiVersionCheckType dsc)
        {
            switch (dsc)
            {
                case EcEsiVersionCheckType.EEq:
                {
                    return DeviceTypeTypeCheckRevisionNo.EQ;
                }
                case EcEsiVersionCheckType.EHwEq:
                {
                    return DeviceTypeTypeCheckRevisionNo.HW_EQ;
                }
                case EcEsiVersionCheckType.ELwEq:
                {
                    return DeviceTypeTypeCheckRevisionNo.LW_EQ;
                }
                case EcEsiVersionCheckType.EEqOrG:
                {
                    return DeviceTypeTypeCheckRevisionNo.EQ_OR_G;
                }
                case EcEsiVersionCheckType.ELwEqHwEqOrG:
                {
                    return DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G;
                }
                case EcEsiVersionCheckType.EHwEqLwEqOrG:
                {
                    return DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G;
                }
                default:
                {
                    return DeviceTypeTypeCheckRevisionNo.NONE;
                }
            }
        }


        #endregion devicetype


        #region Fmmu & SyncManager
        /// <summary>
        /// Gives the XML text for an FMMU type. EUndefined and any unlisted value get the
        /// GetString883 text. ParseFmmuType does not recognize that text, so it maps back to
        /// EUndefined.
        /// </summary>
        internal static String GetFmmuTypeName(EcEsiFmmuType dsc)
        {
            switch (dsc)
            {
            case EcEsiFmmuType.EOutputs:
                {
                    return StringTable.GetString880();
                }
            case EcEsiFmmuType.EInputs:
                {
                    return StringTable.GetString881();
                }
            case EcEsiFmmuType.EMboxstate:
                {
                    return StringTable.GetString882();
                }
            default:
                {
                    return StringTable.GetString883();
                }
            }
        }

        /// <summary>
        /// String == is an ordinal, case-sensitive comparison, so only exact matches of the table
        /// entries are recognized. Null, other spellings and unknown text all give EUndefined.
        /// </summary>
        private static EcEsiFmmuType ParseFmmuType(string xsd)
        {
            if (xsd == StringTable.GetString880())
            {
                return EcEsiFmmuType.EOutputs;
            }
            if (xsd == StringTable.GetString881())
            {
                return EcEsiFmmuType.EInputs;
            }
            if (xsd == StringTable.GetString882())
            {
                return EcEsiFmmuType.EMboxstate;
            }
            return EcEsiFmmuType.EUndefined;
        }

        /// <summary>
        /// SyncManager outputs and inputs reuse the same StringTable entries (880, 881) as the FMMU
        /// outputs and inputs, while the mailbox directions have their own entries. The default
        /// matches the FMMU fallback text.
        /// </summary>
        internal static String GetSyncManagerTypeName(EcEsiSyncManagerType dsc)
        {
            switch (dsc)
            {
            case EcEsiSyncManagerType.EMboxOut:
                {
                    return StringTable.GetString884();
                }
            case EcEsiSyncManagerType.EMboxIn:
                {
                    return StringTable.GetString885();
                }
            case EcEsiSyncManagerType.EOutputs:
                {
                    return StringTable.GetString880();
                }
            case EcEsiSyncManagerType.EInputs:
                {
                    return StringTable.GetString881();
                }
            default:
                {
                    return StringTable.GetString883();
                }
            }
        }

        /// <summary>
        /// Checks the strings in the same order GetSyncManagerTypeName uses. Any unmatched text,
        /// including the fallback text from GetString883, becomes EUndefined.
        /// </summary>
        private static EcEsiSyncManagerType ParseSyncManagerType(string xsd)
        {
            if (xsd == StringTable.GetString884())
            {
                return EcEsiSyncManagerType.EMboxOut;
            }
            if (xsd == StringTable.GetString885())
            {
                return EcEsiSyncManagerType.EMboxIn;
            }
            if (xsd == StringTable.GetString880())
            {
                return EcEsiSyncManagerType.EOutputs;
            }
            if (xsd == StringTable.GetString881())
            {
                return EcEsiSyncManagerType.EInputs;
            }
            return EcEsiSyncManagerType.EUndefined;
        }
        #endregion Fmmu & SyncManager


        #region Pdo

        /// <summary>
        /// Writes a PDO descriptor as a PdoType. For each nullable field, the *Specified flag is
        /// set from HasValue and the value falls back to false or 0 when absent, so an unset field
        /// is left out of the XML, not written as a default.
        /// </summary>
        private static PdoType ToPdoType(EcEsiInfoPdo dsc)
        {
            var xsd = new PdoType
            {
                Name = ToNameTypes(dsc.Name),
                FixedSpecified = dsc.Fixed.HasValue,
                Fixed = dsc.Fixed.HasValue ? dsc.Fixed.Value : false,
                MandatorySpecified = dsc.Mandatory.HasValue,
                Mandatory = dsc.Mandatory.HasValue ? dsc.Mandatory.Value : false,
                VirtualSpecified = dsc.Virtual.HasValue,
                Virtual = dsc.Virtual.HasValue ? dsc.Virtual.Value : false,
                SmSpecified = dsc.Sm.HasValue,
                Sm = dsc.Sm.HasValue ? (int)dsc.Sm.Value : 0,
                SuSpecified = dsc.Su.HasValue,
                Su = dsc.Su.HasValue ? (int)dsc.Su.Value : 0,
                Index = new PdoTypeIndex
                {
                    Value = EcXmlUtility.ToHexDec(dsc.Index),
                    DependOnSlotSpecified = dsc.DependOnSlot,
                    DependOnSlot = dsc.DependOnSlot,
                    DependOnSlotGroupSpecified = dsc.DependOnSlotGroup,
                    DependOnSlotGroup = dsc.DependOnSlotGroup
                },
                Entry = dsc.PdoEntries.Select(ToPdoTypeEntry).ToArray(),
                OverwrittenByModuleSpecified = dsc.OverwrittenByModule,
                OverwrittenByModule = dsc.OverwrittenByModule,
                SRA_Parameter = dsc.SraParameter.HasValue ? dsc.SraParameter.Value : false,
                SRA_ParameterSpecified = dsc.SraParameter.HasValue,
                SafetyPdoType = ((dsc.SafetyPdoType != EcEsiSafetyPdoType.EFSoeNone) ? EcEsiSafetyPdoTypeHelper.GetName(dsc.SafetyPdoType) : null),
                SafetyConnNumber = dsc.SafetyConnNumber.HasValue ? dsc.SafetyConnNumber.Value : 0,
                SafetyConnNumberSpecified = dsc.SafetyConnNumber.HasValue,
                Exclude = ToXsdDevicesPdoExclude(dsc.Exclude),
                OSFac = dsc.OsFac.HasValue ? dsc.OsFac.Value : 0,
                OSFacSpecified = dsc.OsFac.HasValue,
                ExcludedSm = dsc.ExcludedSm != null ? dsc.ExcludedSm.Select(e => (int)e).ToArray() : null,
                OSIndexInc = dsc.OsIndexInc.HasValue ? dsc.OsIndexInc.Value : 0,
                OSIndexIncSpecified = dsc.OsIndexInc.HasValue
            };
            return  xsd;
        }

        /// <summary>
        /// Null input gives null, so no Exclude elements are written. Each exclude keeps its slot
        /// flags with the same true-only Specified rule as the PDO index.
        /// </summary>
        private static PdoTypeExclude[] ToXsdDevicesPdoExclude(List<EcEsiInfoPdoExclude> dsc)
        {
            if (dsc == null)
            {
                return null;
            }
            var xsa = new List<PdoTypeExclude>();
            foreach (var dse in dsc)
            {
                var xse = new PdoTypeExclude
                {
                    DependOnSlotSpecified = dse.DependOnSlot,
                    DependOnSlot = dse.DependOnSlot,
                    DependOnSlotGroupSpecified = dse.DependOnSlotGroup,
                    DependOnSlotGroup = dse.DependOnSlotGroup,
                    Value = EcXmlUtility.ToHexDec(dse.Index)
                };
                xsa.Add(xse);
            }
            return xsa.ToArray();
        }

        /// <summary>
        /// Unlike its counterpart, a missing Exclude array gives an empty list, not null, so
        /// callers of ToInfoPdo never get a null Exclude. A slot flag counts as set only if it is
        /// both specified and true.
        /// </summary>
        private static List<EcEsiInfoPdoExclude> ToInfoPdoExcludes(PdoTypeExclude[] xsa)
        {
            if (xsa == null)
            {
                return new List<EcEsiInfoPdoExclude>();
            }
            var dsc = new List<EcEsiInfoPdoExclude>();
            foreach (var xse in xsa)
            {
                var dse = new EcEsiInfoPdoExclude
                {
                    DependOnSlot = xse.DependOnSlotSpecified && xse.DependOnSlot,
                    DependOnSlotGroup = xse.DependOnSlotGroupSpecified && xse.DependOnSlotGroup,
                    Index = EcXmlUtility.ParseHexUInt32(xse.Value)
                };
                dsc.Add(dse);
            }
            return dsc;
        }

        /// <summary>
        /// Writes a PDO entry. The index and slot flags follow the same scheme as the PDO index. A
        /// null Subindex leaves SubIndex null, and a set one is written with uint ToString.
        /// </summary>
        private static PdoTypeEntry ToPdoTypeEntry(EcEsiInfoPdoEntry dsc)
        {
            var xse = new PdoTypeEntry
            {
                FixedSpecified = dsc.Fixed.HasValue,
                Fixed = dsc.Fixed.HasValue ? dsc.Fixed.Value : false,
                Name = ToNameTypes(dsc.Name),
                Index = new EntryTypeIndex
                {
                    Value = EcXmlUtility.ToHexDec(dsc.Index),
                    DependOnSlotSpecified = dsc.DependOnSlot,
                    DependOnSlot = dsc.DependOnSlot,
                    DependOnSlotGroupSpecified = dsc.DependOnSlotGroup,
                    DependOnSlotGroup = dsc.DependOnSlotGroup
                },
                SubIndex = dsc.Subindex != null ? dsc.Subindex.Value.ToString() : null,
                BitLen = (int) dsc.BitLen,
                Comment = dsc.Comment
            };
            // The DataType element is built only when Datatype has text. Without it, DScale and
            // SwapData are dropped even if they are set.
            if (!string.IsNullOrEmpty(dsc.Datatype))
            {
                xse.DataType = new EntryTypeDataType
                {
                    Value = dsc.Datatype,
                    DScaleSpecified = (dsc.DScale != null),
                    DScale = EnumXmlHelper<EntryTypeDataTypeDScale>.ParseFromXmlName(dsc.DScale),
                    SwapDataSpecified = dsc.SwapData != EcEsiPdoEntrySwapDataType.ENoSwap,
                    SwapData = ToGeneratedSwapData(dsc.SwapData)
                };
            }
            return xse;
        }

        /// <summary>
        /// Maps the three swap modes to their generated counterparts. The default branch covers
        /// ENoSwap, whose value is paired with SwapDataSpecified=false in ToPdoTypeEntry.
        /// </summary>
        private static EntryTypeDataTypeSwapData ToGeneratedSwapData(EcEsiPdoEntrySwapDataType dsc)
        {
            switch (dsc)
            {
                case EcEsiPdoEntrySwapDataType.ESwapHbLb:
                {
                    return EntryTypeDataTypeSwapData.Swap_HB_LB;
                }
                case EcEsiPdoEntrySwapDataType.ESwapHwLw:
                {
                    return EntryTypeDataTypeSwapData.Swap_HW_LW;
                }
                case EcEsiPdoEntrySwapDataType.ESwapBoth:
                {
                    return EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW;
                }
                default:
                {
                    return EntryTypeDataTypeSwapData.Swap_HB_LB;
                }
            }
        }

        /// <summary>
        /// Reads a PdoType back into a descriptor of the given PDO type. Unspecified optional
        /// values become null, a missing Index element gives index 0 and both slot flags false, and
        /// missing Exclude or ExcludedSm arrays give empty lists.
        /// </summary>
        private static EcEsiInfoPdo ToInfoPdo(PdoType xsd, EcEsiPdoType type)
        {
            var dsc = new EcEsiInfoPdo(type)
            { 
                Name = ToEsiText(xsd.Name),
                Fixed = xsd.FixedSpecified ? (bool?)xsd.Fixed : null,
                Mandatory = xsd.MandatorySpecified ? (bool?)xsd.Mandatory : null,
                Virtual = xsd.VirtualSpecified ? (bool?)xsd.Virtual : null,
                Sm = xsd.SmSpecified ? (uint?)xsd.Sm : null,
                Su = xsd.SuSpecified ? (uint?)xsd.Su : null,
                Index = xsd.Index != null ? EcXmlUtility.ParseHexUInt32(xsd.Index.Value) : 0,
                DependOnSlot = (xsd.Index != null) && xsd.Index.DependOnSlotSpecified && xsd.Index.DependOnSlot,
                DependOnSlotGroup = (xsd.Index != null) && xsd.Index.DependOnSlotGroupSpecified && xsd.Index.DependOnSlotGroup,
                OverwrittenByModule = (xsd.OverwrittenByModuleSpecified && xsd.OverwrittenByModule),
                SraParameter = xsd.SRA_ParameterSpecified ? (bool?)xsd.SRA_Parameter : null,
                SafetyPdoType = EcEsiSafetyPdoTypeHelper.Parse(EcEsiSafetyPdoType.EFSoeNone, xsd.SafetyPdoType),
                SafetyConnNumber = xsd.SafetyConnNumberSpecified ? (int?)xsd.SafetyConnNumber : null,
                Exclude = ToInfoPdoExcludes(xsd.Exclude),
                OsFac = xsd.OSFacSpecified ? (int?)xsd.OSFac : null,
                ExcludedSm = xsd.ExcludedSm != null ? xsd.ExcludedSm.Select(e => (uint)e).ToList() : new List<uint>(),
                OsIndexInc = xsd.OSIndexIncSpecified ? (int?)xsd.OSIndexInc : null
            };
            // PdoEntries is replaced only when Entry elements exist. Otherwise it keeps whatever
            // the EcEsiInfoPdo constructor set.
            if (xsd.Entry != null)
            {
                dsc.PdoEntries = xsd.Entry.Select(ToInfoPdoEntry).ToList();
            }
            return  dsc;
        }

        /// <summary>
        /// Inverse of ToPdoTypeEntry. The sub index text is read with ParseHexUInt32. DScale is
        /// turned back into its XML name only when specified. An unspecified SwapData becomes the
        /// enum's zero value.
        /// </summary>
        private static EcEsiInfoPdoEntry ToInfoPdoEntry(PdoTypeEntry xsd)
        {
            var dsc = new EcEsiInfoPdoEntry
            {
                Fixed = xsd.FixedSpecified ? (bool?)xsd.Fixed : null,
                Name = ToEsiText(xsd.Name),
                Index = xsd.Index != null ? EcXmlUtility.ParseHexUInt32(xsd.Index.Value) : 0,
                DependOnSlot = (xsd.Index != null) && xsd.Index.DependOnSlotSpecified && xsd.Index.DependOnSlot,
                DependOnSlotGroup = (xsd.Index != null) && xsd.Index.DependOnSlotGroupSpecified && xsd.Index.DependOnSlotGroup,
                Subindex = xsd.SubIndex != null ? (uint?)EcXmlUtility.ParseHexUInt32(xsd.SubIndex) : null,
                BitLen = (uint) xsd.BitLen,
                Datatype = (xsd.DataType != null) ? xsd.DataType.Value : null,
                DScale = (xsd.DataType != null && xsd.DataType.DScaleSpecified) ? EnumXmlHelper<EntryTypeDataTypeDScale>.GetXmlName(xsd.DataType.DScale) : null,
                SwapData = ((xsd.DataType != null && xsd.DataType.SwapDataSpecified) ? ToEsiSwapData(xsd.DataType.SwapData) : 0),
                Comment = xsd.Comment
            };
            return dsc;
        }

        /// <summary>
        /// Maps generated swap modes back to the descriptor enum. Any value outside the three known
        /// ones gives ENoSwap.
        /// </summary>
        private static EcEsiPdoEntrySwapDataType ToEsiSwapData(EntryTypeDataTypeSwapData xsd)
        {
            switch (xsd)
            {
                case EntryTypeDataTypeSwapData.Swap_HB_LB:
                {
                    return EcEsiPdoEntrySwapDataType.ESwapHbLb;
                }
                case EntryTypeDataTypeSwapData.Swap_HW_LW:
                {
                    return EcEsiPdoEntrySwapDataType.ESwapHwLw;
                }
                case EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW:
                {
                    return EcEsiPdoEntrySwapDataType.ESwapBoth;
                }
                default:
                {
                    return EcEsiPdoEntrySwapDataType.ENoSwap;
                }
            }
        }

        #endregion Pdo


        #region DictionaryType

        /// <summary>
        /// The profile number's helper name is parsed as a decimal integer, and int.Parse throws
        /// FormatException if that name is not numeric.
        /// </summary>
        private static int ProfileNoToInt(EcEsiInfoProfileNo dsc)
        {
            return int.Parse(EcEsiInfoProfileNoHelper.GetName(dsc));
        }

        /// <summary>
        /// Turns the number into decimal text and passes it to the helper parser together with
        /// ENoProfile.
        /// </summary>
        private static EcEsiInfoProfileNo IntToProfileNo(int xsd)
        {
            return EcEsiInfoProfileNoHelper.Parse(EcEsiInfoProfileNo.ENoProfile, xsd.ToString());
        }
        #endregion DictionaryType


        #region Additional DataType

        /// <summary>
        /// Writes data type properties, keeping only the first language that Desc yields. For
        /// example, a description with two languages writes just the first. The input list must not
        /// be null, because foreach would throw. An empty list gives null, so no property elements
        /// are written.
        /// </summary>
        private static PropertyType[] ToXsdOdDataProperties(List<EcEsiInfoOdProperty> dsc)
        {
            var xsds = new List<PropertyType>();
            foreach (var item in dsc)
            {
                var descs = ToNameTypes(item.Desc);
                var xsd = new PropertyType
                {
                    Value = item.Value,
                    Desc = (descs != null && descs.Length > 0) ? descs[0] : null,
                    Name = item.Name
                };
                xsds.Add(xsd);
            }

            return xsds.Count <= 0 ? null : xsds.ToArray();
        }

        /// <summary>
        /// Null gives an empty list. Each single Desc element is wrapped in a one-element array, so
        /// the rebuilt text has at most one language.
        /// </summary>
        private static List<EcEsiInfoOdProperty> ToOdProperties(PropertyType[] xsds)
        {
            var dscs = new List<EcEsiInfoOdProperty>();
            if (xsds == null)
            {
                return dscs;
            }

            foreach (var item in xsds)
            {
                var text = (item.Desc != null) ? ToEsiText(new NameType[] { item.Desc }) : null;
                var dsc = new EcEsiInfoOdProperty
                {
                    Value = item.Value,
                    Desc = text,
                    Name = item.Name
                };
                dscs.Add(dsc);
            }
            return dscs;
        }

        #endregion Additional  DataType
        #endregion helpers
    }
}
