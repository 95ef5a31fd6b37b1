/*
 * Models the Info section of an ESI device description, the ESC watchdog settings, the state
 * machine timeouts and the context object that every reader receives. EcEsiInfo.DeserializeXml
 * moves across the children of the Info node one by one and chooses a branch by element name to
 * fill electrical, identification, port, state machine and vendor-specific data. SerializeEsi
 * writes those groups back in its own fixed order. The state machine and its timeouts are built by
 * static factory methods rather than by instance readers. EcEsiSerializationInfo supplies the
 * language tag, slave type and source name to the readers, and passes parse errors on to the ESI
 * engine when a device configuration is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Strings;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Holds electrical, identification, port and vendor-specific data from one Info element; many
    /// of its doubles and bools simply keep their defaults when the matching XML is absent.
    /// </summary>
    public class EcEsiInfo : IEcEsiSerializeable
    {
        //
        // Information about current, initial parameters, etc                              
        //
        public const ushort MailboxRequestTimeoutDefault = 100;
        public const ushort MailboxResponseTimeoutDefault = 1000;
        /// <summary>
        /// Fallback register address that IdentificationValueRegister returns when no
        /// IdentificationAdo was read and register 134 identification is off.
        /// </summary>
        public const ushort IdentificationAdoDefault = 18;

        /// <summary>
        /// Null unless a StateMachine child was read and its factory returned an instance;
        /// SerializeEsi skips the state machine when it is null.
        /// </summary>
        public EcEsiInfoStateMachine StateMachine
        {
            get;
            set;
        }

        /// <summary>
        /// Null until an Electrical element with an E-bus current child is read; SerializeEsi
        /// writes the whole Electrical element, EtherCatp data included, only when this has a
        /// value.
        /// </summary>
        public int? EbusCurrent
        {
            get;
            set;
        }

        public int? MailboxRequestTimeout
        {
            get;
            set;
        }

        public int? MailboxResponseTimeout
        {
            get;
            set;
        }

        // Us Line.
        public bool EtherCatpSupported
        {
            get;
            set;
        }

        /// <summary>
        /// UserVoltageUs, UserVoltageUp, WireGauge, WireLength, LoadUs and LoadUp receive fixed
        /// starting values whenever an EtherCatp element is read, and SerializeEsi does not write
        /// any of them.
        /// </summary>
        public double UserVoltageUs
        {
            get;
            set;
        }

        public double UserVoltageUp
        {
            get;
            set;
        }

        public string WireGauge
        {
            get;
            set;
        }

        public double WireLength
        {
            get;
            set;
        }

        public bool PowerSupplyUs
        {
            get;
            set;
        }

        public double MinVoltageUs
        {
            get;
            set;
        }

        public double CurrentUs
        {
            get;
            set;
        }

        public EcEsiInfoSlave.CurrentTypes CurrentTypeUs
        {
            get;
            set;
        }

        public double MaxCurrentUs
        {
            get;
            set;
        }

        // Up Line.
        public bool PowerSupplyUp
        {
            get;
            set;
        }

        public double MinVoltageUp
        {
            get;
            set;
        }

        public double CurrentUp
        {
            get;
            set;
        }

        public EcEsiInfoSlave.CurrentTypes CurrentTypeUp
        {
            get;
            set;
        }

        public double MaxCurrentUp
        {
            get;
            set;
        }

        public double LoadUs
        {
            get;
            set;
        }

        public double LoadUp
        {
            get;
            set;
        }

        public bool UsLoadEnable
        {
            get;
            set;
        }

        public bool UpLoadEnable
        {
            get;
            set;
        }

        //
        // Information about identification procedures.
        //
        public ushort? IdentificationAdo
        {
            get;
            set;
        }

        /// <summary>
        /// Set only from its own XML element and started as false by the constructor; it decides
        /// both IdentificationValueRegister and whether SerializeEsi writes the register-134
        /// element.
        /// </summary>
        public bool IdentificationReg134
        {
            get;
            set;
        }

        /// <summary>
        /// Computed, not stored: with IdentificationReg134 set it returns 308; otherwise it returns
        /// the read IdentificationAdo, or IdentificationAdoDefault (18) when none was read.
        /// </summary>
        public ushort IdentificationValueRegister
        {
            get
            {
                // At slave side.
                if (IdentificationReg134)
                {
                    return 308;
                }
                else
                {
                    // Use indirect method at ADO address IdentificationAdo.
                    return IdentificationAdo ?? EcEsiInfo.IdentificationAdoDefault;
                }
            }
        }

        /// <summary>
        /// Filled in document order with one entry per Port child that has a non-empty type; the
        /// private setter keeps it as the list the constructor created.
        /// </summary>
        public List<EcEsiInfoSlave.Port> Ports
        {
            get;
            private set;
        }

        /// <summary>
        /// A copy of the vendor-specific element placed in a document of its own, so SerializeEsi
        /// can write it back as it was read.
        /// </summary>
        public XmlDocument VendorSpecific
        {
            get;
            set;
        }

        #region Constructor
        //
        // Constructor.
        //
        public EcEsiInfo()
        {
            // The list must exist before DeserializeXml runs, because that method only appends to
            // it.
            Ports = new List<EcEsiInfoSlave.Port>();
            IdentificationReg134 = false;
        }
        #endregion

        #region IEcEsiSerializeable Members

        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.InfoWriterNullText()))
            {
                return;
            }
           
            // Write the element.
            SerializeEsi(writer);
        }

        /// <summary>
        /// Moves node itself through the children and back to the parent at the end, so on success
        /// the caller's navigator returns to the Info element; child names that match no branch are
        /// skipped.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.InfoSerInfoNullText()))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, StringTable.InfoNodeNullText()))
            {
                return false;
            }

            // Navigate to the first child.
            var infoNav = node;
            // An Info element with no children is treated as a structural error: nothing is set
            // and the navigator does not move.
            if (!infoNav.MoveToFirstChild())
            {
                // Error in ESI file structure.
                return false;
            }

            // Check the child elements.
            do
            {
                // string.Equals compares exactly and case-sensitively, so a child whose name
                // differs only in case from a table name falls through every branch.
                string infoChildName = infoNav.Name;
                if (infoChildName.Equals(StringTable.ElectricalNodeName()))
                {
                    //
                    // Electrical interface.
                    //
                    {
                        // These lookups are relative to the Electrical child that infoNav is on,
                        // not to the Info node.
                        var eiNodes = infoNav.SelectSingleNode(StringTable.EbusCurrentNodeName());

                        if (eiNodes != null)
                        {
                            this.EbusCurrent = EcXmlUtility.ParseInt(serInfo, eiNodes);
                            // int.MaxValue is taken as ParseInt's failure value; the error is
                            // reported against the Info node and the value stays in EbusCurrent.
                            if (EbusCurrent == int.MaxValue)
                            {
                                EcXmlUtility.ReportEsiError(serInfo, node, StringTable.EbusCurrentErrorText());
                            }
                        }

                        eiNodes = infoNav.SelectSingleNode(StringTable.EtherCatpNodeName());
                        if (eiNodes != null)
                        {
                            var usEnodes = eiNodes.SelectSingleNode(StringTable.GetString933());
                            // Despite its name, upEnodes first holds the Us child of the
                            // intermediate element named by GetString933; further down it is
                            // reused for the Up child.
                            var upEnodes = usEnodes.SelectSingleNode(StringTable.UsNodeName());
                            // Starting values applied on every EtherCatp read, before any line
                            // data; of these, only WireGauge can change below, when the Us
                            // power-supply flag is true.
                            this.EtherCatpSupported = true;
                            this.WireGauge = StringTable.GetString869();
                            this.WireLength = 1.0;
                            this.UserVoltageUs = 24.0;
                            this.UserVoltageUp = 24.0;
                            this.LoadUs = 0;
                            this.LoadUp = 0;

                            //
                            // Us line.
                            //
                            // Power supply.
                            var psNode = upEnodes?.SelectSingleNode(StringTable.PowerSupplyNodeName());
                            if (psNode != null)
                            {
                                // A true power-supply flag on the Us line switches WireGauge from
                                // the GetString869 value to the GetString870 value; false keeps
                                // the first.
                                PowerSupplyUs = EcXmlUtility.ParseBoolean(serInfo, psNode.Value);
                                if (PowerSupplyUs)
                                {
                                    WireGauge = StringTable.GetString870();
                                }
                            }

                            // Minimum voltage.
                            psNode = upEnodes?.SelectSingleNode(StringTable.MinVoltageNodeName());
                            if (psNode != null)
                            {
                                this.MinVoltageUs = EcXmlUtility.ParseDouble(serInfo, psNode.Value, psNode);
                            }

                            // Current.
                            psNode = upEnodes?.SelectSingleNode(StringTable.CurrentNodeName());
                            if (psNode != null)
                            {
                                this.CurrentUs = EcXmlUtility.ParseDouble(serInfo, psNode.Value, psNode);
                                // The type attribute maps two spellings each to EResistor and
                                // ELdo; any other attribute value becomes ESwRegulator.
                                string currentType = psNode.GetAttribute(StringTable.GetString915(), StringTable.GetString58());
                                if (currentType.Equals(StringTable.CurrentTypeResistorText()) ||
                                    currentType.Equals(StringTable.CurrentTypeResistorAltText()))
                                {
                                    this.CurrentTypeUs = EcEsiInfoSlave.CurrentTypes.EResistor;
                                }
                                else if (currentType.Equals(StringTable.CurrentTypeLdoText()) ||
                                         currentType.Equals(StringTable.CurrentTypeLdoAltText()))
                                {
                                    this.CurrentTypeUs = EcEsiInfoSlave.CurrentTypes.ELdo;
                                }
                                else
                                {
                                    this.CurrentTypeUs = EcEsiInfoSlave.CurrentTypes.ESwRegulator;
                                }
                            }

                            // Load enable.
                            psNode = upEnodes?.SelectSingleNode(StringTable.LoadEnableNodeName());
                            // LoadEnable is a presence flag: only whether the element exists
                            // matters, its content is never read.
                            if (psNode != null)
                            {
                                UsLoadEnable = true;
                            }
                            else
                            {
                                UsLoadEnable = false;
                            }

                            //
                            // Up line.
                            //
                            upEnodes = usEnodes.SelectSingleNode(StringTable.UpNodeName());
                            if (upEnodes != null)
                            {
                                // Power supply.
                                psNode = upEnodes.SelectSingleNode(StringTable.PowerSupplyNodeName());
                                if (psNode != null)
                                {
                                    PowerSupplyUp = EcXmlUtility.ParseBoolean(serInfo, psNode.Value);
                                }

                                // Minimum voltage.
                                psNode = upEnodes.SelectSingleNode(StringTable.MinVoltageNodeName());
                                if (psNode != null)
                                {
                                    this.MinVoltageUp = EcXmlUtility.ParseDouble(serInfo, psNode.Value, psNode);
                                }

                                // Current.
                                psNode = upEnodes.SelectSingleNode(StringTable.CurrentNodeName());
                                if (psNode != null)
                                {
                                    this.CurrentUp = EcXmlUtility.ParseDouble(serInfo, psNode.Value, psNode);
                                    // Same type mapping as the Us line: two spellings each for
                                    // EResistor and ELdo, and every other value becomes
                                    // ESwRegulator.
                                    string currentType = psNode.GetAttribute(StringTable.GetString915(), StringTable.GetString58());
                                    if (currentType.Equals(StringTable.CurrentTypeResistorText()) ||
                                        currentType.Equals(StringTable.CurrentTypeResistorAltText()))
                                    {
                                        this.CurrentTypeUp = EcEsiInfoSlave.CurrentTypes.EResistor;
                                    }
                                    else if (currentType.Equals(StringTable.CurrentTypeLdoText()) ||
                                             currentType.Equals(StringTable.CurrentTypeLdoAltText()))
                                    {
                                        this.CurrentTypeUp = EcEsiInfoSlave.CurrentTypes.ELdo;
                                    }
                                    else
                                    {
                                        this.CurrentTypeUp = EcEsiInfoSlave.CurrentTypes.ESwRegulator;
                                    }
                                }

                                // Load enable.
                                psNode = upEnodes.SelectSingleNode(StringTable.LoadEnableNodeName());
                                if (psNode != null)
                                {
                                    UpLoadEnable = true;
                                }
                                else
                                {
                                    UpLoadEnable = false;
                                }
                            }

                            //
                            // Maximum currents.
                            //
                            var maxCurrentNode = eiNodes.SelectSingleNode(StringTable.PowerSupplyNodeName());

                            if (maxCurrentNode != null)
                            {
                                // Us line.
                                usEnodes = maxCurrentNode.SelectSingleNode(StringTable.UsNodeName());
                                if (usEnodes != null)
                                {
                                    var maxCurrentNodeValue = usEnodes.SelectSingleNode(StringTable.MaxCurrentNodeName());
                                    if (maxCurrentNodeValue != null)
                                    {
                                        this.MaxCurrentUs = EcXmlUtility.ParseDouble(serInfo, maxCurrentNodeValue.Value, maxCurrentNodeValue);
                                    }
                                }

                                // Up line.
                                usEnodes = maxCurrentNode.SelectSingleNode(StringTable.UpNodeName());
                                if (usEnodes != null)
                                {
                                    var maxCurrentNodeValue = usEnodes.SelectSingleNode(StringTable.MaxCurrentNodeName());
                                    if (maxCurrentNodeValue != null)
                                    {
                                        this.MaxCurrentUp = EcXmlUtility.ParseDouble(serInfo, maxCurrentNodeValue.Value, maxCurrentNodeValue);
                                    }
                                }
                            }
                        }
                    }
                }
                else if (infoChildName.Equals(StringTable.StateMachineNodeName()))
                {
                    //
                    // State machine.
                    //
                    StateMachine = EcEsiInfoStateMachine.DeserializeXml(serInfo, infoNav);
                }
                else if (infoChildName.Equals(StringTable.IdentificationAdoNodeName()))
                {
                    //
                    // Identification ADO.
                    //
                    uint identAdoValue = EcXmlUtility.ParseHexInt(serInfo, infoNav);
                    if (identAdoValue > ushort.MaxValue)
                    {
                        EcXmlUtility.ReportEsiError(
                            serInfo, node, StringTable.IdentificationAdoNodeName());
                    }
                    IdentificationAdo = (ushort)identAdoValue;
                }
                else if (infoChildName.Equals(StringTable.IdentificationReg134NodeName()))
                {
                    //
                    // Identification register 134.
                    //
                    IdentificationReg134 = EcXmlUtility.ParseBoolean(serInfo, infoNav.Value);
                    // A true flag overwrites IdentificationAdo with 308, so when both
                    // identification elements appear, whichever comes later in the document
                    // decides the stored ADO.
                    if (IdentificationReg134)
                    {
                        IdentificationAdo = 308;
                    }
                }
                else if (infoChildName.Equals(StringTable.PortNodeName()))
                {
                    //
                    // Port.
                    //
                    EcEsiInfoSlave.Port port = null;
                    // The port type is a child element named by GetString915, the same name used
                    // for the current-type attribute; a port without it is dropped silently, and
                    // one with an empty value is dropped with a reported error.
                    var portTypeNav = infoNav.SelectSingleNode(StringTable.GetString915());
                    if (portTypeNav != null)
                    {
                       string portTypeStr = portTypeNav.Value;
                        if (string.IsNullOrEmpty(portTypeStr))
                        {
                            EcXmlUtility.ReportEsiError(serInfo, portTypeNav, StringTable.PortTypeErrorText());
                        }
                        else
                        {
                            port = new EcEsiInfoSlave.Port { Type = portTypeStr };
                        }
                    }

                    if (port != null)
                    {

                        // Connectors.
                        XPathNodeIterator connectorNodes = infoNav.Select(StringTable.ConnectorNodeName());
                        // Every Connector child is handed to the generic list reader as one
                        // iterator, which builds the port's connector list.
                        port.Connectors = EcEsiSerializeableList<EcEsiInfoSlave.PortConnector>.DeserializeXml(serInfo, connectorNodes);

                        // Label.
                        var labelNav = infoNav.SelectSingleNode(StringTable.LabelNodeName());
                        if (labelNav != null)
                        {
                            port.Label = labelNav.Value;
                        }

                        //
                        // Port protection.
                        //
                        {
                            // Port protection is read whenever the port has an EtherCatp child,
                            // regardless of EtherCatpSupported, but SerializeEsi writes it back
                            // only when that flag is set.
                            var protectionNode = infoNav.SelectSingleNode(StringTable.EtherCatpNodeName());
                            if (protectionNode != null)
                            {
                                var psNode = protectionNode.SelectSingleNode(StringTable.UsNodeName());
                                if (psNode != null)
                                {
                                    // MaxCurrent.
                                    var psNodeMaxCurrent = psNode.SelectSingleNode(StringTable.MaxCurrentNodeName());
                                    if (psNodeMaxCurrent != null)
                                    {
                                        port.MaxCurrentUs = EcXmlUtility.ParseDouble(serInfo, psNodeMaxCurrent.Value, psNodeMaxCurrent);
                                    }

                                    // Resistance.
                                    var psNodeResistance = psNode.SelectSingleNode(StringTable.ResistanceNodeName());
                                    if (psNodeResistance != null)
                                    {
                                        port.ResistanceUs = EcXmlUtility.ParseDouble(serInfo, psNodeResistance.Value, psNodeResistance);
                                    }
                                }

                                // Up line.
                                psNode = protectionNode.SelectSingleNode(StringTable.UpNodeName());
                                if (psNode != null)
                                {
                                    // MaxCurrent.
                                    var psNodeMaxCurrent = psNode.SelectSingleNode(StringTable.MaxCurrentNodeName());
                                    if (psNodeMaxCurrent != null)
                                    {
                                        port.MaxCurrentUp = EcXmlUtility.ParseDouble(serInfo, psNodeMaxCurrent.Value, psNodeMaxCurrent);
                                    }

                                    // Resistance.
                                    var psNodeResistance = psNode.SelectSingleNode(StringTable.ResistanceNodeName());
                                    if (psNodeResistance != null)
                                    {
                                        port.ResistanceUp = EcXmlUtility.ParseDouble(serInfo, psNodeResistance.Value, psNodeResistance);
                                    }
                                }
                            }
                        }

                        // Only ports that received a valid type get here, so every Ports entry has
                        // a non-empty Type.
                        Ports.Add(port);
                    }
                }
                else if (infoChildName.Equals(StringTable.GetString872()))
                {
                    //
                    // Vendor specific.
                    //
                    VendorSpecific = new XmlDocument();
                    // WriteSubtree copies the current child with all its descendants, and
                    // disposing the writer commits them into the new document; a later
                    // vendor-specific element replaces the earlier copy.
                    using (var writer = VendorSpecific.CreateNavigator().AppendChild())
                    {
                        infoNav.WriteSubtree(writer);
                    }
                }
            } while (infoNav.MoveToNext());

            // Move back to the parent.
            infoNav.MoveToParent();

            // Returns true even when individual values were reported as errors; callers see
            // failures only through serInfo.
            return true;
        }
        #endregion

        #region Interior Functions
        /// <summary>
        /// Writes the groups in a fixed order: Electrical, state machine, identification ADO,
        /// register-134 flag, ports and vendor data, whatever their order in the source; optional
        /// groups are left out when null or false.
        /// </summary>
        private void SerializeEsi(XmlWriter c)
        {
            //
            // Start element.
            //
            c.WriteStartElement(StringTable.GetString926());

            //
            // Information about current electrical parameters.
            //
            if (EbusCurrent != null)
            {
                // Electrical interface.
                c.WriteStartElement(StringTable.ElectricalNodeName());

                // Current intake to E-bus. (mA)
                c.WriteElementString(StringTable.EbusCurrentNodeName(), EbusCurrent.Value.ToString());

                // Ethernet parameters.
                if (EtherCatpSupported)
                {
                    // The nesting follows DeserializeXml: EtherCatp holds the GetString933 element
                    // with the Us and Up lines, followed by a PowerSupply element with both
                    // maximum currents.
                    c.WriteStartElement(StringTable.EtherCatpNodeName());

                    c.WriteStartElement(StringTable.GetString933());

                    // Us line.
                    c.WriteStartElement(StringTable.UsNodeName());

                    // Power supply.
                    c.WriteElementString(StringTable.PowerSupplyNodeName(), PowerSupplyUs.ToString());

                    c.WriteElementString(StringTable.MinVoltageNodeName(), EcXmlUtility.ParseDoubleToString(MinVoltageUs));

                    // Current.
                    c.WriteStartElement(StringTable.CurrentNodeName());
                    c.WriteAttributeString(StringTable.GetString915(), CurrentTypeUs.ToString());
                    c.WriteString(EcXmlUtility.ParseDoubleToString(CurrentUs));
                    c.WriteEndElement();

                    // Load enable.
                    if (UsLoadEnable)
                    {
                        // An empty LoadEnable element stands for true and nothing is written for
                        // false, which is the presence check DeserializeXml applies.
                        c.WriteStartElement(StringTable.LoadEnableNodeName());
                        c.WriteEndElement();
                    }

                    // Closes the Us element so the Up line becomes its sibling under the
                    // intermediate element.
                    c.WriteEndElement();

                    // Up line.
                    c.WriteStartElement(StringTable.UpNodeName());

                    // Power supply.
                    c.WriteElementString(StringTable.PowerSupplyNodeName(), PowerSupplyUp.ToString());

                    // Minimum voltage.
                    c.WriteElementString(StringTable.MinVoltageNodeName(), EcXmlUtility.ParseDoubleToString(MinVoltageUp));

                    // Current.
                    c.WriteStartElement(StringTable.CurrentNodeName());
                    c.WriteAttributeString(StringTable.GetString915(), CurrentTypeUp.ToString());
                    c.WriteString(EcXmlUtility.ParseDoubleToString(CurrentUp));
                    c.WriteEndElement();

                    // Load enable.
                    if (UpLoadEnable)
                    {
                        c.WriteStartElement(StringTable.LoadEnableNodeName());
                        c.WriteEndElement();
                    }

                    // These two calls close the Up element and then the intermediate element,
                    // leaving EtherCatp open for the maximum-current PowerSupply child.
                    c.WriteEndElement();
                    c.WriteEndElement();

                    // Maximum currents.
                    c.WriteStartElement(StringTable.PowerSupplyNodeName());

                    // Us line.
                    c.WriteStartElement(StringTable.UsNodeName());
                    c.WriteElementString(StringTable.MaxCurrentNodeName(), EcXmlUtility.ParseDoubleToString(MaxCurrentUs));
                    c.WriteEndElement();

                    // Up line.
                    c.WriteStartElement(StringTable.UpNodeName());
                    c.WriteElementString(StringTable.MaxCurrentNodeName(), EcXmlUtility.ParseDoubleToString(MaxCurrentUp));
                    c.WriteEndElement();

                    // Closes the maximum-current PowerSupply element; the next call closes
                    // EtherCatp and the one after that closes Electrical.
                    c.WriteEndElement();

                    c.WriteEndElement();
                }
                c.WriteEndElement();
            }
            
            // State machine.
            if (StateMachine != null)
            {
                StateMachine.SerializeXml(c);
            }
            
            // Identification ADO.
            if (IdentificationAdo != null)
            {
                c.WriteElementString(StringTable.IdentificationAdoNodeName(), IdentificationAdo.Value.ToString());
            }

            // Identification register 134.
            if (IdentificationReg134)
            {
                // Written only when true, with the fixed GetString264 text; false is expressed by
                // leaving the element out.
                c.WriteElementString(StringTable.IdentificationReg134NodeName(), StringTable.GetString264());
            }

            // Ports.
            foreach (var port in Ports)
            {
                c.WriteStartElement(StringTable.PortNodeName());

                // Type and Label are always written, Label as an empty element when none was read,
                // because XmlWriter writes a null value as empty.
                c.WriteElementString(StringTable.GetString915(), port.Type);

                // The connector list goes through the same generic list helper that read it, using
                // the Connector element name for each item.
                EcEsiSerializeableList<EcEsiInfoSlave.PortConnector>.SerializeXml(c, port.Connectors, StringTable.ConnectorNodeName());

                c.WriteElementString(StringTable.LabelNodeName(), port.Label);

                //
                // Port protection.
                //
                if (EtherCatpSupported)
                {
                    c.WriteStartElement(StringTable.EtherCatpNodeName());

                    c.WriteStartElement(StringTable.UsNodeName());
                    c.WriteElementString(StringTable.MaxCurrentNodeName(), EcXmlUtility.ParseDoubleToString(port.MaxCurrentUs));
                    c.WriteElementString(StringTable.ResistanceNodeName(), EcXmlUtility.ParseDoubleToString(port.ResistanceUs));
                    c.WriteEndElement();

                    c.WriteStartElement(StringTable.UpNodeName());
                    c.WriteElementString(StringTable.MaxCurrentNodeName(), EcXmlUtility.ParseDoubleToString(port.MaxCurrentUp));
                    c.WriteElementString(StringTable.ResistanceNodeName(), EcXmlUtility.ParseDoubleToString(port.ResistanceUp));
                    c.WriteEndElement();
                    
                    c.WriteEndElement();
                }

                c.WriteEndElement();
            }

            // Vendor specific.
            if (VendorSpecific != null)
            {
                // Writes the stored vendor-specific copy back inside the Info element, after the
                // ports.
                VendorSpecific.CreateNavigator().WriteSubtree(c);
            }

            //
            // End element.
            //
            c.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// ESC watchdog settings; each is optional and stays null when its child element is missing.
    /// </summary>
    public class EcEsiEsc : IEcEsiSerializeable
    {
        public uint? WatchdogMultiplier
        {
            get;
            set;
        }

        public uint? PdiWatchdog
        {
            get;
            set;
        }

        public uint? SmWatchdog
        {
            get;
            set;
        }

        #region IEcEsiSerializeable Members

        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.EscWriterNullText()))
            {
                return;
            }
            
            // Write the element.
            SerializeEsi(writer);
        }

        /// <summary>
        /// Each watchdog child is parsed as hex; uint.MaxValue marks a failed parse, which is
        /// reported against that child while the value stays in the property.
        /// </summary>
        public bool DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator node)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.EscSerInfoNullText()))
            {
                return false;
            }
            if (Logger.InternalError.AssertArgument(node != null, StringTable.EscNodeNullText()))
            {
                return false;
            }

            XPathNavigator wNode = node.SelectSingleNode(StringTable.WatchdogMultiplierNodeName());
            if (wNode != null)
            {
                WatchdogMultiplier = EcXmlUtility.ParseHexInt(serInfo, wNode);
                if (WatchdogMultiplier == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, wNode, StringTable.WatchdogMultiplierErrorText());
                }
            }

            wNode = node.SelectSingleNode(StringTable.PdiWatchdogNodeName());
            if (wNode != null)
            {
                PdiWatchdog = EcXmlUtility.ParseHexInt(serInfo, wNode);
                if (PdiWatchdog == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, wNode, StringTable.PdiWatchdogErrorText());
                }
            }

            wNode = node.SelectSingleNode(StringTable.SmWatchdogNodeName());
            if (wNode != null)
            {
                SmWatchdog = EcXmlUtility.ParseHexInt(serInfo, wNode);
                if (SmWatchdog == uint.MaxValue)
                {
                    EcXmlUtility.ReportEsiError(serInfo, wNode, StringTable.SmWatchdogErrorText());
                }
            }

            return true;
        }
        #endregion

        #region Interior Functions
        /// <summary>
        /// Writes each watchdog value only when set, so an instance with all three null produces an
        /// empty Esc element.
        /// </summary>
        private void SerializeEsi(XmlWriter c)
        {
            //
            // Start element.
            //
            c.WriteStartElement(StringTable.EscNodeName());

            // Watchdog multiplier.
            if (WatchdogMultiplier != null)
            {
                c.WriteElementString(StringTable.WatchdogMultiplierNodeName(), WatchdogMultiplier.ToString());
            }

            // PDI watchdog.
            if (PdiWatchdog != null)
            {
                c.WriteElementString(StringTable.PdiWatchdogNodeName(), PdiWatchdog.ToString());
            }

            // SM watchdog.
            if (SmWatchdog != null)
            {
                c.WriteElementString(StringTable.SmWatchdogNodeName(), SmWatchdog.ToString());
            }
            
            //
            // End element.
            //
            c.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Holds the optional timeout block; it is built by the static DeserializeXml rather than
    /// through IEcEsiSerializeable.
    /// </summary>
    public class EcEsiInfoStateMachine
    {
        #region Class Members
        public EcEsiInfoStateMachineTimeout Timeout
        {
            get;
            set;
        }
        #endregion

        #region Member Functions
        //
        // Deserialize from ESI XML file.
        // [out]:null Error
        //       other Success
        //
        public static EcEsiInfoStateMachine DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator deviceNode)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.StateMachineSerInfoNullText()))
            {
                return null;
            }
            if (Logger.InternalError.AssertArgument(deviceNode != null, StringTable.StateMachineNodeNullText()))
            {
                return null;
            }

            // Allocate instance to return value.
            var stateMachine = new EcEsiInfoStateMachine();

            // Timeout.
            var timeoutNode = deviceNode.SelectSingleNode(StringTable.TimeoutNodeName());
            // A missing Timeout child still yields a state machine with Timeout null, and
            // SerializeXml then writes an empty StateMachine element.
            if (timeoutNode != null) 
            {
                stateMachine.Timeout = EcEsiInfoStateMachineTimeout.DeserializeXml(serInfo, timeoutNode);
            }

            // Returns the result.
            return stateMachine;
        }

        //
        // Serialize to ESI XML file.
        //
        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.StateMachineWriterNullText()))
            {
                return;
            }

            // Write beginning tag of the state machine.
            writer.WriteStartElement(StringTable.StateMachineNodeName());

            // A null Timeout writes no timeout element at all, rather than the constructor
            // defaults.
            if (Timeout != null)
            {
                Timeout.SerializeXml(writer);
            }

            // Write end tag of the state machine.
            writer.WriteEndElement();
        }
        #endregion
    }

    //
    // State machine timeouts.
    //
    public class EcEsiInfoStateMachineTimeout
    {
        //
        // Constructor.
        //
        public EcEsiInfoStateMachineTimeout()
        {
            // These items must exist.
            PreopTimeout = 3000;
            // DeserializeXml assigns all four values from parsing, whatever the parse returns, so
            // these defaults last only for instances built directly.
            SafeopOpTimeout = 10000;
            BackToInitTimeout = 5000;
            BackToSafeopTimeout = 200;
        }

        //
        // Class Members.
        //
        public uint PreopTimeout
        {
            get;
            set;
        }

        public uint SafeopOpTimeout
        {
            get;
            set;
        }

        public uint BackToInitTimeout
        {
            get;
            set;
        }

        public uint BackToSafeopTimeout
        {
            get;
            set;
        }

        //
        // Member Functions.
        //
        public static EcEsiInfoStateMachineTimeout DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator timeoutNode)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(serInfo != null, StringTable.TimeoutSerInfoNullText()))
            {
                return null;
            }
            if (Logger.InternalError.AssertArgument(timeoutNode != null, StringTable.TimeoutNodeNullText()))
            {
                return null;
            }

            // Allocate instance to return value.
            var timeout = new EcEsiInfoStateMachineTimeout();

            // PreopTimeout.
            var timeoutChildNode = timeoutNode.SelectSingleNode(StringTable.PreopTimeoutNodeName());
            // Each of the four children is looked up and parsed in the same way; uint.MaxValue
            // marks failure, is reported against the child and stays in the field.
            timeout.PreopTimeout = EcXmlUtility.ParseUint(serInfo, timeoutChildNode);
            if (timeout.PreopTimeout == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, timeoutChildNode, StringTable.PreopTimeoutErrorText());
            }

            // SafeopOpTimeout.
            timeoutChildNode = timeoutNode.SelectSingleNode(StringTable.SafeopOpTimeoutNodeName());
            timeout.SafeopOpTimeout = EcXmlUtility.ParseUint(serInfo, timeoutChildNode);
            if (timeout.SafeopOpTimeout == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, timeoutChildNode, StringTable.SafeopOpTimeoutErrorText());
            }

            // BackToInitTimeout.
            timeoutChildNode = timeoutNode.SelectSingleNode(StringTable.BackToInitTimeoutNodeName());
            timeout.BackToInitTimeout = EcXmlUtility.ParseUint(serInfo, timeoutChildNode);
            if (timeout.BackToInitTimeout == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, timeoutChildNode, StringTable.BackToInitTimeoutErrorText());
            }

            // BackToSafeopTimeout.
            timeoutChildNode = timeoutNode.SelectSingleNode(StringTable.BackToSafeopTimeoutNodeName());
            timeout.BackToSafeopTimeout = EcXmlUtility.ParseUint(serInfo, timeoutChildNode);
            if (timeout.BackToSafeopTimeout == uint.MaxValue)
            {
                EcXmlUtility.ReportEsiError(serInfo, timeoutChildNode, StringTable.BackToSafeopTimeoutErrorText());
            }
            
            return timeout;
        }

        public void SerializeXml(XmlWriter writer)
        {
            // Check argument.
            if (Logger.InternalError.AssertArgument(writer != null, StringTable.StateMachineWriterNullText()))
            {
                return;
            }

            writer.WriteStartElement(StringTable.TimeoutNodeName());

            // All four values are written on every call, as decimal text from uint.ToString.
            writer.WriteElementString(StringTable.PreopTimeoutNodeName(), PreopTimeout.ToString());
            writer.WriteElementString(StringTable.SafeopOpTimeoutNodeName(), SafeopOpTimeout.ToString());
            writer.WriteElementString(StringTable.BackToInitTimeoutNodeName(), BackToInitTimeout.ToString());
            writer.WriteElementString(StringTable.BackToSafeopTimeoutNodeName(), BackToSafeopTimeout.ToString());

            writer.WriteEndElement();
        }
    }

    //
    // Serialization and Deserialization
    //
    public class EcEsiSerializationInfo : IEcSerializationInfo
    {
        #region Property
        /// <summary>
        /// Internal context set by the loading code: DeviceConfiguration decides whether errors are
        /// reported, and SlaveConfiguration takes priority in GetSlaveType.
        /// </summary>
        internal EcEsiConfigDevice DeviceConfiguration
        {
            get;
            set;
        }

        internal EcEsiConfigSlave SlaveConfiguration
        {
            get;
            set;
        }

        internal string SlaveType
        {
            get;
            set;
        }

        public string ProgramVersion
        {
            get;
            set;
        }

        // ESI file type.
        public EFileType FileType
        {
            get;
            set;
        }

        // XML source such as the name of the ESI file.
        public string CurrentXmlSource
        {
            get;
            set;
        }

        // Used for IEcSerializationInfo.GetLanguageTag.
        public string LanguageTag
        {
            get;
            set;
        }

        // Cache enable flag.
        public bool EnableCache
        {
            get;
            set;
        }

        public enum EFileType
        {
            EEsi = 0,
            ECustom = 1,
            EEni = 2,
            EInput = 3
        }

        #endregion

        #region Members Functions
        //
        // Constructor.
        //
        public EcEsiSerializationInfo()
        {
            // LanguageTag starts from a fixed table value; GetLanguageTag returns whatever it
            // holds at that time.
            LanguageTag = StringTable.Text611();
        }
        #endregion

        #region IEcSerializationInfo member functions
        // Returns the language tag string.
        public string GetLanguageTag()
        {
            return LanguageTag;
        }

        // Returns the string to be used for the slave type.
        public string GetSlaveType()
        {
            // Resolution order: the configured slave's Information.Type when a slave configuration
            // is set, even if that type is null; then a non-empty SlaveType; otherwise null.
            if (SlaveConfiguration != null)
            {
                return SlaveConfiguration.Information.Type;
            }

            if (!string.IsNullOrEmpty(SlaveType))
            {
                return SlaveType;
            }
            // Error.
            return null;
        }

        //
        // Returns the string of the source XML (file name or alias).
        //
        public string GetXmlSource()
        {
            // Returns CurrentXmlSource as it stands, so readers see whatever source the loading
            // code set last.
            return CurrentXmlSource;
        }

        // Reports a parsing error to the ESI engine.
        public void ReportError(string msg, string data)
        {
            // Without a DeviceConfiguration, reported errors are discarded; with one, each becomes
            // an EWrnParsingEsiFileFailed notification that carries msg and data.
            if (DeviceConfiguration != null)
            {
                DeviceConfiguration.EsiEngine.Notify(EcEsiEngineCode.EWrnParsingEsiFileFailed, msg, data);
            }
        }
        #endregion
    }
}
