/*
 * Holds a versioned, serializable list of name/value features and finds a feature by its name.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    /// <summary>
    /// Class of oem data file.
    /// </summary>
    [System.Serializable]
    public class OemDat
    {
        #region Feature
        /// <summary>
        /// Dynamic feature.
        /// </summary>
        [System.Serializable]
        public class Feature
        {
            /// <summary>
            /// The name of feature.
            /// </summary>
            public string Name;

            /// <summary>
            /// The value of feature.
            /// </summary>
            public string Value;
        }
        #endregion

        /// <summary>
        /// Version of this data file.
        /// </summary>
        public const uint CurrentVersion = 2;

        /// <summary>
        /// Version of this data file.
        /// </summary>
        public uint Version;

        /// <summary>
        /// List of feature.
        /// </summary>
        public List<Feature> Features { get; set; }
       
        // Constructor
        public OemDat()
        {
            // Only Features is set up; Version stays 0 until assigned, and CurrentVersion is not
            // copied into it.
            this.Features = new List<Feature>();
        }

        internal Feature FindFeature(string name)
        {
            // Returns the first feature whose Name matches exactly under case-sensitive ordinal
            // comparison, or null if none does. A feature with a null Name throws
            // NullReferenceException when reached.
            return this.Features.FirstOrDefault(f => f.Name.Equals(name));
        }
    }
}
