/*
 * Enumeration descriptions attached to dictionary objects. Each constant pairs display text with
 * an integer, and the descriptor keeps them in the order added.
 */
using System;
using System.Collections.Generic;

#region Using directives


#endregion Using directives



namespace SolreDor.Xml.Esi
{
    /// <summary>
    ///   Describes an enumeration value.
    /// </summary>
    public class EcEsiSoeOdEnumConstant
    {
        // Name of this enumeration item.
        public string Name { get; set; }


        // Value of this enumeration item.
        public Int32 Value { get; set; }

        public override string ToString()
        {
            // Lists that show constants display their text.
            return Name;
        }
    }

    public class EcEsiSoeOdEnumDtor
    {
        public List<EcEsiSoeOdEnumConstant> Constants { get; set; }

        public EcEsiSoeOdEnumDtor()
        {
            // Starts empty so callers can Add without a null check.
            Constants = new List<EcEsiSoeOdEnumConstant>();
        }
    }
}
