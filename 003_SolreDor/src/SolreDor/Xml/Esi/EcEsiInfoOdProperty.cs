namespace SolreDor.Xml.Esi
{
    #region InfoOd::EcEsiInfoOdProperty

    /// <summary>
    /// Object Property.
    /// </summary>
    public class EcEsiInfoOdProperty : IEcEsiSerializeable
    {
        #region Properties

        /// <summary>
        /// Property name.
        /// </summary>
        public string Name					{ get; set; }

        /// <summary>
        /// Property value.
        /// </summary>
        public string Value					{ get; set; }

        /// <summary>
        /// Property description.
        /// </summary>
        public EcEsiText Desc				{ get; set; }
        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Decorate property.
        /// </summary>
        /// <returns>Property name.</returns>
        public override string ToString()
        {
            return this.Name;
        }
        #endregion

        #region IEcEsiSerializeable

        /// <summary>
        /// Deserialize XML data.
        /// </summary>
        /// <remarks>
        /// The function retrieves data from a XML navigator as the specified type
        /// </remarks>
        /// <param name="serInfo">Serialization Information: Important/required root element missing/invalid.</param>
        /// <param name="node">XML Node</param>
        /// <returns>Flag indicating the success of the function.</returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node)
        {
            // Check input arguments
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1538()))
            {
                return false;
            }

            // Read known child nodes.

            System.Xml.XPath.XPathNavigator nameNav = node.SelectSingleNode( App.Strings.StringTable.GetString909() );
            this.Name = nameNav.Value;

            System.Xml.XPath.XPathNavigator valueNav = node.SelectSingleNode( App.Strings.StringTable.GetString1019() );
            if ( null != valueNav )
            {	// Value is directly stored in the node. (Missing in the XSD but present in existing files).
                this.Value = valueNav.Value;
            }

            // Description is optional.
            this.Desc = EcXmlUtility.ParseMultiLangText( node, App.Strings.StringTable.GetString1719() );

            return true;
        }

        /// <summary>
        /// Serialize XML data.
        /// </summary>
        /// <remarks>
        /// The function serialized the data object to an esi file.
        /// </remarks>
        /// <param name="writer">XmlWriter to write to.</param>
        public void SerializeXml(System.Xml.XmlWriter writer)
        {
            // Check input parameters.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, App.Strings.StringTable.GetString963()))
            {
                return;
            }

            writer.WriteStartElement(App.Strings.StringTable.GetString1829());
            {
                writer.WriteElementString(	App.Strings.StringTable.GetString909(), this.Name);
                if (this.Value != null)
                {
                    writer.WriteElementString( App.Strings.StringTable.GetString1019(), this.Value );
                }
                if (this.Desc != null)
                {
                    writer.WriteElementString( App.Strings.StringTable.GetString1719(), this.Desc.Get( 1033 ) );
                }
            }
            writer.WriteEndElement();
        }
        #endregion
    }
    #endregion
}
