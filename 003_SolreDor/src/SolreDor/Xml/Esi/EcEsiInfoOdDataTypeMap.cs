using System;
using System.Collections.Generic;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// The data types of an object dictionary, looked up by their name. The entries keep the
    /// order they were added in, which is the order they are written back.
    /// </summary>
    public class EcEsiInfoOdDataTypeMap
    {
        private readonly List<EcEsiInfoOdDataType> entries = new List<EcEsiInfoOdDataType>();
        private readonly Dictionary<string, EcEsiInfoOdDataType> byName = new Dictionary<string, EcEsiInfoOdDataType>(StringComparer.Ordinal);

        /// <summary>A new map holding the same data types as source (the data types are shared).</summary>
        public static EcEsiInfoOdDataTypeMap Create(EcEsiInfoOdDataTypeMap source)
        {
            var map = new EcEsiInfoOdDataTypeMap();
            if (source != null)
            {
                foreach (EcEsiInfoOdDataType dataType in source.entries)
                {
                    map.Add(dataType);
                }
            }
            return map;
        }

        public int Count
        {
            get { return entries.Count; }
        }

        /// <summary>The data types in the order they were added.</summary>
        public IEnumerable<EcEsiInfoOdDataType> Entries
        {
            get { return entries; }
        }

        /// <summary>Adds a data type; a data type of the same name must not be in the map.</summary>
        public void Add(EcEsiInfoOdDataType dataType)
        {
            if (dataType == null)
            {
                throw new ArgumentNullException("dataType");
            }
            byName.Add(KeyOf(dataType.Name), dataType);
            entries.Add(dataType);
        }

        public bool ContainsKey(string name)
        {
            return byName.ContainsKey(KeyOf(name));
        }

        public bool TryGetValue(string name, out EcEsiInfoOdDataType dataType)
        {
            return byName.TryGetValue(KeyOf(name), out dataType);
        }

        public void Remove(EcEsiInfoOdDataType dataType)
        {
            if (dataType == null || !entries.Remove(dataType))
            {
                return;
            }
            EcEsiInfoOdDataType stored;
            if (byName.TryGetValue(KeyOf(dataType.Name), out stored) && ReferenceEquals(stored, dataType))
            {
                byName.Remove(KeyOf(dataType.Name));
            }
        }

        private static string KeyOf(string name)
        {
            return name ?? String.Empty;
        }
    }
}
