/*
 * Distributed-clock settings of the master: the DC mode, the width of the system time (32 or 64
 * bit) and how the reference clock's time is read in the cyclic frame, sync window monitoring,
 * and an optional fixed reference clock. The process image layout sizes the status fields from
 * these values.
 */
using SolreDor;

namespace SyvoLioInitDefinitions
{
    internal class Bitness
    {
        /// <summary>
        /// How the system time of the reference clock is read each cycle: one command, a second
        /// read of the same clock, or a second read plus a command for the control slave.
        /// </summary>
        public enum BitnessMode
        {
            Single = 0,
            Double = 1,
            Split = 2,
        }

        /// <summary>
        /// Display texts of the DC modes.
        /// </summary>
        public static class DcModeConverter
        {
            public static string ToText(SyvoLioDevice.SettingsDcMode mode)
            {
                switch (mode)
                {
                    case SyvoLioDevice.SettingsDcMode.EDcModeBusShift:
                        return "bus shift";
                    case SyvoLioDevice.SettingsDcMode.EDcModeExternalSync:
                        return "external sync";
                    default:
                        return "master shift";
                }
            }
        }

        public Bitness()
        {
            Type = SyvoLioDevice.SettingsDcMode.EDcModeMasterShift;
            Mode = BitnessMode.Single;
            MasterSupportsDc = true;
        }

        /// <summary>DC mode of the master.</summary>
        public SyvoLioDevice.SettingsDcMode Type { get; set; }

        public BitnessMode Mode { get; set; }

        /// <summary>The system time is 64 bits wide (otherwise 32).</summary>
        public bool Use64BitDc { get; set; }

        /// <summary>The sync window of the slaves is read in the cyclic frame.</summary>
        public bool UseSyncWindowMonitoring { get; set; }

        /// <summary>Station address of the reference clock; null to take the first DC slave.</summary>
        public uint? ReferenceClockAddress { get; set; }

        public bool MasterSupportsDc { get; set; }

        /// <summary>Same as Use64BitDc: status fields of the system time take 8 bytes.</summary>
        public bool IsWide
        {
            get { return Use64BitDc; }
        }

        /// <summary>Same as UseSyncWindowMonitoring: a field for the monitoring result is laid out.</summary>
        public bool HasWorkingCounter
        {
            get { return UseSyncWindowMonitoring; }
        }

        public SyvoLioDevice.SettingsDcMode GetMode()
        {
            return Type;
        }
    }
}
