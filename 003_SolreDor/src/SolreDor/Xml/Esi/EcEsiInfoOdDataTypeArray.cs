namespace SolreDor.Xml.Esi
{
    #region EcEsiInfoOdDataTypeArrayInfo

    /// <summary>
    /// Object Dictionary Array Data Type Dimension.
    /// </summary>
    public class EcEsiInfoOdDataTypeArrayInfo : IEcEsiSerializeable
    {
        #region IEcEsiSerializeable

        /// <summary>
        /// Start index of array.
        /// </summary>
        public uint LBound			{ get; set; }

        /// <summary>
        /// Size of array
        /// </summary>
        public uint Elements		{ get; set; }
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
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1540()))
            {
                return false;
            }

            // Required nodes
            System.Xml.XPath.XPathNavigator lboundNav = node.SelectSingleNode( App.Strings.StringTable.GetString1830() );
            this.LBound = EcXmlUtility.ParseUint( serInfo, lboundNav );
            System.Xml.XPath.XPathNavigator elementsNav = node.SelectSingleNode( App.Strings.StringTable.Text666() );
            this.Elements = EcXmlUtility.ParseUint( serInfo, elementsNav );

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

            writer.WriteStartElement(App.Strings.StringTable.GetString1798());
            {
                writer.WriteElementString(App.Strings.StringTable.GetString1830(), this.LBound.ToString());
                writer.WriteElementString(App.Strings.StringTable.Text666(), this.Elements.ToString());
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    #endregion

    #region InfoOd::EcEsiInfoOdDataTypeArray

    /// <summary>
    /// Array Data Type.
    /// </summary>
    /// <remarks>
    /// Corresponds to xml tag "ArrayInfo" of OD (if in global datatypes) excluding
    /// the element "Name".
    /// </remarks>
    public class EcEsiInfoOdDataTypeArray : EcEsiInfoOdDataType
    {
        #region Properties

        /// <summary>
        /// Type name.
        /// </summary>
        public string BaseTypeName							{ get; set; }

        /// <summary>
        /// List of dimensions.
        /// </summary>
        public EcEsiInfoOdDataTypeArrayInfo[] Dim			{ get; protected set; }
        #endregion

        #region Life Cycle
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="od">Parent.</param>
        public EcEsiInfoOdDataTypeArray( EcEsiInfoOd od )
            : base( od )
        {
            Dim = new EcEsiInfoOdDataTypeArrayInfo[1];
            this.Dim[0] = new EcEsiInfoOdDataTypeArrayInfo();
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
        public override bool DeserializeXml(EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node)
        {
            // Check input arguments
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1806()))
            {
                return false;
            }

            EcEsiInfoOdDataTypeSimple.DeserializeCommon( serInfo, this, node );

            System.Xml.XPath.XPathNavigator baseNav = node.SelectSingleNode( App.Strings.StringTable.GetString2172() );
            if ( null == baseNav )
            {
                EcXmlUtility.ReportEsiError(serInfo, node, string.Format( App.Strings.StringTable.GetString2173(), this.Name ) );
                return false;
            }
            this.BaseTypeName = baseNav.Value;

            // Array info (can be multidiemnsional).
            System.Xml.XPath.XPathNodeIterator arrayInfoNavIt = node.Select( App.Strings.StringTable.GetString1798() );
            this.Dim = new EcEsiInfoOdDataTypeArrayInfo[arrayInfoNavIt.Count];
            int count = 0;
            while ( arrayInfoNavIt.MoveNext() )
            {
                EcEsiInfoOdDataTypeArrayInfo info = new EcEsiInfoOdDataTypeArrayInfo();
                info.DeserializeXml( serInfo, arrayInfoNavIt.Current );
                this.Dim[count] = info;
                ++count;
            }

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
            // Check input parameter.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, App.Strings.StringTable.GetString963()))
            {
                return;
            }

            writer.WriteStartElement(App.Strings.StringTable.GetString981());
            {
                writer.WriteElementString(App.Strings.StringTable.GetString909(), this.Name);
                if ( this.BaseTypeName != null )
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString2172(), this.BaseTypeName );
                }
                writer.WriteElementString(App.Strings.StringTable.GetString1181(), this.BitSize.ToString());

                if ( this.Dim != null )
                {
                    // Write all info structs.
                    foreach ( EcEsiInfoOdDataTypeArrayInfo  i in this.Dim )
                    {
                        i.SerializeXml( writer );
                    }
                }

                // Write all properties
                EcEsiSerializeableList<EcEsiInfoOdProperty>.SerializeXml( writer, this.Properties, App.Strings.StringTable.GetString1811() );
            }
            writer.WriteEndElement();
        }
        #endregion
    }
    #endregion
}
