/*
 * Three ESI XML element models, for a PDO group, a slot group and a module class, each read their
 * values from an XPathNavigator in DeserializeXml and write them back through an XmlWriter in
 * SerializeXml. Every reader first checks its two arguments with
 * Logger.InternalError.AssertArgument and returns false when that call returns true. It then
 * parses attributes or child elements with EcXmlUtility and reports bad values to the
 * EcEsiSerializationInfo, but still returns true. Every writer emits one element per object. The
 * classes share no state; each instance holds only what its own node carried.
 */
using System.Xml;
using System.Xml.XPath;
using App.Strings;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Optional alignment and two PDO numbers of a module's PDO group; each stays null unless its
    /// attribute appears on the node.
    /// </summary>
    public class EcEsiInfoModulePdoGroup : IEcEsiSerializeable
    {
        public uint? Alignment
        {
            get;
            set;
        }

        public uint? RxPdo
        {
            get;
            set;
        }

        public uint? TxPdo
        {
            get;
            set;
        }

        /// <summary>
        /// The values come from attributes of node, not child elements; an attribute GetAttribute
        /// does not find comes back as string.Empty and leaves its property untouched.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.ModuleSerInfoNullText()))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, StringTable.ModuleNodeNullText()))
            {
                return false;
            }

            string alignmentStr = node.GetAttribute(StringTable.AlignmentNodeName(), StringTable.GetString58());
            if (alignmentStr != string.Empty)
            {
                // Alignment goes through ParseUint while the two PDO values go through
                // ParseHexInt; uint.MaxValue is treated as the failed-parse result, so an error is
                // reported and that value is left in the property.
                Alignment = EcXmlUtility.ParseUint(alignmentStr, serInfo, node);
                if (Alignment == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.AlignmentErrorText());
                }
            }

            string rxPdoStr = node.GetAttribute(StringTable.Text594(), StringTable.GetString58());
            if (rxPdoStr != string.Empty)
            {
                RxPdo = EcXmlUtility.ParseHexInt(rxPdoStr, serInfo, node);
                if (RxPdo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.RxPdoErrorText());
                }
            }

            string txPdoStr = node.GetAttribute(StringTable.Text595(), StringTable.GetString58());
            if (txPdoStr != string.Empty)
            {
                TxPdo = EcXmlUtility.ParseHexInt(txPdoStr, serInfo, node);
                if (TxPdo == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.TxPdoErrorText());
                }
            }

            // Returns true even after value errors were reported; those errors reach only serInfo.
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.ModuleWriterNullText()))
            {
                return;
            }
            
            // Each nullable value is handed to an optional-attribute helper, so the same element
            // name pairs with the same attribute names DeserializeXml reads.
            writer.WriteStartElement(StringTable.PdoGroupNodeName());

            EcXmlUtility.WriteOptionalIntAttr(writer, StringTable.AlignmentNodeName(), Alignment);
            EcXmlUtility.WriteOptionalHexAttr(writer, StringTable.Text594(), RxPdo);
            EcXmlUtility.WriteOptionalHexAttr(writer, StringTable.Text595(), TxPdo);

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Slot group entry made of a number read from an attribute, a multi-language name from a child
    /// element and optional image bytes.
    /// </summary>
    public class EcEsiInfoSlotGroupData : IEcEsiSerializeable
    {
        #region Property
        public uint SlotGroup
        {
            get; 
            set;
        }

        public EcEsiText Name
        {
            get;
            set;
        }

        public byte[] ImageData
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Falls back to StringTable.GetString58() when no Name was parsed; otherwise asks Name for
        /// its text under key 1033.
        /// </summary>
        public override string ToString()
        {
            if (Name == null)
            {
                return StringTable.GetString58();
            }
            else
            {
                return Name.Get(1033);
            }
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.ModuleSerInfoNullText()))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, StringTable.ModuleNodeNullText()))
            {
                return false;
            }
            
            // SlotGroup is not nullable, so a missing attribute leaves it at 0, and SerializeXml
            // writes that 0 because it writes the attribute unconditionally.
            string slotGroupStr = node.GetAttribute(StringTable.SlotGroupNodeName(), StringTable.GetString58());
            if (slotGroupStr != string.Empty)
            {
                SlotGroup= EcXmlUtility.ParseHexInt(slotGroupStr, serInfo, node);
                if (SlotGroup == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, node, StringTable.SlotGroupErrorText());
                }
            }
            
            // Name is replaced on every call, even by whatever the helper returns when the child
            // element is absent.
            Name = EcXmlUtility.ParseMultiLangText(node, StringTable.GetString909());

            // Passes null as the source argument, unlike EcEsiInfoModuleClass, which passes
            // serInfo.CurrentXmlSource to the same helper.
            ImageData = EcXmlUtility.ParseImage(serInfo, node, null);

            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.ModuleWriterNullText()))
            {
                return;
            }

            // Start element.
            writer.WriteStartElement(StringTable.SlotGroupDataNodeName());

            // SlotGroup.
            writer.WriteAttributeString(StringTable.SlotGroupNodeName(), EcXmlUtility.ToHexDec(SlotGroup));

            // Name.
            EcXmlUtility.WriteMultiLangText(writer, StringTable.GetString909(), Name);

            // Img.
            if (ImageData != null)
            {
                // The image is written as a hex-binary text element only when bytes exist, so a
                // slot group without an image produces no image element.
                writer.WriteElementString(StringTable.GetString294(), EcXmlUtility.ToHexBinary(ImageData));
            }

            // End element.
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Module class entry whose class text, vendor id, name and image are all read from child
    /// elements of the node rather than attributes.
    /// </summary>
    public class EcEsiInfoModuleClass : IEcEsiSerializeable
    {
        #region Property
        public string Class
        {
            get; 
            set;
        }

        public uint? VendorId
        {
            get; 
            set;
        }

        public EcEsiText Name
        {
            get;
            set;
        }

        public byte[] ImageData16X14
        {
            get;
            set;
        }
        #endregion

        public override string ToString()
        {
            if (Name == null)
            {
                return StringTable.GetString58();
            }
            else
            {
                return Name.Get(1033);
            }
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.ModuleClassSerInfoNullText()))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, StringTable.ModuleClassNodeNullText()))
            {
                return false;
            }

            // Name.
            Name = EcXmlUtility.ParseMultiLangText(node, StringTable.GetString909());

            // Class.
            var classNode = node.SelectSingleNode(StringTable.ClassNodeName());
            // Class becomes null when its child element is absent; SerializeXml still writes the
            // element, which XmlWriter renders empty for a null value.
            Class = classNode != null ? classNode.Value : null;

            // VendorId.
            var vendorIdNode = node.SelectSingleNode(StringTable.GetString853());
            if (vendorIdNode != null)
            {
                // Unlike the attribute readers in this file, VendorId is assigned only when the
                // parse did not return uint.MaxValue, so a bad value is reported and VendorId
                // stays null.
                uint vendorIdValue = EcXmlUtility.ParseHexInt(serInfo, vendorIdNode);
                if (vendorIdValue == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, vendorIdNode, StringTable.VendorIdErrorText());
                }
                else
                {
                    VendorId = vendorIdValue;
                }
            }

            // ImageData16X14.
            ImageData16X14 = EcXmlUtility.ParseImage(serInfo, node, serInfo.CurrentXmlSource);
            
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.ModuleWriterNullText()))
            {
                return;
            }
            
            // Start element.
            writer.WriteStartElement(StringTable.ModuleClassNodeName());

            // Class.
            writer.WriteElementString(StringTable.ClassNodeName(), Class);

            // VendorId.
            if (VendorId != null)
            {
                writer.WriteElementString(StringTable.GetString853(), VendorId.ToString());
            }

            // Name.
            EcXmlUtility.WriteMultiLangText(writer, StringTable.GetString909(), Name);

            // Img.
            if (ImageData16X14 != null)
            {
                // Written only when an image was read or set, matching the optional read above.
                writer.WriteElementString(StringTable.GetString294(), EcXmlUtility.ToHexBinary(ImageData16X14));
            }

            // End element.
            writer.WriteEndElement();
        }
    }
}
