/*
 * Describes one slot of a modular device: which module idents and module classes may be plugged
 * in, the slot group, the instance limits and four increments used for PDO and index offsets. Each
 * increment may be overridden per slot; when it is not, its getter falls back to the owning slot
 * list, which is why the constructor demands that list. DeserializeXml fills the slot from an
 * XPath node's attributes and children, and SerializeXml writes a Slot element back. ModuleAllowed
 * and GetDefaultModule query the module lists filled while reading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.Schema;
using DraneZa;
using EniExport;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoSlot : IEcEsiSerializeable
    {
        #region Members
        #region State
        /// <summary>
        /// For all four fields, null means this slot has no override, and the matching property
        /// then returns the slot list's value instead.
        /// </summary>
        private System.Nullable<UInt32> _slotPdoIncrement = null;
        private System.Nullable<UInt32> _slotGroupPdoIncrement = null;
        private System.Nullable<UInt32> _slotIndexIncrement = null;
        private System.Nullable<UInt32> _slotGroupIndexIncrement = null;

        #endregion State
        #region Parameters
        /// <summary>
        /// module slot list
        /// </summary>
        public EcEsiInfoSlotList SlotList
        {
            get;
            private set;
        }

        /// <summary>
        /// slot name
        /// </summary>
        public EcEsiText Name
        {
            get;
            set;
        }

        /// <summary>
        /// module idents that can be plugged into this slot
        /// </summary>
        public List<EcEsiInfoModuleIdent> ModuleIdents
        {
            get;
            set;
        }

        /// <summary>
        /// module classes that can be plugged into this slot
        /// </summary>
        public List<EcEsiInfoModuleClass> ModuleClasses
        {
            get;
            set;
        }

        /// <summary>
        /// image data for the icon (16x14 pixel)
        /// </summary>
        public Byte[] ImageData16X14
        {
            get;
            set;
        }
        #endregion Parameters

        #region Config Data
        /// <summary>
        /// slot group of this slot
        /// </summary>
        public UInt32 SlotGroup
        {
            get;
            set;
        }

        /// <summary>
        /// min instances of this slot
        /// </summary>
        public UInt32 MinInstances
        {
            get;
            set;
        }

        /// <summary>
        /// max instances of this slot
        /// </summary>
        public UInt32 MaxInstances
        {
            get;
            set;
        }

        /// <summary>
        /// slot pdo increment override
        /// </summary>
        public UInt32 SlotPdoIncrement
        {
            get
            {
                // Example: if the slot list's increment is 16 and the slot had no
                // ESlotPdoIncrement attribute, 16 is returned; after the attribute is read as 2,
                // every later read returns 2.
                if (_slotPdoIncrement != null)
                    return (UInt32)_slotPdoIncrement;
                return SlotList.SlotPdoIncrement;
            }
            set
            {
                // The setter takes a plain UInt32, so once an override is set, the property cannot
                // clear it back to null and the list's value is no longer followed.
                _slotPdoIncrement = value;
            }
        }

        /// <summary>
        /// slot group pdo increment override
        /// </summary>
        public UInt32 SlotGroupPdoIncrement
        {
            get
            {
                // The null check is written the other way round here, but the rule is the same as
                // for SlotPdoIncrement: the override wins and the list supplies the fallback.
                if (_slotGroupPdoIncrement == null)
                    return SlotList.SlotGroupPdoIncrement;
                return (UInt32)_slotGroupPdoIncrement;
            }
            set
            {
                _slotGroupPdoIncrement = value;
            }
        }

        /// <summary>
        /// slot index increment override
        /// </summary>
        public UInt32 SlotIndexIncrement
        {
            get
            {
                if (_slotIndexIncrement == null)
                    return SlotList.SlotIndexIncrement;
                return (UInt32)_slotIndexIncrement;
            }
            set
            {
                _slotIndexIncrement = value;
            }
        }

        /// <summary>
        /// slot group index increment override
        /// </summary>
        public UInt32 SlotGroupIndexIncrement
        {
            get
            {
                if (_slotGroupIndexIncrement == null)
                    return SlotList.SlotGroupIndexIncrement;
                return (UInt32)_slotGroupIndexIncrement;
            }
            set
            {
                _slotGroupIndexIncrement = value;
            }
        }

        /// <summary>
        /// treeview node type
        /// </summary>
        public EEsiTreeviewType TreeviewType
        {
            get;
            set;
        }
        #endregion
        #endregion Members

        #region Creation
        /// <summary>
        /// Throws rather than returning, because every increment getter without an override
        /// dereferences SlotList. The module lists start empty, which ModuleAllowed treats as no
        /// restriction.
        /// </summary>
        public EcEsiInfoSlot(EcEsiInfoSlotList slotList)
        {
            if (Logger.InternalError.AssertArgument(slotList != null, "slotList != null"))
                throw new ArgumentNullException("slotList");
            SlotList = slotList;
            ModuleIdents = new List<EcEsiInfoModuleIdent>();
            ModuleClasses = new List<EcEsiInfoModuleClass>();
        }
        #endregion Creation

        #region Inherited from System.Object
        /// <summary>
        /// Uses "nn" when no name was read; otherwise it uses the name text for language id 1033.
        /// </summary>
        public override string ToString()
        {
            if (Name == null)
                return "nn";
            return Name.Get(1033);
        }
        #endregion Inherited from System.Object

        #region Interface
        /// <summary>
        /// checks if a module is allowed to be plugged into this slot
        /// </summary>
        public Boolean ModuleAllowed(EcEsiInfoModuleType moduleType)
        {
            // no restrictions -> all modules allowed
            if (ModuleIdents.Count == 0 && ModuleClasses.Count == 0)
                return true;

            // module classs restrictions -> module class not allowed
            if (!String.IsNullOrEmpty(moduleType.ModuleClass) &&
                ModuleClasses.Count > 0 &&
                ModuleClasses.FirstOrDefault(x => x.Class == moduleType.ModuleClass) == null)
                return false;

            // module ident restrictions -> module ident not allowed
            if (ModuleIdents.Count > 0 &&
                ModuleIdents.FirstOrDefault(y => y.Ident == moduleType.ModuleIdent) == null)
                return false;
            // Both restrictions passed. Example: with classes {"A"} and no idents, a module of
            // class "A" is allowed and class "B" is rejected. A module with an empty class skips
            // the class check, so with idents {5} it is allowed only if its ident is 5.
            return true;
        }

        /// <summary>
        /// Returns the first ident flagged Default in list order, which is the order of the
        /// elements read. It returns null when the list is empty or has no flag set.
        /// </summary>
        public EcEsiInfoModuleIdent GetDefaultModule()
        {
            foreach (EcEsiInfoModuleIdent ident in ModuleIdents)
            {
                if (ident.Default)
                    return ident;
            }
            return null;
        }
        #endregion Interface

        #region Serialization
        /// <summary>
        /// deserializes the XML data and fills the module tree
        /// </summary>
        /// <param name="serInfo">ESI serialization info</param>
        /// <param name="node">the xpath node to read from</param>
        public Boolean DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo != null"))
                return false;
            if (Logger.InternalError.AssertArgument(node != null, "node != null"))
                return false;

            String sValue = node.GetAttribute("ESlotType", "");
            if (sValue != String.Empty)
            {
                SlotGroup = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                // A result of UInt32.MaxValue is taken as a failed parse. The error is reported
                // but the value stays stored and reading goes on with the next attribute, as it
                // does for every attribute below.
                if (SlotGroup == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot group ident");
            }

            sValue = node.GetAttribute("ESlotMinInstances", "");
            if (sValue != String.Empty)
            {
                MinInstances = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                if (MinInstances == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot min instances");
            }

            sValue = node.GetAttribute("ESlotMaxInstances", "");
            if (sValue != String.Empty)
            {
                MaxInstances = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                if (MaxInstances == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot max instances");
            }

            sValue = node.GetAttribute("ESlotPdoIncrement", "");
            if (sValue != String.Empty)
            {
                // Assigning through the property stores an override, so from now on this slot no
                // longer follows the slot list's value. The check that follows reads the override
                // back.
                SlotPdoIncrement = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                if (SlotPdoIncrement == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot pdo increment");
            }

            sValue = node.GetAttribute("ESlotGroupPdoIncrement", "");
            if (sValue != String.Empty)
            {
                SlotGroupPdoIncrement = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                if (SlotGroupPdoIncrement == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot group pdo increment");
            }

            sValue = node.GetAttribute("ESlotIndexIncrement", "");
            if (sValue != String.Empty)
            {
                SlotIndexIncrement = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                if (SlotIndexIncrement == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot index increment");
            }

            sValue = node.GetAttribute("ESlotGroupIndexIncrement", "");
            if (sValue != String.Empty)
            {
                SlotGroupIndexIncrement = EcXmlUtility.ParseHexInt(sValue, serInfo, node);
                if (SlotGroupIndexIncrement == UInt32.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse slot group index increment");
            }

            sValue = node.GetAttribute("ETreeviewType", "");
            if (sValue != String.Empty)
            {
                // Text not matching one of the four known names yields EUndef.
                TreeviewType = TreeviewTypeExtensions.ParseTreeviewType(TreeviewType, sValue);
            }

            // Name
            Name = EcXmlUtility.ParseMultiLangText(node, "Name");

            // ModuleIdents
            XPathNodeIterator moduleIdents = node.Select("ModuleIdent");
            // The list built from the ModuleIdent children replaces whatever the constructor or an
            // earlier read assigned.
            ModuleIdents = EcEsiSerializeableList<EcEsiInfoModuleIdent>.DeserializeXml(serInfo, moduleIdents, new Object[] { });

            // ModuleClasses
            XPathNodeIterator moduleClasses = node.Select("ModuleClass");
            ModuleClasses = EcEsiSerializeableList<EcEsiInfoModuleClass>.DeserializeXml(serInfo, moduleClasses, new Object[] { });

            // Slot image data
            ImageData16X14 = EcXmlUtility.ParseImage(serInfo, node, serInfo.CurrentXmlSource);
            // Parse errors above are only reported, so once both arguments pass their checks this
            // always returns true.
            return true;
        }

        /// <summary>
        /// writes the ESI data in XML format
        /// </summary>
        /// <param name="writer">the XML writer</param>
        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer != null"))
                return;

            writer.WriteStartElement("Slot");

            // MinInstances and MaxInstances are always written as decimal text, while the slot
            // group and increments go through the optional writer.
            EcXmlUtility.WriteOptionalIntAttr(writer, "ESlotType", SlotGroup);

            writer.WriteAttributeString("ESlotMinInstances", MinInstances.ToString());

            writer.WriteAttributeString("ESlotMaxInstances", MaxInstances.ToString());

            // The backing fields are written, not the properties, so values that come from the
            // slot list are not copied into this slot's attributes and stay inherited after a
            // round trip.
            EcXmlUtility.WriteOptionalIntAttr(writer, "ESlotPdoIncrement", _slotPdoIncrement);

            EcXmlUtility.WriteOptionalIntAttr(writer, "ESlotGroupPdoIncrement", _slotGroupPdoIncrement);

            EcXmlUtility.WriteOptionalIntAttr(writer, "ESlotIndexIncrement", _slotIndexIncrement);

            EcXmlUtility.WriteOptionalIntAttr(writer, "ESlotGroupIndexIncrement", _slotGroupIndexIncrement);

            // EUndef is left out, and every other value is written with the same text that
            // ParseTreeviewType accepts when reading.
            if (TreeviewType != EEsiTreeviewType.EUndef)
                writer.WriteAttributeString("ETreeviewType", TreeviewType.ToXmlName());

            // Name
            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);

            // ModuleIdents
            EcEsiSerializeableList<EcEsiInfoModuleIdent>.SerializeXml(writer, ModuleIdents, null);

            // ModuleClass
            EcEsiSerializeableList<EcEsiInfoModuleClass>.SerializeXml(writer, ModuleClasses, null);

            // Slot image data
            if (ImageData16X14 != null)
                writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData16X14));

            // Closes the Slot element opened above, after all its attributes and child elements.
            writer.WriteEndElement();
        }
        #endregion Serialization
    }
}
