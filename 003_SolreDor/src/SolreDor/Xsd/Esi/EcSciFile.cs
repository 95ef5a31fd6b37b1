/*
 * Turns configured EtherCAT slave descriptions into an EtherCATInfo object tree and serializes it
 * to bytes, a stream or a file. GenerateXmlContent builds the tree into the _xmlContent field. It
 * mixes static device data from each EcEsiConfigSlave with the settings, PDO mappings, DC data and
 * mailbox init commands of one SyvoLioSlave. SaveContent serializes whatever _xmlContent currently
 * holds, so it must run after a GenerateXmlContent call; SaveToBytes and the Save overloads
 * perform both steps in that order. The private Convert overloads map the slave model types onto
 * the generated schema types, and failures are logged and reported as false or null rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using App.Strings;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Generated;
using EniExport;

namespace SolreDor.Xsd.Esi
{
	/// <summary>
	/// Holds one generated document at a time: the instance is stateful, and each successful
	/// generation replaces the previous document.
	/// </summary>
	public class EcSciFile
	{
		/// <summary>
		/// Assigned only by GenerateXmlContent and read by SaveContent; it stays null until the
		/// first generation gets past the list check.
		/// </summary>
		private EtherCATInfo _xmlContent;

		/// <summary>
		/// Validates all three arguments, creates or truncates the target file, and delegates to
		/// the stream overload. An exception from file creation is logged and becomes false.
		/// </summary>
		public bool Save(EcEsiConfigSlave slave, SyvoLioSlave eniSlave, string filename)
		{
			// The Assert helpers are used so that a true result means the check failed, and the
			// method then returns false at once.
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "ErrorEsiEnvelopeNoSlave")) return false;
			if (DraneZa.Logger.InternalError.AssertArgument(eniSlave != null, "ErrorEsiEnvelopeNoEniSlave")) return false;
			if (DraneZa.Logger.InternalError.AssertPathArgument(filename, "ErrorEsiEnvelopePath")) return false;

			try
			{
				// The using block disposes the file stream even when the stream overload returns
				// false.
				using (var fs = File.Create(filename))
					return Save(slave, eniSlave, filename, fs);
			}
			catch (Exception ex)
			{
				DraneZa.Logger.LogManager.GlobalLogger.LogException("ErrorEsiEnvelopeSave", ex);
				return false;
			}
		}

		/// <summary>
		/// Unlike the file overload, this one does not check eniSlave. A null eniSlave throws
		/// inside GenerateXmlContent, and the catch below turns that into a logged false.
		/// </summary>
		public bool Save(EcEsiConfigSlave slave, SyvoLioSlave eniSlave, string filename, Stream stream)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "ErrorEsiEnvelopeNoSlave")) return false;
			if (DraneZa.Logger.InternalError.AssertStreamArgument(stream, true, "ErrorEsiEnvelopeStream")) return false;

			try
			{
				// Generation and serialization finish in memory first, so nothing reaches the
				// caller's stream when either step fails and null comes back.
				var b = SaveToBytes(slave, eniSlave, filename);
				if (b == null)
					return false;
				EcXmlUtility.CopyStream(new MemoryStream(b), stream);
				return true;
			}
			catch (Exception ex)
			{
				// The exception is logged under the same key as the file overload, so both paths
				// report save failures alike.
				DraneZa.Logger.LogManager.GlobalLogger.LogException("ErrorEsiEnvelopeSave", ex);
			}
			return false;
		}

		/// <summary>
		/// Wraps the single slave in a one-element array, so the multi-device generator produces
		/// exactly one Devices entry, then serializes the result. Returns null when serialization
		/// fails. The generated tree also stays in _xmlContent for later SaveContent calls.
		/// </summary>
		public byte[] SaveToBytes(EcEsiConfigSlave slave, SyvoLioSlave eniSlave, string filename)
		{
			// Regeneration happens on every call, so each call gets a new Guid in the creator
			// block.
			GenerateXmlContent(new[] { slave }, eniSlave, filename);
			return SaveContent();
		}

		/// <summary>
		/// Writes the most recently generated content to a file without regenerating it, so the
		/// Guid and data match the previous generation.
		/// </summary>
		public bool SaveContent(string filename)
		{
			if (DraneZa.Logger.InternalError.AssertPathArgument(filename, "ErrorSaveEsiContentFilePath")) return false;

			try
			{
				// Serialization happens inside the using block, so the file handle is released
				// whether or not bytes are produced.
				using (var fs = File.Create(filename))
				{
					var b = SaveContent();
					if (b == null)
						return false;
					EcXmlUtility.CopyStream(new MemoryStream(b), fs);
					return true;
				}
			}
			catch (Exception ex)
			{
				DraneZa.Logger.LogManager.GlobalLogger.LogException("ErrorSaveEsiContentFile", ex);
				return false;
			}
		}

		public byte[] SaveContent()
		{
			// Refuses to serialize before GenerateXmlContent has filled _xmlContent, and returns
			// null instead of an empty document.
			if (DraneZa.Logger.InternalError.AssertArgument(_xmlContent != null, "ErrorSaveEsiContentBeforeGenerated")) return null;

			try
			{
				// Serializing into memory means callers only ever copy a complete byte array.
				var ms = new MemoryStream();
				SyvoLioTypeSerializer.Instance.Serialize(ms, _xmlContent, false);
				return ms.ToArray();
			}
			catch (Exception ex)
			{
				DraneZa.Logger.LogManager.GlobalLogger.LogException("ErrorSaveEsiContentFile", ex);
				return null;
			}
		}

		/// <summary>
		/// Builds a fresh EtherCATInfo with one group and one device per entry in configSlaves. The
		/// group, the identity check modes, the state-machine timeouts, the watchdogs, the PDOs,
		/// the DC op mode and the mailbox init commands all come from the single eniSlave. With
		/// several configs, every device therefore shares those values. When the list check fails,
		/// the method returns without touching _xmlContent.
		/// </summary>
		public void GenerateXmlContent(EcEsiConfigSlave[] configSlaves, SyvoLioSlave eniSlave, string filename)
		{
			if (DraneZa.Logger.InternalError.AssertListArgument(configSlaves, StringTable.GetString850())) return;

			// eniSlave is dereferenced here without a check; a null group only selects the
			// fallback branch below.
			var group = eniSlave.GetEsiGroup();
			// Groups is sized to exactly one element, which one of the two branches below fills.
			_xmlContent = new EtherCATInfo {Descriptions = new EtherCATInfoDescriptions {Groups = new EtherCATInfoDescriptionsGroup[1]}};

			// With a group, its id becomes the type and its description the localized name.
			// Without one, the same string-table value serves as both type and name, and each
			// device's GroupType later uses that value as well.
			if (group != null)
				_xmlContent.Descriptions.Groups[0] = new EtherCATInfoDescriptionsGroup {
					Type = group.GroupId,
					Name = Convert(SolreDor.Xml.Esi.EcEsiFile.ToEsiText(group.Description))
				};
			else
				_xmlContent.Descriptions.Groups[0] = new EtherCATInfoDescriptionsGroup {
					Type = StringTable.GetString851(),
					Name = Convert(StringTable.GetString851())
				};

			// Devices are collected in config order and assigned to the document only after the
			// loop.
			var xmlDevs = new List<EtherCATInfoDescriptionsDevice>();
			foreach (var config in configSlaves)
			{
				var xmlDev = new EtherCATInfoDescriptionsDevice();

				// Vendor sits on the document root, so each iteration overwrites it and the last
				// config's vendor id and name are the ones kept.
				_xmlContent.Vendor = new EtherCATInfoVendor {
					Id = config.Id.VendorId.ToString(),
					Name = Convert(config.Id.VendorName)
				};

				// Name and URL pass through the string Convert, so a null text in the config
				// yields a null name array.
				xmlDev.Name = Convert(config.Information.Name);
				xmlDev.URL = Convert(config.Information.Url);
				xmlDev.Physics = config.Information.Physics;
				xmlDev.GroupType = group != null ? group.GroupId : StringTable.GetString851();
				// RevisionNo defaults to 0 when absent, while a zero SerialNo is left null. The
				// three check modes come from the ENI settings rather than the config. Their
				// Specified flags are forced true, so they are always marked present.
				xmlDev.Type = new DeviceTypeType {
					ProductCode = EcXmlUtility.ToHexDec(config.Information.ProductCode),
					RevisionNo = EcXmlUtility.ToHexDec(config.Information.RevisionNo ?? 0),
					SerialNo = config.Information.SerialNo != 0 ? EcXmlUtility.ToHexDec(config.Information.SerialNo) : null,
					CheckProductCodeSpecified = true,
					CheckProductCode = eniSlave.SettingsData.Settings.CheckProductCode ? DeviceTypeTypeCheckProductCode.EQ : DeviceTypeTypeCheckProductCode.NONE,
					CheckRevisionNoSpecified = true,
					CheckRevisionNo = ConvertCheckRevisionNo(eniSlave.SettingsData.Settings.CheckRevisionNo),
					CheckSerialNoSpecified = true,
					CheckSerialNo = eniSlave.SettingsData.Settings.CheckSerialNo ? DeviceTypeTypeCheckSerialNo.EQ : DeviceTypeTypeCheckSerialNo.NONE,
					Value = config.Information.Type,
					ModulePdoGroup = (int)config.Information.ModulePdoGroup,
					UseLrdLwr = eniSlave.SettingsData.Settings.UseLrdLwr,
					UseLrdLwrSpecified = true
				};
				// The creator block is filled from OEM data. The vendor id falls back to a fixed
				// constant when the OEM value reads as 0 as an integer. The name is the file name
				// without its extension; a null filename gives a null name.
				xmlDev.Sci = new DeviceTypeSci {
					CreatedBy = new DeviceTypeSciCreatedBy {
						Company = DraneZa.EcOemDataManager.Instance.Get(StringTable.GetString852()),
						VendorId = DraneZa.EcOemDataManager.Instance.GetAsInt(StringTable.GetString853()) != 0 ? DraneZa.EcOemDataManager.Instance.Get(StringTable.GetString853()) : 16724u.ToString(),
						Tool = new DeviceTypeSciCreatedByTool {
							Value = DraneZa.EcOemDataManager.Instance.Get(StringTable.GetString201()),
							Version = SolreDorDefaults.AssemblyVersionString
						}
					},
					Guid = Guid.NewGuid().ToString(),
					Name = Convert(Path.GetFileNameWithoutExtension(filename))
				};

				// Sub-devices mark PreviousDevice and PreviousPortNo as present only when the
				// source values exist, and write 0 as a placeholder otherwise. A missing product
				// code or revision becomes null.
				if (config.Information.SubDevices != null)
				{
					var xmlSubDevs = new List<DeviceTypeSubDevice>();
					foreach (var subDev in config.Information.SubDevices)
					{
						var xmlSubDev = new DeviceTypeSubDevice
						{
							PreviousDeviceSpecified = subDev.PreviousDevice != null,
							PreviousDevice = (int)(subDev.PreviousDevice ?? 0),

							ProductCode = subDev.ProductCode != null ? EcXmlUtility.ToHexDec(subDev.ProductCode.Value) : null,
							RevisionNo = subDev.RevisionNo != null ? EcXmlUtility.ToHexDec(subDev.RevisionNo.Value) : null,

							PreviousPortNoSpecified = subDev.PreviousPortNo != null,
							PreviousPortNo = (int)(subDev.PreviousPortNo ?? 0)
						};

						xmlSubDevs.Add(xmlSubDev);
					}
					xmlDev.SubDevice = xmlSubDevs.ToArray();
				}

				// The icon bytes are always tagged with the 16x14 image choice, including when
				// IconAsBytes is null.
				xmlDev.Item = config.Information.IconAsBytes;
				xmlDev.ItemElementName = ItemChoiceType6.ImageData16x14;
				xmlDev.Invisible = config.Information.Invisible;
				// Crc32 is written with its plain ToString, so its text form depends on the
				// property's own type.
				if (config.Information.Crc32 != null)
					xmlDev.Crc32 = config.Information.Crc32.ToString();

				if (config.Information.Info != null)
				{
					xmlDev.Info = new InfoType();

					// Electrical is created here only for an E-bus current. The EtherCATp branch
					// below creates it on demand, so either feature can appear alone or both
					// together.
					if (config.Information.Info.EbusCurrent != null)
					{
						xmlDev.Info.Electrical = new InfoTypeElectrical {
							EBusCurrent = (int)config.Information.Info.EbusCurrent
						};
					}

					if (config.Information.Info.EtherCatpSupported)
					{
						if (xmlDev.Info.Electrical == null) xmlDev.Info.Electrical = new InfoTypeElectrical();
						// Both the Up and Us sides are filled from the config, with voltages and
						// currents cast to float and load types mapped by EcEsiFile.ToLoadType.
						xmlDev.Info.Electrical.EtherCATp = new InfoTypeElectricalEtherCATp {
							Device = new InfoTypeElectricalEtherCATpDevice {
								Up = new InfoTypeElectricalEtherCATpDeviceUP {
									MinVoltage = (float)config.Information.Info.MinVoltageUp,
									PowerSupply = config.Information.Info.PowerSupplyUp,
									Current = new InfoTypeElectricalEtherCATpDeviceUPCurrent {
										Value = (float)config.Information.Info.CurrentUp,
										Type = EcEsiFile.ToLoadType(config.Information.Info.CurrentTypeUp)
									}
								},
								Us = new InfoTypeElectricalEtherCATpDeviceUS {
									MinVoltage = (float)config.Information.Info.MinVoltageUs,
									PowerSupply = config.Information.Info.PowerSupplyUs,
									Current = new InfoTypeElectricalEtherCATpDeviceUSCurrent {
										Value = (float)config.Information.Info.CurrentUs,
										Type = EcEsiFile.ToLoadType(config.Information.Info.CurrentTypeUs)
									}
								}
							}
						};

						// Up and Us were assigned just above, so these null checks always pass.
						// Enabling a load only adds a one-slot External array whose single element
						// stays null.
						if (config.Information.Info.UpLoadEnable && xmlDev.Info.Electrical.EtherCATp.Device.Up != null)
							xmlDev.Info.Electrical.EtherCATp.Device.Up.External = new InfoTypeElectricalEtherCATpDeviceUPChannel[1];
						if (config.Information.Info.UsLoadEnable && xmlDev.Info.Electrical.EtherCATp.Device.Us != null)
							xmlDev.Info.Electrical.EtherCATp.Device.Us.External = new InfoTypeElectricalEtherCATpDeviceUSChannel[1];

						// Maximum supply currents are written for both sides whenever EtherCATp is
						// supported, regardless of the load flags.
						xmlDev.Info.Electrical.EtherCATp.PowerSupply = new InfoTypeElectricalEtherCATpPowerSupply {
							Up = new InfoTypeElectricalEtherCATpPowerSupplyUP {
								MaxCurrent = (float)config.Information.Info.MaxCurrentUp
							},
							Us = new InfoTypeElectricalEtherCATpPowerSupplyUS {
								MaxCurrent = (float)config.Information.Info.MaxCurrentUs
							}
						};
					}
					// The config's Timeout only decides whether the element is emitted. All four
					// timeout values come from the ENI settings, cast to int.
					if (config.Information.Info.StateMachine != null)
					{
						xmlDev.Info.StateMachine = new InfoTypeStateMachine();
						if (config.Information.Info.StateMachine.Timeout != null)
						{
							xmlDev.Info.StateMachine.Timeout = new InfoTypeStateMachineTimeout {
								PreopTimeout = (int)eniSlave.SettingsData.Settings.PreopTimeout,
								SafeopOpTimeout = (int)eniSlave.SettingsData.Settings.SafeopOpTimeout,
								BackToInitTimeout = (int)eniSlave.SettingsData.Settings.BackToInitTimeout,
								BackToSafeopTimeout = (int)eniSlave.SettingsData.Settings.BackToSafeopTimeout
							};
						}
					}

					// Each port is mapped field by field through EcEsiFile helpers, keeping config
					// order.
					if (config.Information.Info.Ports != null)
					{
						var xmlPorts = new List<InfoTypePort>();
						foreach (var port in config.Information.Info.Ports)
						{
							var xmlPort = new InfoTypePort {
								Type = EcEsiFile.ParsePortType(port.Type),
								Connector = EcEsiFile.ToInfoPortConnectors(port.Connectors),
								Label = port.Label,
								EtherCATp = EcEsiFile.PortToEtherCatp(port)
							};
							xmlPorts.Add(xmlPort);
						}
						xmlDev.Info.Port = xmlPorts.ToArray();
					}

					// The identification address is written through ToHexDec, or left null when
					// not set.
					xmlDev.Info.IdentificationAdo = config.Information.Info.IdentificationAdo != null ? EcXmlUtility.ToHexDec((uint)config.Information.Info.IdentificationAdo) : null;
					xmlDev.Info.IdentificationReg134 = config.Information.Info.IdentificationReg134;

					// The mailbox timeout element appears when either value is set, and the other
					// value takes a default. A request timeout of 250 alone gives request 250 and
					// response 1000.
					if (config.Information.Info.MailboxRequestTimeout != null || config.Information.Info.MailboxResponseTimeout != null)
					{
						xmlDev.Info.Mailbox = new InfoTypeMailbox {
							Timeout = new InfoTypeMailboxTimeout {
								RequestTimeout = config.Information.Info.MailboxRequestTimeout ?? 100,
								ResponseTimeout = config.Information.Info.MailboxResponseTimeout ?? 1000
							}
						};
					}
				}

				if (config.Information.SyncUnits != null)
				{
					var xmlSus = new List<DeviceTypeSU>();
					foreach (var su in config.Information.SyncUnits)
					{
						// A null SeparateSu or SeparateFrame is written as a false placeholder
						// with its Specified flag off.
						var xmlSu = new DeviceTypeSU {
							SeparateSu = su.SeparateSu != null ? (bool)su.SeparateSu : false,
							SeparateSuSpecified = su.SeparateSu != null,
							SeparateFrame = su.SeparateFrame != null ? (bool)su.SeparateFrame : false,
							SeparateFrameSpecified = su.SeparateFrame != null,
							Value = su.Content,
						};

						xmlSus.Add(xmlSu);
					}
					xmlDev.Su = xmlSus.ToArray();
				}

				// Vendor-specific XML is serialized again through EcEsiFile.SerializeXmlDocument
				// with both flags off.
				if (config.Information.VendorSpecific != null)
					xmlDev.VendorSpecific = EcEsiFile.SerializeXmlDocument(config.Information.VendorSpecific, false, false);

				// Profiles are copied in config order with no filtering, by
				// EcEsiFile.CopyProfileFields.
				var xmlProfiles = new List<DeviceTypeProfile>();
				foreach (var profile in config.Information.Profiles)
				{
					var xmlProfile = new DeviceTypeProfile();

					EcEsiFile.CopyProfileFields(profile, xmlProfile);

					xmlProfiles.Add(xmlProfile);
				}
				xmlDev.Profile = xmlProfiles.ToArray();

				var xmlFmmus = new List<DeviceTypeFmmu>();
				// An FMMU's Sm and Su are marked present only when set, with 0 as the placeholder.
				foreach (var fmmu in config.Information.Fmmus)
				{
					var xmlFmmu = new DeviceTypeFmmu {
						Value = EcEsiFile.GetFmmuTypeName(fmmu.Type),
						SmSpecified = fmmu.Sm != null,
						Sm = (int)(fmmu.Sm ?? 0),
						SuSpecified = fmmu.Su != null,
						Su = (int)(fmmu.Su ?? 0)
					};

					xmlFmmus.Add(xmlFmmu);
				}
				xmlDev.Fmmu = xmlFmmus.ToArray();

				var xmlSms = new List<DeviceTypeSM>();
				// index follows each sync manager's position in the config list and is incremented
				// before any skip, so it stays equal to the SM number that PDOs refer to. For
				// example, if positions 0 and 1 are skipped mailboxes, the manager at position 3
				// is still matched against PDOs with Sm == 3.
				int index = -1;
				foreach (var sm in config.Information.SyncManagers)
				{
					index++;
					// Mailbox managers are kept only when Enable is explicitly true; a null Enable
					// drops them.
					if (sm.Type == EcEsiSyncManagerType.EMboxIn || sm.Type == EcEsiSyncManagerType.EMboxOut)
					{
						if (sm.Enable == null || !sm.Enable.Value)
							continue;
					}
					else
					{
						// Every type other than EInputs is checked against the output PDOs, not
						// only EOutputs.
						var pdos = sm.Type == EcEsiSyncManagerType.EInputs ? eniSlave.PdosData.InputPdos : eniSlave.PdosData.OutputPdos;
						// The byte-size overload runs first and returns 0 for a null list, so
						// short-circuiting keeps the other overload, which has no null check, from
						// ever receiving null. A process-data manager is kept only if its PDOs
						// have a nonzero total size and at least one PDO qualifies under the
						// virtual rule.
						if (GetMappedSizeInBytes(pdos, index) <= 0 || GetMappedSizeInBytes(pdos, sm, index) <= 0)
							continue;
					}
					// Sizes are written as decimal text and StartAddress is left null when 0.
					// Every kept manager gets the same fixed string-table value for Enable.
					var xmlSm = new DeviceTypeSM {
						Value = EcEsiFile.GetSyncManagerTypeName(sm.Type),
						DefaultSize = sm.DefaultSize != null ? ((uint)sm.DefaultSize).ToString() : null,
						MinSize = sm.MinSize != null ? ((uint)sm.MinSize).ToString() : null,
						MaxSize = sm.MaxSize != null ? ((uint)sm.MaxSize).ToString() : null,
						VirtualSpecified = sm.Virtual != null,
						Virtual = sm.Virtual ?? false,
						StartAddress = sm.StartAddress != 0 ? EcXmlUtility.ToHexDec(sm.StartAddress) : null,
						Enable = StringTable.GetString52(),
						ControlByte = sm.ControlByte.ToString(),
						OpOnly = sm.OpOnly
					};

					xmlSms.Add(xmlSm);
				}
				xmlDev.Sm = xmlSms.ToArray();

				// Only PDOs assigned to a sync manager are emitted; see the PDO Convert below.
				xmlDev.RxPdo = Convert(eniSlave.PdosData.OutputPdos).ToArray();
				xmlDev.TxPdo = Convert(eniSlave.PdosData.InputPdos).ToArray();

				// Each mailbox protocol appears only when the config declares it. Its options come
				// from the config, and its init commands come from the matching data block of the
				// ENI slave.
				if (config.Information.Mailbox != null)
				{
					xmlDev.Mailbox = new DeviceTypeMailbox {
						DataLinkLayer = config.Information.Mailbox.DataLinkLayer ?? false
					};

					if (config.Information.Mailbox.Aoe != null)
					{
						xmlDev.Mailbox.AoE = new DeviceTypeMailboxAoE {
							AdsRouter = config.Information.Mailbox.Aoe.AdsRouter,
							GenerateOwnNetId = config.Information.Mailbox.Aoe.GenerateOwnNetId,
							InitializeOwnNetId = config.Information.Mailbox.Aoe.InitializeOwnNetId,
							InitCmd = Convert(eniSlave.AoeData.InitCmds)
						};
					}
					if (config.Information.Mailbox.Eoe != null)
					{
						xmlDev.Mailbox.EoE = new DeviceTypeMailboxEoE {
							IP = config.Information.Mailbox.Eoe.IpAddressAssigned,
							MAC = config.Information.Mailbox.Eoe.VirtualMacAddressAssigned,
							TimeStamp = config.Information.Mailbox.Eoe.TimeStampSupported,
							InitCmd = Convert(eniSlave.EoeData.InitCmds)
						};
					}
					if (config.Information.Mailbox.Coe != null)
					{
						// Each optional CoE boolean that is null is written as false with its
						// Specified flag off.
						xmlDev.Mailbox.CoE = new DeviceTypeMailboxCoE {
							SdoInfoSpecified = config.Information.Mailbox.Coe.SdoInfo != null,
							SdoInfo = config.Information.Mailbox.Coe.SdoInfo ?? false,
							PdoAssignSpecified = config.Information.Mailbox.Coe.PdoAssign != null,
							PdoAssign = config.Information.Mailbox.Coe.PdoAssign ?? false,
							PdoConfigSpecified = config.Information.Mailbox.Coe.PdoConfig != null,
							PdoConfig = config.Information.Mailbox.Coe.PdoConfig ?? false,
							PdoUploadSpecified = config.Information.Mailbox.Coe.PdoUpload != null,
							PdoUpload = config.Information.Mailbox.Coe.PdoUpload ?? false,
							CompleteAccessSpecified = config.Information.Mailbox.Coe.CompleteAccess != null,
							CompleteAccess = config.Information.Mailbox.Coe.CompleteAccess ?? false,
							DiagHistorySpecified = config.Information.Mailbox.Coe.DiagHistory != null,
							DiagHistory = config.Information.Mailbox.Coe.DiagHistory ?? false,
							SdoUploadWithMaxLength = config.Information.Mailbox.Coe.SdoUploadWithMaxLength,
							TimeDistribution = config.Information.Mailbox.Coe.TimeDistribution,
							EdsFile = config.Information.Mailbox.Coe.EdsFile,
							SegmentedSdoSpecified = config.Information.Mailbox.Coe.SegmentedSdo != null,
							SegmentedSdo = config.Information.Mailbox.Coe.SegmentedSdo ?? false,
							InitCmd = Convert(eniSlave.CoeData.InitCmds)
						};
					}
					if (config.Information.Mailbox.Soe != null)
					{
						xmlDev.Mailbox.SoE = new DeviceTypeMailboxSoE {
							ChannelCount = (int)config.Information.Mailbox.Soe.ChannelCount,
							InitCmd = Convert(eniSlave.SoeData.InitCmds)
						};
					}
					// FoE and VoE are emitted as empty elements with no options or init commands.
					if (config.Information.Mailbox.Foe != null)
					{
						xmlDev.Mailbox.FoE = new DeviceTypeMailboxFoE();
					}
					if (config.Information.Mailbox.Voe != null)
					{
						xmlDev.Mailbox.VoE = new DeviceTypeMailboxVoE();
					}
				}

				// The potential reference clock comes from the ENI settings and the op mode from
				// its DC data; the remaining DC flags come from the config.
				if (config.Information.Dc != null)
				{
					var xmlDc = new DeviceTypeDC {
						ExternalRefClock = config.Information.Dc.ExternalRefClock,
						PotentialReferenceClockSpecified = eniSlave.SettingsData.Settings.PotentialRefClock != null,
						PotentialReferenceClock = eniSlave.SettingsData.Settings.PotentialRefClock ?? false,
						TimeLoopControlOnly = config.Information.Dc.TimeLoopControlOnly ?? false,
						Unknown64Bit = config.Information.Dc.Unknown64Bit,
						UnknownFRMW = config.Information.Dc.UnknownFrmw,
						OpMode = Convert(eniSlave.DcData.Settings.OpMode)
					};
					xmlDev.Dc = xmlDc;
				}

				if (config.Information.Esc != null)
				{
					// The config's Esc only gates this element. Its three register values are the
					// ENI watchdog settings, written as decimal text and left null when unset.
					var xmlEsc = new DeviceTypeESC {
						Reg0400 = eniSlave.SettingsData.Settings.WatchdogMultiplier != null ? ((uint)eniSlave.SettingsData.Settings.WatchdogMultiplier).ToString() : null,
						Reg0410 = eniSlave.SettingsData.Settings.PdiWatchdog != null ? ((uint)eniSlave.SettingsData.Settings.PdiWatchdog).ToString() : null,
						Reg0420 = eniSlave.SettingsData.Settings.SmWatchdog != null ? ((uint)eniSlave.SettingsData.Settings.SmWatchdog).ToString() : null
					};
					xmlDev.ESC = xmlEsc;
				}

				if (config.Information.Eeprom != null)
					xmlDev.Eeprom = EcEsiFile.EepromToXml(config.Information.Eeprom);

				xmlDevs.Add(xmlDev);
			}

			// Devices is assigned only after every config has converted, so an exception mid-loop
			// leaves the new document without devices.
			_xmlContent.Descriptions.Devices = xmlDevs.ToArray();
		}

		/// <summary>
		/// Returns 1 as soon as one PDO on sync manager sm qualifies, else 0. For a virtual
		/// manager, virtual PDOs are skipped; otherwise PDOs with zero BitLen are skipped. pdos
		/// must not be null; the caller's evaluation order guarantees this.
		/// </summary>
		private uint GetMappedSizeInBytes(ReadOnlyCollection<SyvoLioSlavePdo.Pdo> pdos, EcEsiInfoSyncManager esiSm, int sm)
		{
			uint c = 0;
			foreach (var pdo in pdos)
			{
				if (esiSm.Virtual != null && esiSm.Virtual.Value)
				{
					if (pdo.Virtual != null && pdo.Virtual.Value)
						continue;
				}
				else if (pdo.BitLen == 0) continue;
				// A PDO with no Sm never matches, because a null nullable never equals an int.
				if (pdo.Sm == sm)
				{
					c++;
					break;
				}
			}
			return c;
		}

		/// <summary>
		/// Sums BitLen over every PDO on sync manager sm, including virtual and zero-length ones.
		/// The bit total is passed through AlignTo8 and divided by 8. A null list yields 0.
		/// </summary>
		private uint GetMappedSizeInBytes(ReadOnlyCollection<SyvoLioSlavePdo.Pdo> pdos, int sm)
		{
			if (pdos == null) return 0;
			uint bits = 0;
			foreach (var pdo in pdos)
			{
				if (pdo.Sm == sm)
					bits += pdo.BitLen;
			}
			return AlignmentHelper.AlignTo8(bits) / 8u;
		}

		/// <summary>
		/// Wraps the single op-mode entry from the DC data in a one-element array, or returns null
		/// when none is configured.
		/// </summary>
		private DeviceTypeDCOpMode[] Convert(SyvoLioSlaveDc.OpModeEntry opModeEntry)
		{
			if (opModeEntry == null)
				return null;

			// AssignActivate shifts RegSyncControl left by 8 and ORs in RegLatch; RegSyncControl
			// 0x03 with RegLatch 0x00 gives 0x0300 before ToHexDec. Each cycle and shift Factor is
			// marked present only when set, and cycle times are cast to int.
			var xmlOpModes = new List<DeviceTypeDCOpMode> {
				new DeviceTypeDCOpMode {
					Name = opModeEntry.Name,
					Desc = opModeEntry.Description,
					Sm = Convert(opModeEntry.SmList),
					AssignActivate = EcXmlUtility.ToHexDec((uint)opModeEntry.RegSyncControl << 8 | opModeEntry.RegLatch),

					CycleTimeSync0 = new DeviceTypeDCOpModeCycleTimeSync0 {
						FactorSpecified = opModeEntry.FactorCycleTimeSync0 != null,
						Factor = opModeEntry.FactorCycleTimeSync0 ?? 0,
						Value = (int)opModeEntry.CycleTimeSync0,
					},
					CycleTimeSync1 = new DeviceTypeDCOpModeCycleTimeSync1 {
						FactorSpecified = opModeEntry.FactorCycleTimeSync1 != null,
						Factor = opModeEntry.FactorCycleTimeSync1 ?? 0,
						Value = (int)opModeEntry.CycleTimeSync1
					},
					ShiftTimeSync0 = new DeviceTypeDCOpModeShiftTimeSync0 {
						FactorSpecified = opModeEntry.FactorShiftTimeSync0 != null,
						Factor = opModeEntry.FactorShiftTimeSync0 ?? 0,
						Value = opModeEntry.ShiftTimeSync0
					},
					ShiftTimeSync1 = new DeviceTypeDCOpModeShiftTimeSync1 {
						FactorSpecified = opModeEntry.FactorShiftTimeSync1 != null,
						Factor = opModeEntry.FactorShiftTimeSync1 ?? 0,
						Value = opModeEntry.ShiftTimeSync1
					},
				}
			};

			return xmlOpModes.ToArray();
		}

		/// <summary>
		/// Maps each DC sync manager to its number and PDO list; a null list stays null.
		/// </summary>
		private SolreDor.Xsd.Generated.DeviceTypeDCOpModeSM[] Convert(List<SyvoLioSlaveDc.Sm> sms)
		{
			if (sms == null)
				return null;

			var xmlSms = new List<SolreDor.Xsd.Generated.DeviceTypeDCOpModeSM>();
			foreach (var sm in sms)
			{
				var xmlSm = new SolreDor.Xsd.Generated.DeviceTypeDCOpModeSM {
					No = sm.No, Pdo = Convert(sm.Pdos)
				};

				xmlSms.Add(xmlSm);
			}
			return xmlSms.ToArray();
		}

		/// <summary>
		/// Each PDO index is written with plain ToString, while OSFac is marked present only when
		/// set, with 0 as the placeholder.
		/// </summary>
		private SolreDor.Xsd.Generated.DeviceTypeDCOpModeSMPdo[] Convert(List<SyvoLioSlaveDc.Sm.Pdo> pdos)
		{
			if (pdos == null)
				return null;

			var xmlPdos = new List<SolreDor.Xsd.Generated.DeviceTypeDCOpModeSMPdo>();
			foreach (var pdo in pdos)
			{
				var xmlPdo = new SolreDor.Xsd.Generated.DeviceTypeDCOpModeSMPdo {Value = pdo.Index.ToString(), OSFac = pdo.OsFac ?? 0, OSFacSpecified = pdo.OsFac != null};

				xmlPdos.Add(xmlPdo);
			}
			return xmlPdos.ToArray();
		}

		/// <summary>
		/// SoE init commands carry channel and IDN, cast to int, besides comment, data and
		/// transitions. A null collection returns null, leaving InitCmd unset.
		/// </summary>
		private SolreDor.Xsd.Generated.DeviceTypeMailboxSoEInitCmd[] Convert(ReadOnlyCollection<SyvoLioSlaveSoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;

			var xmlInitCmds = new List<DeviceTypeMailboxSoEInitCmd>();
			foreach (var initCmd in initCmds)
			{
				var xmlInitCmd = new DeviceTypeMailboxSoEInitCmd {
					Comment = initCmd.Comment,
					Data = initCmd.Data,
					Chn = (int)initCmd.Chn,
					IDN = (int)initCmd.Idn,
					Transition = ConvertSoeTransitions(initCmd.Transition)
				};

				xmlInitCmds.Add(xmlInitCmd);
			}

			return xmlInitCmds.ToArray();
		}

		/// <summary>
		/// AoE init commands carry only comment, data and transitions; a null collection returns
		/// null.
		/// </summary>
		private SolreDor.Xsd.Generated.DeviceTypeMailboxAoEInitCmd[] Convert(ReadOnlyCollection<SyvoLioSlaveAoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;

			var xmlInitCmds = new List<DeviceTypeMailboxAoEInitCmd>();
			foreach (var initCmd in initCmds)
			{
				var xmlInitCmd = new DeviceTypeMailboxAoEInitCmd {
					Comment = initCmd.Comment,
					Data = initCmd.Data,
					Transition = ConvertAoeTransitions(initCmd.Transition)
				};

				xmlInitCmds.Add(xmlInitCmd);
			}

			return xmlInitCmds.ToArray();
		}

		/// <summary>
		/// EoE init commands carry only comment, data and transitions; a null collection returns
		/// null.
		/// </summary>
		private SolreDor.Xsd.Generated.DeviceTypeMailboxEoEInitCmd[] Convert(ReadOnlyCollection<SyvoLioSlaveEoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;

			var xmlInitCmds = new List<DeviceTypeMailboxEoEInitCmd>();
			foreach (var initCmd in initCmds)
			{
				var xmlInitCmd = new DeviceTypeMailboxEoEInitCmd {
					Comment = initCmd.Comment,
					Data = initCmd.Data,
					Transition = ConvertEoeTransitions(initCmd.Transition)
				};

				xmlInitCmds.Add(xmlInitCmd);
			}

			return xmlInitCmds.ToArray();
		}

		/// <summary>
		/// CoE init commands write Index through ToHexDec and SubIndex in decimal. The
		/// CompleteAccess and Fixed flags are marked present only when true, so a false value is
		/// never marked.
		/// </summary>
		private SolreDor.Xsd.Generated.DeviceTypeMailboxCoEInitCmd[] Convert(ReadOnlyCollection<SyvoLioSlaveCoe.InitCmd> initCmds)
		{
			if (initCmds == null)
				return null;

			var xmlInitCmds = new List<DeviceTypeMailboxCoEInitCmd>();
			foreach (var initCmd in initCmds)
			{
				var xmlInitCmd = new DeviceTypeMailboxCoEInitCmd {
					Index = EcXmlUtility.ToHexDec(initCmd.Index),
					SubIndex = initCmd.SubIndex.ToString(),

					CompleteAccessSpecified = initCmd.CompleteAccess,
					CompleteAccess = initCmd.CompleteAccess,
					Comment = initCmd.Comment,

					Data = new DeviceTypeMailboxCoEInitCmdData {
						Value = initCmd.Data
					},

					FixedSpecified = initCmd.Fixed,
					Fixed = initCmd.Fixed,

					Transition = ConvertCoeTransitions(initCmd.Transition)
				};

				xmlInitCmds.Add(xmlInitCmd);
			}

			return xmlInitCmds.ToArray();
		}

		/// <summary>
		/// Maps state changes to two-letter codes in list order: InitToPreOp to IP, PreOpToSafeOp
		/// to PS, SafeOpToOp to SO, SafeOpToPreOp to SP, OpToPreOp to OP and OpToSafeOp to OS. Any
		/// other value is dropped. The list must not be null.
		/// </summary>
		private DeviceTypeMailboxEoEInitCmdTransition[] ConvertEoeTransitions(List<SyvoLioSlaveInitCmd.ETransition> transitions)
		{
			var xmlTransitions = new List<DeviceTypeMailboxEoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case SyvoLioSlaveInitCmd.ETransition.InitToPreOp: xmlTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.IP); break;
					case SyvoLioSlaveInitCmd.ETransition.PreOpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.PS); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToOp: xmlTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.SO); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToPreOp: xmlTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.SP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToPreOp: xmlTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.OP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxEoEInitCmdTransition.OS); break;
				}
			}
			return xmlTransitions.ToArray();
		}

		/// <summary>
		/// Same mapping and dropping rule as the EoE converter, producing SoE transition values.
		/// </summary>
		private DeviceTypeMailboxSoEInitCmdTransition[] ConvertSoeTransitions(List<SyvoLioSlaveInitCmd.ETransition> transitions)
		{
			var xmlTransitions = new List<DeviceTypeMailboxSoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case SyvoLioSlaveInitCmd.ETransition.InitToPreOp: xmlTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.IP); break;
					case SyvoLioSlaveInitCmd.ETransition.PreOpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.PS); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToOp: xmlTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.SO); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToPreOp: xmlTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.SP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToPreOp: xmlTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.OP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxSoEInitCmdTransition.OS); break;
				}
			}
			return xmlTransitions.ToArray();
		}

		/// <summary>
		/// Same mapping and dropping rule as the EoE converter, producing CoE transition values.
		/// </summary>
		private static DeviceTypeMailboxCoEInitCmdTransition[] ConvertCoeTransitions(List<SyvoLioSlaveInitCmd.ETransition> transitions)
		{
			var xmlTransitions = new List<DeviceTypeMailboxCoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case SyvoLioSlaveInitCmd.ETransition.InitToPreOp: xmlTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.IP); break;
					case SyvoLioSlaveInitCmd.ETransition.PreOpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.PS); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToOp: xmlTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.SO); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToPreOp: xmlTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.SP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToPreOp: xmlTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.OP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxCoEInitCmdTransition.OS); break;
				}
			}
			return xmlTransitions.ToArray();
		}

		/// <summary>
		/// Same mapping and dropping rule as the EoE converter, producing AoE transition values.
		/// </summary>
		private static DeviceTypeMailboxAoEInitCmdTransition[] ConvertAoeTransitions(List<SyvoLioSlaveInitCmd.ETransition> transitions)
		{
			var xmlTransitions = new List<DeviceTypeMailboxAoEInitCmdTransition>();
			foreach (var transition in transitions)
			{
				switch (transition)
				{
					case SyvoLioSlaveInitCmd.ETransition.InitToPreOp: xmlTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.IP); break;
					case SyvoLioSlaveInitCmd.ETransition.PreOpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.PS); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToOp: xmlTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.SO); break;
					case SyvoLioSlaveInitCmd.ETransition.SafeOpToPreOp: xmlTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.SP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToPreOp: xmlTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.OP); break;
					case SyvoLioSlaveInitCmd.ETransition.OpToSafeOp: xmlTransitions.Add(DeviceTypeMailboxAoEInitCmdTransition.OS); break;
				}
			}
			return xmlTransitions.ToArray();
		}

		/// <summary>
		/// Localized name arrays are built by EcEsiFile.ToNameTypes.
		/// </summary>
		private static NameType[] Convert(EcEsiText text)
		{
			return EcEsiFile.ToNameTypes(text);
		}

		/// <summary>
		/// A plain string becomes a single-language EcEsiText with a fixed language code; null
		/// stays null.
		/// </summary>
		private static NameType[] Convert(string text)
		{
			if (text == null) return null;
			return Convert(new EcEsiText(text, 1033));
		}

		/// <summary>
		/// Any value not listed maps to NONE. It is internal so other classes in the assembly can
		/// reuse the mapping.
		/// </summary>
		internal static DeviceTypeTypeCheckRevisionNo ConvertCheckRevisionNo(SyvoLioSlaveSettings.CheckType check)
		{
			switch (check)
			{
				case SyvoLioSlaveSettings.CheckType.EEq: return DeviceTypeTypeCheckRevisionNo.EQ;
				case SyvoLioSlaveSettings.CheckType.EHwEq: return DeviceTypeTypeCheckRevisionNo.HW_EQ;
				case SyvoLioSlaveSettings.CheckType.ELwEq: return DeviceTypeTypeCheckRevisionNo.LW_EQ;
				case SyvoLioSlaveSettings.CheckType.EEqOrG: return DeviceTypeTypeCheckRevisionNo.EQ_OR_G;
				case SyvoLioSlaveSettings.CheckType.ELwEqHwEqOrG: return DeviceTypeTypeCheckRevisionNo.LW_EQ_HW_EQ_OR_G;
				case SyvoLioSlaveSettings.CheckType.EHwEqLwEqOrG: return DeviceTypeTypeCheckRevisionNo.HW_EQ_LW_EQ_OR_G;
				default: return DeviceTypeTypeCheckRevisionNo.NONE;
			}
		}

		/// <summary>
		/// Skips PDOs with no sync manager, which also makes the int cast of Sm below valid. Every
		/// emitted PDO is marked Fixed and Mandatory regardless of its source. A missing Su is
		/// written as 0 with its flag off.
		/// </summary>
		private List<PdoType> Convert(ReadOnlyCollection<SyvoLioSlavePdo.Pdo> pdos)
		{
			var xmlPdos = new List<PdoType>();
			foreach (var pdo in pdos)
			{
				if (pdo.Sm != null)
				{
					var xmlPdo = new PdoType {
						Name = Convert(pdo.Name),
						FixedSpecified = true,
						Fixed = true,
						MandatorySpecified = true,
						Mandatory = true,
						VirtualSpecified = pdo.Virtual != null,
						Virtual = pdo.Virtual ?? false,
						SmSpecified = pdo.Sm != null,
						Sm = (int)pdo.Sm,
						SuSpecified = pdo.Su != null,
						Su = pdo.Su != null ? (int)pdo.Su : 0,
						Index = new PdoTypeIndex {
							Value = EcXmlUtility.ToHexDec(pdo.Index),
							DependOnSlot = pdo.DependOnSlot,
							DependOnSlotGroup = pdo.DependOnSlotGroup
						},
						Entry = Convert(pdo.PdoEntries).ToArray()
					};

					xmlPdos.Add(xmlPdo);
				}
			}
			return xmlPdos;
		}

		/// <summary>
		/// entries must not be null. SubIndex is left null when missing and BitLen is cast to int.
		/// </summary>
		private static List<PdoTypeEntry> Convert(List<SyvoLioSlavePdo.PdoEntry> entries)
		{
			var xmlEntries = new List<PdoTypeEntry>();
			foreach (var entry in entries)
			{
				var xmlEntry = new PdoTypeEntry {
					FixedSpecified = entry.Fixed != null,
					Fixed = entry.Fixed ?? false,
					Name = Convert(entry.Name),
					Index = new EntryTypeIndex {
						Value = EcXmlUtility.ToHexDec(entry.Index),
						DependOnSlot = entry.DependOnSlot,
						DependOnSlotGroup = entry.DependOnSlotGroup
					},

					SubIndex = entry.Subindex != null ? entry.Subindex.Value.ToString() : null,
					BitLen = (int)entry.BitLen,
					Comment = entry.Comment
				};

				// A DataType element is added only for a non-empty type name, and SwapData is
				// marked present only for a swap other than ENoSwap.
				if (!string.IsNullOrEmpty(entry.Datatype))
				{
					xmlEntry.DataType = new EntryTypeDataType {
						Value = entry.Datatype,
						SwapDataSpecified = (int)entry.SwapData != (int)SyvoLioSlavePdo.ESwapDataType.ENoSwap,
						SwapData = Convert(entry.SwapData)
					};
				}
				xmlEntries.Add(xmlEntry);
			}
			return xmlEntries;
		}

		/// <summary>
		/// ENoSwap and unknown values fall back to Swap_HB_LB. This only matters when the caller
		/// marks SwapData present, which it never does for ENoSwap.
		/// </summary>
		private static EntryTypeDataTypeSwapData Convert(SyvoLioSlavePdo.ESwapDataType swapDataType)
		{
			switch (swapDataType)
			{
				case SyvoLioSlavePdo.ESwapDataType.ESwapHbLb: return EntryTypeDataTypeSwapData.Swap_HB_LB;
				case SyvoLioSlavePdo.ESwapDataType.ESwapHwLw: return EntryTypeDataTypeSwapData.Swap_HW_LW;
				case SyvoLioSlavePdo.ESwapDataType.ESwapBoth: return EntryTypeDataTypeSwapData.Swap_HB_LB_HW_LW;
				default: return EntryTypeDataTypeSwapData.Swap_HB_LB;
			}
		}
	}
}
