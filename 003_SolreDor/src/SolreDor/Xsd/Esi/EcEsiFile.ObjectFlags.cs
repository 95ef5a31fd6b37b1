/*
 * Converts object-dictionary entries and their access flags between the in-memory EcEsi model and
 * the generated XML-serializable types, in both directions. Reading walks the generated choice
 * arrays and recurses into sub items. Writing rebuilds those arrays in a fixed order. The flag
 * converters turn nullable model fields into the value-plus-Specified pairs used by the XML types,
 * and turn those pairs back into nullable fields. Several XML spellings of a PDO or safety mapping
 * fold into one model value, so writing a file back picks a single spelling per value and may not
 * repeat the original text.
 */
namespace SolreDor.Xsd.Esi {
	using System;
	using System.Xml.XPath;
	using SolreDor.Xml.Esi;
	using SolreDor.Xsd.Generated;
	using System.Collections.Generic;
	using System.Linq;

	public partial class EcEsiFile {
		/// <summary>
		/// Items and ItemsElementName are parallel arrays: entry i of ItemsElementName says which
		/// XML element Items[i] came from, and that decides how Items[i] is cast or parsed.
		/// ItemsElementName must be at least as long as Items, or the indexing throws.
		/// </summary>
		private EcEsiInfoOdObjectInfo ToEcObjectInfo(ObjectInfoType data) {
			EcEsiInfoOdObjectInfo objectInfo = new EcEsiInfoOdObjectInfo() {
				DisplayName = data.DisplayName,
				Unit = EcXmlUtility.ParseHexUInt32B(data.Unit, null, null),
			};

			// With no Items, every optional field stays unset and SubItems stays empty.
			if (data.Items != null) {
				for (Int32 i = 0; i < data.Items.Length; i++) {
					ItemsChoiceType1 itemsChoiceType1 = data.ItemsElementName[i];
					// If a kind appears more than once, the last one wins, because each case
					// overwrites its field. Sub items are the exception and accumulate. Kinds with
					// no case here are ignored.
					switch (itemsChoiceType1) {
						case ItemsChoiceType1.DefaultData:
							// The Data kinds must already be byte arrays. Any other object type
							// throws InvalidCastException here.
							objectInfo.DefaultData = (Byte[])data.Items[i];
							break;
						case ItemsChoiceType1.DefaultString:
							objectInfo.DefaultString = data.Items[i].ToString();
							break;
						case ItemsChoiceType1.DefaultValue:
							// The Value kinds arrive as objects, so they go through ToString
							// before ParseHexUInt64. Both the serialization info and the navigator
							// arguments are passed as null.
							objectInfo.DefaultValue = EcXmlUtility.ParseHexUInt64(data.Items[i].ToString(), (IEcSerializationInfo)null, (XPathNavigator)null);
							break;
						case ItemsChoiceType1.MaxData:
							objectInfo.MaxData = (Byte[])data.Items[i];
							break;
						case ItemsChoiceType1.MaxValue:
							objectInfo.MaxValue = EcXmlUtility.ParseHexUInt64(data.Items[i].ToString(), (IEcSerializationInfo)null, (XPathNavigator)null);
							break;
						case ItemsChoiceType1.MinData:
							objectInfo.MinData = (Byte[])data.Items[i];
							break;
						case ItemsChoiceType1.MinValue:
							objectInfo.MinValue = EcXmlUtility.ParseHexUInt64(data.Items[i].ToString(), (IEcSerializationInfo)null, (XPathNavigator)null);
							break;
						case ItemsChoiceType1.SubItem:
							// The as-cast means an item tagged SubItem that is not an
							// ObjectInfoTypeSubItem is skipped silently instead of throwing.
							ObjectInfoTypeSubItem subItemData = data.Items[i] as ObjectInfoTypeSubItem;
							if (subItemData != null) {
								// Each sub item is given its parent objectInfo. Its Info is
								// converted recursively, so the nesting depth follows the XML
								// exactly.
								EcEsiInfoOdSubItem subItemInfo = new EcEsiInfoOdSubItem(objectInfo) {
									Name = subItemData.Name,
									Info = this.ToEcObjectInfo(subItemData.Info),
								};
								objectInfo.SubItems.Add(subItemInfo);
							}
							break;
					}
				}
			}
			return objectInfo;
		}

