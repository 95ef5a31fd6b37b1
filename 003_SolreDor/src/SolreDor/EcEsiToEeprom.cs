/*
 * Converts between a slave's device configuration or an ESI XML description and a binary EEPROM
 * image made of a fixed 128-byte header followed by coded category blocks. EepromImage holds a
 * parsed image. Deserialize and Serialize move between raw bytes and its fields, FromSlave fills
 * it from a SyvoLioSlave, and each nested category class encodes and decodes one block type.
 * SlaveConfigBuilder goes the other way, turning a parsed image into an EcEsiConfigSlave that can
 * create a slave or be saved as an ESI file. Every name stored in the image lives in one shared
 * StringsCategory, and the other blocks refer to it by 1-based byte indexes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using SyvoLioInitDefinitions;
using Slaves;
using SlaveInfo = App.Options.SlaveInfo;

namespace SolreDor
{
    public class EcEsiToEeprom
    {
        #region Public methods

        /// <summary>
        /// Runs Test on every *.bin file directly inside testDir. Each test writes its .netonly and
        /// .engine outputs into the same folder as its input file.
        /// </summary>
        public static void TestDir(SyvoLioDevice device, string testDir)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, "Device")) { return; }
            if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(testDir), "Test Dir")) { return; }
            string[] esiFiles = Directory.GetFiles(testDir, @"*.bin");
            foreach (string esiFile in esiFiles)
            {
                // The loop stops at the first failing file, so later files are not tested and no
                // result says which file failed.
                if (!Test(device, esiFile)) { return; }
            }
        }

        /// <summary>
        /// Returns true only when both round trips reproduce the loaded image. The engine round
        /// trip is not attempted once the plain one has failed.
        /// </summary>
        public static bool Test(SyvoLioDevice device, string testFile)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, "Device")) { return false; }
            if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(testFile), "Test File")) { return false; }
            if (!TestRoundTrip(testFile)) { return false; }
            if (!TestEngineRoundTrip(device, testFile)) { return false; }
            return true;
        }

        /// <summary>
        /// Checks that Serialize writes back what Deserialize read. The file is parsed, written to
        /// a sibling file with .netonly appended, parsed again and compared with MatchesImage.
        /// StationAlias, ReservedField and ExtraBytes are not part of that comparison.
        /// </summary>
        private static bool TestRoundTrip(string esiFilePath)
        {
            EepromImage original = EepromImage.LoadFile(esiFilePath);
            EepromImage.SaveFile(original, esiFilePath + ".netonly");
            EepromImage reloaded = EepromImage.LoadFile(esiFilePath + ".netonly");
            return original.MatchesImage(reloaded);
        }

        /// <summary>
        /// Builds a slave from the device using only the vendor, product and revision ids read from
        /// the file. It regenerates an image from that slave with FromSlave, saves it with .engine
        /// appended and compares it with the original. It passes only when the slave's
        /// configuration reproduces every compared header field and category block, including the
        /// checksum and the serial number.
        /// </summary>
        private static bool TestEngineRoundTrip(SyvoLioDevice device, string esiFilePath)
        {
            EepromImage original = EepromImage.LoadFile(esiFilePath);
            // FromSlave runs with skipNames false, so it may rebuild the image without PDO and
            // entry names if the first attempt exceeds the slave's configured EEPROM size.
            EepromImage.SaveFile(EepromImage.FromSlave(device.CreateSlave(original.VendorId, original.ProductCode, original.RevisionNumber, false, null), false), esiFilePath + ".engine");
            EepromImage reloaded = EepromImage.LoadFile(esiFilePath + ".engine");
            return original.MatchesImage(reloaded);
        }

        /// <summary>
        /// Produces the bytes to write into a slave's EEPROM, or null when the slave is null or
        /// FromSlave gives no image.
        /// </summary>
        public static byte[] CreateFromSlave(SyvoLioSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "Slave")) { return null; }
            EepromImage esi = EepromImage.FromSlave(slave, false);
            if (esi == null) { return null; }
            byte[] bytes = esi.Serialize();
            // Serialize pads an image with 0xFF up to its size code but never shortens it. An
            // image longer than the configured ByteSize is therefore cut here, and its trailing
            // category data is lost. Example: ByteSize 256 and a 300-byte image give the first 256
            // bytes.
            if (bytes.Length > slave.SlaveConfig.Info.Eeprom.ByteSize)
            {
                byte[] shortBytes = new byte[slave.SlaveConfig.Info.Eeprom.ByteSize];
                Array.Copy(bytes, shortBytes, slave.SlaveConfig.Info.Eeprom.ByteSize);
                return shortBytes;
            }
            return bytes;
        }

        /// <summary>
        /// Parses raw EEPROM bytes and returns null when parsing fails or IsValid rejects the
        /// image, meaning zero ids, no strings or no first port. Otherwise it converts the image to
        /// an ESI slave configuration and lets SyvoLioSlave create a slave from it.
        /// </summary>
        public static SyvoLioSlave CreateSlaveFromEeprom(SyvoLioDevice device, byte[] bytes)
        {
            EepromImage esi = EepromImage.ParseBytes(bytes);
            if (esi == null || !esi.IsValid) { return null; }
            var xmlSlave = SlaveConfigBuilder.BuildSlaveConfig(esi);
            return SyvoLioSlave.CreateFromEsiConfig(device, xmlSlave);
        }

        /// <summary>
        /// Same conversion as CreateSlaveFromEeprom, but it starts from a file and ends in an ESI
        /// XML file written through EcEsiFile.Save. It returns false for an empty, unparseable or
        /// invalid file, and otherwise returns what Save returns.
        /// </summary>
        public static bool CreateEsiFromBin(SyvoLioDevice device, string binFile, string esiFile)
        {
            EepromImage esiBin = EepromImage.LoadFile(binFile);
            if (esiBin == null || !esiBin.IsValid) { return false; }
            var xmlSlave = SlaveConfigBuilder.BuildSlaveConfig(esiBin);
            SolreDor.Xsd.Esi.EcEsiFile xmlEsiFile = new SolreDor.Xsd.Esi.EcEsiFile();
            return xmlEsiFile.Save(xmlSlave, esiFile, false, false);
        }

        #endregion

        #region Local classes

        /// <summary>
        /// Holds one parsed image so the conversion helpers can resolve string indexes against its
        /// StringsCategory. The static BuildSlaveConfig is the only entry point and creates one
        /// builder per call.
        /// </summary>
        private class SlaveConfigBuilder
        {
            private EepromImage EsiBin;

            private SlaveConfigBuilder(EepromImage esiBin)
            {
                EsiBin = esiBin;
            }

            public static SolreDor.Xml.Esi.EcEsiConfigSlave BuildSlaveConfig(EepromImage esiBin)
            {
                SlaveConfigBuilder convert = new SlaveConfigBuilder(esiBin);
                return convert.BuildSlaveConfig();
            }

            /// <summary>
            /// Maps each part of the image onto the ESI model: identity fields, the 14
            /// configuration bytes, EEPROM size and bootstrap data, general options, port physics,
            /// FMMUs, sync managers, both PDO lists, mailbox protocols and DC op modes. Parts that
            /// are absent or empty in the image leave the matching ESI parts at the defaults of a
            /// newly constructed EcEsiConfigSlave.
            /// </summary>
            private SolreDor.Xml.Esi.EcEsiConfigSlave BuildSlaveConfig()
            {
                var esiFile = new SolreDor.Xml.Esi.EcEsiConfigSlave(new SolreDor.Xml.Esi.EcEsiConfigDevice(new SolreDor.Xml.Esi.EcEsiEngineApp()));
                esiFile.Id.VendorId = EsiBin.VendorId;
                // The image stores no vendor name, so the vendor id is written in hex without
                // padding. Example: VendorId 2 becomes "0x2".
                esiFile.Id.VendorName = new SolreDor.Xml.Esi.EcEsiText(string.Format("0x{0:X}", EsiBin.VendorId), 1033);
                esiFile.Information.ProductCode = EsiBin.ProductCode;
                esiFile.Information.RevisionNo = EsiBin.RevisionNumber;
                // Type is read through NameIndex and Name through TypeIndex. AddCategoryGeneral
                // stores the slave's Type at NameIndex and its Name at TypeIndex, so the two
                // crossings cancel and each value returns to its own field. An index past the end
                // of the string list gives an empty string.
                esiFile.Information.Type = EsiBin.Strings.GetString((int)EsiBin.General.NameIndex, "");
                esiFile.Information.Name = new SolreDor.Xml.Esi.EcEsiText(EsiBin.Strings.GetString((int)EsiBin.General.TypeIndex, ""), 1033);
                // The file name is built from the three ids in unpadded hex. Example: vendor 2,
                // product 0x1234 and revision 1 give "0x2_0x1234_0x1.xml".
                esiFile.Id.EsiFileName = string.Format("0x{0:X}_0x{1:X}_0x{2:X}.xml", EsiBin.VendorId, EsiBin.ProductCode, EsiBin.RevisionNumber);

                // ConfigData is rebuilt from the first 14 header bytes: the 8 PDI configuration
                // bytes, then StationAlias and ReservedField converted by BitConverter in machine
                // byte order. When the data comes back, FromSlave keeps only the first 8 of these
                // bytes as PdiConfig.
                List<byte> sii_eeprom_data = new List<byte>();
                sii_eeprom_data.AddRange(EsiBin.PdiConfig);
                sii_eeprom_data.AddRange(BitConverter.GetBytes(EsiBin.StationAlias));
                sii_eeprom_data.AddRange(BitConverter.GetBytes(EsiBin.ReservedField));
                esiFile.Information.Eeprom = new SolreDor.Xml.Esi.EcEsiInfoEeprom(esiFile.Information);
                // This is the inverse of the size code: ByteSize = (EepromSize + 1) * 128.
                // Example: EepromSize 15 gives 2048 bytes. FromSlave computes the code back as
                // ByteSize * 8 / 1024 - 1.
                esiFile.Information.Eeprom.ByteSize = (uint)((EsiBin.EepromSize + 1) * 1024 / 8);
                esiFile.Information.Eeprom.ConfigData = sii_eeprom_data.ToArray();
                // BootStrap comes from the transmit bootstrap block only. The receive block is not
                // carried over, and FromSlave always writes it back as zeros.
                esiFile.Information.Eeprom.BootStrap = EsiBin.BootstrapTxMailbox;
                esiFile.Information.Info = new SolreDor.Xml.Esi.EcEsiInfo();
                // EbusCurrent is copied only when it is positive, so zero or a negative stored
                // value leaves the ESI default in place.
                if (EsiBin.General.EbusCurrent > 0)
                {
                    esiFile.Information.Info.EbusCurrent = EsiBin.General.EbusCurrent;
                }
                // The image holds no mailbox timeouts, so fixed values are filled in.
                esiFile.Information.Info.MailboxRequestTimeout = 100;
                esiFile.Information.Info.MailboxResponseTimeout = 1000;
                // GeneralCategory creates Ports with four slots, so this branch runs unless that
                // array has been replaced. A slot whose physics is None matches none of the
                // branches and keeps the array element's default value.
                if (EsiBin.General.Ports.Length == 4)
                {
                    var physics = new SolreDor.Xml.Esi.EcEsiPortPhysics[EsiBin.General.Ports.Length];
                    for (int i = 0; i < EsiBin.General.Ports.Length; i++)
                    {
                        if (EsiBin.General.Ports[i] == EepromImage.GeneralCategory.PortPhysics.Ethernet)
                        {
                            physics[i] = SolreDor.Xml.Esi.EcEsiPortPhysics.EEthernet;
                        }
                        else if (EsiBin.General.Ports[i] == EepromImage.GeneralCategory.PortPhysics.EBus)
                        {
                            physics[i] = SolreDor.Xml.Esi.EcEsiPortPhysics.EEbus;
                        }
                        else if (EsiBin.General.Ports[i] == EepromImage.GeneralCategory.PortPhysics.HotConnect)
                        {
                            physics[i] = SolreDor.Xml.Esi.EcEsiPortPhysics.EHotConnect;
                        }
                    }
                    SolreDor.Xml.Esi.EcEsiPortInfo portInfo = new SolreDor.Xml.Esi.EcEsiPortInfo();
                    portInfo.SetPhysics(physics);
                    esiFile.Information.Physics = portInfo.BuildPhysicsString();
                }
                // The four lists are copied in image order, and each converter below handles one
                // record.
                foreach (var fmmuInfo in EsiBin.Fmmus.Usages) { esiFile.Information.Fmmus.Add(ConvertFmmu(fmmuInfo)); }
                foreach (var smInfo in EsiBin.SyncManagers.Managers) { esiFile.Information.SyncManagers.Add(ConvertSyncManager(smInfo)); }
                foreach (var pdoInfo in EsiBin.InputPdos.Pdos) { esiFile.Information.InputPdos.Add(ConvertPdo(pdoInfo, SolreDor.Xml.Esi.EcEsiPdoType.EInput)); }
                foreach (var pdoInfo in EsiBin.OutputPdos.Pdos) { esiFile.Information.OutputPdos.Add(ConvertPdo(pdoInfo, SolreDor.Xml.Esi.EcEsiPdoType.EOutput)); }
                // Mailbox settings are built only when the General block lists Mailbox.
                // GeneralCategory.SetData adds Mailbox whenever any CoE, FoE or EoE byte is
                // nonzero, and AddCategoryGeneral adds it whenever the slave has a mailbox. As a
                // result, DataLinkLayer is carried over only for mailbox devices.
                if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.Mailbox))
                {
                    esiFile.Information.Mailbox = new SolreDor.Xml.Esi.EcEsiInfoMailbox(esiFile);
                    if (EsiBin.General.Options.Contains(EepromImage.GeneralCategory.GeneralOption.DataLinkLayer))
                    {
                        esiFile.Information.Mailbox.DataLinkLayer = true;
                    }
                    // CoE sub-flags are looked at only once Coe itself is present. This matches
                    // GeneralCategory.ToBytes, which writes the sub-flags only inside its Coe
                    // branch.
                    if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.Coe))
                    {
                        esiFile.Information.Mailbox.Coe = new SolreDor.Xml.Esi.EcEsiInfoMailboxCoe(esiFile);
                        if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.CoeSdoInfo))
                        {
                            esiFile.Information.Mailbox.Coe.SdoInfo = true;
                        }
                        if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.CoePdoAssign))
                        {
                            esiFile.Information.Mailbox.Coe.PdoAssign = true;
                        }
                        if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.CoePdoConfig))
                        {
                            esiFile.Information.Mailbox.Coe.PdoConfig = true;
                        }
                        if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.CoePdoUpload))
                        {
                            esiFile.Information.Mailbox.Coe.PdoUpload = true;
                        }
                        if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.CoeCompleteAccess))
                        {
                            esiFile.Information.Mailbox.Coe.CompleteAccess = true;
                        }
                    }
                    if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.Foe))
                    {
                        esiFile.Information.Mailbox.Foe = new SolreDor.Xml.Esi.EcEsiInfoMailboxFoe(esiFile);
                    }
                    if (EsiBin.General.Mailboxes.Contains(EepromImage.GeneralCategory.MailboxProtocol.Eoe))
                    {
                        esiFile.Information.Mailbox.Eoe = new SolreDor.Xml.Esi.EcEsiInfoMailboxEoe(esiFile);
                    }
                }
                // A DC section is created only when the image holds at least one DC entry, and the
                // op modes keep their stored order.
                if (EsiBin.DistributedClocks.DcEntries.Count > 0)
                {
                    esiFile.Information.Dc = new SolreDor.Xml.Esi.EcEsiInfoDc(esiFile.Information);
                    esiFile.Information.Dc.OpModes = new List<SolreDor.Xml.Esi.EcEsiInfoDcOpMode>();
                    foreach (var dc in EsiBin.DistributedClocks.DcEntries)
                    {
                        esiFile.Information.Dc.OpModes.Add(ConvertDcOpMode(esiFile.Information.Dc, dc));
                    }
                }
                return esiFile;
            }

            /// <summary>
            /// Maps one FMMU usage to its ESI type. The three checks exclude one another, and a
            /// value outside them leaves Type at the new object's default.
            /// </summary>
            private SolreDor.Xml.Esi.EcEsiInfoFmmu ConvertFmmu(EepromImage.FmmuCategory.FmmuUsage fmmuInfo)
            {
                SolreDor.Xml.Esi.EcEsiInfoFmmu fmmu = new SolreDor.Xml.Esi.EcEsiInfoFmmu();
                if (fmmuInfo == EepromImage.FmmuCategory.FmmuUsage.Inputs)
                {
                    fmmu.Type = SolreDor.Xml.Esi.EcEsiFmmuType.EInputs;
                }
                if (fmmuInfo == EepromImage.FmmuCategory.FmmuUsage.Outputs)
                {
                    fmmu.Type = SolreDor.Xml.Esi.EcEsiFmmuType.EOutputs;
                }
                if (fmmuInfo == EepromImage.FmmuCategory.FmmuUsage.MailboxState)
                {
                    fmmu.Type = SolreDor.Xml.Esi.EcEsiFmmuType.EMboxstate;
                }
                return fmmu;
            }

            /// <summary>
            /// Copies the sync manager fields one to one and sets Type from Direction.
            /// SyncManagerCategory.SetData leaves Direction at its default, MailboxOut, when the
            /// stored type byte is not 1 to 4, so such entries come out here as EMboxOut.
            /// </summary>
            private SolreDor.Xml.Esi.EcEsiInfoSyncManager ConvertSyncManager(EepromImage.SyncManagerCategory.SyncManagerEntry smInfo)
            {
                SolreDor.Xml.Esi.EcEsiInfoSyncManager syncManager = new SolreDor.Xml.Esi.EcEsiInfoSyncManager()
                {
                    StartAddress = smInfo.StartAddress,
                    DefaultSize = (uint)smInfo.DefaultSize,
                    ControlByte = smInfo.ControlByte,
                    Enable = smInfo.Enabled,
                    Virtual = smInfo.Virtual,
                    OpOnly = smInfo.OpOnly
                };
                if (smInfo.Direction == EepromImage.SyncManagerCategory.SyncManagerDirection.Inputs)
                {
                    syncManager.Type = SolreDor.Xml.Esi.EcEsiSyncManagerType.EInputs;
                }
                if (smInfo.Direction == EepromImage.SyncManagerCategory.SyncManagerDirection.Outputs)
                {
                    syncManager.Type = SolreDor.Xml.Esi.EcEsiSyncManagerType.EOutputs;
                }
                if (smInfo.Direction == EepromImage.SyncManagerCategory.SyncManagerDirection.MailboxIn)
                {
                    syncManager.Type = SolreDor.Xml.Esi.EcEsiSyncManagerType.EMboxIn;
                }
                if (smInfo.Direction == EepromImage.SyncManagerCategory.SyncManagerDirection.MailboxOut)
                {
                    syncManager.Type = SolreDor.Xml.Esi.EcEsiSyncManagerType.EMboxOut;
                }
                return syncManager;
            }

            /// <summary>
            /// Builds one ESI PDO. SmIndex 255 means no sync manager is assigned; AddCategoryPdos
            /// writes 255 when SmAssignedIndex is null. The fallback name uses the decimal index,
            /// so index 0x1A00 gives "TXTPdo6656". The fallback is used when NameIndex points past
            /// the string list, or when the looked-up name is empty.
            /// </summary>
            private SolreDor.Xml.Esi.EcEsiInfoPdo ConvertPdo(EepromImage.PdoListCategory.PdoRecord pdoInfo, SolreDor.Xml.Esi.EcEsiPdoType pdoType)
            {
                string defaultTextId = string.Format("TXTPdo{0}", pdoInfo.Index);
                SolreDor.Xml.Esi.EcEsiInfoPdo pdo = new SolreDor.Xml.Esi.EcEsiInfoPdo(pdoType)
                {
                    Index = pdoInfo.Index,
                    Name = new SolreDor.Xml.Esi.EcEsiText(EsiBin.Strings.GetString((int)pdoInfo.NameIndex, defaultTextId), 1033),
                    Sm = pdoInfo.SmIndex == 255 ? (uint?)null : (uint)pdoInfo.SmIndex
                };
                if (pdoInfo.Flags.Contains(EepromImage.PdoListCategory.PdoFlags.Mandatory))
                {
                    pdo.Mandatory = true;
                }
                if (pdoInfo.Flags.Contains(EepromImage.PdoListCategory.PdoFlags.Fixed))
                {
                    pdo.Fixed = true;
                }
                // Virtual is set only for a PDO without entries, even when the stored flag is
                // present.
                if (pdoInfo.Flags.Contains(EepromImage.PdoListCategory.PdoFlags.Virtual) && pdoInfo.Entries.Count == 0)
                {
                    pdo.Virtual = true;
                }
                foreach (var entryInfo in pdoInfo.Entries)
                {
                    pdo.PdoEntries.Add(ConvertPdoEntry(entryInfo));
                }
                // Get and Set use the same language id that built Name above, so an empty
                // looked-up name is replaced by the default text id.
                if (string.IsNullOrEmpty(pdo.Name.Get(1033))) { pdo.Name.Set(defaultTextId, 1033); }
                return pdo;
            }

            /// <summary>
            /// Builds one ESI PDO entry. The image keeps a data type as a single byte:
            /// AddCategoryPdos stores the BitSize of the default descriptor whose Name matches.
            /// Here the first default descriptor with that BitSize supplies the type name.
            /// </summary>
            private SolreDor.Xml.Esi.EcEsiInfoPdoEntry ConvertPdoEntry(EepromImage.PdoListCategory.PdoEntryRecord entryInfo)
            {
                string defaultTextId = string.Format("TXTEntryMask{0}_{1}", entryInfo.Index, entryInfo.Subindex);
                SolreDor.Xml.Esi.EcEsiInfoPdoEntry entry = new SolreDor.Xml.Esi.EcEsiInfoPdoEntry()
                {
                    Index = entryInfo.Index,
                    Subindex = (uint)entryInfo.Subindex,
                    Name = new SolreDor.Xml.Esi.EcEsiText(EsiBin.Strings.GetString((int)entryInfo.NameIndex, defaultTextId), 1033),
                    BitLen = entryInfo.BitLength
                };
                var matchingDataType = SyvoLioSlaveCoe.DataTypeDescriptor.GetDefaultDescriptors().FirstOrDefault(d => { return d.BitSize == entryInfo.DataTypeCode; });
                if (matchingDataType != null)
                {
                    entry.Datatype = matchingDataType.Name;
                    // Only entries with a recognised data type get the default name; the branch
                    // below handles entries without one.
                    if (string.IsNullOrEmpty(entry.Name.Get(1033))) { entry.Name.Set(defaultTextId, 1033); }
                }
                else
                {
                    // An entry with no matching data type, subindex 0 and no name index keeps only
                    // Index and BitLen, with Subindex and Name set to null.
                    if (entryInfo.Subindex == 0 && entryInfo.NameIndex == 0)
                    {
                        entry.Subindex = null;
                        entry.Name = null;
                    }
                }
                return entry;
            }

            /// <summary>
            /// Unpacks one DC entry. RegLatchWord carries RegLatch in its low byte and
            /// RegSyncControl in its high byte, the way AddCategoryDc packs them. Example: 0x0300
            /// gives RegLatch 0 and RegSyncControl 3. A DescIndex of 0 falls back to the name
            /// string, and AddCategoryDc always writes 0, so images made by FromSlave end up with
            /// Desc equal to Name.
            /// </summary>
            private SolreDor.Xml.Esi.EcEsiInfoDcOpMode ConvertDcOpMode(SolreDor.Xml.Esi.EcEsiInfoDc dcInfo, EepromImage.DistributedClocksCategory.DcEntry opModeInfo)
            {
                SolreDor.Xml.Esi.EcEsiInfoDcOpMode opMode = new SolreDor.Xml.Esi.EcEsiInfoDcOpMode(dcInfo)
                {
                    CycleTimeSync0 = opModeInfo.CycleTimeSync0,
                    ShiftTimeSync0 = (int)opModeInfo.ShiftTimeSync0,
                    ShiftTimeSync1 = (int)opModeInfo.ShiftTimeSync1,
                    FactorCycleTimeSync1 = (int)opModeInfo.FactorCycleTimeSync1,
                    RegLatch = (byte)opModeInfo.RegLatchWord,
                    RegSyncControl = (byte)(opModeInfo.RegLatchWord >> 8),
                    FactorCycleTimeSync0 = (int)opModeInfo.FactorCycleTimeSync0,
                    Name = EsiBin.Strings.GetString((int)opModeInfo.NameIndex, ""),
                    Desc = EsiBin.Strings.GetString((int)(opModeInfo.DescIndex == 0 ? opModeInfo.NameIndex : opModeInfo.DescIndex), "")
                };
                // AddCategoryDc writes factor 0 when the source op mode had no Sync1 factor. That
                // case is turned into cycle time 0 with factor 1.
                if (opMode.FactorCycleTimeSync1 == 0)
                {
                    opMode.CycleTimeSync1 = 0;
                    opMode.FactorCycleTimeSync1 = 1;
                }
                return opMode;
            }
        }

        /// <summary>
        /// In-memory form of one EEPROM image: the 128-byte header as separate fields, plus
        /// category blocks in five groups. Four groups are code ranges whose blocks are kept as
        /// untouched bytes, and one group is the list of the eight decoded categories. The group
        /// order sets the block order written by Serialize, the dispatch order in Deserialize and
        /// the pairing used by MatchesImage.
        /// </summary>
        private class EepromImage
        {
            /// <summary>
            /// These are header bytes 0-7. FinalizingRead computes the checksum over these bytes
            /// followed by StationAlias and ReservedField.
            /// </summary>
            private byte[] MyPdiConfig;
            private ushort MyStationAlias;
            private uint MyReservedField;
            /// <summary>
            /// FinalizingRead sets only the low byte. Deserialize reads the full 16-bit word from
            /// the file, and MatchesImage compares all 16 bits.
            /// </summary>
            private ushort MyChecksum;
            private uint MyVendorId;
            private uint MyProductCode;
            private uint MyRevisionNumber;
            private uint MySerialNumber;
            private byte[] MyBootstrapRxMailbox;
            private byte[] MyBootstrapTxMailbox;
            private MailboxConfigRecord MyMailboxConfig;
            /// <summary>
            /// These are the 66 header bytes between the mailbox record and EepromSize. They are
            /// read and written as one opaque block and are not compared by MatchesImage.
            /// </summary>
            private byte[] MyExtraBytes;
            /// <summary>
            /// Size code: the image covers (EepromSize + 1) * 128 bytes, and Serialize pads the
            /// output up to that length.
            /// </summary>
            private ushort MyEepromSize;
            private ushort MyEepromVersion;
            private StringsCategory MyStrings;
            private FmmuCategory MyFmmus;
            private SyncManagerCategory MySyncManagers;
            private PdoListCategory MyInputPdos;
            private PdoListCategory MyOutputPdos;
            private GeneralCategory MyGeneral;
            private FlagsCategory MyFlags;
            private DistributedClocksCategory MyDistributedClocks;
            /// <summary>
            /// These four range groups collect blocks whose codes fall in their ranges. Their
            /// contents come from Deserialize or from AddEepromCategories.
            /// </summary>
            private CategoryList MyLowCategoryRange;
            private CategoryList MyReservedCategoryRange;
            private CategoryList MyUpperCategoryRange;
            private CategoryList MyTopCategoryRange;
            private List<CategoryList> MyCategoryGroups;

            public byte[] PdiConfig
            {
                get { return MyPdiConfig; }
                set { MyPdiConfig = value; }
            }

            public ushort StationAlias
            {
                get { return MyStationAlias; }
                set { MyStationAlias = value; }
            }

            public uint ReservedField
            {
                get { return MyReservedField; }
                set { MyReservedField = value; }
            }

            public ushort Checksum
            {
                get { return MyChecksum; }
                set { MyChecksum = value; }
            }

            public uint VendorId
            {
                get { return MyVendorId; }
                set { MyVendorId = value; }
            }

            public uint ProductCode
            {
                get { return MyProductCode; }
                set { MyProductCode = value; }
            }

            public uint RevisionNumber
            {
                get { return MyRevisionNumber; }
                set { MyRevisionNumber = value; }
            }

            public uint SerialNumber
            {
                get { return MySerialNumber; }
                set { MySerialNumber = value; }
            }

            public byte[] BootstrapRxMailbox
            {
                get { return MyBootstrapRxMailbox; }
                set { MyBootstrapRxMailbox = value; }
            }

            public byte[] BootstrapTxMailbox
            {
                get { return MyBootstrapTxMailbox; }
                set { MyBootstrapTxMailbox = value; }
            }

            public MailboxConfigRecord MailboxConfig
            {
                get { return MyMailboxConfig; }
                set { MyMailboxConfig = value; }
            }

            public byte[] ExtraBytes
            {
                get { return MyExtraBytes; }
                set { MyExtraBytes = value; }
            }

            public ushort EepromSize
            {
                get { return MyEepromSize; }
                set { MyEepromSize = value; }
            }

            public ushort EepromVersion
            {
                get { return MyEepromVersion; }
                set { MyEepromVersion = value; }
            }

            public StringsCategory Strings
            {
                get { return MyStrings; }
                set { MyStrings = value; }
            }

            public FmmuCategory Fmmus
            {
                get { return MyFmmus; }
                set { MyFmmus = value; }
            }

            public SyncManagerCategory SyncManagers
            {
                get { return MySyncManagers; }
                set { MySyncManagers = value; }
            }

            public PdoListCategory InputPdos
            {
                get { return MyInputPdos; }
                set { MyInputPdos = value; }
            }

            public PdoListCategory OutputPdos
            {
                get { return MyOutputPdos; }
                set { MyOutputPdos = value; }
            }

            public GeneralCategory General
            {
                get { return MyGeneral; }
                set { MyGeneral = value; }
            }

            public FlagsCategory Flags
            {
                get { return MyFlags; }
                set { MyFlags = value; }
            }

            public DistributedClocksCategory DistributedClocks
            {
                get { return MyDistributedClocks; }
                set { MyDistributedClocks = value; }
            }

            public CategoryList LowCategoryRange
            {
                get { return MyLowCategoryRange; }
                private set { MyLowCategoryRange = value; }
            }

            public CategoryList ReservedCategoryRange
            {
                get { return MyReservedCategoryRange; }
                private set { MyReservedCategoryRange = value; }
            }

            public CategoryList UpperCategoryRange
            {
                get { return MyUpperCategoryRange; }
                private set { MyUpperCategoryRange = value; }
            }

            public CategoryList TopCategoryRange
            {
                get { return MyTopCategoryRange; }
                private set { MyTopCategoryRange = value; }
            }

            public List<CategoryList> CategoryGroups
            {
                get { return MyCategoryGroups; }
                private set { MyCategoryGroups = value; }
            }

            /// <summary>
            /// Flattens the groups in CategoryGroups order into a new list on every read, so
            /// changing the returned list does not change the image.
            /// </summary>
            public List<EepromCategory> AllCategories
            {
                get
                {
                    List<EepromCategory> categories = new List<EepromCategory>();
                    foreach (var group in CategoryGroups) { categories.AddRange(group); }
                    return categories;
                }
            }

            /// <summary>
            /// Every image starts with the eight known categories, all empty, and four empty raw
            /// ranges. The ranges 1-9, 2048-8191, 8192-12287 and 12288-16382 contain none of the
            /// known codes (10, 30, 40, 41, 43, 50, 51, 60), so a parsed code belongs to at most
            /// one group. Deserialize drops codes outside all of them, such as 20.
            /// </summary>
            public EepromImage()
            {
                this.MailboxConfig = new MailboxConfigRecord();
                this.Strings = new StringsCategory();
                this.Fmmus = new FmmuCategory();
                this.SyncManagers = new SyncManagerCategory();
                this.InputPdos = new PdoListCategory(true);
                this.OutputPdos = new PdoListCategory(false);
                this.General = new GeneralCategory();
                this.Flags = new FlagsCategory();
                this.DistributedClocks = new DistributedClocksCategory();
                CategoryList knownCategories = new CategoryList()
                {
                    this.Strings,
                    this.General,
                    this.Fmmus,
                    this.SyncManagers,
                    this.InputPdos,
                    this.OutputPdos,
                    this.Flags,
                    this.DistributedClocks
                };
                this.LowCategoryRange = new AddressRangeCategory(1, 9);
                this.ReservedCategoryRange = new AddressRangeCategory(2048, 8191);
                this.UpperCategoryRange = new AddressRangeCategory(8192, 12287);
                this.TopCategoryRange = new AddressRangeCategory(12288, 16382);
                // The ranges come before the known list, so Serialize writes raw blocks first, and
                // AllCategories pairs them first in MatchesImage.
                this.CategoryGroups = new List<CategoryList>() { this.LowCategoryRange, this.ReservedCategoryRange, this.UpperCategoryRange, this.TopCategoryRange, knownCategories };
            }

            /// <summary>
            /// Writes the 128-byte header and then every category that has data. After that it
            /// fills with 0xFF up to (EepromSize + 1) * 128 bytes. It returns null when PdiConfig,
            /// either bootstrap array or MailboxConfig is missing. Header arrays are forced to
            /// their fixed sizes by ArrayNativeLengthAlways, so a short PdiConfig is zero-padded
            /// and a long one is cut.
            /// </summary>
            public byte[] Serialize()
            {
                if (DraneZa.Logger.InternalError.AssertArgument(PdiConfig != null, "Unknown Data")) { return null; }
                if (DraneZa.Logger.InternalError.AssertArgument(BootstrapRxMailbox != null, "Not Used")) { return null; }
                if (DraneZa.Logger.InternalError.AssertArgument(BootstrapTxMailbox != null, "Boot Strap Data")) { return null; }
                if (DraneZa.Logger.InternalError.AssertArgument(MailboxConfig != null, "Readings Of 1040")) { return null; }
                using (var binWriter = new BinaryWriter(new MemoryStream()))
                {
                    // BinaryWriter writes little-endian. Layout: bytes 0-7 PDI configuration, 8-9
                    // alias, 10-13 reserved, 14-15 checksum, 16-31 vendor, product, revision and
                    // serial, 32-47 the two bootstrap blocks, 48-57 the mailbox record, 58-123
                    // ExtraBytes, 124-125 size code, 126-127 version.
                    binWriter.Write(ArrayNativeLengthAlways(PdiConfig, 8));
                    binWriter.Write(StationAlias);
                    binWriter.Write(ReservedField);
                    binWriter.Write(Checksum);
                    binWriter.Write(VendorId);
                    binWriter.Write(ProductCode);
                    binWriter.Write(RevisionNumber);
                    binWriter.Write(SerialNumber);
                    binWriter.Write(ArrayNativeLengthAlways(BootstrapRxMailbox, 8));
                    binWriter.Write(ArrayNativeLengthAlways(BootstrapTxMailbox, 8));
                    binWriter.Write(MailboxConfig.RxMailboxOffset);
                    binWriter.Write(MailboxConfig.RxMailboxSize);
                    binWriter.Write(MailboxConfig.TxMailboxOffset);
                    binWriter.Write(MailboxConfig.TxMailboxSize);
                    binWriter.Write(MailboxConfig.SupportFlags);
                    // ExtraBytes may be null, and is then written as 66 zero bytes.
                    binWriter.Write(ArrayNativeLengthAlways(ExtraBytes, 66));
                    binWriter.Write(EepromSize);
                    binWriter.Write(EepromVersion);
                    foreach (var group in CategoryGroups)
                    {
                        foreach (var category in group)
                        {
                            byte[] data = category.ToBytes();
                            if (data != null)
                            {
                                // Each block is a code word, a length in 16-bit words rounded up,
                                // and the data padded with 0xFF to an even length. Example: 5 data
                                // bytes give 3 words, written as 6 bytes ending in 0xFF. A
                                // category whose ToBytes returns null is left out entirely.
                                // GeneralCategory never returns null.
                                ushort dataWords = (ushort)((data.Length + 1) / 2);
                                binWriter.Write(category.Code);
                                binWriter.Write(dataWords);
                                binWriter.Write(ArrayNativeLengthAlways(data, dataWords * 2, 0xFF));
                            }
                        }
                    }
                    // Padding only grows the output. An image already longer than the computed
                    // size is returned as it is. Example: EepromSize 1 pads to 256 bytes.
                    int binLength = (EepromSize + 1) * 1024 / 8;
                    if (binWriter.BaseStream.Length < binLength)
                    {
                        var emptyData = new byte[binLength - binWriter.BaseStream.Length];
                        for (int i = 0; i < emptyData.Length; i++) { emptyData[i] = 0xFF; }
                        binWriter.Write(emptyData);
                    }
                    return ((MemoryStream)binWriter.BaseStream).ToArray();
                }
            }

            /// <summary>
            /// Reads the fixed header, then category blocks until fewer than five bytes remain. The
            /// input must be longer than the 128-byte header; otherwise the method returns quietly
            /// and leaves the defaults. Each block goes to the first group whose ContainsCode
            /// accepts its code. Exceptions thrown by the category decoders propagate to the
            /// caller.
            /// </summary>
            public void Deserialize(byte[] bytes)
            {
                if (DraneZa.Logger.InternalError.AssertArgument(bytes != null, "Bytes")) { return; }
                if (DraneZa.Logger.InternalError.AssertArgument(bytes.Length > 128, "Maximum 128 bytes")) { return; }
                using (var binReader = new BinaryReader(new MemoryStream(bytes)))
                {
                    this.PdiConfig = binReader.ReadBytes(8);
                    this.StationAlias = binReader.ReadUInt16();
                    this.ReservedField = binReader.ReadUInt32();
                    this.Checksum = binReader.ReadUInt16();
                    this.VendorId = binReader.ReadUInt32();
                    this.ProductCode = binReader.ReadUInt32();
                    this.RevisionNumber = binReader.ReadUInt32();
                    this.SerialNumber = binReader.ReadUInt32();
                    this.BootstrapRxMailbox = binReader.ReadBytes(8);
                    this.BootstrapTxMailbox = binReader.ReadBytes(8);
                    this.MailboxConfig.RxMailboxOffset = binReader.ReadUInt16();
                    this.MailboxConfig.RxMailboxSize = binReader.ReadUInt16();
                    this.MailboxConfig.TxMailboxOffset = binReader.ReadUInt16();
                    this.MailboxConfig.TxMailboxSize = binReader.ReadUInt16();
                    this.MailboxConfig.SupportFlags = binReader.ReadUInt16();
                    this.ExtraBytes = binReader.ReadBytes(66);
                    this.EepromSize = binReader.ReadUInt16();
                    this.EepromVersion = binReader.ReadUInt16();
                    // The image is expected to be fresh, because the raw ranges keep the first
                    // block seen for each code and would ignore a repeated load.
                    var categories = this.CategoryGroups;
                    while (binReader.BaseStream.Position + 4 < binReader.BaseStream.Length)
                    {
                        ushort type = binReader.ReadUInt16();
                        ushort dataLength = binReader.ReadUInt16();
                        // ReadBytes returns fewer bytes when the stream ends, so the 0xFF fill
                        // after the last block reads as code 0xFFFF with length 0xFFFF. That takes
                        // the rest of the buffer, no group accepts the code, and the loop ends.
                        var readBytes = binReader.ReadBytes(dataLength * 2);
                        foreach (var category in categories)
                        {
                            // Raw ranges add a RawCategory, and the known list passes the bytes to
                            // the matching category's SetData.
                            if (category.ContainsCode(type))
                            {
                                category.SetCategoryData(type, readBytes);
                                break;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Minimal check before converting to ESI. It requires nonzero vendor and product ids,
            /// at least one string, and a first port that decoded to a known physics type. An image
            /// whose General block was never read still has port 0 as None and fails here.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    if (this.VendorId == 0 || this.ProductCode == 0) { return false; }
                    if (this.Strings.Count == 0) { return false; }
                    if (this.General.Ports[0] == GeneralCategory.PortPhysics.None) { return false; }
                    return true;
                }
            }

            /// <summary>
            /// Compares the header fields except StationAlias, ReservedField and ExtraBytes. It
            /// then compares the serialized bytes of each category, paired by position in
            /// AllCategories. Two categories that both serialize to null count as equal. A raw
            /// range with a different number of blocks makes the counts differ.
            /// </summary>
            public bool MatchesImage(EepromImage esiBin)
            {
                if (DraneZa.Logger.InternalError.AssertArgument(esiBin != null, "ESI BIN")) { return false; }
                if (DraneZa.Logger.InternalError.AssertArgument(esiBin.PdiConfig != null, "Device Type")) { return false; }
                if (DraneZa.Logger.InternalError.AssertArgument(esiBin.BootstrapRxMailbox != null, "Not Used")) { return false; }
                if (DraneZa.Logger.InternalError.AssertArgument(esiBin.BootstrapTxMailbox != null, "Boot Strap Data")) { return false; }
                if (DraneZa.Logger.InternalError.AssertArgument(esiBin.MailboxConfig != null, "Readings Of 1040")) { return false; }
                if (!PdiConfig.SequenceEqual(esiBin.PdiConfig)) { return false; }
                if (Checksum != esiBin.Checksum) { return false; }
                if (VendorId != esiBin.VendorId) { return false; }
                if (ProductCode != esiBin.ProductCode) { return false; }
                if (RevisionNumber != esiBin.RevisionNumber) { return false; }
                if (SerialNumber != esiBin.SerialNumber) { return false; }
                if (!BootstrapRxMailbox.SequenceEqual(esiBin.BootstrapRxMailbox)) { return false; }
                if (!BootstrapTxMailbox.SequenceEqual(esiBin.BootstrapTxMailbox)) { return false; }
                if (!MailboxConfig.MatchesConfig(esiBin.MailboxConfig)) { return false; }
                if (EepromSize != esiBin.EepromSize) { return false; }
                if (EepromVersion != esiBin.EepromVersion) { return false; }
                List<EepromCategory> thisCategories = this.AllCategories;
                List<EepromCategory> thatCategories = esiBin.AllCategories;
                if (thisCategories.Count != thatCategories.Count) { return false; }
                for (int i = 0; i < thisCategories.Count; i++)
                {
                    var thisDataBytes = thisCategories[i].ToBytes();
                    var thatDataBytes = thatCategories[i].ToBytes();
                    // When exactly one side is empty the images differ; when both have bytes, they
                    // must match byte for byte.
                    if (thisDataBytes != null || thatDataBytes != null)
                    {
                        if (thisDataBytes == null) { return false; }
                        if (thatDataBytes == null) { return false; }
                        if (!thisDataBytes.SequenceEqual(thatDataBytes)) { return false; }
                    }
                }
                return true;
            }

            /// <summary>
            /// Reads the whole file. An empty file gives null, errors from File.ReadAllBytes reach
            /// the caller, and parse failures give null through ParseBytes.
            /// </summary>
            public static EepromImage LoadFile(string filePath)
            {
                if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(filePath), "File Path")) { return null; }
                byte[] bytes = File.ReadAllBytes(filePath);
                if (bytes.Length == 0) { return null; }
                return EepromImage.ParseBytes(bytes);
            }

            public static EepromImage ParseBytes(byte[] bytes)
            {
                if (DraneZa.Logger.InternalError.AssertListArgument(bytes, "Bytes")) { return null; }
                // Any exception while decoding gives null instead of a partly filled image. Input
                // of 128 bytes or fewer raises no exception; it gives a default image with zero
                // ids, which IsValid rejects.
                try { EepromImage image = new EepromImage(); image.Deserialize(bytes); return image; }
                catch { return null; }
            }

            /// <summary>
            /// Writes nothing when Serialize returns null. Any exception from serializing or
            /// writing is caught and ignored, so a caller notices a failure only by reading the
            /// file back.
            /// </summary>
            public static void SaveFile(EepromImage esiBin, string filePath)
            {
                try
                {
                    var bytes = esiBin.Serialize();
                    if (bytes != null)
                    {
                        File.WriteAllBytes(filePath, bytes);
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Returns exactly arrayNativeLengthIn bytes. Null or empty input gives a zero-filled
            /// array whatever defaultValue is. Input already of that length is returned itself, not
            /// copied. Other input is copied into a new array prefilled with defaultValue, and
            /// longer input is cut. Example: 5 bytes, length 6 and 0xFF give the 5 bytes plus one
            /// 0xFF.
            /// </summary>
            private static byte[] ArrayNativeLengthAlways(byte[] arrayIn, int arrayNativeLengthIn, byte defaultValue = 0)
            {
                if (arrayIn == null || arrayIn.Length == 0) { return new byte[arrayNativeLengthIn]; }
                if (arrayIn.Length == arrayNativeLengthIn) { return arrayIn; }
                var arrayOut = new byte[arrayNativeLengthIn];
                for (int i = 0; i < arrayOut.Length; i++) { arrayOut[i] = defaultValue; }
                Array.Copy(arrayIn, arrayOut, Math.Min(arrayIn.Length, arrayNativeLengthIn));
                return arrayOut;
            }

            /// <summary>
            /// Builds an image from a slave whose ESI information is valid and has an EEPROM
            /// section, and returns null otherwise. Header fields come from the slave, mailbox
            /// offsets and sizes from its mailbox sync managers, and the categories from the Add
            /// helpers and the loops below. When skipNames is false and the result would exceed
            /// ByteSize, the whole image is rebuilt once with PDO and entry names left out. That
            /// second pass performs no size check.
            /// </summary>
            public static EepromImage FromSlave(SyvoLioSlave slave, bool skipNames = false)
            {
                if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "Slave")) { return null; }
                if (DraneZa.Logger.InternalError.AssertArgument(slave.IsEsiInfoValid, "Esi info must be valid")) { return null; }
                if (slave.SlaveConfig.Info.Eeprom == null) { return null; }
                EepromImage image = new EepromImage();
                image.PdiConfig = ArrayNativeLengthAlways(slave.SlaveConfig.Info.Eeprom.ConfigData, 8);
                image.VendorId = slave.VendorId;
                image.ProductCode = slave.ProductCode;
                image.RevisionNumber = slave.RevisionNo;
                image.SerialNumber = ((SlaveInfo)slave.SlaveConfig.Info).SerialNo;
                // The receive bootstrap block is always zeros. The transmit block comes from
                // BootStrap, or is zeros when BootStrap is null.
                image.BootstrapRxMailbox = new byte[8];
                image.BootstrapTxMailbox = slave.SlaveConfig.Info.Eeprom.BootStrap ?? new byte[8];
                // The checksum is taken here, before StationAlias and ReservedField are set on
                // this image. It therefore covers the 8 PDI bytes followed by six zero bytes.
                image.FinalizingRead();
                // The first sync manager whose IDirectional Type is LogLevel.Debug supplies the
                // receive mailbox offset and size. The first one with LogLevel.Information
                // supplies the transmit mailbox. The loop further down maps these same two values
                // to MailboxOut and MailboxIn.
                CyclicTaskInfo boxOut = slave.SlaveConfig.Info.SyncManagers.FirstOrDefault(m => { return ((IDirectional)m).Type == LogLevel.Debug; });
                if (boxOut != null)
                {
                    image.MailboxConfig.RxMailboxOffset = (ushort)boxOut.StartAddress;
                    image.MailboxConfig.RxMailboxSize = (ushort)(boxOut.DefaultSize ?? 0);
                }
                CyclicTaskInfo boxIn = slave.SlaveConfig.Info.SyncManagers.FirstOrDefault(m => { return ((IDirectional)m).Type == LogLevel.Information; });
                if (boxIn != null)
                {
                    image.MailboxConfig.TxMailboxOffset = (ushort)boxIn.StartAddress;
                    image.MailboxConfig.TxMailboxSize = (ushort)(boxIn.DefaultSize ?? 0);
                }
                // SupportFlags gets one bit for each protocol object present: 1 Aoe, 2 Eoe, 4 Coe,
                // 8 Foe, 16 Soe, 32 VoE. Example: a mailbox with CoE and FoE gives 4 | 8 = 12.
                if (slave.SlaveConfig.Info.Mailbox != null)
                {
                    if (((EoeConfigWrapper)slave.SlaveConfig.Info.Mailbox).Aoe != null) { image.MailboxConfig.SupportFlags |= 1; }
                    if (((EoeConfigWrapper)slave.SlaveConfig.Info.Mailbox).Eoe != null) { image.MailboxConfig.SupportFlags |= 2; }
                    if (slave.SlaveConfig.Info.Mailbox.Coe != null) { image.MailboxConfig.SupportFlags |= 4; }
                    if (slave.SlaveConfig.Info.Mailbox.Foe != null) { image.MailboxConfig.SupportFlags |= 8; }
                    if (slave.SlaveConfig.Info.Mailbox.Soe != null) { image.MailboxConfig.SupportFlags |= 16; }
                    if (slave.SlaveConfig.Info.Mailbox.VoE != null) { image.MailboxConfig.SupportFlags |= 32; }
                }
                // This is the inverse of the size formula used by Serialize. Example: ByteSize
                // 2048 gives 2048 * 8 / 1024 - 1 = 15, and 15 gives back (15 + 1) * 128 = 2048.
                // Integer division rounds sizes that are not multiples of 128 down.
                image.EepromSize = (ushort)((slave.SlaveConfig.Info.Eeprom.ByteSize * 8) / 1024 - 1);
                image.EepromVersion = 1;
                // This order sets the string indexes. General adds the type, group and name
                // strings first, then DC op mode names follow, and PDO and entry names come last.
                // Only the PDO and entry names are dropped when skipNames is set.
                image.AddEepromCategories(slave);
                image.AddCategoryGeneral(slave);
                image.AddCategoryDc(slave);
                // FMMU types other than the three listed are left out, so the stored list can be
                // shorter than the configuration's list.
                foreach (LayoutUtil fmmu in slave.SlaveConfig.Info.Fmmus)
                {
                    if (fmmu.Type == AttributeKind.Outputs) { image.Fmmus.Usages.Add(FmmuCategory.FmmuUsage.Outputs); }
                    else if (fmmu.Type == AttributeKind.Inputs) { image.Fmmus.Usages.Add(FmmuCategory.FmmuUsage.Inputs); }
                    else if (fmmu.Type == AttributeKind.MailboxState) { image.Fmmus.Usages.Add(FmmuCategory.FmmuUsage.MailboxState); }
                }
                foreach (CyclicTaskInfo xmlSm in slave.SlaveConfig.Info.SyncManagers)
                {
                    var sm = new SyncManagerCategory.SyncManagerEntry();
                    sm.StartAddress = (ushort)xmlSm.StartAddress;
                    sm.DefaultSize = (ushort)(xmlSm.DefaultSize ?? 0);
                    sm.ControlByte = xmlSm.ControlByte;
                    // A missing Enable or VirtualFlag counts as false. A missing DefaultSize gives
                    // size 0.
                    sm.Enabled = xmlSm.Enable.HasValue ? xmlSm.Enable.Value : false;
                    sm.Virtual = xmlSm.VirtualFlag.HasValue ? xmlSm.VirtualFlag.Value : false;
                    sm.OpOnly = xmlSm.OpOnly;
                    // Direction follows the LogLevel values: Debug gives MailboxOut, Information
                    // MailboxIn, Warning Outputs and Fatal Inputs. Any other value keeps the
                    // default, MailboxOut.
                    if (((IDirectional)xmlSm).Type == LogLevel.Debug) { sm.Direction = SyncManagerCategory.SyncManagerDirection.MailboxOut; }
                    else if (((IDirectional)xmlSm).Type == LogLevel.Information) { sm.Direction = SyncManagerCategory.SyncManagerDirection.MailboxIn; }
                    else if (((IDirectional)xmlSm).Type == LogLevel.Warning) { sm.Direction = SyncManagerCategory.SyncManagerDirection.Outputs; }
                    else if (((IDirectional)xmlSm).Type == LogLevel.Fatal) { sm.Direction = SyncManagerCategory.SyncManagerDirection.Inputs; }
                    image.SyncManagers.Managers.Add(sm);
                }
                // Only mappings whose IsExcluded equals false produce a flag entry. First holds
                // IsInputExcluded and Second holds IsOutputExcluded, each false when null.
                foreach (EntryRef pm in slave.SlaveConfig.Info.ProcessImageMapping)
                {
                    if (pm.IsExcluded == false)
                    {
                        var flag = new FlagsCategory.FlagEntry();
                        flag.First = pm.IsInputExcluded.HasValue ? pm.IsInputExcluded.Value : false;
                        flag.Second = pm.IsOutputExcluded.HasValue ? pm.IsOutputExcluded.Value : false;
                        image.Flags.Entries.Add(flag);
                    }
                }
                image.AddCategoryPdos(slave, true, skipNames);
                image.AddCategoryPdos(slave, false, skipNames);
                // Serialize runs here only to measure the result. The retry builds a new image
                // from the same slave and changes nothing except skipNames.
                if (!skipNames)
                {
                    var checkBin = image.Serialize();
                    if (checkBin != null && checkBin.Length > slave.SlaveConfig.Info.Eeprom.ByteSize)
                    {
                        return FromSlave(slave, true);
                    }
                }
                return image;
            }

            /// <summary>
            /// Computes the header checksum over the first 14 header bytes, as Serialize would
            /// write them: PdiConfig, StationAlias and ReservedField. The 8-bit result is stored in
            /// the 16-bit Checksum, so the high byte is zero. The method must run after those three
            /// fields hold their final values, or the stored checksum and the written bytes will
            /// not agree.
            /// </summary>
            private void FinalizingRead()
            {
                using (BinaryWriter binWriter = new BinaryWriter(new MemoryStream()))
                {
                    binWriter.Write(ArrayNativeLengthAlways(this.PdiConfig, 8));
                    binWriter.Write(this.StationAlias);
                    binWriter.Write(this.ReservedField);
                    this.Checksum = (ushort)(Calc_VerifyChksum(((MemoryStream)binWriter.BaseStream).ToArray()));
                }
            }

            /// <summary>
            /// CRC-8, most significant bit first, with polynomial 0x07, initial value 0xFF and no
            /// final XOR. Each byte is XORed in, and then eight times the value is shifted left and
            /// XORed with 7 whenever the bit shifted out was 1. An empty array returns 0xFF.
            /// </summary>
            private static byte Calc_VerifyChksum(byte[] bytes)
            {
                byte crc = 0xFF;
                for (int i = 0; i < bytes.Length; i++)
                {
                    crc ^= bytes[i];
                    for (int b = 0; b < 8; b++) { if ((crc & 0x80) > 0) { crc = (byte)(((crc << 1) ^ 7)); } else { crc <<= 1; } }
                }
                return crc;
            }

            /// <summary>
            /// Adds one DC entry per op mode of the slave's DC configuration, but only when
            /// IsDcCategoryAllowed. The op mode whose name equals StringTable.Text667() is skipped.
            /// A null factor becomes 0, and DescIndex is always 0, which ConvertDcOpMode reads as
            /// "use the name".
            /// </summary>
            private void AddCategoryDc(SyvoLioSlave slave)
            {
                if (!slave.SlaveConfig.Info.IsDcCategoryAllowed) { return; }
                foreach (DcOpModeRecord opMode in ((DcConfiguration)slave.SlaveConfig.Info.Dc).OpModes)
                {
                    if (!opMode.Name.Equals(StringTable.Text667()))
                    {
                        var dc = new DistributedClocksCategory.DcEntry();
                        dc.CycleTimeSync0 = opMode.CycleTimeSync0;
                        dc.ShiftTimeSync0 = (uint)opMode.ShiftTimeSync0;
                        dc.ShiftTimeSync1 = (uint)opMode.ShiftTimeSync1;
                        // RegSyncControl goes into the high byte and RegLatch into the low byte.
                        // Example: 3 and 0 give 0x0300.
                        dc.RegLatchWord = (ushort)(opMode.RegSyncControl << 8 | opMode.RegLatch);
                        dc.FactorCycleTimeSync0 = (short)(opMode.FactorCycleTimeSync0 ?? 0);
                        dc.FactorCycleTimeSync1 = (short)(opMode.CycleTimeSync1Factor ?? 0);
                        // Op mode names are added to the string table even when skipNames is set,
                        // because this helper does not look at that flag.
                        dc.NameIndex = this.Strings.AddOrGetIndex(opMode.Name);
                        dc.DescIndex = 0;
                        this.DistributedClocks.DcEntries.Add(dc);
                    }
                }
            }

            /// <summary>
            /// Copies each configured EEPROM category into ReservedCategoryRange as raw bytes,
            /// whatever its CatNo. The data is taken from Data first, then DataString as ASCII,
            /// then DataUint, then DataUdint through BitConverter. A category with none of these is
            /// skipped.
            /// </summary>
            private void AddEepromCategories(SyvoLioSlave slave)
            {
                if (slave.SlaveConfig.Info.Eeprom == null) { return; }
                foreach (var info in slave.SlaveConfig.Info.Eeprom.Categories)
                {
                    byte[] bytes = null;
                    if (info.Data != null) { bytes = info.Data; }
                    else if (info.DataString != null) { bytes = Encoding.ASCII.GetBytes(info.DataString); }
                    else if (info.DataUint.HasValue) { bytes = BitConverter.GetBytes(info.DataUint.Value); }
                    else if (info.DataUdint.HasValue) { bytes = BitConverter.GetBytes(info.DataUdint.Value); }
                    else { continue; }
                    // Serialize writes these blocks under their own CatNo, ahead of the known
                    // categories, even when that number lies outside 2048-8191.
                    this.ReservedCategoryRange.Add(new RawCategory((ushort)info.CatNo, bytes));
                }
            }

            /// <summary>
            /// Fills the General block. Strings are added in this order: the slave's Type, stored
            /// at NameIndex; the group id and group name when the device and its group are found in
            /// the ESI definitions; the slave's Name, stored at TypeIndex; and, for group id "EL",
            /// a fixed image string. A repeated string reuses its index, and a null or empty string
            /// gives 0.
            /// </summary>
            private void AddCategoryGeneral(SyvoLioSlave slave)
            {
                byte groupIdx = 0;
                byte groupNameIdx = 0;
                bool isTerminalGroup = false;

                byte nameIdx = this.Strings.AddOrGetIndex(((SlaveInfo)slave.SlaveConfig.Info).Type);
                // When the device is not found in the ESI definitions, groupIdx and groupNameIdx
                // stay 0 and no image string is added.
                EcEsiManager.Device device = EcEsiManager.Create(slave.Device.ConfigDevice.EsiDefinitions).GetDevice(slave.VendorId, slave.ProductCode, slave.RevisionNo);
                if (device != null)
                {
                    EcEsiManager.DeviceGroup[] devGroups = EcEsiManager.Create(slave.Device.ConfigDevice.EsiDefinitions).GetDeviceGroupsOfVendor(slave.VendorId, null);
                    if (devGroups != null)
                    {
                        var devGroup = devGroups.FirstOrDefault(d => { return d.Id == device.GroupId; });
                        if (devGroup != null)
                        {
                            groupIdx = this.Strings.AddOrGetIndex(devGroup.Id);
                            groupNameIdx = this.Strings.AddOrGetIndex(devGroup.Name);
                            if (devGroup.Id.Equals("EL"))
                            {
                                isTerminalGroup = true;
                            }
                        }
                    }
                }
                byte typeIdx = this.Strings.AddOrGetIndex(((SlaveInfo)slave.SlaveConfig.Info).Name);
                byte imageIdx = 0;
                if (isTerminalGroup)
                {
                    imageIdx = this.Strings.AddOrGetIndex(StringTable.GetString1637());
                }

                this.General.GroupIndex = groupIdx;
                this.General.ImageIndex = imageIdx;
                this.General.NameIndex = nameIdx;
                this.General.TypeIndex = typeIdx;
                // Dc is set when DC is supported. Otherwise SlaveEbus is set, unless SupportLevel
                // is 18. The same value 18 makes ProfileNumber 0 at the end of this method.
                if (((SlaveInfo)slave.SlaveConfig.Info).SafetyEnabled)
                {
                    this.General.Options.Add(GeneralCategory.GeneralOption.Safety);
                }
                if (slave.SlaveConfig.Info.IsDcSupported)
                {
                    this.General.Options.Add(GeneralCategory.GeneralOption.Dc);
                }
                else if (slave.SlaveConfig.Info.SupportLevel != 18)
                {
                    this.General.Options.Add(GeneralCategory.GeneralOption.SlaveEbus);
                }
                // The protocol list is built in the shape GeneralCategory.ToBytes expects: Mailbox
                // first, and CoE sub-flags only under Coe.
                if (slave.SlaveConfig.Info.Mailbox != null)
                {
                    this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.Mailbox);
                    if (slave.SlaveConfig.Info.Mailbox.Coe != null)
                    {
                        CmdFilterHelper coeInfo = slave.SlaveConfig.Info.Mailbox.Coe;
                        this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.Coe);
                        if (((CoeConverter)coeInfo).SdoInfo)
                        {
                            this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.CoeSdoInfo);
                        }
                        if (coeInfo.AssignPdos)
                        {
                            this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.CoePdoAssign);
                        }
                        if (coeInfo.MapPdos)
                        {
                            this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.CoePdoConfig);
                        }
                        if (coeInfo.UploadPdos)
                        {
                            this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.CoePdoUpload);
                        }
                        if (coeInfo.UseCompleteAccess)
                        {
                            this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.CoeCompleteAccess);
                        }
                    }
                    if (slave.SlaveConfig.Info.Mailbox.Foe != null)
                    {
                        this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.Foe);
                    }
                    if (((EoeConfigWrapper)slave.SlaveConfig.Info.Mailbox).Eoe != null)
                    {
                        this.General.Mailboxes.Add(GeneralCategory.MailboxProtocol.Eoe);
                    }
                    if (((EoeConfigWrapper)slave.SlaveConfig.Info.Mailbox).DataLinkLayer == true)
                    {
                        this.General.Options.Add(GeneralCategory.GeneralOption.DataLinkLayer);
                    }
                }
                // EbusCurrent is narrowed to a 16-bit signed value, which is its field width in
                // the General block.
                this.General.EbusCurrent = (short)((SlaveInfo)slave.SlaveConfig.Info).EbusCurrent;
                this.General.GroupNameIndex = groupNameIdx;
                // Collects the slave's ports A to D that exist, in that order, and drops the
                // missing ones, so the positions close up. Example: with only ports A and C, C's
                // physics lands in slot 1. A port of any other type leaves its slot as None.
                List<SyvoLioSlave.SlavePort> enablePorts = new List<SyvoLioSlave.SlavePort.PortName>{
                    SyvoLioSlave.SlavePort.PortName.EPortA,
                    SyvoLioSlave.SlavePort.PortName.EPortB,
                    SyvoLioSlave.SlavePort.PortName.EPortC,
                    SyvoLioSlave.SlavePort.PortName.EPortD
                }.Select(p => { return slave.Ports.FirstOrDefault(d => { return d.Name == p; }); }).Where(d => { return d != null; }).ToList();
                for (int i = 0; i < enablePorts.Count; i++)
                {
                    var port = enablePorts[i];
                    if (port.Type == SyvoLioSlave.SlavePort.PortType.EEthernet)
                    {
                        this.General.Ports[i] = GeneralCategory.PortPhysics.Ethernet;
                    }
                    if (port.Type == SyvoLioSlave.SlavePort.PortType.EEbus)
                    {
                        this.General.Ports[i] = GeneralCategory.PortPhysics.EBus;
                    }
                    if (port.Type == SyvoLioSlave.SlavePort.PortType.EHotConnect)
                    {
                        this.General.Ports[i] = GeneralCategory.PortPhysics.HotConnect;
                    }
                }
                // ProfileNumber carries SupportLevel, except that 18 is written as 0.
                this.General.ProfileNumber = slave.SlaveConfig.Info.SupportLevel != 18 ? slave.SlaveConfig.Info.SupportLevel : (ushort)0;
            }

            /// <summary>
            /// Converts the slave's EEPROM input or output PDO list into PDO records appended to
            /// InputPdos or OutputPdos. With skipNames, every name index is 0, so PDO and entry
            /// names take no space in the string table.
            /// </summary>
            private void AddCategoryPdos(SyvoLioSlave slave, bool input, bool skipNames)
            {
                foreach (Pdo2 pdo in input ? slave.SlaveConfig.Info.EepromPdoInputs : slave.SlaveConfig.Info.EepromPdoOutputs)
                {
                    PdoListCategory.PdoRecord pdoRecord = new PdoListCategory.PdoRecord();
                    pdoRecord.Index = (ushort)pdo.PdoIndex;
                    // 255 marks a PDO without an assigned sync manager, and ConvertPdo turns it
                    // back into null.
                    pdoRecord.SmIndex = pdo.SmAssignedIndex.HasValue ? (byte)pdo.SmAssignedIndex : (byte)255;
                    pdoRecord.NameIndex = skipNames ? (byte)0 : this.Strings.AddOrGetIndex(pdo.Name);
                    if (pdo.Mandatory == true)
                    {
                        pdoRecord.Flags.Add(PdoListCategory.PdoFlags.Mandatory);
                    }
                    if (((EcPdoBase)pdo).Fixed)
                    {
                        pdoRecord.Flags.Add(PdoListCategory.PdoFlags.Fixed);
                    }
                    if (pdo.Virtual == true)
                    {
                        pdoRecord.Flags.Add(PdoListCategory.PdoFlags.Virtual);
                    }
                    if (pdo.Optional)
                    {
                        pdoRecord.Flags.Add(PdoListCategory.PdoFlags.Optional);
                    }
                    if (pdo.Exclusive)
                    {
                        pdoRecord.Flags.Add(PdoListCategory.PdoFlags.Exclusive);
                    }
                    if (pdo.Dynamic)
                    {
                        pdoRecord.Flags.Add(PdoListCategory.PdoFlags.Dynamic);
                    }
                    // Entries come in GetAllPdoEntriesOrdered order. A data type is stored as the
                    // BitSize of the first default descriptor with that name, cast to a byte. An
                    // empty or unknown type name stores 0.
                    foreach (PdoEntry2 entry in ((EcPdoBase)pdo).GetAllPdoEntriesOrdered())
                    {
                        byte dataTypeCode = 0;
                        if (!string.IsNullOrEmpty(entry.Datatype))
                        {
                            var dataType = SyvoLioSlaveCoe.DataTypeDescriptor.GetDefaultDescriptors().FirstOrDefault(d => { return d.Name.Equals(entry.Datatype); });
                            if (dataType != null) { dataTypeCode = (byte)dataType.BitSize; }
                        }
                        PdoListCategory.PdoEntryRecord newEntry = new PdoListCategory.PdoEntryRecord();
                        newEntry.Index = (ushort)entry.Index;
                        // A null subindex is stored as 0, and BitLen is cut to one byte.
                        newEntry.Subindex = (byte)(entry.Subindex ?? 0);
                        newEntry.NameIndex = skipNames ? (byte)0 : this.Strings.AddOrGetIndex(entry.Name);
                        newEntry.DataTypeCode = dataTypeCode;
                        newEntry.BitLength = (byte)entry.BitLen;
                        pdoRecord.Entries.Add(newEntry);
                    }
                    if (input)
                    {
                        this.InputPdos.Pdos.Add(pdoRecord);
                    }
                    else
                    {
                        this.OutputPdos.Pdos.Add(pdoRecord);
                    }
                }
            }

            /// <summary>
            /// One coded block of the image. Code is the category number written before the block.
            /// SetData replaces the contents from the block's bytes, and ToBytes returns them, or
            /// null when the block must not be written.
            /// </summary>
            public abstract class EepromCategory
            {
                public abstract ushort Code { get; }

                public abstract void SetData(byte[] dataBytes);

                public abstract byte[] ToBytes();
            }

            /// <summary>
            /// Group of categories with fixed codes. SetCategoryData passes a block to the first
            /// member with its code, so when a code appears twice in an image, the later block's
            /// data wins.
            /// </summary>
            public class CategoryList : List<EepromCategory>
            {
                public virtual bool ContainsCode(ushort type)
                {
                    return this.Any(c => { return c.Code == type; });
                }

                public virtual void SetCategoryData(ushort type, byte[] dataBytes)
                {
                    var category = this.FirstOrDefault(c => { return c.Code == type; });
                    if (category == null) { return; }
                    category.SetData(dataBytes);
                }
            }

            /// <summary>
            /// Group that accepts any code in [min, max] and stores each block as a RawCategory.
            /// </summary>
            public class AddressRangeCategory : CategoryList
            {
                private readonly uint typeMin;
                private readonly uint typeMax;

                public AddressRangeCategory(uint min, uint max)
                {
                    this.typeMin = min;
                    this.typeMax = max;
                }

                public override bool ContainsCode(ushort type)
                {
                    return type >= typeMin && type <= typeMax;
                }

                public override void SetCategoryData(ushort type, byte[] dataBytes)
                {
                    // Unlike CategoryList, a second block whose code is already present is
                    // ignored, so the first block read is kept.
                    if (this.FirstOrDefault(c => { return c.Code == type; }) != null) { return; }
                    this.Add(new RawCategory(type, dataBytes));
                }
            }

            /// <summary>
            /// Keeps a block's bytes unchanged, so unknown categories survive a load and save.
            /// </summary>
            public class RawCategory : EepromCategory
            {
                private byte[] MyDataBytes;

                private readonly ushort MyCode;

                private byte[] DataBytes
                {
                    get { return MyDataBytes; }
                    set { MyDataBytes = value; }
                }

                public override ushort Code { get { return MyCode; } }

                public RawCategory(ushort type, byte[] dataBytes)
                {
                    this.MyCode = type;
                    this.DataBytes = dataBytes;
                }

                public override byte[] ToBytes()
                {
                    // No data gives null, which leaves the block out of Serialize. Otherwise a new
                    // array holding the same bytes is returned.
                    if (DataBytes == null || DataBytes.Length == 0) { return null; }
                    using (var tmp = new BinaryWriter(new MemoryStream()))
                    {
                        tmp.Write(DataBytes);
                        if (tmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)tmp.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] bytes)
                {
                    DataBytes = bytes;
                }
            }

            /// <summary>
            /// String table shared by all categories. Indexes are 1-based and stored as bytes, and
            /// index 0 means no string. Block layout: one count byte, then for each string a length
            /// byte followed by its bytes in code page 1252, one byte per character. Example: "AB"
            /// and "C" give 2, 2, 'A', 'B', 1, 'C'.
            /// </summary>
            public class StringsCategory : EepromCategory
            {
                private List<string> Strings;

                public override ushort Code { get { return 10; } }

                public StringsCategory()
                {
                    this.Strings = new List<string>();
                }

                public override byte[] ToBytes()
                {
                    if (Strings.Count == 0) { return null; }
                    using (var tmp = new BinaryWriter(new MemoryStream()))
                    {
                        // Count and lengths are cast to byte. With 256 strings the count byte is
                        // 0, and a 300-byte string writes length 44 followed by all 300 bytes.
                        tmp.Write((byte)Strings.Count);
                        Encoding dataEncoding = Encoding.GetEncoding(1252);
                        foreach (var str in Strings)
                        {
                            var strBytes = dataEncoding.GetBytes(str);
                            tmp.Write((byte)strBytes.Length);
                            tmp.Write(strBytes);
                        }
                        if (tmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)tmp.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Replaces the list. It reads the count byte and then that many length-prefixed
                /// strings. ReadByte throws when the block ends before the count is reached, and
                /// that exception reaches ParseBytes.
                /// </summary>
                public override void SetData(byte[] bytes)
                {
                    using (var tmp = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.Strings.Clear();
                        byte numStr = tmp.ReadByte();
                        Encoding dataEncoding = Encoding.GetEncoding(1252);
                        for (int i = 0; i < numStr; i++)
                        {
                            byte strLength = tmp.ReadByte();
                            var strBytes = tmp.ReadBytes(strLength);
                            Strings.Add(dataEncoding.GetString(strBytes));
                        }
                    }
                }

                /// <summary>
                /// Returns the 1-based index of strData, appending it when it is not yet present,
                /// so repeated strings share one slot. Null or empty gives 0. Example: adding "A",
                /// "B", "A" returns 1, 2, 1. The byte cast wraps: the 256th string gets index 0.
                /// </summary>
                public byte AddOrGetIndex(string strData)
                {
                    if (string.IsNullOrEmpty(strData)) { return 0; }
                    for (int i = 0; i < Strings.Count; i++)
                    {
                        if (Strings[i].Equals(strData))
                        {
                            return (byte)(i + 1);
                        }
                    }
                    Strings.Add(strData);
                    return (byte)Strings.Count;
                }

                public int Count
                {
                    get { return Strings.Count; }
                }

                /// <summary>
                /// Inverse of AddOrGetIndex. Index 1 returns the first string, an index past the
                /// list returns defaultData, and index 0 returns StringTable.GetString58() rather
                /// than defaultData.
                /// </summary>
                public string GetString(int stringIdx, string defaultData = null)
                {
                    if (stringIdx == 0) { return StringTable.GetString58(); }
                    if (stringIdx - 1 >= Strings.Count) { return defaultData; }
                    return Strings[stringIdx - 1];
                }
            }

            /// <summary>
            /// FMMU usage list with one byte per FMMU: 1 outputs, 2 inputs, 3 mailbox state. The
            /// enum's own values are not what is stored; the if chains map in both directions, and
            /// unknown bytes are skipped when reading.
            /// </summary>
            public class FmmuCategory : EepromCategory
            {
                private List<FmmuUsage> MyUsages;

                public List<FmmuUsage> Usages
                {
                    get { return MyUsages; }
                    private set { MyUsages = value; }
                }

                public override ushort Code { get { return 40; } }

                public FmmuCategory()
                {
                    this.Usages = new List<FmmuUsage>();
                }

                public override byte[] ToBytes()
                {
                    if (Usages.Count == 0) { return null; }
                    using (var binTmp = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var fmmu in Usages)
                        {
                            byte bF = 0;
                            if (fmmu == FmmuUsage.Outputs) { bF |= 1; }
                            if (fmmu == FmmuUsage.Inputs) { bF |= 2; }
                            if (fmmu == FmmuUsage.MailboxState) { bF |= 3; }
                            binTmp.Write(bF);
                        }
                        if (binTmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)binTmp.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] bytes)
                {
                    using (var binTmp = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.Usages.Clear();
                        while (binTmp.BaseStream.Position + 1 <= binTmp.BaseStream.Length)
                        {
                            byte data = binTmp.ReadByte();
                            if (data == 1)
                            {
                                this.Usages.Add(FmmuUsage.Outputs);
                            }
                            if (data == 2)
                            {
                                this.Usages.Add(FmmuUsage.Inputs);
                            }
                            if (data == 3)
                            {
                                this.Usages.Add(FmmuUsage.MailboxState);
                            }
                        }
                    }
                }

                public enum FmmuUsage
                {
                    Outputs = 0,
                    Inputs = 1,
                    MailboxState = 2
                }
            }

            /// <summary>
            /// Sync manager list of 8-byte entries: start address and default size as 16-bit words,
            /// the control byte, a zero byte, an enable byte, and a type byte. The enable byte uses
            /// bit 0 for enabled, bit 2 for virtual and bit 3 for op only. The type byte is 1
            /// MailboxOut, 2 MailboxIn, 3 Outputs or 4 Inputs. Two entries make a 16-byte block.
            /// </summary>
            public class SyncManagerCategory : EepromCategory
            {
                private List<SyncManagerEntry> SmList;

                public List<SyncManagerEntry> Managers
                {
                    get { return SmList; }
                    private set { SmList = value; }
                }

                public override ushort Code { get { return 41; } }

                public SyncManagerCategory()
                {
                    this.Managers = new List<SyncManagerEntry>();
                }

                public override byte[] ToBytes()
                {
                    if (SmList.Count == 0) { return null; }
                    using (var binTmp = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var sm in SmList)
                        {
                            binTmp.Write(sm.StartAddress);
                            binTmp.Write(sm.DefaultSize);
                            binTmp.Write(sm.ControlByte);
                            // This zero byte is skipped again by SetData, which reads it and
                            // discards it.
                            binTmp.Write((Byte)0x00);
                            int ySm = 0;
                            ySm = sm.Enabled ? EcByteArrayReader.SetBits(ySm, 0, true) : ySm;
                            ySm = sm.Virtual ? EcByteArrayReader.SetBits(ySm, 2, true) : ySm;
                            ySm = sm.OpOnly ? EcByteArrayReader.SetBits(ySm, 3, true) : ySm;
                            binTmp.Write((byte)ySm);
                            byte ySmType = 0;
                            if (sm.Direction == SyncManagerDirection.MailboxOut) { ySmType |= 1; }
                            if (sm.Direction == SyncManagerDirection.MailboxIn) { ySmType |= 2; }
                            if (sm.Direction == SyncManagerDirection.Outputs) { ySmType |= 3; }
                            if (sm.Direction == SyncManagerDirection.Inputs) { ySmType |= 4; }
                            binTmp.Write(ySmType);
                        }
                        if (binTmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)binTmp.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] bytes)
                {
                    using (var binTmp = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.SmList.Clear();
                        while (binTmp.BaseStream.Position + 6 < binTmp.BaseStream.Length)
                        {
                            SyncManagerEntry sm = new SyncManagerEntry();
                            sm.StartAddress = binTmp.ReadUInt16();
                            sm.DefaultSize = binTmp.ReadUInt16();
                            sm.ControlByte = binTmp.ReadByte();
                            binTmp.ReadByte();
                            byte d = binTmp.ReadByte();
                            sm.Enabled = EcByteArrayReader.GetBits(d, 0);
                            sm.Virtual = EcByteArrayReader.GetBits(d, 2);
                            sm.OpOnly = EcByteArrayReader.GetBits(d, 3);
                            byte f = binTmp.ReadByte();
                            // A type byte outside 1 to 4 leaves Direction at its default,
                            // MailboxOut.
                            if (f == 1) { sm.Direction = SyncManagerDirection.MailboxOut; }
                            if (f == 2) { sm.Direction = SyncManagerDirection.MailboxIn; }
                            if (f == 3) { sm.Direction = SyncManagerDirection.Outputs; }
                            if (f == 4) { sm.Direction = SyncManagerDirection.Inputs; }
                            this.SmList.Add(sm);
                        }
                    }
                }

                /// <summary>
                /// One sync manager as it is stored in the image. FromSlave and ConvertSyncManager
                /// copy these fields one to one.
                /// </summary>
                public class SyncManagerEntry
                {
                    private ushort MyStartAddress;

                    private ushort MyDefaultSize;

                    private byte MyControlByte;

                    private bool MyEnabled;

                    private bool MyVirtual;

                    private bool MyOpOnly;

                    private SyncManagerDirection MyDirection;

                    public ushort StartAddress
                    {
                        get { return MyStartAddress; }
                        set { MyStartAddress = value; }
                    }

                    public ushort DefaultSize
                    {
                        get { return MyDefaultSize; }
                        set { MyDefaultSize = value; }
                    }

                    public byte ControlByte
                    {
                        get { return MyControlByte; }
                        set { MyControlByte = value; }
                    }

                    public bool Enabled
                    {
                        get { return MyEnabled; }
                        set { MyEnabled = value; }
                    }

                    public bool Virtual
                    {
                        get { return MyVirtual; }
                        set { MyVirtual = value; }
                    }

                    public bool OpOnly
                    {
                        get { return MyOpOnly; }
                        set { MyOpOnly = value; }
                    }

                    public SyncManagerDirection Direction
                    {
                        get { return MyDirection; }
                        set { MyDirection = value; }
                    }
                }

                /// <summary>
                /// These values exist only in memory. The stored type byte comes from the if chains
                /// in ToBytes and SetData.
                /// </summary>
                public enum SyncManagerDirection
                {
                    MailboxOut = 0,
                    MailboxIn = 1,
                    Outputs = 2,
                    Inputs = 3
                }
            }

            /// <summary>
            /// One byte per entry, with bit 0 for First and bit 1 for Second. FromSlave fills this
            /// list from process image mappings that are not excluded. SlaveConfigBuilder does not
            /// read this category, so it is lost when an image is converted to ESI.
            /// </summary>
            public class FlagsCategory : EepromCategory
            {
                private List<FlagEntry> MyEntries;

                public List<FlagEntry> Entries
                {
                    get { return MyEntries; }
                    private set { MyEntries = value; }
                }

                public override ushort Code { get { return 43; } }

                public FlagsCategory()
                {
                    this.Entries = new List<FlagEntry>();
                }

                public override byte[] ToBytes()
                {
                    if (Entries.Count == 0) { return null; }
                    using (var binTmp = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var entry in Entries)
                        {
                            byte bF = 0;
                            if (entry.First) { bF |= 1; }
                            if (entry.Second) { bF |= 2; }
                            binTmp.Write(bF);
                        }
                        if (binTmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)binTmp.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] bytes)
                {
                    using (var binTmp = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.Entries.Clear();
                        while (binTmp.BaseStream.Position + 1 <= binTmp.BaseStream.Length)
                        {
                            FlagEntry entry = new FlagEntry();
                            byte data = binTmp.ReadByte();
                            if (EcByteArrayReader.GetBits(data, 0)) { entry.First = true; }
                            if (EcByteArrayReader.GetBits(data, 1)) { entry.Second = true; }
                            this.Entries.Add(entry);
                        }
                    }
                }

                public class FlagEntry
                {
                    private bool MyFirst;

                    private bool MySecond;

                    public bool First
                    {
                        get { return MyFirst; }
                        set { MyFirst = value; }
                    }

                    public bool Second
                    {
                        get { return MySecond; }
                        set { MySecond = value; }
                    }
                }
            }

            /// <summary>
            /// DC op modes in 24-byte entries: three 32-bit values (cycle time Sync0, shift times
            /// Sync0 and Sync1), the Sync1 factor, RegLatchWord, the Sync0 factor, the name and
            /// description string indexes, and four zero bytes. When reading, a trailing remainder
            /// shorter than 24 bytes is ignored.
            /// </summary>
            public class DistributedClocksCategory : EepromCategory
            {
                private List<DcEntry> DcList;

                public List<DcEntry> DcEntries
                {
                    get { return DcList; }
                    private set { DcList = value; }
                }

                public override ushort Code { get { return 60; } }

                public DistributedClocksCategory()
                {
                    this.DcEntries = new List<DcEntry>();
                }

                public override byte[] ToBytes()
                {
                    if (DcList.Count == 0) { return null; }
                    using (var tmp = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var entry in DcList)
                        {
                            tmp.Write(entry.CycleTimeSync0);
                            tmp.Write(entry.ShiftTimeSync0);
                            tmp.Write(entry.ShiftTimeSync1);
                            tmp.Write(entry.FactorCycleTimeSync1);
                            tmp.Write(entry.RegLatchWord);
                            tmp.Write(entry.FactorCycleTimeSync0);
                            tmp.Write(entry.NameIndex);
                            tmp.Write(entry.DescIndex);
                            // These four zero bytes fill each entry to 24 bytes, and SetData reads
                            // and discards them.
                            tmp.Write(new byte[4]);
                        }
                        if (tmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)tmp.BaseStream).ToArray();
                    }
                }

                public override void SetData(byte[] bytes)
                {
                    using (var reader = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.DcList.Clear();
                        while (reader.BaseStream.Position + 24 <= reader.BaseStream.Length)
                        {
                            var entry = new DcEntry();
                            entry.CycleTimeSync0 = reader.ReadUInt32();
                            entry.ShiftTimeSync0 = reader.ReadUInt32();
                            entry.ShiftTimeSync1 = reader.ReadUInt32();
                            entry.FactorCycleTimeSync1 = reader.ReadInt16();
                            entry.RegLatchWord = reader.ReadUInt16();
                            entry.FactorCycleTimeSync0 = reader.ReadInt16();
                            entry.NameIndex = reader.ReadByte();
                            entry.DescIndex = reader.ReadByte();
                            reader.ReadUInt32();
                            this.DcList.Add(entry);
                        }
                    }
                }

                public class DcEntry
                {
                    private uint MyCycleTimeSync0;

                    private uint MyShiftTimeSync0;

                    private uint MyShiftTimeSync1;

                    private short MyFactorCycleTimeSync1;

                    private ushort MyRegLatchWord;

                    private short MyFactorCycleTimeSync0;

                    private byte MyNameIndex;

                    private byte MyDescIndex;

                    public uint CycleTimeSync0 { get { return MyCycleTimeSync0; } set { MyCycleTimeSync0 = value; } }

                    public uint ShiftTimeSync0 { get { return MyShiftTimeSync0; } set { MyShiftTimeSync0 = value; } }

                    public uint ShiftTimeSync1 { get { return MyShiftTimeSync1; } set { MyShiftTimeSync1 = value; } }

                    public short FactorCycleTimeSync1 { get { return MyFactorCycleTimeSync1; } set { MyFactorCycleTimeSync1 = value; } }

                    public ushort RegLatchWord { get { return MyRegLatchWord; } set { MyRegLatchWord = value; } }

                    public short FactorCycleTimeSync0 { get { return MyFactorCycleTimeSync0; } set { MyFactorCycleTimeSync0 = value; } }

                    public byte NameIndex { get { return MyNameIndex; } set { MyNameIndex = value; } }

                    public byte DescIndex { get { return MyDescIndex; } set { MyDescIndex = value; } }
                }
            }

            /// <summary>
            /// General block of 32 bytes: the group, image, name and type string indexes; a fixed
            /// byte 12; CoE, FoE and EoE flag bytes; three zero bytes; the option bits;
            /// EbusCurrent; the group name index; one zero byte; a 16-bit port word; ProfileNumber;
            /// and 12 zero bytes. ToBytes returns this block even for a fresh instance, so every
            /// serialized image contains one.
            /// </summary>
            public class GeneralCategory : EepromCategory
            {
                private byte MyGroupIndex;

                private byte MyImageIndex;

                private byte MyNameIndex;

                private byte MyTypeIndex;

                private List<MailboxProtocol> MyMailboxes;

                private List<GeneralOption> MyOptions;

                private short MyEbusCurrent;

                private byte MyGroupNameIndex;

                private PortPhysics[] MyPorts;

                private ushort MyProfileNumber;

                public byte GroupIndex
                {
                    get { return MyGroupIndex; }
                    set { MyGroupIndex = value; }
                }

                public byte ImageIndex
                {
                    get { return MyImageIndex; }
                    set { MyImageIndex = value; }
                }

                public byte NameIndex
                {
                    get { return MyNameIndex; }
                    set { MyNameIndex = value; }
                }

                public byte TypeIndex
                {
                    get { return MyTypeIndex; }
                    set { MyTypeIndex = value; }
                }

                public List<MailboxProtocol> Mailboxes
                {
                    get { return MyMailboxes; }
                    set { MyMailboxes = value; }
                }

                public List<GeneralOption> Options
                {
                    get { return MyOptions; }
                    set { MyOptions = value; }
                }

                public short EbusCurrent
                {
                    get { return MyEbusCurrent; }
                    set { MyEbusCurrent = value; }
                }

                public byte GroupNameIndex
                {
                    get { return MyGroupNameIndex; }
                    set { MyGroupNameIndex = value; }
                }

                public PortPhysics[] Ports
                {
                    get { return MyPorts; }
                    set { MyPorts = value; }
                }

                public ushort ProfileNumber
                {
                    get { return MyProfileNumber; }
                    set { MyProfileNumber = value; }
                }

                public override ushort Code { get { return 30; } }

                public GeneralCategory()
                {
                    this.Options = new List<GeneralOption>();
                    this.Mailboxes = new List<MailboxProtocol>();
                    this.Ports = new PortPhysics[4];
                }

                private bool Contains(MailboxProtocol protocol)
                {
                    return this.Mailboxes.Any(d => { return d == protocol; });
                }

                public override byte[] ToBytes()
                {
                    using (var binTmp = new BinaryWriter(new MemoryStream()))
                    {
                        binTmp.Write(this.GroupIndex);
                        binTmp.Write(this.ImageIndex);
                        binTmp.Write(this.NameIndex);
                        binTmp.Write(this.TypeIndex);
                        binTmp.Write((byte)12);
                        int f = 0;
                        int f2 = 0;
                        int f3 = 0;
                        // Protocol bits are written only when Mailbox is listed. The CoE byte gets
                        // bit 0 for CoE and bits 1 to 5 for SdoInfo, PdoAssign, PdoConfig,
                        // PdoUpload and CompleteAccess. The FoE and EoE bytes use bit 0 only.
                        if (Contains(MailboxProtocol.Mailbox))
                        {
                            if (Contains(MailboxProtocol.Coe))
                            {
                                f = EcByteArrayReader.SetBits(f, 0, true);
                                if (Contains(MailboxProtocol.CoeSdoInfo)) { f = EcByteArrayReader.SetBits(f, 1, true); }
                                if (Contains(MailboxProtocol.CoePdoAssign)) { f = EcByteArrayReader.SetBits(f, 2, true); }
                                if (Contains(MailboxProtocol.CoePdoConfig)) { f = EcByteArrayReader.SetBits(f, 3, true); }
                                if (Contains(MailboxProtocol.CoePdoUpload)) { f = EcByteArrayReader.SetBits(f, 4, true); }
                                if (Contains(MailboxProtocol.CoeCompleteAccess)) { f = EcByteArrayReader.SetBits(f, 5, true); }
                            }
                            if (Contains(MailboxProtocol.Foe)) { f2 = EcByteArrayReader.SetBits(f2, 0, true); }
                            if (Contains(MailboxProtocol.Eoe)) { f3 = EcByteArrayReader.SetBits(f3, 0, true); }
                        }
                        binTmp.Write((byte)f);
                        binTmp.Write((byte)f2);
                        binTmp.Write((byte)f3);
                        binTmp.Write((byte)0);
                        binTmp.Write((byte)0);
                        binTmp.Write((byte)0);
                        // Options are ORed by their enum values, which are single bits from 1 to
                        // 16. Example: Safety and DataLinkLayer give 6. SetData decodes bits 0 to
                        // 4 back into the same options.
                        byte f4 = this.Options.Aggregate((byte)0, (p, q) => { return (byte)(p | (byte)q); });
                        binTmp.Write(f4);
                        binTmp.Write(this.EbusCurrent);
                        binTmp.Write(this.GroupNameIndex);
                        binTmp.Write(new byte[1]);
                        // Each port adds four flags, 16 in all for the four slots. SetData reads
                        // the word back as four 4-bit fields, with slot 0 in bits 0-3. It maps
                        // field values 1, 3 and 4 to Ethernet, EBus and HotConnect, and any other
                        // value to None.
                        List<bool> bitsPortTypes = new List<bool>();
                        foreach (var typePort in this.Ports)
                        {
                            if (typePort == PortPhysics.Ethernet)
                            {
                                bitsPortTypes.Add(true); bitsPortTypes.Add(false); bitsPortTypes.Add(false); bitsPortTypes.Add(false);
                            }
                            if (typePort == PortPhysics.EBus)
                            {
                                bitsPortTypes.Add(true); bitsPortTypes.Add(true); bitsPortTypes.Add(false); bitsPortTypes.Add(false);
                            }
                            if (typePort == PortPhysics.HotConnect)
                            {
                                bitsPortTypes.Add(false); bitsPortTypes.Add(false); bitsPortTypes.Add(true); bitsPortTypes.Add(false);
                            }
                            if (typePort == PortPhysics.None)
                            {
                                bitsPortTypes.Add(false); bitsPortTypes.Add(false); bitsPortTypes.Add(false); bitsPortTypes.Add(false);
                            }
                        }
                        var bytesPortTypes = EcByteArrayReader.WriteBits(bitsPortTypes.ToArray());
                        binTmp.Write((ushort)bytesPortTypes);
                        binTmp.Write(this.ProfileNumber);
                        binTmp.Write(new byte[12]);
                        if (binTmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)binTmp.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Decodes the block into this instance. Any nonzero CoE, FoE or EoE byte adds that
                /// protocol and Mailbox, even when bit 0 is clear, and the CoE sub-flags come from
                /// bits 1 to 5. A block holding more than one record decodes each record into the
                /// same fields, so the last record wins.
                /// </summary>
                public override void SetData(byte[] bytes)
                {
                    using (var binTmp = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.Mailboxes.Clear();
                        while (binTmp.BaseStream.Position + 31 <= binTmp.BaseStream.Length)
                        {
                            this.GroupIndex = binTmp.ReadByte();
                            this.ImageIndex = binTmp.ReadByte();
                            this.NameIndex = binTmp.ReadByte();
                            this.TypeIndex = binTmp.ReadByte();
                            // This is the fixed byte that ToBytes writes as 12. Its value is not
                            // checked here.
                            binTmp.ReadByte();
                            byte byte1 = binTmp.ReadByte();
                            byte byte2 = binTmp.ReadByte();
                            byte byte3 = binTmp.ReadByte();
                            if (byte1 > 0)
                            {
                                if (!Contains(MailboxProtocol.Mailbox))
                                {
                                    this.Mailboxes.Add(MailboxProtocol.Mailbox);
                                }
                                this.Mailboxes.Add(MailboxProtocol.Coe);
                                if (EcByteArrayReader.GetBits(byte1, 1)) { this.Mailboxes.Add(MailboxProtocol.CoeSdoInfo); }
                                if (EcByteArrayReader.GetBits(byte1, 2)) { this.Mailboxes.Add(MailboxProtocol.CoePdoAssign); }
                                if (EcByteArrayReader.GetBits(byte1, 3)) { this.Mailboxes.Add(MailboxProtocol.CoePdoConfig); }
                                if (EcByteArrayReader.GetBits(byte1, 4)) { this.Mailboxes.Add(MailboxProtocol.CoePdoUpload); }
                                if (EcByteArrayReader.GetBits(byte1, 5)) { this.Mailboxes.Add(MailboxProtocol.CoeCompleteAccess); }
                            }
                            if (byte2 > 0)
                            {
                                if (!Contains(MailboxProtocol.Mailbox)) { this.Mailboxes.Add(MailboxProtocol.Mailbox); }
                                this.Mailboxes.Add(MailboxProtocol.Foe);
                            }
                            if (byte3 > 0)
                            {
                                if (!Contains(MailboxProtocol.Mailbox)) { this.Mailboxes.Add(MailboxProtocol.Mailbox); }
                                this.Mailboxes.Add(MailboxProtocol.Eoe);
                            }
                            binTmp.ReadByte();
                            binTmp.ReadByte();
                            binTmp.ReadByte();
                            byte byteData = binTmp.ReadByte();
                            if (byteData > 0)
                            {
                                if (EcByteArrayReader.GetBits(byteData, 0)) { this.Options.Add(GeneralOption.Active); }
                                if (EcByteArrayReader.GetBits(byteData, 1)) { this.Options.Add(GeneralOption.Safety); }
                                if (EcByteArrayReader.GetBits(byteData, 2)) { this.Options.Add(GeneralOption.DataLinkLayer); }
                                if (EcByteArrayReader.GetBits(byteData, 3)) { this.Options.Add(GeneralOption.SlaveEbus); }
                                if (EcByteArrayReader.GetBits(byteData, 4)) { this.Options.Add(GeneralOption.Dc); }
                            }
                            this.EbusCurrent = binTmp.ReadInt16();
                            this.GroupNameIndex = binTmp.ReadByte();
                            binTmp.ReadBytes(1);
                            ushort portBits = binTmp.ReadUInt16();
                            uint[] typePort = new uint[4];
                            typePort[0] = EcByteArrayReader.ReadBits(portBits, 0, 3);
                            typePort[1] = EcByteArrayReader.ReadBits(portBits, 4, 7);
                            typePort[2] = EcByteArrayReader.ReadBits(portBits, 8, 11);
                            typePort[3] = EcByteArrayReader.ReadBits(portBits, 12, 15);
                            for (int i = 0; i < 4; i++)
                            {
                                if (typePort[i] == 1)
                                {
                                    this.Ports[i] = PortPhysics.Ethernet;
                                }
                                else if (typePort[i] == 3)
                                {
                                    this.Ports[i] = PortPhysics.EBus;
                                }
                                else if (typePort[i] == 4)
                                {
                                    this.Ports[i] = PortPhysics.HotConnect;
                                }
                                else
                                {
                                    this.Ports[i] = PortPhysics.None;
                                }
                            }
                            this.ProfileNumber = binTmp.ReadUInt16();
                            binTmp.ReadBytes(12);
                        }
                    }
                }

                /// <summary>
                /// These values exist only in memory. The stored bits are set by ToBytes, not by
                /// these numbers.
                /// </summary>
                public enum MailboxProtocol
                {
                    Mailbox = 0,
                    Coe = 1,
                    CoeSdoInfo = 2,
                    CoePdoAssign = 3,
                    CoePdoConfig = 4,
                    CoePdoUpload = 5,
                    CoeCompleteAccess = 6,
                    Foe = 7,
                    Eoe = 8
                }

                /// <summary>
                /// None is 0, so a new Ports array starts with every slot set to None.
                /// </summary>
                public enum PortPhysics
                {
                    None = 0,
                    Ethernet = 1,
                    EBus = 2,
                    HotConnect = 3
                }

                /// <summary>
                /// These values are the stored bit masks and are ORed directly in ToBytes.
                /// </summary>
                public enum GeneralOption
                {
                    Active = 1,
                    Safety = 2,
                    DataLinkLayer = 4,
                    SlaveEbus = 8,
                    Dc = 16
                }
            }

            /// <summary>
            /// Input PDO list (code 50) or output PDO list (code 51). Each PDO is an 8-byte header
            /// followed by 8 bytes per entry. The header holds the index, entry count byte, sync
            /// manager index, a zero byte, the name index and 16-bit flags. Each entry holds the
            /// index, subindex, name index, data type code, bit length and a zero word. A PDO with
            /// two entries takes 24 bytes.
            /// </summary>
            public class PdoListCategory : EepromCategory
            {
                private readonly bool isInput;

                private List<PdoRecord> MyPdos;

                public List<PdoRecord> Pdos
                {
                    get { return MyPdos; }
                    set { MyPdos = value; }
                }

                public override ushort Code { get { return (ushort)(isInput ? 50 : 51); } }

                public PdoListCategory(bool inputs)
                {
                    this.isInput = inputs;
                    this.Pdos = new List<PdoRecord>();
                }

                public override byte[] ToBytes()
                {
                    if (Pdos.Count == 0) { return null; }
                    using (var binTmp = new BinaryWriter(new MemoryStream()))
                    {
                        foreach (var pdo in Pdos)
                        {
                            binTmp.Write(pdo.Index);
                            // The entry count is one byte, so a 256th entry wraps the count to 0.
                            binTmp.Write((byte)pdo.Entries.Count);
                            binTmp.Write(pdo.SmIndex);
                            binTmp.Write((byte)0);
                            binTmp.Write(pdo.NameIndex);
                            // Flags are ORed by enum value. Example: Mandatory and Optional give 1
                            // | 512 = 513, which is read back as bit 0 of the low byte and bit 1
                            // of the high byte.
                            ushort s = pdo.Flags.Aggregate((ushort)0, (p, q) => { return (ushort)(p | (ushort)q); });
                            binTmp.Write(s);
                            foreach (PdoEntryRecord data in pdo.Entries)
                            {
                                binTmp.Write(data.Index);
                                binTmp.Write(data.Subindex);
                                binTmp.Write(data.NameIndex);
                                binTmp.Write(data.DataTypeCode);
                                binTmp.Write(data.BitLength);
                                binTmp.Write((ushort)0);
                            }
                        }
                        if (binTmp.BaseStream.Length == 0) { return null; }
                        return ((MemoryStream)binTmp.BaseStream).ToArray();
                    }
                }

                /// <summary>
                /// Reads PDO headers and their entries until the block is nearly used up. The entry
                /// loop stops early when too few bytes remain, which leaves that PDO with fewer
                /// entries than its count byte says.
                /// </summary>
                public override void SetData(byte[] bytes)
                {
                    using (var binTmp = new BinaryReader(new MemoryStream(bytes)))
                    {
                        this.Pdos.Clear();
                        while (binTmp.BaseStream.Position + 7 < binTmp.BaseStream.Length)
                        {
                            var pdo = new PdoRecord();
                            pdo.Index = binTmp.ReadUInt16();
                            byte iterateEntries = binTmp.ReadByte();
                            pdo.SmIndex = binTmp.ReadByte();
                            binTmp.ReadByte();
                            pdo.NameIndex = binTmp.ReadByte();
                            ushort ushAnd = binTmp.ReadUInt16();
                            if (ushAnd > 0)
                            {
                                byte dat0 = (byte)(ushAnd & 0x00FF);
                                if (dat0 > 0)
                                {
                                    if (EcByteArrayReader.GetBits(dat0, 0)) { pdo.Flags.Add(PdoFlags.Mandatory); }
                                    if (EcByteArrayReader.GetBits(dat0, 4)) { pdo.Flags.Add(PdoFlags.Fixed); }
                                    if (EcByteArrayReader.GetBits(dat0, 5)) { pdo.Flags.Add(PdoFlags.Virtual); }
                                }
                                byte dat1 = (byte)((ushAnd & 0xFF00) >> 8);
                                if (dat1 > 0)
                                {
                                    if (EcByteArrayReader.GetBits(dat1, 1)) { pdo.Flags.Add(PdoFlags.Optional); }
                                    if (EcByteArrayReader.GetBits(dat1, 2)) { pdo.Flags.Add(PdoFlags.Exclusive); }
                                    if (EcByteArrayReader.GetBits(dat1, 3)) { pdo.Flags.Add(PdoFlags.Dynamic); }
                                }
                            }
                            for (int i = 0; i < iterateEntries; i++)
                            {
                                if (binTmp.BaseStream.Position + 6 >= binTmp.BaseStream.Length) { break; }
                                var dataEntry = new PdoEntryRecord();
                                dataEntry.Index = binTmp.ReadUInt16();
                                dataEntry.Subindex = binTmp.ReadByte();
                                dataEntry.NameIndex = binTmp.ReadByte();
                                dataEntry.DataTypeCode = binTmp.ReadByte();
                                dataEntry.BitLength = binTmp.ReadByte();
                                binTmp.ReadUInt16();
                                pdo.Entries.Add(dataEntry);
                            }
                            this.Pdos.Add(pdo);
                        }
                    }
                }

                public class PdoEntryRecord
                {
                    private ushort MyIndex;

                    private byte MySubindex;

                    private byte MyNameIndex;

                    private byte MyDataTypeCode;

                    private byte MyBitLength;

                    public ushort Index { get { return MyIndex; } set { MyIndex = value; } }

                    public byte Subindex { get { return MySubindex; } set { MySubindex = value; } }

                    public byte NameIndex { get { return MyNameIndex; } set { MyNameIndex = value; } }

                    public byte DataTypeCode { get { return MyDataTypeCode; } set { MyDataTypeCode = value; } }

                    public byte BitLength { get { return MyBitLength; } set { MyBitLength = value; } }
                }

                public class PdoRecord
                {
                    private ushort MyIndex;

                    private byte MyNameIndex;

                    private byte MySmIndex;

                    private List<PdoFlags> MyFlags;

                    private List<PdoEntryRecord> MyEntries;

                    public PdoRecord()
                    {
                        this.Flags = new List<PdoFlags>();
                        this.Entries = new List<PdoEntryRecord>();
                    }

                    public ushort Index { get { return MyIndex; } set { MyIndex = value; } }

                    public byte NameIndex { get { return MyNameIndex; } set { MyNameIndex = value; } }

                    public byte SmIndex { get { return MySmIndex; } set { MySmIndex = value; } }

                    public List<PdoFlags> Flags { get { return MyFlags; } set { MyFlags = value; } }

                    public List<PdoEntryRecord> Entries { get { return MyEntries; } private set { MyEntries = value; } }
                }

                /// <summary>
                /// These values are the stored bits. Mandatory, Fixed and Virtual are bits 0, 4 and
                /// 5 of the low byte; Optional, Exclusive and Dynamic are bits 1, 2 and 3 of the
                /// high byte.
                /// </summary>
                [Flags]
                public enum PdoFlags
                {
                    Mandatory = 1,
                    Fixed = 16,
                    Virtual = 32,
                    Optional = 512,
                    Exclusive = 1024,
                    Dynamic = 2048
                }
            }

            /// <summary>
            /// The five 16-bit header words at bytes 48-57: receive mailbox offset and size,
            /// transmit mailbox offset and size, and the protocol support bits set in FromSlave.
            /// </summary>
            public class MailboxConfigRecord
            {
                private ushort MyRxMailboxOffset;

                private ushort MyRxMailboxSize;

                private ushort MyTxMailboxOffset;

                private ushort MyTxMailboxSize;

                private ushort MySupportFlags;

                public ushort RxMailboxOffset
                {
                    get { return MyRxMailboxOffset; }
                    set { MyRxMailboxOffset = value; }
                }

                public ushort RxMailboxSize
                {
                    get { return MyRxMailboxSize; }
                    set { MyRxMailboxSize = value; }
                }

                public ushort TxMailboxOffset
                {
                    get { return MyTxMailboxOffset; }
                    set { MyTxMailboxOffset = value; }
                }

                public ushort TxMailboxSize
                {
                    get { return MyTxMailboxSize; }
                    set { MyTxMailboxSize = value; }
                }

                public ushort SupportFlags
                {
                    get { return MySupportFlags; }
                    set { MySupportFlags = value; }
                }

                /// <summary>
                /// All five words must be equal. The other record must not be null.
                /// </summary>
                public bool MatchesConfig(MailboxConfigRecord other)
                {
                    if (this.RxMailboxOffset != other.RxMailboxOffset) { return false; }
                    if (this.RxMailboxSize != other.RxMailboxSize) { return false; }
                    if (this.TxMailboxOffset != other.TxMailboxOffset) { return false; }
                    if (this.TxMailboxSize != other.TxMailboxSize) { return false; }
                    if (this.SupportFlags != other.SupportFlags) { return false; }
                    return true;
                }
            }
        }

        #endregion
    }
}
