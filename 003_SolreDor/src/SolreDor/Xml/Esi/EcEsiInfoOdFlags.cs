/*
 * Holds the optional flag settings of an object dictionary entry and moves them between an XML
 * element and this object. DeserializeXml looks up each known child element and sets only the
 * matching property, so absent elements keep earlier values, such as those from InitDefaults.
 * SerializeXml writes the flags element back, leaving out null values and mapping values equal to
 * ENone. Copy gives a shallow copy that shares its Access object with the original.
 */
namespace SolreDor.Xml.Esi
{
    #region InfoOd::EcEsiInfoOdFlags

    /// <summary>
    /// Object Flags.
    /// </summary>
    public class EcEsiInfoOdFlags : IEcEsiSerializeable
    {
        #region Properties

        /// <summary>
        /// Access permissions (read/ write).
        /// </summary>
        public EcEsiInfoOdAccess Access				{ get; set; }

        /// <summary>
        /// Category.
        /// </summary>
        public EcEsiInfoOdCategory? Category		{ get; set; }

        /// <summary>
        /// Pdo mapping.
        /// </summary>
        public EcEsiInfoOdPdoMapping? PdoMapping	{ get; set; }

        /// <summary>
        /// Safety mapping.
        /// </summary>
        public EcEsiInfoOdSafetyMapping? SafetyMapping { get; set; }

        /// <summary>
        /// Extended implementation rule attribute.
        /// </summary>
        public uint? Attribute						{ get; set; }

        /// <summary>
        /// Sdo access.
        /// </summary>
        public EcEsiInfoOdSdoAccess? SdoAccess		{ get; set; }

        /// <summary>
        /// Backup.
        /// </summary>
        public bool? Backup							{ get; set; }
        
        /// <summary>
        /// Setting according to ETG.2000 S (V1.0.0) 9.2.
        /// </summary>
        public bool? Setting						{ get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Init with defaults.
        /// </summary>
        public void InitDefaults()
        {
            // A fresh Access object holds the default values of its enum properties, so a later
            // SerializeXml always writes an access element for these defaults.
            this.Access			= new EcEsiInfoOdAccess( );
            // Category, SafetyMapping, Attribute, SdoAccess, Backup and Setting stay null here, so
            // SerializeXml leaves them out until a value is set.
            this.PdoMapping		= EcEsiInfoOdPdoMapping.ENone;
        }

        /// <summary>
        /// Copy of the flags.
        /// </summary>
        public EcEsiInfoOdFlags Copy( )
        {
            // MemberwiseClone copies the nullable values but only the reference to Access, so
            // changing copy.Access also changes the original's Access.
            return (EcEsiInfoOdFlags)this.MemberwiseClone();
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
                // All properties keep their values when the arguments are rejected.
                return false;
            }

            System.Xml.XPath.XPathNavigator nav = node.SelectSingleNode( App.Strings.StringTable.GetString1820() );
            if ( nav != null )
            {
                // A new Access replaces any existing one, so restrictions not given in this
                // element fall back to the defaults of a new object instead of keeping older
                // values.
                this.Access = new EcEsiInfoOdAccess();

                // Required

                this.Access.AccessFlags = EcEsiInfoOdFlagsHelper.Parse( EcEsiInfoOdAccessFlags.ERo, nav.Value );

                // Optional attributes

                string noReadAttr = nav.GetAttribute(App.Strings.StringTable.GetString1821(), App.Strings.StringTable.GetString58());
                // XPathNavigator.GetAttribute returns an empty string when the attribute is
                // missing, so both a missing and an empty attribute leave the read restriction at
                // its default.
                if ( noReadAttr != string.Empty )
                {
                    this.Access.ReadRestrictions = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdAccessRestrictions.ENoRestrictions, noReadAttr);
                }
                
                // Same lookup as the read restriction, applied to the write restriction attribute.
                string noWriteAttr = nav.GetAttribute(App.Strings.StringTable.GetString1822(), App.Strings.StringTable.GetString58());
                if ( noWriteAttr != string.Empty )
                {
                    this.Access.WriteRestrictions = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdAccessRestrictions.ENoRestrictions, noWriteAttr);
                }
            }
            
