/*
 * Abstract base for object-dictionary data types that belong to an OdMap. A subclass is built with
 * its owning map, and its Load override fills it from a parsed ESI data-type element. Name and
 * Index are plain settable values, and Items starts as an empty list.
 */
namespace App.Options {
    using System;
    using System.Collections.Generic;
    using App.Configuration;
    using App.Strings;

    abstract class DataTypeBase {
        OdMap _parent;
        string _name;
        uint _index;
        List<DataTypeItem> _items;

        public OdMap Parent {
            get { return _parent; }
            set { _parent = value; }
        }

        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        public uint Index {
            get { return _index; }
            set { _index = value; }
        }

        public List<DataTypeItem> Items {
            get { return _items; }
            private set { _items = value; }
        }

        /// <summary>
        /// When AssertArgument returns true for a missing parent, the constructor throws, so every
        /// instance has a parent and a non-null Items list.
        /// </summary>
        protected DataTypeBase(OdMap parentNode) {
            if (DraneZa.Logger.InternalError.AssertArgument(parentNode != null, StringTable.GetString1542())) {
                throw new ArgumentNullException(StringTable.GetString1543());
            }

            Parent = parentNode;
            Items = new List<DataTypeItem>();
        }

        /// <summary>
        /// This binds to the base string Name, even in subclasses that hide Name with a member of
        /// another type.
        /// </summary>
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Does nothing here; subclasses override it to read their own kind of ESI element.
        /// </summary>
        public virtual void Load(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoOdDataType odDataType) {
        }
    }
}
