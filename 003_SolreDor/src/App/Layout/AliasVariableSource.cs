using System;
using SolreDor;
using SolreDor.Xml.Esi;

namespace App.Layout
{
    /// <summary>
    /// An alias variable of a slave: a named bit range inside a PDO entry (PDO index, entry index
    /// and subindex), with its data type name, bit length, bit offset inside the entry and
    /// direction. IsSecondary marks an output; IsRelativeOffset says that the offset counts from
    /// the entry rather than from the process image.
    /// </summary>
    internal class AliasVariableSource
    {
        public uint PdoIndex { get; set; }
        public uint PdoEntryIndex { get; set; }
        public uint PdoEntrySubIndex { get; set; }
        /// <summary>Bit offset of the alias.</summary>
        public uint SourcePdoEntrySubIndex { get; set; }
        public uint BitLength { get; set; }
        public string Name { get; set; }
        /// <summary>Data type name of the alias.</summary>
        public string Comment { get; set; }
        /// <summary>The alias lies in an output PDO.</summary>
        public bool IsSecondary { get; set; }
        public bool IsRelativeOffset { get; set; }

        public bool IsInput
        {
            get { return !this.IsSecondary; }
            set { this.IsSecondary = !value; }
        }

        public uint A() { return this.PdoIndex; }
        public void A(uint pdoIndex) { this.PdoIndex = pdoIndex; }
        public uint a() { return this.PdoEntryIndex; }
        public void a(uint pdoEntryIndex) { this.PdoEntryIndex = pdoEntryIndex; }
        public uint B() { return this.PdoEntrySubIndex; }
        public void B(uint pdoEntrySubIndex) { this.PdoEntrySubIndex = pdoEntrySubIndex; }
        public string b() { return this.Comment; }
        public void b(uint offset) { this.SourcePdoEntrySubIndex = offset; }
        public uint C() { return this.SourcePdoEntrySubIndex; }
        public void C(uint bitLength) { this.BitLength = bitLength; }
        public uint c() { return this.BitLength; }
        public string D() { return this.Name; }
        public void a(string name) { this.Name = name; }
        public void A(string dataTypeName) { this.Comment = dataTypeName; }
        public bool d() { return this.IsSecondary; }
        public void A(bool isOutput) { this.IsSecondary = isOutput; }
        public bool E() { return this.IsRelativeOffset; }
        public void a(bool isRelativeOffset) { this.IsRelativeOffset = isRelativeOffset; }
    }
}
