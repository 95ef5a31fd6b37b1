/*
 * The process data of one slave in a laid-out image: which cyclic commands carry its data (the
 * frame mappings PdoLinker adds) and how many bytes those commands read and write for it. The
 * layout context keeps one per slave and drops them with the layout, so every layout pass starts
 * from empty mappings and zero lengths.
 */
using System.Collections.Generic;
using App.Configuration;
using App.Options;

namespace App.Layout
{
    internal class LayoutDevice
    {
        private readonly LayoutItem item;
        private readonly List<FrameMapping> mappings = new List<FrameMapping>();
        private uint inputLength;
        private uint outputLength;

        public LayoutDevice(LayoutItem item)
        {
            this.item = item;
        }

        /// <summary>The slave the device stands for.</summary>
        public LayoutItem Item
        {
            get { return this.item; }
        }

        /// <summary>The process data of the slave: its categories, sync units and PDOs.</summary>
        public SlaveProcessData GetProcessData()
        {
            return this.item.daz().GetProcessData();
        }

        /// <summary>The ENI data of the slave, which holds its station address.</summary>
        public InitCmdCollection GetInfo()
        {
            return this.item.b();
        }

        /// <summary>The name the slave is shown with.</summary>
        public string GetName()
        {
            return this.item.b().DisplayName();
        }

        /// <summary>The title of the slave in the report: its name.</summary>
        public string GetTitle()
        {
            return this.GetName();
        }

        /// <summary>
        /// True when the slave has copy links, the per-slave counterpart of device option 1
        /// (LinkedCopyLink).
        /// </summary>
        public bool IsOptionOneSet()
        {
            return this.item.b().CopyLinks != null && this.item.b().CopyLinks.Count > 0;
        }

        /// <summary>The distributed clock settings of the slave.</summary>
        public global::Configuration.DcConfiguration GetDcInfo()
        {
            return this.item.daz().GetDcConfiguration();
        }

        /// <summary>The station address of the slave.</summary>
        public ushort GetAddress()
        {
            return this.item.b().GetAddress();
        }

        /// <summary>The cyclic commands that carry data of the slave.</summary>
        public List<FrameMapping> GetMappings()
        {
            return this.mappings;
        }

        /// <summary>Bytes of the slave's data the mapped commands carry as inputs.</summary>
        public uint GetInputLength()
        {
            return this.inputLength;
        }

        public void SetInputLength(uint value)
        {
            this.inputLength = value;
        }

        /// <summary>Bytes of the slave's data the mapped commands carry as outputs.</summary>
        public uint GetOutputLength()
        {
            return this.outputLength;
        }

        public void SetOutputLength(uint value)
        {
            this.outputLength = value;
        }

        /// <summary>One cyclic command carrying data of the device, with the frame it is sent in.</summary>
        public class FrameMapping
        {
            private CyclicFrameSource frame;
            private global::App.Configuration.SlaveInfo command;

            /// <summary>The frame the command is sent in.</summary>
            public void SetSource(CyclicFrameSource value)
            {
                this.frame = value;
            }

            /// <summary>The cyclic command.</summary>
            public global::App.Configuration.SlaveInfo GetSlave()
            {
                return this.command;
            }

            public void SetSlave(global::App.Configuration.SlaveInfo value)
            {
                this.command = value;
            }
        }
    }
}
