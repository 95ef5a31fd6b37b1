/*
 * Converts the in-memory ESI model (the EcEsi types) to and from the XML-serializable generated
 * types. It covers slots with their module idents or classes, port connectors and EtherCATp port
 * limits, EEPROM contents and categories, and DC operation modes. Each area has a To/From pair. A
 * value that is absent in the model, shown by a null or by uint.MaxValue, becomes a null string or
 * a false Specified flag in the XML objects. Numbers written as strings go through
 * EcXmlUtility.ToHexDec, and are read back through ParseHexUInt32. Choice elements are held as an
 * object array with a matching array of choice enums, and the two are kept aligned index by index.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Linq;
using App.Strings;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;

namespace SolreDor.Xsd.Esi
{
	public partial class EcEsiFile
	{

		#region Add slots

		/// <summary>
		/// Builds one SlotType per slot in list order. Each uint field equal to uint.MaxValue
		/// counts as unset and gives a null attribute, so it is left out of the XML; any other
		/// value is written through ToHexDec.
		/// </summary>
		private SlotType[] ConvertSlotTypes(EcEsiInfoSlotList list)
		{
			var result = new List<SlotType>();
			foreach (EcEsiInfoSlot slot in list.Items)
			{
				// The slot image is always stored under the ImageData16x14 choice, so the Item and
				// ItemElementName pair stay consistent even when the image is null.
				var xmlSlot = new SlotType
				{
					SlotGroup = slot.SlotGroup != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.SlotGroup) : null,
					MinInstances = slot.MinInstances != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.MinInstances) : null,
					MaxInstances = slot.MaxInstances != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.MaxInstances) : null,
					SlotPdoIncrement = slot.SlotPdoIncrement != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.SlotPdoIncrement) : null,
					SlotGroupPdoIncrement = slot.SlotGroupPdoIncrement != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.SlotGroupPdoIncrement) : null,
					SlotIndexIncrement = slot.SlotIndexIncrement != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.SlotIndexIncrement) : null,
					SlotGroupIndexIncrement = slot.SlotGroupIndexIncrement != uint.MaxValue ? EcXmlUtility.ToHexDec(slot.SlotGroupIndexIncrement) : null,
					TreeView = ToSlotTypeTreeView(slot.TreeviewType),
					TreeViewSpecified = slot.TreeviewType != default(EEsiTreeviewType),
					Name = ToNameTypes(slot.Name),
					Item = slot.ImageData16X14,
					ItemElementName = ItemChoiceType4.ImageData16x14
				};

				// Module classes take precedence over module idents. If a slot has both, only the
				// classes are written; if it has neither, Items is left unset.
				if (slot.ModuleClasses.Count > 0)
				{
					xmlSlot.Items = ToModuleClassArray(slot.ModuleClasses);
				}
				else if (slot.ModuleIdents.Count > 0)
				{
					xmlSlot.Items = ToModuleIdentArray(slot.ModuleIdents);
				}

				result.Add(xmlSlot);
			}
		
			return result.ToArray();			
		}

		/// <summary>
		/// Each ident is written through ToHexDec, and its Default flag is written with
		/// bool.ToString, which gives "True" or "False".
		/// </summary>
		private object[] ToModuleIdentArray(List<EcEsiInfoModuleIdent> idents)
		{
			var result = new List<object>();
			foreach (EcEsiInfoModuleIdent ident in idents)
			{
				var xmlIdent = new SlotTypeModuleIdent
				{
					Value = EcXmlUtility.ToHexDec(ident.Ident),
					Default = ident.Default.ToString()					
				};

				result.Add(xmlIdent);
			}

			return result.ToArray();
		}

		/// <summary>
		/// Entries of any other runtime type are skipped, so a mixed Items array can be passed in
		/// and only the SlotTypeModuleIdent entries come back.
		/// </summary>
		private List<EcEsiInfoModuleIdent> FromModuleIdentArray(object[] items)
		{
			List<EcEsiInfoModuleIdent> result = new List<EcEsiInfoModuleIdent>();
			foreach (object subItem in items)
			{
				SlotTypeModuleIdent ident = subItem as SlotTypeModuleIdent;
				if (ident != null)
				{
					EcEsiInfoModuleIdent infoModule = new EcEsiInfoModuleIdent
					{
						Ident = EcXmlUtility.ParseHexUInt32(ident.Value, null, null),
						Default = EcXmlUtility.ParseBoolean(ident.Default)
					};

					result.Add(infoModule);
				}
			}

			return result;
		}

		/// <summary>
		/// VendorId is null when the model's nullable vendor id has no value, so the attribute is
		/// omitted; the image is always tagged as the ImageData16x14 choice.
		/// </summary>
		private object[] ToModuleClassArray(List<EcEsiInfoModuleClass> s)
		{
			var result = new List<object>();
			foreach (EcEsiInfoModuleClass c in s)
			{
				var subItem = new SlotTypeModuleClass
				{
					Name = ToNameTypes(c.Name),
					VendorId = c.VendorId.HasValue ? c.VendorId.Value.ToString() : null,
					Class = c.Class,
					Item = c.ImageData16X14,
					ItemElementName = ItemChoiceType3.ImageData16x14
				};

				result.Add(subItem);
			}
			
			return result.ToArray();
		}

		/// <summary>
		/// Like FromModuleIdentArray, this keeps only SlotTypeModuleClass entries. A missing
		/// VendorId string maps to a null vendor id instead of being parsed.
		/// </summary>
		private List<EcEsiInfoModuleClass> FromModuleClassArray(object[] items)		
		{
			var result = new List<EcEsiInfoModuleClass>();
			foreach (object obj in items)
			{
				SlotTypeModuleClass sc = obj as SlotTypeModuleClass;
				if (sc != null)
				{
					EcEsiInfoModuleClass ecClass = new EcEsiInfoModuleClass
					{
						Name = ToEsiText(sc.Name),
						VendorId = sc.VendorId != null ? (uint?)EcXmlUtility.ParseHexUInt32(sc.VendorId, null, null) : null,
						Class = sc.Class,
						ImageData16X14 = AsByteArray(sc.Item)
					};

					result.Add(ecClass);
				}
			}

			return result;
		}

		/// <summary>
		/// Any enum value not listed here, including values added later, falls back to SLOTGROUP.
		/// </summary>
		private SlotTypeTreeView ToSlotTypeTreeView(EEsiTreeviewType item)
		{
			switch (item)
			{
				case EEsiTreeviewType.EPdo:
					return SlotTypeTreeView.PDO;
				case EEsiTreeviewType.ESlotcompact:
					return SlotTypeTreeView.SLOTCOMPACT;
				case EEsiTreeviewType.ESlot:
					return SlotTypeTreeView.SLOT;
				case EEsiTreeviewType.ESlotgroup:
					return SlotTypeTreeView.SLOTGROUP;
			}

			return SlotTypeTreeView.SLOTGROUP;
		}

		/// <summary>
		/// The reverse mapping also falls back to ESlotgroup, so a round trip through both methods
		/// keeps these four values.
		/// </summary>
		private EEsiTreeviewType ToEsiTreeviewType(SlotTypeTreeView item)
		{
			switch (item)
			{
				case SlotTypeTreeView.PDO:
					return EEsiTreeviewType.EPdo;
				case SlotTypeTreeView.SLOTCOMPACT:
					return EEsiTreeviewType.ESlotcompact;
				case SlotTypeTreeView.SLOT:
					return EEsiTreeviewType.ESlot;
				case SlotTypeTreeView.SLOTGROUP:
					return EEsiTreeviewType.ESlotgroup;
			}

			return EEsiTreeviewType.ESlotgroup;
		}

		/// <summary>
		/// EUndef and any unlisted value map to the fourth string from the table.
		/// </summary>
		private string TransitionTypeToString(EcEsiTransitionType item)
		{
			switch (item)
			{
				case EcEsiTransitionType.EIp:
					return StringTable.GetString874();
				case EcEsiTransitionType.EPs:
					return StringTable.Text460();
				case EcEsiTransitionType.ESo:
					return StringTable.GetString875();
				default:
					return StringTable.GetString876();
			}
		}


		/// <summary>
		/// The comparison is exact and case-sensitive. Any string that matches none of the three
		/// table strings, including null, yields EUndef.
		/// </summary>
		private EcEsiTransitionType ParseTransitionType(string val)
		{
			if (val == StringTable.GetString874())
				return EcEsiTransitionType.EIp;
			if (val == StringTable.Text460())
				return EcEsiTransitionType.EPs;
			if (val == StringTable.GetString875())
				return EcEsiTransitionType.ESo;

			return EcEsiTransitionType.EUndef;
		}

		#endregion

		#region Ports

		/// <summary>
		/// Returns null, not an empty list, when the input is null or empty, so callers must check
		/// for null. Each VendorId is parsed as a hex-or-decimal string.
		/// </summary>
		internal static List<EcEsiInfoSlave.PortConnector> ToPortConnectors(InfoTypePortConnector[] o)
		{
			if (o == null || o.Length == 0)
				return null;
			var result = new List<EcEsiInfoSlave.PortConnector>();
			foreach (InfoTypePortConnector c in o) {
				EcEsiInfoSlave.PortConnector pc = new EcEsiInfoSlave.PortConnector {
					Name = c.Value,
					VendorId = EcXmlUtility.ParseHexUInt32(c.VendorId, null, null)
				};

				result.Add(pc);
			}

			return result;
		}

		/// <summary>
		/// Mirrors ToPortConnectors: an empty or null list gives null, so the XML element is
		/// omitted. The vendor id is written with uint.ToString.
		/// </summary>
		internal static InfoTypePortConnector[] ToInfoPortConnectors(List<EcEsiInfoSlave.PortConnector> o)
		{
			if (o == null || o.Count == 0)
				return null;

			var result = new List<InfoTypePortConnector>();
			foreach (EcEsiInfoSlave.PortConnector c in o) {
				InfoTypePortConnector pc = new InfoTypePortConnector {
					Value = c.Name,
					VendorId = c.VendorId.ToString()
				};
				result.Add(pc);
			}
			return result.ToArray();
		}

		/// <summary>
		/// MaxCurrent is marked as specified only when it is nonzero, so a zero current is left out
		/// of the XML. Resistance is always written. Both double values are narrowed to float.
		/// </summary>
		internal static InfoTypePortEtherCATp PortToEtherCatp(EcEsiInfoSlave.Port o)
		{
			return new InfoTypePortEtherCATp {
				Up = new InfoTypePortEtherCATpUP {
					MaxCurrentSpecified = o.MaxCurrentUp != 0.0,
					MaxCurrent = (float)o.MaxCurrentUp,
					Resistance = (float)o.ResistanceUp
				},
				Us = new InfoTypePortEtherCATpUS {
					MaxCurrentSpecified = o.MaxCurrentUs != 0.0,
					MaxCurrent = (float)o.MaxCurrentUs,
					Resistance = (float)o.ResistanceUs
				}
			};
		}

		/// <summary>
		/// Any string other than the two table strings, null included, yields NONE.
		/// </summary>
		internal static InfoTypePortType ParsePortType(string val)
		{
			if (val == StringTable.GetString877())
				return InfoTypePortType.MII;
			if (val == StringTable.GetString878())
				return InfoTypePortType.EBUS;
			return InfoTypePortType.NONE;
		}

		/// <summary>
		/// NONE and any other value map to a third table string, which ParsePortType maps back to
		/// NONE.
		/// </summary>
		private string PortTypeToString(InfoTypePortType o)
		{
			switch (o)
			{
				case InfoTypePortType.MII:
					return StringTable.GetString877();
				case InfoTypePortType.EBUS:
					return StringTable.GetString878();
				default:
					return StringTable.GetString879();
			}
		}

		/// <summary>
		/// Unlisted load types fall back to ESwRegulator.
		/// </summary>
		private EcEsiInfoSlave.CurrentTypes ToCurrentType(EtherCATPLoadType o)
		{
			switch (o)
			{
				case EtherCATPLoadType.LowDropoutRegulator:
					return EcEsiInfoSlave.CurrentTypes.ELdo;
				case EtherCATPLoadType.Resistor:
					return EcEsiInfoSlave.CurrentTypes.EResistor;
				case EtherCATPLoadType.SwitchingRegulator:
					return EcEsiInfoSlave.CurrentTypes.ESwRegulator;
			}
			return EcEsiInfoSlave.CurrentTypes.ESwRegulator;
		}

		/// <summary>
		/// Unlisted current types fall back to SwitchingRegulator, so this method and ToCurrentType
		/// share the same default.
		/// </summary>
		internal static EtherCATPLoadType ToLoadType(EcEsiInfoSlave.CurrentTypes oType)
		{
			switch (oType) {
				case EcEsiInfoSlave.CurrentTypes.ELdo:
					return EtherCATPLoadType.LowDropoutRegulator;
				case EcEsiInfoSlave.CurrentTypes.EResistor:
					return EtherCATPLoadType.Resistor;
				case EcEsiInfoSlave.CurrentTypes.ESwRegulator:
					return EtherCATPLoadType.SwitchingRegulator;
			}
			
			return EtherCATPLoadType.SwitchingRegulator;
		}
		#endregion

		#region Eeprom

		/// <summary>
		/// Builds the element's choice content in a fixed order: Data if present, then ByteSize
		/// (always), then ConfigData and BootStrap if present, then one Category entry per
		/// category. The types and items lists grow together, so the two arrays stay index-aligned.
		/// </summary>
		internal static DeviceTypeEeprom EepromToXml(EcEsiInfoEeprom o)
		{
			// AssignToPdiSpecified mirrors the value, so false is simply omitted rather than
			// written out.
			var result = new DeviceTypeEeprom {
				AssignToPdi = o.AssignToPdi,
				AssignToPdiSpecified = o.AssignToPdi
			};
			var types = new List<ItemsChoiceType2>();
			var items = new List<object>();
		
			if (o.Data != null) {
				types.Add(ItemsChoiceType2.Data);
				items.Add(o.Data);
			}

			types.Add(ItemsChoiceType2.ByteSize);
			// ByteSize is narrowed to int. A size above int.MaxValue would wrap to a negative
			// number, since the cast is unchecked by default.
			items.Add((int)o.ByteSize);

			if (o.ConfigData != null)
			{
				types.Add(ItemsChoiceType2.ConfigData);
				items.Add(o.ConfigData);
			}

			if (o.BootStrap != null)
			{
				types.Add(ItemsChoiceType2.BootStrap);
				items.Add(o.BootStrap);
			}

			foreach (EcEsiInfoEeprom.Category cat in o.Categories)
			{
				types.Add(ItemsChoiceType2.Category);
				items.Add(CategoryToXml(cat));
			}

			result.Items = items.ToArray();
			result.ItemsElementName = types.ToArray();
			return result;
		}

		/// <summary>
		/// Reads the choice arrays in lockstep: ItemsElementName[i] says how to cast Items[i].
		/// Unknown choices are ignored, and a later duplicate overwrites an earlier one.
		/// </summary>
		private EcEsiInfoEeprom EepromFromXml(DeviceTypeEeprom o, EcEsiInfoSlave slave)
		{
			// AssignToPdi is true only when the XML both specifies it and sets it to true.
			EcEsiInfoEeprom result = new EcEsiInfoEeprom(slave) {
				AssignToPdi = o.AssignToPdiSpecified && o.AssignToPdi
			};


			if (o.Items != null) { 
				var categories = new List<EcEsiInfoEeprom.Category>();
				for (int i = 0; i < o.Items.Length; i++) {
					switch (o.ItemsElementName[i]) {
						case ItemsChoiceType2.BootStrap:
							result.BootStrap = (byte[])o.Items[i];
							break;
						case ItemsChoiceType2.ByteSize:
							// The boxed ByteSize may arrive as uint or as int. Unboxing needs the
							// exact type, so both are handled; for example, a boxed int 2048
							// becomes 2048u.
							if (o.Items[i] is uint) {
								result.ByteSize = ((uint)(o.Items[i]));
							}
							else {
								result.ByteSize = (uint)((int)(o.Items[i]));
							}
							break;
						case ItemsChoiceType2.Category:
							categories.Add(CategoryFromXml(((EepromTypeCategory)(o.Items[i]))));
							break;
						case ItemsChoiceType2.ConfigData:
							result.ConfigData = (byte[])o.Items[i];
							break;
						case ItemsChoiceType2.Data:
							result.Data = (byte[])o.Items[i];
							break;
					}
				}

				// Categories are collected first and appended in document order after the loop.
				result.Categories.AddRange(categories);
			}

			return result;
		}

		/// <summary>
		/// CatNo is taken from its Value and converted to uint. When Item is null, no data field is
		/// set.
		/// </summary>
		private EcEsiInfoEeprom.Category CategoryFromXml(EepromTypeCategory o)
		{
			var result = new EcEsiInfoEeprom.Category {
				CatNo = (uint)(o.CatNo.Value)
			};
			if (o.Item != null) {
				
				switch (o.ItemElementName) {
					case ItemChoiceType5.Data:
						result.Data = (byte[])o.Item;
						break;
					case ItemChoiceType5.DataString:
						result.DataString = o.Item.ToString();
						break;
					// The unboxing casts need the boxed type to match exactly: uint for DataUDINT
					// and ushort for DataUINT. Any other type throws InvalidCastException.
					case ItemChoiceType5.DataUDINT:
						result.DataUdint = (uint)(o.Item);
						break;
					case ItemChoiceType5.DataUINT:
						result.DataUint = (ushort)(o.Item);
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Only one data field is written, chosen in priority order: Data, then DataString, then
		/// DataUdint, then DataUint. If none is set, the choice stays Data and the item is a bare
		/// object.
		/// </summary>
		internal static EepromTypeCategory CategoryToXml(EcEsiInfoEeprom.Category o)
		{
			var result = new EepromTypeCategory {
				CatNo = new EepromTypeCategoryCatNo { Value = (int)o.CatNo }
			};

			var enumChoice = ItemChoiceType5.Data;
			var value = new object();

			if (o.Data != null) {				
				enumChoice = ItemChoiceType5.Data;
				value = o.Data;
			}
			else if (o.DataString != null) {
				enumChoice = ItemChoiceType5.DataString;
				value = o.DataString;
			}
			else if (o.DataUdint != null) {
				enumChoice = ItemChoiceType5.DataUDINT;
				value = o.DataUdint;
			}
			else if (o.DataUint != null) {
				enumChoice = ItemChoiceType5.DataUINT;
				value = o.DataUint;
			}

			result.ItemElementName = enumChoice;
			result.Item = value;
			return result;
		}		
		#endregion

		#region DC config
		/// <summary>
		/// Returns null for a null list. Each mode's optional times are written only when the model
		/// value is non-null, and each factor is marked as specified only when its nullable value
		/// is set.
		/// </summary>
		private DeviceTypeDCOpMode[] DcOpModesToXml(List<EcEsiInfoDcOpMode> list)
		{
			if (list == null)
				return null;
			var result = new List<DeviceTypeDCOpMode>();
			foreach (EcEsiInfoDcOpMode op in list)
			{
				// AssignActivate packs RegSyncControl into bits 8 to 15 and RegLatch into bits 0
				// to 7. For example, RegSyncControl 0x07 and RegLatch 0x30 give 0x0730, which is
				// then formatted by ToHexDec.
				DeviceTypeDCOpMode mode = new DeviceTypeDCOpMode
				{
					Name = op.Name,
					Desc = op.Desc,
					Sm = SmsToXml(op.SmList),
					AssignActivate =  EcXmlUtility.ToHexDec((uint)op.RegSyncControl << 8 | op.RegLatch)
				};

				//Cycle Time Sync 0
				if (op.CycleTimeSync0 != null)
				{
					// The cycle time is narrowed from uint to int for the generated type. When no
					// factor is set, the factor is written as 0 with FactorSpecified false.
					mode.CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0 {
						FactorSpecified = op.FactorCycleTimeSync0 != null,
						Factor = op.FactorCycleTimeSync0 != null ? (int)op.FactorCycleTimeSync0 : 0,
						Value = (int)op.CycleTimeSync0.Value
					};
				}

				//Cycle Time SYNC1
				if (op.CycleTimeSync1 != null)
				{
					mode.CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1 {
						FactorSpecified = op.FactorCycleTimeSync1 != null,
						Factor = op.FactorCycleTimeSync1 != null ? (int)op.FactorCycleTimeSync1 : 0,
						Value = (int)op.CycleTimeSync1.Value
					};
				}

				//Shift Time Sync0
				if (op.ShiftTimeSync0 != null)
				{
					// Input is written as specified only when it is true, so false is omitted, in
					// the same way as AssignToPdi.
					mode.ShiftTimeSync0 = new DeviceTypeDCOpModeShiftTimeSync0 {
						FactorSpecified = op.FactorShiftTimeSync0 != null,
						Factor = op.FactorShiftTimeSync0 != null ? (int) op.FactorShiftTimeSync0 : 0,
						Value =  op.ShiftTimeSync0 != null ? (int) op.ShiftTimeSync0 : 0,
						InputSpecified = op.InputShiftTimeSync0,
						Input = op.InputShiftTimeSync0
					};
				}

				//Shift Time Sync1
				if (op.ShiftTimeSync1 != null)
				{
					mode.ShiftTimeSync1 = new DeviceTypeDCOpModeShiftTimeSync1 {
						FactorSpecified = op.FactorShiftTimeSync1 != null,
						Factor = op.FactorShiftTimeSync1 != null ? (int) op.FactorShiftTimeSync1 : 0,
						Value =  op.ShiftTimeSync1 != null ? (int) op.ShiftTimeSync1 : 0,
						InputSpecified = op.InputShiftTimeSync1,
						Input = op.InputShiftTimeSync1
					};
				}

				result.Add(mode);
			}

			return result.ToArray();
		}

		/// <summary>
		/// This is the inverse of DcOpModesToXml. It parses AssignActivate twice, taking the low
		/// byte as RegLatch and the next byte as RegSyncControl; for example, 0x0730 gives RegLatch
		/// 0x30 and RegSyncControl 0x07. Higher bits are dropped by the byte casts.
		/// </summary>
		private List<EcEsiInfoDcOpMode> DcOpModesFromXml(DeviceTypeDCOpMode[] ops, EcEsiInfoDc dc)
		{
			if (ops == null)
				return null;
			var result = new List<EcEsiInfoDcOpMode>();
			foreach(DeviceTypeDCOpMode op in ops) {
				EcEsiInfoDcOpMode item = new EcEsiInfoDcOpMode(dc) {
					Name = op.Name,
					Desc = op.Desc,
					SmList = SmsFromXml(op.Sm),
					RegLatch = (byte)EcXmlUtility.ParseHexUInt32(op.AssignActivate, null, null),
					RegSyncControl = (byte)(EcXmlUtility.ParseHexUInt32(op.AssignActivate, null, null) >> 8)
				};

				var cTime0 = op.CycleTimeSync0;
				if (cTime0 != null)
				{
					item.CycleTimeSync0 = (uint)cTime0.Value;
					// A factor that is not marked as specified becomes null, so the model can tell
					// it apart from an explicit 0.
					item.FactorCycleTimeSync0 = !cTime0.FactorSpecified ? (int?)null : cTime0.Factor;
				}

				var cTime1 = op.CycleTimeSync1;
				if (cTime1 != null)
				{
					item.CycleTimeSync1 = (uint)cTime1.Value;
					item.FactorCycleTimeSync1 = !cTime1.FactorSpecified ? (int?)null : cTime1.Factor;
				}

				var shiftTime0 = op.ShiftTimeSync0;
				if (shiftTime0 != null)
				{
					item.ShiftTimeSync0 = shiftTime0.Value;
					item.FactorShiftTimeSync0 = !shiftTime0.FactorSpecified ? (int?)null : shiftTime0.Factor;
					// The input flag is true only when the XML both specifies it and sets it to
					// true.
					item.InputShiftTimeSync0 = shiftTime0.InputSpecified && shiftTime0.Input;
				}

				var shiftTime1 = op.ShiftTimeSync1;
				if (shiftTime1 != null)
				{
					item.ShiftTimeSync1 = shiftTime1.Value;
					item.FactorShiftTimeSync1 = !shiftTime1.FactorSpecified ? (int?)null : shiftTime1.Factor;
					item.InputShiftTimeSync1 = shiftTime1.InputSpecified && shiftTime1.Input;
				}

				result.Add(item);
			}			
			return result;
		}

		/// <summary>
		/// Null input gives null. Each SM keeps its number, and its PDO entries are converted by
		/// ImportDcOpModeSmPdos and appended to the Pdos list.
		/// </summary>
		private List<EcEsiInfoDcOpMode.Sm> SmsFromXml(DeviceTypeDCOpModeSM[] items)
		{
			if (items == null)
				return null;
			var result = new List<EcEsiInfoDcOpMode.Sm>();
			foreach (DeviceTypeDCOpModeSM sm in items) {
				EcEsiInfoDcOpMode.Sm item = new EcEsiInfoDcOpMode.Sm {
					No = sm.No
				};
				item.Pdos.AddRange(ImportDcOpModeSmPdos(sm.Pdo));

				result.Add(item);
			}
			return result;
		}

		/// <summary>
		/// This is the reverse of SmsFromXml. Null stays null, and each SM's PDO list is converted
		/// by ExportDcOpModeSmPdos.
		/// </summary>
		private DeviceTypeDCOpModeSM[] SmsToXml(List<EcEsiInfoDcOpMode.Sm> items)
		{
			if (items == null)
				return null;
			var result = new List<DeviceTypeDCOpModeSM>();
			foreach (EcEsiInfoDcOpMode.Sm sm in items) {
				DeviceTypeDCOpModeSM item = new DeviceTypeDCOpModeSM {
					No = sm.No,
					Pdo = ExportDcOpModeSmPdos(sm.Pdos)
				};
				result.Add(item);
			}

			return result.ToArray();
		}
		#endregion
	}
}
