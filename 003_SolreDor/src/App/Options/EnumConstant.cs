/*
 * Holds one named enum constant: its display text and its integer value. Load reads both from a
 * parsed ESI enum-constant element.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using App.Strings;

namespace App.Options
{
    class EnumConstant
    {
        public string Text;

        public int Value;
        
        public override string ToString()
        {
            return Text;
        }

        public void Load(SolreDor.EcSerializationInfo info, SolreDor.Xml.Esi.EcEsiInfoOdDataTypeEnumConstant esiInfoOdDataTypeEnumConstant)
        {
            // When AssertArgument returns true for missing arguments, Load returns at once and
            // Text and Value keep their earlier values.
            if (DraneZa.Logger.InternalError.AssertArgument(info != null && esiInfoOdDataTypeEnumConstant != null, StringTable.GetString1544()))
                return;
            
            // The text is resolved through EcEsiText.Get with the serialization info, not copied
            // straight from the element.
            Text = SolreDor.Xml.Esi.EcEsiText.Get(info, esiInfoOdDataTypeEnumConstant.Text);
            Value = esiInfoOdDataTypeEnumConstant.Enum;
        }
    }
}
