/*
 * Holds the current layout data in settable slots: two process data object lists, the mailbox
 * start-up commands, a device profile, a version number and a reference to a saved SyncSnapshot.
 * SyncSnapshot.Clone reads the three lists and the profile from here.
 */
using System;
using System.Collections.Generic;
using SolreDor.Xml.Esi;

namespace App.Layout
{
    internal class SyncState
    {
        /// <summary>
        /// Must be non-null before SyncSnapshot.Clone is called, because LINQ Select throws
        /// ArgumentNullException on a null source.
        /// </summary>
        public List<global::Configuration.Pdo2> PrimaryItems
        {
            get { return primaryItems; }
            set { primaryItems = value; }
        }

        /// <summary>
        /// Same rule as PrimaryItems: a null list makes Clone throw.
        /// </summary>
        public List<global::Configuration.Pdo2> SecondaryItems
        {
            get { return secondaryItems; }
            set { secondaryItems = value; }
        }

        /// <summary>
        /// Same rule as PrimaryItems: a null list makes Clone throw.
        /// </summary>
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

        /// <summary>
        /// Clone never writes to this property, so the state only gets a saved copy if a caller
        /// assigns one.
        /// </summary>
        public SyncSnapshot Snapshot
        {
            get { return snapshot; }
            set { snapshot = value; }
        }

        private List<global::Configuration.Pdo2> primaryItems;

        private List<global::Configuration.Pdo2> secondaryItems;

        private List<global::SyvoLioInitDefinitions.CoeInitCommand> entries;

        private EcEsiInfoProfile profile;

        private SyncSnapshot snapshot;

        /// <summary>
        /// Clone does not copy this field, so a snapshot carries no version.
        /// </summary>
        public uint Version;
    }
}
