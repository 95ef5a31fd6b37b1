using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using Configuration;
using EniExport;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    /// <summary>
    /// The laid-out process image of a device: the pass that laid it out (null until a layout
    /// pass completed) and the sections of the image with their cyclic frames.
    /// </summary>
    internal class ModuleLayout
    {
        private readonly List<SectionLayout> sections = new List<SectionLayout>();

        /// <summary>The sections of the image (same list as Sections).</summary>
        public IEnumerable<SectionLayout> Markers { get { return sections; } }

        public LayoutPassBase Strategy { get; set; }

        /// <summary>The pass that laid out the image (Strategy); null until a pass completed.</summary>
        public LayoutPassBase b()
        {
            return Strategy;
        }

        /// <summary>Sections in the order the layout pass opened them.</summary>
        public List<SectionLayout> Sections { get { return sections; } }

        /// <summary>The slaves laid out, in the order of the configuration.</summary>
        public List<InitCommandBuilder> Slaves { get; private set; } = new List<InitCommandBuilder>();

        /// <summary>The frame groups, one per master sync unit.</summary>
        public List<FrameGroup> Groups { get; private set; } = new List<FrameGroup>();

        /// <summary>Category entries of all groups, in layout order.</summary>
        public List<CategoryEntry> Categories { get; private set; } = new List<CategoryEntry>();

        /// <summary>Trace variables placed in the image.</summary>
        public List<ExternalRef> ExternalRefs { get; private set; } = new List<ExternalRef>();

        public LayoutStatistics Statistics { get; private set; } = new LayoutStatistics();

        /// <summary>Slave whose system time is read (the DC reference clock); null without DC.</summary>
        public InitCommandBuilder StatusInfo { get; set; }

        /// <summary>Second slave read in Split mode; null for none.</summary>
        public InitCommandBuilder ControlInfo { get; set; }

        private readonly List<EniExport.PdoMapper> syncUnits = new List<EniExport.PdoMapper>();
        private readonly List<SyncUnitPair2> syncUnitPairs = new List<SyncUnitPair2>();

        /// <summary>The master sync units of the layout, one PdoMapper per unit.</summary>
        public List<EniExport.PdoMapper> E()
        {
            return syncUnits;
        }

        /// <summary>The slave sync unit assignments the layout uses.</summary>
        public List<SyncUnitPair2> F()
        {
            return syncUnitPairs;
        }

        /// <summary>Replaces the frame groups.</summary>
        public void A(List<FrameGroup> groups)
        {
            Groups = groups ?? new List<FrameGroup>();
        }

        public List<FrameGroup> GetFrameGroups()
        {
            return Groups;
        }

        public List<EniExport.PdoMapper> GetPdoMappers()
        {
            return syncUnits;
        }

        public List<ExternalRef> GetExternalRefs()
        {
            return ExternalRefs;
        }

        /// <summary>The sections of the image (Sections).</summary>
        public List<SectionLayout> GetSections()
        {
            return sections;
        }

        /// <summary>The sections of the image (Sections).</summary>
        public List<SectionLayout> d()
        {
            return sections;
        }

        /// <summary>Category entries of all groups (Categories).</summary>
        public List<CategoryEntry> dck()
        {
            return Categories;
        }

        /// <summary>Category entries of all groups (Categories).</summary>
        public List<CategoryEntry> Records
        {
            get { return Categories; }
        }

        private readonly Dictionary<uint, List<ConfigBase>> copyInfos = new Dictionary<uint, List<ConfigBase>>();

        /// <summary>
        /// The copy infos the cyclic commands got for slave-to-slave copy links, by the station
        /// address of the destination slave; their offsets are resolved once the layout is done.
        /// </summary>
        public Dictionary<uint, List<ConfigBase>> G()
        {
            return copyInfos;
        }

        /// <summary>The process data devices of the laid-out slaves, in slave order.</summary>
        public List<LayoutDevice> GetDevices()
        {
            return Slaves.Select(slave => slave.GetSlaveConfiguration().GetDevice()).ToList();
        }
    }
}
