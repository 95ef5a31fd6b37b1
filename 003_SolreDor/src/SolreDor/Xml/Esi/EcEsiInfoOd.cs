namespace SolreDor.Xml.Esi
{
    #region InfoOd::EcEsiInfoOd

    /// <summary>
    /// Object Dictionary.
    /// </summary>
    public class EcEsiInfoOd : IEcEsiSerializeable
    {
        #region Properties

        /// <summary>
        /// DataTypes.
        /// </summary>
        public EcEsiInfoOdDataTypeMap DataTypes { get; set; }

        /// <summary>
        /// Objects.
        /// </summary>
        public System.Collections.Generic.SortedDictionary<uint, EcEsiInfoOdObject> Objects { get; set; }

        #endregion
        
        #region Life Cycle

        /// <summary>
        /// Constructor.
        /// </summary>
        public EcEsiInfoOd()
        {
            this.DataTypes = new EcEsiInfoOdDataTypeMap();
            this.Objects = new System.Collections.Generic.SortedDictionary< uint, EcEsiInfoOdObject>();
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
            if (null == node)
            {
                return false;
            }
            
            // Find all datatypes
            System.Xml.XPath.XPathNodeIterator types = node.Select(App.Strings.StringTable.GetString1795());
            while ( types.MoveNext() )
            {
                this.ParseDataType( serInfo, types.Current );
            }

            System.Xml.XPath.XPathNodeIterator objectIt = node.Select(App.Strings.StringTable.GetString1796());
            while (objectIt.MoveNext())
            {
                EcEsiInfoOdObject obj = new EcEsiInfoOdObject( this );
                obj.DeserializeXml( serInfo, objectIt.Current );
                if (Objects.ContainsKey( obj.Index ))
                {
                    EcXmlUtility.ReportEsiError(serInfo, objectIt.Current, string.Format( App.Strings.StringTable.GetString1797(), obj.Index ) );
                }
                else
                {
                    Objects.Add( obj.Index, obj );
                }
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Parse OD Datatype.
        /// </summary>
        /// <param name="serInfo">Serialization Information</param>
        /// <param name="node">Type</param>
        private void ParseDataType( EcEsiSerializationInfo serInfo, System.Xml.XPath.XPathNavigator node )
        {
            
            // Get additional information
            System.Xml.XPath.XPathNodeIterator typeArrayIt = node.Select(App.Strings.StringTable.GetString1798());
            System.Xml.XPath.XPathNodeIterator typeEnumInfoIt = node.Select(App.Strings.StringTable.GetString1799());
            System.Xml.XPath.XPathNodeIterator typeSubIt = node.Select(App.Strings.StringTable.GetString1800());

            // Determine type.

            EcEsiInfoOdDataType dataType;
            if (typeArrayIt.Count != 0)
            {
                dataType = new EcEsiInfoOdDataTypeArray( this );
            }
            else if (typeEnumInfoIt.Count != 0)
            {
                dataType = new EcEsiInfoOdDataTypeEnum( this );
            }
            else if (typeSubIt.Count != 0)
            {
                dataType = new EcEsiInfoOdDataTypeComplex( this );
            }
            else
            {
                dataType = new EcEsiInfoOdDataTypeSimple( this );
            }
            dataType.DeserializeXml( serInfo, node );

            // Check unique name (overwrite or no child with this name in the list?) and add to list

            if ( DataTypes.ContainsKey( dataType.Name ) )
            {
                EcXmlUtility.ReportEsiError(serInfo, node, string.Format( App.Strings.StringTable.GetString1801(), dataType.Name ) );
            }
            else
            {
                DataTypes.Add( dataType );
            }
        }

        #endregion

        #region IEcEsiSerializeable Members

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

            // Write object dictionary element
            writer.WriteStartElement(App.Strings.StringTable.GetString1715());
            {

                // Write Global DataTypes
                if (this.DataTypes.Count > 0)
                {
                    writer.WriteStartElement( App.Strings.StringTable.GetString1802() );
                    {
                        foreach ( var d in this.DataTypes.Entries )
                        {
                            try
                            {
                                d.SerializeXml(writer);
                            }
                            catch ( System.Exception e )
                            {
                                // Log but do not fail, serialize as much as possible.
                                DraneZa.Logger.LogManager.GlobalLogger.LogException(string.Format(App.Strings.StringTable.GetString1803(), d.Name), e);
                            }
                        }
                    }
                    writer.WriteEndElement( );
                }

                // Write Objects
                writer.WriteStartElement(App.Strings.StringTable.GetString1804());
                {
                    foreach ( System.Collections.Generic.KeyValuePair<uint, EcEsiInfoOdObject> o in this.Objects )
                    {
                        try
                        {
                            o.Value.SerializeXml( writer );
                        }
                        catch ( System.Exception e )
                        {
                            // Log but do not fail, serialize as much as possible.
                            DraneZa.Logger.LogManager.GlobalLogger.LogException(string.Format(App.Strings.StringTable.GetString1805(), o.Key), e);
                        }
                    }
                }
                writer.WriteEndElement( );
            }
            writer.WriteEndElement( );
        }

        #endregion
    }

    #endregion
}
