/*
 * Models an IO-Link-style terminal slave whose device data comes from a loaded description file.
 * Users see and edit it through a single object-dictionary entry at 0x8000. WriteOdEntries takes a
 * file path from that entry, validates and parses it through EcIoddFile, and stores the raw bytes
 * in Content along with the identity and the inherited Pdos and InitCmds lists. LoadCatalogData
 * rebuilds those lists later from Content, or uses fixed defaults when Content is null.
 * ReadOdEntries caches its result in _odEntries, and WriteOdEntries clears that cache so the next
 * read reflects the new properties.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Strings;

namespace SolreDor
{
    public class SyvoLioGatewayEl6224Slave : SyvoLioGatewaySlave
    {
        /// <summary>
        /// Cache for ReadOdEntries. It is null until the first read and reset to null by every
        /// WriteOdEntries call.
        /// </summary>
        private List<SyvoLioGatewayDevice.OdEntry> _odEntries;

        #region Properties

        public byte[] Content { get; set; }
        public uint DeviceId { get; set; }
        public uint VendorId { get; set; }
        public string DeviceName { get; set; }
        public string Filename { get; set; }

        #endregion // Properties

        /// <summary>
        /// Registers the gateway features this slave supports and starts with a placeholder catalog
        /// device, since no description file is loaded yet.
        /// </summary>
        public SyvoLioGatewayEl6224Slave(SyvoLioGatewayEl6224 gateway)
            : base(gateway)
        {
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ENameIsReadOnly);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EGeneralView);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.ESettingsView);
            GatewayFeatures.Add(SyvoLioGatewayDevice.EGatewayFeature.EOdActions);

            Name = StringTable.TerminalName();
            CatalogDevice = CreateEmptyCatalogDevice();
        }

        public override string ToString()
        {
            return Name;
        }

        public override string ToTreeName()
        {
            // The tree label is a fixed prefix, then UniqueId, a separator, and Name.
            return StringTable.Text682() + UniqueId + StringTable.TreeNameSeparator() + Name;
        }

        public override List<SyvoLioGatewayDevice.OdEntry> ReadOdEntries()
        {
            // Once built, the same list instance is returned. Callers that change it change the
            // cached copy.
            if (_odEntries != null)
            {
                return _odEntries;
            }
            var odEntries = new List<SyvoLioGatewayDevice.OdEntry>();
            var odEntry = new SyvoLioGatewayDevice.OdEntry
                {
                    Index = 0x8000,
                    Name = StringTable.ParameterText(),
                    Visible = true,
                };
            var odSubEntry = new SyvoLioGatewayDevice.OdSubEntry();
            odSubEntry.Name = StringTable.IoddFileText();
            odSubEntry.DataType = SyvoLioGatewayDevice.OdDataType.EString;
            odSubEntry.ReadOnly = true;
            // With content loaded, this shows a text prefix followed by the byte count. For
            // example, a 1200-byte file gives the prefix plus "1200". This sub-entry stays hidden.
            odSubEntry.Value = Content != null ? StringTable.BinaryFileBytesText() + Content.Length : StringTable.GetString58();
            odSubEntry.Visible = false;
            odEntry.SubEntries.Add(odSubEntry);
            odSubEntry = new SyvoLioGatewayDevice.OdSubEntry();
            odSubEntry.Name = StringTable.DeviceIdText();
            odSubEntry.DataType = SyvoLioGatewayDevice.OdDataType.EUint;
            odSubEntry.ReadOnly = true;
            odSubEntry.Value = DeviceId.ToString();
            odSubEntry.Visible = true;
            odEntry.SubEntries.Add(odSubEntry);
            odSubEntry = new SyvoLioGatewayDevice.OdSubEntry();
            odSubEntry.Name = StringTable.VendorIdText();
            odSubEntry.DataType = SyvoLioGatewayDevice.OdDataType.EUint;
            odSubEntry.ReadOnly = true;
            odSubEntry.Value = VendorId.ToString();
            odSubEntry.Visible = true;
            odEntry.SubEntries.Add(odSubEntry);
            odSubEntry = new SyvoLioGatewayDevice.OdSubEntry();
            odSubEntry.Name = StringTable.GetString909();
            odSubEntry.DataType = SyvoLioGatewayDevice.OdDataType.EString;
            odSubEntry.ReadOnly = true;
            odSubEntry.Value = DeviceName ?? StringTable.GetString58();
            odSubEntry.Visible = true;
            odEntry.SubEntries.Add(odSubEntry);
            odSubEntry = new SyvoLioGatewayDevice.OdSubEntry();
            odSubEntry.Name = StringTable.FilenameText();
            odSubEntry.DataType = SyvoLioGatewayDevice.OdDataType.EString;
            odSubEntry.ReadOnly = true;
            odSubEntry.Value = Filename ?? StringTable.GetString58();
            odSubEntry.Visible = true;
            odEntry.SubEntries.Add(odSubEntry);
            odEntries.Add(odEntry);
            // The five sub-entries are added in a fixed order: content, device id, vendor id,
            // device name, file name. Sub-index lookups elsewhere depend on that position.
            _odEntries = odEntries;
            return _odEntries;
        }

        public override bool WriteOdEntries(List<SyvoLioGatewayDevice.OdEntry> entries, bool skipUpdateDependencies = false)
        {
            const uint ioddContentIndex = 0x8000;
            // Reads entry 0x8000 sub-index 4, the same location GetOdActions targets for the
            // file-load action. A default string is used when the value is absent.
            var filename = SyvoLioGateway.GetOdValue(entries, ioddContentIndex, 4, StringTable.GetString58());
            // A reload happens only when the incoming value differs from the stored Filename, with
            // a null Filename treated as the default string. Otherwise only the cache reset and
            // the dependency update below run.
            if (!(Filename ?? StringTable.GetString58()).Equals(filename))
            {
                // State is cleared before the new file is checked. If validation or parsing fails,
                // the slave is left empty, with no content, zero ids and no PDOs or init commands,
                // rather than keeping the previous file.
                Content = null;
                DeviceId = 0;
                VendorId = 0;
                DeviceName = StringTable.GetString58();
                Filename = StringTable.GetString58();
                Pdos.Clear();
                InitCmds.Clear();
                var filePath = filename;
                // Failures are reported through the engine's notification and end in a false
                // return, without throwing.
                if (!EcIoddFile.IsValid(filePath))
                {
                    Gateway.Slave.Device.AppInstance.EniEngine.Notify(
                        SolreDorCode.EErrParsingFileFailed, 
                        Gateway.Slave.SlaveConfig.GetDevice().GetName(), 
                        StringTable.IoddFilesText(), 
                        StringTable.SelectIoddFilesText()
                    );
                    return false;
                }
                // Reading the file can still throw here, for example if it changed after IsValid.
                // No try block covers this call.
                var bytes = File.ReadAllBytes(filePath);
                EcIoddFile ioddContent;
                string ioddErrMsg;
                if (!EcIoddFile.Parse(bytes, out ioddContent, out ioddErrMsg))
                {
                    Gateway.Slave.Device.AppInstance.EniEngine.Notify(
                        SolreDorCode.EErrParsingFileFailed, 
                        Gateway.Slave.SlaveConfig.GetDevice().GetName(), 
                        StringTable.IoddFilesText(), 
                        ioddErrMsg
                    );
                    return false;
                }
                // The whole file is kept in memory, so LoadCatalogData can re-parse it without the
                // file on disk.
                Content = bytes;
                DeviceId = ioddContent.DeviceId;
                VendorId = ioddContent.VendorId;
                DeviceName = ioddContent.DeviceName;
                // Only the file name part of the path is stored. The next call compares against
                // this value.
                Filename = Path.GetFileName(filePath);
                Pdos.AddRange(ioddContent.Pdos);
                InitCmds.AddRange(ioddContent.InitCmds);
            }
            // Dropping the cache lets the next ReadOdEntries show the updated properties, whether
            // or not a reload happened.
            _odEntries = null;
            return UpdateSlaveDependencies(skipUpdateDependencies);
        }

        /// <summary>
        /// Offers a single file-load action bound to entry 0x8000 sub-index 4. Its extra info
        /// carries a display text and a file filter taken from the string table.
        /// </summary>
        public override SyvoLioGatewayDevice.OdAction[] GetOdActions()
        {
            return new List<SyvoLioGatewayDevice.OdAction>
            {
                new SyvoLioGatewayDevice.OdAction
                {
                    Name = SyvoLioGatewayDevice.EGatewayAction.ELoadModuleDataFile,
                    OdIndex = 0x8000,
                    OdSubIndex = 4,
                    AddInfo = new Dictionary<string, string>
                    {
                        { StringTable.GetString909(), StringTable.IoddFilesText() },
                        { StringTable.FileFilterKey(), StringTable.IoddFileFilter() },
                    }
                },
            }.ToArray();
        }

        /// <summary>
        /// Always clears Pdos and InitCmds first, so repeated calls do not build up duplicates.
        /// </summary>
        public void LoadCatalogData()
        {
            Pdos.Clear();
            InitCmds.Clear();
            // With no content, this builds the default pair: an input PDO at 0x1A00 on sync
            // manager 1 and an output PDO at 0x1600 on sync manager 0. It also adds an init
            // command at 0x8000 sub-index 1 with 20 zero bytes of data.
            if (Content == null)
            {
                var txPdo = new SyvoLioSlavePdo.Pdo();
                txPdo.Index = 0x1A00;
                txPdo.Name = StringTable.GetString34();
                txPdo.Sm = 1;
                txPdo.IsOutput = false;
                Pdos.Add(txPdo);
                var rxPdo = new SyvoLioSlavePdo.Pdo();
                rxPdo.Index = 0x1600;
                rxPdo.Name = StringTable.GetString35();
                rxPdo.Sm = 0;
                rxPdo.IsOutput = true;
                Pdos.Add(rxPdo);
                var initCmd = new SyvoLioSlaveCoe.InitCmd();
                initCmd.Index = 0x8000;
                initCmd.SubIndex = 00000001;
                initCmd.Data = new byte[20];
                InitCmds.Add(initCmd);
                return;
            }
            EcIoddFile ioddContent;
            string ioddErrMsg;
            // On a parse failure, the lists stay empty and DeviceId, VendorId and DeviceName keep
            // their earlier values.
            if (!EcIoddFile.Parse(Content, out ioddContent, out ioddErrMsg))
            {
                Gateway.Slave.Device.AppInstance.EniEngine.Notify(
                    SolreDorCode.EErrParsingFileFailed, 
                    Gateway.Slave.SlaveConfig.GetDevice().GetName(), 
                    StringTable.IoddFilesText(), 
                    ioddErrMsg
                );
                return;
            }
            // Filename is not updated here, because it is set only when a file is loaded through
            // WriteOdEntries.
            DeviceId = ioddContent.DeviceId;
            VendorId = ioddContent.VendorId;
            DeviceName = ioddContent.DeviceName;
            Pdos.AddRange(ioddContent.Pdos);
            InitCmds.AddRange(ioddContent.InitCmds);
        }

        /// <summary>
        /// Builds a placeholder catalog entry whose group, name and description all use the
        /// "unknown" text.
        /// </summary>
        public static SyvoLioGateway.CatalogDevice CreateEmptyCatalogDevice()
        {
            var catalogGroup = new SyvoLioGateway.CatalogDeviceGroup
            {
                Name = StringTable.UnknownText()
            };
            return new SyvoLioGateway.CatalogDevice
            {
                Id = StringTable.GetString22(),
                Name = StringTable.UnknownText(),
                Description = StringTable.UnknownText(),
                Group = catalogGroup
            };
        }
    }
}
