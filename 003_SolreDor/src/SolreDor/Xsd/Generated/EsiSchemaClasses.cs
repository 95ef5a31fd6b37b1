using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace SolreDor.Xsd.Generated
{
    internal class ArrayInfoType
    {
        public string Elements { get; set; }
        public string LBound { get; set; }
    }

    internal class DataTypeType
    {
        public string BaseType { get; set; }
        public int BitSize { get; set; }
        public object[] Items { get; set; }
        public string Name { get; set; }
        public PropertyType[] Properties { get; set; }
    }

    internal class DeviceTypeDC
    {
        public bool ExternalRefClock { get; set; }
        public bool ExternalRefClockSpecified { get; set; }
        public DeviceTypeDCOpMode[] OpMode { get; set; }
        public bool PotentialReferenceClock { get; set; }
        public bool PotentialReferenceClockSpecified { get; set; }
        public bool TimeLoopControlOnly { get; set; }
        public bool Unknown64Bit { get; set; }
        public bool Unknown64BitSpecified { get; set; }
        public bool UnknownFRMW { get; set; }
        public bool UnknownFRMWSpecified { get; set; }
    }

    internal class DeviceTypeDCOpMode
    {
        public string AssignActivate { get; set; }
        public DeviceTypeDCOpModeCycleTimeSync0 CycleTimeSync0 { get; set; }
        public DeviceTypeDCOpModeCycleTimeSync1 CycleTimeSync1 { get; set; }
        public string Desc { get; set; }
        public string Name { get; set; }
        public DeviceTypeDCOpModeShiftTimeSync0 ShiftTimeSync0 { get; set; }
        public DeviceTypeDCOpModeShiftTimeSync1 ShiftTimeSync1 { get; set; }
        public DeviceTypeDCOpModeSM[] Sm { get; set; }
    }

    internal class DeviceTypeDCOpModeCycleTimeSync0
    {
        public int Factor { get; set; }
        public bool FactorSpecified { get; set; }
        public int Value { get; set; }
    }

    internal class DeviceTypeDCOpModeCycleTimeSync1
    {
        public int Factor { get; set; }
        public bool FactorSpecified { get; set; }
        public int Value { get; set; }
    }

    internal class DeviceTypeDCOpModeShiftTimeSync0
    {
        public int Factor { get; set; }
        public bool FactorSpecified { get; set; }
        public bool Input { get; set; }
        public bool InputSpecified { get; set; }
        public int Value { get; set; }
    }

    internal class DeviceTypeDCOpModeShiftTimeSync1
    {
        public int Factor { get; set; }
        public bool FactorSpecified { get; set; }
        public bool Input { get; set; }
        public bool InputSpecified { get; set; }
        public int Value { get; set; }
    }

    internal class DeviceTypeDCOpModeSM
    {
        public int No { get; set; }
        public DeviceTypeDCOpModeSMPdo[] Pdo { get; set; }
    }

    internal class DeviceTypeDCOpModeSMPdo
    {
        public int OSFac { get; set; }
        public bool OSFacSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class DeviceTypeEeprom
    {
        public bool AssignToPdi { get; set; }
        public bool AssignToPdiSpecified { get; set; }
        public object[] Items { get; set; }
        public ItemsChoiceType2[] ItemsElementName { get; set; }
    }

    internal class DeviceTypeESC
    {
        public string Reg0400 { get; set; }
        public string Reg0410 { get; set; }
        public string Reg0420 { get; set; }
    }

    internal class DeviceTypeFmmu
    {
        public int Sm { get; set; }
        public bool SmSpecified { get; set; }
        public int Su { get; set; }
        public bool SuSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class DeviceTypeMailbox
    {
        public DeviceTypeMailboxAoE AoE { get; set; }
        public DeviceTypeMailboxCoE CoE { get; set; }
        public bool DataLinkLayer { get; set; }
        public DeviceTypeMailboxEoE EoE { get; set; }
        public DeviceTypeMailboxFoE FoE { get; set; }
        public DeviceTypeMailboxSoE SoE { get; set; }
        public DeviceTypeMailboxVoE VoE { get; set; }
    }

    internal class DeviceTypeMailboxAoE
    {
        public bool AdsRouter { get; set; }
        public bool AdsRouterSpecified { get; set; }
        public bool GenerateOwnNetId { get; set; }
        public bool GenerateOwnNetIdSpecified { get; set; }
        public DeviceTypeMailboxAoEInitCmd[] InitCmd { get; set; }
        public bool InitializeOwnNetId { get; set; }
        public bool InitializeOwnNetIdSpecified { get; set; }
    }

    internal class DeviceTypeMailboxAoEInitCmd
    {
        public string Comment { get; set; }
        public byte[] Data { get; set; }
        public DeviceTypeMailboxAoEInitCmdTransition[] Transition { get; set; }
    }

    internal class DeviceTypeMailboxCoE
    {
        public bool CompleteAccess { get; set; }
        public bool CompleteAccessSpecified { get; set; }
        public bool DiagHistory { get; set; }
        public bool DiagHistorySpecified { get; set; }
        public string EdsFile { get; set; }
        public DeviceTypeMailboxCoEInitCmd[] InitCmd { get; set; }
        public bool PdoAssign { get; set; }
        public bool PdoAssignSpecified { get; set; }
        public bool PdoConfig { get; set; }
        public bool PdoConfigSpecified { get; set; }
        public bool PdoUpload { get; set; }
        public bool PdoUploadSpecified { get; set; }
        public bool SdoInfo { get; set; }
        public bool SdoInfoSpecified { get; set; }
        public bool SdoUploadWithMaxLength { get; set; }
        public bool SegmentedSdo { get; set; }
        public bool SegmentedSdoSpecified { get; set; }
        public bool TimeDistribution { get; set; }
    }

    internal class DeviceTypeMailboxCoEInitCmd
    {
        public string Comment { get; set; }
        public bool CompleteAccess { get; set; }
        public bool CompleteAccessSpecified { get; set; }
        public DeviceTypeMailboxCoEInitCmdData Data { get; set; }
        public bool Fixed { get; set; }
        public bool FixedSpecified { get; set; }
        public string Index { get; set; }
        public string SubIndex { get; set; }
        public DeviceTypeMailboxCoEInitCmdTransition[] Transition { get; set; }
    }

    internal class DeviceTypeMailboxCoEInitCmdData
    {
        public byte[] Value { get; set; }
    }

    internal class DeviceTypeMailboxEoE
    {
        public DeviceTypeMailboxEoEInitCmd[] InitCmd { get; set; }
        public bool IP { get; set; }
        public bool MAC { get; set; }
        public bool TimeStamp { get; set; }
    }

    internal class DeviceTypeMailboxEoEInitCmd
    {
        public string Comment { get; set; }
        public byte[] Data { get; set; }
        public DeviceTypeMailboxEoEInitCmdTransition[] Transition { get; set; }
        public int Type { get; set; }
    }

    internal class DeviceTypeMailboxFoE
    {
    }

    internal class DeviceTypeMailboxSoE
    {
        public int ChannelCount { get; set; }
        public bool ChannelCountSpecified { get; set; }
        public DeviceTypeMailboxSoEInitCmd[] InitCmd { get; set; }
    }

    internal class DeviceTypeMailboxSoEInitCmd
    {
        public int Chn { get; set; }
        public string Comment { get; set; }
        public byte[] Data { get; set; }
        public int IDN { get; set; }
        public DeviceTypeMailboxSoEInitCmdTransition[] Transition { get; set; }
    }

    internal class DeviceTypeMailboxVoE
    {
    }

    internal class DeviceTypeProfile : ProfileType
    {
    }

    internal class DeviceTypeSci
    {
        public DeviceTypeSciCreatedBy CreatedBy { get; set; }
        public string Guid { get; set; }
        public NameType[] Name { get; set; }
    }

    internal class DeviceTypeSciCreatedBy
    {
        public object Company { get; set; }
        public DeviceTypeSciCreatedByTool Tool { get; set; }
        public object VendorId { get; set; }
    }

    internal class DeviceTypeSciCreatedByTool
    {
        public object Value { get; set; }
        public string Version { get; set; }
    }

    internal class DeviceTypeSlots
    {
        public object DownloadModuleAddressList { get; set; }
        public bool DownloadModuleAddressListSpecified { get; set; }
        public object DownloadModuleIdentList { get; set; }
        public bool DownloadModuleIdentListSpecified { get; set; }
        public string DownloadModuleListTransition { get; set; }
        public object MaxSlotCount { get; set; }
        public object MaxSlotGroupCount { get; set; }
        public ModuleTypeMailbox ModulePdoGroup { get; set; }
        public SlotType[] Slot { get; set; }
        public ModuleTypeMailbox SlotGroupData { get; set; }
        public object SlotGroupIndexIncrement { get; set; }
        public object SlotGroupPdoIncrement { get; set; }
        public object SlotIndexIncrement { get; set; }
        public object SlotPdoIncrement { get; set; }
    }

    internal class DeviceTypeSlotsModulePdoGroup
    {
        public int Alignment { get; set; }
        public bool AlignmentSpecified { get; set; }
        public string RxPdo { get; set; }
        public string TxPdo { get; set; }
    }

    internal class DeviceTypeSlotsSlotGroupData
    {
        public byte[] Item { get; set; }
        public NameType[] Name { get; set; }
        public string SlotGroup { get; set; }
    }

    internal class DeviceTypeSM
    {
        public string ControlByte { get; set; }
        public string DefaultSize { get; set; }
        public string Enable { get; set; }
        public string MaxSize { get; set; }
        public string MinSize { get; set; }
        public bool OpOnly { get; set; }
        public bool OpOnlySpecified { get; set; }
        public string StartAddress { get; set; }
        public string Value { get; set; }
        public bool Virtual { get; set; }
        public bool VirtualSpecified { get; set; }
    }

    internal class DeviceTypeSU
    {
        public bool SeparateFrame { get; set; }
        public bool SeparateFrameSpecified { get; set; }
        public bool SeparateSu { get; set; }
        public bool SeparateSuSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class DeviceTypeSubDevice
    {
        public int PreviousDevice { get; set; }
        public bool PreviousDeviceSpecified { get; set; }
        public int PreviousPortNo { get; set; }
        public bool PreviousPortNoSpecified { get; set; }
        public string ProductCode { get; set; }
        public string RevisionNo { get; set; }
    }

    internal class DeviceTypeType
    {
        public DeviceTypeTypeCheckProductCode CheckProductCode { get; set; }
        public bool CheckProductCodeSpecified { get; set; }
        public DeviceTypeTypeCheckRevisionNo CheckRevisionNo { get; set; }
        public bool CheckRevisionNoSpecified { get; set; }
        public DeviceTypeTypeCheckSerialNo CheckSerialNo { get; set; }
        public bool CheckSerialNoSpecified { get; set; }
        public int ModulePdoGroup { get; set; }
        public bool ModulePdoGroupSpecified { get; set; }
        public string ProductCode { get; set; }
        public string RevisionNo { get; set; }
        public string SerialNo { get; set; }
        public bool UseLrdLwr { get; set; }
        public bool UseLrdLwrSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class DiagnosticsType
    {
        public DiagnosticsTypeDiagMessage[] DiagMessage { get; set; }
    }

    internal class DiagnosticsTypeDiagMessage
    {
        public NameType[] MessageText { get; set; }
        public string TextId { get; set; }
    }

    internal class DictionaryType
    {
        public DataTypeType[] DataTypes { get; set; }
        public ObjectType[] Objects { get; set; }
    }

    internal class EepromTypeCategory
    {
        public EepromTypeCategoryCatNo CatNo { get; set; }
        public object Item { get; set; }
        public ItemChoiceType5 ItemElementName { get; set; }
    }

    internal class EepromTypeCategoryCatNo
    {
        public int Value { get; set; }
    }

    internal class EntryTypeDataType
    {
        public EntryTypeDataTypeDScale DScale { get; set; }
        public bool DScaleSpecified { get; set; }
        public EntryTypeDataTypeSwapData SwapData { get; set; }
        public bool SwapDataSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class EntryTypeIndex
    {
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotSpecified { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool DependOnSlotGroupSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class EnumInfoType
    {
        public string Enum { get; set; }
        public NameType[] Text { get; set; }
    }

    internal class EtherCATInfo
    {
        public EtherCATInfoDescriptions Descriptions { get; set; }
        public string[] InfoReference { get; set; }
        public EtherCATInfoVendor Vendor { get; set; }
    }

    internal class EtherCATInfoDescriptions
    {
        public EtherCATInfoDescriptionsDevice[] Devices { get; set; }
        public EtherCATInfoDescriptionsGroup[] Groups { get; set; }
        public EtherCATInfoDescriptionsModule[] Modules { get; set; }
    }

    internal class EtherCATInfoDescriptionsDevice
    {
        public string Crc32 { get; set; }
        public DeviceTypeDC Dc { get; set; }
        public DeviceTypeEeprom Eeprom { get; set; }
        public DeviceTypeESC ESC { get; set; }
        public DeviceTypeFmmu[] Fmmu { get; set; }
        public string GroupType { get; set; }
        public InfoType Info { get; set; }
        public bool Invisible { get; set; }
        public bool InvisibleSpecified { get; set; }
        public byte[] Item { get; set; }
        public ItemChoiceType6 ItemElementName { get; set; }
        public DeviceTypeMailbox Mailbox { get; set; }
        public NameType[] Name { get; set; }
        public string Physics { get; set; }
        public DeviceTypeProfile[] Profile { get; set; }
        public PdoType[] RxPdo { get; set; }
        public DeviceTypeSci Sci { get; set; }
        public DeviceTypeSlots Slots { get; set; }
        public DeviceTypeSM[] Sm { get; set; }
        public DeviceTypeSU[] Su { get; set; }
        public DeviceTypeSubDevice[] SubDevice { get; set; }
        public PdoType[] TxPdo { get; set; }
        public DeviceTypeType Type { get; set; }
        public NameType[] URL { get; set; }
        public object VendorSpecific { get; set; }
    }

    internal class EtherCATInfoDescriptionsGroup
    {
        public NameType[] Name { get; set; }
        public string Type { get; set; }
    }

    internal class EtherCATInfoDescriptionsModule
    {
        public string Crc32 { get; set; }
        public string DcOpModeName { get; set; }
        public byte[] Item { get; set; }
        public ItemChoiceType1 ItemElementName { get; set; }
        public ModuleTypeMailbox Mailbox { get; set; }
        public string ModulesFilename { get; set; }
        public NameType[] Name { get; set; }
        public ProfileType Profile { get; set; }
        public PdoType[] RxPdo { get; set; }
        public PdoType[] SafetyParaMapping { get; set; }
        public PdoType[] TxPdo { get; set; }
        public ModuleTypeType Type { get; set; }
    }

    internal class EtherCATInfoVendor
    {
        public string FileName { get; set; }
        public string Id { get; set; }
        public NameType[] Name { get; set; }
    }

    internal class InfoType
    {
        public InfoTypeElectrical Electrical { get; set; }
        public string IdentificationAdo { get; set; }
        public bool IdentificationReg134 { get; set; }
        public bool IdentificationReg134Specified { get; set; }
        public InfoTypeMailbox Mailbox { get; set; }
        public InfoTypePort[] Port { get; set; }
        public InfoTypeStateMachine StateMachine { get; set; }
        public object VendorSpecific { get; set; }
    }

    internal class InfoTypeElectrical
    {
        public int EBusCurrent { get; set; }
        public InfoTypeElectricalEtherCATp EtherCATp { get; set; }
    }

    internal class InfoTypeElectricalEtherCATp
    {
        public InfoTypeElectricalEtherCATpDevice Device { get; set; }
        public InfoTypeElectricalEtherCATpPowerSupply PowerSupply { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpDevice
    {
        public InfoTypeElectricalEtherCATpDeviceUP Up { get; set; }
        public InfoTypeElectricalEtherCATpDeviceUS Us { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpDeviceUP
    {
        public InfoTypeElectricalEtherCATpDeviceUPCurrent Current { get; set; }
        public InfoTypeElectricalEtherCATpDeviceUPChannel[] External { get; set; }
        public float MinVoltage { get; set; }
        public bool MinVoltageSpecified { get; set; }
        public bool PowerSupply { get; set; }
        public bool PowerSupplySpecified { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpDeviceUPChannel
    {
    }

    internal class InfoTypeElectricalEtherCATpDeviceUPCurrent
    {
        public EtherCATPLoadType Type { get; set; }
        public float Value { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpDeviceUS
    {
        public InfoTypeElectricalEtherCATpDeviceUSCurrent Current { get; set; }
        public InfoTypeElectricalEtherCATpDeviceUSChannel[] External { get; set; }
        public float MinVoltage { get; set; }
        public bool MinVoltageSpecified { get; set; }
        public bool PowerSupply { get; set; }
        public bool PowerSupplySpecified { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpDeviceUSChannel
    {
    }

    internal class InfoTypeElectricalEtherCATpDeviceUSCurrent
    {
        public EtherCATPLoadType Type { get; set; }
        public float Value { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpPowerSupply
    {
        public InfoTypeElectricalEtherCATpPowerSupplyUP Up { get; set; }
        public InfoTypeElectricalEtherCATpPowerSupplyUS Us { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpPowerSupplyUP
    {
        public float MaxCurrent { get; set; }
    }

    internal class InfoTypeElectricalEtherCATpPowerSupplyUS
    {
        public float MaxCurrent { get; set; }
    }

    internal class InfoTypeMailbox
    {
        public InfoTypeMailboxTimeout Timeout { get; set; }
    }

    internal class InfoTypeMailboxTimeout
    {
        public int RequestTimeout { get; set; }
        public int ResponseTimeout { get; set; }
    }

    internal class InfoTypePort
    {
        public InfoTypePortConnector[] Connector { get; set; }
        public InfoTypePortEtherCATp EtherCATp { get; set; }
        public string Label { get; set; }
        public InfoTypePortType Type { get; set; }
    }

    internal class InfoTypePortConnector
    {
        public string Value { get; set; }
        public string VendorId { get; set; }
    }

    internal class InfoTypePortEtherCATp
    {
        public InfoTypePortEtherCATpUP Up { get; set; }
        public InfoTypePortEtherCATpUS Us { get; set; }
    }

    internal class InfoTypePortEtherCATpUP
    {
        public float MaxCurrent { get; set; }
        public bool MaxCurrentSpecified { get; set; }
        public float Resistance { get; set; }
    }

    internal class InfoTypePortEtherCATpUS
    {
        public float MaxCurrent { get; set; }
        public bool MaxCurrentSpecified { get; set; }
        public float Resistance { get; set; }
    }

    internal class InfoTypeStateMachine
    {
        public InfoTypeStateMachineTimeout Timeout { get; set; }
    }

    internal class InfoTypeStateMachineTimeout
    {
        public int BackToInitTimeout { get; set; }
        public int BackToSafeopTimeout { get; set; }
        public int PreopTimeout { get; set; }
        public int SafeopOpTimeout { get; set; }
    }

    internal class ModuleTypeMailbox
    {
        public ModuleTypeMailboxCoE CoE { get; set; }
    }

    internal class ModuleTypeMailboxCoE
    {
        public ModuleTypeMailboxCoEInitCmd[] InitCmd { get; set; }
    }

    internal class ModuleTypeMailboxCoEInitCmd
    {
        public string Comment { get; set; }
        public bool CompleteAccess { get; set; }
        public bool CompleteAccessSpecified { get; set; }
        public ModuleTypeMailboxCoEInitCmdData Data { get; set; }
        public bool Fixed { get; set; }
        public bool FixedSpecified { get; set; }
        public ModuleTypeMailboxCoEInitCmdIndex Index { get; set; }
        public string SubIndex { get; set; }
        public ModuleTypeMailboxCoEInitCmdTransition[] Transition { get; set; }
    }

    internal class ModuleTypeMailboxCoEInitCmdData
    {
        public byte[] Value { get; set; }
    }

    internal class ModuleTypeMailboxCoEInitCmdIndex
    {
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotSpecified { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool DependOnSlotGroupSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class ModuleTypeType
    {
        public string ModuleClass { get; set; }
        public string ModuleIdent { get; set; }
        public int ModulePdoGroup { get; set; }
        public bool ModulePdoGroupSpecified { get; set; }
        public bool SRA_ParameterSupported { get; set; }
        public bool SRA_ParameterSupportedSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class NameType
    {
        public string LcId { get; set; }
        public string Value { get; set; }
    }

    internal class ObjectInfoType
    {
        public string DisplayName { get; set; }
        public object[] Items { get; set; }
        public ItemsChoiceType1[] ItemsElementName { get; set; }
        public string Unit { get; set; }
    }

    internal class ObjectInfoTypeSubItem
    {
        public ObjectInfoType Info { get; set; }
        public string Name { get; set; }
    }

    internal class ObjectType
    {
        public int BitSize { get; set; }
        public ObjectTypeFlags Flags { get; set; }
        public ObjectTypeIndex Index { get; set; }
        public ObjectInfoType Info { get; set; }
        public NameType[] Name { get; set; }
        public string Type { get; set; }
    }

    internal class ObjectTypeFlags
    {
        public ObjectTypeFlagsAccess Access { get; set; }
        public string Attribute { get; set; }
        public int Backup { get; set; }
        public bool BackupSpecified { get; set; }
        public ObjectTypeFlagsCategory Category { get; set; }
        public bool CategorySpecified { get; set; }
        public ObjectTypeFlagsPdoMapping PdoMapping { get; set; }
        public bool PdoMappingSpecified { get; set; }
        public ObjectTypeFlagsSafetyMapping SafetyMapping { get; set; }
        public bool SafetyMappingSpecified { get; set; }
        public ObjectTypeFlagsSdoAccess SdoAccess { get; set; }
        public bool SdoAccessSpecified { get; set; }
        public int Setting { get; set; }
        public bool SettingSpecified { get; set; }
    }

    internal class ObjectTypeFlagsAccess
    {
        public AccessTypeReadRestrictions ReadRestrictions { get; set; }
        public bool ReadRestrictionsSpecified { get; set; }
        public string Value { get; set; }
        public AccessTypeWriteRestrictions WriteRestrictions { get; set; }
        public bool WriteRestrictionsSpecified { get; set; }
    }

    internal class ObjectTypeIndex
    {
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotSpecified { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool DependOnSlotGroupSpecified { get; set; }
        public bool OverwrittenByModule { get; set; }
        public bool OverwrittenByModuleSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class PdoType
    {
        public PdoTypeEntry[] Entry { get; set; }
        public PdoTypeExclude[] Exclude { get; set; }
        public int[] ExcludedSm { get; set; }
        public bool Fixed { get; set; }
        public bool FixedSpecified { get; set; }
        public PdoTypeIndex Index { get; set; }
        public bool Mandatory { get; set; }
        public bool MandatorySpecified { get; set; }
        public NameType[] Name { get; set; }
        public int OSFac { get; set; }
        public bool OSFacSpecified { get; set; }
        public int OSIndexInc { get; set; }
        public bool OSIndexIncSpecified { get; set; }
        public bool OverwrittenByModule { get; set; }
        public bool OverwrittenByModuleSpecified { get; set; }
        public int SafetyConnNumber { get; set; }
        public bool SafetyConnNumberSpecified { get; set; }
        public string SafetyPdoType { get; set; }
        public int Sm { get; set; }
        public bool SmSpecified { get; set; }
        public bool SRA_Parameter { get; set; }
        public bool SRA_ParameterSpecified { get; set; }
        public int Su { get; set; }
        public bool SuSpecified { get; set; }
        public bool Virtual { get; set; }
        public bool VirtualSpecified { get; set; }
    }

    internal class PdoTypeEntry
    {
        public int BitLen { get; set; }
        public string Comment { get; set; }
        public EntryTypeDataType DataType { get; set; }
        public bool Fixed { get; set; }
        public bool FixedSpecified { get; set; }
        public EntryTypeIndex Index { get; set; }
        public NameType[] Name { get; set; }
        public string SubIndex { get; set; }
    }

    internal class PdoTypeExclude
    {
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotSpecified { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool DependOnSlotGroupSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class PdoTypeIndex
    {
        public bool DependOnSlot { get; set; }
        public bool DependOnSlotSpecified { get; set; }
        public bool DependOnSlotGroup { get; set; }
        public bool DependOnSlotGroupSpecified { get; set; }
        public string Value { get; set; }
    }

    internal class ProfileType
    {
        public int AddInfo { get; set; }
        public bool AddInfoSpecified { get; set; }
        public DictionaryType Item { get; set; }
        public object[] Items { get; set; }
        public object[] Items1 { get; set; }
        public int ProfileNo { get; set; }
        public bool ProfileNoSpecified { get; set; }
        public object ProfileXml { get; set; }
    }

    internal class ProfileTypeChannelInfo
    {
        public int AddInfo { get; set; }
        public bool AddInfoSpecified { get; set; }
        public NameType[] DisplayName { get; set; }
        public int ProfileNo { get; set; }
    }

    internal class PropertyType
    {
        public NameType Desc { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    internal class SlotType
    {
        public byte[] Item { get; set; }
        public ItemChoiceType4 ItemElementName { get; set; }
        public object[] Items { get; set; }
        public string MaxInstances { get; set; }
        public string MinInstances { get; set; }
        public NameType[] Name { get; set; }
        public string SlotGroup { get; set; }
        public string SlotGroupIndexIncrement { get; set; }
        public string SlotGroupPdoIncrement { get; set; }
        public string SlotIndexIncrement { get; set; }
        public string SlotPdoIncrement { get; set; }
        public SlotTypeTreeView TreeView { get; set; }
        public bool TreeViewSpecified { get; set; }
    }

    internal class SlotTypeModuleClass
    {
        public string Class { get; set; }
        public byte[] Item { get; set; }
        public ItemChoiceType3 ItemElementName { get; set; }
        public NameType[] Name { get; set; }
        public string VendorId { get; set; }
    }

    internal class SlotTypeModuleIdent
    {
        public string Default { get; set; }
        public string Value { get; set; }
    }

    internal class SubItemType
    {
        public int BitOffs { get; set; }
        public int BitSize { get; set; }
        public SubItemTypeFlags Flags { get; set; }
        public string Name { get; set; }
        public string SubIdx { get; set; }
        public string Type { get; set; }
    }

    internal class SubItemTypeFlags
    {
        public SubItemTypeFlagsAccess Access { get; set; }
        public string Attribute { get; set; }
        public int Backup { get; set; }
        public bool BackupSpecified { get; set; }
        public SubItemTypeFlagsCategory Category { get; set; }
        public bool CategorySpecified { get; set; }
        public SubItemTypeFlagsPdoMapping PdoMapping { get; set; }
        public bool PdoMappingSpecified { get; set; }
        public SubItemTypeFlagsSafetyMapping SafetyMapping { get; set; }
        public bool SafetyMappingSpecified { get; set; }
        public int Setting { get; set; }
        public bool SettingSpecified { get; set; }
    }

    internal class SubItemTypeFlagsAccess
    {
        public AccessTypeReadRestrictions ReadRestrictions { get; set; }
        public bool ReadRestrictionsSpecified { get; set; }
        public string Value { get; set; }
        public AccessTypeWriteRestrictions WriteRestrictions { get; set; }
        public bool WriteRestrictionsSpecified { get; set; }
    }
}
