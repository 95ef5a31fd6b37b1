/*
 * Builds the in-memory object tree of an EtherCAT slave information document from an array of
 * configured slaves and stores it in the shared `_xmlContent` field. GenerateXmlContent replaces
 * `_xmlContent` with a fresh root. It then walks each slave's Information block section by
 * section, copying optional parts only when their source is non-null and pairing each optional
 * value with a Specified flag. Numeric identifiers pass through EcXmlUtility.ToHexDec, and
 * vendor-specific XML passes through SerializeXmlDocument with the caller's binary flag. Each
 * slave becomes one device entry, while vendor, info-reference and module data sit at document
 * level and are rewritten by later slaves.
 */
namespace SolreDor.Xsd.Esi
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using App.Strings;
    using SolreDor.Xml.Esi;
    using SolreDor.Xsd.Generated;
    using DraneZa.Logger;

    #endregion

    /// <summary>
    /// Class for an ESI (Ether<![CDATA[<=>]]>CAT Slave Information) device file.
    /// </summary>
    public partial class EcEsiFile
    {
        /// <summary>
        /// Generates the XML content.
        /// </summary>
        /// <param name="configSlaves">The configuration slaves.</param>
        /// <param name="binary">if set to <see langword="true" /> [binary].</param>
        public void GenerateXmlContent(EcEsiConfigSlave[] configSlaves, Boolean binary)
        {
            #region Verify arguments

            // When the assertion helper returns true for the array, the method exits before
            // `_xmlContent` is assigned, so whatever content the object held before stays
            // unchanged.
            if (InternalError.AssertListArgument(configSlaves, StringTable.GetString871()))
            {
                // Early exit leaves no partial document behind, because nothing has been built yet
                // at this point.
                return;
            }

            #endregion

            // Every call starts a new root, so content from an earlier call is discarded rather
            // than merged. Groups is set to an empty array, not null, and no code here ever adds a
            // group to it.
            this._xmlContent = new EtherCATInfo
                                  {
                                      Descriptions = new EtherCATInfoDescriptions
                                                        {
                                                            Groups = new EtherCATInfoDescriptionsGroup[0],
                                                        },
                                  };

            // Collects one device description per configured slave, in input order; it is turned
            // into the Devices array only after the loop ends.
            var items = new List<EtherCATInfoDescriptionsDevice>();

            // Each iteration fills the per-device object, but also writes document-level members
            // (InfoReference, Vendor, Modules). For those members the last slave that sets them
            // decides the final value.
            foreach (var configSlave in configSlaves)
            {
                // InfoReference elements
                if (configSlave.Information.InfoReferenceList != null)
                {
                    // Only the module file names are kept from each info reference; the module
                    // items themselves are read again in the Modules section further down.
                    var infoReferenceList = new List<String>();
                    foreach (var infoReference in configSlave.Information.InfoReferenceList)
                    {
                        // One name is added per reference, in list order; duplicate file names are
                        // kept as they are.
                        infoReferenceList.Add(infoReference.ModulesFilename);
                    }

                    // Assigned at document level, so a later slave with a non-null list replaces
                    // this array. A slave whose list is null leaves the previous value in place.
                    this._xmlContent.InfoReference = infoReferenceList.ToArray();
                }

                #region Slave device

                // GroupType takes a fixed string-table value rather than anything from the slave.
                // Name and URL go through ToNameTypes to become the schema's name-element arrays.
                var slaveDevice = new EtherCATInfoDescriptionsDevice
                                      {
                                          Name = ToNameTypes(configSlave.Information.Name),
                                          URL = ToNameTypes(configSlave.Information.Url),
                                          Physics = configSlave.Information.Physics,
                                          GroupType = StringTable.GetString58(),
                                      };

                // Vendor lives on the root, not on the device, so after the loop it holds the data
                // of the last slave in the array. The vendor id is written with ToString, not in
                // hex form.
                _xmlContent.Vendor = new EtherCATInfoVendor
                {
                    Id = configSlave.Id.VendorId.ToString(),
                    Name = ToNameTypes(configSlave.Id.VendorName),
                    FileName = configSlave.Id.EsiFileName,
                };

                #region Device Type

                // ProductCode is always written and formatted through ToHexDec, unlike SerialNo
                // below, which can be left out.
                var type = new DeviceTypeType
                               {
                                   ProductCode = EcXmlUtility.ToHexDec(configSlave.Information.ProductCode),
                               };

                // A null revision number is not dropped: GetValueOrDefault turns it into 0, so
                // ToHexDec still produces a value for the element.
                type.RevisionNo = EcXmlUtility.ToHexDec(configSlave.Information.RevisionNo.GetValueOrDefault());

                // A serial number of 0 counts as absent and yields null, so the element is left
                // out; any non-zero value is formatted like the product code.
                type.SerialNo = (configSlave.Information.SerialNo != 0) ? EcXmlUtility.ToHexDec(configSlave.Information.SerialNo) : null;

                type.CheckProductCodeSpecified = !configSlave.Information.CheckProductCode;
                // The Boolean becomes the enum through its numeric value: true casts to 1 and
                // false to 0.
                type.CheckProductCode = (DeviceTypeTypeCheckProductCode)(configSlave.Information.CheckProductCode ? 1 : 0);
                // A CheckRevisionNo value of 0 marks the attribute as absent. ToRevisionNo still
                // runs for every value, so the field is filled even when it is not specified.
                type.CheckRevisionNoSpecified = configSlave.Information.CheckRevisionNo != 0;
                type.CheckRevisionNo = ToRevisionNo(configSlave.Information.CheckRevisionNo);
                // The flag is marked present only when it is true; a false check-serial setting is
                // treated the same as an omitted one.
                type.CheckSerialNoSpecified = configSlave.Information.CheckSerialNo;
                type.CheckSerialNo = (DeviceTypeTypeCheckSerialNo)(configSlave.Information.CheckSerialNo ? 1 : 0);
                // The device type's text content is the slave's Type string, copied unchanged.
                type.Value = configSlave.Information.Type;
                // A ModulePdoGroup of 0 means no group; any other value is cast to Int32 and
                // marked present.
                type.ModulePdoGroupSpecified = configSlave.Information.ModulePdoGroup != 0;
                type.ModulePdoGroup = (Int32)configSlave.Information.ModulePdoGroup;
                // As with CheckSerialNo, UseLrdLwr appears only when true; false and omitted
                // cannot be told apart in the output.
                type.UseLrdLwrSpecified = configSlave.Information.UseLrdLwr;
                type.UseLrdLwr = configSlave.Information.UseLrdLwr;

                // The fully filled type object is attached before the optional sections, so every
                // device carries a Type element whatever else is missing.
                slaveDevice.Type = type;

                #endregion

                #region Device Type: Sci

                // The Sci element is created only for slaves flagged IsSci; for other slaves it
                // stays null and carries only a name.
                if (configSlave.Information.IsSci)
                {
                    slaveDevice.Sci = new DeviceTypeSci
                                         {
                                             Name = ToNameTypes(configSlave.Information.SciName),
                                         };
                }

                #endregion

                #region Device Type: Sub Devices

                // A null SubDevices list leaves the element out, while an empty list yields an
                // empty array.
                if (configSlave.Information.SubDevices != null)
                {
                    var subDeviceList = new List<DeviceTypeSubDevice>();

                    foreach (var subDevice in configSlave.Information.SubDevices)
                    {
                        // Every nullable field of the sub-device becomes a Specified flag plus a
                        // value, or stays null for the string-typed fields.
                        DeviceTypeSubDevice subDeviceItem = new DeviceTypeSubDevice();

                        subDeviceItem.PreviousDeviceSpecified = subDevice.PreviousDevice != null;
                        // GetValueOrDefault gives 0 for a missing previous device. The Specified
                        // flag set just above marks that 0 as absent rather than as device 0.
                        subDeviceItem.PreviousDevice = (Int32)subDevice.PreviousDevice.GetValueOrDefault();
                        // ProductCode and RevisionNo are strings in the schema type, so a missing
                        // value becomes null instead of a default number.
                        subDeviceItem.ProductCode = (subDevice.ProductCode != null) ? EcXmlUtility.ToHexDec(subDevice.ProductCode.Value) : null;
                        subDeviceItem.RevisionNo = (subDevice.RevisionNo != null) ? EcXmlUtility.ToHexDec(subDevice.RevisionNo.Value) : null;
                        subDeviceItem.PreviousPortNoSpecified = subDevice.PreviousPortNo != null;
                        // Same pattern as PreviousDevice: a null port number is written as 0 with
                        // its Specified flag false.
                        subDeviceItem.PreviousPortNo = (subDevice.PreviousPortNo != null) ? (Int32)subDevice.PreviousPortNo : 0;

                        subDeviceList.Add(subDeviceItem);
                    }

                    // Sub-devices keep the order of the source list.
                    slaveDevice.SubDevice = subDeviceList.ToArray();
                }

                #endregion

                // Item and ItemElementName form a choice pair: the bytes are stored in Item, and
                // ItemElementName names which element they stand for. Both lines must change
                // together.
                slaveDevice.Item = configSlave.Information.IconAsBytes;
                slaveDevice.ItemElementName = ItemChoiceType6.ImageData16x14;

                #region Device Type: Invisible

                // Invisible is marked present only when true, so visible devices carry no
                // Invisible attribute at all.
                slaveDevice.InvisibleSpecified = configSlave.Information.Invisible;
                slaveDevice.Invisible = configSlave.Information.Invisible;

                #endregion

                #region Device Type: CRC

                // The checksum is written as its ToString text only when present; otherwise Crc32
                // stays null.
                if (configSlave.Information.Crc32 != null)
                {
                    slaveDevice.Crc32 = configSlave.Information.Crc32.ToString();
                }

                #endregion

                #region Device Type: Info

                // The whole Info element, including electrical, state machine, port,
                // vendor-specific, identification and mailbox timeout data, depends on the source
                // Info being non-null.
                if (configSlave.Information.Info != null)
                {
                    slaveDevice.Info = new InfoType();

                    #region Device Type: Info - Electrical

                    // The Electrical element is first created here only when an EBus current is
                    // given. The EtherCATp block below may create it instead.
                    if (configSlave.Information.Info.EbusCurrent != null)
                    {
                        // EbusCurrent was already checked for null, so GetValueOrDefault just
                        // unwraps the value here.
                        slaveDevice.Info.Electrical = new InfoTypeElectrical
                                                          {
                                                              EBusCurrent = configSlave.Information.Info.EbusCurrent.GetValueOrDefault(),
                                                          };
                    }

                    #region EtherCATp

                    // EtherCATp data hangs under Electrical. If no EBus current created that
                    // element above, an empty one is made first so the assignment below has a
                    // parent.
                    if (configSlave.Information.Info.EtherCatpSupported)
                    {
                        // If the EBus branch already ran, this keeps its Electrical object and its
                        // EBusCurrent value instead of replacing them.
                        if (slaveDevice.Info.Electrical == null)
                        {
                            slaveDevice.Info.Electrical = new InfoTypeElectrical();
                        }

                        // Up and Us are built the same way. A minimum voltage of 0 is marked
                        // absent, PowerSupply is present only when true, and the current value is
                        // cast to Single with its load type mapped by ToLoadType.
                        slaveDevice.Info.Electrical.EtherCATp = new InfoTypeElectricalEtherCATp
                                                                {
                                                                    Device = new InfoTypeElectricalEtherCATpDevice
                                                                    {
                                                                        Up = new InfoTypeElectricalEtherCATpDeviceUP
                                                                        {
                                                                            MinVoltageSpecified = configSlave.Information.Info.MinVoltageUp != 0,
                                                                            MinVoltage = (Single)configSlave.Information.Info.MinVoltageUp,
                                                                            PowerSupplySpecified = configSlave.Information.Info.PowerSupplyUp,
                                                                            PowerSupply = configSlave.Information.Info.PowerSupplyUp,
                                                                            Current = new InfoTypeElectricalEtherCATpDeviceUPCurrent
                                                                            {
                                                                                Value = (Single)configSlave.Information.Info.CurrentUp,
                                                                                Type = ToLoadType(configSlave.Information.Info.CurrentTypeUp),
                                                                            },
                                                                        },
                                                                        Us = new InfoTypeElectricalEtherCATpDeviceUS
                                                                        {
                                                                            MinVoltageSpecified = configSlave.Information.Info.MinVoltageUs != 0,
                                                                            MinVoltage = (Single)configSlave.Information.Info.MinVoltageUs,
                                                                            PowerSupplySpecified = configSlave.Information.Info.PowerSupplyUs,
                                                                            PowerSupply = configSlave.Information.Info.PowerSupplyUs,
                                                                            Current = new InfoTypeElectricalEtherCATpDeviceUSCurrent
                                                                            {
                                                                                Value = (Single)configSlave.Information.Info.CurrentUs,
                                                                                Type =  ToLoadType(configSlave.Information.Info.CurrentTypeUs),
                                                                            },
                                                                        },
                                                                    },
                                                                };

                        if (configSlave.Information.Info.UpLoadEnable
                            && slaveDevice.Info.Electrical.EtherCATp.Device.Up != null)
                        {
                            slaveDevice.Info.Electrical.EtherCATp.Device.Up.External = new InfoTypeElectricalEtherCATpDeviceUPChannel[1];
                        }

                        if (configSlave.Information.Info.UsLoadEnable
                            && slaveDevice.Info.Electrical.EtherCATp.Device.Us != null)
                        {
                            slaveDevice.Info.Electrical.EtherCATp.Device.Us.External = new InfoTypeElectricalEtherCATpDeviceUSChannel[1];
                        }

                        // Both maximum currents are always written once EtherCATp is supported,
                        // cast to Single, with no check for zero.
                        slaveDevice.Info.Electrical.EtherCATp.PowerSupply = new InfoTypeElectricalEtherCATpPowerSupply
                                                                            {
                                                                                Up =
                                                                                    new InfoTypeElectricalEtherCATpPowerSupplyUP
                                                                                    {
                                                                                        MaxCurrent = (Single)configSlave.Information.Info.MaxCurrentUp,
                                                                                    },
                                                                                Us =
                                                                                    new InfoTypeElectricalEtherCATpPowerSupplyUS
                                                                                    {
                                                                                        MaxCurrent = (Single)configSlave.Information.Info.MaxCurrentUs,
                                                                                    },
                                                                            };
                    }

                    #endregion

                    #endregion

                    #region Device Type: Info - StateMachine

                    // The StateMachine element may exist without a Timeout child when the source
                    // has a state machine but no timeout block.
                    if (configSlave.Information.Info.StateMachine != null)
                    {
                        slaveDevice.Info.StateMachine = new InfoTypeStateMachine();

                        if (configSlave.Information.Info.StateMachine.Timeout != null)
                        {
                            // The four timeouts are copied together and cast to Int32; the source
                            // offers no way to leave out only one of them.
                            slaveDevice.Info.StateMachine.Timeout = new InfoTypeStateMachineTimeout
                                                                    {
                                                                        PreopTimeout =
                                                                            (Int32)configSlave.Information.Info.StateMachine.Timeout.
                                                                            PreopTimeout,
                                                                        SafeopOpTimeout =
                                                                            (Int32)configSlave.Information.Info.StateMachine.Timeout.
                                                                            SafeopOpTimeout,
                                                                        BackToInitTimeout =
                                                                            (Int32)configSlave.Information.Info.StateMachine.Timeout.
                                                                            BackToInitTimeout,
                                                                        BackToSafeopTimeout =
                                                                            (Int32)configSlave.Information.Info.StateMachine.Timeout.
                                                                            BackToSafeopTimeout,
                                                                    };
                        }
                    }

                    #endregion

                    #region Device Type: Info - Ports

                    // Each source port becomes one port entry in the same order, with type,
                    // connectors and the EtherCATp part produced by their own helpers.
                    if (configSlave.Information.Info.Ports != null)
                    {
                        var portList = new List<InfoTypePort>();

                        foreach (var portItem in configSlave.Information.Info.Ports)
                        {
                            // PortToEtherCatp receives the whole port item rather than a single
                            // field, so it can read any of the item's properties.
                            var port = new InfoTypePort
                                       {
                                           Type = ParsePortType(portItem.Type),
                                           Connector = ToInfoPortConnectors(portItem.Connectors),
                                           Label = portItem.Label,
                                           EtherCATp = PortToEtherCatp(portItem),
                                       };

                            portList.Add(port);
                        }

                        // A null port list leaves Port unset, and an empty list gives an empty
                        // array.
                        slaveDevice.Info.Port = portList.ToArray();
                    }

                    #endregion

                    #region Device Type: Info - Vendor specific

                    if (configSlave.Information.Info.VendorSpecific != null)
                    {
                        // Vendor-specific XML under Info is serialized through the same helper and
                        // with the same arguments as the device-level vendor block below; the
                        // caller's binary flag is passed through unchanged.
                        slaveDevice.Info.VendorSpecific = SerializeXmlDocument(configSlave.Information.Info.VendorSpecific, binary, true);
                    }

                    #endregion

                    // The identification address is cast to UInt32 before ToHexDec; a missing
                    // value yields null and leaves the element out.
                    slaveDevice.Info.IdentificationAdo = (configSlave.Information.Info.IdentificationAdo != null)
                                                            ? EcXmlUtility.ToHexDec((UInt32)configSlave.Information.Info.IdentificationAdo.Value)
                                                            : null;
                    // IdentificationReg134 appears only when true.
                    slaveDevice.Info.IdentificationReg134Specified = configSlave.Information.Info.IdentificationReg134;
                    slaveDevice.Info.IdentificationReg134 = configSlave.Information.Info.IdentificationReg134;

                    #region Device Type: Info - Mailbox

                    // The Mailbox timeout element is written when at least one of the two timeouts
                    // is set. Each missing side then gets its fixed default: request 100, response
                    // 1000. For example, a request timeout of 200 with no response timeout gives
                    // 200 and 1000.
                    if (configSlave.Information.Info.MailboxRequestTimeout != null ||
                        configSlave.Information.Info.MailboxResponseTimeout != null)
                    {
                        slaveDevice.Info.Mailbox = new InfoTypeMailbox
                                                   {
                                                       Timeout = new InfoTypeMailboxTimeout
                                                                 {
                                                                     RequestTimeout =
                                                                         configSlave.Information.Info.MailboxRequestTimeout ?? 100,
                                                                     ResponseTimeout = configSlave.Information.Info.MailboxResponseTimeout ?? 1000,
                                                                 },
                                                   };
                    }

                    #endregion
                }

                #endregion

                #region Device Type - SU

                // Sync units are copied only when a list exists. Each nullable flag becomes a
                // value, false when missing, plus a Specified flag that records whether it was
                // set.
                if (configSlave.Information.SyncUnits != null)
                {
                    var syncUnitList = new List<DeviceTypeSU>();

                    foreach (var syncUnit in configSlave.Information.SyncUnits)
                    {
                        // Content becomes the element's text value unchanged.
                        DeviceTypeSU syncUnitItem = new DeviceTypeSU
                                                    {
                                                        SeparateSu = syncUnit.SeparateSu ?? false,
                                                        SeparateSuSpecified = syncUnit.SeparateSu != null,
                                                        SeparateFrame = syncUnit.SeparateFrame ?? false,
                                                        SeparateFrameSpecified = syncUnit.SeparateFrame != null,
                                                        Value = syncUnit.Content,
                                                    };

                        syncUnitList.Add(syncUnitItem);
                    }

                    // Keeps the source order of the sync units.
                    slaveDevice.Su = syncUnitList.ToArray();
                }

                // Device-level vendor-specific XML is serialized the same way as the Info-level
                // block, with binary passed through.
                if (configSlave.Information.VendorSpecific != null)
                {
                    slaveDevice.VendorSpecific = SerializeXmlDocument(configSlave.Information.VendorSpecific, binary, true);
                }

                #endregion

                #region Device Type - Profile

                // Unlike the optional sections above, Profiles is enumerated without a null check,
                // so every slave must supply the list. An empty list gives an empty Profile array.
                var profileList = new List<DeviceTypeProfile>();

                foreach (var profile in configSlave.Information.Profiles)
                {
                    DeviceTypeProfile item = new DeviceTypeProfile();
                    // WriteProfileInto fills the new item in place instead of returning one.
                    WriteProfileInto(profile, item);

                    profileList.Add(item);
                }

                // Profiles keep source order.
                slaveDevice.Profile = profileList.ToArray();

                #endregion

                #region Device Type - Fmmu

                // Fmmus is enumerated directly as well, so it must be non-null for every slave.
                var fmmuList = new List<DeviceTypeFmmu>();

                foreach (var fmmuItem in configSlave.Information.Fmmus)
                {
                    // The FMMU type is turned into the element text by GetFmmuTypeName. Missing Sm
                    // or Su indices become 0 with their Specified flag false.
                    DeviceTypeFmmu fmmu = new DeviceTypeFmmu
                                              {
                                                  Value = GetFmmuTypeName(fmmuItem.Type),
                                                  SmSpecified = fmmuItem.Sm != null,
                                                  Sm = (Int32)fmmuItem.Sm.GetValueOrDefault(),
                                                  SuSpecified = fmmuItem.Su != null,
                                                  Su = (Int32)fmmuItem.Su.GetValueOrDefault(),
                                              };

                    fmmuList.Add(fmmu);
                }

                // FMMU entries keep source order.
                slaveDevice.Fmmu = fmmuList.ToArray();

                #endregion

                #region Device Type - Sm

                // SyncManagers must also be non-null; each entry becomes one SM element in source
                // order.
                var syncManagerList = new List<DeviceTypeSM>();

                foreach (var syncManager in configSlave.Information.SyncManagers)
                {
                    // Sizes are written as decimal strings, and each missing size becomes null. A
                    // StartAddress of 0 is treated as absent, while other values go through
                    // ToHexDec. Enable maps true and false to two string-table values and null to
                    // no attribute. ControlByte is always written.
                    DeviceTypeSM item = new DeviceTypeSM
                                        {
                                            Value = GetSyncManagerTypeName(syncManager.Type),
                                            DefaultSize = syncManager.DefaultSize != null ? syncManager.DefaultSize.Value.ToString() : null,
                                            MinSize = syncManager.MinSize != null ? syncManager.MinSize.Value.ToString() : null,
                                            MaxSize = syncManager.MaxSize != null ? syncManager.MaxSize.Value.ToString() : null,
                                            VirtualSpecified = syncManager.Virtual != null,
                                            Virtual = syncManager.Virtual ?? false,
                                            StartAddress = syncManager.StartAddress != 0 ? EcXmlUtility.ToHexDec(syncManager.StartAddress) : null,
                                            Enable = syncManager.Enable != null ? (syncManager.Enable.Value ? StringTable.GetString52() : StringTable.GetString22()) : null,
                                            ControlByte = syncManager.ControlByte.ToString(),
                                            OpOnlySpecified = syncManager.OpOnly,
                                            OpOnly = syncManager.OpOnly,
                                        };

                    // Added in the order the slave lists its sync managers.
                    syncManagerList.Add(item);
                }

                // An empty SyncManagers list yields an empty SM array rather than null.
                slaveDevice.Sm = syncManagerList.ToArray();

                #endregion

                #region Device Type - Pdo - RxPdo / TxPdo

                // Output PDOs are written as RxPdo and input PDOs as TxPdo, both through the
                // shared ToPdoType converter. Neither list is checked for null.
                slaveDevice.RxPdo = configSlave.Information.OutputPdos.Select(EcEsiFile.ToPdoType).ToArray();
                slaveDevice.TxPdo = configSlave.Information.InputPdos.Select(EcEsiFile.ToPdoType).ToArray();

                #endregion

                #region Device Type - Mailbox

                // Without a source Mailbox the device gets no Mailbox element, so none of the
                // protocol sections below are written.
                if (configSlave.Information.Mailbox != null)
                {
                    // A null DataLinkLayer is written as false.
                    slaveDevice.Mailbox = new DeviceTypeMailbox
                                          {
                                              DataLinkLayer = (configSlave.Information.Mailbox.DataLinkLayer) ?? false,
                                          };

                    // Each AoE flag is marked present only when true. The init commands are
                    // converted by ExportAoeInitCommands.
                    if (configSlave.Information.Mailbox.Aoe != null)
                    {
                        slaveDevice.Mailbox.AoE = new DeviceTypeMailboxAoE
                                                  {
                                                      AdsRouterSpecified = configSlave.Information.Mailbox.Aoe.AdsRouter,
                                                      AdsRouter = configSlave.Information.Mailbox.Aoe.AdsRouter,
                                                      GenerateOwnNetIdSpecified = configSlave.Information.Mailbox.Aoe.GenerateOwnNetId,
                                                      GenerateOwnNetId = configSlave.Information.Mailbox.Aoe.GenerateOwnNetId,
                                                      InitializeOwnNetIdSpecified = configSlave.Information.Mailbox.Aoe.InitializeOwnNetId,
                                                      InitializeOwnNetId = configSlave.Information.Mailbox.Aoe.InitializeOwnNetId,
                                                      InitCmd = ExportAoeInitCommands(configSlave.Information.Mailbox.Aoe.AoEInitCommands),
                                                  };
                    }

                    if (configSlave.Information.Mailbox.Eoe != null)
                    {
                        // EoE values are copied directly with no Specified flags, and the init
                        // commands are converted by their own export helper.
                        slaveDevice.Mailbox.EoE = new DeviceTypeMailboxEoE
                                                  {
                                                      IP = configSlave.Information.Mailbox.Eoe.IpAddressAssigned,
                                                      MAC = configSlave.Information.Mailbox.Eoe.VirtualMacAddressAssigned,
                                                      TimeStamp = configSlave.Information.Mailbox.Eoe.TimeStampSupported,
                                                      InitCmd = ExportEoeInitCommands(configSlave.Information.Mailbox.Eoe.EoEInitCommands),
                                                  };
                    }

                    if (configSlave.Information.Mailbox.Coe != null)
                    {
                        // Each nullable CoE flag follows one pattern: Specified when the source
                        // value exists, and false when it is missing. SdoUploadWithMaxLength,
                        // TimeDistribution and EdsFile are copied as they are.
                        slaveDevice.Mailbox.CoE = new DeviceTypeMailboxCoE
                                                  {
                                                      SdoInfoSpecified = configSlave.Information.Mailbox.Coe.SdoInfo != null,
                                                      SdoInfo = configSlave.Information.Mailbox.Coe.SdoInfo ?? false,
                                                      PdoAssignSpecified = configSlave.Information.Mailbox.Coe.PdoAssign != null,
                                                      PdoAssign = configSlave.Information.Mailbox.Coe.PdoAssign ?? false,
                                                      PdoConfigSpecified = configSlave.Information.Mailbox.Coe.PdoConfig != null,
                                                      PdoConfig = configSlave.Information.Mailbox.Coe.PdoConfig ?? false,
                                                      PdoUploadSpecified = configSlave.Information.Mailbox.Coe.PdoUpload != null,
                                                      PdoUpload = configSlave.Information.Mailbox.Coe.PdoUpload ?? false,
                                                      CompleteAccessSpecified = configSlave.Information.Mailbox.Coe.CompleteAccess != null,
                                                      CompleteAccess = configSlave.Information.Mailbox.Coe.CompleteAccess ?? false,
                                                      DiagHistorySpecified = configSlave.Information.Mailbox.Coe.DiagHistory != null,
                                                      DiagHistory = configSlave.Information.Mailbox.Coe.DiagHistory ?? false,
                                                      SdoUploadWithMaxLength = configSlave.Information.Mailbox.Coe.SdoUploadWithMaxLength,
                                                      TimeDistribution = configSlave.Information.Mailbox.Coe.TimeDistribution,
                                                      EdsFile = configSlave.Information.Mailbox.Coe.EdsFile,
                                                      SegmentedSdoSpecified = configSlave.Information.Mailbox.Coe.SegmentedSdo != null,
                                                      SegmentedSdo = configSlave.Information.Mailbox.Coe.SegmentedSdo ?? false,
                                                      InitCmd = ExportCoeInitCommands(configSlave.Information.Mailbox.Coe.CoEInitCommands),
                                                  };
                    }

                    if (configSlave.Information.Mailbox.Soe != null)
                    {
                        // A channel count of 0 is marked absent; other counts are cast to Int32.
                        slaveDevice.Mailbox.SoE = new DeviceTypeMailboxSoE
                                                  {
                                                      ChannelCountSpecified = configSlave.Information.Mailbox.Soe.ChannelCount != 0,
                                                      ChannelCount = (Int32)configSlave.Information.Mailbox.Soe.ChannelCount,
                                                      InitCmd = ExportSoeInitCommands(configSlave.Information.Mailbox.Soe.SoEInitCommands),
                                                  };
                    }

                    if (configSlave.Information.Mailbox.Foe != null)
                    {
                        // FoE and VoE carry no data here; an empty element only records that the
                        // protocol is present.
                        slaveDevice.Mailbox.FoE = new DeviceTypeMailboxFoE();
                    }

                    if (configSlave.Information.Mailbox.Voe != null)
                    {
                        slaveDevice.Mailbox.VoE = new DeviceTypeMailboxVoE();
                    }
                }

                #endregion

                #region Device Type - Slots

                // Slots are written only when the source defines them. MaxSlotCount and
                // MaxSlotGroupCount become null when missing, while the four increment values are
                // always written as ToString text.
                if (configSlave.Information.Slots != null)
                {
                    // DownloadModuleIdentList is present only when true. DownloadModuleAddressList
                    // is present whenever it is non-null, even when false, because its flag tests
                    // for null rather than for the value.
                    slaveDevice.Slots = new DeviceTypeSlots
                                        {
                                            MaxSlotCount = configSlave.Information.Slots.MaxSlotCount != null ? configSlave.Information.Slots.MaxSlotCount.Value.ToString() : null,
                                            MaxSlotGroupCount = configSlave.Information.Slots.MaxSlotGroupCount != null ? configSlave.Information.Slots.MaxSlotGroupCount.Value.ToString() : null,
                                            SlotPdoIncrement = configSlave.Information.Slots.SlotPdoIncrement.ToString(),
                                            SlotGroupPdoIncrement = configSlave.Information.Slots.SlotGroupPdoIncrement.ToString(),
                                            SlotIndexIncrement = configSlave.Information.Slots.SlotIndexIncrement.ToString(),
                                            SlotGroupIndexIncrement = configSlave.Information.Slots.SlotGroupIndexIncrement.ToString(),
                                            DownloadModuleIdentList = configSlave.Information.Slots.DownloadModuleIdentList,
                                            DownloadModuleIdentListSpecified = configSlave.Information.Slots.DownloadModuleIdentList,
                                            DownloadModuleAddressList = configSlave.Information.Slots.DownloadModuleAddressList.GetValueOrDefault(false),
                                            DownloadModuleAddressListSpecified = configSlave.Information.Slots.DownloadModuleAddressList != null,
                                            DownloadModuleListTransition = TransitionTypeToString(configSlave.Information.Slots.DownloadModuleListTransition),
                                            Slot = ConvertSlotTypes(configSlave.Information.Slots),
                                            SlotGroupData = ToSlotGroupDataArray(configSlave.Information.Slots.SlotGroupDataList),
                                            ModulePdoGroup = ToModulePdoGroupArray(configSlave.Information.Slots.ModulePdoGroupList),
                                        };
                }

                #endregion

                #region Modules

                // Modules are built only when both ModulesCache and InfoReferenceList are
                // non-null; the module data itself is read from the InfoReferenceList entries.
                if (configSlave.Information.ModulesCache != null && configSlave.Information.InfoReferenceList != null)
                {
                    var moduleList = new List<EtherCATInfoDescriptionsModule>();

                    // Flattens the nested lists, turning every item of every reference into one
                    // module tagged with its reference's file name. For example, two references
                    // holding 3 and 2 items give 5 modules.
                    foreach (var moduleTypeList in configSlave.Information.InfoReferenceList)
                    {
                        foreach (var moduleType in moduleTypeList.Items)
                        {
                            // Optional PDO lists and the safety mapping stay null when missing,
                            // and the module icon uses the same choice pattern as the device icon.
                            var module = new EtherCATInfoDescriptionsModule
                                         {
                                             ModulesFilename = moduleTypeList.ModulesFilename,
                                             Crc32 = moduleType.Crc32 != null ? moduleType.Crc32.ToString() : null,
                                             Type = new ModuleTypeType
                                                    {
                                                        Value = moduleType.Type,
                                                        ModuleIdent = moduleType.ModuleIdent.ToString(),
                                                        ModuleClass = moduleType.ModuleClass,
                                                        ModulePdoGroupSpecified = moduleType.ModulePdoGroup != 0,
                                                        ModulePdoGroup = (Int32)moduleType.ModulePdoGroup,
                                                        SRA_ParameterSupportedSpecified = moduleType.SraParameterSupported != null,
                                                        SRA_ParameterSupported = moduleType.SraParameterSupported ?? false,
                                                    },
                                             Name = ToNameTypes(moduleType.Name),
                                             RxPdo = moduleType.RxPdo != null ? moduleType.RxPdo.Select(EcEsiFile.ToPdoType).ToArray() : null,
                                             TxPdo = moduleType.TxPdo != null ? moduleType.TxPdo.Select(EcEsiFile.ToPdoType).ToArray() : null,
                                             SafetyParaMapping = moduleType.SafetyParaMapping != null ? moduleType.SafetyParaMapping.Select(EcEsiFile.ToPdoType).ToArray() : null,
                                             Mailbox = CreateMailbox(moduleType.CoEInitCommands),
                                             Profile = WriteProfile(moduleType.Profile),
                                             DcOpModeName = moduleType.DcOpModeName,
                                             ItemElementName = ItemChoiceType1.ImageData16x14,
                                             Item = moduleType.ImageData16X14,
                                         };

                            moduleList.Add(module);
                        }
                    }

                    // An empty result is stored as null rather than an empty array. This is a
                    // document-level member, so a later slave that reaches this point replaces it.
                    this._xmlContent.Descriptions.Modules = moduleList.Count > 0 ? moduleList.ToArray() : null;
                }

                #endregion

                #region Device Type - Dc

                // DC flags follow the same rule as the rest: plain Booleans are present only when
                // true, and nullable ones are present when set. TimeLoopControlOnly has no
                // Specified flag, so null becomes false.
                if (configSlave.Information.Dc != null)
                {
                    slaveDevice.Dc = new DeviceTypeDC
                                     {
                                         ExternalRefClockSpecified = configSlave.Information.Dc.ExternalRefClock,
                                         ExternalRefClock = configSlave.Information.Dc.ExternalRefClock,
                                         PotentialReferenceClockSpecified = configSlave.Information.Dc.PotentialRefClock != null,
                                         PotentialReferenceClock = configSlave.Information.Dc.PotentialRefClock ?? false,
                                         TimeLoopControlOnly = configSlave.Information.Dc.TimeLoopControlOnly ?? false,
                                         Unknown64BitSpecified = configSlave.Information.Dc.Unknown64Bit,
                                         Unknown64Bit = configSlave.Information.Dc.Unknown64Bit,
                                         UnknownFRMWSpecified = configSlave.Information.Dc.UnknownFrmw,
                                         UnknownFRMW = configSlave.Information.Dc.UnknownFrmw,
                                         OpMode = DcOpModesToXml(configSlave.Information.Dc.OpModes),
                                     };
                }

                #endregion

                #region Device Type - ESC

                if (configSlave.Information.Esc != null)
                {
                    // The three ESC values are written with ToString under their register-named
                    // members, and each missing value becomes null.
                    slaveDevice.ESC = new DeviceTypeESC
                                      {
                                          Reg0400 = (configSlave.Information.Esc.WatchdogMultiplier != null) ? configSlave.Information.Esc.WatchdogMultiplier.Value.ToString() : null,
                                          Reg0410 = (configSlave.Information.Esc.PdiWatchdog != null) ? configSlave.Information.Esc.PdiWatchdog.Value.ToString() : null,
                                          Reg0420 = (configSlave.Information.Esc.SmWatchdog != null) ? configSlave.Information.Esc.SmWatchdog.Value.ToString() : null,
                                      };
                }

                #endregion

                #region Device Type - Eeprom

                // The EEPROM block is converted wholesale by EepromToXml only when present.
                if (configSlave.Information.Eeprom != null)
                {
                    slaveDevice.Eeprom = EepromToXml(configSlave.Information.Eeprom);
                }

                #endregion

                // The device is added only after every section has been filled, so the list holds
                // complete devices in input order.
                items.Add(slaveDevice);

                #endregion
            }

            // Devices is assigned once after the loop; an empty configSlaves array, if the
            // argument check lets it through, gives an empty Devices array.
            this._xmlContent.Descriptions.Devices = items.ToArray();
        }
    }
}
