/*
 * Array data type: it records its base type name and one bounds entry per dimension. Load first
 * runs the shared DataTypeLoader step. Then, only for an ESI array element, it replaces the bounds
 * with one entry per declared dimension.
 */
namespace Configuration {
    using App.Configuration;
    using App.Options;
    using App.Strings;

    class ArrayDataType : DataTypeBase {
        string _baseTypeName;
        ArrayBoundsInfo[] _dimensions;

        public string BaseTypeName {
            get { return _baseTypeName; }
            set { _baseTypeName = value; }
        }

        /// <summary>
        /// Hides the base string Name with the dimension bounds. Code that uses a DataTypeBase
        /// reference, such as ToString, still sees the string name.
        /// </summary>
        public new ArrayBoundsInfo[] Name {
            get { return _dimensions; }
            protected set { _dimensions = value; }
        }

        public ArrayDataType(OdMap parentNode)
            : base(parentNode) {
            // A new instance starts with one default dimension, so the bounds array is never empty
            // before Load.
            Name = new ArrayBoundsInfo[1];
            Name[0] = new ArrayBoundsInfo();
        }

        public override void Load(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoOdDataType odDataType) {
            if (DraneZa.Logger.InternalError.AssertArgument(info != null && odDataType != null, StringTable.GetString2103())) {
                return;
            }

            // The shared fields are loaded first, so they are filled even when the element turns
            // out not to be an array.
            DataTypeLoader.Load(info, this, odDataType);

            SolreDor.Xml.Esi.EcEsiInfoOdDataTypeArray arrayInfo = odDataType as SolreDor.Xml.Esi.EcEsiInfoOdDataTypeArray;
            // For a non-array element the default single dimension stays in place.
            if (arrayInfo == null) {
                return;
            }

            BaseTypeName = arrayInfo.BaseTypeName;
            // The default array is dropped. An element with 2 Dim entries yields 2 bounds, and one
            // with none yields an empty array.
            Name = new ArrayBoundsInfo[arrayInfo.Dim.Length];
            for (int i = 0; i < arrayInfo.Dim.Length; i++) {
                ArrayBoundsInfo bounds = new ArrayBoundsInfo();
                bounds.CopyArrayBounds(info, arrayInfo.Dim[i]);
                Name[i] = bounds;
            }
        }
    }
}
