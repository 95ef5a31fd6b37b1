/*
 * Holds a device's sync manager and sync unit entries and converts each one to and from a single
 * XML element. DeserializeXml reads optional attributes through EcXmlUtility and reports any value
 * that parses to uint.MaxValue as an error. It then takes the element's text as the manager type
 * or the unit content. SerializeXml writes the attributes first and the text last. Each
 * EcEsiInfoSyncUnit is bound to an EcEsiInfoSlave when it is constructed, and its task index is
 * its position in that slave's SyncUnits list.
 */
using SolreDor.Source.Utils;

namespace SolreDor.Xml.Esi
{
    using System;
    using System.Xml;
    using System.Xml.XPath;
    using System.Collections.Generic;

    using DraneZa;

    /// <summary>
    /// A nullable property left null means its attribute was absent and will not be written back.
    /// StartAddress, ControlByte and OpOnly are plain values, so they default to 0 or false when
    /// their attribute is missing.
    /// </summary>
    public class EcEsiInfoSyncManager : IEcEsiSerializeable
    {
        public EcEsiSyncManagerType Type { get; set; }
        public uint? MinSize { get; set; }

        public uint? MaxSize { get; set; }

        public uint? DefaultSize { get; set; }

        public uint StartAddress { get; set; }

        public byte ControlByte { get; set; }

        public bool? Enable { get; set; }

        public bool? Virtual { get; set; }

        public bool OpOnly { get; set; }

        /// <summary>
        /// Scans from the front and returns the position of the first entry whose Type matches.
        /// Null entries are skipped but still counted, so for a list of {null, Inputs} a search for
        /// Inputs returns 1. A null list, or a list with no match, returns -1.
        /// </summary>
        public static int LookupFirstOf(List<EcEsiInfoSyncManager> smList, EcEsiSyncManagerType type)
        {
            if (smList == null)
            {
                return -1;
            }

            var idx = 0;
            foreach (var sm in smList)
            {
                if (sm != null && sm.Type == type)
                {
                    return idx;
                }

                idx++;
            }

            return -1;
        }

        /// <summary>
        /// Gives, for example, "EInputs:True". When Enable is null the part after the colon is
        /// empty, as in "EInputs:".
        /// </summary>
        public override String ToString()
        {
            return this.Type + ":" + this.Enable;
        }

