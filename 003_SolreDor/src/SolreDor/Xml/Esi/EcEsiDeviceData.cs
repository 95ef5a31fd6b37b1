/*
 * Groups three lists of file references with a navigator node for the device. It looks up object
 * dictionary and diagnostic references by file name without regard to case.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Device reference and object dictionary data.
    /// </summary>
    public class EcEsiDeviceData
    {
        public List<EcEsiReference> ModulesReferences { get; private set; }
        public List<EcEsiReference> ObjectDictionaryReferences { get; private set; }
        public List<EcEsiReference> DiagFileReferences { get; private set; }
        public XPathNavigator DeviceNode;

        /// <summary>
        /// All three lists start empty. Their setters are private, so callers fill the existing
        /// instances rather than replacing them.
        /// </summary>
        public EcEsiDeviceData()
        {
            ModulesReferences = new List<EcEsiReference>();
            ObjectDictionaryReferences = new List<EcEsiReference>();
            DiagFileReferences = new List<EcEsiReference>();
        }

        /// <summary>
        /// Returns the first entry whose Filename matches with an ordinal, case-insensitive
        /// comparison, or null when none does. For example, "Dev.XML" finds an entry named
        /// "dev.xml".
        /// </summary>
        public EcEsiReference LookupObjectDictionaryReference( string reference )
        {
            return ObjectDictionaryReferences.FirstOrDefault( c => c.Filename.Equals( reference, System.StringComparison.OrdinalIgnoreCase ) );
        }

        public EcEsiReference LookupDiagFileReference( string reference )
        {
            return DiagFileReferences.FirstOrDefault( c => c.Filename.Equals( reference, System.StringComparison.OrdinalIgnoreCase ) );
        }
    }
}
