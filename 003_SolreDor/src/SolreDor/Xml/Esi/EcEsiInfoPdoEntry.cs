/*
 * Reads and writes one PDO entry of an ESI description. Optional attributes set Hide, Fixed and
 * the slot dependencies, child elements give the hex index, optional sub-index, bit length, name,
 * comment and data type info, and an attribute on the info element gives the byte swap mode. An
 * index of 0 marks a padding entry: it needs no name or info when read, and its sub-index, name
 * and info are left out when written.
 */
namespace SolreDor.Xml.Esi {
    using SolreDor.Xml.Eni;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.XPath;
    using DraneZa.Logger;
    using System;
    using App.Strings;

    /// <summary>
    /// Errors found while reading are reported through ReportEsiError but do not stop the read;
    /// DeserializeXml returns true once it reaches its end.
    /// </summary>
    public class EcEsiInfoPdoEntry : IEcEsiSerializeable {

        public string DScale { get; set; }

        public EcEsiPdoEntrySwapDataType SwapData { get; set; }

        public bool? Fixed { get; set; }

        /// <summary>
        /// Name of this Pdo entry.
        /// </summary>
        public EcEsiText Name { get; set; }

        /// <summary>
        /// Reference to the slot device type to be used if this element is included in a PDO
        /// </summary>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Reference to the slot device type to be used if this element is included in a PDO
        /// </summary>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// OD index of the operational data
        /// </summary>
        /// <remarks>
        /// An index value of 0 means this entry describes a gap in PDO or a padding
        /// PDO entry.
        /// </remarks>
        public uint Index { get; set; }

        /// <summary>
        /// Sub-index of the operational data; may be omitted for whole data objects
        /// </summary>
        public uint? Subindex { get; set; }

        /// <summary>
        /// Width of the entry, measured in bit; equals width of the complex data type
        /// </summary>
        public uint BitLen { get; set; }

        /// <summary>
        /// Placeholder for comments.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// The name of the date type, as named in the OD is entered here.
        /// </summary>
        public string Datatype { get; set; }

        /// <summary>
        /// Read from an optional attribute but not written by SerializeXml.
        /// </summary>
        internal bool? Hide { get; set; }

        public override string ToString() {
            // Joins the name text, the bit length and two fixed strings, e.g. for display in
            // lists.
            return Name + StringTable.GetString271() + BitLen + StringTable.GetString57();
        }

