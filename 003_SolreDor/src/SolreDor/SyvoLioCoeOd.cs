using System.Collections.Generic;
using System.Linq;
using SolreDor;
using SolreDor.EniGenerator;
using SolreDor.Xml.Esi;

namespace SolreDor
{
    /// <summary>
    /// Base class for all slave cycle data managers which represents a slave's CoE object dictionary
    /// </summary>
    public class SyvoLioCoeOd
    {
        /// <summary>
        /// Gets the objects indexed by their index
        /// </summary>
        public SortedDictionary<uint, SyvoLioCoeOdObject> Objects { get; private set; }

        internal SyvoLioCoeOd()
        {
            Objects = new SortedDictionary<uint, SyvoLioCoeOdObject>();
        }

        /// <summary>
        /// Updates the existing objects and entries by information from the slave.
        /// </summary>
        public virtual void UpdateObjectsFromSlave()
        {
        }

        /// <summary>
        /// Updates the object with sub indexes and entries if existing in the slave, or just the object flags.
        /// </summary>
        /// <param name="index">The index of the object, this object must exist in the slave object dictionary</param>
        /// <param name="onFirstRowExpandOnly">False if we want to expand the whole object (entry) list up to the 255 sub indices limit, true if we want to expand only the first row for the object</param>
        /// <returns>True if successful, otherwise false</returns>
        public virtual bool UpdateSubIndices(uint index, bool onFirstRowExpandOnly)
        {
            return false;
        }
    }
}
