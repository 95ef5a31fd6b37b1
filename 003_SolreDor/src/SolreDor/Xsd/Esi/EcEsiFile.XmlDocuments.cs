/*
 * Converts ESI profile, CoE mailbox and slot data between the generated XML-schema classes and the
 * EcEsiInfo model classes. Reading goes ReadProfile → CreateInfoProfile. It either deserializes a
 * raw ProfileXml payload through ConvertToXmlDocument and an XPath lookup, or maps the profile
 * number, channel data, object dictionary and diagnostic messages field by field. Writing goes
 * WriteProfile → WriteProfileInto, which refreshes the model's cache and then either stores its
 * Xml text through SerializeXmlDocument or falls back to CopyProfileFields. The remaining method
 * pairs map CoE init commands, module PDO groups, slot group data and slots. They write optional
 * schema values together with matching Specified flags, and read absent values back as null, false
 * or a default.
 */
namespace SolreDor.Xsd.Esi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.XPath;
    using SolreDor.Xml.Esi;
    using SolreDor.Xsd.Generated;
    using App.Strings;

    public partial class EcEsiFile
    {
        #region Profile conversion

        #region XmlDocument / Node

        /// <summary>
        /// Converts the specified document object to an XmlDocument.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="onlyOneRoot">if <c>true</c> only one root.</param>
        /// <returns></returns>
        private static XmlDocument ConvertToXmlDocument(object obj, bool onlyOneRoot = false)
        {
            #region Check the object
            // A string payload is parsed as one whole document, and LoadXml throws an XmlException
            // on malformed text rather than returning null. A null obj fails both casts and falls
            // through to the final null.
            String _AsString = obj as String;
            if (_AsString != null)
            {
                XmlDocument _Document = new XmlDocument();
                _Document.LoadXml(_AsString);
                return _Document;
            }

            XmlNode[] _AsNodeArray = obj as XmlNode[];
            // An empty array is treated like unsupported input and ends at the final null.
            if ((_AsNodeArray != null) && (_AsNodeArray.Length != 0))
            {
                // Interpreted as one root
                if (onlyOneRoot)
                {
                    // Create a root element. Copy each child element into it.
                    XmlDocument _Document = new XmlDocument();
                    // The wrapper element's name and namespace come from the string table. Every
                    // node of the array, whether an element or not, becomes one of its children in
                    // array order.
                    XmlNode _Node = _Document.CreateNode(XmlNodeType.Element, StringTable.GetString872(), StringTable.GetString58());
                    foreach (XmlNode _ChildNode in _AsNodeArray)
                    {
                        // ImportNode with deep set to true copies the node and its subtree into
                        // this document, because a node owned by another XmlDocument cannot be
                        // appended directly.
                        XmlNode _ImportedNode = _Document.ImportNode(_ChildNode, true);
                        _Node.AppendChild(_ImportedNode);
                    }
                    _Document.AppendChild(_Node);

                    // Return
                    return _Document;
                }
                // Interpreted as any actual nodes
                if (_AsNodeArray.Length == 1)
                {
                    // Without onlyOneRoot, only a single node can become the document element. An
                    // array of two or more nodes skips this branch and returns null.
                    XmlDocument _Document = new XmlDocument();
                    XmlNode _Node = _Document.ImportNode(_AsNodeArray[0], true);
                    _Document.AppendChild(_Node);
                    return _Document;
                }
            }
            #endregion

            // Reached for null, for objects that are neither a string nor an XmlNode array, for
            // empty arrays, and for multi-node arrays when onlyOneRoot is false. CreateInfoProfile
            // treats a null result as no profile.
            return null;
        }

        /// <summary>
        /// Converts the specified XmlDocument to a string or to Xml node(s).
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="oneRootAsString">If set to <c>true</c> the document is returned as a single string.</param>
        /// <param name="returnAsString">If set to <c>true</c> the child nodes of the document's first node are returned as an array.</param>
        /// <returns>
        /// Object data, which the document contains. See the parameter descriptions above.
        /// </returns>
        internal static object SerializeXmlDocument(XmlDocument document, bool oneRootAsString = false, bool returnAsString = false)
        {
            // The whole document is first rendered to text, and every return path uses that text
            // or the original document. If both flags are true, the string result wins because
            // oneRootAsString is checked first.
            using (StringWriter _StringWriter = new StringWriter())
            {
                // This is the abstration layer to an isolated XmlDocument.
                document.Save(_StringWriter);

                // Return the inner document's string, if the user has requested it.
                if (oneRootAsString)
                    return _StringWriter.ToString();

                // This is the abstraction layer for the shared XmlDocument.
                XmlDocument _InnerDocument = new XmlDocument();
                // Parsing the text again gives a new, independent XmlDocument. The element
                // returned at the end therefore belongs to that copy and not to the caller's
                // document.
                _InnerDocument.LoadXml(_StringWriter.ToString());

                // This flag selects the node-array result, not a string. The nodes come from the
                // children of the passed document's first child, not from the re-parsed copy.
                if (returnAsString)
                {
                    List<XmlNode> _Nodes = new List<XmlNode>();
                    // FirstChild is the root element only when nothing, such as an XML
                    // declaration, comes before it. The collected nodes stay owned by the caller's
                    // document.
                    XmlNode _Element = document.FirstChild;
                    for (Int32 k = 0; k < _Element.ChildNodes.Count; k++)
                    {
                        _Nodes.Add(_Element.ChildNodes[k]);
                    }
                    return _Nodes.ToArray();
                }

                // Return the document element as a single root array
                return new XmlElement[] { _InnerDocument.DocumentElement };
            }
        }
        #endregion

        #region ProfileType to EcEsiInfoProfile

        /// <summary>
        /// Converts the specified profile type.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <returns></returns>
        EcEsiInfoProfile ReadProfile(ProfileType profileType)
        {
            // Nothing to convert
            if (profileType == null)
                return null;

            // Execute the real routine.
            return this.CreateInfoProfile(profileType);
        }

        /// <summary>
        /// Converts the specified profile type.
        /// </summary>
        /// <param name="profileType">Type of the profile.</param>
        /// <returns></returns>
        EcEsiInfoProfile CreateInfoProfile(ProfileType profileType)
        {
            // Don't throw exceptions when there is nothing to do ("null converter concept", since the user may be using null as a dummy value)
            if (profileType == null)
                return null;

            EcEsiInfoProfile _Profile;
            // A profile that carries raw XML is deserialized as a whole, and the typed fields
            // below are not consulted.
            if (profileType.ProfileXml != null)
            {
                // The serialization info marks the source as an ESI file and takes its language
                // tag from the string table.
                EcEsiSerializationInfo _Info = new EcEsiSerializationInfo() { FileType = EcEsiSerializationInfo.EFileType.EEsi, LanguageTag = StringTable.GetString58() };
                // ConvertToXmlDocument is called without onlyOneRoot, so ProfileXml must be a
                // string or a one-node array. Anything else produces a null document, and the
                // method returns null at the next check.
                XmlDocument _Document = ConvertToXmlDocument(profileType.ProfileXml);
                XPathNavigator _Navigator = (_Document != null) ? _Document.CreateNavigator() : null;
                if (_Navigator == null)
                    return null;
                // The string-table XPath expression picks the profile node. When nothing matches,
                // SelectSingleNode returns null, and that null is what reaches
                // DeserializeXmlWithCache.
                XPathNavigator _Node = _Navigator.SelectSingleNode(StringTable.GetString873());
                return Xml.Esi.EcEsiInfoProfile.DeserializeXmlWithCache(_Info, _Node);
            }

            _Profile = new EcEsiInfoProfile();
            // Unspecified values stay absent: ProfileNo takes its type's default and AddInfo
            // becomes null. CopyProfileFields reverses this by deriving the Specified flags from
            // these values.
            _Profile.ProfileNo = profileType.ProfileNoSpecified ? IntToProfileNo(profileType.ProfileNo) : default(EcEsiInfoProfileNo);
            _Profile.AddInfo = profileType.AddInfoSpecified ? profileType.AddInfo : (Int32?)null;

            // Check channel count
            if (profileType.Items != null)
                foreach (Object _Item in profileType.Items)
                {
                    // Items holds either a single Int32 channel count or channel info elements.
                    // The first Int32 found ends the loop, so any channel infos after it are not
                    // read.
                    if (_Item is Int32)
                    {
                        // Convert.ToUInt32 throws an OverflowException when the stored count is
                        // negative.
                        _Profile.ChannelCount = System.Convert.ToUInt32(profileType.Items[0]);
                        break;
                    }
                    else if (_Item is ProfileTypeChannelInfo)
                    {
                        // Each channel info is appended in document order, and an unspecified
                        // AddInfo becomes null.
                        ProfileTypeChannelInfo _CI = (ProfileTypeChannelInfo)_Item;
                        EcEsiInfoProfileChannelInfo _CIInfo = new EcEsiInfoProfileChannelInfo()
                        {
                            ProfileNo = IntToProfileNo(_CI.ProfileNo),
                            AddInfo = _CI.AddInfoSpecified ? _CI.AddInfo : (Int32?)null,
                            DisplayName = ToEsiText(_CI.DisplayName)
                        };
                        _Profile.ChannelInfo.Add(_CIInfo);
                    }
                }

            // Check object dictionary
            DictionaryType _AsDictionary = profileType.Item as DictionaryType;
            // Only a DictionaryType in Item creates an object dictionary. Otherwise
            // ObjectDictionary keeps whatever value the new profile gave it.
            if (_AsDictionary != null)
            {
                _Profile.ObjectDictionary = new EcEsiInfoOd();

                // Data types
                foreach (DataTypeType _DT in _AsDictionary.DataTypes)
                {
                    // A data type with no Items is simple. Otherwise the type of its first item
                    // chooses between array, enum and complex, and a first item of any other type
                    // adds no data type at all.
                    if (_DT.Items == null)
                    {
                        #region Simple
                        EcEsiInfoOdDataTypeSimple _Simple = new EcEsiInfoOdDataTypeSimple(_Profile.ObjectDictionary)
                        {
                            Name = _DT.Name,
                            BitSize = System.Convert.ToUInt32(_DT.BitSize)
                        };
                        _Simple.Properties.AddRange(ToOdProperties(_DT.Properties));

                        // Add
                        _Profile.ObjectDictionary.DataTypes.Add(_Simple);
                        #endregion
                    }
                    else
                    {
                        // Inside each branch, only items of the chosen kind are read, and items of
                        // other kinds in the same array are skipped.
                        Object _Item = _DT.Items[0];

                        if (_Item is ArrayInfoType)
                        {
                            #region Array
                            EcEsiInfoOdDataTypeArray _Array = new EcEsiInfoOdDataTypeArray(_Profile.ObjectDictionary)
                            {
                                Name = _DT.Name,
                                BitSize = (UInt32)_DT.BitSize,
                                BaseTypeName = _DT.BaseType,
                            };
                            // _Index counts only ArrayInfo entries, so the n-th ArrayInfo fills
                            // dimension n. For example, items [ArrayInfo, other, ArrayInfo] fill
                            // Dim[0] and Dim[1]. Dim must accept an index for every ArrayInfo
                            // present.
                            Int32 _Index = 0;
                            foreach (Object _AItem in _DT.Items)
                            {
                                ArrayInfoType _ArrayInfo = _AItem as ArrayInfoType;
                                if (_ArrayInfo != null)
                                {
                                    _Array.Dim[_Index] = new EcEsiInfoOdDataTypeArrayInfo()
                                    {
                                        Elements = System.Convert.ToUInt32(_ArrayInfo.Elements),
                                        LBound = System.Convert.ToUInt32(_ArrayInfo.LBound)
                                    };
                                    _Index++;
                                }
                            }
                            _Array.Properties.AddRange(ToOdProperties(_DT.Properties));

                            // Add
                            _Profile.ObjectDictionary.DataTypes.Add(_Array);
                            #endregion
                        }
                        else if (_Item is EnumInfoType)
                        {
                            #region Enum
                            EcEsiInfoOdDataTypeEnum _Enum = new EcEsiInfoOdDataTypeEnum(_Profile.ObjectDictionary)
                            {
                                Name = _DT.Name,
                                BitSize = (UInt32)_DT.BitSize,
                                BaseTypeName = _DT.BaseType,
                            };
                            foreach (Object _AItem in _DT.Items)
                            {
                                // Each constant keeps its numeric value and converted text, in the
                                // order of the schema items.
                                EnumInfoType _ArrayInfo = _AItem as EnumInfoType;
                                if (_ArrayInfo != null)
                                {
                                    _Enum.Constants.Add(new EcEsiInfoOdDataTypeEnumConstant()
                                    {
                                        Enum = System.Convert.ToInt32(_ArrayInfo.Enum),
                                        Text = ToEsiText(_ArrayInfo.Text)
                                    });
                                }
                            }
                            _Enum.Properties.AddRange(ToOdProperties(_DT.Properties));

                            // Add
                            _Profile.ObjectDictionary.DataTypes.Add(_Enum);
                            #endregion 
                        }
                        else if (_Item is SubItemType)
                        {
                            #region Complex
                            EcEsiInfoOdDataTypeComplex _Complex = new EcEsiInfoOdDataTypeComplex(_Profile.ObjectDictionary)
                            {
                                Name = _DT.Name,
                                BitSize = (UInt32)_DT.BitSize,
                            };
                            // Sub-items without a SubIdx are keyed by a counter that starts at
                            // 0x10000. Their keys therefore cannot collide with explicit
                            // subindices up to 0xFFFF.
                            UInt32 _EmptyCounter = 0x10000;
                            foreach (Object _AItem in _DT.Items)
                            {
                                SubItemType _SubItem = _AItem as SubItemType;
                                if (_SubItem != null)
                                {
                                    EcEsiInfoOdDataTypeSubItem _Item1 = new EcEsiInfoOdDataTypeSubItem(_Complex)
                                    {
                                        Flags = this.ToEcFlagsFromSubItem(_SubItem.Flags),
                                        BitOffs = (UInt32)_SubItem.BitOffs,
                                        BitSize = (UInt32)_SubItem.BitSize,
                                        Name = _SubItem.Name,
                                        TypeName = _SubItem.Type,
                                        Parent = _Complex,
                                        SubIndex = String.IsNullOrEmpty(_SubItem.SubIdx) ? (UInt32?)null : EcXmlUtility.ParseHexUInt32(_SubItem.SubIdx)
                                    };
                                    // The counter advances for every sub-item, whether keyed or
                                    // not. For sub-items [no SubIdx, SubIdx 1, no SubIdx], the
                                    // keys are 0x10000, 1 and 0x10002. When a key is already
                                    // present, the first sub-item is kept and the later one is
                                    // silently dropped.
                                    if (!_Complex.SubItems.ContainsKey(_Item1.SubIndex.HasValue ? _Item1.SubIndex.Value : _EmptyCounter))
                                        _Complex.SubItems.Add(_Item1.SubIndex.HasValue ? _Item1.SubIndex.Value : _EmptyCounter, _Item1);
                                    _EmptyCounter++;
                                }
                            }
                            _Complex.Properties.AddRange(ToOdProperties(_DT.Properties));

                            // Add
                            _Profile.ObjectDictionary.DataTypes.Add(_Complex);
                            #endregion
                        }
                    }
                }

                // Objects
                foreach (ObjectType _Obj in _AsDictionary.Objects)
                {
                    // Name, type and bit size always come from the schema object. Flags and Info
                    // are converted only when present.
                    EcEsiInfoOdObject _Object = new EcEsiInfoOdObject(_Profile.ObjectDictionary)
                    {
                        Name = ToEsiText(_Obj.Name),
                        TypeName = _Obj.Type,
                        BitSize = System.Convert.ToUInt32(_Obj.BitSize)
                    };
                    if (_Obj.Flags != null)
                        _Object.Flags = this.ToEcFlags(_Obj.Flags);
                    // Without an Index element, the object keeps its default index and the three
                    // dependency flags keep their defaults.
                    if (_Obj.Index != null)
                    {
                        _Object.Index = EcXmlUtility.ParseHexUInt32(_Obj.Index.Value);
                        // An unspecified dependency flag reads as false. This matches the writer,
                        // which marks a flag as specified only when it is true.
                        _Object.DependOnSlot = _Obj.Index.DependOnSlotSpecified ? _Obj.Index.DependOnSlot : false;
                        _Object.DependOnSlotGroup = _Obj.Index.DependOnSlotGroupSpecified ? _Obj.Index.DependOnSlotGroup : false;
                        _Object.OverwrittenByModule = _Obj.Index.OverwrittenByModuleSpecified ? _Obj.Index.OverwrittenByModule : false;
                    }
                    if (_Obj.Info != null)
                        _Object.Info = this.ToEcObjectInfo(_Obj.Info);

                    // The object's index is also its key in Objects, so the index must be settled
                    // before this Add.
                    _Profile.ObjectDictionary.Objects.Add(_Object.Index, _Object);
                }
            }

            Object[] _Elements = profileType.Items1;
            // Diagnostics are read only when Items1 holds exactly one element and that element is
            // a DiagnosticsType, which is the shape CopyProfileFields writes.
            if ((_Elements != null) && (_Elements.Length == 1))
            {
                DiagnosticsType _AsDiagnostics = _Elements[0] as DiagnosticsType;
                if (_AsDiagnostics != null)
                {
                    foreach (DiagnosticsTypeDiagMessage _Si in _AsDiagnostics.DiagMessage)
                    {
                        String _TextId = _Si.TextId;
                        EcEsiText _Text = ToEsiText(_Si.MessageText);
                        // A message that lacks a text ID, or whose text converts to null, is
                        // skipped. IDs are parsed with ParseHexUInt32, the counterpart of the
                        // ToHexDec used when writing.
                        if ((_TextId != null) && (_Text != null))
                            _Profile.DiagMessages.Add(
                                EcXmlUtility.ParseHexUInt32(_TextId), _Text);
                    }
                }
            }

            // Reached only on the typed-field path, because the raw XML path has already returned.
            return _Profile;
        }
        #endregion

        #region EcEsiInfoProfile to ProfileType

        /// <summary>
        /// Converts the specified data file.
        /// </summary>
        /// <param name="dataFile">The data file.</param>
        /// <returns></returns>
        ProfileType WriteProfile(EcEsiInfoProfile dataFile)
        {
            // Nothing to convert
            if (dataFile == null)
                return null;

            // A null model yields null rather than an empty ProfileType, and WriteProfileInto
            // fills the new object.
            ProfileType _Profile = new ProfileType();
            this.WriteProfileInto(dataFile, _Profile);
            return _Profile;
        }

        /// <summary>
        /// Converts the specified data file.
        /// </summary>
        /// <param name="dataFile">The data file.</param>
        /// <param name="profileType">Type of the profile.</param>
        void WriteProfileInto(EcEsiInfoProfile dataFile, ProfileType profileType)
        {
            // Called before Xml is inspected, so the branch below sees the profile's state after
            // UpdateCacheData.
            dataFile.UpdateCacheData();
            if (dataFile.Xml != null)
            {
                // The stored XML is parsed and saved back as a single string, so ProfileXml holds
                // text that CreateInfoProfile can load again. LoadXml throws on malformed Xml, and
                // the typed fields are left unset on this path.
                XmlDocument _Doc = new XmlDocument();
                _Doc.LoadXml(dataFile.Xml);
                profileType.ProfileXml = SerializeXmlDocument(_Doc, true, false);
            }
            else
            {
                // Without raw XML, the typed fields are copied one by one instead.
                CopyProfileFields(dataFile, profileType);
            }
        }

        /// <summary>
        /// Converts the specified profile type.
        /// </summary>
        /// <param name="dataFile">The data file.</param>
        /// <param name="profileType">Type of the profile.</param>
        internal static void CopyProfileFields(EcEsiInfoProfile dataFile, ProfileType profileType)
        {
            // ProfileNoSpecified is false when the number is zero, so a zero profile number is
            // left out of the output.
            profileType.ProfileNo = ProfileNoToInt(dataFile.ProfileNo);
            profileType.ProfileNoSpecified = dataFile.ProfileNo != 0;
            // An absent AddInfo is stored as 0 with AddInfoSpecified false, following the
            // XmlSerializer Specified-flag pattern that leaves the value out.
            profileType.AddInfo = dataFile.AddInfo.HasValue ? dataFile.AddInfo.Value : 0;
            profileType.AddInfoSpecified = dataFile.AddInfo.HasValue;

            // A channel count takes precedence. When it is set, Items holds only that Int32 and
            // any channel info list is not written, matching the reader, which stops at the first
            // Int32.
            if (dataFile.ChannelCount.HasValue)
            {
                profileType.Items = new Object[1];
                profileType.Items[0] = (Int32)dataFile.ChannelCount.Value;
            }
            else if ((dataFile.ChannelInfo != null) && (dataFile.ChannelInfo.Count > 0))
            {
                List<Object> _Objects = new List<Object>();
                foreach (EcEsiInfoProfileChannelInfo _Info in dataFile.ChannelInfo)
                {
                    ProfileTypeChannelInfo _CI = new ProfileTypeChannelInfo()
                    {
                        ProfileNo = ProfileNoToInt(_Info.ProfileNo),
                        AddInfoSpecified = _Info.AddInfo.HasValue,
                        AddInfo = _Info.AddInfo.HasValue ? _Info.AddInfo.Value : 0,
                        DisplayName = ToNameTypes(_Info.DisplayName)
                    };
                    _Objects.Add(_CI);
                }
                profileType.Items = _Objects.ToArray();
            }

            // Check object dictionary
            if (dataFile.ObjectDictionary != null)
            {
                DictionaryType _Dictionary = new DictionaryType();

                // Data types
                List<DataTypeType> _DataTypeList = new List<DataTypeType>();
                // Each data type is converted by ConvertOdDataType, in the order of
                // DataTypes.Entries.
                foreach (EcEsiInfoOdDataType _DT in dataFile.ObjectDictionary.DataTypes.Entries)
                {
                    DataTypeType _DataType = ConvertOdDataType(_DT);
                    _DataTypeList.Add(_DataType);
                }
                _Dictionary.DataTypes = _DataTypeList.ToArray();

                // Objects
                List<ObjectType> _ObjectList = new List<ObjectType>();
                // Dictionary keys are not written separately. Each object's own Index property
                // supplies the hex index text.
                foreach (KeyValuePair<UInt32, EcEsiInfoOdObject> _Obj in dataFile.ObjectDictionary.Objects)
                {
                    // Each dependency flag doubles as its Specified flag, so true values are
                    // written and false values are omitted. Reading an omitted flag back yields
                    // false again.
                    ObjectType _Object = new ObjectType()
                    {
                        BitSize = System.Convert.ToInt32(_Obj.Value.BitSize),
                        Name = ToNameTypes(_Obj.Value.Name),
                        Type = _Obj.Value.TypeName,
                        Index = new ObjectTypeIndex()
                        {
                            Value = EcXmlUtility.ToHexDec(_Obj.Value.Index),
                            DependOnSlotSpecified = _Obj.Value.DependOnSlot,
                            DependOnSlot = _Obj.Value.DependOnSlot,
                            DependOnSlotGroupSpecified = _Obj.Value.DependOnSlotGroup,
                            DependOnSlotGroup = _Obj.Value.DependOnSlotGroup,
                            OverwrittenByModuleSpecified = _Obj.Value.OverwrittenByModule,
                            OverwrittenByModule = _Obj.Value.OverwrittenByModule
                        }
                    };
                    // Flags and Info are emitted only when the model has them, mirroring the null
                    // checks on the reading side.
                    if (_Obj.Value.Flags != null)
                        _Object.Flags = ToObjectTypeFlags(_Obj.Value.Flags);
                    if (_Obj.Value.Info != null)
                        _Object.Info = ToObjectInfoType(_Obj.Value.Info);
                    _ObjectList.Add(_Object);
                }
                _Dictionary.Objects = _ObjectList.ToArray();

                profileType.Item = _Dictionary;
            }

            // Diag messages
            if ((dataFile.DiagMessages != null) && (dataFile.DiagMessages.Count > 0))
            {
                // Messages become one DiagnosticsType wrapped in a single-element Items1 array,
                // the exact shape CreateInfoProfile reads back. A null or empty message collection
                // leaves Items1 untouched.
                List<DiagnosticsTypeDiagMessage> _List = new List<DiagnosticsTypeDiagMessage>();
                foreach (KeyValuePair<UInt32, EcEsiText> _Each in dataFile.DiagMessages)
                {
                    // Keys are written through ToHexDec and read back with ParseHexUInt32.
                    DiagnosticsTypeDiagMessage _Item = new DiagnosticsTypeDiagMessage()
                    {
                        TextId = EcXmlUtility.ToHexDec(_Each.Key),
                        MessageText = ToNameTypes(_Each.Value)
                    };
                    _List.Add(_Item);
                }
                List<Object> _Objects = new List<Object>();
                _Objects.Add(
                    new DiagnosticsType()
                    {
                        DiagMessage = _List.ToArray()
                    });
                profileType.Items1 = _Objects.ToArray();
            }
        }
        #endregion

        #endregion

        #region EcEsiInfoModuleMailBox <-> ModuleTypeMailbox

        // Convert
        /// <summary>
        /// Converts the specified initialize commands.
        /// </summary>
        /// <param name="initCommands">The initialize commands.</param>
        /// <returns></returns>
        ModuleTypeMailbox CreateMailbox(List<EcEsiInfoCoeInitCommand> initCommands)
        {
            // All commands go into one CoE section. initCommands must not be null, and an empty
            // list produces an empty InitCmd array.
            ModuleTypeMailbox _Mailbox = new ModuleTypeMailbox() { CoE = new ModuleTypeMailboxCoE() };
            List<ModuleTypeMailboxCoEInitCmd> _List = new List<ModuleTypeMailboxCoEInitCmd>();
            foreach (EcEsiInfoCoeInitCommand _IC in initCommands)
            {
                ModuleTypeMailboxCoEInitCmd _InitCmd = new ModuleTypeMailboxCoEInitCmd()
                {
                    Transition = this.ExportModuleCoeTransitions(_IC.Transition)
                };
                // Dependency flags double as their Specified flags, so only true values are
                // written.
                _InitCmd.Index = new ModuleTypeMailboxCoEInitCmdIndex()
                {
                    DependOnSlotSpecified = _IC.DependOnSlot,
                    DependOnSlot = _IC.DependOnSlot,
                    DependOnSlotGroupSpecified = _IC.DependOnSlotGroup,
                    DependOnSlotGroup = _IC.DependOnSlotGroup,
                    Value = EcXmlUtility.ToHexDec(_IC.Index)
                };
                _InitCmd.SubIndex = _IC.SubIndex.ToString();
                _InitCmd.Data = new ModuleTypeMailboxCoEInitCmdData() { Value = _IC.Data };
                _InitCmd.Comment = _IC.Comment;
                // Fixed is tri-state: null becomes an unspecified element, and any other value is
                // written as given.
                _InitCmd.FixedSpecified = _IC.Fixed.HasValue;
                _InitCmd.Fixed = _IC.Fixed.HasValue ? _IC.Fixed.Value : false;
                // CompleteAccess is marked as specified only when it is true.
                _InitCmd.CompleteAccessSpecified = _IC.CompleteAccess;
                _InitCmd.CompleteAccess = _IC.CompleteAccess;
                _List.Add(_InitCmd);
            }
            _Mailbox.CoE.InitCmd = _List.ToArray();
            return _Mailbox;
        }
        /// <summary>
        /// Converts the specified mailbox.
        /// </summary>
        /// <param name="mailbox">The mailbox.</param>
        /// <returns></returns>
        List<EcEsiInfoCoeInitCommand> ReadCoeInitCommands(ModuleTypeMailbox mailbox)
        {
            // The result is an empty list, never null, when the mailbox, its CoE section or its
            // command array is missing.
            List<EcEsiInfoCoeInitCommand> _List = new List<EcEsiInfoCoeInitCommand>();
            if ((mailbox != null) && (mailbox.CoE != null) && (mailbox.CoE.InitCmd != null))
                foreach (ModuleTypeMailboxCoEInitCmd _MInit in mailbox.CoE.InitCmd)
                {
                    // Each command must carry Index and Data elements, because their Value
                    // properties are read without a null check. Unspecified flags read as false,
                    // while an unspecified Fixed stays null so the writer can leave it out again.
                    EcEsiInfoCoeInitCommand _EInit = new EcEsiInfoCoeInitCommand()
                    {
                        Transition = this.ImportModuleCoeTransitions(_MInit.Transition),
                        Index = EcXmlUtility.ParseHexUInt32(_MInit.Index.Value),
                        DependOnSlot = (_MInit.Index.DependOnSlotSpecified ? _MInit.Index.DependOnSlot : false),
                        DependOnSlotGroup = (_MInit.Index.DependOnSlotGroupSpecified ? _MInit.Index.DependOnSlotGroup : false),
                        SubIndex = EcXmlUtility.ParseHexUInt32(_MInit.SubIndex),
                        Data = _MInit.Data.Value,
                        Comment = _MInit.Comment,
                        Fixed = _MInit.FixedSpecified ? _MInit.Fixed : (Boolean?)null,
                        CompleteAccess = (_MInit.CompleteAccessSpecified ? _MInit.CompleteAccess : false)
                    };
                    _List.Add(_EInit);
                }

            return _List;
        }
        #endregion

        #region EcEsiInfoSlot <-> SlotType

        // Convert
        /// <summary>
        /// Converts the specified pdo groups.
        /// </summary>
        /// <param name="pdoGroups">The pdo groups.</param>
        /// <returns></returns>
        DeviceTypeSlotsModulePdoGroup[] ToModulePdoGroupArray(List<EcEsiInfoModulePdoGroup> pdoGroups)
        {
            // pdoGroups must not be null, because this direction has no null guard.
            List<DeviceTypeSlotsModulePdoGroup> _List = new List<DeviceTypeSlotsModulePdoGroup>();
            foreach (EcEsiInfoModulePdoGroup _Slot in pdoGroups)
            {
                // An absent alignment is written as 0 with AlignmentSpecified false. An absent
                // RxPdo or TxPdo becomes a null attribute value.
                DeviceTypeSlotsModulePdoGroup _Info = new DeviceTypeSlotsModulePdoGroup()
                {
                    Alignment = _Slot.Alignment.HasValue ? (Int32)_Slot.Alignment.Value : 0,
                    AlignmentSpecified = _Slot.Alignment.HasValue,
                    RxPdo = _Slot.RxPdo.HasValue ? _Slot.RxPdo.ToString() : null,
                    TxPdo = _Slot.TxPdo.HasValue ? _Slot.TxPdo.ToString() : null,
                };
                _List.Add(_Info);
            }
            return _List.ToArray();
        }
        /// <summary>
        /// Converts the specified pdo groups.
        /// </summary>
        /// <param name="pdoGroups">The pdo groups.</param>
        /// <returns></returns>
        List<EcEsiInfoModulePdoGroup> ToPdoGroupList(DeviceTypeSlotsModulePdoGroup[] pdoGroups)
        {
            // A null array gives an empty list, so callers always receive a list.
            List<EcEsiInfoModulePdoGroup> _List = new List<EcEsiInfoModulePdoGroup>();
            if (pdoGroups == null)
                return _List;
            foreach (DeviceTypeSlotsModulePdoGroup _Slot in pdoGroups)
            {
                // An unspecified Alignment becomes null. The PDO texts go through ParseHexUInt32B
                // with null for both extra arguments.
                EcEsiInfoModulePdoGroup _Info = new EcEsiInfoModulePdoGroup()
                {
                    Alignment = _Slot.AlignmentSpecified ? (UInt32?)((UInt32)_Slot.Alignment) : null,
                    RxPdo = EcXmlUtility.ParseHexUInt32B(_Slot.RxPdo, null, null),
                    TxPdo = EcXmlUtility.ParseHexUInt32B(_Slot.TxPdo, null, null),
                };
                _List.Add(_Info);
            }
            return _List;
        }

        /// <summary>
        /// Converts the specified slot data.
        /// </summary>
        /// <param name="slotData">The slot data.</param>
        /// <returns></returns>
        DeviceTypeSlotsSlotGroupData[] ToSlotGroupDataArray(List<EcEsiInfoSlotGroupData> slotData)
        {
            // slotData must not be null. Each SlotGroup is written through ToHexDec, and the image
            // bytes are assigned to Item.
            List<DeviceTypeSlotsSlotGroupData> _List = new List<DeviceTypeSlotsSlotGroupData>();
            foreach (EcEsiInfoSlotGroupData _Data in slotData)
            {
                DeviceTypeSlotsSlotGroupData _Info = new DeviceTypeSlotsSlotGroupData()
                {
                    SlotGroup = EcXmlUtility.ToHexDec(_Data.SlotGroup),
                    Name = ToNameTypes(_Data.Name),
                    Item = _Data.ImageData
                };
                _List.Add(_Info);
            }
            return _List.ToArray();
        }
        /// <summary>
        /// Converts the specified slot data.
        /// </summary>
        /// <param name="slotData">The slot data.</param>
        /// <returns></returns>
        List<EcEsiInfoSlotGroupData> ToSlotGroupDataList(DeviceTypeSlotsSlotGroupData[] slotData)
        {
            // A null array gives an empty list. SlotGroup is read with ParseHexInt and Item is
            // converted by AsByteArray, the reverse of ToSlotGroupDataArray.
            List<EcEsiInfoSlotGroupData> _List = new List<EcEsiInfoSlotGroupData>();
            if (slotData == null)
                return _List;
            foreach (DeviceTypeSlotsSlotGroupData _Data in slotData)
            {
                EcEsiInfoSlotGroupData _Info = new EcEsiInfoSlotGroupData()
                {
                    SlotGroup = EcXmlUtility.ParseHexInt(_Data.SlotGroup),
                    Name = ToEsiText(_Data.Name),
                    ImageData = AsByteArray(_Data.Item)
                };
                _List.Add(_Info);
            }
            return _List;
        }

        /// <summary>
        /// Converts the specified available slots.
        /// </summary>
        /// <param name="availableSlots">The available slots.</param>
        /// <param name="eni">The eni.</param>
        /// <returns></returns>
        IEnumerable<EcEsiInfoSlot> CreateSlots(SlotType[] availableSlots, EcEsiInfoSlotList eni)
        {
            // availableSlots must not be null. Each slot is constructed with eni, and its numeric
            // fields are parsed with ParseHexUInt32.
            List<EcEsiInfoSlot> _List = new List<EcEsiInfoSlot>();
            foreach (SlotType _Slot in availableSlots)
            {
                // An unspecified TreeView yields the default EEsiTreeviewType instead of
                // converting the schema value.
                EcEsiInfoSlot _Info = new EcEsiInfoSlot(eni)
                {
                    SlotGroup = EcXmlUtility.ParseHexUInt32(_Slot.SlotGroup),
                    MinInstances = EcXmlUtility.ParseHexUInt32(_Slot.MinInstances),
                    MaxInstances = EcXmlUtility.ParseHexUInt32(_Slot.MaxInstances),
                    SlotPdoIncrement = EcXmlUtility.ParseHexUInt32(_Slot.SlotPdoIncrement),
                    SlotGroupPdoIncrement = EcXmlUtility.ParseHexUInt32(_Slot.SlotGroupPdoIncrement),
                    SlotIndexIncrement = EcXmlUtility.ParseHexUInt32(_Slot.SlotIndexIncrement),
                    SlotGroupIndexIncrement = EcXmlUtility.ParseHexUInt32(_Slot.SlotGroupIndexIncrement),
                    TreeviewType = _Slot.TreeViewSpecified ? this.ToEsiTreeviewType(_Slot.TreeView) : default(EEsiTreeviewType),
                    Name = ToEsiText(_Slot.Name),
                    ImageData16X14 = AsByteArray(_Slot.Item)
                };
                if (_Slot.Items != null)
                {
                    // The type of the first item decides whether the whole Items array is read as
                    // module classes or as module idents. A first item of any other type sets
                    // neither.
                    if (_Slot.Items[0] is SlotTypeModuleClass)
                        _Info.ModuleClasses = this.FromModuleClassArray(_Slot.Items);
                    else if (_Slot.Items[0] is SlotTypeModuleIdent)
                        _Info.ModuleIdents = this.FromModuleIdentArray(_Slot.Items);
                    // Only slots with a non-null Items array are added, so slots without module
                    // classes or idents are dropped from the result.
                    _List.Add(_Info);
                }
            }
            // The result is a fully built list, not a lazily evaluated sequence.
            return _List;
        }
        #endregion
    }
}
