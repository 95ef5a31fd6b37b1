using System.Collections.Generic;

namespace SolreDor
{
    /// <summary>
    /// Represents an enum definition for a certain entry in the object dictionary
    /// </summary>
    public class SyvoLioCoeOdEnumDtor
    {
        /// <summary>
        /// Gets or sets the list with the interpretable values for certain enum values
        /// </summary>
        public List<SyvoLioCoeOdEnumConstant> Constants { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioCoeOdEnumDtor"/> class.
        /// </summary>
        public SyvoLioCoeOdEnumDtor()
        {
            Constants = new List<SyvoLioCoeOdEnumConstant>();
        }
    }
}
