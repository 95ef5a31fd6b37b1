namespace SolreDor.Xml.Esi
{
    #region EcEsiInfoOdSubItem

    /// <summary>
    /// Object Dictionary SubItem.
    /// </summary>
    /// <remarks>
    /// Corresponds to xml tag "SubItem" of an (SubOD) Object.
    /// </remarks>
    public class EcEsiInfoOdSubItem : IEcEsiSerializeable
    {
        #region Properties

        /// <summary>
        /// Parent.
        /// </summary>
        public EcEsiInfoOdObjectInfo Parent			{ get; private set; }

        /// <summary>
        /// Subitem name.
        /// </summary>
        public string Name							{ get; set; }

        /// <summary>
        /// Subitem info.
        /// </summary>
        public EcEsiInfoOdObjectInfo Info			{ get; set; }
        #endregion

        #region Life Cycle
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Object info.</param>
        public EcEsiInfoOdSubItem( EcEsiInfoOdObjectInfo parent )
        {
            this.Parent = parent;
        }
        #endregion

        #region IEcEsiSerializeable Members

        /// <summary>
        /// Deserialize Xml data.
        /// </summary>
        /// <param name="serInfo">Serialization context.</param>
        /// <param name="node">Node to parse.</param>
        /// <returns>Flag indicating success.</returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1806()))
            {
                return false;
            }

            // Read known child nodes. 

            System.Xml.XPath.XPathNavigator nameNav = node.SelectSingleNode( App.Strings.StringTable.GetString909() );
            this.Name = nameNav.Value;

            System.Xml.XPath.XPathNavigator infoNav = node.SelectSingleNode( App.Strings.StringTable.GetString926() );
            this.Info = new EcEsiInfoOdObjectInfo();
            this.Info.DeserializeXml( serInfo, infoNav );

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

            writer.WriteStartElement(App.Strings.StringTable.GetString1800());
            {
                writer.WriteElementString(App.Strings.StringTable.GetString909(), this.Name );
                if (this.Info != null)
                {
                    this.Info.SerializeXml( writer );
                }
            }
            writer.WriteEndElement();
        }
        #endregion
    }
    #endregion
}
