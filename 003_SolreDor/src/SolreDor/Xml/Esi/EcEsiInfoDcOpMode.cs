/*
 * Reads and writes one DC operation mode of an ESI device description: a name, a description, a
 * 16-bit AssignActivate word kept as two byte registers, optional Sync0 and Sync1 cycle and shift
 * times with their Factor and Input attributes, and nested Sm entries that list Pdo indices. Every
 * stored value goes through a property setter that calls Update on the owning EcEsiInfoDc given to
 * the constructor, so deserializing one mode triggers many Update calls. Parse failures are
 * reported through EcXmlUtility.ReportEsiError, and parsing continues with the sentinel value
 * kept. SerializeXml writes the same elements back in a fixed order and leaves out any time whose
 * value is null.
 */
namespace SolreDor.Xml.Esi {
    using System;
    using System.Collections.Generic;

    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// Specifies the DC Operation Modes
    /// </summary>
    public class EcEsiInfoDcOpMode : IEcEsiSerializeable
    {
        /// <summary>
        /// Low byte of the AssignActivate word; bits 4 and 5 are exposed as Latch0Enabled and
        /// Latch1Enabled.
        /// </summary>
        byte _regLatch;
        /// <summary>
        /// High byte of the AssignActivate word; bits 0, 1 and 2 are exposed as SyncOutEnabled,
        /// Sync0Enabled and Sync1Enabled.
        /// </summary>
        byte _regSyncControl;
        /// <summary>
        /// The nullable time and factor fields stay null when their element or attribute is absent,
        /// and SerializeXml then omits them.
        /// </summary>
        int? _factorCycleTimeSync0;
        uint? _cycleTimeSync0;
        int? _factorShiftTimeSync0;
        bool _inputShiftTimeSync0;
        int? _shiftTimeSync0;
        int? _factorCycleTimeSync1;
        uint? _cycleTimeSync1;
        int? _factorShiftTimeSync1;
        bool _inputShiftTimeSync1;
        int? _shiftTimeSync1;
        /// <summary>
        /// Created empty by the constructor, so DeserializeXml can append to it without a null
        /// check.
        /// </summary>
        List<Sm> _smList;

