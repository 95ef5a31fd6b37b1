/*
 * One section of the cyclic process data: the frames the layout pass opened for it, in order,
 * and the identity (master) the section belongs to, null when the configuration has none for it.
 */
using System.Collections.Generic;
using App.Configuration;

namespace App.Layout
{
    internal class SectionLayout
    {
        private readonly SlaveIdentity owner;

        public SectionLayout(LayoutContext context, SlaveIdentity owner)
        {
            this.owner = owner;
            this.Frames = new List<CyclicFrameSource>();
        }

        /// <summary>The frames of the section in the order they were opened.</summary>
        public List<CyclicFrameSource> Frames { get; private set; }

        public List<CyclicFrameSource> B()
        {
            return this.Frames;
        }

        public List<CyclicFrameSource> GetFrameSources()
        {
            return this.Frames;
        }

        /// <summary>
        /// Bytes the section's frames carry: per frame the 2-byte EtherCAT header, and per
        /// command its 10-byte header, its data and the 2-byte working counter.
        /// </summary>
        public uint Size
        {
            get
            {
                uint size = 0u;
                foreach (CyclicFrameSource frame in this.Frames)
                {
                    size += 2u;
                    foreach (App.Configuration.SlaveInfo command in frame.Slaves)
                    {
                        size += 10u + command.ConfiguredAddress + 2u;
                    }
                }
                return size;
            }
        }

        /// <summary>The identity the section belongs to, null when there is none for it.</summary>
        public SlaveIdentity GetOwner()
        {
            return this.owner;
        }
    }
}
