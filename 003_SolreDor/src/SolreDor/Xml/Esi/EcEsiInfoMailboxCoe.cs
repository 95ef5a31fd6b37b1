/*
 * Reads and writes a CoE mailbox element: a set of optional boolean flags held as attributes, an
 * optional file name, and a list of init commands handled by EcEsiSerializeableList.
 * Deserialization works through serInfo's slave configuration rather than the Configuration given
 * to the constructor. A resolvable EDS file attribute replaces that configuration's profile list
 * as a side effect. Serialization writes every attribute before the init command children, because
 * an XmlWriter accepts attributes only before element content.
 */
namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;
    using DraneZa;
    using Logger = DraneZa.Logger;

    /// <summary>
    /// Child element of document element "Mailbox"
    /// </summary>
    public class EcEsiInfoMailboxCoe : IEcEsiSerializeable
    {
        /// <summary>
        /// Set only by the constructor. DeserializeXml never reads it and uses
        /// serInfo.SlaveConfiguration instead.
        /// </summary>
        public EcEsiConfigSlave Configuration { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? SdoInfo { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? PdoAssign { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? PdoConfig { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? PdoUpload { get; set; }
        
        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? CompleteAccess { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public string EdsFile { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? SegmentedSdo { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool? DiagHistory { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool SdoUploadWithMaxLength { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public bool TimeDistribution { get; set; }

        /// <summary>
        /// (Conditional) child element of "CoE"
        /// </summary>
        public List<EcEsiInfoCoeInitCommand> CoEInitCommands { get; set; }

        public EcEsiInfoMailboxCoe(EcEsiConfigSlave slave)
        {
            this.Configuration = slave;
            // Starts empty so SerializeXml has a list to write even if DeserializeXml never runs.
            // DeserializeXml replaces this instance with the list it builds.
            this.CoEInitCommands = new List<EcEsiInfoCoeInitCommand>();
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // When the argument check reports a null serInfo or node, the method returns false
            // before reading anything. EcEsiInfoMailbox then does not keep this object.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.GetString1763()))
            {
                return false;
            }

            if (Logger.InternalError.AssertArgument(node != null, StringTable.GetString1764()))
            {
                return false;
            }

            EcEsiConfigSlave config = serInfo.SlaveConfiguration;

            // XPathNavigator.GetAttribute returns an empty string for an absent attribute, so each
            // flag below is parsed only when present. The nullable flags therefore stay null when
            // absent, which keeps "not given" distinct from an explicit false.
            string sdoInfo = node.GetAttribute(StringTable.GetString1765(), StringTable.GetString58());
            if (sdoInfo != string.Empty)
            { // <Mailbox><CoE SdoInfo>
                this.SdoInfo = EcXmlUtility.ParseBoolean(serInfo, sdoInfo);
            }

            string pdoAssign = node.GetAttribute(StringTable.GetString1766(), StringTable.GetString58());
            if (pdoAssign != string.Empty)
            { // <ModularDevice><Module><Mailbox><CoE PdoAssign>
                this.PdoAssign = EcXmlUtility.ParseBoolean(serInfo, pdoAssign);
            }
            
            string pdoConfig = node.GetAttribute(StringTable.GetString1767(), StringTable.GetString58());
            if (pdoConfig != string.Empty)
            { // <Mailbox><CoE PdoConfig>
                this.PdoConfig = EcXmlUtility.ParseBoolean(serInfo, pdoConfig);
            }

            string pdoUpload = node.GetAttribute(StringTable.GetString1768(), StringTable.GetString58());
            if (pdoUpload != string.Empty)
            { // <Mailbox><CoE PdoUpload>
                this.PdoUpload = EcXmlUtility.ParseBoolean(serInfo, pdoUpload);
            }

            string completeAccess = node.GetAttribute(StringTable.GetString1026(), StringTable.GetString58());
            if (completeAccess != string.Empty)
            { // <Mailbox><CoE CompleteAccess>
                this.CompleteAccess = EcXmlUtility.ParseBoolean(serInfo, completeAccess);
            }

            string filename = node.GetAttribute(StringTable.GetString935(), StringTable.GetString58());
            // The file name is stored as given. The object dictionary lookup below runs only when
            // the slave's device data exists.
            if (filename != string.Empty)
            { // <Mailbox><CoE EdsFile>
                this.EdsFile = filename;
                if (config.Id.DeviceData != null)
                {
                    // If the name resolves to a reference that carries an object dictionary, the
                    // configuration's profile list is replaced by a single new profile wrapping
                    // it, which discards any profiles set earlier. A missing reference or a null
                    // EdsOd leaves the profiles untouched.
                    EcEsiReference reference = config.Id.DeviceData.LookupObjectDictionaryReference(filename);
                    if (reference != null)
                    {
                        if (reference.EdsOd != null)
                        {
                            config.Information.Profiles = new List<EcEsiInfoProfile>() { new EcEsiInfoProfile() {
                                ObjectDictionary = reference.EdsOd
                            }};
                        }
                    }
                }
            }

            string segmentedSdo = node.GetAttribute(StringTable.GetString1769(), StringTable.GetString58());
            if (segmentedSdo != string.Empty)
            { // <Mailbox><CoE SegmentedSdo>
                this.SegmentedSdo = EcXmlUtility.ParseBoolean(serInfo, segmentedSdo);
            }

            string diagHistory = node.GetAttribute(StringTable.GetString1770(), StringTable.GetString58());
            if (diagHistory != string.Empty)
            { // <Mailbox><CoE DiagHistory>
                this.DiagHistory = EcXmlUtility.ParseBoolean(serInfo, diagHistory);
            }

            // Unlike the flags above, this property and TimeDistribution are plain bools. An
            // absent attribute leaves them false, which looks the same as an explicit false.
            string sdoUploadWithMaxLength = node.GetAttribute(StringTable.GetString1771(), StringTable.GetString58());
            if (sdoUploadWithMaxLength != string.Empty)
            { // <Mailbox><CoE SdoUploadWithMaxLength>
                this.SdoUploadWithMaxLength = EcXmlUtility.ParseBoolean(serInfo, sdoUploadWithMaxLength);
            }

            string timeDistribution = node.GetAttribute(StringTable.GetString1772(), StringTable.GetString58());
            if (timeDistribution != string.Empty)
            { // <Mailbox><CoE TimeDistribution>
                this.TimeDistribution = EcXmlUtility.ParseBoolean(serInfo, timeDistribution);
            }

            // Init commands are matched among this node's children and parsed by the list helper.
            // Its result replaces the constructor's empty list.
            XPathNodeIterator it = node.Select(StringTable.GetString1254());
            this.CoEInitCommands = EcEsiSerializeableList<EcEsiInfoCoeInitCommand>.DeserializeXml(serInfo, it);
            
            // Always true once both argument checks pass. Results of the individual attribute
            // parses do not change the return value.
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            // If the writer check fails, the method returns before writing anything, so no partial
            // element is emitted.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.GetString963()))
            {
                return;
            }

            writer.WriteStartElement(StringTable.GetString932());
            {
                // The nullable flags go through WriteOptionalBoolAttr2, and the two plain bools
                // through WriteOptionalBoolAttr, matching each property's type.
                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1765(), this.SdoInfo);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1766(), this.PdoAssign);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1767(), this.PdoConfig);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1768(), this.PdoUpload);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1026(), this.CompleteAccess);

                // The file name is written whenever it is non-null, so an empty string still
                // produces the attribute.
                if (this.EdsFile != null)
                {
                    writer.WriteAttributeString(StringTable.GetString935(), this.EdsFile);
                }

                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1769(), this.SegmentedSdo);
                EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1770(), this.DiagHistory);
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1771(), this.SdoUploadWithMaxLength);
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1772(), this.TimeDistribution);
                // The init commands must come after all the attributes above, because XmlWriter
                // rejects attributes once child content has started.
                EcEsiSerializeableList<EcEsiInfoCoeInitCommand>.SerializeXml(writer, this.CoEInitCommands);
            }
            writer.WriteEndElement();
        }
    }
}