		/// <summary>
		/// This is the inverse of ToEcObjectInfo. The two lists grow in lockstep so that index i of
		/// each still pairs up. The output order is fixed: DefaultString, MinData, MaxData,
		/// DefaultData, MinValue, MaxValue, DefaultValue, then sub items. Reading a file and
		/// writing it back can therefore reorder elements. For example, a model holding only
		/// DefaultString "x" and MinValue 5 yields ItemsElementName [DefaultString, MinValue] and
		/// Items ["x", ToHexDec(5)].
		/// </summary>
		private static ObjectInfoType ToObjectInfoType(EcEsiInfoOdObjectInfo objectInfo) {
			ObjectInfoType objectInfoData = new ObjectInfoType() {
				DisplayName = objectInfo.DisplayName,
				Unit = objectInfo.Unit == null ? null : objectInfo.Unit.ToString(),
			};

			List<ItemsChoiceType1> itemsChoiceTypeList = new List<ItemsChoiceType1>();
			List<Object> itemsList = new List<object>();

			if (objectInfo.DefaultString != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.DefaultString);
				itemsList.Add(objectInfo.DefaultString);
			}
			if (objectInfo.MinData != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.MinData);
				itemsList.Add(objectInfo.MinData);
			}
			if (objectInfo.MaxData != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.MaxData);
				itemsList.Add(objectInfo.MaxData);
			}
			if (objectInfo.DefaultData != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.DefaultData);
				itemsList.Add(objectInfo.DefaultData);
			}
			// The numeric values are written as text via ToHexDec, matching the
			// ToString-then-parse path used when reading.
			if (objectInfo.MinValue != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.MinValue);
				itemsList.Add(EcXmlUtility.ToHexDec(objectInfo.MinValue.Value));
			}
			if (objectInfo.MaxValue != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.MaxValue);
				itemsList.Add(EcXmlUtility.ToHexDec(objectInfo.MaxValue.Value));
			}
			if (objectInfo.DefaultValue != null) {
				itemsChoiceTypeList.Add(ItemsChoiceType1.DefaultValue);
				itemsList.Add(EcXmlUtility.ToHexDec(objectInfo.DefaultValue.Value));
			}
			// SubItems is enumerated without a null check, so the model must supply a collection,
			// even an empty one. Each sub item recurses through this same method.
			foreach (EcEsiInfoOdSubItem subItemInfo in objectInfo.SubItems) {
				ObjectInfoTypeSubItem subItemData = new ObjectInfoTypeSubItem() {
					Name = subItemInfo.Name,
					Info = ToObjectInfoType(subItemInfo.Info),
				};
				itemsChoiceTypeList.Add(ItemsChoiceType1.SubItem);
				itemsList.Add(subItemData);
			}

			// Empty lists still produce zero-length arrays, never null.
			objectInfoData.Items = itemsList.ToArray();
			objectInfoData.ItemsElementName = itemsChoiceTypeList.ToArray();
			return objectInfoData;
		}

		/// <summary>
		/// The Specified booleans tell XmlSerializer whether to emit the paired value-type field. A
		/// mapping that is null or ENone is therefore left out of the output, even though a
		/// fallback value is still stored. Read or write restrictions equal to 0 are likewise not
		/// emitted. Backup and Setting are written as 1 or 0 from the nullable booleans.
		/// </summary>
		private static ObjectTypeFlags ToObjectTypeFlags(EcEsiInfoOdFlags flagData) {
			if (flagData == null) {
				return null;
			}
			ObjectTypeFlags result = new ObjectTypeFlags() {
				Access = flagData.Access == null ? null : new ObjectTypeFlagsAccess() {
					Value = AccessFlagsToString(flagData.Access.AccessFlags),
					ReadRestrictionsSpecified = flagData.Access.ReadRestrictions != 0,
					ReadRestrictions = EsiRestrictionsToReadRestrictions(flagData.Access.ReadRestrictions),
					WriteRestrictionsSpecified = flagData.Access.WriteRestrictions != 0,
					WriteRestrictions = EsiRestrictionsToWriteRestrictions(flagData.Access.WriteRestrictions),
				},

				Attribute = flagData.Attribute == null ? null : flagData.Attribute.ToString(),
				Category = EsiCategoryToObjectFlags(flagData.Category),
				CategorySpecified = flagData.Category != null,
				PdoMapping = EsiCategoryToObjectFlags(flagData.PdoMapping),
				PdoMappingSpecified = flagData.PdoMapping != null && flagData.PdoMapping != EcEsiInfoOdPdoMapping.ENone,
				SafetyMapping = EsiCategoryToObjectFlags(flagData.SafetyMapping),
				SafetyMappingSpecified = flagData.SafetyMapping != null && flagData.SafetyMapping != EcEsiInfoOdSafetyMapping.ENone,
				Backup = flagData.Backup == null ? 0 : Convert.ToInt32(flagData.Backup.Value),
				BackupSpecified = flagData.Backup != null,
				SdoAccess = EsiCategoryToObjectFlags(flagData.SdoAccess),
				SdoAccessSpecified = flagData.SdoAccess != null,
				Setting = flagData.Setting == null ? 0 : Convert.ToInt32(flagData.Setting.Value),
				SettingSpecified = flagData.Setting != null,
			};
			return result;
		}

		/// <summary>
		/// The sub-item counterpart of ToObjectTypeFlags. The sub-item XML type has no SdoAccess,
		/// so that model field is dropped. Access is attached after construction, with the same
		/// restriction rules as for objects.
		/// </summary>
		private static SubItemTypeFlags ToSubItemTypeFlags(EcEsiInfoOdFlags flagData) {
			if (flagData == null) {
				return null;
			}
			SubItemTypeFlags result = new SubItemTypeFlags() {
				Attribute = flagData.Attribute == null ? null : flagData.Attribute.ToString(),
				Category = EsiCategoryToSubItemFlags(flagData.Category),
				CategorySpecified = flagData.Category != null,
				PdoMapping = EsiCategoryToSubItemFlags(flagData.PdoMapping),
				PdoMappingSpecified = flagData.PdoMapping != null && flagData.PdoMapping != EcEsiInfoOdPdoMapping.ENone,
				SafetyMapping = EsiCategoryToSubItemFlags(flagData.SafetyMapping),
				SafetyMappingSpecified = flagData.SafetyMapping != null && flagData.SafetyMapping != EcEsiInfoOdSafetyMapping.ENone,
				Backup = flagData.Backup == null ? 0 : Convert.ToInt32(flagData.Backup.Value),
				BackupSpecified = flagData.Backup != null,
				Setting = flagData.Setting == null ? 0 : Convert.ToInt32(flagData.Setting.Value),
				SettingSpecified = flagData.Setting != null,
			};
			if (flagData.Access != null) {
				result.Access = new SubItemTypeFlagsAccess() {
					Value = AccessFlagsToString(flagData.Access.AccessFlags),
					ReadRestrictionsSpecified = flagData.Access.ReadRestrictions != 0,
					ReadRestrictions = EsiRestrictionsToReadRestrictions(flagData.Access.ReadRestrictions),
					WriteRestrictionsSpecified = flagData.Access.WriteRestrictions != 0,
					WriteRestrictions = EsiRestrictionsToWriteRestrictions(flagData.Access.WriteRestrictions),
				};
			}
			return result;
		}

		/// <summary>
		/// When a Specified flag is false, the paired value field is ignored and the model gets
		/// null. A missing Access element gives a null Access. An Access element whose restrictions
		/// are not specified gets ENoRestrictions. Any nonzero Backup or Setting becomes true.
		/// </summary>
		private EcEsiInfoOdFlags ToEcFlags(ObjectTypeFlags flagData) {
			if (flagData == null) {
				return null;
			}
			EcEsiInfoOdFlags result = new EcEsiInfoOdFlags() {
				Category = flagData.CategorySpecified ? ObjectCategoryToEsi(flagData.Category) : (EcEsiInfoOdCategory?)null,
				PdoMapping = flagData.PdoMappingSpecified ? ToEcPdoMapping(flagData.PdoMapping) : null,
				SafetyMapping = flagData.SafetyMappingSpecified ? ToEcSafetyMapping(flagData.SafetyMapping) : null,
				Backup = flagData.BackupSpecified ? Convert.ToBoolean(flagData.Backup) : (Boolean?)null,
				Setting = flagData.SettingSpecified ? Convert.ToBoolean(flagData.Setting) : (Boolean?)null,
				Attribute = flagData.Attribute == null ? (UInt32?)null : EcXmlUtility.ParseHexUInt32B(flagData.Attribute, null, null),
				SdoAccess = flagData.SdoAccessSpecified ? SdoAccessToEsi(flagData.SdoAccess) : (EcEsiInfoOdSdoAccess?)null,
			};
			if (flagData.Access != null) {
				result.Access = new EcEsiInfoOdAccess() {
					AccessFlags = StringToAccessFlags(flagData.Access.Value),
					ReadRestrictions = flagData.Access.ReadRestrictionsSpecified ? ReadRestrictionsToEsi(flagData.Access.ReadRestrictions) : EcEsiInfoOdAccessRestrictions.ENoRestrictions,
					WriteRestrictions = flagData.Access.WriteRestrictionsSpecified ? WriteRestrictionsToEsi(flagData.Access.WriteRestrictions) : EcEsiInfoOdAccessRestrictions.ENoRestrictions,
				};
			}
			return result;
		}

		/// <summary>
		/// Mirrors ToEcFlags for sub items. There is no SdoAccess in the sub-item XML, so the
		/// result's SdoAccess is left at its default.
		/// </summary>
		private EcEsiInfoOdFlags ToEcFlagsFromSubItem(SubItemTypeFlags flagData) {
			if (flagData == null) {
				return null;
			}
			EcEsiInfoOdFlags result = new EcEsiInfoOdFlags() {
				Category = flagData.CategorySpecified ? SubItemCategoryToEsi(flagData.Category) : (EcEsiInfoOdCategory?)null,
				PdoMapping = flagData.PdoMappingSpecified ? ToEcPdoMappingFromSubItem(flagData.PdoMapping) : null,
				SafetyMapping = flagData.SafetyMappingSpecified ? SubItemSafetyToEsi(flagData.SafetyMapping) : (EcEsiInfoOdSafetyMapping?)null,
				Backup = flagData.BackupSpecified ? Convert.ToBoolean(flagData.Backup) : (Boolean?)null,
				Setting = flagData.SettingSpecified ? Convert.ToBoolean(flagData.Setting) : (Boolean?)null,
				Attribute = flagData.Attribute == null ? (UInt32?)null : EcXmlUtility.ParseHexUInt32B(flagData.Attribute, null, null),
			};
			if (flagData.Access != null) {
				result.Access = new EcEsiInfoOdAccess() {
					AccessFlags = StringToAccessFlags(flagData.Access.Value),
					ReadRestrictions = flagData.Access.ReadRestrictionsSpecified ? ReadRestrictionsToEsi(flagData.Access.ReadRestrictions) : EcEsiInfoOdAccessRestrictions.ENoRestrictions,
					WriteRestrictions = flagData.Access.WriteRestrictionsSpecified ? WriteRestrictionsToEsi(flagData.Access.WriteRestrictions) : EcEsiInfoOdAccessRestrictions.ENoRestrictions,
				};
			}
			return result;
		}

		/// <summary>
		/// Eight XML spellings fold into three model values, and anything else maps to ENone. The
		/// caller only reaches this when PdoMappingSpecified is true.
		/// </summary>
		private EcEsiInfoOdPdoMapping? ToEcPdoMapping(ObjectTypeFlagsPdoMapping text) {
			switch (text) {
				case ObjectTypeFlagsPdoMapping.Mapping6:
				case ObjectTypeFlagsPdoMapping.Mapping2:
					return EcEsiInfoOdPdoMapping.ERxPdo;
				case ObjectTypeFlagsPdoMapping.Mapping5:
				case ObjectTypeFlagsPdoMapping.Mapping1:
					return EcEsiInfoOdPdoMapping.ETxPdo;
				case ObjectTypeFlagsPdoMapping.Mapping7:
				case ObjectTypeFlagsPdoMapping.Mapping3:
				case ObjectTypeFlagsPdoMapping.Mapping8:
				case ObjectTypeFlagsPdoMapping.Mapping4:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;
				default:
					return EcEsiInfoOdPdoMapping.ENone;
			}
		}

		/// <summary>
		/// Sub-item version: both the letter codes and the Alt spellings fold into the same three
		/// model values.
		/// </summary>
		private EcEsiInfoOdPdoMapping? ToEcPdoMappingFromSubItem(SubItemTypeFlagsPdoMapping text) {
			switch (text) {
				case SubItemTypeFlagsPdoMapping.ReceiveAlt:
				case SubItemTypeFlagsPdoMapping.R:
					return EcEsiInfoOdPdoMapping.ERxPdo;
				case SubItemTypeFlagsPdoMapping.TransmitAlt:
				case SubItemTypeFlagsPdoMapping.T:
					return EcEsiInfoOdPdoMapping.ETxPdo;
				case SubItemTypeFlagsPdoMapping.TransmitReceiveAlt:
				case SubItemTypeFlagsPdoMapping.TR:
				case SubItemTypeFlagsPdoMapping.ReceiveTransmitAlt:
				case SubItemTypeFlagsPdoMapping.RT:
					return EcEsiInfoOdPdoMapping.ETxOrRxPdo;
				default:
					return EcEsiInfoOdPdoMapping.ENone;
			}
		}

		/// <summary>
		/// Writing picks one spelling per model value. So Mapping2 read as ERxPdo is written back
		/// as Mapping6, and Mapping3 is written back as Mapping8. Null and ENone also return
		/// Mapping8, but the callers mark those cases as not specified, so that value is not
		/// emitted.
		/// </summary>
		private static ObjectTypeFlagsPdoMapping EsiCategoryToObjectFlags(EcEsiInfoOdPdoMapping? value) {
			switch (value) {
				case EcEsiInfoOdPdoMapping.ERxPdo:
					return ObjectTypeFlagsPdoMapping.Mapping6;
				case EcEsiInfoOdPdoMapping.ETxPdo:
					return ObjectTypeFlagsPdoMapping.Mapping5;
				case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
					return ObjectTypeFlagsPdoMapping.Mapping8;
				default:
					return ObjectTypeFlagsPdoMapping.Mapping8;
			}
		}

		/// <summary>
		/// Example round trip: RT reads as ETxOrRxPdo and is written back as ReceiveTransmitAlt.
		/// Null and ENone fall to the default, which the callers suppress through
		/// PdoMappingSpecified.
		/// </summary>
		private static SubItemTypeFlagsPdoMapping EsiCategoryToSubItemFlags(EcEsiInfoOdPdoMapping? value) {
			switch (value) {
				case EcEsiInfoOdPdoMapping.ERxPdo:
					return SubItemTypeFlagsPdoMapping.ReceiveAlt;
				case EcEsiInfoOdPdoMapping.ETxPdo:
					return SubItemTypeFlagsPdoMapping.TransmitAlt;
				case EcEsiInfoOdPdoMapping.ETxOrRxPdo:
					return SubItemTypeFlagsPdoMapping.ReceiveTransmitAlt;
				default:
					return SubItemTypeFlagsPdoMapping.ReceiveTransmitAlt;
			}
		}

		/// <summary>
		/// Each On/Off pair collapses to one model value, so the On/Off distinction does not
		/// survive reading. An unmatched value yields ENone, which the writers then treat as not
		/// specified.
		/// </summary>
		private EcEsiInfoOdSafetyMapping? ToEcSafetyMapping(ObjectTypeFlagsSafetyMapping text) {
			switch (text) {
				case ObjectTypeFlagsSafetyMapping.SafetyInputOff:
				case ObjectTypeFlagsSafetyMapping.SafetyInputOn:
					return EcEsiInfoOdSafetyMapping.ESafetyInputs;
				case ObjectTypeFlagsSafetyMapping.SafetyOutputOff:
				case ObjectTypeFlagsSafetyMapping.SafetyOutputOn:
					return EcEsiInfoOdSafetyMapping.ESafetyOutputs;
				case ObjectTypeFlagsSafetyMapping.SafetyIoOff:
				case ObjectTypeFlagsSafetyMapping.SafetyIoOn:
					return EcEsiInfoOdSafetyMapping.ESafetyInputOrOutput;
				case ObjectTypeFlagsSafetyMapping.SafetyPulseOff:
				case ObjectTypeFlagsSafetyMapping.SafetyPulseOn:
					return EcEsiInfoOdSafetyMapping.ESafetyParameterSet;
				default:
					return EcEsiInfoOdSafetyMapping.ENone;
			}
		}
	}
}
