namespace SolreDor.Xml.Esi
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;

    using static SolreDor.Xml.Esi.EcCache;

    /// <summary>
    /// This object models the properties of the element "Profile" of an ESI.
    /// </summary>
    public class EcEsiInfoProfile : IEntry, IEcEsiSerializeable
    {
        #region Fields

        private int _hash;
        private string _xml;
        private static readonly EcCache Cache = new EcCache(100);

        #endregion

        #region Properties/Indexers/Events

        /// <summary>
        /// Gets or sets the object dictionary description.
        /// </summary>
        public EcEsiInfoOd ObjectDictionary { get; set; }

        /// <summary>
        /// Gets or sets which CoE profile is supported
        /// </summary>
        public EcEsiInfoProfileNo ProfileNo { get; set; }

        /// <summary>
        /// Gets or sets. If non zero or set to one of the enums defined in EcEsiInfoProfileNo, then this value also indicates that CoE is supported.
        /// Some other information related to the CoE profile supported
        /// </summary>
        public int? AddInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating how many channels of the profile are supported in an Esi. If absent, only the sub-elements ProfileChannel/ProfileNo, ProfileChannel/AddInfo can be present in the ProfileChannel/ChannelInfo element
        /// </summary>
        public uint? ChannelCount { get; set; }

        /// <summary>
        /// Gets or sets the list of channels descriptions. May be missing from xml. Can not be present when ChannelCount is set.
        /// </summary>
        public List<EcEsiInfoProfileChannelInfo> ChannelInfo { get; set; }

        /// <summary>
        /// Gets key = diag nr; value = diag message
        /// </summary>
        public Dictionary<uint, EcEsiText> DiagMessages { get; private set; }

        public int Hash
        {
            get
            {
                return this._hash;
            }

            set
            {
                this._hash = value;
            }
        }

        public string Xml
        {
            get
            {
                return this._xml;
            }

            set
            {
                this._xml = value;
            }
        }

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEsiInfoProfile"/> class.
        /// </summary>
        public EcEsiInfoProfile()
        {
            this.ChannelInfo = new List<EcEsiInfoProfileChannelInfo>();
            this.DiagMessages = new Dictionary<uint, EcEsiText>();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Compares the injected value with the data contained in this instance.
        /// </summary>
        /// <param name="data">The data to compare.</param>
        /// <returns>
        /// true, if the comparison succeeds, false if not
        /// </returns>
        public bool IsMatch(object data)
        {
            return data is int && this._hash == (int)data;
        }

        /// <summary>
        /// Deserializes the XML
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="nodes">The nodes.</param>
        /// <returns>
        /// a pointer to List
        /// </returns>
        internal static List<EcEsiInfoProfile> DeserializeProfiles(EcEsiSerializationInfo serInfo, XPathNodeIterator nodes)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, Constants.strErrMissingSerializationInfo))
            {
                return null;
            }

            if (DraneZa.Logger.InternalError.AssertArgument(nodes != null, Constants.strErrMissingNode))
            {
                return null;
            }

            List<EcEsiInfoProfile> profiles = new List<EcEsiInfoProfile>();

            while (nodes.MoveNext())
            {
                EcEsiInfoProfile profile = DeserializeXmlWithCache(serInfo, nodes.Current);

                if (profile == null)
                {
                    break;
                }

                profiles.Add(profile);
            }

            return profiles;
        }

        /// <summary>
        /// Deserializes the XML with cache.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="node">The node.</param>
        /// <returns>
        /// The deserialized profile
        /// </returns>
        public static EcEsiInfoProfile DeserializeXmlWithCache(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(serInfo != null, Constants.strErrMissingSerializationInfo))
            {
                return null;
            }

            if (DraneZa.Logger.InternalError.AssertArgument(node != null, Constants.strErrMissingNode))
            {
                return null;
            }

            int hash = node.InnerXml.GetHashCode();
            EcEsiInfoProfile profile = Cache.Find(hash) as EcEsiInfoProfile;

            if (profile != null)
            {
                return profile;
            }

            profile = new EcEsiInfoProfile();

            if (!profile.DeserializeXml(serInfo, node))
            {
                return null;
            }
            
            profile._hash = hash;
            profile._xml = profile.GenerateXml();

            if (!serInfo.EnableCache)
            {
                return profile;
            }

            Cache.Add(profile);
            return profile;
        }

        /// <summary>
        /// Resets the cache.
        /// </summary>
        internal static void ClearCache()
        {
            Cache.Clear();
        }

        /// <summary>
        /// Retrieves the type information stored in the XPath node and saves
        /// this information into the parameters of this type.
        /// </summary>
        /// <param name="serInfo">reference to serialization specific parameters</param>
        /// <param name="node">the xpath node to retrieve the stored information from</param>
        /// <returns>true if deserialization is successful</returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            EcEsiConfigSlave slaveConfig = serInfo.SlaveConfiguration;

            /* ProfileNo */
            XPathNavigator profileNoNode = node.SelectSingleNode(Constants.SN_Profileno);
            if (profileNoNode != null)
            {
                this.ProfileNo = this.ProfileNo.Parse(profileNoNode.Value);
            }

            /* AddInfo */
            XPathNavigator addInfoNode = node.SelectSingleNode(Constants.SN_Addinfo);
            if (addInfoNode != null)
            {
                this.AddInfo = EcXmlUtility.ParseIntB(addInfoNode.Value, serInfo, addInfoNode);
            }

            /* ChannelCount xor ChannelInfo */
            XPathNavigator noChannelsNode = node.SelectSingleNode(Constants.SN_ChannelCount);
            if (noChannelsNode != null)
            {
                this.ChannelCount = EcXmlUtility.ParseUint(noChannelsNode.Value);
            }
            else
            {
                XPathNodeIterator cInfoNodes = node.Select(Constants.SN_ChannelInfo);
                while (cInfoNodes.MoveNext())
                {
                    var cInfoNode = cInfoNodes.Current;
                    var cInfo = new EcEsiInfoProfileChannelInfo();

                    /* ProfileNo */
                    XPathNavigator cprofileNoNode = cInfoNode.SelectSingleNode(Constants.SN_Profileno);
                    if (cprofileNoNode != null)
                    {
                        cInfo.ProfileNo = this.ProfileNo.Parse(cprofileNoNode.Value);
                    }

                    /* AddInfo */
                    XPathNavigator caddInfoNode = cInfoNode.SelectSingleNode(Constants.SN_Addinfo);
                    if (caddInfoNode != null)
                    {
                        cInfo.AddInfo = EcXmlUtility.ParseIntB(caddInfoNode.Value, serInfo, caddInfoNode);
                    }

                    cInfo.DisplayName = EcXmlUtility.ParseMultiLangText(cInfoNode, Constants.SN_DisplayName);
                    if (cInfo.ProfileNo != EcEsiInfoProfileNo.ENoProfile)
                    {
                        this.ChannelInfo.Add(cInfo);
                    }
                }
            }

            /* Objects */
            XPathNavigator dictNode = node.SelectSingleNode(Constants.SN_Dictionary);
            XPathNavigator objectsNode = node.SelectSingleNode(Constants.SN_Objects);
            if (objectsNode != null)
            {
                string assetObjectsNodePath = EcXmlUtility.FixPlatformPath(objectsNode.Value);
                EcEsiReference assetObjectsReference = slaveConfig.Id.DeviceData.LookupObjectDictionaryReference(assetObjectsNodePath);
                if (assetObjectsReference != null)
                {
                    dictNode = assetObjectsReference.XmlNode;
                }
            }

            EcEsiInfoOd objectDictionary = new EcEsiInfoOd();
            if (objectDictionary.DeserializeXml(serInfo, dictNode))
            {
                this.ObjectDictionary = objectDictionary;
            }

            XPathNavigator diagNode = node.SelectSingleNode(Constants.SN_DiagMessages);
            XPathNavigator diagFileNode = node.SelectSingleNode(Constants.SN_DiagFile);
            if (diagFileNode != null)
            {
                string assetDiagFileNodePath = EcXmlUtility.FixPlatformPath(diagFileNode.Value);
                EcEsiReference assetDiagFileReference = slaveConfig.Id.DeviceData.LookupDiagFileReference(assetDiagFileNodePath);
                if (assetDiagFileReference != null)
                {
                    diagNode = assetDiagFileReference.XmlNode;
                }
            }

            ParseDiagnosisMessages(serInfo, diagNode, this);

            return true;
        }

        private static void ParseDiagnosisMessages(EcEsiSerializationInfo serInfo, XPathNavigator diagMessagesNode, EcEsiInfoProfile inProfile)
        {
            if (diagMessagesNode == null)
            {
                return;
            }

            XPathNodeIterator diagMessageNodes = diagMessagesNode.Select(Constants.SN_DiagMessage);
            while (diagMessageNodes.MoveNext())
            {
                uint diagNr = 0;
                EcEsiText diagMsg = null;

                XPathNavigator currentNode = diagMessageNodes.Current;
                if (!currentNode.MoveToFirstChild())
                {
                    return;
                }

                do
                {
                    string nodename = diagMessageNodes.Current.Name;

                    if (nodename.Equals(Constants.SN_DiagNumber))
                    {
                        diagNr = EcXmlUtility.ParseHexInt(diagMessageNodes.Current.Value, serInfo);
                    }

                    if (nodename.Equals(Constants.SN_TextId))
                    {
                        string lang = diagMessageNodes.Current.GetAttribute(Constants.XML_xmlLang, Constants.EMPTY_STRING);
                        string txt = diagMessageNodes.Current.Value;

                        if (diagMsg == null)
                        {
                            diagMsg = new EcEsiText();
                        }

                        diagMsg.Set(txt, lang);
                    }
                }
                while (currentNode.MoveToNext());

                if (diagNr > 0 && diagMsg != null && !inProfile.DiagMessages.ContainsKey(diagNr))
                {
                    inProfile.DiagMessages.Add(diagNr, diagMsg);
                }
            }
        }

        public void ResetCacheData()
        {
            this._hash = 0;
            this._xml = null;
        }

        public void UpdateCacheData()
        {
            if (this._hash != 0 || this._xml != null)
            {
                return;
            }

            this._xml = this.GenerateXml();
            this._hash = this._xml.GetHashCode();
            Cache.Add(this);
        }

        /// <summary>
        /// Converts the current data entry into an equivalent xml node.
        /// </summary>
        /// <param name="writer">xml output stream</param>
        public void SerializeXml(XmlWriter writer)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, Constants.strErrMissingOutputForXmlSerialization))
            {
                return;
            }

            this.UpdateCacheData();

            if (string.IsNullOrEmpty(this._xml))
            {
                return;
            }

            writer.WriteRaw(this._xml);
        }

        private string GenerateXml()
        {
            XmlDocument document = new XmlDocument();
            using (var profileWriter = document.CreateNavigator().AppendChild())
            {
                this.InternalSerializeXml(profileWriter);
            }

            return document.InnerXml;
        }

        private void InternalSerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.SN_Profile);

            if (this.ProfileNo != EcEsiInfoProfileNo.ENoProfile)
            {
                writer.WriteElementString(Constants.SN_Profileno, EcEsiInfoProfileNoHelper.GetName(this.ProfileNo));
            }

            if (this.AddInfo != null)
            {
                writer.WriteElementString(Constants.SN_Addinfo, this.AddInfo.Value.ToString());
            }

            if (this.ChannelCount != null)
            {
                writer.WriteElementString(Constants.SN_ChannelCount, this.ChannelCount.Value.ToString());
            }
            else if (this.ChannelInfo.Count > 0)
            {
                foreach (EcEsiInfoProfileChannelInfo cInfo in this.ChannelInfo)
                {
                    writer.WriteStartElement(Constants.SN_ChannelInfo);
                    writer.WriteElementString(Constants.SN_Profileno, EcEsiInfoProfileNoHelper.GetName(cInfo.ProfileNo));
                    if (cInfo.AddInfo != null)
                    {
                        writer.WriteElementString(Constants.SN_Addinfo, cInfo.AddInfo.Value.ToString());
                    }

                    EcXmlUtility.WriteMultiLangText(writer, Constants.SN_DisplayName, cInfo.DisplayName);
                    writer.WriteEndElement();
                }
            }

            if (this.ObjectDictionary != null)
            {
                this.ObjectDictionary.SerializeXml(writer);
            }

            this.WriteSerializedDiagnosisMessages(writer);

            writer.WriteEndElement();
        }

        private void WriteSerializedDiagnosisMessages(XmlWriter writer)
        {
            if (this.DiagMessages.Count <= 0)
            {
                return;
            }

            writer.WriteStartElement(Constants.SN_DiagMessages);
            foreach (KeyValuePair<uint, EcEsiText> icDiagMessage in this.DiagMessages)
            {
                writer.WriteStartElement(Constants.SN_DiagMessage);
                writer.WriteElementString(Constants.SN_DiagNumber, EcXmlUtility.ToHexDec(icDiagMessage.Key));
                EcXmlUtility.WriteMultiLangText(writer, Constants.SN_TextId, icDiagMessage.Value);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Performs a (semi-)deep copy: the objects of
        /// EcEsiInfoProfile.ObjectDictionary are deep-copied to the new object,
        /// its data types are added to the new object dictionary
        /// </summary>
        /// <returns>a (semi-)deep copy of this object</returns>
        public EcEsiInfoProfile DepthCopy()
        {
            EcEsiInfoProfile result = this.ShallowCopy();

            if (result.ObjectDictionary != null)
            {
                foreach (KeyValuePair<uint, EcEsiInfoOdObject> odObject in this.ObjectDictionary.Objects)
                {
                    EcEsiInfoOdObject resultOdObject = odObject.Value.DepthCopy();
                    result.ObjectDictionary.Objects.Add(odObject.Key, resultOdObject);
                }

                foreach (EcEsiInfoOdDataType odDataType in this.ObjectDictionary.DataTypes.Entries)
                {
                    result.ObjectDictionary.DataTypes.Add(odDataType);
                }
            }

            return result;
        }

        /// <summary>
        /// Shallow copy of this object
        /// </summary>
        /// <returns>a shallow copy of this object</returns>
        public EcEsiInfoProfile ShallowCopy()
        {
            EcEsiInfoProfile result = (EcEsiInfoProfile)this.MemberwiseClone();

            if (this.ObjectDictionary != null)
            {
                result.ObjectDictionary = new EcEsiInfoOd
                                              {
                                                  DataTypes = new EcEsiInfoOdDataTypeMap(),
                                                  Objects = new SortedDictionary<uint, EcEsiInfoOdObject>()
                                              };
            }

            return result;
        }

        #endregion
    }
}
