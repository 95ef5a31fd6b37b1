using System.Xml.Schema;
using System.ComponentModel;
using App.Strings;

namespace App.Options
{
    class TypeDescriptor {
        string _name;
        FilterKind _context;
        bool? _signed;
        string _group;
        string _shortName;
        bool _readWriteAccessEnabled;
        bool _bitDataTypeMapping;
        uint _width;
        uint? _maxSize;
        uint _offset;
        string _unit;
        bool? _isDefault;
        string _format;
        bool? _isVisible;
        string _category;
        bool _isReserved;
        string _remarks;

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public FilterKind Context {
            get { return _context; }
            set { _context = value; }
        }

        public bool? Signed {
            get { return _signed; }
            set { _signed = value; }
        }

        public string Group {
            get { return _group; }
            set { _group = value; }
        }

        public string ShortName {
            get { return _shortName; }
            set { _shortName = value; }
        }

        public bool ReadWriteAccessEnabled {
            get { return _readWriteAccessEnabled; }
            set { _readWriteAccessEnabled = value; }
        }

        public bool BitDataTypeMapping {
            get { return _bitDataTypeMapping; }
            set { _bitDataTypeMapping = value; }
        }

        public uint Width {
            get { return _width; }
            set { _width = value; }
        }

        public uint? MaxSize {
            get { return _maxSize; }
            set { _maxSize = value; }
        }

        public uint Offset {
            get { return _offset; }
            set { _offset = value; }
        }

        public string Unit {
            get { return _unit; }
            set { _unit = value; }
        }

        public bool? IsDefault {
            get { return _isDefault; }
            set { _isDefault = value; }
        }

        public string Format {
            get { return _format; }
            set { _format = value; }
        }

        public bool? IsVisible {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        public string Category {
            get { return _category; }
            set { _category = value; }
        }

        public bool IsReserved {
            get { return _isReserved; }
            set { _isReserved = value; }
        }

        public string Remarks {
            get { return _remarks; }
            set { _remarks = value; }
        }

        /// <summary>
        /// The object index of the entry (Width) as the slot shifts and padding entries set it;
        /// PdoEntry2 hides it with the bit offset of the entry in its PDO.
        /// </summary>
        public uint BitOffset {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>The entry index moves with the slot of a modular device.</summary>
        public bool DependOnSlot {
            get { return _readWriteAccessEnabled; }
            set { _readWriteAccessEnabled = value; }
        }

        /// <summary>The entry index moves with the slot group of a modular device.</summary>
        public bool DependOnSlotGroup {
            get { return _bitDataTypeMapping; }
            set { _bitDataTypeMapping = value; }
        }

        /// <summary>The object index of the entry (Width).</summary>
        public uint d() {
            return _width;
        }

        /// <summary>The subindex of the entry, null when it has none (MaxSize).</summary>
        public uint? E() {
            return _maxSize;
        }

        /// <summary>The object index of the entry (Width).</summary>
        public uint GetEntryIndex() {
            return _width;
        }

        /// <summary>The subindex of the entry, null when it has none (MaxSize).</summary>
        public uint? GetSubIndex() {
            return _maxSize;
        }

        protected TypeDescriptor() {
        }

        public override string ToString() {
            return Group + StringTable.GetString271() + Offset + StringTable.GetString57();
        }
    }
}
