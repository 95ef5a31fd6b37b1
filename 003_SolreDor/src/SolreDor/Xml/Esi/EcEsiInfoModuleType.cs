/*
 * Describes one module type read from a Module element: its ident, class, PDO group, name, PDO
 * lists, CoE init commands, profile, DC operation mode and image. DeserializeXml fills the object
 * through XPath. It returns false when the mandatory ModuleIdent attribute of Type cannot be read,
 * and EcEsiInfoModuleTypeList then drops the module. SerializeXml writes a Module element with
 * Type first, then Name, the three PDO lists, an optional Mailbox/CoE block, Profile, DCOpMode and
 * Image16x14. Each module keeps a reference to the list that created it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoModuleType : IEcEsiSerializeable
    {
        /// <summary>
        /// Set once by the constructor to the owning list. The private setter keeps it from being
        /// reassigned from outside.
        /// </summary>
        public EcEsiInfoModuleTypeList ModuleList { get; private set; }
        public string Type { get; set; }
        /// <summary>
        /// Null when the Module element has no Crc attribute, and in that case no Crc attribute is
        /// written back.
        /// </summary>
        public uint? Crc32 { get; set; }
        public uint ModuleIdent { get; set; }
        public string ModuleClass { get; set; }
        public uint ModulePdoGroup { get; set; }
        /// <summary>
        /// Nullable, so an absent attribute stays distinct from an explicit false.
        /// </summary>
        public bool? SraParameterSupported { get; set; }
        public EcEsiText Name { get; set; }
        public List<EcEsiInfoPdo> RxPdo { get; set; }
        public List<EcEsiInfoPdo> TxPdo { get; set; }
        public List<EcEsiInfoPdo> SafetyParaMapping { get; set; }
        public List<EcEsiInfoCoeInitCommand> CoEInitCommands { get; set; }
        public EcEsiInfoProfile Profile { get; set; }
        public string DcOpModeName { get; set; }
        public byte[] ImageData16X14 { get; set; }

        public EcEsiInfoModuleType(EcEsiInfoModuleTypeList modulesList)
        {
            this.ModuleList = modulesList;
            // Only the CoE list starts empty, which SerializeXml relies on for its Count check.
            // RxPdo, TxPdo and SafetyParaMapping stay null until DeserializeXml assigns them.
            this.CoEInitCommands = new List<EcEsiInfoCoeInitCommand>();
        }
        public override string ToString()
        {
            // Returns the Name text stored under key 1033, or an empty string when the module has
            // no Name.
            return null == this.Name ? string.Empty : this.Name.Get(1033);
        }
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo"))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, "navigator"))
            {
                return false;
            }
            // The CRC is parsed as hex and then passed to the slave-level validator together with
            // the node, which gives an error report its location.
            string crcAttr = node.GetAttribute("Crc", string.Empty);
            if (crcAttr != string.Empty)
            {
                this.Crc32 = EcXmlUtility.ParseHexIntB(crcAttr, serInfo, node);
                EcEsiInfoSlave.ValidateCrc32(serInfo, node, this.Crc32);
            }

            this.Name = EcXmlUtility.ParseMultiLangText(node, "Name");
            XPathNavigator typeNode = node.SelectSingleNode("Type");
            this.Type = typeNode.Value;
            // ModuleIdent is mandatory. When ParseHexIntB yields null, an ESI error is reported at
            // the Type node and the method returns false, leaving every later field unset.
            uint? moduleIdentAttr = EcXmlUtility.ParseHexIntB(typeNode.GetAttribute("ModuleIdent", string.Empty), serInfo, typeNode);
            if (moduleIdentAttr != null)
            {
                this.ModuleIdent = moduleIdentAttr.Value;
            }
            else
            {
                EcXmlUtility.ReportEsiError(serInfo, typeNode, Resource.ESIError_MissingMandatoryAttr);
                return false;
            }

            string moduleClassAttr = typeNode.GetAttribute("ModuleClass", string.Empty);
            if (moduleClassAttr != string.Empty)
            {
                this.ModuleClass = moduleClassAttr;
            }
            string moduleGroupAttr = typeNode.GetAttribute("ModulePdoGroup", string.Empty);
            if (moduleGroupAttr != string.Empty)
            {
                // ModulePdoGroup stays 0 when the attribute is absent.
                this.ModulePdoGroup = EcXmlUtility.ParseUint(moduleGroupAttr, serInfo, typeNode);
            }

            string sraAttr = typeNode.GetAttribute("SraParameterSupported", string.Empty);
            if (sraAttr != string.Empty)
            {
                this.SraParameterSupported = EcXmlUtility.ParseBoolean(serInfo, sraAttr);
            }

            // The three PDO lists share one parser. The EcEsiPdoType argument marks RxPdo entries
            // as outputs, TxPdo entries as inputs, and SafetyParaMapping entries as their own
            // kind.
            XPathNodeIterator rxPdoIt = node.Select("RxPdo");
            this.RxPdo = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(serInfo, rxPdoIt, EcEsiPdoType.EOutput);

            XPathNodeIterator txPdoIt = node.Select("TxPdo");
            this.TxPdo = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(serInfo, txPdoIt, EcEsiPdoType.EInput);

            XPathNodeIterator safetyPdoIt = node.Select("SafetyParaMapping");
            this.SafetyParaMapping = EcEsiSerializeableList<EcEsiInfoPdo>.DeserializeXml(serInfo, safetyPdoIt, EcEsiPdoType.ESafetyParaMapping);

            // The XPath union collects init commands from both a CmdInitList child and
            // Mailbox/CoE/InitCmd. SerializeXml writes them back only in the Mailbox/CoE form.
            XPathNodeIterator coeCmdIt = node.Select("CmdInitList | Mailbox/CoE/InitCmd");
            this.CoEInitCommands = EcEsiSerializeableList<EcEsiInfoCoeInitCommand>.DeserializeXml(serInfo, coeCmdIt);
            XPathNavigator profileNode = node.SelectSingleNode("Profile");
            if (profileNode != null)
            {
                this.Profile = EcEsiInfoProfile.DeserializeXmlWithCache(serInfo, profileNode);
            }
            XPathNavigator opModeNode = node.SelectSingleNode("DCOpMode");
            if (opModeNode != null)
            {
                this.DcOpModeName = opModeNode.Value;
            }

            // The image is read with the current XML source held in serInfo. SerializeXml writes
            // Image16x14 only when the result is not null.
            this.ImageData16X14 = EcXmlUtility.ParseImage(serInfo, node, serInfo.CurrentXmlSource);
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer"))
            {
                return;
            }
            writer.WriteStartElement("Module");

            // Module Attributes
            if (this.Crc32 != null)
            {
                writer.WriteAttributeString("Crc", this.Crc32.ToString());
            }

            // The Type attributes must be written before WriteValue adds the text content, because
            // XmlWriter cannot add attributes to an element after its content has started.
            writer.WriteStartElement("Type");
            writer.WriteAttributeString("ModuleIdent", this.ModuleIdent.ToString());
            EcXmlUtility.WriteOptionalStringAttr(writer, "ModuleClass", this.ModuleClass);
            EcXmlUtility.WriteOptionalIntAttr(writer, "ModulePdoGroup", this.ModulePdoGroup);
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "SraParameterSupported", this.SraParameterSupported);

            // Module Type
            writer.WriteValue(this.Type);
            writer.WriteEndElement();

            EcXmlUtility.WriteMultiLangText(writer, "Name", this.Name);
            // The PDO lists are written in a fixed order: RxPdo, then TxPdo, then
            // SafetyParaMapping.
            EcEsiSerializeableList<EcEsiInfoPdo>.SerializeXml(writer, this.RxPdo);
            EcEsiSerializeableList<EcEsiInfoPdo>.SerializeXml(writer, this.TxPdo);
            EcEsiSerializeableList<EcEsiInfoPdo>.SerializeXml(writer, this.SafetyParaMapping);
            if (this.CoEInitCommands.Count > 0)
            {
                // Write the Command Init List only, if the  client configured some commands.
                // (So the elements does not exist as default.)
                writer.WriteStartElement("Mailbox");
                writer.WriteStartElement("CoE");
                EcEsiSerializeableList<EcEsiInfoCoeInitCommand>.SerializeXml(writer, this.CoEInitCommands);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            if (this.Profile != null)
            {
                this.Profile.SerializeXml(writer);
            }
            // DCOpMode is written only when a name was read or set, so a module without one gets
            // no empty element.
            if (this.DcOpModeName != null)
            {
                writer.WriteElementString("DCOpMode", this.DcOpModeName);
            }

            if (this.ImageData16X14 != null)
            {
                writer.WriteElementString("Image16x14", EcXmlUtility.ToHexBinary(this.ImageData16X14));
            }
            writer.WriteEndElement();
        }
    }
}