            // Each block below is independent: a missing element leaves its property untouched,
            // and elements can appear in any order within the node.
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1747() );
            if ( nav != null )
            {
                this.Category = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdCategory.EOptional, nav.Value);
            }
            
            // When this element is absent, PdoMapping keeps the ENone value set by InitDefaults
            // for objects built through EcEsiInfoOdObject.
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1823() );
            if ( nav != null )
            {
                this.PdoMapping = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdPdoMapping.ENone, nav.Value);
            }
            
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1824() );
            if ( nav != null )
            {
                this.SafetyMapping = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdSafetyMapping.ENone, nav.Value);
            }
            
            // Attribute is read through the hex-aware parser, which also gets serInfo to report
            // bad values.
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1825() );
            if ( nav != null )
            {
                this.Attribute = EcXmlUtility.ParseHexInt(serInfo, nav);
            }
            
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1826() );
            if ( nav != null )
            {
                this.SdoAccess = EcEsiInfoOdFlagsHelper.Parse(EcEsiInfoOdSdoAccess.ECompleteAccess, nav.Value);
            }
            
            // Backup and Setting accept text that EcXmlUtility.ParseBoolean understands; missing
            // elements keep them null.
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1827() );
            if ( nav != null )
            {
                this.Backup = EcXmlUtility.ParseBoolean(serInfo, nav.Value);
            }
            
            nav = node.SelectSingleNode( App.Strings.StringTable.GetString1828() );
            if ( nav != null )
            {
                this.Setting = EcXmlUtility.ParseBoolean(serInfo, nav.Value);
            }

            // Returns true even when none of the optional elements were found.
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
                // Nothing is written, not even the flags element, when the writer is rejected.
                return;
            }

            // Write object flags
            writer.WriteStartElement(App.Strings.StringTable.GetString1808());
            {
                // Write the object access config.
                if (this.Access != null)
                {
                    // The access element is opened, given its attributes and then its text,
                    // because XmlWriter rejects attributes written after element content.
                    writer.WriteStartElement(App.Strings.StringTable.GetString1820());
                    {
                        // A restriction equal to ENoRestrictions produces no attribute, matching
                        // the read side, where a missing attribute leaves the default.
                        if ( this.Access.ReadRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions )
                        {
                            writer.WriteAttributeString(App.Strings.StringTable.GetString1821(), EcEsiInfoOdFlagsHelper.GetName( this.Access.ReadRestrictions ) );
                        }
                        if ( this.Access.WriteRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions )
                        {
                            writer.WriteAttributeString(App.Strings.StringTable.GetString1822(), EcEsiInfoOdFlagsHelper.GetName( this.Access.WriteRestrictions ) );
                        }
                        // The access flags go out as the element's text, after any restriction
                        // attributes.
                        writer.WriteValue( EcEsiInfoOdFlagsHelper.GetName( this.Access.AccessFlags ) );
                    }
                    writer.WriteEndElement();
                }
                // Category is written whenever it is set, including its default value, unlike the
                // mapping values below.
                if ( null != this.Category )
                {
                    writer.WriteElementString(	App.Strings.StringTable.GetString1747(), EcEsiInfoOdFlagsHelper.GetName( (EcEsiInfoOdCategory)this.Category ) );
                }
                
                // Add optional values only in case value is not default.
                if ( null != this.PdoMapping && ( (EcEsiInfoOdPdoMapping)this.PdoMapping != EcEsiInfoOdPdoMapping.ENone ) )
                {
                    // PdoMapping ENone is dropped, so a flags element read with an explicit ENone
                    // mapping is written back without that element.
                    writer.WriteElementString(	App.Strings.StringTable.GetString1823(), EcEsiInfoOdFlagsHelper.GetName( (EcEsiInfoOdPdoMapping)this.PdoMapping ) );
                }
                
                // SafetyMapping follows the same rule: null and ENone are both left out of the
                // output.
                if ( null != this.SafetyMapping && ( (EcEsiInfoOdSafetyMapping)this.SafetyMapping != EcEsiInfoOdSafetyMapping.ENone ) )
                {
                    writer.WriteElementString(	App.Strings.StringTable.GetString1824(), EcEsiInfoOdFlagsHelper.GetName( (EcEsiInfoOdSafetyMapping)this.SafetyMapping ) );
                }
                
                if ( null != this.Attribute )
                {
                    // The value is written with uint.ToString, which gives decimal digits.
                    writer.WriteElementString(	App.Strings.StringTable.GetString1825(), this.Attribute.ToString() );
                }
                
                if ( null != this.SdoAccess )
                {
                    writer.WriteElementString(	App.Strings.StringTable.GetString1826(), EcEsiInfoOdFlagsHelper.GetName( (EcEsiInfoOdSdoAccess)this.SdoAccess ) );
                }
                
                // Backup and Setting are written as one of two table strings chosen by the boolean
                // value.
                if ( null != this.Backup )
                {
                    writer.WriteElementString(	App.Strings.StringTable.GetString1827(), (bool)this.Backup ? App.Strings.StringTable.GetString52() : App.Strings.StringTable.GetString22() );
                }

                if ( null != this.Setting )
                {
                    writer.WriteElementString(	App.Strings.StringTable.GetString1828(), (bool)this.Setting ? App.Strings.StringTable.GetString52() : App.Strings.StringTable.GetString22() );
                }
            }
            // Closes the flags element opened at the start, after all optional children.
            writer.WriteEndElement();
        }
        #endregion
    }
    #endregion
}
