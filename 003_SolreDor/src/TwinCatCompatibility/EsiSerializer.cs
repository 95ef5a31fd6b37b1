using App.Options;
using Configuration;
using SolreDor;
using SolreDor.Xml.Esi;

namespace TwinCatCompatibility
{
    /// <summary>
    /// The object dictionary of a slave's profile in the configuration's model (OdMap): its data
    /// types (enum, array, and the others as data types with or without sub items) and, per
    /// object index, whether the index moves with the slot of a modular device. The model is
    /// built on first use and shared, through CacheRegistry, by all slaves with the same profile.
    /// </summary>
    internal class EsiSerializer
    {
        private EsiSerializer(EcSerializationInfo info, EcEsiInfoProfile profile)
        {
            Info = info;
            Profile = profile;
        }

        public EcSerializationInfo Info { get; private set; }

        /// <summary>The profile the dictionary is read from; null when the slave has none.</summary>
        public EcEsiInfoProfile Profile { get; private set; }

        public EcEsiInfoProfile c()
        {
            return Profile;
        }

        public static EsiSerializer Create(EcSerializationInfo info, EcEsiInfoProfile profile)
        {
            return new EsiSerializer(info, profile);
        }

        /// <summary>The object dictionary model; empty when the profile has no dictionary.</summary>
        public OdMap A()
        {
            if (Profile == null)
            {
                return Build(Info, null);
            }

            OdMap map = CacheRegistry.Find(Profile);
            if (map == null)
            {
                map = Build(Info, Profile.ObjectDictionary);
                CacheRegistry.Add(Profile, map);
            }

            return map;
        }

        private static OdMap Build(EcSerializationInfo info, EcEsiInfoOd od)
        {
            OdMap map = new OdMap();
            if (od == null)
            {
                return map;
            }

            if (od.DataTypes != null)
            {
                foreach (EcEsiInfoOdDataType esiDataType in od.DataTypes.Entries)
                {
                    if (esiDataType == null || esiDataType.Name == null || map.A().ContainsKey(esiDataType.Name))
                    {
                        continue;
                    }

                    DataTypeBase dataType;
                    if (esiDataType is EcEsiInfoOdDataTypeEnum)
                    {
                        dataType = new EnumDataType(map);
                    }
                    else if (esiDataType is EcEsiInfoOdDataTypeArray)
                    {
                        dataType = new ArrayDataType(map);
                    }
                    else
                    {
                        dataType = new ComplexDataType(map);
                    }

                    dataType.Load(info, esiDataType);
                    map.A().Add(esiDataType.Name, dataType);
                }
            }

            if (od.Objects != null)
            {
                foreach (EcEsiInfoOdObject esiObject in od.Objects.Values)
                {
                    OdIndexEntry entry = new OdIndexEntry();
                    entry.DependOnSlot = esiObject.DependOnSlot;
                    entry.DependOnSlotGroup = esiObject.DependOnSlotGroup;
                    map.a()[esiObject.Index] = entry;
                }
            }

            return map;
        }
    }
}
