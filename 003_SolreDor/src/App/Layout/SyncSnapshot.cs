/*
 * Captures the lists and profile of a SyncState in new objects. Clone builds a fresh list for each
 * collection, so adding or removing items on the state leaves the capture unchanged. Items are
 * copied with DeepCopy, commands with Clone, and the profile with DepthCopy.
 */
using System.Collections.Generic;
using System.Linq;
using SolreDor.Xml.Esi;

namespace App.Layout
{
    internal class SyncSnapshot
    {
        /// <summary>
        /// Empty lists on the state give empty new lists here.
        /// </summary>
        public static SyncSnapshot Clone(SyncState state)
        {
            SyncSnapshot copy = new SyncSnapshot();
            copy.SecondaryItems = state.SecondaryItems.Select((global::Configuration.Pdo2 item) => item.DeepCopy()).ToList<global::Configuration.Pdo2>();
            copy.PrimaryItems = state.PrimaryItems.Select((global::Configuration.Pdo2 item) => item.DeepCopy()).ToList<global::Configuration.Pdo2>();
            // The new list holds a copy of each command, one per entry, in the same order.
            copy.Entries = state.Entries.Select((global::SyvoLioInitDefinitions.CoeInitCommand entry) => entry.Clone()).ToList<global::SyvoLioInitDefinitions.CoeInitCommand>();
            // Profile is the only member that may be null: a null profile stays null instead of
            // being copied.
            copy.Profile = (state.Profile != null) ? state.Profile.DepthCopy() : null;
            return copy;
        }

        /// <summary>The input PDOs of the capture (PrimaryItems).</summary>
        public List<global::Configuration.Pdo2> InputPdos
        {
            get { return primaryItems; }
        }

        /// <summary>The output PDOs of the capture (SecondaryItems).</summary>
        public List<global::Configuration.Pdo2> OutputPdos
        {
            get { return secondaryItems; }
        }

        public List<global::Configuration.Pdo2> PrimaryItems
        {
            get { return primaryItems; }
            set { primaryItems = value; }
        }

        public List<global::Configuration.Pdo2> SecondaryItems
        {
            get { return secondaryItems; }
            set { secondaryItems = value; }
        }

        public List<global::SyvoLioInitDefinitions.CoeInitCommand> Entries
        {
            get { return entries; }
            set { entries = value; }
        }

        public EcEsiInfoProfile Profile
        {
            get { return profile; }
            set { profile = value; }
        }

        private List<global::Configuration.Pdo2> primaryItems;

        private List<global::Configuration.Pdo2> secondaryItems;

        private List<global::SyvoLioInitDefinitions.CoeInitCommand> entries;

        private EcEsiInfoProfile profile;
    }
}
