namespace SolreDor.Xml.Esi
{
    #region InfoOd::EcEsiInfoOdObject

    /// <summary>
    /// Object Dictionary Object.
    /// </summary>
    public class EcEsiInfoOdObject : IEcEsiSerializeable
    {
        #region Properties

        /// <summary>
        /// Parent.
        /// </summary>
        public EcEsiInfoOd Parent					{ get; private set; }

        /// <summary>
        /// Object index.
        /// </summary>
        public uint Index							{ get; set; }

        /// <summary>
        /// Object depends on the slot.
        /// </summary>
        public bool DependOnSlot					{ get; set; }

        /// <summary>
        /// Object depends on the group.
        /// </summary>
        public bool DependOnSlotGroup				{ get; set; }

        /// <summary>
        /// Object depends on the module.
        /// </summary>
        public bool OverwrittenByModule				{ get; set; }

        /// <summary>
        /// Object name.
        /// </summary>
        public EcEsiText Name						{ get; set; }

        /// <summary>
        /// Type name.
        /// </summary>
        public string TypeName						{ get; set; }

        /// <summary>
        /// Bit size.
        /// </summary>
        public uint BitSize							{ get; set; }

        /// <summary>
        /// Info.
        /// </summary>
        public EcEsiInfoOdObjectInfo Info			{ get; set; }

        /// <summary>
        /// Flags.
        /// </summary>
        public EcEsiInfoOdFlags Flags				{ get; set; }

        /// <summary>
        /// Properties.
        /// </summary>
        public System.Collections.Generic.List< EcEsiInfoOdProperty > Properties { get; private set; }

        #endregion

        #region Life Cycle

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Parent.</param>
        public EcEsiInfoOdObject( EcEsiInfoOd parent )
        {
            this.Parent = parent;
            this.Properties = new System.Collections.Generic.List<EcEsiInfoOdProperty>();
            this.Flags = new EcEsiInfoOdFlags();
            this.Flags.InitDefaults();
        }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Decorate object.
        /// </summary>
        /// <returns>Object index and name.</returns>
        public override string ToString()
        {
            return string.Format( App.Strings.StringTable.GetString1533(), this.Index, this.Name );
        }
        #endregion

        #region Operatos


        /// <summary>
        /// Generate a copy of the given object.
        /// </summary>
        /// <returns>Depth copy.</returns>
        public EcEsiInfoOdObject DepthCopy( )
        {
            EcEsiInfoOdObject copy = (EcEsiInfoOdObject)this.MemberwiseClone();
            copy.Flags = (this.Flags != null) ? this.Flags.Copy() : null;
            copy.Info = (this.Info != null) ? this.Info.Copy() : null;
            copy.Properties = new System.Collections.Generic.List<EcEsiInfoOdProperty>( this.Properties );
            return copy;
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
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null && node != null, App.Strings.StringTable.GetString1806()))
            {
                return false;
            }

            // Read multi-lingual name.
            string name = EcXmlUtility.ParseMultiLangText(serInfo, node, App.Strings.StringTable.GetString909());
            
            // Read and convert index.
            System.Xml.XPath.XPathNavigator idxNavigator = node.SelectSingleNode( App.Strings.StringTable.GetString1222() );
            this.Index = EcXmlUtility.ParseHexInt(serInfo, idxNavigator );

            // Check for optional dependency attributes and store them.

            string dependAttoStr = idxNavigator.GetAttribute( App.Strings.StringTable.GetString1776(), App.Strings.StringTable.GetString58() );
            if ( dependAttoStr != string.Empty )
            {
                this.DependOnSlot = EcXmlUtility.ParseBoolean( serInfo, dependAttoStr );
            }
            string dependGroupAttoStr = idxNavigator.GetAttribute( App.Strings.StringTable.GetString1777(), App.Strings.StringTable.GetString58() );
            if ( dependGroupAttoStr != string.Empty )
            {
                this.DependOnSlotGroup = EcXmlUtility.ParseBoolean( serInfo, dependGroupAttoStr );
            }
            string overrideAttoStr = idxNavigator.GetAttribute( App.Strings.StringTable.GetString1807(), App.Strings.StringTable.GetString58() );
            if ( overrideAttoStr != string.Empty )
            {
                this.OverwrittenByModule = EcXmlUtility.ParseBoolean( serInfo, overrideAttoStr );
            }

            // For Backward Compatibility check plain text without language id.
            if ( null == name )
            {
                System.Xml.XPath.XPathNavigator plainNameNavigator = node.SelectSingleNode( App.Strings.StringTable.GetString909() );
                this.Name = new EcEsiText( plainNameNavigator.Value, 1033 );
            }
            else
            {
                this.Name = new EcEsiText( name, 1033 );
            }

            // Read known child nodes.

            System.Xml.XPath.XPathNavigator nav = node.SelectSingleNode( App.Strings.StringTable.GetString915() );

            // Required Attributes.

            this.TypeName = nav.Value;
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1181() );
            this.BitSize = EcXmlUtility.ParseUint( serInfo, nav );

            // Optional Attributes.

            nav = node.SelectSingleNode( App.Strings.StringTable.GetString926() );
            if ( nav != null )
            {
                this.Info = new EcEsiInfoOdObjectInfo();
                this.Info.DeserializeXml( serInfo, nav );
            }
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1808() );
            if ( nav != null )
            {
                this.Flags.DeserializeXml( serInfo, nav );
            }

            // Parse all remaining Properties

            System.Xml.XPath.XPathNodeIterator remNodeIt = node.Select( App.Strings.StringTable.GetString1809() );
            this.Properties = EcEsiSerializeableList<EcEsiInfoOdProperty>.DeserializeXml( serInfo, remNodeIt );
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

            // Write Object
            writer.WriteStartElement(App.Strings.StringTable.GetString1810());
            {
                // Write index
                writer.WriteStartElement(App.Strings.StringTable.GetString1222());
                {
                    // Set dependency attributes.

                    if ( this.DependOnSlot )
                    {
                        writer.WriteAttributeString(App.Strings.StringTable.GetString1776(), this.DependOnSlot ? App.Strings.StringTable.GetString52() : App.Strings.StringTable.GetString22() );
                    }
                    if ( this.DependOnSlotGroup )
                    {
                        writer.WriteAttributeString(App.Strings.StringTable.GetString1777(), this.DependOnSlotGroup ? App.Strings.StringTable.GetString52() : App.Strings.StringTable.GetString22() );
                    }
                    if ( this.OverwrittenByModule )
                    {
                        writer.WriteAttributeString(App.Strings.StringTable.GetString1807(), this.OverwrittenByModule ? App.Strings.StringTable.GetString52() : App.Strings.StringTable.GetString22() );
                    }

                    writer.WriteValue( EcXmlUtility.ToHexDec( this.Index ) );
                }
                writer.WriteEndElement();
                writer.WriteElementString(	App.Strings.StringTable.GetString909(), this.Name != null ? this.Name.Get( 1033 ) : App.Strings.StringTable.GetString58() );
                writer.WriteElementString(App.Strings.StringTable.GetString915(), this.TypeName);
                writer.WriteElementString(App.Strings.StringTable.GetString1181(), this.BitSize.ToString());

                // Write optional Info element
                if (this.Info != null)
                {
                    this.Info.SerializeXml( writer );
                }

                // Write optional flags.
                if ( this.Flags != null )
                {
                    this.Flags.SerializeXml( writer );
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
