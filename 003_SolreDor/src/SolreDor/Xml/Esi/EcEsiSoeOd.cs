/*
 * Holds the result of EcEsiSoeOdCreator: the converted objects keyed by index, plus the app
 * instance, slave and source dictionary. Objects reach these through their Od reference to report
 * problems. Instances are created only inside the assembly, with an empty object map that the
 * creator fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Instances of this object contains a representation of the object dictionary.
    /// </summary>
    public class EcEsiSoeOd
    {
        /// <summary>
        /// Returns a list of object dictionary objects.
        /// </summary>
        public SortedDictionary<uint, EcEsiSoeOdObject> Objects { get; private set; }

        /// <summary>
        /// Get a reference to application instance used for logging.
        /// </summary>
        internal EcEsiEngineApp AppInstance { get; set; }

        /// <summary>
        /// Get a reference to the slave that the Object Dictionary belongs to.
        /// </summary>
        internal EcEsiConfigSlave Slave { get; private set; }
        /// <summary>
        /// Get a reference to the offline Object Dictionary that the object dictionary was created from.
        /// </summary>
        internal EcEsiInfoOd OfflineOd { get; private set; }
        

        /// <summary>
        /// Default construstor of Object Dictionary.
        /// </summary>
        internal EcEsiSoeOd(EcEsiEngineApp appInstance, EcEsiConfigSlave slave, EcEsiInfoOd offlineOd)
        {
            // SortedDictionary enumerates objects in ascending index order whatever the insertion
            // order.
            Objects = new SortedDictionary<uint, EcEsiSoeOdObject>();
            AppInstance = appInstance;
            Slave = slave;
            OfflineOd = offlineOd;
        }

    }



}
