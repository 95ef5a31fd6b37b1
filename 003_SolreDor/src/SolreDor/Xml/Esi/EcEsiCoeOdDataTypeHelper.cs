using System;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Data type names of the CoE object dictionary. The names are those of the ESI object
    /// dictionary (<see cref="EcEsiOdDataTypeHelper"/>); both enums name their types alike.
    /// </summary>
    internal static class EcEsiCoeOdDataTypeHelper
    {
        /// <summary>
        /// The data type of an ESI data type name; EUnknown if the name is unknown or the type has
        /// no CoE counterpart.
        /// </summary>
        public static EcEsiCoeOdDataType Parse(this EcEsiCoeOdDataType input, string dtString)
        {
            EcEsiOdDataType odType = default(EcEsiOdDataType).Parse(dtString);
            EcEsiCoeOdDataType coeType;
            if (Enum.TryParse(odType.ToString(), false, out coeType) && Enum.IsDefined(typeof(EcEsiCoeOdDataType), coeType))
            {
                return coeType;
            }
            return EcEsiCoeOdDataType.EUnknown;
        }
    }
}
