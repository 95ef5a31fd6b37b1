/*
 * Holds the bus-level configuration: the engine and the slaves in physical order. EcEsiOdCreator
 * reaches the engine through each slave's ConfigurationDevice.
 */
using System.Collections.Generic;
using App.Strings;

namespace SolreDor.Xml.Esi
{
    public class EcEsiConfigDevice
    {
        internal EcEsiEngineApp EsiEngine { get; private set; }
        
        /// <summary>
        /// Data of the EtherCAT master initiating the bus
        /// Should be useful in case of online changes
        /// </summary>
        public byte[] SourceMacAddress { get; set; }

        /// <summary>
        /// Slaves of the bus in physical order
        /// </summary>
        public List<EcEsiConfigSlave> Slaves { get; set; }

        /// <summary>
        /// ESI configuration of a device
        /// </summary> 
        public EcEsiConfigDevice(EcEsiEngineApp esiEngine)
        {
            // A null engine is logged and then rejected with ArgumentNullException.
            if (DraneZa.Logger.InternalError.AssertArgument(esiEngine != null, StringTable.GetString948()))
            {
                throw new System.ArgumentNullException(StringTable.GetString907());
            }

            EsiEngine = esiEngine;
            Slaves = new List<EcEsiConfigSlave>();
        }
    }
}
