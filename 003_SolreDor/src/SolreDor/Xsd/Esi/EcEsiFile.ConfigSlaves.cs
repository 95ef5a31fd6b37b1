/*
 * Converts the parsed EtherCAT device description held in _xmlContent into one EcEsiConfigSlave
 * per device entry. It copies identity, electrical, port, mailbox, PDO, slot, DC, ESC and EEPROM
 * data into the EcEsi object model. GenerateEcEsiConfigSlaves walks Descriptions.Devices in order
 * and fills each slave's Id and Information section by section, handing sub-structures to other
 * members of the partial class such as ToInfoPdo, CreateSlots, DcOpModesFromXml and EepromFromXml.
 * Optional attributes that come with a matching Specified flag become null, false or zero when
 * absent, depending on the target field. File-level data (vendor, InfoReference names, module
 * descriptions) is copied into every slave, and child objects that need an owner receive
 * configSlave, its Information or the enclosing list, so owners are assigned before their children
 * are built.
 */
using System;
using System.Collections.Generic;
using App.Strings;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;
using System.Linq;

namespace SolreDor.Xsd.Esi
{
    public partial class EcEsiFile
    {
        /// <summary>
        /// Returns null, not an empty array, when either check below fails, so callers must test
        /// for null. An empty Devices array yields an empty result array. The same configDevice
        /// instance is passed to every EcEsiConfigSlave constructor, so all returned slaves refer
        /// to one config device.
        /// </summary>
        public EcEsiConfigSlave[] GenerateEcEsiConfigSlaves(SolreDor.Xml.Esi.EcEsiConfigDevice configDevice)
        {
            // AssertArgument receives the condition that must hold. When it returns true the
            // method returns null at once, before _xmlContent is read.
            if (DraneZa.Logger.InternalError.AssertArgument(configDevice != null, StringTable.GetString867())) { return null; }
            // _xmlContent must already be loaded, because every value below is read from it and
            // nothing here loads or refreshes it.
            if (DraneZa.Logger.InternalError.AssertArgument(_xmlContent != null, StringTable.GetString868())) { return null; }

            // Slaves are collected in the order of Descriptions.Devices, so index i of the
            // returned array belongs to device i of the file.
            List<EcEsiConfigSlave> configSlaveList = new List<EcEsiConfigSlave>();
            // The device array is enumerated directly with foreach, so the loaded description must
            // provide a non-null Devices array.
            EtherCATInfoDescriptionsDevice[] deviceList = _xmlContent.Descriptions.Devices;
            foreach (EtherCATInfoDescriptionsDevice device in deviceList)
            {

                // Vendor id and vendor name come from the file-level Vendor element, so every
                // slave built from this file carries the same vendor identity. They are parsed
                // again for each device.
                EcEsiConfigSlave configSlave = new EcEsiConfigSlave(configDevice)
                                                       {
                                                           Id =
                                                               {
                                                                   VendorId = EcXmlUtility.ParseHexUInt32(_xmlContent.Vendor.Id),
                                                                   VendorName = ToEsiText(_xmlContent.Vendor.Name)
                                                               },
                                                           Information =
                                                               {
                                                                   Type = (device.Type.Value ?? StringTable.GetString58()),
                                                                   Name = ToEsiText(device.Name)
                                                               }
                                                       };
                // Like the vendor id, the file name is taken from the Vendor element and is the
                // same for all slaves from this file.
                configSlave.Id.EsiFileName = _xmlContent.Vendor.FileName;
                configSlave.Information.Physics = device.Physics;
                // Identity values from the Type element use different fallbacks: a missing product
                // code or serial number becomes 0, while a missing revision becomes null, so an
                // absent revision can be told apart from revision 0.
                if (device.Type != null)
                {
                    configSlave.Information.ProductCode = device.Type.ProductCode != null
                                                          ? EcXmlUtility.ParseHexUInt32(device.Type.ProductCode)
                                                          : 0;
                    configSlave.Information.RevisionNo = device.Type.RevisionNo != null
                                                         ? EcXmlUtility.ParseHexUInt32(device.Type.RevisionNo)
                                                         : (uint?) null;
                    configSlave.Information.SerialNo = device.Type.SerialNo != null
                                                       ? EcXmlUtility.ParseHexUInt32(device.Type.SerialNo)
                                                       : 0;
                    // CheckProductCode defaults to true. If the attribute is absent, the result is
                    // true. If it is specified as EQ, the result is true. Any other specified
                    // value gives false.
                    configSlave.Information.CheckProductCode = !device.Type.CheckProductCodeSpecified ||
                                                                device.Type.CheckProductCode ==
                                                                DeviceTypeTypeCheckProductCode.EQ;
                    // CheckRevisionNo is converted by ToVersionCheckType only when specified;
                    // otherwise it gets 0, the zero value of its type.
                    configSlave.Information.CheckRevisionNo = device.Type.CheckRevisionNoSpecified
                                                               ? ToVersionCheckType(device.Type.CheckRevisionNo)
                                                               : 0;
                    // CheckSerialNo has the opposite default to CheckProductCode: it is true only
                    // when the attribute is specified and equals EQ, and false when absent.
                    configSlave.Information.CheckSerialNo = device.Type.CheckSerialNoSpecified &&
                                                             device.Type.CheckSerialNo ==
                                                             DeviceTypeTypeCheckSerialNo.EQ;
                    // The cast applies to the whole conditional. For example, a specified group 3
                    // gives 3u, and an unspecified group gives 0.
                    configSlave.Information.ModulePdoGroup = (uint)(device.Type.ModulePdoGroupSpecified
                                                               ? device.Type.ModulePdoGroup
                                                               : 0);
                    // UseLrdLwr is true only when the attribute is both specified and true; a
                    // missing attribute gives false.
                    configSlave.Information.UseLrdLwr = device.Type.UseLrdLwrSpecified && device.Type.UseLrdLwr;
                    configSlave.Information.Type = (device.Type.Value ?? StringTable.GetString58());
                    configSlave.Information.Name = ToEsiText(device.Name);
                    // The URL goes through ToEsiText like the name, so it is stored in the same
                    // text form as the other localized strings.
                    configSlave.Information.Url = ToEsiText(device.URL);
                }
                // The icon is taken only when the choice element is ImageData16x14; Item is then
                // cast to byte[]. Any other choice, or no item, leaves IconAsBytes null.
                configSlave.Information.IconAsBytes = device.Item != null && device.ItemElementName == ItemChoiceType6.ImageData16x14
                                                          ? (byte[]) device.Item
                                                          : null;
                // IsSci and SciName are set only here, so a device without an Sci element is never
                // marked as Sci by this method.
                if (device.Sci != null)
                {
                    configSlave.Information.IsSci = true;
                    configSlave.Information.SciName = ToEsiText(device.Sci.Name);
                }
                // Each SubDevice entry becomes one EcEsiInfoSubDevice in file order.
                // PreviousDevice and PreviousPortNo are null when unspecified, and ProductCode and
                // RevisionNo are null when absent, otherwise hex-parsed.
                if (device.SubDevice != null)
                {
                    DeviceTypeSubDevice[] interrogationCommandList = device.SubDevice;
                    foreach (DeviceTypeSubDevice interrogationCommand in interrogationCommandList)
                    {
                        EcEsiInfoSubDevice subDevice = new EcEsiInfoSubDevice
                                                                {
                                                                    PreviousDevice = interrogationCommand.PreviousDeviceSpecified 
                                                                         ? (uint?)interrogationCommand.PreviousDevice 
                                                                         : null,
                                                                    ProductCode = interrogationCommand.ProductCode != null 
                                                                         ? (uint?)EcXmlUtility.ParseHexUInt32(interrogationCommand.ProductCode) 
                                                                         : null,
                                                                    RevisionNo = interrogationCommand.RevisionNo != null 
                                                                         ? (uint?)EcXmlUtility.ParseHexUInt32(interrogationCommand.RevisionNo) 
                                                                         : null,
                                                                    PreviousPortNo = interrogationCommand.PreviousPortNoSpecified 
                                                                         ? (uint?)interrogationCommand.PreviousPortNo 
                                                                         : null
                                                                };
                        configSlave.Information.SubDevices.Add(subDevice);
                    }
                }
                // Invisible is true only when the attribute is specified and true.
                configSlave.Information.Invisible = device.InvisibleSpecified && device.Invisible;
                // Crc32 is parsed only for a non-null, non-empty string; otherwise the property
                // keeps the value it had on the new Information object.
                if (!string.IsNullOrEmpty(device.Crc32))
                {
                    configSlave.Information.Crc32 = EcXmlUtility.ParseHexUInt32(device.Crc32);
                }
                // The Info element becomes a fresh EcEsiInfo that is attached to the slave only at
                // the end of this block, after electrical, state machine, port, vendor-specific,
                // identification and mailbox timeout data have been copied into it.
                if (device.Info != null)
                {
                    EcEsiInfo info = new EcEsiInfo();
                    if (device.Info.Electrical != null)
                    {
                        // The E-Bus current is copied as it stands, whether or not an EtherCATp
                        // element follows.
                        info.EbusCurrent = device.Info.Electrical.EBusCurrent;
                        // With an EtherCATp element, planning values are seeded first: a wire
                        // gauge text from the string table, wire length 1.0, both user voltages
                        // 24.0 and both loads 0.0. These are fixed starting values; only the
                        // fields after them are read from the XML.
                        if (device.Info.Electrical.EtherCATp != null)
                        {
                            info.EtherCatpSupported = true;
                            info.WireGauge = StringTable.GetString869();
                            info.WireLength = 1.0;
                            info.UserVoltageUs = 24.0;
                            info.UserVoltageUp = 24.0;
                            info.LoadUs = 0.0;
                            info.LoadUp = 0.0;

                            // Up-side values: minimum voltage and current fall back to 0.0F and
                            // the power supply flag to false when absent. The current type uses
                            // default(CurrentTypes) when Current is missing, because ToCurrentType
                            // needs Current.Type.
                            info.MinVoltageUp = device.Info.Electrical.EtherCATp.Device.Up.MinVoltageSpecified
                                                    ? device.Info.Electrical.EtherCATp.Device.Up.MinVoltage
                                                    : 0.0F;
                            info.PowerSupplyUp = device.Info.Electrical.EtherCATp.Device.Up.PowerSupplySpecified &&
                                                 device.Info.Electrical.EtherCATp.Device.Up.PowerSupply;
                            info.CurrentUp = device.Info.Electrical.EtherCATp.Device.Up.Current != null
                                                  ? device.Info.Electrical.EtherCATp.Device.Up.Current.Value
                                                  : 0.0F;
                            info.CurrentTypeUp = device.Info.Electrical.EtherCATp.Device.Up.Current != null
                                                      ? ToCurrentType(device.Info.Electrical.EtherCATp.Device.Up.Current.Type)
                                                      : default(EcEsiInfoSlave.CurrentTypes);
                            // MaxCurrentUp comes from the separate PowerSupply section rather than
                            // from Device.Up, and is 0.0F when that section is absent.
                            info.MaxCurrentUp = device.Info.Electrical.EtherCATp.PowerSupply != null
                                                    ? device.Info.Electrical.EtherCATp.PowerSupply.Up.MaxCurrent
                                                    : 0.0F;
                            // UpLoadEnable only records whether an External element exists; its
                            // content is not read.
                            info.UpLoadEnable = device.Info.Electrical.EtherCATp.Device.Up.External != null;

                            // The Us side mirrors the Up side field by field, with the same
                            // fallbacks of 0.0F, false and default(CurrentTypes).
                            info.MinVoltageUs = device.Info.Electrical.EtherCATp.Device.Us.MinVoltageSpecified
                                                    ? device.Info.Electrical.EtherCATp.Device.Us.MinVoltage
                                                    : 0.0F;
                            info.PowerSupplyUs = device.Info.Electrical.EtherCATp.Device.Us.PowerSupplySpecified &&
                                                 device.Info.Electrical.EtherCATp.Device.Us.PowerSupply;
                            // This runs after the default gauge was set at the top of the
                            // EtherCATp block, so a device with its own Us power supply ends up
                            // with the second gauge text. Moving it before the defaults would lose
                            // this override.
                            if (info.PowerSupplyUs)
                            {
                                info.WireGauge = StringTable.GetString870();
                            }
                            info.CurrentUs = device.Info.Electrical.EtherCATp.Device.Us.Current != null
                                                  ? device.Info.Electrical.EtherCATp.Device.Us.Current.Value
                                                  : 0.0F;
                            info.CurrentTypeUs = device.Info.Electrical.EtherCATp.Device.Us.Current != null
                                                     ? ToCurrentType(device.Info.Electrical.EtherCATp.Device.Us.Current.Type)
                                                     : default(EcEsiInfoSlave.CurrentTypes);
                            // As on the Up side, MaxCurrentUs is read from the PowerSupply section
                            // and is 0.0F without it.
                            info.MaxCurrentUs = device.Info.Electrical.EtherCATp.PowerSupply != null
                                                    ? device.Info.Electrical.EtherCATp.PowerSupply.Us.MaxCurrent
                                                    : 0.0F;
                            info.UsLoadEnable = device.Info.Electrical.EtherCATp.Device.Us.External != null;
                        }
                    }
                    // A StateMachine element always produces an EcEsiInfoStateMachine, even
                    // without a Timeout child; in that case Timeout is simply not set.
                    if (device.Info.StateMachine != null)
                    {
                        EcEsiInfoStateMachine stateMachine = new EcEsiInfoStateMachine();
                        if (device.Info.StateMachine.Timeout != null)
                        {
                            // The four timeout values are cast to uint as they are, with no unit
                            // conversion or range check.
                            EcEsiInfoStateMachineTimeout timeout = new EcEsiInfoStateMachineTimeout
                                                                           {
                                                                               PreopTimeout = (uint) device.Info.StateMachine.Timeout.PreopTimeout,
                                                                               SafeopOpTimeout = (uint) device.Info.StateMachine.Timeout.SafeopOpTimeout,
                                                                               BackToInitTimeout = (uint) device.Info.StateMachine.Timeout.BackToInitTimeout,
                                                                               BackToSafeopTimeout = (uint) device.Info.StateMachine.Timeout.BackToSafeopTimeout
                                                                           };
                            stateMachine.Timeout = timeout;
                        }
                        info.StateMachine = stateMachine;
                    }
                    // Each port element maps to one EcEsiInfoSlave.Port in file order. Type and
                    // connectors are converted by PortTypeToString and ToPortConnectors, and the
                    // label is copied.
                    if (device.Info.Port != null)
                    {
                        List<EcEsiInfoSlave.Port> portList = new List<EcEsiInfoSlave.Port>();
                        InfoTypePort[] infoTypeList = device.Info.Port;
                        foreach (InfoTypePort port in infoTypeList)
                        {
                            EcEsiInfoSlave.Port item = new EcEsiInfoSlave.Port
                                                               {
                                                                   Type = PortTypeToString(port.Type),
                                                                   Connectors = ToPortConnectors(port.Connector),
                                                                   Label = port.Label
                                                               };
                            // For EtherCATp ports, the maximum currents are 0.0F unless specified,
                            // while both resistances are copied without a Specified check.
                            if (port.EtherCATp != null)
                            {
                                item.MaxCurrentUp = port.EtherCATp.Up.MaxCurrentSpecified
                                                        ? port.EtherCATp.Up.MaxCurrent
                                                        : 0.0F;
                                item.MaxCurrentUs = port.EtherCATp.Us.MaxCurrentSpecified
                                                        ? port.EtherCATp.Us.MaxCurrent
                                                        : 0.0F;
                                item.ResistanceUp = port.EtherCATp.Up.Resistance;
                                item.ResistanceUs = port.EtherCATp.Us.Resistance;
                            }
                            portList.Add(item);
                        }
                        // The ports are collected first and appended with AddRange after the loop,
                        // so info.Ports receives them in file order.
                        info.Ports.AddRange(portList);
                    }
                    if (device.Info.VendorSpecific != null)
                    {
                        // The vendor-specific subtree of Info is kept as an XML document via
                        // ConvertToXmlDocument rather than mapped to typed fields.
                        info.VendorSpecific = ConvertToXmlDocument(device.Info.VendorSpecific, true);
                    }
                    if (device.Info != null)
                    {
                        // The address is parsed as 32 bits and cast to ushort. In an unchecked
                        // context only the low 16 bits are kept, so 0x12345 would become 0x2345.
                        // An absent attribute gives null.
                        info.IdentificationAdo = device.Info.IdentificationAdo != null
                                                     ? (ushort?) EcXmlUtility.ParseHexUInt32(device.Info.IdentificationAdo)
                                                     : null;
                        // IdentificationReg134 is true only when both the value and its Specified
                        // flag are true.
                        info.IdentificationReg134 = device.Info.IdentificationReg134 && device.Info.IdentificationReg134Specified;
                    }
                    // Both mailbox timeouts are copied only when Mailbox and its Timeout both
                    // exist; otherwise they keep the values of the new EcEsiInfo.
                    if (device.Info.Mailbox != null && device.Info.Mailbox.Timeout != null)
                    {
                        info.MailboxRequestTimeout = device.Info.Mailbox.Timeout.RequestTimeout;
                        info.MailboxResponseTimeout = device.Info.Mailbox.Timeout.ResponseTimeout;
                    }
                    configSlave.Information.Info = info;
                }
                // Each SU element becomes an EcEsiInfoSyncUnit owned by configSlave.Information,
                // in file order. SeparateSu and SeparateFrame are null when unspecified, and the
                // element text goes into Content.
                if (device.Su != null)
                {
                    DeviceTypeSU[] suList = device.Su;

                    foreach (DeviceTypeSU su in suList)
                    {
                        EcEsiInfoSyncUnit syncUnit = new EcEsiInfoSyncUnit(configSlave.Information)
                                                             {
                                                                 SeparateSu = su.SeparateSuSpecified
                                                                              ? (bool?) su.SeparateSu
                                                                              : null,
                                                                 SeparateFrame = su.SeparateFrameSpecified
                                                                                 ? (bool?) su.SeparateFrame
                                                                                 : null,
                                                                 Content = su.Value
                                                             };
                        configSlave.Information.SyncUnits.Add(syncUnit);
                    }
                }

                // Device-level vendor data is stored separately from the one inside Info, also
                // converted to an XML document.
                if (device.VendorSpecific != null)
                {
                    configSlave.Information.VendorSpecific = ConvertToXmlDocument(device.VendorSpecific, true);
                }
                // Profiles are converted one by one by CreateInfoProfile and appended in file
                // order.
                if (device.Profile != null)
                {
                    DeviceTypeProfile[] profileList = device.Profile;
                    foreach (DeviceTypeProfile profile in profileList)
                    {
                        EcEsiInfoProfile item = CreateInfoProfile(profile);
                        configSlave.Information.Profiles.Add(item);
                    }
                }
                // For each FMMU, the type is parsed from the element text by ParseFmmuType. The Sm
                // and Su indexes are null when their attributes are unspecified.
                if (device.Fmmu != null)
                {
                    DeviceTypeFmmu[] fmmuList = device.Fmmu;
                    foreach (DeviceTypeFmmu fmmu in fmmuList)
                    {
                        EcEsiInfoFmmu item = new EcEsiInfoFmmu
                        {
                            Type = ParseFmmuType(fmmu.Value),
                            Sm = fmmu.SmSpecified 
                                 ? (uint?) fmmu.Sm 
                                 : null,
                            Su = fmmu.SuSpecified 
                                 ? (uint?) fmmu.Su 
                                 : null
                        };
                        configSlave.Information.Fmmus.Add(item);
                    }
                }
                // For each sync manager, the sizes are hex-parsed when present and null otherwise.
                // StartAddress is 0 for null or empty text. ControlByte is always parsed and cast
                // to byte, keeping the low 8 bits. Enable is null for empty text and ParseBoolean
                // otherwise.
                if (device.Sm != null)
                {
                    DeviceTypeSM[] smList = device.Sm;
                    foreach (DeviceTypeSM sm in smList)
                    {
                        EcEsiInfoSyncManager item = new EcEsiInfoSyncManager
                        {
                            Type = ParseSyncManagerType(sm.Value),
                            DefaultSize = sm.DefaultSize != null 
                                          ? (uint?) EcXmlUtility.ParseHexUInt32(sm.DefaultSize) 
                                          : null,
                            MinSize = sm.MinSize != null 
                                      ? (uint?) EcXmlUtility.ParseHexUInt32(sm.MinSize) 
                                      : null,
                            MaxSize = sm.MaxSize != null 
                                      ? (uint?) EcXmlUtility.ParseHexUInt32(sm.MaxSize) 
                                      : null,
                            Virtual = sm.VirtualSpecified 
                                      ? (bool?) sm.Virtual 
                                      : null,
                            StartAddress = !string.IsNullOrEmpty(sm.StartAddress)
                                      ? EcXmlUtility.ParseHexUInt32(sm.StartAddress)
                                      : 0,
                            ControlByte = (byte)EcXmlUtility.ParseHexUInt32(sm.ControlByte),
                            Enable = string.IsNullOrEmpty(sm.Enable) 
                                     ? null 
                                     : (bool?) EcXmlUtility.ParseBoolean(sm.Enable),
                            OpOnly = sm.OpOnlySpecified && sm.OpOnly
                        };
                        configSlave.Information.SyncManagers.Add(item);
                    }
                }
                // RxPdo entries are stored as OutputPdos tagged EOutput, and TxPdo entries below
                // as InputPdos tagged EInput; ToInfoPdo converts each entry in file order.
                if (device.RxPdo != null)
                {
                    PdoType[] pdoList = device.RxPdo;
                    foreach (PdoType pdo in pdoList)
                    {
                        configSlave.Information.OutputPdos.Add(ToInfoPdo(pdo, EcEsiPdoType.EOutput));
                    }
                }
                if (device.TxPdo != null)
                {
                    PdoType[] pdoList = device.TxPdo;
                    foreach (PdoType pdo in pdoList)
                    {
                        configSlave.Information.InputPdos.Add(ToInfoPdo(pdo, EcEsiPdoType.EInput));
                    }
                }
                // The mailbox object is created before the protocol sections because each of them
                // is attached to it, and all of them receive configSlave as owner. DataLinkLayer
                // maps true to true and false to null, so false is never stored.
                if (device.Mailbox != null)
                {
                    configSlave.Information.Mailbox = new EcEsiInfoMailbox(configSlave)
                                                            {
                                                                DataLinkLayer = device.Mailbox.DataLinkLayer
                                                                                ? (bool?) device.Mailbox.DataLinkLayer
                                                                                : null
                                                            };
                    // AoE flags AdsRouter, GenerateOwnNetId and InitializeOwnNetId are true only
                    // when specified and true. The init commands are converted by
                    // ImportAoeInitCommands.
                    if (device.Mailbox.AoE != null)
                    {
                        configSlave.Information.Mailbox.Aoe = new EcEsiInfoMailboxAoe(configSlave)
                                                                      {
                                                                          AdsRouter =
                                                                              device.Mailbox.AoE.AdsRouterSpecified &&
                                                                              device.Mailbox.AoE.AdsRouterSpecified &&
                                                                              device.Mailbox.AoE.AdsRouterSpecified &&
                                                                              device.Mailbox.AoE.AdsRouter,
                                                                          GenerateOwnNetId =
                                                                              device.Mailbox.AoE.
                                                                              GenerateOwnNetIdSpecified &&
                                                                              device.Mailbox.AoE.
                                                                              GenerateOwnNetIdSpecified &&
                                                                              device.Mailbox.AoE.
                                                                              GenerateOwnNetIdSpecified &&
                                                                              device.Mailbox.AoE.GenerateOwnNetId,
                                                                          InitializeOwnNetId = device.Mailbox.AoE.
                                                                                                   InitializeOwnNetIdSpecified &&
                                                                                               device.Mailbox.AoE.
                                                                                                   InitializeOwnNetId,
                                                                          AoEInitCommands =
                                                                              ImportAoeInitCommands(device.Mailbox.AoE.InitCmd)
                                                                      };
                    }
                    // The EoE IP, MAC and TimeStamp values are copied directly with no Specified
                    // check. The init commands go through ImportEoeInitCommands.
                    if (device.Mailbox.EoE != null)
                    {
                        configSlave.Information.Mailbox.Eoe = new EcEsiInfoMailboxEoe(configSlave)
                                                                      {
                                                                          IpAddressAssigned = device.Mailbox.EoE.IP,
                                                                          VirtualMacAddressAssigned =
                                                                              device.Mailbox.EoE.MAC,
                                                                          TimeStampSupported =
                                                                              device.Mailbox.EoE.TimeStamp,
                                                                          EoEInitCommands = ImportEoeInitCommands(device.Mailbox.EoE.InitCmd)
                                                                      };
                    }
                    // The seven CoE capability flags become nullable, null when unspecified, so a
                    // missing attribute stays distinct from false. SdoUploadWithMaxLength,
                    // TimeDistribution and EdsFile are copied as they are.
                    if (device.Mailbox.CoE != null)
                    {
                        configSlave.Information.Mailbox.Coe = new EcEsiInfoMailboxCoe(configSlave)
                                                                       {
                                                                           SdoInfo =
                                                                               device.Mailbox.CoE.SdoInfoSpecified
                                                                                   ? (bool?) device.Mailbox.CoE.SdoInfo
                                                                                   : null,
                                                                           PdoAssign =
                                                                               device.Mailbox.CoE.PdoAssignSpecified
                                                                                   ? (bool?) device.Mailbox.CoE.PdoAssign
                                                                                   : null,
                                                                           PdoConfig =
                                                                               device.Mailbox.CoE.PdoConfigSpecified
                                                                                   ? (bool?) device.Mailbox.CoE.PdoConfig
                                                                                   : null,
                                                                           PdoUpload =
                                                                               device.Mailbox.CoE.PdoUploadSpecified
                                                                                   ? (bool?) device.Mailbox.CoE.PdoUpload
                                                                                   : null,
                                                                           CompleteAccess =
                                                                               device.Mailbox.CoE.CompleteAccessSpecified
                                                                                   ? (bool?) device.Mailbox.CoE.CompleteAccess
                                                                                   : null,
                                                                           SegmentedSdo =
                                                                               device.Mailbox.CoE.SegmentedSdoSpecified
                                                                                   ? (bool?) device.Mailbox.CoE.SegmentedSdo
                                                                                   : null,
                                                                           DiagHistory =
                                                                               device.Mailbox.CoE.DiagHistorySpecified
                                                                                   ? (bool?) device.Mailbox.CoE.DiagHistory
                                                                                   : null,
                                                                           SdoUploadWithMaxLength =
                                                                               device.Mailbox.CoE.SdoUploadWithMaxLength,
                                                                           TimeDistribution =
                                                                               device.Mailbox.CoE.TimeDistribution,
                                                                           EdsFile = device.Mailbox.CoE.EdsFile,
                                                                           CoEInitCommands =
                                                                               ImportCoeInitCommands(device.Mailbox.CoE.InitCmd)
                                                                       };
                    }
                    // The SoE channel count is 0 when unspecified; the cast to uint covers both
                    // branches of the conditional.
                    if (device.Mailbox.SoE != null)
                    {
                        configSlave.Information.Mailbox.Soe = new EcEsiInfoMailboxSoe(configSlave)
                                                                      {
                                                                          ChannelCount =
                                                                              (uint)(device.Mailbox.SoE.ChannelCountSpecified
                                                                                  ? device.Mailbox.SoE.ChannelCount
                                                                                  : 0),
                                                                          SoEInitCommands = ImportSoeInitCommands(device.Mailbox.SoE.InitCmd)
                                                                      };
                    }
                    // FoE and VoE carry no further data here; their presence is recorded only by
                    // creating the protocol object.
                    if (device.Mailbox.FoE != null)
                    {
                        configSlave.Information.Mailbox.Foe = new EcEsiInfoMailboxFoe(configSlave);
                    }
                    if (device.Mailbox.VoE != null)
                    {
                        configSlave.Information.Mailbox.Voe = new EcEsiInfoMailboxVoe(configSlave);
                    }
                }
                // The slot list is assigned to Information.Slots before CreateSlots runs, because
                // CreateSlots receives that list as owner of the slots it builds.
                // DownloadModuleIdentList defaults to false, while DownloadModuleAddressList is
                // null when unspecified.
                if (device.Slots != null)
                {
                    configSlave.Information.Slots = new EcEsiInfoSlotList
                                                            {
                                                                DownloadModuleIdentList = device.Slots.DownloadModuleIdentListSpecified && device.Slots.DownloadModuleIdentList,
                                                                DownloadModuleAddressList = device.Slots.DownloadModuleAddressListSpecified ? (bool?) device.Slots.DownloadModuleAddressList : null,
                                                                MaxSlotCount = EcXmlUtility.ParseHexUInt32B(device.Slots.MaxSlotCount),
                                                                MaxSlotGroupCount = EcXmlUtility.ParseHexUInt32B(device.Slots.MaxSlotGroupCount),
                                                                DownloadModuleListTransition = ParseTransitionType(device.Slots.DownloadModuleListTransition),
                                                                SlotPdoIncrement = EcXmlUtility.ParseHexUInt32(device.Slots.SlotPdoIncrement),
                                                                SlotGroupPdoIncrement = EcXmlUtility.ParseHexUInt32(device.Slots.SlotGroupPdoIncrement),
                                                                SlotIndexIncrement = EcXmlUtility.ParseHexUInt32(device.Slots.SlotIndexIncrement),
                                                                SlotGroupIndexIncrement =
                                                                    EcXmlUtility.ParseHexUInt32(device.Slots.SlotGroupIndexIncrement),
                                                                SlotGroupDataList = ToSlotGroupDataList(device.Slots.SlotGroupData),
                                                                ModulePdoGroupList = ToPdoGroupList(device.Slots.ModulePdoGroup)
                                                            };

                    // The created slots are appended to Items after all list-level settings are in
                    // place.
                    configSlave.Information.Slots.Items.AddRange(CreateSlots(device.Slots.Slot, configSlave.Information.Slots));
                }
                // Each InfoReference name becomes an EcEsiInfoModuleTypeList with no owner, to be
                // filled with modules below. This is the only place InfoReferenceList is created,
                // so a file without InfoReference gets no modules attached at all.
                if (_xmlContent.InfoReference != null)
                {
                    configSlave.Information.InfoReferenceList = new EcEsiInfoReferenceList();
                    string[] infoReferenceList = _xmlContent.InfoReference;
                    foreach (string infoReference in infoReferenceList)
                    {
                        EcEsiInfoModuleTypeList item = new EcEsiInfoModuleTypeList(null)
                                                               {
                                                                   ModulesFilename = infoReference
                                                               };
                        configSlave.Information.InfoReferenceList.Add(item);
                    }
                }
                // If InfoReference existed but was empty, one unnamed list is added so that all
                // module descriptions still have a list to go into.
                if (_xmlContent.Descriptions.Modules != null && configSlave.Information.InfoReferenceList != null)
                {
                    if (configSlave.Information.InfoReferenceList.Count == 0)
                    {
                        EcEsiInfoModuleTypeList item = new EcEsiInfoModuleTypeList(null);
                        configSlave.Information.InfoReferenceList.Add(item);
                    }

                    // A module joins a list when either file name is null or empty, or when both
                    // are equal under string.Equals, which is case-sensitive. For example, a list
                    // named "a.xml" collects modules named "a.xml" and "", but skips "b.xml".
                    foreach (EcEsiInfoModuleTypeList infoReference in configSlave.Information.InfoReferenceList)
                    {
                        EtherCATInfoDescriptionsModule[] moduleList = _xmlContent.Descriptions.Modules;
                        foreach (EtherCATInfoDescriptionsModule module in moduleList)
                        {
                            if (!string.IsNullOrEmpty(module.ModulesFilename) &&
                                !string.IsNullOrEmpty(infoReference.ModulesFilename))
                            {
                                if (!module.ModulesFilename.Equals(infoReference.ModulesFilename))
                                {
                                    continue;
                                }
                            }

                            // Each module becomes an EcEsiInfoModuleType owned by the matching
                            // list. This runs inside the device loop, so every slave gets its own
                            // module objects built from the same descriptions. ModulePdoGroup is 0
                            // and SraParameterSupported is null when unspecified.
                            EcEsiInfoModuleType item = new EcEsiInfoModuleType(infoReference)
                                                               {
                                                                   ModulePdoGroup = (uint)(module.Type.ModulePdoGroupSpecified
                                                                                        ? module.Type.ModulePdoGroup
                                                                                        : 0),
                                                                   SraParameterSupported =
                                                                       module.Type.SRA_ParameterSupportedSpecified
                                                                           ? (bool?) module.Type.SRA_ParameterSupported
                                                                           : null,
                                                                   Name = ToEsiText(module.Name),
                                                                   Crc32 = EcXmlUtility.ParseHexUInt32B(module.Crc32),
                                                                   ModuleIdent = EcXmlUtility.ParseHexUInt32(module.Type.ModuleIdent),
                                                                   ModuleClass = module.Type.ModuleClass,
                                                                   CoEInitCommands = ReadCoeInitCommands(module.Mailbox),
                                                                   Profile = ReadProfile(module.Profile),
                                                                   Type = module.Type.Value,
                                                                   DcOpModeName = module.DcOpModeName,
                                                                   ImageData16X14 = AsByteArray(module.Item)
                                                               };
                            // Module PDO lists are created only when present and otherwise stay
                            // unset. RxPdo is tagged EOutput, TxPdo EInput and SafetyParaMapping
                            // ESafetyParaMapping, all converted by ToInfoPdo.
                            if (module.RxPdo != null)
                            {
                                item.RxPdo = new List<EcEsiInfoPdo>();
                                PdoType[] rxPdoType = module.RxPdo;
                                foreach (PdoType rxPdo in rxPdoType)
                                {
                                    item.RxPdo.Add(ToInfoPdo(rxPdo, EcEsiPdoType.EOutput));
                                }
                            }
                            if (module.TxPdo != null)
                            {
                                item.TxPdo = new List<EcEsiInfoPdo>();
                                PdoType[] txPdoType = module.TxPdo;
                                foreach (PdoType txPdo in txPdoType)
                                {
                                    item.TxPdo.Add(ToInfoPdo(txPdo, EcEsiPdoType.EInput));
                                }
                            }
                            if (module.SafetyParaMapping != null)
                            {
                                item.SafetyParaMapping = new List<EcEsiInfoPdo>();
                                PdoType[] safetyParaMappingType = module.SafetyParaMapping;
                                foreach (PdoType safetyParaMapping in safetyParaMappingType)
                                {
                                    item.SafetyParaMapping.Add(ToInfoPdo(safetyParaMapping, EcEsiPdoType.ESafetyParaMapping));
                                }
                            }
                            // The module is added to its list only after its PDO lists are filled.
                            infoReference.Items.Add(item);
                        }
                    }
                }
                // The Dc object is assigned first, and OpModes are built afterwards because
                // DcOpModesFromXml receives that Dc as owner. ExternalRefClock, Unknown64Bit and
                // UnknownFrmw are false unless specified and true. PotentialRefClock is null when
                // unspecified, and TimeLoopControlOnly is copied directly.
                if (device.Dc != null)
                {
                    configSlave.Information.Dc = new EcEsiInfoDc(configSlave.Information)
                                                         {
                                                             ExternalRefClock = device.Dc.ExternalRefClockSpecified && device.Dc.ExternalRefClock,
                                                             PotentialRefClock = device.Dc.PotentialReferenceClockSpecified ? (bool?) device.Dc.PotentialReferenceClock : null,
                                                             TimeLoopControlOnly = device.Dc.TimeLoopControlOnly,
                                                             Unknown64Bit = device.Dc.Unknown64BitSpecified && device.Dc.Unknown64Bit,
                                                             UnknownFrmw = device.Dc.UnknownFRMWSpecified && device.Dc.UnknownFRMW
                                                         };

                    configSlave.Information.Dc.OpModes = DcOpModesFromXml(device.Dc.OpMode, configSlave.Information.Dc);
                }
                // The ESC register values Reg0400, Reg0410 and Reg0420 fill the watchdog
                // multiplier, PDI watchdog and SM watchdog. Each is null when absent and
                // hex-parsed otherwise.
                if (device.ESC != null)
                {
                    configSlave.Information.Esc = new EcEsiEsc
                                                          {
                                                              WatchdogMultiplier =
                                                                  device.ESC.Reg0400 != null
                                                                      ? EcXmlUtility.ParseHexUInt32(device.ESC.Reg0400)
                                                                      : (uint?) null,
                                                              PdiWatchdog =
                                                                  device.ESC.Reg0410 != null
                                                                      ? EcXmlUtility.ParseHexUInt32(device.ESC.Reg0410)
                                                                      : (uint?) null,
                                                              SmWatchdog =
                                                                  device.ESC.Reg0420 != null
                                                                      ? EcXmlUtility.ParseHexUInt32(device.ESC.Reg0420)
                                                                      : (uint?) null
                                                          };
                }
                // The EEPROM section is converted by EepromFromXml with the slave's Information as
                // owner.
                if (device.Eeprom != null)
                {
                    configSlave.Information.Eeprom = EepromFromXml(device.Eeprom, configSlave.Information);
                }
                // The slave is added only after every section has been filled, so the list never
                // holds a partly built entry.
                configSlaveList.Add(configSlave);
            }
            // Returns one slave per device entry, in file order.
            return configSlaveList.ToArray();
        }    }
}
