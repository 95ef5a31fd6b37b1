using System;
using App.Configuration;
using App.Layout;
using App.Options;
using DraneZa.Logger;
using EniExport;
using SolreDor.Xml.Esi;

namespace SolreDor
{
    /// <summary>
    /// Static settings of a slave: identity checks, visibility, state machine timeouts and
    /// watchdogs, read from the slave's configuration and its ESI description.
    /// </summary>
    public class SyvoLioSlaveSettings
    {
        private readonly SyvoLioSlave _slave;

        /// <summary>
        /// How the revision number of a found slave is compared with the configured one (same
        /// numbering as the ESI CheckRevisionNo attribute).
        /// </summary>
        public enum CheckType
        {
            ENone = 0,
            EEq = 1,
            ELwEq = 2,
            EHwEq = 3,
            EEqOrG = 4,
            ELwEqHwEqOrG = 5,
            EHwEqLwEqOrG = 6
        }

        /// <summary>
        /// Operating mode of the process data sync managers.
        /// </summary>
        public enum SyncManagerModes
        {
            EBuffered = 0,
            EMailbox = 1
        }

        /// <summary>
        /// A container with the settings as read by <see cref="Read"/>.
        /// </summary>
        public class SlaveSettings
        {
            public bool Invisible { get; set; }
            public bool CheckProductCode { get; set; }
            public CheckType CheckRevisionNo { get; set; }
            public bool CheckSerialNo { get; set; }
            public bool UseLrdLwr { get; set; }
            public uint PreopTimeout { get; set; }
            public uint SafeopOpTimeout { get; set; }
            public uint BackToInitTimeout { get; set; }
            public uint BackToSafeopTimeout { get; set; }
            public bool? PotentialRefClock { get; set; }
            public uint? WatchdogMultiplier { get; set; }
            public uint? PdiWatchdog { get; set; }
            public uint? SmWatchdog { get; set; }
            /// <summary>Not read from the configuration: the vendor id is checked unless set otherwise.</summary>
            public bool CheckVendorId { get; set; }
            public ushort IdentificationAdo { get; set; }
            /// <summary>Timeout of the mailbox init commands of the slave.</summary>
            public uint MailboxAccessTimout { get; set; }
            public uint? MailBoxOutputSize { get; set; }
            public uint? MailBoxInputSize { get; set; }
        }

        public SlaveSettings Settings { get; private set; }

        private SyvoLioSlaveSettings(SyvoLioSlave slave)
        {
            _slave = slave;
            Settings = new SlaveSettings();
            Settings.CheckVendorId = true;
        }

        public static SyvoLioSlaveSettings Create(SyvoLioSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, "slave != null"))
            {
                return null;
            }
            return new SyvoLioSlaveSettings(slave);
        }

        /// <summary>
        /// Updates <see cref="Settings"/> from the slave configuration; the watchdogs and the
        /// reference clock capability come from the ESI description when there is one.
        /// </summary>
        public void Read()
        {
            App.Options.SlaveInfo info = _slave.SlaveConfig.daz();
            if (info == null)
            {
                return;
            }
            Settings.Invisible = info.IsInvisible();
            Settings.CheckProductCode = info.GetCheckProductCode();
            Settings.CheckRevisionNo = ToEnum(info.GetCheckRevisionNo());
            Settings.CheckSerialNo = info.GetCheckSerialNo() != 0;
            Settings.UseLrdLwr = info.GetUseLrdLwr();
            Settings.PreopTimeout = info.GetPreopTimeout();
            Settings.SafeopOpTimeout = info.GetSafeopTimeout();
            Settings.BackToInitTimeout = info.GetBackToInitTimeout();
            Settings.BackToSafeopTimeout = info.GetBackToSafeopTimeout();
            Settings.PdiWatchdog = info.GetPdiWatchdog();
            Settings.IdentificationAdo = info.GetIdentificationAdo();
            App.Layout.InitCmdCollection config = _slave.SlaveConfig.GetInitCmdCollection();
            Settings.MailboxAccessTimout = config.SelectedIndex();
            Settings.MailBoxOutputSize = config.g();
            Settings.MailBoxInputSize = config.G();

            EcEsiInfoSlave esi = (_slave.EsiSlave != null) ? _slave.EsiSlave.Information : null;
            if (esi != null && esi.Esc != null)
            {
                Settings.WatchdogMultiplier = esi.Esc.WatchdogMultiplier;
                Settings.SmWatchdog = esi.Esc.SmWatchdog;
                if (esi.Esc.PdiWatchdog.HasValue)
                {
                    Settings.PdiWatchdog = esi.Esc.PdiWatchdog;
                }
            }
            Settings.PotentialRefClock = (esi != null && esi.Dc != null) ? esi.Dc.PotentialRefClock : null;
        }

        internal static SyvoLioSlaveSettings.CheckType ToEnum(CheckTypeTable value)
        {
            return (SyvoLioSlaveSettings.CheckType)(int)value;
        }

        internal static CheckTypeTable ToValue(SyvoLioSlaveSettings.CheckType value)
        {
            return (CheckTypeTable)(int)value;
        }
    }
}
