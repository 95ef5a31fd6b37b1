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
    /// A master sync unit as laid out in the process image: the configured entry it was made
    /// from, the slave configurations whose sync units it carries, the bit sizes of its input and
    /// output data and the complete-access commands (with their logical offsets) that serve it.
    /// </summary>
    internal class MasterSyncUnitEntry
    {
        public MasterSyncUnitEntry(MasterSyncUnit2 config)
        {
            this.Config = config;
            this.Options = new SlaveSet();
            this.CompleteAccessCmds = new List<CommandEntry>();
        }

        /// <summary>The configured master sync unit.</summary>
        public MasterSyncUnit2 Config { get; private set; }

        /// <summary>The slaves whose sync units belong to this master sync unit.</summary>
        public SlaveSet Options { get; private set; }

        public uint InBitSize { get; set; }

        public uint OutBitSize { get; set; }

        public List<CommandEntry> CompleteAccessCmds { get; private set; }

        /// <summary>Slave configurations of a master sync unit.</summary>
        internal class SlaveSet
        {
            private readonly List<LayoutItem> slaveConfigs = new List<LayoutItem>();

            public List<LayoutItem> SlaveConfigs { get { return this.slaveConfigs; } }
        }

        /// <summary>A cyclic command serving the master sync unit.</summary>
        internal class CommandEntry
        {
            public CommandEntry(uint logicalOffset)
            {
                this.Cmd = new CommandData(logicalOffset);
            }

            public CommandData Cmd { get; private set; }
        }

        /// <summary>Addressing part of a cyclic command.</summary>
        internal class CommandData
        {
            public CommandData(uint logicalOffset)
            {
                this.Offset = new OffsetValue(logicalOffset);
            }

            public OffsetValue Offset { get; private set; }
        }

        /// <summary>Logical offset of a cyclic command.</summary>
        internal class OffsetValue
        {
            public OffsetValue(uint data)
            {
                this.Data = data;
            }

            public uint Data { get; private set; }
        }
    }
}
