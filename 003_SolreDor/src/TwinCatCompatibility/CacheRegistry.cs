using System.Collections.Generic;
using App.Options;
using SolreDor.Xml.Esi;

namespace TwinCatCompatibility
{
    /// <summary>
    /// The object dictionary models built from the profiles of the device descriptions, one per
    /// profile. Cleared when the description cache is built again, because the profiles are then
    /// read anew.
    /// </summary>
    internal static class CacheRegistry
    {
        private static readonly Dictionary<EcEsiInfoProfile, OdMap> Maps = new Dictionary<EcEsiInfoProfile, OdMap>();

        private static readonly object Lock = new object();

        public static OdMap Find(EcEsiInfoProfile profile)
        {
            lock (Lock)
            {
                OdMap map;
                return Maps.TryGetValue(profile, out map) ? map : null;
            }
        }

        public static void Add(EcEsiInfoProfile profile, OdMap map)
        {
            lock (Lock)
            {
                Maps[profile] = map;
            }
        }

        public static void ClearCache()
        {
            lock (Lock)
            {
                Maps.Clear();
            }
        }
    }
}
