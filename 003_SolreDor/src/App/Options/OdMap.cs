using System;
using System.Collections.Generic;
using SolreDor;

namespace App.Options
{
    /// <summary>
    /// Object dictionary model: the objects by index and the data types by name.
    /// </summary>
    internal class OdMap
    {
        private readonly Dictionary<uint, SolreDor.OdIndexEntry> objects = new Dictionary<uint, SolreDor.OdIndexEntry>();
        private readonly DataTypeDictionary dataTypes = new DataTypeDictionary();

        public Dictionary<uint, SolreDor.OdIndexEntry> Objects
        {
            get { return objects; }
        }

        /// <summary>Data types by name.</summary>
        public DataTypeDictionary A()
        {
            return dataTypes;
        }

        /// <summary>Objects by index.</summary>
        public Dictionary<uint, SolreDor.OdIndexEntry> a()
        {
            return objects;
        }
    }
}
