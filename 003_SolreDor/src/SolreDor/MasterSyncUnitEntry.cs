using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;
using EniExport;

namespace SolreDor
{
    /// <summary>
    /// A master sync unit as laid out in the process image, seen through its mapping: the
    /// configured entry it was made from, the slave configurations whose sync units it carries,
    /// the bit sizes of its input and output data and the complete-access commands (with their
    /// logical offsets) that serve it.
    /// </summary>
    internal class MasterSyncUnitEntry
    {
        private readonly EniExport.PdoMapper mapper;

        public MasterSyncUnitEntry(EniExport.PdoMapper mapper)
        {
            this.mapper = mapper;
            this.Options = new SlaveSet(mapper);
        }

        /// <summary>The configured master sync unit.</summary>
        public MasterSyncUnit2 Config { get { return mapper.GetSource(); } }

        /// <summary>The slaves whose sync units belong to this master sync unit.</summary>
        public SlaveSet Options { get; private set; }

        public uint InBitSize { get { return mapper.InBitSize; } }

        public uint OutBitSize { get { return mapper.OutBitSize; } }

        public List<CommandEntry> CompleteAccessCmds
        {
            get { return mapper.CompleteAccessOffsets.Select(offset => new CommandEntry(offset)).ToList(); }
        }

        /// <summary>Slave configurations of a master sync unit.</summary>
        internal class SlaveSet
        {
            private readonly EniExport.PdoMapper mapper;

            public SlaveSet(EniExport.PdoMapper mapper)
            {
                this.mapper = mapper;
            }

            public List<LayoutItem> SlaveConfigs
            {
                get
                {
                    FrameGroup group = mapper.GetSyncUnitRef();
                    return (group == null || group.Links == null) ? new List<LayoutItem>() : group.Tags.ToList();
                }
            }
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
