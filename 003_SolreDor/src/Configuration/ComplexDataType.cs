/*
 * Complex (structured) data type. It keeps its members as SubItem2 objects in a SubItemDictionary,
 * keyed the same way as the ESI element's sub-items. Load runs the shared DataTypeLoader step
 * first and then builds the sub-items, each pointing back at this instance.
 */
namespace Configuration {
    using System.Collections.Generic;
    using App.Configuration;
    using App.Options;
    using App.Strings;

    class ComplexDataType : DataTypeBase {
        SubItemDictionary _subItems;

        public SubItemDictionary SubItems {
            get { return _subItems; }
            private set { _subItems = value; }
        }

        public ComplexDataType(OdMap parentNode)
            : base(parentNode) {
            // Created empty here, so SubItems is never null.
            SubItems = new SubItemDictionary();
        }

        public override void Load(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoOdDataType odDataType) {
            if (DraneZa.Logger.InternalError.AssertArgument(info != null && odDataType != null, StringTable.GetString2103())) {
                return;
            }

            DataTypeLoader.Load(info, this, odDataType);

            SolreDor.Xml.Esi.EcEsiInfoOdDataTypeComplex complexInfo = odDataType as SolreDor.Xml.Esi.EcEsiInfoOdDataTypeComplex;
            // For a non-complex element only the shared fields are loaded and SubItems stays as it
            // was.
            if (complexInfo == null) {
                return;
            }

            foreach (KeyValuePair<uint, SolreDor.Xml.Esi.EcEsiInfoOdDataTypeSubItem> entry in complexInfo.SubItems) {
                SubItem2 subItem = new SubItem2(this);
                subItem.Load(info, entry.Value);
                // Add throws on a key already present. The source keys are unique within one
                // element, but a second Load on the same instance would hit the keys from the
                // first.
                SubItems.Add(entry.Key, subItem);
            }
        }
    }
}
