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

        public ItemFlags Clone() {
            return (ItemFlags)this.MemberwiseClone();
        }
    }
}
