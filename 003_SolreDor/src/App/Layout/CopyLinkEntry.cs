/*
 * One slave-to-slave copy link: process data of the source slave (the layout item the link is
 * created for) copied into the slave at DstAddress in every cycle. The link is given either by
 * bit offsets relative to the two slaves' process data, or by PDO information (PDO index and
 * optionally an entry and an alias offset) on both sides. Links of the root slave are kept by the
 * layout context, all others by the source slave's configuration. The short names are the ones
 * the PDO mappers use.
 */
using App.Configuration;
using SolreDor;

namespace App.Layout
{
    internal class CopyLinkEntry
    {
        private readonly LayoutItem source;

        public CopyLinkEntry(LayoutItem source)
        {
            this.source = source;
        }

        /// <summary>The station address of the destination slave.</summary>
        public uint DstAddress { get; set; }

        /// <summary>The station address of the destination slave, the same as DstAddress.</summary>
        public uint Address
        {
            get { return this.DstAddress; }
            set { this.DstAddress = value; }
        }

        /// <summary>The station address of the source slave as an imported link names it.</summary>
        public uint SrcAddress { get; set; }

        /// <summary>Bit offset of the copied data in the source slave's process data.</summary>
        public uint SrcBitOffset { get; set; }

        /// <summary>Bit offset the data is copied to in the destination slave's process data.</summary>
        public uint DstBitOffset { get; set; }

        /// <summary>Number of bits copied.</summary>
        public uint BitSize { get; set; }

        /// <summary>The PDO (and entry) the data is copied from; null for a link by offsets.</summary>
        public SyvoLioDeviceSlaveToSlave.PdoInfo Pdo { get; set; }

        /// <summary>The PDO (and entry) the data is copied to; null for a link by offsets.</summary>
        public SyvoLioDeviceSlaveToSlave.PdoInfo DstPdo { get; set; }

        /// <summary>The copy is done inside the cyclic frame instead of by the master.</summary>
        public bool InCycle { get; set; }

        /// <summary>The destination is only read, the link writes nothing back.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>The data is copied bit by bit instead of byte-wise.</summary>
        public bool IsBitwise { get; set; }

        /// <summary>The cyclic task the copy belongs to.</summary>
        public uint Offset { get; set; }

        public SyvoLioDeviceSlaveToSlave.PdoInfo Source
        {
            get { return this.Pdo; }
        }

        public SyvoLioDeviceSlaveToSlave.PdoInfo Destination
        {
            get { return this.DstPdo; }
        }

        public uint SourceOffset
        {
            get { return this.SrcBitOffset; }
        }

        public uint DestinationOffset
        {
            get { return this.DstBitOffset; }
        }

        public uint Length
        {
            get { return this.BitSize; }
        }

        /// <summary>The source slave.</summary>
        public LayoutItem A()
        {
            return this.source;
        }

        /// <summary>The station address of the destination slave.</summary>
        public uint a()
        {
            return this.DstAddress;
        }

        /// <summary>The source bit offset.</summary>
        public uint B()
        {
            return this.SrcBitOffset;
        }

        /// <summary>The destination bit offset.</summary>
        public uint b()
        {
            return this.DstBitOffset;
        }

        /// <summary>The source PDO information.</summary>
        public SyvoLioDeviceSlaveToSlave.PdoInfo C()
        {
            return this.Pdo;
        }

        /// <summary>The destination PDO information.</summary>
        public SyvoLioDeviceSlaveToSlave.PdoInfo c()
        {
            return this.DstPdo;
        }

        /// <summary>The number of bits copied.</summary>
        public uint D()
        {
            return this.BitSize;
        }

        /// <summary>True when the copy is done inside the cyclic frame.</summary>
        public bool E()
        {
            return this.InCycle;
        }

        /// <summary>The station address of the slave whose PDO the link points at (the destination).</summary>
        public uint GetSlaveId()
        {
            return this.DstAddress;
        }

        /// <summary>The PDO the link points at in the destination slave.</summary>
        public SyvoLioDeviceSlaveToSlave.PdoInfo GetPdoRef()
        {
            return this.DstPdo;
        }

        /// <summary>The PDO entry the link points at in the destination slave.</summary>
        public SyvoLioDeviceSlaveToSlave.PdoInfo GetEntryRef()
        {
            return this.DstPdo;
        }

        public void SetSlaveAddress(uint address)
        {
            this.SrcAddress = address;
        }

        public void SetTargetAddress(uint address)
        {
            this.DstAddress = address;
        }

        public void SetTargetOffset(uint bitOffset)
        {
            this.DstBitOffset = bitOffset;
        }

        public void SetSize(uint bitSize)
        {
            this.BitSize = bitSize;
        }
    }
}
