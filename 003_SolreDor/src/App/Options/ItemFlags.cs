using System.Xml.Schema;

namespace App.Options
{
    class ItemFlags {
        uint _bitSize;
        bool _mayRead;
        bool _isWritable;

        public uint BitSize {
            get { return _bitSize; }
            set { _bitSize = value; }
        }

        public bool MayRead {
            get { return _mayRead; }
            set { _mayRead = value; }
        }

        public bool IsWritable {
            get { return _isWritable; }
            set { _isWritable = value; }
        }

        /// <summary>The index of the excluded PDO (BitSize).</summary>
        public uint Index {
            get { return _bitSize; }
            set { _bitSize = value; }
        }

        /// <summary>The excluded index moves with the slot of a modular device (MayRead).</summary>
        public bool DependOnSlot {
            get { return _mayRead; }
            set { _mayRead = value; }
        }

        /// <summary>The excluded index moves with the slot group (IsWritable).</summary>
        public bool DependOnSlotGroup {
            get { return _isWritable; }
            set { _isWritable = value; }
        }

        public ItemFlags Clone() {
            return (ItemFlags)this.MemberwiseClone();
        }
    }
}
