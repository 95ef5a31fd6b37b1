/*
 * Base tree device identified by UniqueId. It is labelled "? id" in the tree and "unknown (id)" as
 * text, and subclasses override ToTreeName.
 */
using System;


namespace SolreDor
{
    public class SyvoLioTreeDevice
    {
        public UInt32 UniqueId
        {
            get;
            set;
        }

        public override string ToString()
        {
            return "unknown (" + UniqueId + ")";
        }

        public virtual string ToTreeName()
        {
            return "? " + UniqueId;
        }
    }
}
