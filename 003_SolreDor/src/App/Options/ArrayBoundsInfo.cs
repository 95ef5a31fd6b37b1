using System;
using SolreDor;
using SolreDor.Xml.Esi;
using DraneZa;
using App.Strings;

namespace App.Options
{
    /// <summary>
    /// Holds the lower bound and the element count of an array data type.
    /// </summary>
    internal class ArrayBoundsInfo
    {
        #region Attributes

        /// <summary>
        /// Lower bound of the array.
        /// </summary>
        private uint lowerBound;

        /// <summary>
        /// Number of array elements.
        /// </summary>
        private uint elementCount;
        #endregion

        #region Properties

        /// <summary>
        /// Lower bound of the array.
        /// </summary>
        public uint LowerBound
        {
            get { return this.lowerBound; }
            set { this.lowerBound = value; }
        }

        /// <summary>
        /// Number of array elements.
        /// </summary>
        public uint ElementCount
        {
            get { return this.elementCount; }
            set { this.elementCount = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Übernimmt die untere Grenze und die Elementanzahl aus der Array-Beschreibung.
        /// </summary>
        /// <param name="serializationInfo">Serialisierungskontext.</param>
        /// <param name="arrayInfo">Array-Beschreibung des Datentyps.</param>
        public void CopyArrayBounds(EcSerializationInfo serializationInfo, EcEsiInfoOdDataTypeArrayInfo arrayInfo)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serializationInfo != null && arrayInfo != null, StringTable.oQ())) return;

            this.LowerBound = arrayInfo.LBound;
            this.ElementCount = arrayInfo.Elements;
        }

        #endregion
    }
}
