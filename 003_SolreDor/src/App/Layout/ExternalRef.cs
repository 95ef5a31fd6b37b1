using System;
using DraneZa;
using EniExport;

namespace App.Layout
{
    /// <summary>
    /// A trace variable (Info; BuildNumber is its bit size) placed in the process image at the
    /// bit Offset.
    /// </summary>
    internal class ExternalRef
    {
        public ExternalRef(VersionInfo info)
        {
            this.Info = info;
        }
        public VersionInfo GetTarget()
        {
            return this.Info;
        }
        public VersionInfo Info { get; set; }
        public uint Offset { get; set; }
        public void SetOffset(uint offset)
        {
            this.Offset = offset;
        }
    }
}
