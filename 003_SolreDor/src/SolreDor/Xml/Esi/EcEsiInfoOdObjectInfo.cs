namespace SolreDor.Xml.Esi
{
    #region EcEsiInfoOdObjectInfo

    /// <summary>
    /// Object info structure.
    /// </summary>
    /// <remarks>
    /// Corresponds to xml tag "Info" of an (SubOD) Object.
    /// </remarks>
    public class EcEsiInfoOdObjectInfo : IEcEsiSerializeable
    {
        #region Properties

        /// <summary>
        /// Default string.
        /// </summary>
        public string DefaultString							{ get; set; }

        /// <summary>
        /// Min data.
        /// </summary>
        public byte[] MinData								{ get; set; }
        
        /// <summary>
        /// Max data.
        /// </summary>
        public byte[] MaxData								{ get; set; }
        
        /// <summary>
        /// Default data.
        /// </summary>
        public byte[] DefaultData							{ get; set; }

        /// <summary>
        /// Min value.
        /// </summary>
        public ulong? MinValue								{ get; set; }

        /// <summary>
        /// Max value.
        /// </summary>
        public ulong? MaxValue								{ get; set; }

        /// <summary>
        /// Default value.
        /// </summary>
        public ulong? DefaultValue							{ get; set; }

        /// <summary>
        /// Subitems.
        /// </summary>
        /// <remarks>
        /// Corresponds to xml tag "SubItem" of a Object Info.
        /// </remarks>
        public System.Collections.Generic.List< EcEsiInfoOdSubItem > SubItems	{ get; private set; }

        /// <summary>
        /// Display name.
        /// </summary>
        public string DisplayName							{ get; set; }

        /// <summary>
        /// Unit string id.
        /// </summary>
        public uint ? Unit									{ get; set; }

        #endregion

        #region Life Cycle

        /// <summary>
        /// Constructor.
        /// </summary>
        public EcEsiInfoOdObjectInfo()
        {
            SubItems = new System.Collections.Generic.List<EcEsiInfoOdSubItem>( );
        }

        /// <summary>
        /// Copy of the info with its own subitem list.
        /// </summary>
        public EcEsiInfoOdObjectInfo Copy( )
        {
            EcEsiInfoOdObjectInfo copy = (EcEsiInfoOdObjectInfo)this.MemberwiseClone();
            copy.SubItems = new System.Collections.Generic.List<EcEsiInfoOdSubItem>( this.SubItems );
            return copy;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Read unsigned long of 64 bit (value, min/max) taking hex and signed values into account.
        /// 
        /// XML data may contain hex values with signess (sign comes first) or unsigned.
        /// 
        /// </summary>
        /// <param name="serInfo">Serialization Information</param>
        /// <param name="node">navigator to read from</param>
        /// <returns>Parsed value.</returns>
        private static ulong ReadMinMaxDefaultValueFromHexString( EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node )
        {
            if (DraneZa.Logger.InternalError.AssertArgument(node != null && null != node.Value, App.Strings.StringTable.GetString1812()))
            {
                return (ulong)long.MaxValue;
            }

            // A value with a leading sign prefix is read as a signed value.

            if (node.Value.Trim().StartsWith(App.Strings.StringTable.GetString265()))
            {
                return (ulong)EcXmlUtility.ParseHexInt64( node.Value, serInfo, node );
            }
            else
            {
                return EcXmlUtility.ParseHexUInt64( node.Value, serInfo, node );
            }
        }
        #endregion

        #region IEcEsiSerializeable Members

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
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1806()))
            {
                return false;
            }

            // Read known child nodes.

            System.Xml.XPath.XPathNavigator dataNav			= node.SelectSingleNode( App.Strings.StringTable.GetString1813() );
            System.Xml.XPath.XPathNavigator minDataNav		= node.SelectSingleNode( App.Strings.StringTable.GetString1814() );
            System.Xml.XPath.XPathNavigator maxDataNav		= node.SelectSingleNode( App.Strings.StringTable.GetString1815() );
            System.Xml.XPath.XPathNavigator defDataNav		= node.SelectSingleNode( App.Strings.StringTable.GetString1816() );
            System.Xml.XPath.XPathNavigator minValNav		= node.SelectSingleNode( App.Strings.StringTable.GetString1817() );
            System.Xml.XPath.XPathNavigator maxValNav		= node.SelectSingleNode( App.Strings.StringTable.GetString1818() );
            System.Xml.XPath.XPathNavigator defValNav		= node.SelectSingleNode( App.Strings.StringTable.GetString983() );
            System.Xml.XPath.XPathNavigator nameNav			= node.SelectSingleNode( App.Strings.StringTable.Text382() );
            System.Xml.XPath.XPathNavigator unitNav			= node.SelectSingleNode( App.Strings.StringTable.GetString1819() );
            System.Xml.XPath.XPathNodeIterator subDataIt	= node.Select( App.Strings.StringTable.GetString1800() );

            if (null != dataNav )
            {
                this.DefaultString		= dataNav.Value;
            }
            if ( null != minDataNav )
            {
                this.MinData			= EcXmlUtility.ParseHexBinary( minDataNav.Value );
            }
            if ( null != maxDataNav )
            {
                this.MaxData			= EcXmlUtility.ParseHexBinary( maxDataNav.Value );
            }
            if ( null != defDataNav )
            {
                this.DefaultData		= EcXmlUtility.ParseHexBinary( defDataNav.Value );
            }
            if ( null != minValNav )
            {
                this.MinValue			= EcEsiInfoOdObjectInfo.ReadMinMaxDefaultValueFromHexString( serInfo, minValNav );
            }
            if ( null != maxValNav )
            {
                this.MaxValue			= EcEsiInfoOdObjectInfo.ReadMinMaxDefaultValueFromHexString( serInfo, maxValNav );
            }
            if ( null != defValNav )
            {
                this.DefaultValue		= EcEsiInfoOdObjectInfo.ReadMinMaxDefaultValueFromHexString( serInfo, defValNav );
            }
            if ( null != nameNav )
            {
                this.DisplayName		= nameNav.Value;
            }
            if ( null != unitNav )
            {
                this.Unit				= EcXmlUtility.ParseHexUInt32( serInfo, unitNav );
            }
            
            this.SubItems = EcEsiSerializeableList<EcEsiInfoOdSubItem>.DeserializeXml( serInfo, subDataIt, this );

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

            writer.WriteStartElement(App.Strings.StringTable.GetString926());
            {
                if (this.DefaultString != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1813(), this.DefaultString);
                }
                if (this.MinData != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1814(), EcXmlUtility.ToHexBinary( this.MinData ) );
                }
                if (this.MaxData != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1815(), EcXmlUtility.ToHexBinary( this.MaxData) );
                }
                if (this.DefaultData != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1816(), EcXmlUtility.ToHexBinary(this.DefaultData) );
                }
                if (this.MinValue != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1817(), EcXmlUtility.ToHexDec( this.MinValue.Value ) );
                }
                if (this.MaxValue != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1818(), EcXmlUtility.ToHexDec( this.MaxValue.Value ) );
                }
                if (this.DefaultValue != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString983(), EcXmlUtility.ToHexDec( this.DefaultValue.Value ) );
                }
                if (this.DisplayName != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.Text382(), this.DisplayName );
                }
                if (this.Unit != null)
                {
                    writer.WriteElementString(App.Strings.StringTable.GetString1819(), EcXmlUtility.ToHexDec( this.Unit.Value ) );
                }

                // Write all subitems
                EcEsiSerializeableList<EcEsiInfoOdSubItem>.SerializeXml( writer, this.SubItems, null );
            }
            writer.WriteEndElement();
        }
        #endregion
    }
    #endregion
}
