/*
 * The Slots element of a modular device: the slot descriptions, the slot group data, the module
 * PDO groups and the list-wide defaults (increments, counts, download flags) that every slot
 * falls back to when it does not override them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    public class EcEsiInfoSlotList : IEcEsiSerializeable, IEnumerable<EcEsiInfoSlot>
    {
        public EcEsiInfoSlotList()
        {
            Items = new List<EcEsiInfoSlot>();
            SlotGroupDataList = new List<EcEsiInfoSlotGroupData>();
            ModulePdoGroupList = new List<EcEsiInfoModulePdoGroup>();
        }

        /// <summary>slot descriptions in document order</summary>
        public List<EcEsiInfoSlot> Items { get; set; }

        public List<EcEsiInfoSlotGroupData> SlotGroupDataList { get; set; }

        public List<EcEsiInfoModulePdoGroup> ModulePdoGroupList { get; set; }

        public uint? MaxSlotCount { get; set; }

        public uint? MaxSlotGroupCount { get; set; }

        /// <summary>default increments of the slots, see <see cref="EcEsiInfoSlot"/></summary>
        public uint SlotPdoIncrement { get; set; }
        public uint SlotIndexIncrement { get; set; }
        public uint SlotGroupPdoIncrement { get; set; }
        public uint SlotGroupIndexIncrement { get; set; }

        public bool DownloadModuleIdentList { get; set; }

        public bool? DownloadModuleAddressList { get; set; }

        public EcEsiTransitionType DownloadModuleListTransition { get; set; }

        public int Count
        {
            get { return Items.Count; }
        }

        public EcEsiInfoSlot this[int index]
        {
            get { return Items[index]; }
        }

        public IEnumerator<EcEsiInfoSlot> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region Serialization
        /// <summary>
        /// Reads the Slots element; false if there is none.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            if (node == null)
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(serInfo != null, "serInfo != null"))
            {
                return false;
            }

            MaxSlotCount = ParseOptionalHex(serInfo, node, "MaxSlotCount");
            MaxSlotGroupCount = ParseOptionalHex(serInfo, node, "MaxSlotGroupCount");
            SlotPdoIncrement = ParseOptionalHex(serInfo, node, "SlotPdoIncrement") ?? 0;
            SlotIndexIncrement = ParseOptionalHex(serInfo, node, "SlotIndexIncrement") ?? 0;
            SlotGroupPdoIncrement = ParseOptionalHex(serInfo, node, "SlotGroupPdoIncrement") ?? 0;
            SlotGroupIndexIncrement = ParseOptionalHex(serInfo, node, "SlotGroupIndexIncrement") ?? 0;

            string value = node.GetAttribute("DownloadModuleIdentList", String.Empty);
            DownloadModuleIdentList = value != String.Empty && EcXmlUtility.ParseBoolean(serInfo, value);

            value = node.GetAttribute("DownloadModuleAddressList", String.Empty);
            DownloadModuleAddressList = value != String.Empty ? (bool?)EcXmlUtility.ParseBoolean(serInfo, value) : null;

            value = node.GetAttribute("DownloadModuleListTransition", String.Empty);
            DownloadModuleListTransition = value != String.Empty
                ? default(EcEsiTransitionType).Parse(value)
                : EcEsiTransitionType.EUndef;

            Items = EcEsiSerializeableList<EcEsiInfoSlot>.DeserializeXml(serInfo, node.Select("Slot"), this);
            SlotGroupDataList = EcEsiSerializeableList<EcEsiInfoSlotGroupData>.DeserializeXml(serInfo, node.Select("SlotGroupData"));
            ModulePdoGroupList = EcEsiSerializeableList<EcEsiInfoModulePdoGroup>.DeserializeXml(serInfo, node.Select("ModulePdoGroup"));
            return true;
        }

        private static uint? ParseOptionalHex(EcEsiSerializationInfo serInfo, XPathNavigator node, string attribute)
        {
            string value = node.GetAttribute(attribute, String.Empty);
            if (value == String.Empty)
            {
                return null;
            }
            uint result = EcXmlUtility.ParseHexInt(value, serInfo, node);
            if (result == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, node, "Unable to parse " + attribute);
                return null;
            }
            return result;
        }

        /// <summary>
        /// Writes the Slots element.
        /// </summary>
        public void SerializeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "writer != null"))
            {
                return;
            }

            writer.WriteStartElement("Slots");
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSlotCount", MaxSlotCount);
            EcXmlUtility.WriteOptionalIntAttr(writer, "MaxSlotGroupCount", MaxSlotGroupCount);
            EcXmlUtility.WriteOptionalHexAttr(writer, "SlotPdoIncrement", SlotPdoIncrement);
            EcXmlUtility.WriteOptionalHexAttr(writer, "SlotIndexIncrement", SlotIndexIncrement);
            EcXmlUtility.WriteOptionalHexAttr(writer, "SlotGroupPdoIncrement", SlotGroupPdoIncrement);
            EcXmlUtility.WriteOptionalHexAttr(writer, "SlotGroupIndexIncrement", SlotGroupIndexIncrement);
            if (DownloadModuleIdentList)
            {
                EcXmlUtility.WriteOptionalBoolAttr(writer, "DownloadModuleIdentList", true);
            }
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DownloadModuleAddressList", DownloadModuleAddressList);
            if (DownloadModuleListTransition != EcEsiTransitionType.EUndef)
            {
                writer.WriteAttributeString("DownloadModuleListTransition", DownloadModuleListTransition.GetName());
            }

            EcEsiSerializeableList<EcEsiInfoSlot>.SerializeXml(writer, Items);
            EcEsiSerializeableList<EcEsiInfoSlotGroupData>.SerializeXml(writer, SlotGroupDataList);
            EcEsiSerializeableList<EcEsiInfoModulePdoGroup>.SerializeXml(writer, ModulePdoGroupList);
            writer.WriteEndElement();
        }
        #endregion
    }
}
