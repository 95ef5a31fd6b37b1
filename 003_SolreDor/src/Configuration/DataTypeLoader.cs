using App.Options;
using SolreDor;
using SolreDor.Xml.Esi;

namespace Configuration
{
    /// <summary>
    /// Loads the part every object dictionary data type shares: the name, the bit size (kept in
    /// Index) and the properties of the description.
    /// </summary>
    internal static class DataTypeLoader
    {
        public static void Load(EcSerializationInfo info, DataTypeBase dataType, EcEsiInfoOdDataType odDataType)
        {
            dataType.Name = odDataType.Name;
            dataType.Index = odDataType.BitSize;
            dataType.Items.Clear();
            if (odDataType.Properties == null)
            {
                return;
            }

            foreach (EcEsiInfoOdProperty property in odDataType.Properties)
            {
                DataTypeItem item = new DataTypeItem();
                item.Name = property.Name;
                item.Value = property.Value;
                dataType.Items.Add(item);
            }
        }
    }
}