        #region Implementation of IEcEsiSerializeable
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node) {
            // XPathNavigator.GetAttribute returns an empty string for a missing attribute, so each
            // optional value is parsed only when it is present and otherwise keeps its current
            // value.
            var navHide = node.GetAttribute(StringTable.GetString1836(), StringTable.GetString58());
            if (navHide != string.Empty) {
                Hide = EcXmlUtility.ParseBoolean(serInfo, navHide);
            }

            var navFixed = node.GetAttribute(StringTable.GetString1773(), StringTable.GetString58());
            if (navFixed != string.Empty) {
                Fixed = EcXmlUtility.ParseBoolean(serInfo, navFixed);
            }

            var navIndex = node.SelectSingleNode(StringTable.GetString1222());
            var dev = navIndex.GetAttribute(StringTable.GetString1776(), StringTable.GetString58());
            if (dev != string.Empty) {
                DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, dev);
            }
            var src = navIndex.GetAttribute(StringTable.GetString1777(), StringTable.GetString58());
            if (src != string.Empty) {
                DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, src);
            }
            Index = EcXmlUtility.ParseHexInt(serInfo, navIndex);
            // uint.MaxValue is what the parser returns on failure here; the error is reported but
            // reading goes on with that value.
            if (Index == uint.MaxValue) {
                EcXmlUtility.ReportEsiError(serInfo, navIndex, StringTable.GetString1837());
            }


            var navSubIndex = node.SelectSingleNode(StringTable.Text655());
            if (navSubIndex != null) {
                Subindex = EcXmlUtility.ParseHexInt(serInfo, navSubIndex);
                if (Subindex == uint.MaxValue) {
                    EcXmlUtility.ReportEsiError(serInfo, navSubIndex, StringTable.GetString1838());
                }
            }

            var navBitLen = node.SelectSingleNode(StringTable.GetString1223());
            BitLen = EcXmlUtility.ParseUint(serInfo, navBitLen);

            Name = EcXmlUtility.ParseMultiLangText(node, StringTable.GetString909());
            // A missing name is an error only for a real entry; a placeholder text under language
            // code 1033 is put in so later code always has a name.
            if (Name == null && Index != 0) {
                EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1839());
                Name = new EcEsiText(StringTable.GetString814(), 1033);
            }
            var navComment = node.SelectSingleNode(StringTable.GetString1018());
            if (navComment != null) {
                Comment = navComment.Value;
            }

            var navInfo = node.SelectSingleNode(StringTable.GetString981());
            // A padding entry with index 0 may lack the info element; any other entry without it
            // is reported, and DScale, SwapData and Datatype keep their defaults.
            if (navInfo == null) {
                if (Index != 0) {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.GetString1840());
                }
            } else {
                var navDScale = navInfo.GetAttribute(StringTable.GetString1224(), StringTable.GetString58());
                if (navDScale != string.Empty) {
                    DScale = navDScale;
                }

                var navSwapData = navInfo.GetAttribute(StringTable.GetString1225(), StringTable.GetString58());
                if (navSwapData != string.Empty) {
                    // ENI files spell the swap mode with a different helper, whose result is cast
                    // to this enum; other files use the local Parse, which ignores the current
                    // SwapData value.
                    if (serInfo.FileType == EcEsiSerializationInfo.EFileType.EEni) {
                        SwapData = (EcEsiPdoEntrySwapDataType)SyvoLioPdoEntrySwapDataTypeHelper.Parse(navSwapData);
                    } else {
                        SwapData = SwapData.Parse(navSwapData);
                    }
                }

                // An empty info text is stored as null rather than as an empty string.
                Datatype = string.IsNullOrEmpty(navInfo.Value) ? null : navInfo.Value;
            }

            return true;
        }
        public void SerializeXml(XmlWriter writer) {
            writer.WriteStartElement(StringTable.Text562());
            EcXmlUtility.WriteOptionalBoolAttr2(writer, StringTable.GetString1773(), Fixed);

            writer.WriteStartElement(StringTable.GetString1222());
            EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1776(), DependOnSlot);
            EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1777(), DependOnSlotGroup);
            writer.WriteValue(EcXmlUtility.ToHexDec(Index));
            writer.WriteEndElement();

            // The sub-index is written in decimal and only for a real entry, matching the reader,
            // which lets padding entries skip it.
            if (Subindex != null && Index != 0) {
                writer.WriteElementString(StringTable.Text655(), Subindex.ToString());
            }
            writer.WriteElementString(StringTable.GetString1223(), BitLen.ToString());
            // Name and the info element are written only when Index is nonzero, so a padding entry
            // with index 0 comes out as just the index, bit length and optional comment.
            if (Index != 0) {
                EcXmlUtility.WriteMultiLangText(writer, StringTable.GetString909(), Name);
            }
            if (Comment != null) {
                writer.WriteStartElement(StringTable.GetString1018());
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            if (Index != 0) {
                writer.WriteStartElement(StringTable.GetString981());
                if (DScale != null) {
                    writer.WriteAttributeString(StringTable.GetString1224(), DScale);
                }
                // ENoSwap is the default and is left out, so only a real swap mode is written as
                // an attribute.
                if (SwapData != EcEsiPdoEntrySwapDataType.ENoSwap) {
                    writer.WriteAttributeString(StringTable.GetString1225(), SwapData.GetName());
                }
                writer.WriteString(Datatype);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        #endregion
    }
}
