using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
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
    }
}
