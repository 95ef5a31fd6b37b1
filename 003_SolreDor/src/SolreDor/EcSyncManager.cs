using System.Collections.Generic;
using App.Options;
using Slaves;

namespace SolreDor
{
    /// <summary>
    /// Looks up the process data sync managers of a slave's configuration for the PDOs of a slave
    /// description XML.
    /// </summary>
    internal static class EcSyncManager
    {
        /// <summary>
        /// Position of the first sync manager of the given kind (inputs or outputs) in the slave's
        /// sync manager list, -1 for none or a null list.
        /// </summary>
        public static int FindIndex(List<CyclicTaskInfo> syncManagers, EcSyncManagerType type)
        {
            return IDirectional.IndexOfType(syncManagers, type == EcSyncManagerType.ProcessDataInput ? LogLevel.Fatal : LogLevel.Warning);
        }

        /// <summary>
        /// The sync unit of the first FMMU that maps the given sync manager; null when no FMMU maps
        /// it or that FMMU uses the default sync unit.
        /// </summary>
        public static uint? GetSyncUnit(List<LayoutUtil> fmmus, uint syncManager)
        {
            if (fmmus == null)
            {
                return null;
            }

            foreach (LayoutUtil fmmu in fmmus)
            {
                if (fmmu != null && fmmu.SyncManager == syncManager)
                {
                    return fmmu.SyncUnitIndex;
                }
            }
            return null;
        }
    }
}
