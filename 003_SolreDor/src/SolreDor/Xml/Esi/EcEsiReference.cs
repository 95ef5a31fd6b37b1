/*
 * Links an XML node, the object dictionary read from it and its file name; ToString returns the
 * file name.
 */
using System.Xml.XPath;

namespace SolreDor.Xml.Esi
{
    public class EcEsiReference
    {
        public XPathNavigator XmlNode;
	    public EcEsiInfoOd EdsOd;
	    public string Filename;

        /// <summary>
        /// Return ESI file 
        /// </summary>
        /// <returns></returns>
	    public override string ToString()
        {
            return this.Filename;
        }
    }
}