        /// <summary>
        /// Gets or sets the dc information.
        /// </summary>
        public EcEsiInfoDc InformationDc { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// Gets or sets the RegLatch.
        /// </summary>
        public byte RegLatch {
            get {
                return _regLatch;
            }
            set {
                _regLatch = value;
                // Each setter stores first and then notifies the parent, so Update sees the new
                // value.
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the RegSyncControl.
        /// </summary>
        public byte RegSyncControl {
            get {
                return _regSyncControl;
            }
            set {
                _regSyncControl = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the factor cycle time synchronization 0.
        /// </summary>
        public int? FactorCycleTimeSync0 {
            get {
                return _factorCycleTimeSync0;
            }
            set {
                _factorCycleTimeSync0 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the cycle time synchronisation 0.
        /// </summary>
        public uint? CycleTimeSync0 {
            get {
                return _cycleTimeSync0;
            }
            set {
                _cycleTimeSync0 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the Shift time synchronisation 0 factor.
        /// </summary>
        public int? FactorShiftTimeSync0 {
            get {
                return _factorShiftTimeSync0;
            }
            set {
                _factorShiftTimeSync0 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the input Shift time synchronisation 0.
        /// </summary>
        public bool InputShiftTimeSync0 {
            get {
                return _inputShiftTimeSync0;
            }
            set {
                _inputShiftTimeSync0 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the shift time synchronisation 0.
        /// </summary>
        public int? ShiftTimeSync0 {
            get {
                return _shiftTimeSync0;
            }
            set {
                _shiftTimeSync0 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the factor cycle time synchronisation 1.
        /// </summary>
        public int? FactorCycleTimeSync1 {
            get {
                return _factorCycleTimeSync1;
            }
            set {
                _factorCycleTimeSync1 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the cycle time synchronisation 1.
        /// </summary>
        public uint? CycleTimeSync1 {
            get {
                return _cycleTimeSync1;
            }
            set {
                _cycleTimeSync1 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the shift time synchronisation 1 factor.
        /// </summary>
        public int? FactorShiftTimeSync1 {
            get {
                return _factorShiftTimeSync1;
            }
            set {
                _factorShiftTimeSync1 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the input time synchronisation 1.
        /// </summary>
        public bool InputShiftTimeSync1 {
            get {
                return _inputShiftTimeSync1;
            }
            set {
                _inputShiftTimeSync1 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the shift time synchronisation 1.
        /// </summary>
        public int? ShiftTimeSync1 {
            get {
                return _shiftTimeSync1;
            }
            set {
                _shiftTimeSync1 = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets the sm list.
        /// </summary>
        public List<Sm> SmList {
            get {
                return _smList;
            }
            set {
                _smList = value;
                InformationDc.Update();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the [sync out enabled].
        /// </summary>
        public bool SyncOutEnabled {
            get {
                // Bit 0 of RegSyncControl; the setter changes only that bit and writes back
                // through RegSyncControl, so Update still fires.
                return (RegSyncControl & 0x01) != 0;
            }
            set {
                // The compound assignment reads RegSyncControl, ORs in the bit and assigns it
                // through the setter. Clearing ANDs with the inverted mask, e.g. 0x07 & 0xFE gives
                // 0x06.
                if (value)
                    RegSyncControl |= 0x01;
                else
                    RegSyncControl = (byte)(RegSyncControl & 0xFE);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the [sync0 enabled].
        /// </summary>
        public bool Sync0Enabled {
            get {
                // Bit 1 of RegSyncControl; the clear mask 0xFD keeps every other bit.
                return (RegSyncControl & 0x02) != 0;
            }
            set {
                if (value)
                    RegSyncControl |= 0x02;
                else
                    RegSyncControl = (byte)(RegSyncControl & 0xFD);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the [sync1 enabled].
        /// </summary>
        public bool Sync1Enabled {
            get {
                // Bit 2 of RegSyncControl; the clear mask 0xFB keeps every other bit.
                return (RegSyncControl & 0x04) != 0;
            }
            set {
                if (value)
                    RegSyncControl |= 0x04;
                else
                    RegSyncControl = (byte)(RegSyncControl & 0xFB);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the [latch0 enabled].
        /// </summary>
        public bool Latch0Enabled {
            get {
                // Bit 4 of RegLatch, e.g. RegLatch 0x30 gives true for both Latch0Enabled and
                // Latch1Enabled.
                return (RegLatch & 0x10) != 0;
            }
            set {
                if (value)
                    RegLatch |= 0x10;
                else
                    RegLatch = (byte)(RegLatch & 0xEF);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the [latch1 enabled].
        /// </summary>
        public bool Latch1Enabled {
            get {
                // Bit 5 of RegLatch; the clear mask 0xDF keeps every other bit, e.g. 0x30 becomes
                // 0x10.
                return (RegLatch & 0x20) != 0;
            }
            set {
                if (value)
                    RegLatch |= 0x20;
                else
                    RegLatch = (byte)(RegLatch & 0xDF);
            }
        }

        /// <summary>
        /// Gets the key for OpMode searching
        /// </summary>
        /// <value>
        /// The search key.
        /// </value>
        public string SearchKey {
            get {
                // A mode without a name has no key, so it cannot be matched.
                if (Name == null)
                    return null;
                // The comparison is case-sensitive, so only the exact name "DC" is used alone as
                // the key.
                if (Name.Equals("DC"))
                    return Name;
                // Other names are joined with the description; a null Desc concatenates as empty,
                // so Name "A" with Desc null gives "A-".
                return Name + "-" + Desc;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EcEsiInfoDcOpMode"/> class.
        /// </summary>
        /// <param name="dc">The dc.</param>
        public EcEsiInfoDcOpMode(EcEsiInfoDc dc)
        {
            // The parent must be set before any property is assigned, because every setter calls
            // InformationDc.Update.
            InformationDc = dc;
            _smList = new List<Sm>();
        }

        /// <summary>
        /// Deserializes the XML.
        /// </summary>
        /// <param name="serInfo">The ser info.</param>
        /// <param name="node">The XPath node.</param>
        /// <returns></returns>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // AssertArgument returns true when its condition fails, so a null node ends
            // deserialization with false.
            if (DraneZa.Logger.InternalError.AssertArgument(node != null, "node argument must not be null"))
                return false;
            
            // Name is read unconditionally, while Desc below is optional and stays null on a new
            // instance when absent.
            XPathNavigator nodeName = node.SelectSingleNode("Name");
            Name = nodeName.Value;

            XPathNavigator nodeDesc = node.SelectSingleNode("Desc");
            if (nodeDesc != null)
                Desc = nodeDesc.Value;

            XPathNavigator nodeAssignActivate = node.SelectSingleNode("AssignActivate");
            // uint.MaxValue is treated as the parse-failure marker; the error is reported, but the
            // value is still split into the registers below.
            uint assignActivate = EcXmlUtility.ParseHexInt(serInfo, nodeAssignActivate);
            if (assignActivate == uint.MaxValue)
                EcXmlUtility.ReportEsiError(serInfo, nodeAssignActivate, "Could not parse assign activate value");

            // The cast keeps the low 8 bits and the shift takes the next 8, so bits above 15 are
            // dropped. For example 0x0300 gives RegLatch 0x00 and RegSyncControl 0x03, which sets
            // SyncOutEnabled and Sync0Enabled. A failed parse of 0xFFFFFFFF gives 0xFF for both.
            RegLatch = (byte)assignActivate;
            RegSyncControl = (byte)(assignActivate >> 8);

            XPathNavigator nodeCycleTimeSync0 = node.SelectSingleNode("CycleTimeSync0");
            if (nodeCycleTimeSync0 != null) {
                // GetAttribute returns an empty string for a missing attribute, so empty means no
                // Factor, and the factor property stays null.
                string facCycTimeSync0 = nodeCycleTimeSync0.GetAttribute("Factor", string.Empty);
                if (facCycTimeSync0 != string.Empty) {
                    FactorCycleTimeSync0 = EcXmlUtility.ParseInt(facCycTimeSync0, serInfo, nodeCycleTimeSync0);
                    // int.MaxValue is the failure marker from ParseInt; reporting does not stop
                    // parsing.
                    if (FactorCycleTimeSync0 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, nodeCycleTimeSync0, "Could not parse cycle time sync0 factor");
                }
                // The element text is the cycle time itself. Unlike the factor, it is parsed
                // without serInfo, and a failure is detected by comparing with uint.MaxValue.
                CycleTimeSync0 = EcXmlUtility.ParseUint(nodeCycleTimeSync0.Value);
                if (CycleTimeSync0 == uint.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, nodeCycleTimeSync0, "Could not parse cycle time sync0");
            }

            // Same pattern as CycleTimeSync0, plus an optional Input attribute parsed as a
            // boolean; the shift value is signed.
            XPathNavigator nodeShiftTimeSync0 = node.SelectSingleNode("ShiftTimeSync0");
            if (nodeShiftTimeSync0 != null) {
                string facShiftTimeSync0 = nodeShiftTimeSync0.GetAttribute("Factor", string.Empty);
                if (facShiftTimeSync0 != string.Empty) {
                    FactorShiftTimeSync0 = EcXmlUtility.ParseInt(facShiftTimeSync0, serInfo, nodeShiftTimeSync0);
                    if (FactorShiftTimeSync0 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, nodeShiftTimeSync0, "Could not parse shift time sync0 factor");
                }
                string inputShiftTimeSync0 = nodeShiftTimeSync0.GetAttribute("Input", string.Empty);
                if (inputShiftTimeSync0 != string.Empty) {
                    // InputShiftTimeSync0 is only assigned when the attribute is present, so a
                    // missing attribute leaves it false.
                    InputShiftTimeSync0 = EcXmlUtility.ParseBoolean(serInfo, inputShiftTimeSync0);
                }
                ShiftTimeSync0 = EcXmlUtility.ParseInt(nodeShiftTimeSync0.Value, serInfo, nodeShiftTimeSync0);
                if (ShiftTimeSync0 == int.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, nodeShiftTimeSync0, "Could not parse shift time sync0");
            }

            // Sync1 elements repeat the Sync0 logic exactly; each block runs only if its element
            // exists, so their order in the XML does not matter.
            XPathNavigator nodeCycleTimeSync1 = node.SelectSingleNode("CycleTimeSync1");
            if (nodeCycleTimeSync1 != null) {
                string facCycTimeSync1 = nodeCycleTimeSync1.GetAttribute("Factor", string.Empty);
                if (facCycTimeSync1 != string.Empty) {
                    FactorCycleTimeSync1 = EcXmlUtility.ParseInt(facCycTimeSync1, serInfo, nodeCycleTimeSync1);
                    if (FactorCycleTimeSync1 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, nodeCycleTimeSync1, "Could not parse cycle time sync1 factor");
                }
                CycleTimeSync1 = EcXmlUtility.ParseUint(nodeCycleTimeSync1.Value);
                if (CycleTimeSync1 == uint.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, nodeCycleTimeSync1, "Could not parse cycle time sync1");
            }
            XPathNavigator nodeShiftTimeSync1 = node.SelectSingleNode("ShiftTimeSync1");
            if (nodeShiftTimeSync1 != null) {
                string facShiftTimeSync1 = nodeShiftTimeSync1.GetAttribute("Factor", string.Empty);
                if (facShiftTimeSync1 != string.Empty) {
                    FactorShiftTimeSync1 = EcXmlUtility.ParseInt(facShiftTimeSync1, serInfo, nodeShiftTimeSync1);
                    if (FactorShiftTimeSync1 == int.MaxValue)
                        EcXmlUtility.ReportEsiError(serInfo, nodeShiftTimeSync1, "Could not parse cycle time sync1 factor");
                }
                string inputShiftTimeSync1 = nodeShiftTimeSync1.GetAttribute("Input", string.Empty);
                // Only a present Input attribute changes InputShiftTimeSync1; otherwise it keeps
                // false.
                if (inputShiftTimeSync1 != string.Empty)
                    InputShiftTimeSync1 = EcXmlUtility.ParseBoolean(serInfo, inputShiftTimeSync1);
                ShiftTimeSync1 = EcXmlUtility.ParseInt(nodeShiftTimeSync1.Value, serInfo, nodeShiftTimeSync1);
                if (ShiftTimeSync1 == int.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, nodeShiftTimeSync1, "Could not parse shift time sync1");
            }
            // Each Sm child is parsed and added only when its DeserializeXml returns true. Entries
            // build on the list the constructor created, unless SmList has been replaced.
            XPathNodeIterator nodeItSm = node.Select("Sm");
            while (nodeItSm.MoveNext()) {
                Sm sm = new Sm();
                if (sm.DeserializeXml(serInfo, nodeItSm.Current))
                    SmList.Add(sm);
            }
            // Returns true even when individual values failed to parse; those failures surface
            // only through ReportEsiError.
            return true;
        }

        /// <summary>
        /// Serializes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void SerializeXml(XmlWriter writer)
        {
            // AssertArgument returns true on failure, so a null writer produces no output.
            if (DraneZa.Logger.InternalError.AssertArgument(writer != null, "Writer must not be null"))
                return;

            writer.WriteStartElement("OpMode");

            // Name is written as plain element text, while Desc below is wrapped in a CDATA
            // section.
            writer.WriteElementString("Name", Name);
            
            writer.WriteStartElement("Desc");
            writer.WriteCData(Desc);
            writer.WriteEndElement();

            // This rebuilds the 16-bit word DeserializeXml split apart, e.g. RegSyncControl 0x03
            // and RegLatch 0x00 give 0x0300. Bits above 15 that were read in are not restored.
            ushort cycCtrl = (ushort)((RegSyncControl << 8) | RegLatch);
            writer.WriteElementString("AssignActivate", EcXmlUtility.ToHexDec(cycCtrl));

            // A time element is written only when its time has a value. A Factor without a time is
            // therefore not written.
            if (CycleTimeSync0.HasValue) {
                writer.WriteStartElement("CycleTimeSync0");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorCycleTimeSync0);
                    // The cast to long lets the full uint range go through an XmlWriter.WriteValue
                    // overload.
                    writer.WriteValue((long)CycleTimeSync0.Value);
                writer.WriteEndElement();
            }
            if (ShiftTimeSync0.HasValue) {
                writer.WriteStartElement("ShiftTimeSync0");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorShiftTimeSync0);
                // Input is written only when true, so false and a missing attribute produce the
                // same output.
                if (InputShiftTimeSync0)
                    writer.WriteAttributeString("Input", "true");
                writer.WriteValue(ShiftTimeSync0.Value);
                writer.WriteEndElement();
            }
            // Sync1 elements are written after both Sync0 elements, in the same pattern.
            if (CycleTimeSync1.HasValue) {
                writer.WriteStartElement("CycleTimeSync1");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorCycleTimeSync1);
                writer.WriteValue((long)CycleTimeSync1.Value);
                writer.WriteEndElement();
            }
            if (ShiftTimeSync1.HasValue) {
                writer.WriteStartElement("ShiftTimeSync1");
                EcXmlUtility.WriteOptionalIntAttr(writer, "Factor", FactorShiftTimeSync1);
                if (InputShiftTimeSync1)
                    writer.WriteAttributeString("Input", "true");
                writer.WriteValue(ShiftTimeSync1.Value);
                writer.WriteEndElement();
            }
            // Sm entries come last inside OpMode, after all time elements.
            foreach (Sm sm in SmList) {
                sm.SerializeXml(writer);
            }
            
            writer.WriteEndElement();
        }

        /// <summary>
        /// Definition of a sync manager entry
        /// </summary>
        public class Sm : IEcEsiSerializeable
        {
            /// <summary>
            /// Gets or sets the number.
            /// </summary>
            public int No { get; set; }

            /// <summary>
            /// Gets the pdos.
            /// </summary>
            public List<Pdo> Pdos { get; protected set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="Sm"/> class.
            /// </summary>
            public Sm()
            {
                // Starts with an empty list so Pdo entries can be appended while parsing.
                Pdos = new List<Pdo>();
            }

            /// <summary>
            /// Deserializes the XML.
            /// </summary>
            /// <param name="serInfo">The ser info.</param>
            /// <param name="node">The node.</param>
            /// <returns></returns>
            public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
            {
                // A missing No attribute yields an empty string, which is passed to ParseInt; a
                // failure is reported, but the marker value stays in No.
                string strNo = node.GetAttribute("No", string.Empty);
                No = EcXmlUtility.ParseInt(strNo, serInfo, node);
                if (No == int.MaxValue)
                    EcXmlUtility.ReportEsiError(serInfo, node, "Can't parse sm no");
                XPathNodeIterator itPdo = node.Select("Pdo");
                while (itPdo.MoveNext()) {
                    // Guards against a null Current before reading the Pdo element.
                    if (itPdo.Current != null) {
                        XPathNavigator pdoNav = itPdo.Current;
                        Pdo pdo = new Pdo();
                        // The Pdo element text is parsed as hex into Index; uint.MaxValue marks a
                        // failure.
                        pdo.Index = EcXmlUtility.ParseHexInt(pdoNav.Value, serInfo, pdoNav);
                        if (pdo.Index == uint.MaxValue)
                            EcXmlUtility.ReportEsiError(serInfo, itPdo.Current, "Could not parse pdos osfac value");

                        String osfac = pdoNav.GetAttribute("OSFac", string.Empty);
                        // OSFac is optional; OsFac stays null when the attribute is missing or
                        // empty.
                        if (!String.IsNullOrEmpty(osfac)) {
                            pdo.OsFac = EcXmlUtility.ParseInt(osfac, serInfo, itPdo.Current);
                            if (pdo.OsFac == int.MaxValue)
                                EcXmlUtility.ReportEsiError(serInfo, itPdo.Current, "Could not parse pdos offs factor value");
                        }
                        // Every Pdo is added, including ones whose Index or OSFac failed to parse.
                        Pdos.Add(pdo);
                    }
                }
                // Always returns true, so every Sm reaching this point is added by the caller.
                return true;
            }

            /// <summary>
            /// Serializes the XML.
            /// </summary>
            /// <param name="writer">The writer.</param>
            public void SerializeXml(XmlWriter writer)
            {
                writer.WriteStartElement("Sm");
                // No is written with int.ToString, which is culture-dependent.
                writer.WriteAttributeString("No", No.ToString());
                foreach (Pdo pdo in Pdos) {
                    writer.WriteStartElement("Pdo");
                    // OSFac is written as an attribute before the element text, because XmlWriter
                    // requires attributes first.
                    EcXmlUtility.WriteOptionalIntAttr(writer, "OSFac", pdo.OsFac);
                    // Index is written as the decimal text of the uint, through uint.ToString.
                    writer.WriteValue(pdo.Index.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            /// <summary>
            /// Definition of Pdo
            /// </summary>
            public class Pdo
            {
                /// <summary>
                /// Gets or sets the index.
                /// </summary>
                public uint Index { get; set; }

                /// <summary>
                /// Gets or sets the os factor.
                /// </summary>
                public int? OsFac { get; set; }
            }
        }
    }
}
