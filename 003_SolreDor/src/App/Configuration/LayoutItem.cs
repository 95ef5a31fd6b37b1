/*
 * The configuration of one slave inside a LayoutContext. It joins the three views of a slave:
 * the ESI description (EcEsiConfigSlave and its EcEsiInfoSlave), the slave settings read from
 * that description (an InitCommandBuilder, which is an App.Options.SlaveInfo) and the ENI-side
 * data of the slave (InitCmdCollection: address, name, profile, patches). The many accessors
 * below are the names the callers use for these few objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Layout;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Configuration
{
    internal class LayoutItem
    {
        /// <summary>The device configuration this slave belongs to.</summary>
        private LayoutContext context;

        /// <summary>The ESI description the slave was created from; null for a slave without one.</summary>
        private EcEsiConfigSlave esiSlave;

        /// <summary>ENI-side data of the slave; created first because the settings read it.</summary>
        private readonly InitCmdCollection initCmds;

        /// <summary>The slave settings read from the ESI description.</summary>
        private readonly InitCommandBuilder slave;

        /// <summary>Vendor and ESI file the slave was taken from.</summary>
        private SlaveEsiInfo vendor;

        /// <summary>Language tag of the last load, reused when the description is reloaded.</summary>
        private string languageTag;

        public LayoutItem(LayoutContext context)
        {
            this.context = context;
            this.vendor = new SlaveEsiInfo();
            this.languageTag = "1033";
            // InitCmdCollection before the settings: the SlaveInfo constructor writes through b().
            this.initCmds = new InitCmdCollection(this);
            this.slave = new InitCommandBuilder(this);
        }

        #region Device configuration

        /// <summary>The device configuration; set again when the slave moves to another device.</summary>
        public LayoutContext End
        {
            get { return context; }
            set { context = value; }
        }

        public LayoutContext C()
        {
            return context;
        }

        public LayoutContext Context
        {
            get { return context; }
        }

        public LayoutContext ConfigDevice
        {
            get { return context; }
        }

        public LayoutContext DeviceConfiguration()
        {
            return context;
        }

        public LayoutContext Owner
        {
            get { return context; }
        }

        public LayoutContext Project
        {
            get { return context; }
        }

        #endregion

        #region ESI description

        /// <summary>Vendor id, vendor name and ESI file name of the slave.</summary>
        public SlaveEsiInfo A()
        {
            return vendor;
        }

        public SlaveEsiInfo CurrentDeviceVendor
        {
            get { return vendor; }
            set { vendor = value ?? new SlaveEsiInfo(); }
        }

        public SlaveEsiInfo DeviceIdentity
        {
            get { return vendor; }
        }

        public SlaveEsiInfo Identity
        {
            get { return vendor; }
        }

        public EcEsiConfigSlave D()
        {
            return esiSlave;
        }

        public EcEsiConfigSlave EsiInfo
        {
            get { return esiSlave; }
        }

        public EcEsiConfigSlave EsiEngine
        {
            get { return esiSlave; }
        }

        public EcEsiConfigSlave SlaveInfo
        {
            get { return esiSlave; }
        }

        public EcEsiConfigSlave GetEsiConfigSlave()
        {
            return esiSlave;
        }

        public EcEsiConfigSlave GetEsiSlave()
        {
            return esiSlave;
        }

        /// <summary>The slave settings as the builder configuration export reads them.</summary>
        public global::App.Options.SlaveInfo GetEniSlaveData()
        {
            return slave;
        }

        /// <summary>The slave settings with the slave's PDOs and register init commands.</summary>
        public InitCommandBuilder GetDescription()
        {
            return slave;
        }

        /// <summary>The device part of the ESI description, null without a description.</summary>
        public EcEsiInfoSlave B()
        {
            return esiSlave != null ? esiSlave.Information : null;
        }

        public EcEsiInfoSlave Esi
        {
            get { return B(); }
        }

        public EcEsiInfoSlave GetEsiDevice()
        {
            return B();
        }

        /// <summary>
        /// Loads the description of the given identity from an ESI document: the device already
        /// parsed into the document is taken, otherwise the document parses just this device.
        /// </summary>
        public void A(SolreDor.Xml.Esi.EcEsiFile esiDocument, uint vendorId, uint productCode, uint revisionNo, string languageTag, bool enableCache)
        {
            if (esiDocument == null)
            {
                return;
            }

            esiDocument.LanguageTag = languageTag;
            esiDocument.EnableCache = enableCache;
            if (esiDocument.Slaves == null)
            {
                esiDocument.Slaves = new List<EcEsiConfigSlave>();
            }

            EcEsiConfigSlave found = FindSlave(esiDocument.Slaves, vendorId, productCode, revisionNo);
            if (found == null && !string.IsNullOrEmpty(vendor.EsiFileName))
            {
                esiDocument.ParseDevices(vendor.EsiFileName, null, new SolreDor.Xml.Esi.EcEsiFile.SingleDeviceFilter(vendorId, productCode, revisionNo));
                found = FindSlave(esiDocument.Slaves, vendorId, productCode, revisionNo);
            }

            if (found == null)
            {
                return;
            }

            this.languageTag = languageTag;
            vendor.Id = vendorId;
            if (!string.IsNullOrEmpty(found.Id.EsiFileName))
            {
                vendor.EsiFileName = found.Id.EsiFileName;
            }

            AppendAndReplaceEsiSlave(found);
        }

        private static EcEsiConfigSlave FindSlave(IEnumerable<EcEsiConfigSlave> slaves, uint vendorId, uint productCode, uint revisionNo)
        {
            return slaves.FirstOrDefault(s => s.Id.VendorId == vendorId
                && s.Information.ProductCode == productCode
                && s.Information.RevisionNo.GetValueOrDefault() == revisionNo);
        }

        /// <summary>
        /// Makes the given description the one of this slave: it replaces the previous one in the
        /// device's ESI configuration and the slave settings are read again from it.
        /// </summary>
        public void AppendAndReplaceEsiSlave(EcEsiConfigSlave newSlave)
        {
            if (newSlave == null)
            {
                return;
            }

            EcEsiConfigDevice device = context != null ? context.DeviceConfiguration : null;
            if (device != null)
            {
                if (device.Slaves == null)
                {
                    device.Slaves = new List<EcEsiConfigSlave>();
                }

                if (esiSlave != null)
                {
                    device.Slaves.Remove(esiSlave);
                }

                if (!device.Slaves.Contains(newSlave))
                {
                    device.Slaves.Add(newSlave);
                }

                newSlave.UpdateConfigDevice(device);
            }

            esiSlave = newSlave;
            vendor.Id = newSlave.Id.VendorId;
            if (newSlave.Id.VendorName != null)
            {
                vendor.Name = newSlave.Id.VendorName.Get(languageTag);
            }

            if (!string.IsNullOrEmpty(newSlave.Id.EsiFileName))
            {
                vendor.EsiFileName = newSlave.Id.EsiFileName;
            }

            slave.LoadWithLanguage(languageTag);
        }

        /// <summary>
        /// Reads the ESI data of the target again under a new origin (file type and source given
        /// by the info), so that the copy no longer counts as taken from the ESI file.
        /// </summary>
        public static void CopyEsiDataWithNewOrigin(EcSerializationInfo info, LayoutItem target)
        {
            if (info == null || target == null || target.esiSlave == null)
            {
                return;
            }

            info.SlaveConfiguration = target;
            if (info.DeviceConfiguration == null)
            {
                info.DeviceConfiguration = target.context;
            }

            if (!string.IsNullOrEmpty(info.LanguageTag))
            {
                target.languageTag = info.LanguageTag;
            }

            target.slave.Load(info);
            target.initCmds.Source(InitCmdCollection.SourceKind.Custom);
        }

        /// <summary>
        /// Resets the slave to the description it already has (after the description was replaced
        /// from the cache): the settings are read again in the given language.
        /// </summary>
        public void ResetGatewayTemplate(string languageTag, bool isChange)
        {
            if (!string.IsNullOrEmpty(languageTag))
            {
                this.languageTag = languageTag;
            }

            if (esiSlave == null)
            {
                return;
            }

            slave.LoadWithLanguage(this.languageTag);
            if (!isChange)
            {
                initCmds.Source(InitCmdCollection.SourceKind.Default);
            }
        }

        /// <summary>
        /// Resets the slave to the ESI description of the given identity, looked up in the ESI
        /// cache (by cache row id when given, otherwise by identity and SCI name).
        /// </summary>
        public void ResetGatewayTemplate(uint vendorId, uint productCode, uint revisionNo, int? deviceId, string languageTag, bool isChange, string sciName)
        {
            if (context == null || context.AppInstance == null)
            {
                return;
            }

            EcEsiManager manager = EcEsiManager.Create(context.AppInstance);
            EcEsiCacheDb.DeviceRow row = deviceId.HasValue
                ? manager.FindDeviceRowById(deviceId.Value)
                : manager.FindDeviceRow(vendorId, productCode, revisionNo, sciName, languageTag);
            string esiName = row != null ? manager.FindEsiFileNameByFileId(row.FileId) : vendor.EsiFileName;
            if (string.IsNullOrEmpty(esiName))
            {
                return;
            }

            vendor.EsiFileName = esiName;
            SolreDor.Xml.Esi.EcEsiFile esiDocument = manager.ParseEsiFile(esiName, languageTag, null, false, null,
                new SolreDor.Xml.Esi.EcEsiFile.SingleDeviceFilter(vendorId, productCode, revisionNo));
            A(esiDocument, vendorId, productCode, revisionNo, languageTag, false);
            if (!isChange)
            {
                initCmds.Source(InitCmdCollection.SourceKind.Default);
            }
        }

        #endregion

        #region Slave settings

        public global::App.Options.SlaveInfo daz()
        {
            return slave;
        }

        public InitCommandBuilder GetSlave()
        {
            return slave;
        }

        /// <summary>The slave settings in the role of the ESI slave (mailbox, patches, settings mode).</summary>
        public global::App.Options.SlaveInfo EsiSlave()
        {
            return slave;
        }

        public global::App.Options.SlaveInfo Info
        {
            get { return slave; }
        }

        public global::App.Options.SlaveInfo DC
        {
            get { return slave; }
        }

        public global::App.Options.SlaveInfo PbSlave
        {
            get { return slave; }
        }

        public global::App.Options.SlaveInfo Description
        {
            get { return slave; }
        }

        public global::App.Options.SlaveInfo ExtendedInfo
        {
            get { return slave; }
        }

        public InitCommandBuilder Slave
        {
            get { return slave; }
        }

        public InitCommandBuilder CurrentDeviceCategory
        {
            get { return slave; }
        }

        public InitCommandBuilder Builder()
        {
            return slave;
        }

        public InitCommandBuilder GetInitCommandBuilder()
        {
            return slave;
        }

        /// <summary>
        /// The slave settings in the role of the slave's process image: its sync units, PDOs and
        /// register init commands.
        /// </summary>
        public InitCommandBuilder GetProcessImage()
        {
            return slave;
        }

        /// <summary>The process data device of the slave in the current layout.</summary>
        public LayoutDevice GetDevice()
        {
            return context.GetDevice(this);
        }

        /// <summary>Compacts the slot numbers of modular slaves when their modules are laid out.</summary>
        public bool CompactSlotIndices { get; set; }

        #endregion

        #region ENI data

        public InitCmdCollection b()
        {
            return initCmds;
        }

        public InitCmdCollection InitCmds
        {
            get { return initCmds; }
        }

        public InitCmdCollection Configuration
        {
            get { return initCmds; }
        }

        public InitCmdCollection GetInitCmdCollection()
        {
            return initCmds;
        }

        public InitCmdCollection ProcessingInformation
        {
            get { return initCmds; }
        }

        public InitCmdCollection PdoConfig
        {
            get { return initCmds; }
        }

        public InitCmdCollection Settings
        {
            get { return initCmds; }
        }

        public InitCmdCollection SlaveDevice
        {
            get { return initCmds; }
        }

        public InitCmdCollection Patch
        {
            get { return initCmds; }
        }

        public InitCmdCollection Source()
        {
            return initCmds;
        }

        public InitCmdCollection Group()
        {
            return initCmds;
        }

        private SolreDor.MdpSupport mdpSupport;

        /// <summary>MDP data of the slave (slots, modules and their init commands).</summary>
        public SolreDor.MdpSupport SupportsMdp()
        {
            return mdpSupport ?? (mdpSupport = new SolreDor.MdpSupport(this));
        }

        public InitCmdCollection EcCopyLinks
        {
            get { return initCmds; }
        }

        /// <summary>The station address, used to name the slave in messages.</summary>
        public uint UniqueId
        {
            get { return initCmds.a(); }
        }

        #endregion

        #region Updates

        /// <summary>
        /// Marks the configuration changed after its PDOs or commands were edited, and brings the
        /// sync units of the PDOs up to date.
        /// </summary>
        public void d()
        {
            initCmds.IsModified(true);
            UpdateSyncUnits();
        }

        /// <summary>Reads the slave settings again from the description in the current language.</summary>
        public void Refresh()
        {
            if (esiSlave != null)
            {
                slave.LoadWithLanguage(languageTag);
            }

            initCmds.IsModified(true);
        }

        /// <summary>
        /// Gives every PDO the sync unit that its ESI description names; a PDO that the
        /// description does not know, or that names none, keeps its own, else gets sync unit 0.
        /// </summary>
        public void UpdateSyncUnits()
        {
            EcEsiInfoSlave info = B();
            if (info == null)
            {
                return;
            }

            UpdateSyncUnits(slave.GetInputPdos(), info.InputPdos);
            UpdateSyncUnits(slave.GetOutputPdos(), info.OutputPdos);
        }

        private static void UpdateSyncUnits(List<Pdo2> pdos, List<EcEsiInfoPdo> esiPdos)
        {
            if (pdos == null)
            {
                return;
            }

            foreach (Pdo2 pdo in pdos)
            {
                EcEsiInfoPdo esiPdo = esiPdos != null ? esiPdos.FirstOrDefault(p => p.Index == pdo.PdoIndex) : null;
                if (esiPdo != null && esiPdo.Su.HasValue)
                {
                    pdo.SyncUnitIndex = esiPdo.Su;
                }
                else if (!pdo.SyncUnitIndex.HasValue)
                {
                    pdo.SyncUnitIndex = 0u;
                }
            }
        }

        /// <summary>
        /// Orders PDOs for the process image: by sync manager, then by PDO index; the sort is stable, so equal PDOs keep their order.
        /// </summary>
        public static void ArrangePdos(List<Pdo2> pdos)
        {
            if (pdos == null || pdos.Count < 2)
            {
                return;
            }

            List<Pdo2> ordered = pdos
                .Select((pdo, position) => new { pdo, position })
                .OrderBy(x => x.pdo.SyncManager)
                .ThenBy(x => x.pdo.PdoIndex)
                .ThenBy(x => x.position)
                .Select(x => x.pdo)
                .ToList();
            pdos.Clear();
            pdos.AddRange(ordered);
        }

        #endregion
    }
}
