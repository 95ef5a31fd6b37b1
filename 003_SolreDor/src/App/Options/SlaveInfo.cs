/*
 * Keeps one slave's settings in private fields behind get/set pairs. The constructor fills in
 * defaults, and Load overwrites them from an EcSerializationInfo. LoadWithLanguage builds that
 * info from the stored slave configuration and a language tag, so the same layout item can be read
 * again in another language. Load runs LoadDescription first, which calls LoadIdentification,
 * LoadInfo and LoadEsc, then fills the profile, PDO, mailbox, rule and module lists. It ends with
 * ValidateModules, which needs the rules and module list already in place. The slave configuration
 * given to the constructor is shared by all of these and is read by SetLocked, GetEsiInfo and
 * LoadWithLanguage, so it must be set before anything else.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using System.Xml;
using DraneZa;
using App.Configuration;
using App.Layout;
using App.Strings;
using Configuration;
using Slaves;
using TwinCatCompatibility;

namespace App.Options
{
    // This class and its derivates contains the content of a specific device description
    internal class SlaveInfo
    {
        /// <summary>
        /// Outcome of ValidateModules, stored at the end of Load. Unknown is also the constructor's
        /// starting value and is returned whenever there are no rules or no listed modules.
        /// </summary>
        public enum ValidationResult
        {
            Unknown,
            Incompatible,
            Compatible
        }

        /// <summary>
        /// LoadInfo fills these by casting integer values from the description, so the member order
        /// must stay aligned with those values: None is 0, Limited 1, Unlimited 2.
        /// </summary>
        public enum CurrentKind
        {
            None,
            Limited,
            Unlimited
        }

        /// <summary>
        /// One connector entry of a port, built in LoadInfo from the description's connector list,
        /// one instance per listed connector.
        /// </summary>
        public class PortConnector
        {
            private string name;
            private uint vendorId;

            // The connector name
            public string GetName()
            {
                return name;
            }

            public void SetName(string value)
            {
                name = value;
            }

            // Vendor id
            public uint GetVendorId()
            {
                return vendorId;
            }

            public void SetVendorId(uint value)
            {
                vendorId = value;
            }
        }


        /// <summary>
        /// One physical port as read in LoadInfo; the label, type, currents and resistances are
        /// copied one to one from the matching description port, with no conversion.
        /// </summary>
        public class PortInfo
        {
            private string portType;
            /// <summary>
            /// Stays null when the description port lists no connectors, because LoadInfo only
            /// creates the list when at least one connector exists, so readers must check for null.
            /// </summary>
            private List<SlaveInfo.PortConnector> connectors;
            private string label;
            private double maxCurrentUs;
            private double resistanceUs;
            private double maxCurrentUp;
            private double resistanceUp;

            // Port type
            public string GetPortType()
            {
                return portType;
            }

            public void SetPortType(string value)
            {
                portType = value;
            }

            // Connectors
            public List<SlaveInfo.PortConnector> GetConnectors()
            {
                return connectors;
            }

            public void SetConnectors(List<SlaveInfo.PortConnector> value)
            {
                connectors = value;
            }

            // Label
            public string GetLabel()
            {
                return label;
            }

            public void SetLabel(string value)
            {
                label = value;
            }

            // Us Current (A)
            public double GetMaxCurrentUs()
            {
                return maxCurrentUs;
            }

            public void SetMaxCurrentUs(double value)
            {
                maxCurrentUs = value;
            }

            // Us resistance (Ohm)
            public double GetResistanceUs()
            {
                return resistanceUs;
            }

            public void SetResistanceUs(double value)
            {
                resistanceUs = value;
            }

            // Up Current (A)
            public double GetMaxCurrentUp()
            {
                return maxCurrentUp;
            }

            public void SetMaxCurrentUp(double value)
            {
                maxCurrentUp = value;
            }

            // Up resistance (Ohm)
            public double GetResistanceUp()
            {
                return resistanceUp;
            }

            public void SetResistanceUp(double value)
            {
                resistanceUp = value;
            }
        }


        /// <summary>
        /// Each change goes through SetLocked, which also passes the inverse of this flag into the
        /// slave configuration.
        /// </summary>
        private bool locked;

        /// <summary>
        /// Layout item given to the constructor; GetEsiInfo, SetLocked, LoadDescription and
        /// LoadWithLanguage all read through it, so it must not be null once SetLocked or Load
        /// runs.
        /// </summary>
        private LayoutItem slaveConfiguration;

        // Corresponds to Slave.Info.Device.Type ProductCode
        private uint productCode;

        private uint? revisionNo;

        private ushort? serialNo;

        private bool checkProductCode;

        private uint checkSerialNo;

        private bool useLrdLwr;

        private CheckTypeTable checkRevisionNo;

        private bool modulePdoGroup;

        private uint pdiWatchdog;

        private string deviceType;

        private string name;

        private string url;

        private bool isSci;

        private string sciName;

        private List<SubDevice> categories;

        private string deviceName;

        private bool infoGenerated;

        private bool invisible;

        private int ebusCurrent;

        private bool supportsEtherCat;

        private double userVoltageUs;

        private double userVoltageUp;

        private string wireGauge;

        private double wireLength;

        private bool identified;

        private double powerSupplyUs;

        private double minVoltageUs;

        private SlaveInfo.CurrentKind currentTypeUs;

        private double currentUs;

        private bool usLoadEnabled;

        private double maxCurrentUs;

        private double minVoltageUp;

        private SlaveInfo.CurrentKind currentTypeUp;

        private double maxCurrentUp;

        private double loadUs;

        private double loadUp;

        private bool upLoadEnabled;

        private bool hasStateMachine;

        private uint preopTimeout;

        private uint safeopTimeout;

        private uint backToInitTimeout;

        private uint backToSafeopTimeout;

        /// <summary>
        /// Starts at 18 from the constructor and falls back to 18 in LoadInfo when the description
        /// gives no value; GetEffectiveIdentification returns it only while register identification
        /// is off.
        /// </summary>
        private ushort identificationAdo;

        // Identification with register 0x0134
        private bool identificationReg134;

        // Slave ports
        private List<SlaveInfo.PortInfo> ports;

        /// <summary>
        /// The three cycle-time values are written only by LoadEsc, so they stay null when the
        /// description has no Esc section.
        /// </summary>
        private uint? cycleTimeMin;

        private uint? cycleTimeMax;

        private uint? cycleTimeDefault;

        /// <summary>
        /// GetFirstProfile reads element 0 of this list and treats null and empty alike.
        /// </summary>
        private List<ProfileInfo> profiles;

        private List<LayoutUtil> modules;

        private List<CyclicTaskInfo> dataTypes;

        private List<EntryRef> mailboxes;

        private List<Pdo2> outputPdos;

        private List<Pdo2> inputPdos;

        private MailboxConfigurator distributedClock;

        private DcSlaveSync mailboxConfig;

        private SyncManagerCollection rules;

        private ModuleStateInfo moduleInfo;

        /// <summary>
        /// Taken from the ESI information's vendor-specific part at the end of Load, independent of
        /// whether an Info section exists.
        /// </summary>
        private XmlDocument esiDocument;

        /// <summary>
        /// Taken from the Info section's vendor-specific part in LoadInfo; when there is no Info
        /// section it keeps whatever value it had before.
        /// </summary>
        private XmlDocument configDocument;

        /// <summary>
        /// Rebuilt in Load from every module type list the description references; it is cleared
        /// first, so a reload replaces the listings.
        /// </summary>
        private ModuleListing moduleList;

        private ValidationResult validationResult;

        public LayoutItem GetSlaveConfiguration()
        {
            return slaveConfiguration;
        }

        /// <summary>
        /// Only the constructor calls this, and it must do so before SetLocked, which reads the
        /// stored value.
        /// </summary>
        protected void SetSlaveConfiguration(LayoutItem value)
        {
            slaveConfiguration = value;
        }

        public uint GetProductCode()
        {
            return productCode;
        }

        public void SetProductCode(uint value)
        {
            productCode = value;
        }

        public uint? GetRevisionNo()
        {
            return revisionNo;
        }

        public void SetRevisionNo(uint? value)
        {
            revisionNo = value;
        }

        /// <summary>
        /// When register identification is on, returns 308, which is 0x0134 written in decimal.
        /// Otherwise it returns the stored identification ADO, which is 18 unless the description
        /// or a setter changed it.
        /// </summary>
        public ushort GetEffectiveIdentification()
        {
            if (HasIdentificationReg134())
            {
                return 308;
            }
            else
            {
                // Default
                return GetIdentificationAdo();
            }
        }

        public ushort? GetSerialNo()
        {
            return serialNo;
        }

        public void SetSerialNo(ushort? value)
        {
            serialNo = value;
        }

        public bool GetCheckProductCode()
        {
            return checkProductCode;
        }

        public void SetCheckProductCode(bool value)
        {
            checkProductCode = value;
        }

        public uint GetCheckSerialNo()
        {
            return checkSerialNo;
        }

        public void SetCheckSerialNo(uint value)
        {
            checkSerialNo = value;
        }

        public bool GetUseLrdLwr()
        {
            return useLrdLwr;
        }

        public void SetUseLrdLwr(bool value)
        {
            useLrdLwr = value;
        }

        public CheckTypeTable GetCheckRevisionNo()
        {
            return checkRevisionNo;
        }

        public void SetCheckRevisionNo(CheckTypeTable value)
        {
            checkRevisionNo = value;
        }

        public bool GetModulePdoGroup()
        {
            return modulePdoGroup;
        }

        public void SetModulePdoGroup(bool value)
        {
            modulePdoGroup = value;
        }

        public bool IsLocked()
        {
            return locked;
        }

        public void SetLocked(bool value)
        {
            locked = value;

            // Passes the inverse of the new flag to the slave configuration's b().a(), so a null
            // slave configuration throws here; locking with true passes false.
            GetSlaveConfiguration().b().a(!value);
        }

        public uint GetPdiWatchdog()
        {
            return pdiWatchdog;
        }

        public void SetPdiWatchdog(uint value)
        {
            pdiWatchdog = value;
        }

        /// <summary>
        /// Starts as string-table entry 58 from the constructor, is replaced by LoadIdentification,
        /// and is compared against entry 1551 in LoadDescription to decide whether the info counts
        /// as generated.
        /// </summary>
        public string GetDeviceType()
        {
            return deviceType;
        }

        public void SetDeviceType(string value)
        {
            deviceType = value;
        }

        public string GetName()
        {
            return name;
        }

        public void SetName(string value)
        {
            name = value;
        }

        public string GetUrl()
        {
            return url;
        }

        public void SetUrl(string value)
        {
            url = value;
        }

        public bool IsSci()
        {
            return isSci;
        }

        public void SetIsSci(bool value)
        {
            isSci = value;
        }

        public string GetSciName()
        {
            return sciName;
        }

        public void SetSciName(string value)
        {
            sciName = value;
        }

        public List<SubDevice> GetCategories()
        {
            return categories;
        }

        public void SetCategories(List<SubDevice> value)
        {
            categories = value;
        }

        public string GetDeviceName()
        {
            return deviceName;
        }

        public void SetDeviceName(string value)
        {
            deviceName = value;
        }

        /// <summary>
        /// Only LoadDescription sets this, and only ever to true, so after one load that marks it,
        /// reloading never clears it.
        /// </summary>
        public bool IsInfoGenerated()
        {
            return infoGenerated;
        }

        public void SetInfoGenerated(bool value)
        {
            infoGenerated = value;
        }

        /// <summary>
        /// Besides being stored, this flag is passed to GenerateDeviceInfo when the device name
        /// must be generated.
        /// </summary>
        public bool IsInvisible()
        {
            return invisible;
        }

        public void SetInvisible(bool value)
        {
            invisible = value;
        }

        public int GetEbusCurrent()
        {
            return ebusCurrent;
        }

        public void SetEbusCurrent(int value)
        {
            ebusCurrent = value;
        }

        public bool SupportsEtherCat()
        {
            return supportsEtherCat;
        }

        public void SetSupportsEtherCat(bool value)
        {
            supportsEtherCat = value;
        }

        public double GetUserVoltageUs()
        {
            return userVoltageUs;
        }

        public void SetUserVoltageUs(double value)
        {
            userVoltageUs = value;
        }

        public double GetUserVoltageUp()
        {
            return userVoltageUp;
        }

        public void SetUserVoltageUp(double value)
        {
            userVoltageUp = value;
        }

        public string GetWireGauge()
        {
            return wireGauge;
        }

        public void SetWireGauge(string value)
        {
            wireGauge = value;
        }

        public double GetWireLength()
        {
            return wireLength;
        }

        public void SetWireLength(double value)
        {
            wireLength = value;
        }

        public bool IsIdentified()
        {
            return identified;
        }

        public void SetIdentified(bool value)
        {
            identified = value;
        }

        public double GetPowerSupplyUs()
        {
            return powerSupplyUs;
        }

        public void SetPowerSupplyUs(double value)
        {
            powerSupplyUs = value;
        }

        public double GetMinVoltageUs()
        {
            return minVoltageUs;
        }

        public void SetMinVoltageUs(double value)
        {
            minVoltageUs = value;
        }

        public SlaveInfo.CurrentKind GetCurrentTypeUs()
        {
            return currentTypeUs;
        }

        public void SetCurrentTypeUs(SlaveInfo.CurrentKind value)
        {
            currentTypeUs = value;
        }

        public double GetCurrentUs()
        {
            return currentUs;
        }

        public void SetCurrentUs(double value)
        {
            currentUs = value;
        }

        public bool IsUsLoadEnabled()
        {
            return usLoadEnabled;
        }

        public void SetUsLoadEnabled(bool value)
        {
            usLoadEnabled = value;
        }

        public double GetMaxCurrentUs()
        {
            return maxCurrentUs;
        }

        public void SetMaxCurrentUs(double value)
        {
            maxCurrentUs = value;
        }

        public double GetMinVoltageUp()
        {
            return minVoltageUp;
        }

        public void SetMinVoltageUp(double value)
        {
            minVoltageUp = value;
        }

        public SlaveInfo.CurrentKind GetCurrentTypeUp()
        {
            return currentTypeUp;
        }

        public void SetCurrentTypeUp(SlaveInfo.CurrentKind value)
        {
            currentTypeUp = value;
        }

        public double GetMaxCurrentUp()
        {
            return maxCurrentUp;
        }

        public void SetMaxCurrentUp(double value)
        {
            maxCurrentUp = value;
        }

        public double GetLoadUs()
        {
            return loadUs;
        }

        public void SetLoadUs(double value)
        {
            loadUs = value;
        }

        public double GetLoadUp()
        {
            return loadUp;
        }

        public void SetLoadUp(double value)
        {
            loadUp = value;
        }

        public bool IsUpLoadEnabled()
        {
            return upLoadEnabled;
        }

        public void SetUpLoadEnabled(bool value)
        {
            upLoadEnabled = value;
        }

        public bool HasStateMachine()
        {
            return hasStateMachine;
        }

        public void SetHasStateMachine(bool value)
        {
            hasStateMachine = value;
        }

        public uint GetPreopTimeout()
        {
            return preopTimeout;
        }

        public void SetPreopTimeout(uint value)
        {
            preopTimeout = value;
        }

        public uint GetSafeopTimeout()
        {
            return safeopTimeout;
        }

        public void SetSafeopTimeout(uint value)
        {
            safeopTimeout = value;
        }

        public uint GetBackToInitTimeout()
        {
            return backToInitTimeout;
        }

        public void SetBackToInitTimeout(uint value)
        {
            backToInitTimeout = value;
        }

        public uint GetBackToSafeopTimeout()
        {
            return backToSafeopTimeout;
        }

        public void SetBackToSafeopTimeout(uint value)
        {
            backToSafeopTimeout = value;
        }

        public ushort GetIdentificationAdo()
        {
            return identificationAdo;
        }

        public void SetIdentificationAdo(ushort value)
        {
            identificationAdo = value;
        }

        /// <summary>
        /// Chooses between the fixed register value and the stored ADO in
        /// GetEffectiveIdentification.
        /// </summary>
        public bool HasIdentificationReg134()
        {
            return identificationReg134;
        }

        public void SetIdentificationReg134(bool value)
        {
            identificationReg134 = value;
        }

        // Identification as a configuration file gives it: whether the slave is identified by the
        // value at its identification register (GetIdentificationAdo), and that value.
        private bool identificationChecked;

        private ushort identificationValue;

        /// <summary>Sets whether the slave is identified by the value at its identification register.</summary>
        public void SetCycleTimeCompensation(bool value)
        {
            identificationChecked = value;
        }

        /// <summary>Sets the value the slave is expected to hold at its identification register.</summary>
        public void SetCycleTimeCompensationComment(ushort value)
        {
            identificationValue = value;
        }

        /// <summary>
        /// Returns the live list; LoadInfo clears it and then appends the described ports, so
        /// loading twice leaves only the ports of the last load in it.
        /// </summary>
        public List<SlaveInfo.PortInfo> GetPorts()
        {
            return ports;
        }

        /// <summary>
        /// Private so that only the constructor creates the port list; every later change goes
        /// through the list returned by GetPorts.
        /// </summary>
        private void SetPorts(List<SlaveInfo.PortInfo> value)
        {
            ports = value;
        }

        public uint? GetCycleTimeMin()
        {
            return cycleTimeMin;
        }

        public void SetCycleTimeMin(uint? value)
        {
            cycleTimeMin = value;
        }

        public uint? GetCycleTimeMax()
        {
            return cycleTimeMax;
        }

        public void SetCycleTimeMax(uint? value)
        {
            cycleTimeMax = value;
        }

        public uint? GetCycleTimeDefault()
        {
            return cycleTimeDefault;
        }

        public void SetCycleTimeDefault(uint? value)
        {
            cycleTimeDefault = value;
        }

        /// <summary>
        /// Returns null for both a null and an empty profile list, so callers need a single null
        /// check before using the profile.
        /// </summary>
        public ProfileInfo GetFirstProfile()
        {
            if (GetProfiles() == null || GetProfiles().Count <= 0)
            {
                return null;
            }

            return GetProfiles()[0];
        }

        internal List<ProfileInfo> GetProfiles()
        {
            return profiles;
        }

        internal void SetProfiles(List<ProfileInfo> value)
        {
            profiles = value;
        }

        public List<LayoutUtil> GetModules()
        {
            return modules;
        }

        /// <summary>
        /// The list setters are protected; the constructor sets them to empty lists and Load
        /// replaces them with lists built from the description.
        /// </summary>
        protected void SetModules(List<LayoutUtil> value)
        {
            modules = value;
        }

        public List<CyclicTaskInfo> GetDataTypes()
        {
            return dataTypes;
        }

        protected void SetDataTypes(List<CyclicTaskInfo> value)
        {
            dataTypes = value;
        }

        public List<EntryRef> GetMailboxes()
        {
            return mailboxes;
        }

        protected void SetMailboxes(List<EntryRef> value)
        {
            mailboxes = value;
        }

        public List<Pdo2> GetOutputPdos()
        {
            return outputPdos;
        }

        protected void SetOutputPdos(List<Pdo2> value)
        {
            outputPdos = value;
        }

        public List<Pdo2> GetInputPdos()
        {
            return inputPdos;
        }

        protected void SetInputPdos(List<Pdo2> value)
        {
            inputPdos = value;
        }

        /// <summary>
        /// Filled in Load from EoeConfigWrapper.A; Load later casts it back to EoeConfigWrapper, so
        /// anything stored here through the public setter should be of that type for a later Load
        /// to work.
        /// </summary>
        public MailboxConfigurator GetDistributedClock()
        {
            return distributedClock;
        }

        public void SetDistributedClock(MailboxConfigurator value)
        {
            distributedClock = value;
        }

        /// <summary>
        /// Filled in Load by DcConfiguration.A, and HasMailboxTypes casts it to DcConfiguration, so
        /// a value of another type makes that cast throw.
        /// </summary>
        public DcSlaveSync GetMailboxConfig()
        {
            return mailboxConfig;
        }

        public void SetMailboxConfig(DcSlaveSync value)
        {
            mailboxConfig = value;
        }

        /// <summary>
        /// Built by SyncManagerCollection.Create from the ESI information; ValidateModules iterates
        /// it as SlaveDevice entries and returns Unknown when it is null.
        /// </summary>
        public SyncManagerCollection GetRules()
        {
            return rules;
        }

        public void SetRules(SyncManagerCollection value)
        {
            rules = value;
        }

        public ModuleStateInfo GetModuleInfo()
        {
            return moduleInfo;
        }

        public void SetModuleInfo(ModuleStateInfo value)
        {
            moduleInfo = value;
        }

        public XmlDocument GetEsiDocument()
        {
            return esiDocument;
        }

        public void SetEsiDocument(XmlDocument value)
        {
            esiDocument = value;
        }

        public XmlDocument GetConfigDocument()
        {
            return configDocument;
        }

        public void SetConfigDocument(XmlDocument value)
        {
            configDocument = value;
        }

        public ModuleListing GetModuleList()
        {
            return moduleList;
        }

        /// <summary>
        /// Load does not call this; it clears and refills the instance already stored, so replacing
        /// the instance here changes what Load fills.
        /// </summary>
        public void SetModuleList(ModuleListing value)
        {
            moduleList = value;
        }

        /// <summary>
        /// True when at least one input or output PDO has values in both d() and E(); a null list
        /// counts as having none. For example, with no input PDOs and one output PDO whose d() and
        /// E() are both set, the result is true.
        /// </summary>
        public bool HasMatchingPdos()
        {
            if ((GetInputPdos() != null && GetInputPdos().Any(pdo => pdo.d().HasValue && pdo.E().HasValue)) ||
                (GetOutputPdos() != null && GetOutputPdos().Any(pdo => pdo.d().HasValue && pdo.E().HasValue)))
            {
                return true;
            }

            return false;
        }

        public bool HasValidationFailure()
        {
            return (GetValidationResult() == ValidationResult.Incompatible);
        }

        public ValidationResult GetValidationResult()
        {
            return validationResult;
        }

        public void SetValidationResult(ValidationResult value)
        {
            validationResult = value;
        }

        /// <summary>
        /// The stored mailbox configuration is cast to DcConfiguration before d() is read. The
        /// result is true only when that list exists and has at least one entry, and false when
        /// nothing is stored.
        /// </summary>
        public bool HasMailboxTypes()
        {
            return GetMailboxConfig() != null &&
                (((DcConfiguration)GetMailboxConfig()).d() != null && ((DcConfiguration)GetMailboxConfig()).d().Count > 0);
        }

        public bool HasDistributedClock()
        {
            return GetDistributedClock() != null;
        }

        /// <summary>
        /// Returns false whenever validation did not run (Unknown). Otherwise it returns true if
        /// any entry of the module list has a nonempty SafetyPdos list, whether the result was
        /// Compatible or Incompatible.
        /// </summary>
        public bool HasUnresolvedModules()
        {
            if (GetValidationResult() == ValidationResult.Unknown)
            {
                return false;
            }

            // Return if at least one list has entries
            return (GetModuleList().Any(module => module.SafetyPdos.Count > 0));
        }

        #region Short accessors

        // The callers reach the settings above under these short names and properties; each one
        // returns or changes the stored value named in its comment.

        /// <summary>The slave configuration (GetSlaveConfiguration).</summary>
        public LayoutItem A()
        {
            return GetSlaveConfiguration();
        }

        /// <summary>Sets the product code.</summary>
        public void A(uint value)
        {
            SetProductCode(value);
        }

        /// <summary>Sets the revision number.</summary>
        public void A(uint? value)
        {
            SetRevisionNo(value);
        }

        /// <summary>Sets the device type (the short type name of the description).</summary>
        public void A(string value)
        {
            SetDeviceType(value);
        }

        /// <summary>Sets the name (the long name of the description).</summary>
        public void a(string value)
        {
            SetName(value);
        }

        /// <summary>The mailbox with its protocol parts (GetDistributedClock).</summary>
        public MailboxConfigurator aD()
        {
            return GetDistributedClock();
        }

        public MailboxConfigurator Mailbox
        {
            get { return GetDistributedClock(); }
        }

        public MailboxConfigurator AoEConfig
        {
            get { return GetDistributedClock(); }
        }

        /// <summary>The distributed clock settings (GetMailboxConfig).</summary>
        public DcSlaveSync ad()
        {
            return GetMailboxConfig();
        }

        public DcSlaveSync Dc
        {
            get { return GetMailboxConfig(); }
        }

        /// <summary>The slave configuration the settings belong to (GetSlaveConfiguration).</summary>
        public LayoutItem Item
        {
            get { return GetSlaveConfiguration(); }
        }

        /// <summary>True when the description offers distributed clock operation modes.</summary>
        public bool DcSupported
        {
            get { return GetEsiInfo() != null && GetEsiInfo().DcSupported; }
        }

        public bool SupportsDc
        {
            get { return DcSupported; }
        }

        /// <summary>True when the description's distributed clock supports oversampling (ag()).</summary>
        public bool OversamplingSupported
        {
            get { return ag(); }
        }

        /// <summary>True when a PDO of the slave is oversampled (factor above 1).</summary>
        public bool UsesOversampling
        {
            get
            {
                return (GetInputPdos() != null && GetInputPdos().Any(pdo => pdo.d() > 1u))
                    || (GetOutputPdos() != null && GetOutputPdos().Any(pdo => pdo.d() > 1u));
            }
        }

        /// <summary>The register that identifies the slave (GetEffectiveIdentification).</summary>
        public ushort IdentificationAdo
        {
            get { return GetEffectiveIdentification(); }
        }

        /// <summary>The station address of the slave.</summary>
        public uint PhysicalAddress
        {
            get { return GetSlaveConfiguration().b().a(); }
        }

        public uint Address
        {
            get { return PhysicalAddress; }
        }

        /// <summary>The distributed clock settings (GetMailboxConfig); null without distributed clock.</summary>
        public DcConfiguration GetDcConfiguration()
        {
            return GetMailboxConfig();
        }

        /// <summary>True when the description lists distributed clock operation modes (HasMailboxTypes).</summary>
        public bool HasDcModes()
        {
            return HasMailboxTypes();
        }

        /// <summary>True when the slave has distributed clock settings.</summary>
        public bool aI()
        {
            return GetMailboxConfig() != null;
        }

        /// <summary>True when the description's distributed clock supports oversampling.</summary>
        public bool ag()
        {
            return GetEsiInfo() != null && GetEsiInfo().DcWithOversampling;
        }

        /// <summary>True when the mailbox offers CoE.</summary>
        public bool aH()
        {
            return GetDistributedClock() != null && GetDistributedClock().Coe != null;
        }

        /// <summary>The first profile of the description (GetFirstProfile).</summary>
        public ProfileInfo z()
        {
            return GetFirstProfile();
        }

        /// <summary>The process image entries (GetMailboxes).</summary>
        public List<EntryRef> ab()
        {
            return GetMailboxes();
        }

        public List<EntryRef> ProcessImageMapping
        {
            get { return GetMailboxes(); }
        }

        /// <summary>The sync managers (GetDataTypes).</summary>
        public List<CyclicTaskInfo> aB()
        {
            return GetDataTypes();
        }

        public List<CyclicTaskInfo> SyncManagers
        {
            get { return GetDataTypes(); }
        }

        public List<CyclicTaskInfo> CyclicTasks
        {
            get { return GetDataTypes(); }
        }

        /// <summary>The FMMUs (GetModules).</summary>
        public List<LayoutUtil> aa()
        {
            return GetModules();
        }

        public List<LayoutUtil> Fmmus
        {
            get { return GetModules(); }
        }

        /// <summary>The input PDOs (GetInputPdos).</summary>
        public List<Pdo2> ac()
        {
            return GetInputPdos();
        }

        public List<Pdo2> InputPdos
        {
            get { return GetInputPdos(); }
        }

        /// <summary>The output PDOs (GetOutputPdos).</summary>
        public List<Pdo2> aC()
        {
            return GetOutputPdos();
        }

        public List<Pdo2> OutputPdos
        {
            get { return GetOutputPdos(); }
        }

        /// <summary>The module rules of the description (GetRules).</summary>
        public SyncManagerCollection aE()
        {
            return GetRules();
        }

        /// <summary>The process data of the slave: its PDOs, sync units and layout categories.</summary>
        public SlaveProcessData GetProcessData()
        {
            return new SlaveProcessData(this);
        }

        /// <summary>The process data of the slave (GetProcessData).</summary>
        public SlaveProcessData GetPdoTable()
        {
            return GetProcessData();
        }

        /// <summary>The output PDOs (RxPdo) of the slave.</summary>
        public List<Pdo2> GetRxPdos()
        {
            return GetOutputPdos() ?? new List<Pdo2>();
        }

        /// <summary>The input PDOs (TxPdo) of the slave.</summary>
        public List<Pdo2> GetTxPdos()
        {
            return GetInputPdos() ?? new List<Pdo2>();
        }

        /// <summary>The sync units of the slave (GetMailboxes).</summary>
        public List<EntryRef> GetEntries()
        {
            return GetMailboxes();
        }

        /// <summary>The name the slave is shown with (the display name of its ENI data).</summary>
        public string DisplayName
        {
            get { return GetSlaveConfiguration().b().DisplayName(); }
        }

        /// <summary>The station address of the slave, which identifies it in the layout.</summary>
        public uint GetId()
        {
            return GetSlaveConfiguration().b().a();
        }

        /// <summary>The slots of a modular device with their shared settings (GetRules).</summary>
        public SyncManagerCollection Slots
        {
            get { return GetRules(); }
        }

        /// <summary>The module types the module lists of the description offer.</summary>
        public IEnumerable<ModuleType> aG()
        {
            return GetModuleList().OfType<ModuleType>();
        }

        /// <summary>
        /// The module PDO group of the device's own PDOs; it selects their alignment and padding
        /// PDOs among the slots' module PDO groups.
        /// </summary>
        public uint FmmuIndex
        {
            get { return GetEsiInfo().ModulePdoGroup; }
        }

        /// <summary>The modules placed in the slots of the slave.</summary>
        public ModuleCollection Modules
        {
            get { return GetSlaveConfiguration().b().Loader(); }
        }

        /// <summary>True when the module layout is to update the given part of the slave.</summary>
        public bool HasOption(global::t.ProcessOptions option)
        {
            return GetSlaveConfiguration().b().HasOption(option);
        }

        /// <summary>
        /// Drops the serializer built from the slave's profile, because the module layout is
        /// about to change the object dictionary.
        /// </summary>
        public void ResetProfile()
        {
            GetSlaveConfiguration().b().ResetSerializer();
        }

        /// <summary>The module state data of the description (GetModuleInfo).</summary>
        public ModuleStateInfo ae()
        {
            return GetModuleInfo();
        }

        /// <summary>The identification value in use (GetEffectiveIdentification).</summary>
        public uint D()
        {
            return GetEffectiveIdentification();
        }

        // The identification checks and state machine values as the init command builder reads
        // them. LoadIdentification stores the description's CheckProductCode through
        // SetUseLrdLwr, its CheckSerialNo through SetModulePdoGroup and its SerialNo through
        // SetCheckSerialNo, so those getters give these values.

        /// <summary>The product code (GetProductCode).</summary>
        public uint a()
        {
            return GetProductCode();
        }

        /// <summary>The revision number (GetRevisionNo).</summary>
        public uint? B()
        {
            return GetRevisionNo();
        }

        /// <summary>True when the product code is checked at start-up.</summary>
        public bool d()
        {
            return GetUseLrdLwr();
        }

        /// <summary>True when the serial number is checked at start-up.</summary>
        public bool e()
        {
            return GetModulePdoGroup();
        }

        /// <summary>How the revision number is checked (GetCheckRevisionNo).</summary>
        public CheckTypeTable E()
        {
            return GetCheckRevisionNo();
        }

        /// <summary>Timeout in ms of the transition to PreOp and Bootstrap (GetPreopTimeout).</summary>
        public uint u()
        {
            return GetPreopTimeout();
        }

        /// <summary>Timeout in ms of the transitions back to Init (GetBackToInitTimeout).</summary>
        public uint v()
        {
            return GetBackToInitTimeout();
        }

        /// <summary>Timeout in ms of the transitions to SafeOp and Op (GetSafeopTimeout).</summary>
        public uint V()
        {
            return GetSafeopTimeout();
        }

        /// <summary>Timeout in ms of the transition back to SafeOp (GetBackToSafeopTimeout).</summary>
        public uint W()
        {
            return GetBackToSafeopTimeout();
        }

        /// <summary>Watchdog divider of the description (register 0x0400), null when not given.</summary>
        public uint? Y()
        {
            return GetCycleTimeMin();
        }

        /// <summary>PDI watchdog of the description (register 0x0410), null when not given.</summary>
        public uint? y()
        {
            return GetCycleTimeMax();
        }

        /// <summary>Process data watchdog of the description (register 0x0420), null when not given.</summary>
        public uint? Z()
        {
            return GetCycleTimeDefault();
        }

        /// <summary>True when the slave has a mailbox (GetDistributedClock).</summary>
        public bool ai()
        {
            return GetDistributedClock() != null;
        }

        public string Name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        public string Type
        {
            get { return GetDeviceType(); }
            set { SetDeviceType(value); }
        }

        public int EbusCurrent
        {
            get { return GetEbusCurrent(); }
        }

        public bool LrwEnabled
        {
            get { return GetUseLrdLwr(); }
        }

        /// <summary>The EEPROM section of the description, null without one.</summary>
        public SolreDor.Xml.Esi.EcEsiInfoEeprom Eeprom
        {
            get { return GetEsiInfo() != null ? GetEsiInfo().Eeprom : null; }
        }

        // Property names the slave object model (SyvoLioSlave) uses.

        /// <summary>The long name of the device (GetName).</summary>
        public string Description
        {
            get { return GetName(); }
        }

        public uint ProductCode
        {
            get { return GetProductCode(); }
            set { SetProductCode(value); }
        }

        public uint ProductCodeUInt
        {
            get { return GetProductCode(); }
        }

        public uint? RevisionNo
        {
            get { return GetRevisionNo(); }
            set { SetRevisionNo(value); }
        }

        public uint? RevisionNoUInt
        {
            get { return GetRevisionNo(); }
        }

        public uint SerialNo
        {
            get { return GetSerialNo() ?? 0; }
        }

        /// <summary>The identification value in use (GetEffectiveIdentification).</summary>
        public ushort IdentificationValue
        {
            get { return GetEffectiveIdentification(); }
        }

        /// <summary>VendorSpecific element of the device description, null without one.</summary>
        public XmlDocument VendorSpecific
        {
            get { return GetEsiInfo() != null ? GetEsiInfo().VendorSpecific : null; }
        }

        /// <summary>VendorSpecific element of the Info section of the description, null without one.</summary>
        public XmlDocument InfoVendorSpecific
        {
            get { return (GetEsiInfo() != null && GetEsiInfo().Info != null) ? GetEsiInfo().Info.VendorSpecific : null; }
        }

        private string physics;

        /// <summary>Port physics letters; the description's value unless one was set.</summary>
        public string Physics
        {
            get { return physics ?? (GetEsiInfo() != null ? GetEsiInfo().Physics : null); }
            set { physics = value; }
        }

        /// <summary>The mailbox (GetDistributedClock), null without one.</summary>
        public MailboxConfigurator MailboxSupport
        {
            get { return GetDistributedClock(); }
        }

        /// <summary>The EEPROM section, whose BootStrap holds the bootstrap mailbox.</summary>
        public SolreDor.Xml.Esi.EcEsiInfoEeprom Bootstrap
        {
            get { return Eeprom; }
        }

        /// <summary>The slave is a modular device with module types and slots.</summary>
        public bool HasMdpConfigData
        {
            get { return GetModuleList() != null && GetModuleList().Count > 0 && GetRules() != null; }
        }

        public ModuleListing MdpModules
        {
            get { return GetModuleList(); }
        }

        public SyncManagerCollection MdpSlots
        {
            get { return GetRules(); }
        }

        /// <summary>How modules may be combined with slots.</summary>
        public enum EMdpFuncType
        {
            DEFAULT,
            ANY_WITH_ANY
        }

        /// <summary>ANY_WITH_ANY when no slot of the description restricts its modules.</summary>
        public EMdpFuncType MdpFuncType
        {
            get
            {
                SolreDor.Xml.Esi.EcEsiInfoSlotList slots = GetEsiInfo() != null ? GetEsiInfo().Slots : null;
                if (slots != null && slots.Count > 0 && slots.All(slot => (slot.ModuleIdents == null || slot.ModuleIdents.Count == 0) && (slot.ModuleClasses == null || slot.ModuleClasses.Count == 0)))
                {
                    return EMdpFuncType.ANY_WITH_ANY;
                }
                return EMdpFuncType.DEFAULT;
            }
        }

        /// <summary>Module types of the slave map safety parameters.</summary>
        public bool IsBITA2
        {
            get { return GetModuleList() != null && GetModuleList().Any(module => module.SafetyPdos.Count > 0); }
        }

        /// <summary>The ports of the device with their connectors (GetPorts).</summary>
        public List<SlaveInfo.PortInfo> PortConnectors
        {
            get { return GetPorts(); }
        }

        // Property names the EEPROM and MDP code (EcEsiToEeprom, SyvoLioSlaveMdp) uses.

        /// <summary>The slots of a modular device (GetRules).</summary>
        public SyncManagerCollection Pdos
        {
            get { return GetRules(); }
        }

        /// <summary>The device profile with its object dictionary model (z).</summary>
        public ProfileInfo ObjectDictionary
        {
            get { return z(); }
        }

        /// <summary>The CoE part of the mailbox, null without CoE.</summary>
        public SyvoLioInitDefinitions.CmdFilterHelper CoeDetails
        {
            get { return GetDistributedClock() != null ? GetDistributedClock().Coe : null; }
        }

        /// <summary>Identification address of the slave; 18 (the default) when the description gives none.</summary>
        public ushort SupportLevel
        {
            get { return GetIdentificationAdo(); }
        }

        public List<Pdo2> EepromPdoInputs
        {
            get { return GetInputPdos(); }
        }

        public List<Pdo2> EepromPdoOutputs
        {
            get { return GetOutputPdos(); }
        }

        /// <summary>The description defines distributed clock operation modes.</summary>
        public bool IsDcCategoryAllowed
        {
            get { return GetEsiInfo() != null && GetEsiInfo().Dc != null && GetEsiInfo().Dc.OpModes != null && GetEsiInfo().Dc.OpModes.Count > 0; }
        }

        public bool IsDcSupported
        {
            get { return GetEsiInfo() != null && GetEsiInfo().DcSupported; }
        }

        /// <summary>The description has safety (FSoE) process data.</summary>
        public bool SafetyEnabled
        {
            get
            {
                SolreDor.Xml.Esi.EcEsiInfoSlave esi = GetEsiInfo();
                return esi != null && esi.InputPdos.Concat(esi.OutputPdos).Any(pdo => pdo.SafetyPdoType != SolreDor.Xml.Esi.EcEsiSafetyPdoType.EFSoeNone);
            }
        }

        #endregion

        #region Implementation and module settings

        /// <summary>
        /// 0 uses the description's own PDO assignment and commands; any other value lets an
        /// implementation (settings supplied for the slave, e.g. by a gateway) take part, see
        /// InitCmdCollection.MatchesScope.
        /// </summary>
        private uint settingsMode;

        private InitCmdCollection implementation;

        private InitCmdCollection moduleSettings;

        private bool usesModuleSettings;

        public uint SettingsMode()
        {
            return settingsMode;
        }

        public void SettingsMode(uint value)
        {
            settingsMode = value;
        }

        /// <summary>Settings supplied by an implementation, null when there is none.</summary>
        public InitCmdCollection Implementation()
        {
            return implementation;
        }

        /// <summary>Sets the implementation; with one the settings mode is switched on.</summary>
        public void Implementation(InitCmdCollection value)
        {
            implementation = value;
            SettingsMode(value != null ? 1u : 0u);
        }

        /// <summary>Settings collected from the slave's modules, null when there are none.</summary>
        public InitCmdCollection ModuleSettings()
        {
            return moduleSettings;
        }

        public void ModuleSettings(InitCmdCollection value)
        {
            moduleSettings = value;
            usesModuleSettings = value != null;
        }

        public bool UsesModuleSettings()
        {
            return usesModuleSettings && moduleSettings != null;
        }

        /// <summary>The PDOs assigned to a sync manager, outputs first.</summary>
        public List<Pdo2> ActivePatches()
        {
            return GetOutputPdos().Concat(GetInputPdos()).Where(pdo => pdo.IsAssigned).ToList();
        }

        /// <summary>All PDOs of the description, outputs first.</summary>
        public List<Pdo2> AvailableEntries()
        {
            return GetOutputPdos().Concat(GetInputPdos()).ToList();
        }

        #endregion

        /// <summary>
        /// Reads through the slave configuration on every call, so it always reflects what that
        /// object holds now; Load calls it for the rules, the module reference lists and the
        /// vendor-specific document.
        /// </summary>
        internal SolreDor.Xml.Esi.EcEsiInfoSlave GetEsiInfo()
        {
            return GetSlaveConfiguration().D().Information;
        }

        /// <summary>
        /// Sets every default that Load keeps for fields it does not overwrite; for example, the
        /// four state timeouts 3000, 10000, 5000 and 200 stay when the description has no
        /// state-machine timeout block.
        /// </summary>
        protected SlaveInfo(LayoutItem slaveConfiguration)
        {
            SetSlaveConfiguration(slaveConfiguration);
            SetPorts(new List<SlaveInfo.PortInfo>());
            SetDeviceType(StringTable.GetString58());
            SetUseLrdLwr(true);
            SetCheckRevisionNo(CheckTypeTable.Primary);
            SetModulePdoGroup(false);
            // Must come after SetSlaveConfiguration because SetLocked dereferences the slave
            // configuration.
            SetLocked(false);
            SetPdiWatchdog(0);
            SetPreopTimeout(3000);
            SetSafeopTimeout(10000);
            SetBackToInitTimeout(5000);
            SetBackToSafeopTimeout(200);
            SetIdentificationAdo(18);
            SetIdentificationReg134(false);
            // The module list starts without a file name; Load clears it before adding the
            // listings from the description.
            SetModuleList(new ModuleListing(null));
            SetValidationResult(SlaveInfo.ValidationResult.Unknown);
            // Hide input area
            SetInputPdos(new List<Pdo2>());
            // Hide output area
            SetOutputPdos(new List<Pdo2>());
            // These lists start empty rather than null, so their getters can be enumerated before
            // Load runs.
            SetModules(new List<LayoutUtil>());
            SetMailboxes(new List<EntryRef>());
            SetDataTypes(new List<CyclicTaskInfo>());
        }

        /// <summary>
        /// Scans the modules in order and returns B() of the first whose a() equals the given code,
        /// skipping modules where a() or B() is null; it returns null when none match. For example,
        /// with modules (a=5, B=null) and (a=5, B=2), asking for 5 returns 2.
        /// </summary>
        public uint? FindModule(uint productCode)
        {
            LayoutUtil module = GetModules().FirstOrDefault(new Func<LayoutUtil, bool>(candidate => candidate.B() != null && candidate.a() != null && candidate.a() == productCode));
            return (module != null) ? module.B() : new uint?();
        }

        private void LoadIdentification(SolreDor.EcSerializationInfo info)
        {
            // If AssertArgument returns true for a null info, the method returns at once and no
            // field changes.
            if (DraneZa.Logger.InternalError.AssertArgument(info != null, StringTable.GetString1548()))
            {
                return;
            }

            // Copies the identification and check values of the slave description into this
            // object's setters, one value per setter, in a fixed order.
            SetProductCode(info.SlaveConfiguration.B().ProductCode);
            SetRevisionNo(info.SlaveConfiguration.B().RevisionNo);
            SetCheckSerialNo(info.SlaveConfiguration.B().SerialNo);
            SetUseLrdLwr(info.SlaveConfiguration.B().CheckProductCode);
            SetCheckRevisionNo((CheckTypeTable)info.SlaveConfiguration.B().CheckRevisionNo);
            SetModulePdoGroup(info.SlaveConfiguration.B().CheckSerialNo);
            SetLocked(info.SlaveConfiguration.B().UseLrdLwr);
            SetPdiWatchdog(info.SlaveConfiguration.B().ModulePdoGroup);
            SetDeviceType(info.SlaveConfiguration.B().Type);
            SetIsSci(info.SlaveConfiguration.B().IsSci);
            // The name is resolved through EcEsiText.Get with the whole info rather than read
            // directly, the same way Name and Url are read in LoadDescription.
            SetSciName(SolreDor.Xml.Esi.EcEsiText.Get(info, info.SlaveConfiguration.B().SciName));
        }

        /// <summary>
        /// Called by LoadDescription only when the description has an Info section. It copies the
        /// power, load and state values, builds the port list, and finally keeps the Info section's
        /// vendor-specific document.
        /// </summary>
        private void LoadInfo(SolreDor.EcSerializationInfo info)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(info != null, StringTable.GetString1549()))
            {
                return;
            }

            // A missing eBus current is stored as 0, never left unset.
            SetEbusCurrent(info.SlaveConfiguration.B().Info.EbusCurrent.HasValue ? info.SlaveConfiguration.B().Info.EbusCurrent.GetValueOrDefault() : 0);
            SetSupportsEtherCat(info.SlaveConfiguration.B().Info.EtherCatpSupported);
            SetUserVoltageUs(info.SlaveConfiguration.B().Info.UserVoltageUs);
            SetUserVoltageUp(info.SlaveConfiguration.B().Info.UserVoltageUp);
            SetWireGauge(info.SlaveConfiguration.B().Info.WireGauge);
            SetWireLength(info.SlaveConfiguration.B().Info.WireLength);
            SetIdentified(info.SlaveConfiguration.B().Info.PowerSupplyUs);
            SetPowerSupplyUs(info.SlaveConfiguration.B().Info.MinVoltageUs);
            SetMinVoltageUs(info.SlaveConfiguration.B().Info.CurrentUs);
            SetCurrentTypeUs((SlaveInfo.CurrentKind)info.SlaveConfiguration.B().Info.CurrentTypeUs);
            SetCurrentUs(info.SlaveConfiguration.B().Info.MaxCurrentUs);
            SetUsLoadEnabled(info.SlaveConfiguration.B().Info.PowerSupplyUp);
            SetMaxCurrentUs(info.SlaveConfiguration.B().Info.MinVoltageUp);
            SetMinVoltageUp(info.SlaveConfiguration.B().Info.CurrentUp);
            SetCurrentTypeUp((SlaveInfo.CurrentKind)info.SlaveConfiguration.B().Info.CurrentTypeUp);
            SetMaxCurrentUp(info.SlaveConfiguration.B().Info.MaxCurrentUp);
            SetLoadUs(info.SlaveConfiguration.B().Info.LoadUs);
            SetLoadUp(info.SlaveConfiguration.B().Info.LoadUp);
            SetUpLoadEnabled(info.SlaveConfiguration.B().Info.UsLoadEnable);
            SetHasStateMachine(info.SlaveConfiguration.B().Info.UpLoadEnable);

            // The four timeouts are replaced only when both the state machine and its timeout
            // block exist; otherwise the constructor defaults, or the values from an earlier load,
            // stay.
            if (info.SlaveConfiguration.B().Info.StateMachine != null && info.SlaveConfiguration.B().Info.StateMachine.Timeout != null)
            {
                SetPreopTimeout(info.SlaveConfiguration.B().Info.StateMachine.Timeout.PreopTimeout);
                SetSafeopTimeout(info.SlaveConfiguration.B().Info.StateMachine.Timeout.SafeopOpTimeout);
                SetBackToInitTimeout(info.SlaveConfiguration.B().Info.StateMachine.Timeout.BackToInitTimeout);
                SetBackToSafeopTimeout(info.SlaveConfiguration.B().Info.StateMachine.Timeout.BackToSafeopTimeout);
            }

            // A missing ADO falls back to 18, the same default as the constructor, so reloading a
            // description without it resets any value set before.
            SetIdentificationAdo(info.SlaveConfiguration.B().Info.IdentificationAdo.HasValue ? info.SlaveConfiguration.B().Info.IdentificationAdo.GetValueOrDefault() : (ushort)18);
            SetIdentificationReg134(info.SlaveConfiguration.B().Info.IdentificationReg134);

            // Physical ports
            GetPorts().Clear();
            foreach (SolreDor.Xml.Esi.EcEsiInfoSlave.Port esiPort in info.SlaveConfiguration.B().Info.Ports)
            {
                // Each description port becomes a new PortInfo appended to the shared list; ports
                // from an earlier load were removed above.
                PortInfo port = new PortInfo();

                port.SetPortType(esiPort.Type);
                port.SetLabel(esiPort.Label);
                port.SetMaxCurrentUs(esiPort.MaxCurrentUs);
                port.SetResistanceUs(esiPort.ResistanceUs);
                port.SetMaxCurrentUp(esiPort.MaxCurrentUp);
                port.SetResistanceUp(esiPort.ResistanceUp);

                // The connector list is only created when the description port has connectors;
                // otherwise the port keeps a null connector list.
                if (esiPort.Connectors != null && esiPort.Connectors.Count > 0)
                {
                    List<SlaveInfo.PortConnector> list = new List<SlaveInfo.PortConnector>();

                    foreach (SolreDor.Xml.Esi.EcEsiInfoSlave.PortConnector esiConnector in esiPort.Connectors)
                    {
                        PortConnector connector = new PortConnector();
                        connector.SetName(esiConnector.Name);
                        connector.SetVendorId(esiConnector.VendorId);
                        list.Add(connector);
                    }

                    port.SetConnectors(list);
                }

                GetPorts().Add(port);
            }

            // Vendor specific config
            SetConfigDocument(info.SlaveConfiguration.B().Info.VendorSpecific);
        }

        /// <summary>
        /// Called by LoadDescription only when an Esc section exists; copies its three values into
        /// the cycle-time minimum, maximum and default, in that order.
        /// </summary>
        private void LoadEsc(SolreDor.EcSerializationInfo info)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(info != null, StringTable.GetString1550()))
            {
                return;
            }

            // Esc
            SetCycleTimeMin(info.SlaveConfiguration.B().Esc.WatchdogMultiplier);
            SetCycleTimeMax(info.SlaveConfiguration.B().Esc.PdiWatchdog);
            SetCycleTimeDefault(info.SlaveConfiguration.B().Esc.SmWatchdog);
        }

        /// <summary>
        /// Sets the device name and visibility, runs the identification, info and Esc loaders, and
        /// then decides whether the device name must be generated.
        /// </summary>
        private void LoadDescription(SolreDor.EcSerializationInfo info)
        {
            SetDeviceName(info.SlaveConfiguration.B().Physics);
            SetInvisible(info.SlaveConfiguration.B().Invisible);
            LoadIdentification(info);
            SetName(SolreDor.Xml.Esi.EcEsiText.Get(info, info.SlaveConfiguration.B().Name));
            SetUrl(SolreDor.Xml.Esi.EcEsiText.Get(info, info.SlaveConfiguration.B().Url));

            if (info.SlaveConfiguration.B().Info != null)
            {
                LoadInfo(info);
            }

            if (info.SlaveConfiguration.B().Esc != null)
            {
                LoadEsc(info);
            }

            // Only an exact empty string triggers name generation; any nonempty value, including a
            // null one, goes to the else branch.
            if (GetDeviceName() == string.Empty)
            {
                uint ignoredFirst;
                uint ignoredSecond;
                string generatedName;

                // GenerateDeviceInfo receives the device type, a value from the slave
                // configuration and the invisible flag; only the generated name is kept and both
                // uint outputs are discarded.
                if (SolreDor.Xml.Esi.EcEsiInfoSlave.GenerateDeviceInfo(GetDeviceType(), GetSlaveConfiguration().A().A(), IsInvisible(), out ignoredFirst, out ignoredSecond, out generatedName))
                {
                    SetDeviceName(generatedName);
                    SetInfoGenerated(true);
                }
                else
                {
                    // If generation fails, a fixed string-table entry becomes the name, and
                    // InfoGenerated is still set, so every empty-name case ends with InfoGenerated
                    // true.
                    SetDeviceName(StringTable.GetString340());
                    SetInfoGenerated(true);
                }
            }
            else
            {
                // A device that already has a name is marked as generated only when its device
                // type equals string-table entry 1551.
                if (GetDeviceType().Equals(StringTable.GetString1551()))
                {
                    SetInfoGenerated(true);
                }
            }
        }

        /// <summary>
        /// The order of steps matters. LoadDescription runs first, DcConfiguration.A then receives
        /// this partly loaded instance, the rules and the module list are filled, and
        /// ValidateModules runs last because it reads both.
        /// </summary>
        public void Load(SolreDor.EcSerializationInfo info)
        {
            LoadDescription(info);

            SetCategories(SubDevice.FromConfiguration(info));
            SetProfiles(ProfileInfo.A(info, info.SlaveConfiguration.B().Profiles));
            SetModules(LayoutUtil.A(info));
            SetDataTypes(IDirectional.CreateSyncManagers(info));
            SetMailboxes(EntryRef.FromSlaveConfiguration(info));
            SetOutputPdos(EcPdoBase.A(info, info.SlaveConfiguration.B().OutputPdos));
            SetInputPdos(EcPdoBase.A(info, info.SlaveConfiguration.B().InputPdos));
            SetDistributedClock(EoeConfigWrapper.A(info));
            // The stored clock object is cast to EoeConfigWrapper. When its B() is true, Off goes
            // to A and true to b; when it is false, On goes to A and false to b.
            if (GetDistributedClock() != null)
            {
                info.SlaveConfiguration.b().A(((EoeConfigWrapper)GetDistributedClock()).B() ? ToggleState.Off : ToggleState.On);
                info.SlaveConfiguration.b().b(((EoeConfigWrapper)GetDistributedClock()).B());
            }

            SetMailboxConfig(DcConfiguration.A(info, this));
            SetRules(SyncManagerCollection.Create(info, GetEsiInfo()));
            SetModuleInfo(ModuleStateInfo.A(info));
            // Cleared so that a reload replaces the listings instead of adding to those from an
            // earlier load.
            GetModuleList().Clear();
            // Without a reference list the module list stays empty, and ValidateModules then
            // returns Unknown.
            if (GetEsiInfo().InfoReferenceList != null)
            {
                foreach (SolreDor.Xml.Esi.EcEsiInfoModuleTypeList moduleTypeList in GetEsiInfo().InfoReferenceList)
                {
                    // Each referenced module type list's file name yields one listing, filled by A
                    // from the same info and merged into the shared module list.
                    ModuleListing listing = new ModuleListing(moduleTypeList.ModulesFilename);
                    listing.A(info);
                    GetModuleList().AddRange(listing);
                }
            }

            // Vendor Specific
            SetEsiDocument(GetEsiInfo().VendorSpecific);

            // Runs last because it reads the rules and module list set above.
            SetValidationResult(ValidateModules());
        }

        /// <summary>
        /// Builds a new EcSerializationInfo of file type EEsi from the stored slave configuration
        /// with the requested language tag and runs Load with it. Every field Load sets is
        /// overwritten, and the ports are replaced.
        /// </summary>
        internal void LoadWithLanguage(string language)
        {
            SolreDor.EcSerializationInfo esi = new SolreDor.EcSerializationInfo
            {
                SlaveConfiguration = GetSlaveConfiguration(),
                DeviceConfiguration = GetSlaveConfiguration().C(),
                FileType = SolreDor.EcSerializationInfo.EFileType.EEsi,
                CurrentXmlSource = GetSlaveConfiguration().A().B(),
                LanguageTag = language
            };

            Load(esi);
        }

        /// <summary>
        /// Returns Unknown when there are no rules or no listed modules. Otherwise it selects the
        /// modules to check and requires every rule device to accept every selected module.
        /// </summary>
        private SlaveInfo.ValidationResult ValidateModules()
        {
            if (GetRules() == null || GetModuleList().Count == 0)
            {
                return SlaveInfo.ValidationResult.Unknown;
            }

            List<ModuleInfo> list = new List<ModuleInfo>();

            foreach (ModuleInfo module in GetModuleList())
            {
                // A module is kept when its class is empty or null, or when at least one rule
                // device either has no module classes or lists that class by name. Example:
                // devices A with class "X" and B with class "Y". A module of class "Z" is dropped,
                // because every device has classes and none match, while a module of class "X" is
                // kept.
                if (String.IsNullOrEmpty(module.ModuleClass) || (!GetRules().All(device => device.ModuleClasses.Count > 0 && device.ModuleClasses.FirstOrDefault(moduleClass => moduleClass.ClassName == module.ModuleClass) == null)))
                {
                    list.Add(module);
                }
            }

            // Every rule device must match every kept module, and the first mismatch returns
            // Incompatible. With an empty rule collection, All is true, so only classless modules
            // are kept, the loops do nothing, and the result is Compatible.
            foreach (SlaveDevice device in GetRules())
            {
                foreach (ModuleInfo module in list)
                {
                    if (!device.Matches(module))
                    {
                        return SlaveInfo.ValidationResult.Incompatible;
                    }
                }
            }

            return SlaveInfo.ValidationResult.Compatible;
        }
    }
}
