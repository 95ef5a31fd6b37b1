/*
 * One converted dictionary object: index, name, bit size, SoE type index, optional enum constants
 * and a value holder created with it. GenerateIndexToWrite renders the index as text split into a
 * flag bit, a 3-bit field and a 12-bit number.
 */
#region Using directives

using System;

#endregion Using directives

namespace SolreDor.Xml.Esi
{
    /// <summary>
    ///   Represents a single object in an object dictionary.
    /// </summary>
    public class EcEsiSoeOdObject
    {
         internal EcEsiSoeOd Od { get; set; }

        // A key for entries in an object dictionary.
        public uint  Index {get; set; }

         public string GenerateIndexToWrite()
         {
             //  type change 
             //  index = 0000 X 000 0000 0000
             //                |     |
             //              flag    subIndex

             uint nextBit = Index & 0x8000;
             // Example: Index 0x1005 gives flag 0, field 1 and 0x005, written "#x1:0005". Index
             // 0x8123 gives "0:0123", without the prefix.
             uint subIndex = (Index & 0x7000)>>12;
             uint currentBit = Index & 0x0FFF;
             string indexToWrite = string.Format("{0}{1}:{2:X4}", nextBit == 0 ? "#x" : "", subIndex, currentBit);
             return indexToWrite;
         }
        // Name of the object.
        public string Name {get; set; }        

        public uint SoEDataTypeIdx {get; set; }

        public EcEsiSoeOdEnumDtor SoeOdEnumDescription {get; set; }

        public EcEsiSoeOdValue Value {get; set; }


        /// <summary>
        ///  Size in bits for this object entry
        /// </summary>
        public uint BitSize { get; set; }

        public EcEsiSoeOdObject(EcEsiSoeOd od)
        {
            Od = od;
            // Value is never null after construction, so the creator can set Type and RawValue
            // directly.
            Value = new EcEsiSoeOdValue();
        }
    }



}
