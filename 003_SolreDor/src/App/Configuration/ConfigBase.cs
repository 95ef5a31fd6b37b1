/*
 * One copy info of a cyclic command: BitSize bits of the frame data at SrcBitOffs are copied to
 * DstBitOffs, for the copy link they were made for. The destination offset starts relative to the
 * destination slave's data and becomes absolute once resolved. The short names are the ones the
 * PDO mapper uses: A, a and dbi set the source offset, the destination offset and the size; a(),
 * dbi() and b() read the source offset, the destination offset and the size.
 */
using App.Layout;
using App.Strings;

namespace App.Configuration
{
    internal class ConfigBase
    {
        private CopyLinkEntry link;
        private uint srcBitOffs;
        private uint dstBitOffs;
        private uint bitSize;
        private bool resolved;

        /// <summary>The copy link the info was made for.</summary>
        public CopyLinkEntry A()
        {
            return this.link;
        }

        public void A(CopyLinkEntry value)
        {
            this.link = value;
        }

        /// <summary>Sets the source bit offset.</summary>
        public void A(uint value)
        {
            this.srcBitOffs = value;
        }

        /// <summary>Marks the offsets as resolved to absolute frame offsets.</summary>
        public void A(bool value)
        {
            this.resolved = value;
        }

        /// <summary>The source bit offset.</summary>
        public uint a()
        {
            return this.srcBitOffs;
        }

        /// <summary>Sets the destination bit offset.</summary>
        public void a(uint value)
        {
            this.dstBitOffs = value;
        }

        /// <summary>The number of bits copied.</summary>
        public uint b()
        {
            return this.bitSize;
        }

        /// <summary>True once the offsets were resolved.</summary>
        public bool C()
        {
            return this.resolved;
        }

        /// <summary>The destination bit offset.</summary>
        public uint dbi()
        {
            return this.dstBitOffs;
        }

        /// <summary>Sets the number of bits copied.</summary>
        public void dbi(uint value)
        {
            this.bitSize = value;
        }

        /// <summary>The source bit offset, as the report lists it.</summary>
        public uint GetAddress()
        {
            return this.srcBitOffs;
        }

        /// <summary>The number of bits copied, as the report lists it.</summary>
        public uint GetLength()
        {
            return this.bitSize;
        }

        /// <summary>The destination bit offset, as the report lists it.</summary>
        public uint GetValue()
        {
            return this.dstBitOffs;
        }

        /// <summary>The three values; equal copy infos give the same text.</summary>
        public override string ToString()
        {
            return string.Format(StringTable.GetString1463(), this.srcBitOffs, this.bitSize, this.dstBitOffs);
        }
    }
}
