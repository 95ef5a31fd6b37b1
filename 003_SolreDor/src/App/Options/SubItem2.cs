/*
 * Holds one sub-item of a complex data type: its subindex, name, type name, bit position and size,
 * and optional flags. It keeps a reference back to the ComplexDataType that owns it.
 * ComplexDataType creates one per ESI sub-item, calls Load on it, and stores it in its SubItems
 * dictionary.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using App.Configuration;
using App.Strings;

namespace App.Options
{
    internal class SubItem2
    {
        global::Configuration.ComplexDataType _parent;
        /// <summary>
        /// Nullable because an ESI sub-item may carry no subindex.
        /// </summary>
        uint? _subindex;
        string _name;
        /// <summary>
        /// Load does not set this, so it stays null until other code assigns it.
        /// </summary>
        DataTypeBase _dataType;
        string _typeName;
        /// <summary>
        /// Taken straight from the element's BitOffs; the code does no check of offset plus size
        /// against the parent type.
        /// </summary>
        uint _bitOffset;
        uint _bitSize;
        /// <summary>
        /// Stays null unless the ESI element has a flags child.
        /// </summary>
        SubItemFlags _flags;
        /// <summary>
        /// Load never writes this; only callers set it.
        /// </summary>
        byte[] _rawValue;

        public global::Configuration.ComplexDataType Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
        
        public uint? SubIndex
        {
            get { return _subindex; }
            set { _subindex = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public DataTypeBase DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }

        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }

        public uint BitOffset
        {
            get { return _bitOffset; }
            set { _bitOffset = value; }
        }

        public uint BitSize
        {
            get { return _bitSize; }
            set { _bitSize = value; }
        }

        public SubItemFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public byte[] RawValue
        {
            get { return _rawValue; }
            set { _rawValue = value; }
        }

        /// <summary>
        /// Stores only the parent. Every other member stays at its default until Load or a setter
        /// runs.
        /// </summary>
        public SubItem2(global::Configuration.ComplexDataType parent)
        {
            Parent = parent;
        }

        public override string ToString()
        {
            return Name;
        }

        public void Load(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoOdDataTypeSubItem esiInfoOdDataTypeSubItem)
        {
            // When AssertArgument returns true for missing arguments, Load returns and changes
            // nothing.
            if (DraneZa.Logger.InternalError.AssertArgument(info != null && esiInfoOdDataTypeSubItem != null, StringTable.GetString1539()))
                return;

            SubIndex = esiInfoOdDataTypeSubItem.SubIndex;
            Name = esiInfoOdDataTypeSubItem.Name;
            TypeName = esiInfoOdDataTypeSubItem.TypeName;
            BitSize = esiInfoOdDataTypeSubItem.BitSize;
            BitOffset = esiInfoOdDataTypeSubItem.BitOffs;

            // A new SubItemFlags is made only when flags are present. An earlier Flags value is
            // otherwise left as it was, not cleared.
            if (esiInfoOdDataTypeSubItem.Flags != null) {
                Flags = new SubItemFlags();
                Flags.Load(info, esiInfoOdDataTypeSubItem.Flags);
            }
        }
    }
}
