namespace SolreDor.Xml.Esi
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.XPath;
    using App.Strings;
    using DraneZa;

    /// <summary>
    /// Service Data Object (SDO) parameter values sent at transition from init to preop and vice versa.
    /// </summary>
    public class EcEsiInfoCoeInitCommand : IEcEsiSerializeable
    {
        public const uint InvalidSlot = 0xFFFFFFFF;

        /// <summary>
        /// (Conditional) child element of "InitCmd" which is read-only.
        /// </summary>
        public bool? Fixed { get; set; }

        /// <summary>
        /// <c>true</c> : if the executed command is intended to complete access. 
        /// <c>false</c> otherwise.
        /// </summary>
        public bool CompleteAccess { get; set; }

        /// <summary>
        /// Client command specifier (CSS) according to IEIC 61158-6:
        /// 
        /// 1 - the download request/response is executed to preop state (default value) 
        /// 2 - the upload request/response is executed to preop state
        /// 3 - the upload request/response is executed to preop state
        /// 4 - the abort SDO transfer request
        /// </summary>
        public uint Ccs { get; set; }

        public List<EcEsiTransitionType> Transition { get; set; }

        public uint Index { get; set; }

        public bool DependOnSlot { get; set; }

        public bool DependOnSlotGroup { get; set; }

        public uint SubIndex { get; set; }

        /// <summary>
        /// Parameter that may be null in case of modular device profile.
        /// </summary>
        public byte[] Data { get; set; }

        // customer stuff
        public string Comment { get; set; }
        // from area DATA_MDP_OBJECT
        /// <summary>
        /// Unique modular device profile (MDP) slot number which represent the slot number locally.
        /// If no MDP slot number is provided the slot is set to 0xFFFFFFFF by the ESI parser.
        /// </summary>
        public uint MdpSlotNo { get; set; }

        public EcEsiInfoCoeInitCommand()
        {
            this.Transition = new List<EcEsiTransitionType>();
            this.Ccs = 1; // 1 means download to preop
            this.MdpSlotNo = InvalidSlot;
        }

        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            string completeAccess = node.GetAttribute(StringTable.GetString1026(), StringTable.GetString58());
            if (completeAccess != string.Empty)
            {
                this.CompleteAccess = EcXmlUtility.ParseBoolean(serInfo, completeAccess);
            }

            string isFixed = node.GetAttribute(StringTable.GetString1773(), StringTable.GetString58());
            if (isFixed != string.Empty)
            {
                this.Fixed = EcXmlUtility.ParseBoolean(isFixed);
            }

            string mdpSlotNo = node.GetAttribute(StringTable.GetString1774(), StringTable.GetString58());
            if (mdpSlotNo != string.Empty)
            {
                this.MdpSlotNo = EcXmlUtility.ParseUint(mdpSlotNo);
            }

            XPathNodeIterator it = node.Select(StringTable.GetString1762());            
            while (it.MoveNext())
            {
                EcEsiTransitionType transiction = EcEsiTransitionType.EUndef;
                transiction = EcEsiTransitionTypeHelper.Parse(transiction, it.Current.Value);
                this.Transition.Add(transiction);
            }

            XPathNavigator it1 = node.SelectSingleNode(StringTable.GetString1222());
            this.Index = EcXmlUtility.ParseHexInt(serInfo, it1);
            if (this.Index == InvalidSlot)
            {
                EcXmlUtility.ReportEsiError(serInfo, it1, StringTable.GetString1775());
            }

            string dependOnSlot = it1.GetAttribute(StringTable.GetString1776(), StringTable.GetString58());
            if (dependOnSlot != string.Empty)
            { // <InitCmds><InitCmd><Index DependOnSlot>
                this.DependOnSlot = EcXmlUtility.ParseBoolean(serInfo, dependOnSlot);
            }
            
            string dependOnSlotGroup = it1.GetAttribute(StringTable.GetString1777(), StringTable.GetString58());
            if (dependOnSlotGroup != string.Empty)
            { // <InitCmds><InitCmd><Index DependOnSlotGroup>
                this.DependOnSlotGroup = EcXmlUtility.ParseBoolean(serInfo, dependOnSlotGroup);
            }
            
            XPathNavigator it2 = node.SelectSingleNode(StringTable.Text655());
            if (it2 != null)
            { // <InitCmds><InitCmd><SubIndex>
                this.SubIndex = EcXmlUtility.ParseHexInt(serInfo, it2);
                if (this.SubIndex == InvalidSlot)
                {
                    EcXmlUtility.ReportEsiError(serInfo, it2, StringTable.GetString1778());
                } // if
            } // if

            XPathNavigator it3 = node.SelectSingleNode(StringTable.GetString1342());
            if (it3 != null)
            { // <InitCmds><InitCmd>x<Data>
                this.Data = EcXmlUtility.ParseHexBinary(it3.Value);
            } // if
            
            XPathNavigator it4 = node.SelectSingleNode(StringTable.GetString1018());
            if (it4 != null)
            {
                this.Comment = it4.Value;
            } // if
            
            XPathNavigator it5 = node.SelectSingleNode(StringTable.GetString1340());
            if (it5 != null)
            { // The command is a complete access >= 1 or an abort SDO transfer request = 4. 
                this.Ccs = EcXmlUtility.ParseHexInt(serInfo, it5);
                if (this.Ccs == InvalidSlot)
                {
                    EcXmlUtility.ReportEsiError(serInfo, it5, StringTable.GetString1779());
                }
            }
            return true;
        }

        public void SerializeXml(XmlWriter writer)
        {
            writer.WriteStartElement(StringTable.GetString1254());
            {
                EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1026(), this.CompleteAccess);

                if (this.Fixed != null)
                {
                    writer.WriteAttributeString(StringTable.GetString1773(), this.Fixed.Value.ToString());
                } // if

                writer.WriteAttributeString(StringTable.GetString1774(), this.MdpSlotNo.ToString());

                foreach (EcEsiTransitionType transition in this.Transition)
                {
                    writer.WriteElementString(StringTable.GetString1762(), EcEsiTransitionTypeHelper.GetName(transition));
                } // foreach

                writer.WriteStartElement(StringTable.GetString1222());
                {
                    EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1776(), this.DependOnSlot);
                    EcXmlUtility.WriteOptionalBoolAttr(writer, StringTable.GetString1777(), this.DependOnSlotGroup);
                    writer.WriteValue(EcXmlUtility.ToHexDec(this.Index));
                }
                writer.WriteEndElement();

                writer.WriteElementString(StringTable.Text655(), this.SubIndex.ToString());

                writer.WriteElementString(StringTable.GetString1340(), this.Ccs.ToString());

                writer.WriteElementString(StringTable.GetString1342(), EcXmlUtility.ToHexBinary(this.Data));
                
                if (!string.IsNullOrEmpty(this.Comment))
                {
                    writer.WriteStartElement(StringTable.GetString1018());
                    writer.WriteCData(this.Comment);
                    writer.WriteEndElement();
                } // if
            }
            writer.WriteEndElement();
        }
    }
}
