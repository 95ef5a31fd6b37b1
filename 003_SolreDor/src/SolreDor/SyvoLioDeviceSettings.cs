using System;
using System.Linq;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Device-wide settings of a configuration: bus cycle time, layout options of the process
    /// image and of the cyclic frames, and the slave acting as reference clock.
    /// </summary>
    public class SyvoLioDeviceSettings
    {
        private readonly SyvoLioDevice _device;

        /// <summary>Base of the obsolete SyvoLioDevice.Settings.CyclicTask.</summary>
        public class CyclicTask
        {
        }

        /// <summary>Base of the obsolete SyvoLioDevice.Settings.MasterProperty.</summary>
        public class MasterProperty
        {
        }

        /// <summary>
        /// A container with the device settings as read by <see cref="Read"/>.
        /// </summary>
        public class DeviceSettings
        {
            public uint CycleTimeUs { get; set; }
            public SyvoLioDevice.SettingsCyclicFrameLayoutMode CyclicFrameLayout { get; set; }
            public SyvoLioDevice.SettingsProcessImageLayout ProcessImageLayout { get; set; }
            public SyvoLioSlave ReferenceClock { get; set; }
        }

        public DeviceSettings Settings { get; private set; }

        private SyvoLioDeviceSettings(SyvoLioDevice device)
        {
            _device = device;
            Settings = new DeviceSettings();
        }

        public static SyvoLioDeviceSettings Create(SyvoLioDevice device)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, "device != null"))
            {
                return null;
            }
            return new SyvoLioDeviceSettings(device);
        }

        /// <summary>
        /// Updates <see cref="Settings"/> from the device: the bus cycle time of its configuration
        /// and, as reference clock, the first slave in ENI order that supports distributed clocks.
        /// The layout options keep the values they were given.
        /// </summary>
        public void Read()
        {
            if (_device.ConfigDevice != null)
            {
                Settings.CycleTimeUs = _device.ConfigDevice.CycleTimeUs;
            }
            Settings.ReferenceClock = (_device.Slaves == null) ? null
                : _device.Slaves.FirstOrDefault(s => s.IsSupported(SyvoLioSlave.EFeature.EDc));
        }
    }
}
