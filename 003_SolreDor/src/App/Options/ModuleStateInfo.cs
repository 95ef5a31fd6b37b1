using System;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Options
{
    /// <summary>
    /// The EEPROM section of a slave's description as the configuration uses it: the bootstrap
    /// mailbox (out start, out length, in start, in length, 16 bit little endian each), the PDI
    /// configuration data and the device-emulation and PDI-assignment flags.
    /// </summary>
    internal class ModuleStateInfo
    {
        private byte[] bootStrap;
        private byte[] configData;
        private bool deviceEmulation;
        private bool assignToPdi;

        /// <summary>Reads the EEPROM section of the slave in the info; null when it has none.</summary>
        public static ModuleStateInfo A(EcSerializationInfo info)
        {
            if (info == null || info.SlaveConfiguration == null || info.SlaveConfiguration.B() == null
                || info.SlaveConfiguration.B().Eeprom == null)
            {
                return null;
            }

            SolreDor.Xml.Esi.EcEsiInfoEeprom eeprom = info.SlaveConfiguration.B().Eeprom;
            ModuleStateInfo result = new ModuleStateInfo();
            result.bootStrap = (eeprom.BootStrap != null && eeprom.BootStrap.Length >= 8) ? eeprom.BootStrap : null;
            result.configData = eeprom.ConfigData;
            result.deviceEmulation = eeprom.DeviceEmulation;
            result.assignToPdi = eeprom.AssignToPdi;
            return result;
        }

        /// <summary>The bootstrap mailbox bytes, null when the description gives none.</summary>
        public byte[] C()
        {
            return bootStrap;
        }

        /// <summary>The ESC emulates the AL status (device emulation).</summary>
        public bool d()
        {
            return deviceEmulation;
        }

        /// <summary>The EEPROM is assigned to the PDI.</summary>
        public bool E()
        {
            return assignToPdi;
        }

        /// <summary>The description gives PDI configuration data.</summary>
        public bool D()
        {
            return configData != null && configData.Length > 0;
        }
    }
}
