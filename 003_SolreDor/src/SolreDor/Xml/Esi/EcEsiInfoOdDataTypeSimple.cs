namespace SolreDor.Xml.Esi
{
    #region InfoOd::EcEsiInfoOdDataTypeSimple

    /// <summary>
    /// Simple (Object) Data Type.
    /// </summary>
    /// <remarks>
    /// Corresponds to xml element "Type" of OD (if in global datatypes) excluding
    /// the element "Name".
    /// </remarks>
    public class EcEsiInfoOdDataTypeSimple : EcEsiInfoOdDataType
    {
        #region Life Cycle

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="od">Parent.</param>
        public EcEsiInfoOdDataTypeSimple( EcEsiInfoOd od )
            : base( od )
        {}
        #endregion

        #region Internal Methods

        /// <summary>
        /// Read data.
        /// </summary>
        /// <param name="serInfo">Data for serialization</param>
        /// <param name="dataType">Deserialize XML data here.</param>
        /// <param name="node">Input Navigator</param>
        internal static void DeserializeCommon( EcEsiSerializationInfo serInfo, EcEsiInfoOdDataType dataType, System.Xml.XPath.XPathNavigator node )
        {
            // Check input arguments
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && dataType != null && node != null, App.Strings.StringTable.GetString2102()) == true)
            {
                return;
            }

            // Required elements

            System.Xml.XPath.XPathNavigator nameNavigator = node.SelectSingleNode( App.Strings.StringTable.GetString909() );
            if (nameNavigator != null)
            {
                dataType.Name = nameNavigator.Value;
            }
            else
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Missing data type name");
            }

            System.Xml.XPath.XPathNavigator bitSizeNavigator = node.SelectSingleNode( App.Strings.StringTable.GetString1181() );
            dataType.BitSize = EcXmlUtility.ParseUint( serInfo, bitSizeNavigator );
            
            System.Xml.XPath.XPathNodeIterator popProperIt = node.Select( App.Strings.StringTable.GetString1809() );
            dataType.Properties = EcEsiSerializeableList<EcEsiInfoOdProperty>.DeserializeXml( serInfo, popProperIt );
        }

        #endregion

        #region IEcEsiSerializeable members
        /// <summary>
        /// Deserialize XML data.
        /// </summary>
        /// <remarks>
        /// The function retrieves data from a XML navigator as the specified type
        /// </remarks>
        /// <param name="serInfo">Serialization Information: Important/required root element missing/invalid.</param>
        /// <param name="node">XML Node</param>
        /// <returns>Flag indicating the success of the function.</returns>
        public override bool DeserializeXml(EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node)
        {
            // Check input arguments
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1806()))
            {
                return false;
            }

            DeserializeCommon( serInfo, this, node );

            return true;
        }

        /// <summary>
        /// Serialize XML data.
        /// </summary>
        /// <remarks>
        /// The function serialized the data object to an esi file.
        /// </remarks>
        /// <param name="writer">XmlWriter to write to.</param>
        public override void SerializeXml(System.Xml.XmlWriter writer)
        {
            // Check input arguments.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, App.Strings.StringTable.GetString2171()))
            {
                return;
            }

            writer.WriteStartElement(App.Strings.StringTable.GetString981());
            {
                writer.WriteElementString(App.Strings.StringTable.GetString909(), this.Name);
                writer.WriteElementString(App.Strings.StringTable.GetString1181(), this.BitSize.ToString());

                // Write all properties
                EcEsiSerializeableList<EcEsiInfoOdProperty>.SerializeXml( writer, this.Properties, App.Strings.StringTable.GetString1811() );
            }
            writer.WriteEndElement();

        }
        #endregion
    }
    #endregion
}