        #region "Deserialize From XML"
        /// <summary>
        /// Always returns true, so callers learn of bad values only through the errors reported
        /// into serInfo. An attribute that is absent (GetAttribute yields an empty string) leaves
        /// its property at its current value.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Size Attribute
            string sizeStr = node.GetAttribute(EcEsiTokenConstants.EcTokenMinSize, string.Empty);
            if (sizeStr != String.Empty)
            {
                // uint.MaxValue is the failure result checked after every ParseHexInt call here.
                // For the sizes it is reported but still stored in the property.
                this.MinSize = EcXmlUtility.ParseHexInt(sizeStr, serInfo, node);
                if (this.MinSize == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, EcErrorHandling.FormatResString(EcTokenStrings.GcResSmalToBig, EcEsiTokenConstants.EcTokenMinSize));
                }
            }
            sizeStr = node.GetAttribute(EcEsiTokenConstants.EcTokenMaxSize, string.Empty);
            if (sizeStr != String.Empty)
            {
                this.MaxSize = EcXmlUtility.ParseHexInt(sizeStr, serInfo, node);
                if (this.MaxSize == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, EcErrorHandling.FormatResString(EcTokenStrings.GcResSmalToBig, EcEsiTokenConstants.EcTokenMaxSize));
                }
            }
            sizeStr = node.GetAttribute(EcEsiTokenConstants.EcTokenDefaultSize, string.Empty);
            if (sizeStr != String.Empty)
            {
                this.DefaultSize = EcXmlUtility.ParseHexInt(sizeStr, serInfo, node);
                if (this.DefaultSize == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, EcErrorHandling.FormatResString(EcTokenStrings.GcResSmalToBig, EcEsiTokenConstants.EcTokenDefaultSize));
                }
            }

            string startStr = node.GetAttribute(EcEsiTokenConstants.EcTokenStartAddress, string.Empty);
            // Unlike the other attributes, StartAddress is parsed without first checking for an
            // empty attribute, so it always takes whatever ParseHexInt returns.
            this.StartAddress = EcXmlUtility.ParseHexInt(startStr, serInfo, node);
            if (this.StartAddress == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, EcErrorHandling.FormatResString(EcTokenStrings.GcResSmalToBig, EcEsiTokenConstants.EcTokenStartAddress));
            }

            string ctrlByteStr = node.GetAttribute(EcEsiTokenConstants.EcTokenControlByte, string.Empty);
            if (ctrlByteStr != String.Empty)
            {
                // Control Byte is 1 unsigned byte
                uint tmpByte = EcXmlUtility.ParseHexInt(ctrlByteStr, serInfo, node);
                if (tmpByte == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, EcErrorHandling.FormatResString(EcTokenStrings.GcResSmalToBig, EcEsiTokenConstants.EcTokenControlByte));
                }
                else
                {
                    // The cast keeps only the low 8 bits of the parsed value. For example, a
                    // parsed 0x1FF is stored as 0xFF.
                    this.ControlByte = (byte)tmpByte;
                }
            }
            string mgrEnStr = node.GetAttribute(EcEsiTokenConstants.EcTokenEnable, string.Empty);
            if (mgrEnStr != String.Empty)
            {
                uint tmpBool = EcXmlUtility.ParseHexInt(mgrEnStr, serInfo, node);
                // Only 0 and 1 are accepted. Any other number, such as 2, is reported with the
                // same error as a parse failure, and Enable keeps its earlier value.
                if ((tmpBool == uint.MaxValue) || ((tmpBool != 0) && (tmpBool != 1)))
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, EcErrorHandling.FormatResString(EcTokenStrings.GcResSmalToBig, EcEsiTokenConstants.EcTokenEnable));
                }
                else
                {
                    this.Enable = (tmpBool == 1) ? true : false;
                }
            }

            string virtStr = node.GetAttribute(EcEsiTokenConstants.EcTokenVirtual, string.Empty);
            if (virtStr != String.Empty)
            {
                this.Virtual = EcXmlUtility.ParseBoolean(serInfo, virtStr);
            }

            string opOnlyStr = node.GetAttribute(EcEsiTokenConstants.EcTokenOpOnly, string.Empty);
            if (opOnlyStr != String.Empty)
            {
                this.OpOnly = EcXmlUtility.ParseBoolean(serInfo, opOnlyStr);
            }

            // The element's text content, not an attribute, selects the manager type. Any text
            // that matches none of the four tokens gives EUndefined.
            switch (node.Value)
            {
                case (EcEsiTokenConstants.EcTokenMailboxOut): { Type = EcEsiSyncManagerType.EMboxOut; } break;
                case (EcEsiTokenConstants.EcTokenMailboxIn): { Type = EcEsiSyncManagerType.EMboxIn; } break;
                case (EcEsiTokenConstants.EcTokenOutputs): { Type = EcEsiSyncManagerType.EOutputs; } break;
                case (EcEsiTokenConstants.EcTokenInputs): { Type = EcEsiSyncManagerType.EInputs; } break;
                default: { Type = EcEsiSyncManagerType.EUndefined; } break;
            }

            return (true);
        }
        /// <summary>
        /// All attributes must be written before WriteValue, because XmlWriter cannot add
        /// attributes to an element once its content has started.
        /// </summary>
        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement(EcEsiTokenConstants.EcTokenManagerInfos);

            EcXmlUtility.WriteOptionalIntAttr(writer, EcEsiTokenConstants.EcTokenMinSize, this.MinSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, EcEsiTokenConstants.EcTokenMaxSize, this.MaxSize);
            EcXmlUtility.WriteOptionalIntAttr(writer, EcEsiTokenConstants.EcTokenDefaultSize, this.DefaultSize);

            EcXmlUtility.WriteOptionalHexAttr(writer, EcEsiTokenConstants.EcTokenStartAddress, this.StartAddress);
            EcXmlUtility.WriteOptionalHexAttr(writer, EcEsiTokenConstants.EcTokenControlByte, this.ControlByte);
            // Enable is written as "1" or "0", the only two values DeserializeXml accepts, and
            // only when it has been set.
            if (Enable != null)
            {
                writer.WriteAttributeString(EcEsiTokenConstants.EcTokenEnable, Enable.Value ? "1" : "0");
            }

            EcXmlUtility.WriteOptionalBoolAttr(writer, EcEsiTokenConstants.EcTokenVirtual, this.Virtual);
            EcXmlUtility.WriteOptionalBoolAttr(writer, EcEsiTokenConstants.EcTokenOpOnly, this.OpOnly);

            // type
            string tmpType = "undefined";
            switch (Type)
            {
                case EcEsiSyncManagerType.EMboxOut: { tmpType = EcEsiTokenConstants.EcTokenMailboxOut; } break;
                case EcEsiSyncManagerType.EMboxIn: { tmpType = EcEsiTokenConstants.EcTokenMailboxIn; } break;
                case EcEsiSyncManagerType.EOutputs: { tmpType = EcEsiTokenConstants.EcTokenOutputs; } break;
                case EcEsiSyncManagerType.EInputs: { tmpType = EcEsiTokenConstants.EcTokenInputs; } break;
            }

            writer.WriteValue(tmpType);

            writer.WriteEndElement();
        }
        #endregion "De/Serialize Object"
    }

    public class EcEsiInfoSyncUnit : IEcEsiSerializeable
    {
        /// <summary>
        /// Recomputed on every read from the unit's position in the owner's SyncUnits list, so
        /// reordering that list changes it. If the unit is not in the list, IndexOf gives -1, which
        /// the uint cast turns into 4294967295.
        /// </summary>
        public uint CyclicTaskIdx
        {
            get
            {
                return (uint)InformationSlave.SyncUnits.IndexOf(this);
            }
        }

        internal EcEsiInfoSlave InformationSlave { get; private set; }

        public bool? SeparateSu { get; set; }

        public bool? SeparateFrame { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// The owning slave is fixed here and cannot be changed later, because the setter is
        /// private. An exception is thrown when AssertArgument returns true for the slave != null
        /// check.
        /// </summary>
        public EcEsiInfoSyncUnit(EcEsiInfoSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, EcTokenStrings.GetCmdInvaSynPhyParent))
            {
                throw new ArgumentNullException("slave");
            }
            this.InformationSlave = slave;
        }

        public override String ToString()
        {
            return Content + ":" + CyclicTaskIdx + App.Strings.StringTable.GetString57();
        }

        #region "De/Serialize Object"
        /// <summary>
        /// Always returns true. The two flags change only when their attributes are present, while
        /// Content is always replaced with the element's text.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            string tmpStr = node.GetAttribute(EcEsiTokenConstants.EcTokenSeparateSu, string.Empty);
            if (tmpStr != String.Empty)
            {
                this.SeparateSu = EcXmlUtility.ParseBoolean(serInfo, tmpStr);
            }
            tmpStr = node.GetAttribute(EcEsiTokenConstants.EcTokenSeparateFrame, string.Empty);
            if (tmpStr != String.Empty)
            {
                SeparateFrame = EcXmlUtility.ParseBoolean(serInfo, tmpStr);
            }
            Content = node.Value;
            return (true);
        }

        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement(EcEsiTokenConstants.EcTokenDevSyncUnit);

            EcXmlUtility.WriteOptionalBoolAttr(writer, EcEsiTokenConstants.EcTokenSeparateSu, this.SeparateSu);
            EcXmlUtility.WriteOptionalBoolAttr(writer, EcEsiTokenConstants.EcTokenSeparateFrame, this.SeparateFrame);
            // A null Content produces an element with attributes only and no text.
            if (Content != null)
            {
                writer.WriteValue(Content);
            }

            writer.WriteEndElement();
        }

        #endregion "De/Serialize Object"
    }
}
