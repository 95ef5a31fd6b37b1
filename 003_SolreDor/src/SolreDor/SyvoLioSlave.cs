/*
 * Wraps one bus slave's configuration record (a LayoutItem carrying its ESI description) and
 * exposes the slave's identity, ports, feature flags and per-area data objects, while placing it
 * in the device's physical slave tree. Slaves are built in three ways: from an identity looked up
 * in the ESI cache database, from an existing configuration record, or from serialized ESI bytes.
 * The constructor calls Init, and most creation paths call it again once the record is filled in;
 * Init derives Features and Gateways and then calls OnUpdateDependency, which rereads each data
 * area. Serialized descriptions are shared through the static EsiFileCache, keyed by file name,
 * byte content or description object, and each slave also keeps its own byte copy in _esiBytes.
 * Tree edits such as append, insert, remove and move go through the physical tree node and then
 * call Device.UpdateDependencies unless a skip flag is passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor.Xml.Esi;
using SolreDor.Xsd.Esi;
using SyvoLioInitDefinitions;
using SlaveInfo = App.Options.SlaveInfo;
using EcEsiFile = SolreDor.Xml.Esi.EcEsiFile;

namespace SolreDor
{
    /// <summary>
    /// A slave is only usable while Device and Port are set; Dispose clears both along with the
    /// tree links, so nothing that reads through them works afterwards.
    /// </summary>
    public class SyvoLioSlave : IDisposable
    {
        /// <summary>
        /// A format with three placeholders; the methods below build fake file names from
        /// StringTable.Text622 rather than from this constant.
        /// </summary>
        private const string FakeEsiSlaveFileName = "valvovia_fake_slave_{0}_{1}_{2}.xml";
        private const string FakeEsiSlaveVendorName = "valvovia technologies GmbH";
        private const string FakeEsiSlaveName = "valvovia_fake_slave";
        /// <summary>
        /// The vendor id and product code written into slaves built by CreateFakeSlaveFromPort.
        /// IsFakeEsiSlave recognizes such a slave by VendorIdValvovia, which holds the same value,
        /// together with this product code.
        /// </summary>
        private const uint FakeEsiSlaveVendorId = 16724u;
        private const uint FakeEsiSlaveProductCode = 1180789605u;
        /// <summary>
        /// Public vendor id constants for callers to compare against; of these, only
        /// VendorIdValvovia is used in this class.
        /// </summary>
        public const uint VendorIdBeckhoff = 2u;
        public const uint VendorIdOmron = 131u;
        public const uint VendorIdNi = 505u;
        public const uint VendorIdKuka = 24776u;
        public const uint VendorIdValvovia = 16724u;

        /// <summary>
        /// Never null after construction, because the constructor substitutes a fresh LayoutItem
        /// for the device when none is passed. Nearly every identity property reads through it.
        /// </summary>
        private readonly LayoutItem _slaveConfig;
        /// <summary>
        /// Port list built on the first read of Ports; ParsePortPhysics sets it back to null so
        /// that the list is rebuilt from the new physics.
        /// </summary>
        private List<SlavePort> _ports;
        /// <summary>
        /// Serialized ESI description held by this slave. It is filled lazily by GetEsiDataAsBytes,
        /// or directly when the slave is created from bytes or its description is loaded or stored
        /// through EsiFileCache.
        /// </summary>
        private byte[] _esiBytes;

        internal LayoutItem SlaveConfig { get { return _slaveConfig; } }

        /// <summary>
        /// The constructor sets this to a PhysicalSlaveTreeNode whose parent is the given parent
        /// slave's node; Dispose unlinks it and sets it to null.
        /// </summary>
        internal ISlaveSequence PhysicalTreeNode { get; set; }
        public SyvoLioDevice Device { get; set; }
        /// <summary>The bus the slave sits on, i.e. its <see cref="Device"/> (name used by SyvoLioSlaveDcV1).</summary>
        public SyvoLioDevice ParentBus { get { return Device; } }
        /// <summary>
        /// Created empty in the constructor and filled by SetValueAndWcState in the creation paths
        /// and in ParsePortPhysics. Its input and output kinds drive the Ports list.
        /// </summary>
        internal PortPhysicsDescriptor Port { get; set; }
        public string PortPhysics { get { return Port.SortedValue; } }
        /// <summary>
        /// Set from cache-database images when the slave is created from an identity, or from the
        /// ESI information in CreateFromEsiConfig.
        /// </summary>
        public byte[] IconAsBytes { get; set; }
        public bool LinkedCopyLinkSlave { get; internal set; }

        /// <summary>
        /// A slave counts as a sub-device whenever MainSubDevice is non-zero; IsMainSubDevice is
        /// set separately and is not derived from it.
        /// </summary>
        public bool IsSubDevice { get { return MainSubDevice != 0; } }
        public bool IsMainSubDevice { get; internal set; }
        public uint MainSubDevice { get; internal set; }

        public EcEsiConfigSlave EsiSlave { get { return SlaveConfig.EsiInfo; } }

        /// <summary>
        /// Errors collected while this slave was created from an identity. CreateSlaveFromIdentity
        /// moves them here from the application-wide list, so they stay attached to the slave that
        /// caused them.
        /// </summary>
        public List<string> EniEngineErrors { get; private set; }

        public bool IsRootSlave { get; set; }

        /// <summary>
        /// Compares by reference with the device's first slave, not by vendor or product identity.
        /// </summary>
        public bool IsFirstSlave { get { return (Device.FirstSlave == this); } }

        /// <summary>
        /// Set in Init and in ReloadEsiDefaults from the category's MDP modules and slots; both
        /// stay null when the category never carried MDP data.
        /// </summary>
        internal MdpModuleList MdpModulesList { get; set; }
        internal MdpSlotCollection MdpSlotList { get; set; }

        public List<EFeature> Features { get; set; }

        /// <summary>
        /// Each data object below is created anew in Init and refreshed by OnUpdateDependency.
        /// Settings, PDOs and variables are read on every update; DC, MDP, CoE, EoE, SoE and AoE
        /// are read only when their feature is present in Features.
        /// </summary>
        public SyvoLioSlaveDc DcData { get; private set; }

        // Use new SyvoLioGatewayMdp property instead!
        internal SyvoLioSlaveMdp MdpDataInt { get; private set; }
        [Obsolete("Please use 'Gateways.GetByType(SyvoLioGateway.EGatewayType.EMdp) as SyvoLioGatewayMdp' instead.")]
        public SyvoLioSlaveMdp MdpData { get { return MdpDataInt; } }
        public SyvoLioSlaveCoe CoeData { get; private set; }
        public SyvoLioSlaveEoe EoeData { get; private set; }
        public SyvoLioSlaveSoe SoeData { get; private set; }
        public SyvoLioSlaveAoe AoeData { get; private set; }
        public SyvoLioSlaveSettings SettingsData { get; private set; }
        public SyvoLioSlavePdo PdosData { get; private set; }
        public SyvoLioSlaveVariables VariablesData { get; private set; }
        /// <summary>
        /// Rebuilt from the ESI init commands on each OnUpdateDependency. The list is cleared
        /// first, so repeated updates do not add duplicates.
        /// </summary>
        public List<InitCmd> InitCmds { get; private set; }
        public SyvoLioSlavePatch PatchData { get; private set; }
        private SyvoLioSlaveXml _xmlSlaveData;
        /// <summary>The data of the slave description XML that describes the slave, made on first use (IsSupported is false when none does).</summary>
        public SyvoLioSlaveXml XmlSlaveData { get { return _xmlSlaveData ?? (_xmlSlaveData = SyvoLioSlaveXml.Create(this)); } }
        /// <summary>
        /// Cleared and refilled by Init. OnUpdateDependency calls each gateway once before the data
        /// areas are reread and once after.
        /// </summary>
        public SyvoLioGatewayList Gateways { get; private set; }

        /// <summary>
        /// The parent is the slave connected to port A, the only input port. The result is null
        /// when Ports has no port A, which happens when the input physics is not one of the four
        /// known kinds, and also when nothing is connected there.
        /// </summary>
        public SyvoLioSlave Parent { get { var port = Ports.FirstOrDefault(p => p.Name == SlavePort.PortName.EPortA); if (port == null) { return null; } return port.ConnectedSlave; } }

        #region IDs and intrinsic slave properties

        /// <summary>
        /// A changed name is written to the layout record and then triggers
        /// Device.UpdateDependencies. Assigning the same name again does nothing, so no full
        /// dependency pass runs.
        /// </summary>
        public string Name { get { return SlaveConfig.ProcessingInformation.Name; } set { if (SlaveConfig.ProcessingInformation.Name != value) { SlaveConfig.ProcessingInformation.Name = value; Device.UpdateDependencies(); } } }

        /// <summary>
        /// Optional cache-database device id. When it is set, ReloadEsiDefaults, GetEsiGroup and
        /// creation from an identity use the row with this id instead of the first identity match.
        /// </summary>
        public int? DeviceId { get; set; }

        public string Description { get { return SlaveConfig.CurrentDeviceCategory.Description; } }

        public string Type { get { return SlaveConfig.CurrentDeviceCategory.Type; } }

        /// <summary>
        /// Works like Name: only a real change of address writes the record and updates the
        /// device's dependencies.
        /// </summary>
        public uint Address { get { return SlaveConfig.ProcessingInformation.Address; } set { if (SlaveConfig.ProcessingInformation.Address != value) { SlaveConfig.ProcessingInformation.Address = value; Device.UpdateDependencies(); } } }

        /// <summary>
        /// Returns 0 when there is no current device category, instead of failing.
        /// </summary>
        public int AutoIncrementAddress { get { if (SlaveConfig.CurrentDeviceCategory == null) { return default(int); } return SlaveConfig.CurrentDeviceCategory.ConfiguredAddress(); } }

        public uint VendorId { get { return SlaveConfig.CurrentDeviceVendor.Id; } }

        public string VendorName { get { return SlaveConfig.CurrentDeviceVendor.Name; } }

        public string EsiFileName { get { return SlaveConfig.CurrentDeviceVendor.EsiFileName; } }

        public uint ProductCode { get { return SlaveConfig.CurrentDeviceCategory.ProductCodeUInt; } }

        /// <summary>
        /// A missing revision number is reported as 0, the same fallback the creation paths use.
        /// </summary>
        public uint RevisionNo { get { return SlaveConfig.CurrentDeviceCategory.RevisionNoUInt ?? 0; } }

        /// <summary>
        /// The setter casts to ushort, so values above 65535 lose their upper bits: 70000 is stored
        /// as 4464. The getter still returns a uint.
        /// </summary>
        public uint SerialNo { get { return SlaveConfig.CurrentDeviceCategory.SerialNo; } set { SlaveConfig.CurrentDeviceCategory.SetSerialNo((ushort)value); } }

        public ushort IdentificationValueRegister { get { return SlaveConfig.CurrentDeviceCategory.IdentificationValue; } }

        public bool IsImportedSafetySlave { get { return SlaveConfig.ProcessingInformation.IsImportedSafetySlave; } }
        /// <summary>
        /// Counts as valid only when the vendor record names an ESI file, an ESI description
        /// exists, and that description's own id also names a file. RemoveSlaves uses this to keep
        /// the device's invalid-slave counter in step.
        /// </summary>
        public bool IsEsiInfoValid { get { return (!string.IsNullOrEmpty(SlaveConfig.CurrentDeviceVendor.EsiFileName) && (SlaveConfig.EsiInfo != null) && (!string.IsNullOrEmpty(SlaveConfig.EsiInfo.Id.EsiFileName))); } }
        public bool IsSci { get { return SlaveConfig.CurrentDeviceCategory.IsSci(); } }
        /// <summary>
        /// True for slaves built by CreateFakeSlaveFromPort, which set exactly this vendor id and
        /// product code; in those slaves the revision number carries a packed form of the port
        /// physics.
        /// </summary>
        public bool IsFakeEsiSlave { get { return ((VendorId == SyvoLioSlave.VendorIdValvovia) && (ProductCode == SyvoLioSlave.FakeEsiSlaveProductCode)); } }
        public XmlDocument VendorSpecific { get { return SlaveConfig.CurrentDeviceCategory.VendorSpecific; } }
        public XmlDocument InfoVendorSpecific { get { return SlaveConfig.CurrentDeviceCategory.InfoVendorSpecific; } }

        #endregion

        #region PHYSICAL SLAVE NODE

        /// <summary>
        /// A typed view of the tree node. It is null if PhysicalTreeNode is some other
        /// ISlaveSequence type, and the insert, remove and cut methods below go through this view.
        /// </summary>
        internal PhysicalSlaveTreeNode PhysicalSlaveNode { get { return PhysicalTreeNode as PhysicalSlaveTreeNode; } }

        #endregion // "PHYSICAL TREE NODE"

        #region PORTS
        /// <summary>
        /// Built once and cached in _ports. Port A is added as the only input port when the input
        /// physics is one of the four known kinds. Outputs come from three output positions of the
        /// physics, and an MDP backplane output is appended when that feature is set. Index is
        /// counted for every candidate, so a skipped position leaves a gap: with an input port and
        /// an unused first output position, the indexes become 0, 2, 3.
        /// </summary>
        public ReadOnlyCollection<SlavePort> Ports
        {
            get
            {
                if (_ports == null)
                {
                    List<SlavePort> ports = new List<SlavePort>();
                    int idx = 0;

                    // input slave ports
                    switch (Port.GetValueFromIdx())
                    {
                        case PortKind.Ebus:
                            ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EEbus, Index = idx++ });
                            break;
                        case PortKind.Mii:
                            ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EEthernet, Index = idx++ });
                            break;
                        case PortKind.Backplane:
                            ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EBackplane, Index = idx++ });
                            break;
                        case PortKind.HotConnect:
                            ports.Add(new SlavePort { IsOutput = false, Name = SlavePort.PortName.EPortA, Type = SlavePort.PortType.EHotConnect, Index = idx++ });
                            break;
                    }

                    // output slave ports
                    for (int i = 0; i < 3; i++)
                    {
                        // Each candidate output takes the next index before its kind is known, and
                        // it is dropped below if its kind maps to none of the four types.
                        var port = new SlavePort { IsOutput = true, Name = SlavePort.PortName.EPortUndef, Type = SlavePort.PortType.EUnused, Index = idx++ };
                        // The loop counter is mapped to a letter code and then to a port name, so
                        // output names follow the descriptor's ordering rather than the counter
                        // itself.
                        ErrorCode portOutputIdx = PortPhysicsDescriptor.OutputIndexByValue(i);
                        port.Name = SlavePort.LetterToPortName(portOutputIdx);

                        switch (Port.GetPortType(portOutputIdx))
                        {
                            case PortKind.Ebus:
                                port.Type = SlavePort.PortType.EEbus;
                                break;
                            case PortKind.Mii:
                                port.Type = SlavePort.PortType.EEthernet;
                                break;
                            case PortKind.Backplane:
                                port.Type = SlavePort.PortType.EBackplane;
                                break;
                            case PortKind.HotConnect:
                                port.Type = SlavePort.PortType.EHotConnect;
                                break;
                        }
                        if (port.Type != SlavePort.PortType.EUnused)
                        {
                            ports.Add(port);
                        }
                    }

                    // MDP is currently handled as backplane
                    if (IsSupported(EFeature.EMdp))
                    {
                        // The backplane port reuses idx without incrementing it; no port is added
                        // after it, so no other port shares that value.
                        ports.Add(new SlavePort { IsOutput = true, Name = SlavePort.PortName.EPortBackplane, Type = SlavePort.PortType.EBackplane, Index = idx });
                    }

                    // assigned connectors to ports
                    foreach (var port in ports)
                    {
                        // Connectors are assigned only after all ports are collected, because
                        // CreateConnectors finds each port by its position among the A to D ports
                        // that are present; the backplane port gets none.
                        port.Connectors = CreateConnectors(ports.ToArray(), port);
                    }
                    _ports = ports;
                }
                // A read-only wrapper over the cached list is returned, so callers cannot add or
                // remove ports, although the SlavePort objects themselves stay mutable.
                return _ports.AsReadOnly();
            }
        }
        #endregion


        /// <summary>
        /// Creater for slave info
        /// </summary>
        internal SyvoLioSlave(SyvoLioDevice device, SyvoLioSlave parent, LayoutItem slaveConfig)
        {
            // A true result from the assertion helper means the device check failed. Construction
            // then stops with ArgumentNullException, because the later steps depend on the device.
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text616()))
            {
                throw new ArgumentNullException(StringTable.Text617());
            }
            EniEngineErrors = new List<string>();
            Device = device;
            // The descriptor starts out empty here; the creation paths fill it later with
            // SetValueAndWcState.
            Port = new PortPhysicsDescriptor();
            // The new node is linked under the parent slave's node when a parent is given;
            // otherwise it starts unattached.
            PhysicalTreeNode = new PhysicalSlaveTreeNode(this, (parent == null) ? null : parent.PhysicalTreeNode);
            // Without a configuration record, a fresh LayoutItem for the device's configuration is
            // used, so SlaveConfig is never null.
            _slaveConfig = slaveConfig ?? new LayoutItem(device.ConfigDevice);
            Features = new List<EFeature>();
            InitCmds = new List<InitCmd>();
            PatchData = new SyvoLioSlavePatch(this);
            Gateways = new SyvoLioGatewayList();
            // Init runs last, after Features, InitCmds, PatchData and Gateways exist, because it
            // clears and refills those lists.
            Init();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only a disposing call does any work. The tree node's children are cleared and its parent
        /// link is removed, so the tree no longer reaches this slave through this node. Device and
        /// Port are then dropped, which makes every property that reads through them unusable.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
            if (PhysicalTreeNode != null)
            {
                ((TreeNode<SyvoLioSlave>)PhysicalTreeNode).GetChildren().Clear();
                ((TreeNode<SyvoLioSlave>)PhysicalTreeNode).SetParent(null);
                PhysicalTreeNode = null;
            }
            Device = null;
            Port = null;
        }

        #region PUBLIC_METHODS

        /// <summary>
        /// Generate a slave name as combination of type and address
        /// </summary>
        public void GenerateDefaultSlaveName()
        {
            // The name is written straight into the configuration, formatted from the default
            // slave name and the current address, without the Device.UpdateDependencies call that
            // the Name setter makes.
            SlaveConfig.ProcessingInformation.Name = string.Format(StringTable.Text618(), SolreDorDefaults.DefaultSlaveName, SlaveConfig.ProcessingInformation.Address);
        }

        public override string ToString()
        {
            // The device category type and the address, joined by string-table text.
            return SlaveConfig.CurrentDeviceCategory.Type + StringTable.Text619() + SlaveConfig.ProcessingInformation.Address + StringTable.GetString77();
        }

        /// <summary>
        /// Initializes the instance object slave.
        /// </summary>
        public void Init()
        {
            // The MDP module and slot lists are rebuilt only when the category carries MDP
            // configuration data; otherwise any earlier lists are kept.
            InitCommandBuilder dc = SlaveConfig.CurrentDeviceCategory;
            if (dc.HasMdpConfigData)
            {
                MdpModulesList = new MdpModuleList(dc.MdpModules, dc.MdpSlots);
                MdpSlotList = new MdpSlotCollection(this);
            }

            if (SlaveConfig == null)
            {
                return;
            }

            // Features is rebuilt from scratch on each call, so flags from an earlier Init do not
            // survive a change of category.
            Features.Clear();

            // MDP adds its base flag, plus any-with-any when the function type says so, plus
            // safety parameter mapping when the category reports IsBITA2.
            if (SlaveConfig.CurrentDeviceCategory.HasMdpConfigData)
            {
                Features.Add(EFeature.EMdp);
                if (SlaveConfig.CurrentDeviceCategory.MdpFuncType == SlaveInfo.EMdpFuncType.ANY_WITH_ANY)
                {
                    Features.Add(EFeature.EMdpAnyWithAny);
                }
                if (SlaveConfig.CurrentDeviceCategory.IsBITA2)
                {
                    Features.Add(EFeature.EMdpSafetyParaMapping);
                }
            }
            // Sync units are refreshed before the gateways and data objects below are created.
            SlaveConfig.UpdateSyncUnits();

            // Mailbox support gives EMailBox, and a mailbox that also reports state support gives
            // EMailBoxState.
            if (SlaveConfig.CurrentDeviceCategory.MailboxSupport != null)
            {
                Features.Add(EFeature.EMailBox);
                if (SlaveConfig.CurrentDeviceCategory.MailboxSupport.StateSupported)
                {
                    Features.Add(EFeature.EMailBoxState);
                }
            }
            // Gateways are recreated on every Init. None are added for SCI slaves. Otherwise each
            // gateway type decides through its static IsSupportedGateway check, so several
            // gateways can be present at once, and the MDP gateway is built through its Create
            // factory.
            Gateways.Gateways.Clear();

            if (!IsSci)
            {
                if (SyvoLioGatewayBk1120.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayBk1120(this));
                }
                if (SyvoLioGatewayEl6224.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl6224(this));
                }
                if (SyvoLioGatewayEl66310010.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl66310010(this));
                }
                if (SyvoLioGatewayEl6731.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl6731(this));
                }
                if (SyvoLioGatewayEl67310010.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl67310010(this));
                }
                if (SyvoLioGatewayEl6751.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl6751(this));
                }
                if (SyvoLioGatewayEl67510010.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl67510010(this));
                }
                if (SyvoLioGatewayEl6752.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl6752(this));
                }
                if (SyvoLioGatewayEl67520010.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(new SyvoLioGatewayEl67520010(this));
                }
                if (SyvoLioGatewayMdp.IsSupportedGateway(this))
                {
                    Gateways.Gateways.Add(SyvoLioGatewayMdp.Create(this));
                }
            }

            // Every data object is replaced with a new one for this slave, so references to the
            // earlier objects held elsewhere no longer track this slave after Init.
            SettingsData = SyvoLioSlaveSettings.Create(this);
            DcData = SyvoLioSlaveDc.Create(this);
            MdpDataInt = SyvoLioSlaveMdp.Create(this);
            CoeData = SyvoLioSlaveCoe.Create(this);
            EoeData = SyvoLioSlaveEoe.Create(this);
            SoeData = SyvoLioSlaveSoe.Create(this);
            AoeData = SyvoLioSlaveAoe.Create(this);
            PdosData = SyvoLioSlavePdo.Create(this);
            VariablesData = SyvoLioSlaveVariables.Create(this);
            // The VoE, bootstrap and FoE flags are added after the data objects are created, so
            // those objects' Create methods see Features without them.
            if ((SlaveConfig.CurrentDeviceCategory.MailboxSupport != null) && (SlaveConfig.CurrentDeviceCategory.MailboxSupport.VoE != null))
            {
                Features.Add(EFeature.EVoe);
            }
            if (SlaveConfig.CurrentDeviceCategory != null)
            {
                if ((SlaveConfig.CurrentDeviceCategory.Bootstrap != null) && (SlaveConfig.CurrentDeviceCategory.Bootstrap.BootStrap != null))
                {
                    Features.Add(EFeature.EBootstrap);
                }

                if ((SlaveConfig.CurrentDeviceCategory.MailboxSupport != null) && (SlaveConfig.CurrentDeviceCategory.MailboxSupport.Foe != null))
                {
                    Features.Add(EFeature.EFoe);
                }
            }
            // All data objects are then read once, using the feature set just built.
            OnUpdateDependency();
        }

        public bool UpdateDependency()
        {
            // Returns false and changes nothing when there is no device category or no ESI
            // description. Otherwise it refreshes sync units and rereads the data objects, without
            // rebuilding Features or Gateways the way Init does.
            if ((SlaveConfig.CurrentDeviceCategory == null) || (SlaveConfig.EsiInfo == null))
            {
                return false;
            }
            SlaveConfig.UpdateSyncUnits();
            OnUpdateDependency();
            return true;
        }

        public void OnUpdateDependency()
        {
            // Gateways run a first pass before any slave data is reread; a second pass,
            // OnAfterUpdateDependency, follows at the very end.
            foreach (SyvoLioGateway gateway in Gateways.Gateways)
            {
                gateway.OnUpdateDependency();
            }
            SettingsData.Read();
            InitCmds.Clear();
            InitCommandBuilder ecInitCmdDb = SlaveConfig.CurrentDeviceCategory;
            // Each ESI init command becomes an InitCmd. Its label becomes the comment, each
            // category value is cast to a transition, and the remaining getters fill the address,
            // data, count, retry and timeout fields one to one. The casts to ECommandType and
            // ERequiresType take the raw numbers as enum values.
            foreach (InitCmdData esiData in ecInitCmdDb.InitCommands())
            {
                InitCmd initCmd = new InitCmd();
                initCmd.Comment = esiData.get_Label();
                foreach (ResultCode t in esiData.get_Categories())
                {
                    initCmd.Transition.Add((SyvoLioSlaveInitCmd.ETransition)t);
                }
                initCmd.Retries = esiData.get_Threshold();
                initCmd.Addr = esiData.get_AddressIndex();
                initCmd.Ado = esiData.get_ProcessLength();
                initCmd.Adp = esiData.get_SyncOffset();
                initCmd.Cmd = (ECommandType)esiData.get_ValidateKind();
                initCmd.Cnt = esiData.get_Limit();
                initCmd.Data = esiData.get_Payload();
                initCmd.DataLength = esiData.get_Priority();
                initCmd.Requires = (ERequiresType)esiData.get_Mode();
                initCmd.Timeout = esiData.get_DelayUs();
                InitCmds.Add(initCmd);
            }
            // Only areas whose feature flag is set are reread here; PDOs and variables are reread
            // unconditionally below.
            if (IsSupported(EFeature.EDc))
            {
                DcData.Read();
            }
            if (IsSupported(EFeature.EMdp))
            {
                MdpDataInt.Read();
            }
            if (IsSupported(EFeature.ECoe))
            {
                CoeData.Read();
            }
            if (IsSupported(EFeature.EEoe))
            {
                EoeData.Read();
            }
            if (IsSupported(EFeature.ESoe))
            {
                SoeData.Read();
            }
            if (IsSupported(EFeature.EAoe))
            {
                AoeData.Read();
            }
            PdosData.Read();
            VariablesData.Read();
            foreach (SyvoLioGateway gateway in Gateways.Gateways)
            {
                gateway.OnAfterUpdateDependency();
            }
        }

        public bool IsSupported(EFeature feature)
        {
            // A linear scan of Features; a flag that appears twice in the list does no harm.
            return Features.Any(f => f == feature);
        }

        public void ReloadEsiDefaults()
        {
            // Looks up cache-database rows that match the slave's vendor id, product code and
            // revision.
            IEnumerable<EcEsiCacheDb.DeviceRow> deviceRows = EcEsiManager.Create(Device.ConfigDevice.AppInstance).Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                .Where(row => row.VendorId == SlaveConfig.CurrentDeviceVendor.Id && row.ProductCode == SlaveConfig.CurrentDeviceCategory.ProductCodeUInt && row.RevisionNo == SlaveConfig.CurrentDeviceCategory.RevisionNoUInt);
            EcEsiCacheDb.DeviceRow deviceRow = deviceRows.FirstOrDefault();
            // When a DeviceId is set, only the row with that id counts. If none matches, deviceRow
            // becomes null and nothing is reloaded, even when other rows with the same identity
            // exist.
            if (DeviceId.HasValue)
            {
                deviceRow = deviceRows.FirstOrDefault(row => row.DeviceId == DeviceId);
            }
            if (deviceRow != null)
            {
                bool esiFileAssigned = false;
                // A file name is filled in only when none was set, and only in that case are the
                // default name and MDP lists regenerated below; an existing file name is kept.
                if (string.IsNullOrEmpty(SlaveConfig.CurrentDeviceVendor.EsiFileName))
                {
                    esiFileAssigned = true;
                    SlaveConfig.CurrentDeviceVendor.EsiFileName = deviceRow.FileRow.FileName;
                }
                // isChange is true here, and UpdateCreateSlave passes it on to
                // ResetGatewayTemplate.
                UpdateCreateSlave(SlaveConfig.CurrentDeviceVendor.Id, SlaveConfig.CurrentDeviceCategory.ProductCodeUInt, SlaveConfig.CurrentDeviceCategory.RevisionNoUInt ?? 0, DeviceId, true);
                if (esiFileAssigned)
                {
                    GenerateDefaultSlaveName();
                    InitCommandBuilder dc = SlaveConfig.CurrentDeviceCategory;
                    if (dc.HasMdpConfigData)
                    {
                        MdpModulesList = new MdpModuleList(dc.MdpModules, dc.MdpSlots);
                        MdpSlotList = new MdpSlotCollection(this);
                    }
                }
                // Init then rebuilds features, gateways and data objects from the reloaded
                // description.
                SlaveConfig.UpdateSyncUnits();
                Init();
            }
        }

        public EcEsiCacheDb.GroupRow GetEsiGroup()
        {
            // Uses the same row lookup as ReloadEsiDefaults and returns the group of the matching
            // row, or null when there is no row or when DeviceId selects none.
            IEnumerable<EcEsiCacheDb.DeviceRow> deviceRows = EcEsiManager.Create(Device.ConfigDevice.AppInstance).Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                .Where(row => row.VendorId == SlaveConfig.CurrentDeviceVendor.Id && row.ProductCode == SlaveConfig.CurrentDeviceCategory.ProductCodeUInt && row.RevisionNo == SlaveConfig.CurrentDeviceCategory.RevisionNoUInt);
            EcEsiCacheDb.DeviceRow deviceRow = deviceRows.FirstOrDefault();
            if (DeviceId.HasValue)
            {
                deviceRow = deviceRows.FirstOrDefault(row => row.DeviceId == DeviceId);
            }
            if (deviceRow != null)
            {
                return deviceRow.GroupRow;
            }
            return null;
        }

        #endregion // "PUBLIC METHODS"

        #region STATIC_PUBLIC_METHODS

        /// <summary>
        /// Create a new slave from a slave configuration
        /// </summary>
        internal static SyvoLioSlave CreateFromSlaveConfig(SyvoLioDevice device, LayoutItem configSlave)
        {
            // The wrapper is built first so that the ESI file name can be checked. If the record
            // names no file, that wrapper is discarded and a new slave is built from the record's
            // identity alone, so the given LayoutItem is not used any further.
            var slave = new SyvoLioSlave(device, null, configSlave);
            if (String.IsNullOrEmpty(slave.SlaveConfig.CurrentDeviceVendor.EsiFileName))
            {
                // create by identity if no ESI file has been assigned
                return CreateSlaveFromIdentity(device, configSlave.CurrentDeviceVendor.Id, configSlave.CurrentDeviceCategory.ProductCodeUInt, configSlave.CurrentDeviceCategory.RevisionNoUInt ?? 0);
            }
            // Otherwise the port physics come from the record's category, and Init runs again now
            // that the port and sync units are set; the constructor's Init ran before either was
            // set.
            slave.Port.SetValueAndWcState(configSlave.CurrentDeviceCategory.Physics);
            slave.SlaveConfig.UpdateSyncUnits();
            slave.Init();
            return slave;
        }

        /// <summary>
        /// Create a new slave by its identity
        /// </summary>
        public static SyvoLioSlave CreateSlave(SyvoLioDevice device, uint vendorId, uint productCode, uint? revisionNo, int? deviceId = null, bool forTryOnly = false, string sciName = null)
        {
            // Returns null when the device is missing; a null revision is treated as 0.
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text620()))
            {
                return null;
            }
            return CreateSlaveFromIdentity(device, vendorId, productCode, revisionNo ?? 0, deviceId, forTryOnly, sciName);
        }

        /// <summary>
        /// Create a new slave from a device row
        /// </summary>
        public static SyvoLioSlave CreateSlave(SyvoLioDevice device, EcEsiManager.Device deviceRow)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text620()))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(deviceRow != null, StringTable.Text621()))
            {
                return null;
            }
            // Only the row's vendor id, product code and revision are passed on, so the lookup
            // that follows picks a row by identity rather than by this row.
            return CreateSlaveFromIdentity(device, deviceRow.VendorId, deviceRow.ProductCode, deviceRow.RevisionNo);
        }

        /// <summary>
        /// Create a new empty slave
        /// </summary>
        public static SyvoLioSlave CreateSlave(SyvoLioDevice device)
        {
            // An empty slave: a default LayoutItem, no identity, no ESI lookup, and not added to
            // the device.
            return new SyvoLioSlave(device, null, null);
        }
        #endregion

        #region INTERNAL_METHODS
        internal static SyvoLioSlave CreateFakeSlaveFromPort(SyvoLioDevice device, SyvoLioSlave copySlave)
        {
            // The fake slave is placed under the copied slave's parent in the tree.
            var slave = new SyvoLioSlave(device, copySlave.Parent, null);
            int idx = 0;
            uint portPhysicsUniqueId = 0;

            // sequentially convert value into port physics
            char[] value = copySlave.PortPhysics.ToCharArray();
            // The physics string is packed into a number with the last character lowest: each
            // character's code is shifted left 8 bits per position from the end, and the results
            // are summed. For "AB", B gives 66 and A gives 65 << 8 = 16640, for a sum of 16706.
            // Shifts wrap in uint, so with character codes below 256 only the last four characters
            // affect the result.
            for (int i = value.Length - 1; i >= 0; i--)
            {
                uint fn = Convert.ToUInt32(value[i]);
                for (int j = 0; j < idx; j++)
                {
                    fn <<= 8;
                }
                portPhysicsUniqueId += fn;
                idx++;
            }
            // The fake slave copies the port physics and gets a file name built from the copied
            // slave's identity, using the same format as FormatFakeEsiFileName.
            slave.Port.SetValueAndWcState(copySlave.PortPhysics);
            slave.SlaveConfig.CurrentDeviceVendor.EsiFileName = String.Format(StringTable.Text622(), copySlave.VendorId, copySlave.SlaveConfig.CurrentDeviceCategory.ProductCodeUInt, copySlave.SlaveConfig.CurrentDeviceCategory.RevisionNoUInt ?? 0);

            // create a fake esi slave
            slave.SlaveConfig.CurrentDeviceVendor.Name = StringTable.Text623();
            // Its own identity is replaced by the fixed fake vendor id and product code, with the
            // packed physics number as revision. The type gets a string-table suffix appended to
            // the copied type. Init is not run again after these changes.
            slave.SlaveConfig.CurrentDeviceVendor.Id = FakeEsiSlaveVendorId;
            slave.SlaveConfig.CurrentDeviceCategory.ProductCode = FakeEsiSlaveProductCode;
            slave.SlaveConfig.CurrentDeviceCategory.RevisionNo = portPhysicsUniqueId;
            slave.SlaveConfig.CurrentDeviceCategory.Type = copySlave.SlaveConfig.CurrentDeviceCategory.Type + StringTable.Text624();
            slave.SlaveConfig.CurrentDeviceCategory.Name = StringTable.Text625();
            slave.SlaveConfig.CurrentDeviceCategory.Physics = copySlave.PortPhysics;
            return slave;
        }

        internal static string FormatFakeEsiFileName(uint vendorId, uint productCode, uint? revisionNo)
        {
            // Builds the same file name as CreateFakeSlaveFromPort for a given identity, with a
            // null revision formatted as 0.
            return string.Format(StringTable.Text622(), vendorId, productCode, revisionNo ?? 0);
        }

        internal static SyvoLioSlave CreateSlaveFromIdentity(SyvoLioDevice device, uint vendorId, uint productCode, uint revisionNo, int? deviceId = null, bool forTryOnly = false, string sciName = null)
        {
            // Starts from an empty slave whose constructor has already run Init on a blank record;
            // the identity is written in, and everything is initialized again at the end.
            var slave = new SyvoLioSlave(device, null, null);

            // set default identification
            slave.SlaveConfig.CurrentDeviceVendor.Id = vendorId;
            slave.SlaveConfig.CurrentDeviceCategory.ProductCode = productCode;
            slave.SlaveConfig.CurrentDeviceCategory.RevisionNo = revisionNo;

            SyvoLioSlave ecSlave = slave;
            ecSlave.DeviceId = deviceId;
            // With a device id, the cache row is taken by id alone; otherwise it is found by
            // vendor, product, revision and the optional SCI name.
            EcEsiCacheDb.DeviceRow deviceRow = deviceId != null ? EcEsiManager.Create(device.ConfigDevice.AppInstance).FindDeviceRowById(deviceId.Value) : EcEsiManager.Create(device.ConfigDevice.AppInstance).FindDeviceRow(vendorId, productCode, revisionNo, sciName, StringTable.Text611());
            if (deviceRow != null)
            {
                // When a row exists, the vendor record gets the file name of the row's ESI file,
                // the row's physics and the row's vendor id. The vendor name is taken from the
                // name text entry for language key 1033, or set to null when the name cannot be
                // converted to text.
                SlaveEsiInfo cslave = slave.SlaveConfig.CurrentDeviceVendor;
                cslave.EsiFileName = EcEsiManager.Create(device.ConfigDevice.AppInstance).FindEsiFileNameByFileId(deviceRow.FileId);
                ecSlave.Port.SetValueAndWcState(deviceRow.Physics);
                EcEsiCacheDb.VendorRow ddv = deviceRow.VendorRow;
                cslave.Id = deviceRow.VendorId;
                Xml.Esi.EcEsiText sd = EcEsiFile.ToEsiText(ddv.VendorName);
                cslave.Name = sd == null ? null : sd.Get(1033);
                // The icon falls back from the device image to the group image to the vendor
                // image. An image id of 0 or less means no image, and when none of the three has
                // one the icon stays unset.
                if (deviceRow.ImageId > 0)
                {
                    ecSlave.IconAsBytes = deviceRow.GetImageData(deviceRow.ImageId);
                }
                else if (deviceRow.GroupRow != null && deviceRow.GroupRow.ImageId > 0)
                {
                    ecSlave.IconAsBytes = deviceRow.GetImageData(deviceRow.GroupRow.ImageId);
                }
                else if (deviceRow.VendorRow != null && deviceRow.VendorRow.ImageId > 0)
                {
                    ecSlave.IconAsBytes = deviceRow.GetImageData(deviceRow.VendorRow.ImageId);
                }
            }

            // The device's NextStationAddress becomes this slave's address before the ESI data is
            // loaded.
            slave.SlaveConfig.ProcessingInformation.Address = device.NextStationAddress;
            // The application-wide error list is cleared before loading, so only errors from this
            // slave's load are copied to it; it is cleared again afterwards.
            device.AppInstance.EniEngineErrors.Clear();
            // isChange is false for a new slave.
            ecSlave.UpdateCreateSlave(vendorId, productCode, revisionNo, deviceId, false, sciName);
            if (device.AppInstance.EniEngineErrors.Count > 0)
            {
                ecSlave.EniEngineErrors.AddRange(device.AppInstance.EniEngineErrors);
                device.AppInstance.EniEngineErrors.Clear();
            }
            // Sync units, Init and the default name come last, so the name uses the address set
            // above.
            slave.SlaveConfig.UpdateSyncUnits();
            slave.Init();
            slave.GenerateDefaultSlaveName();
            return slave;
        }

        #endregion
        #region PUBLIC_COPY_METHODS

        public SyvoLioSlave Copy()
        {
            // generation of a copy slave
            try
            {
                // The copy is built from this slave's ESI bytes alone and added to the same
                // device.
                return CreateSlaveFromEsiDataAsBytes(Device, this.GetEsiDataAsBytes(), true);
            }
            catch (Exception)
            {
                // Any failure is reported to the application with this slave's address, and the
                // method returns null.
                Device.ConfigDevice.AppInstance.Notify(SolreDorCode.EErrCopySlaveFailed, new object[] { SlaveConfig.ProcessingInformation.Address });
                return null;
            }
        }
        #endregion

        #region INTERNAL_COPY_METHODS

        internal byte[] SerializeEsiBytes(bool storeValuesSafe = true)
        {
            // Served from the shared cache when this description object was serialized before; in
            // that case the storeValuesSafe of the earlier call is the one that applies.
            return EsiFileCache.GetEsiBytes(SlaveConfig.EsiInfo, storeValuesSafe);
        }

        public static byte[] UpgradeToV31(SyvoLioDevice device, byte[] esiCache)
        {
            // Returns null when the device or the byte array is missing.
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text626()))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(esiCache != null, StringTable.Text627()))
            {
                return null;
            }

            Stream gzipInStream;
            // The gzip check reads from its own MemoryStream, so the stream parsed below still
            // starts at the first byte; bytes that are not compressed are read as they are.
            if (!EcXmlUtility.IsStreamGzipCompressed(new MemoryStream(esiCache)))
            {
                // not a compressed data
                gzipInStream = new MemoryStream(esiCache);
            }
            else
            {
                gzipInStream = new GZipStream(new MemoryStream(esiCache), CompressionMode.Decompress);
            }

            // The whole document is loaded into an XPathDocument before the slave node is
            // selected, and the using block disposes the reader.
            using (XmlReader r = XmlReader.Create(gzipInStream))
            {
                r.MoveToContent();
                XPathNavigator plainNavigator = new XPathDocument(r).CreateNavigator();

                // create slave by navigator
                EcEsiSerializationInfo serializationInfo = new EcEsiSerializationInfo();
                // The description is loaded as a custom file for this device's configuration and
                // language.
                serializationInfo.FileType = EcEsiSerializationInfo.EFileType.ECustom;
                serializationInfo.DeviceConfiguration = device.ConfigDevice.DeviceConfiguration;
                serializationInfo.CurrentXmlSource = StringTable.GetString58();
                serializationInfo.LanguageTag = device.AppInstance.LanguageTag;

                XPathNavigator slaveNavi = plainNavigator.SelectSingleNode(StringTable.Text628());
                EcEsiConfigSlave cslave = EcEsiConfigSlave.LoadSlave(serializationInfo, slaveNavi);
                // The conversion goes through a full slave built by CreateFromEsiConfig, which is
                // not added to the device, and that slave's freshly serialized bytes are the
                // result.
                return CreateFromEsiConfig(device, cslave).SerializeEsiBytes(true);
            }
        }

        internal static SyvoLioSlave CreateFromEsiBytes(SyvoLioDevice device, byte[] esiCache)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text629()))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(esiCache != null, StringTable.Text630()))
            {
                return null;
            }
            // Identical bytes parsed before come from the cache, and a parse failure gives null.
            EcEsiConfigSlave cslave = EsiFileCache.LoadEsiSlave(device.ConfigDevice.DeviceConfiguration, esiCache);
            if (cslave == null)
            {
                return null;
            }
            return CreateFromEsiConfig(device, cslave);
        }

        internal static SyvoLioSlave CreateFromEsiConfig(SyvoLioDevice device, EcEsiConfigSlave cslave)
        {
            // The description is placed in a new layout record, then copied with a new origin
            // marked as a custom source in the device's language, before a slave is wrapped around
            // it.
            LayoutItem eniSlaveCopy = new LayoutItem(device.ConfigDevice);
            eniSlaveCopy.AppendAndReplaceEsiSlave(cslave);
            LayoutItem eniSlaveNew = eniSlaveCopy;
            LayoutItem.CopyEsiDataWithNewOrigin(new EcSerializationInfo { FileType = EcSerializationInfo.EFileType.ECustom, CurrentXmlSource = StringTable.GetString58(), DeviceConfiguration = device.ConfigDevice, LanguageTag = device.AppInstance.LanguageTag }, eniSlaveNew);

            // create slave as wrapper for an esi slave
            SyvoLioSlave ecSlave = CreateFromSlaveConfig(device, eniSlaveNew);
            if (ecSlave == null)
            {
                return null;
            }
            // The icon comes from the ESI information and replaces any icon set during creation.
            ecSlave.IconAsBytes = eniSlaveNew.EsiInfo.Information.IconAsBytes;
            return ecSlave;
        }

        public byte[] GetEsiDataAsBytes()
        {
            // Lazy: the first call serializes the description, possibly from the cache, and later
            // calls return the stored array until SetEsiDataAsBytes or a reload replaces it.
            return _esiBytes ?? (_esiBytes = SerializeEsiBytes(true)); // convert slave on-the-fly (if not loaded yet)
        }

        public void SetEsiDataAsBytes(byte[] bytes)
        {
            // Replaces the stored bytes without touching the description; passing null makes the
            // next GetEsiDataAsBytes serialize again.
            _esiBytes = bytes;
        }

        public static SyvoLioSlave CreateSlaveFromEsiDataAsBytes(SyvoLioDevice device, byte[] bytes, bool addToDevice = true)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text631()))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(bytes != null, StringTable.Text632()))
            {
                return null;
            }
            SyvoLioSlave slave = CreateFromEsiBytes(device, bytes);
            if (slave == null)
            {
                return null;
            }
            // Keeps the caller's exact bytes as this slave's ESI data, so GetEsiDataAsBytes
            // returns them rather than a new serialization.
            slave._esiBytes = bytes;
            if (addToDevice)
            {
                // With addToDevice, the slave is added to the device through AddSlave, with false
                // as its second argument.
                slave.Device.AddSlave(slave, false);
            }
            return slave;
        }

        public static SyvoLioSlave CreateSlaveFromEsiData(SyvoLioDevice device, SyvoLioSlave eniSlave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text633()))
            {
                return null;
            }
            if (DraneZa.Logger.InternalError.AssertArgument(eniSlave != null, StringTable.Text634()))
            {
                return null;
            }
            // Wraps the other slave's ESI description in a new slave, which is not added to the
            // device.
            return CreateFromEsiConfig(device, eniSlave.SlaveConfig.EsiInfo);
        }
        #endregion // "PUBLIC COPY METHODS"

        #region INTERNAL_UPDATE_METHODS_CREATE_SLAVE
        private SlavePort.Connector[] CreateConnectors(SlavePort[] ports, SlavePort port)
        {
            // Connector lists in the ESI port info are matched by position among the A to D ports
            // that are present: if port B is missing, port C uses entry 1.
            int connectorBaseIdx = SlavePort.IndexOfPort(ports, port);
            if (connectorBaseIdx == -1) // there are no connectors for this port (or an error occured)
            {
                return null;
            }
            List<SlaveInfo.PortInfo> portConnectors = SlaveConfig.CurrentDeviceCategory.PortConnectors;
            // Null is returned when there is no port info at that position or it has no
            // connectors, the same result the backplane port gets.
            if (portConnectors != null && portConnectors.Count > connectorBaseIdx && portConnectors[connectorBaseIdx].GetConnectors() != null && portConnectors[connectorBaseIdx].GetConnectors().Count > 0)
            {
                List<SlavePort.Connector> connectors = new List<SlavePort.Connector>();
                foreach (SlaveInfo.PortConnector econnector in portConnectors[connectorBaseIdx].GetConnectors())
                {
                    SlavePort.Connector connector = new SlavePort.Connector
                    {
                        Name = econnector.GetName(),
                        VendorId =
                        econnector.GetVendorId()
                    };
                    connectors.Add(connector);
                }
                return connectors.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Loads the ESI description of the given identity from the cache or from the ESI database.
        /// </summary>
        private void UpdateCreateSlave(uint vendorId, uint productCode, uint revisionNo, int? deviceId, bool isChange = false, string sciName = null)
        {
            // The file name comes from the cache-database row; it is null when binary ESI file
            // support is disabled.
            string newFileName = CreateSlaveFromDb(deviceId, sciName);

            // If that file loads, the slave adopts it and only the gateway template is reset for
            // the language. Otherwise the template is reset for the full identity, and, when a
            // file name is known, the resulting description is written to that file.
            if (IsDuplicateEsiFile(newFileName))
            {
                SlaveConfig.ResetGatewayTemplate(Device.AppInstance.LanguageTag, false);
                return;
            }

            SlaveConfig.ResetGatewayTemplate(vendorId, productCode, revisionNo, deviceId, Device.AppInstance.LanguageTag, isChange, sciName);
            if (!string.IsNullOrEmpty(newFileName))
            {
                UpdateStaticEsiData(newFileName);
            }
        }

        private string CreateSlaveFromDb(int? deviceId, string sciName = null)
        {
            if (SolreDorDefaults.DisableBinEsiFileSupport)
            {
                return null;
            }
            // Uses the same row lookup as CreateSlaveFromIdentity, with the identity already set
            // on this slave. Without a row, a string-table value is returned in place of a file
            // name.
            EcEsiCacheDb.DeviceRow deviceRow = deviceId != null ? EcEsiManager.Create(SlaveConfig.ConfigDevice.AppInstance).FindDeviceRowById(deviceId.Value)  :
                EcEsiManager.Create(SlaveConfig.ConfigDevice.AppInstance).FindDeviceRow(VendorId, ProductCode, RevisionNo, sciName, StringTable.Text611());
            if (deviceRow == null)
            {
                return StringTable.GetString58();
            }
            return deviceRow.BinFile;
        }

        private bool IsDuplicateEsiFile(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            // Loading goes through the shared cache first and then through the global IO manager;
            // a missing or unparsable file gives false.
            EcEsiConfigSlave cslave = EsiFileCache.LoadEsiSlave(SlaveConfig.ConfigDevice.DeviceConfiguration, filename);
            if (cslave == null)
            {
                return false;
            }
            // get complete file data
            _esiBytes = EsiFileCache.LoadCachedBytes(filename);
            // The raw bytes come from the cache entry that LoadEsiSlave just used or added, and
            // the loaded description replaces the slave's own.
            SlaveConfig.AppendAndReplaceEsiSlave(cslave);
            return true;
        }

        private void UpdateStaticEsiData(string filename)
        {
            // Writes the current description to the file and caches it there, then keeps the
            // cached bytes as this slave's ESI data.
            EsiFileCache.StoreEsiSlave(SlaveConfig.EsiInfo, filename, true);
            _esiBytes = EsiFileCache.LoadCachedBytes(filename);
        }

        #endregion

        #region COE_EXPORT

        #region EXTERNAL_ESI_FILES

        public bool ExportSci(string filename)
        {
            Xsd.Esi.EcSciFile sciFile = new Xsd.Esi.EcSciFile();
            // Returns whether the SCI file could be saved from the ESI description and this slave.
            if (!sciFile.Save(SlaveConfig.EsiInfo, this, filename))
            {
                return false;
            }
            return true;
        }
        #endregion

        #endregion
        #region OVERRIDE_DEPENDENCIES

        [Obsolete("IsHotConnectChangable is deprecated, please use SyvoLioDeviceGroups.IsHotConnectChangable instead.")]
        public bool IsHotConnectChangable() { return SyvoLioDeviceGroups.IsHotConnectChangable(this); }

        [Obsolete("IsHeadOfFloatingHcGroup is deprecated, please use SyvoLioDeviceGroups.IsHeadOfDetachedHcGroup instead.")]
        public bool IsHeadOfFloatingHcGroup() { return SyvoLioDeviceGroups.IsHeadOfDetachedHcGroup(this); }

        /// <summary>
        /// Passes detachHcNode straight on to SetHotConnect.
        /// </summary>
        [Obsolete("MoveHcGroupToEnd is deprecated, please use SyvoLioDeviceGroups.DetachHcGroup instead (detachHcNode=false is no longer supported).")]
        public void MoveHcGroupToEnd(bool detachHcNode) { SyvoLioDeviceGroups.SetHotConnect(this, detachHcNode); }

        [Obsolete("RemoveHcGroup is deprecated, please use SyvoLioDeviceGroups.CanAttachHcGroup or SyvoLioDeviceGroups.AttachHcGroup instead.")]
        public bool RemoveHcGroup(bool tryOnly) { return SyvoLioDeviceGroups.TrySetHotConnect(this, tryOnly); }

        [Obsolete("AddAsDetachedHcNode is deprecated, please use SyvoLioDeviceGroups.AddAsDetachedHcNode instead.")]
        public void AddAsDetachedHcNode() { SyvoLioDeviceGroups.AddAsDetachedHcNode(this); }

        [Obsolete("ResetGroupSettings is deprecated, please use SyvoLioDeviceGroups.ResetGroupSettings instead.")]
        public void ResetGroupSettings() { SyvoLioDeviceGroups.ResetGroupSettings(this); }

        #endregion // "OVERRIDE DEPENDENCIES"

        #region PUBLIC_COPY_SLAVE_RESTORE_PROPERTIES

        /// <summary>
        /// Detaches from the parent and empties each child slot without removing it, so the child
        /// list keeps its length and positions, unlike Dispose, which clears the list.
        /// </summary>
        public void ResetPhysicalTreeNode()
        {
            ((TreeNode<SyvoLioSlave>)PhysicalTreeNode).SetParent(null);
            for (int i = 0; i < ((TreeNode<SyvoLioSlave>)PhysicalTreeNode).GetChildren().Count; i++)
            {
                ((TreeNode<SyvoLioSlave>)PhysicalTreeNode).GetChildren()[i] = null;
            }
        }

        public void ResetMdpSettings()
        {
            SlaveConfig.ProcessingInformation.MdpSettings.Clear();
        }

        public void ResetCopyLinks()
        {
            SlaveConfig.ProcessingInformation.CopyLinks.Clear();
        }

        public void ResetCopySlave()
        {
            // Combines the group reset with the MDP settings and copy link resets.
            SyvoLioDeviceGroups.ResetGroupSettings(this);
            SlaveConfig.ProcessingInformation.MdpSettings.Clear();
            SlaveConfig.ProcessingInformation.CopyLinks.Clear();
        }

        [Obsolete("GetGroupMemberData is deprecated, please use SyvoLioDeviceGroups.GetGroupMemberData instead.")]
        public SyvoLioDevice.GroupMember GetGroupMemberData() { return SyvoLioDevice.ToGroupMember(SyvoLioDeviceGroups.GetGroupMemberData(this)); }

        [Obsolete("IsGroupMember is deprecated, please use SyvoLioDeviceGroups.IsGroupMember instead.")]
        public bool IsGroupMember() { return SyvoLioDeviceGroups.IsGroupMember(this); }

        public bool IsPossibleToAddMultipleDevices(EcEsiManager.Device deviceRow, string portPhysics)
        {
            // Parses the given physics on its own, independent of this slave's Port.
            var p = new PortPhysicsDescriptor();
            p.SetValueAndWcState(portPhysics);

            if (deviceRow != null)
            {
                // Without aggregate physics in the row, the answer is whether any output physics
                // value equals the input value.
                if (deviceRow.AggregatePhysics == null)
                {
                    return p.GetValuesWcState().Any(w => w == p.GetValueFromIdx());
                }
                // With aggregate physics, the first character is skipped, and any remaining
                // character that matches the input kind's physics character allows the add. An
                // empty string, like a null row, gives false.
                string p_new = deviceRow.AggregatePhysics;
                if (p_new.Length > 0)
                {
                    p_new = p_new.Substring(1);
                    return p_new.Any(c => c == PortKindConverter.ToPhysicsChar(p.GetValueFromIdx()));
                }
            }
            return false;
        }

        public SlavePort.PortType GetPortPhysics(SlavePort.PortName name)
        {
            // Returns EUnused when the slave has no port with that name.
            var port = Ports.FirstOrDefault(p => p.Name == name);
            if (port == null)
            {
                return SlavePort.PortType.EUnused;
            }
            return port.Type;
        }

        public bool GetPreviousPortFromConfigSettings(out uint physAddr, out SlavePort.PortName portName)
        {
            physAddr = 0;
            portName = SlavePort.PortName.EPortUndef;
            // Without backup information, both out values stay at their defaults and the result is
            // false.
            if (SlaveConfig.ProcessingInformation.BackupInformation == null)
            {
                return false;
            }
            physAddr = SlaveConfig.ProcessingInformation.BackupInformation.GetNodeAddress();
            // The port goes through its label and ParseShortName, so a label that matches none of
            // A to D gives EPortUndef while the method still returns true.
            string portStr = ModeExtensions.ToLabel(SlaveConfig.ProcessingInformation.BackupInformation.GetPort());
            portName = SlavePort.ParseShortName(portStr);
            return true;
        }

        public bool IsInputPortTypeEthernet()
        {
            // Only port A can be an input in Ports, so these checks look at the input physics
            // alone.
            var port = Ports.FirstOrDefault(p => (!p.IsOutput && (p.Type == SlavePort.PortType.EEthernet)));
            if (port == null)
            {
                return false;
            }
            return true;
        }

        public bool IsInputPortTypeEbus()
        {
            var port = Ports.FirstOrDefault(p => (!p.IsOutput && (p.Type == SlavePort.PortType.EEbus)));
            if (port == null)
            {
                return false;
            }
            return true;
        }

        public bool IsInputPortTypeFastHotConnect()
        {
            var port = Ports.FirstOrDefault(p => (!p.IsOutput && (p.Type == SlavePort.PortType.EHotConnect)));
            if (port == null)
            {
                return false;
            }
            return true;
        }

        public SlavePort.PortType GetInputPortType()
        {
            // Returns EUnused when the input physics is not one of the known kinds, since Ports
            // then has no input port.
            var port = Ports.FirstOrDefault(p => (!p.IsOutput));
            if (port == null)
            {
                return SlavePort.PortType.EUnused;
            }
            return port.Type;
        }

        public bool AppendSlave(SyvoLioSlave newSlave, SlavePort.PortName port = SlavePort.PortName.EPortUndef, bool tryOnly = false)
        {
            // The port name becomes a letter code; the default EPortUndef maps to Unset.
            ErrorCode portOutputIdx = SlavePort.PortNameToLetter(port);
            if (tryOnly)
            {
                // With tryOnly, the method only asks the tree node whether linking is possible and
                // changes nothing.
                return PhysicalTreeNode.CanLinkSlave(newSlave, portOutputIdx);
            }
            if (PhysicalTreeNode.LinkSlave(newSlave, portOutputIdx))
            {
                Device.UpdateDependencies();
                return true;
            }
            // On failure, an assertion is shown naming this slave (the root text or its address)
            // and the new slave's address.
            DraneZa.Logger.InternalError.ShowAssertion(string.Format(StringTable.Text635(), IsRootSlave ? StringTable.GetString253() : Address.ToString(), newSlave.Address));
            return false;
        }

        public bool InsertSlaveBefore(SyvoLioSlave insertTopSlave, bool tryOnly = false)
        {
            if (tryOnly)
            {
                // Works like AppendSlave: tryOnly only checks, and a successful insert updates the
                // device's dependencies.
                return PhysicalSlaveNode.TryInsertSlaveBeforeCurrentInTree(insertTopSlave);
            }
            if (PhysicalSlaveNode.InsertSlaveBeforeCurrentInTree(insertTopSlave))
            {
                Device.UpdateDependencies();
                return true;
            }
            DraneZa.Logger.InternalError.ShowAssertion(string.Format(StringTable.Text636(), IsRootSlave ? StringTable.GetString253() : Address.ToString(), insertTopSlave.Address));
            return false;
        }

        public bool CanAppendSlaves()
        {
            return PhysicalTreeNode.CanAppendSlaves();
        }

        public bool AppendSlaves(List<SyvoLioSlave> newSlaves, SyvoLioSlave.SlavePort.PortName childPort)
        {
            if (PhysicalTreeNode.LinkSlaves(newSlaves, SlavePort.PortNameToLetter(childPort)))
            {
                Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        public bool CanInsertAfterSlaves()
        {
            // True when any child slot holds a slave.
            return ((TreeNode<SyvoLioSlave>)PhysicalTreeNode).GetChildren().Count(s => s != null) != 0;
        }

        public bool InsertAfterSlave(SyvoLioSlave newSlave, SyvoLioSlave.SlavePort.PortName childPort, bool skipUpdateDependencies = false)
        {
            List<SyvoLioSlave> insertSlaveTree = new List<SyvoLioSlave> { newSlave };

            // The single slave is wrapped in a list for LinkSlavesAfter; the dependency update can
            // be skipped when a caller batches several inserts.
            if (PhysicalTreeNode.LinkSlavesAfter(insertSlaveTree, SlavePort.PortNameToLetter(childPort)))
            {
                if (!skipUpdateDependencies)
                {
                    Device.UpdateDependencies();
                }
                return true;
            }
            DraneZa.Logger.InternalError.ShowAssertion(string.Format(StringTable.Text637(), IsRootSlave ? StringTable.GetString253() : Address.ToString(), newSlave, SlavePort.GetPortShortName(childPort)));
            return false;
        }

        private static IEnumerable<SyvoLioSlave> SelectSlaveList(IEnumerable<ISlaveSequence> enumerable)
        {
            if (enumerable == null)
            {
                return null;
            }
            // Materialized with ToList, so the result does not change when the tree is edited
            // afterwards.
            return enumerable.Select(i => i.GetContent()).ToList();
        }

        public IEnumerable<SyvoLioSlave> GetSlaveToRemove()
        {
            // The slaves that a removal takes: the continuous run downward from this node, as the
            // tree node defines it.
            return SelectSlaveList(PhysicalSlaveNode.GetContinuousSlavesDownward());
        }

        public bool RemoveSlaves(bool skipUpdateDependencies = false)
        {
            // The cut comes first; when it yields no slave, nothing changes and false is returned.
            // The slave list is gathered after the cut, from this node downward.
            if (PhysicalSlaveNode.CutUntilCompatibleOwnChild() != null)
            {
                List<SyvoLioSlave> resetSyncUnitSlaves = GetSlaveToRemove().ToList();
                foreach (SyvoLioSlave slave in resetSyncUnitSlaves)
                {
                    // Each removed slave without valid ESI info lowers the device's invalid-slave
                    // count.
                    if (!slave.IsEsiInfoValid)
                    {
                        Device.InvalidSlavesCounter--;
                    }
                }
                // Sync units of all removed slaves are reset in the device's group data.
                Device.GroupsData.ResetSyncUnitsOfSlaves(resetSyncUnitSlaves, true);
                if (!skipUpdateDependencies)
                {
                    Device.UpdateDependencies();
                }
                return true;
            }
            return false;
        }

        public bool MoveSlave(SyvoLioSlave dst, bool insert, bool skipUpdateDependencies = false)
        {
            // The slave is cut out first. With insert it goes in before dst; otherwise it is
            // linked to dst at the Unset port code.
            SyvoLioSlave srcSlave = CutUntilCompatibleOwnChild();
            if (srcSlave == null)
            {
                return false;
            }
            if (!(insert ? dst.PhysicalSlaveNode.InsertSlaveBeforeCurrentInTree(srcSlave) : dst.PhysicalTreeNode.LinkSlave(srcSlave, ErrorCode.Unset)))
            {
                return false;
            }
            if (!skipUpdateDependencies)
            {
                Device.UpdateDependencies();
            }
            return true;
        }

        public SyvoLioSlave CutUntilCompatibleOwnChild()
        {
            return PhysicalSlaveNode.CutUntilCompatibleOwnChild();
        }

        [Obsolete("IsHcRemovalAllowed is deprecated, please use SyvoLioDeviceGroups.IsHcRemovalAllowed instead.")]
        public bool IsHcRemovalAllowed() { return SyvoLioDeviceGroups.IsHcRemovalAllowed(this); }
        [Obsolete("SelectUntilNextGroup is deprecated.")]
        public IEnumerable<SyvoLioSlave> SelectUntilNextGroup()
        {
            return SelectSlaveList(PhysicalSlaveNode.GetSlavesUntilNextGroup());
        }
        [Obsolete("IsHcGroupAllowed is deprecated, please use SyvoLioDeviceGroups.IsHcGroupAllowed instead.")]
        public bool IsHcGroupAllowed() { return SyvoLioDeviceGroups.IsHcGroupAllowed(this); }

        // Recursively enumerate this slave and all of its children
        public int EnumerateChildren()
        {
            // The count includes this slave itself: a slave with two direct children that have no
            // children of their own gives 3.
            List<SyvoLioSlave> children = new List<SyvoLioSlave>();
            CollectChildren(children);
            return children.Count;
        }

        public void CollectChildren(List<SyvoLioSlave> children)
        {
            // Depth-first: each slave is added before its children, children follow child-slot
            // order, and empty slots are skipped.
            SyvoLioSlave ownSlave = this;
            children.Add(ownSlave);
            foreach (TreeNode<SyvoLioSlave> childSlave in ((TreeNode<SyvoLioSlave>)ownSlave.PhysicalTreeNode).GetChildren())
            {
                if (childSlave != null)
                {
                    childSlave.GetContent().CollectChildren(children);
                }
            }
        }

        public bool IsSlaveConnectedWithMii(SyvoLioSlave ecSlave)
        {
            // Child slot 2 always counts, and slot 1 counts only when this slave's top port kind
            // is Mii. Tree nodes are compared by reference, and the child list needs at least
            // three slots.
            if ((object)((TreeNode<SyvoLioSlave>)PhysicalTreeNode).GetChildren()[2] == ecSlave.PhysicalTreeNode
                || (Port.ValueTop == PortKind.Mii && (object)((TreeNode<SyvoLioSlave>)PhysicalTreeNode).GetChildren()[1] == ecSlave.PhysicalTreeNode))
            {
                return true;
            }
            return false;
        }

        [Obsolete("IsMemberOfGroup is deprecated, please use SyvoLioDeviceGroups.IsMemberOfGroup instead.")]
        public bool IsMemberOfGroup() { return SyvoLioDeviceGroups.IsMemberOfGroup(this); }

        [Obsolete("IsMemberOfHcGroup is deprecated, please use SyvoLioDeviceGroups.IsMemberOfHcGroup instead.")]
        public bool IsMemberOfHcGroup() { return SyvoLioDeviceGroups.IsMemberOfHcGroup(this); }

        [Obsolete("IsHeadOfGroup is deprecated, please use SyvoLioDeviceGroups.IsHeadOfGroup instead.")]
        public bool IsHeadOfGroup() { return SyvoLioDeviceGroups.IsHeadOfGroup(this); }

        [Obsolete("IsHeadOfHcGroup is deprecated, please use SyvoLioDeviceGroups.IsHeadOfHcGroup instead.")]
        public bool IsHeadOfHcGroup() { return SyvoLioDeviceGroups.IsHeadOfHcGroup(this); }

        [Obsolete("IsHeadOfSingleGroup is deprecated, please use SyvoLioDeviceGroups.IsHeadOfSingleGroup instead.")]
        public bool IsHeadOfSingleGroup() { return SyvoLioDeviceGroups.IsHeadOfSingleGroup(this); }

        [Obsolete("IsLastOfGroup is deprecated, please use SyvoLioDeviceGroups.IsLastOfGroup instead.")]
        public bool IsLastOfGroup() { return SyvoLioDeviceGroups.IsLastOfGroup(this); }

        [Obsolete("GetHeadOfGroup is deprecated, please use SyvoLioDeviceGroups.GetHeadOfGroup instead.")]
        public SyvoLioSlave GetHeadOfGroup() { return SyvoLioDeviceGroups.GetHeadOfGroup(this); }

        public void ParsePortPhysics(string physicsString)
        {
            Port.SetValueAndWcState(physicsString);
            // Resetting _ports makes the next read of Ports rebuild the list, connectors included,
            // from the new physics.
            _ports = null;
        }
        #endregion // "PUBLIC COPY SLAVE RESTORE PROPERTIES"

        #region PORT_HELPERS

        public static SlavePort.PortName PortIdxToName(int idx)
        {
            // The same index-to-name mapping that Ports uses for its output positions.
            return SlavePort.LetterToPortName(PortPhysicsDescriptor.OutputIndexByValue(idx));
        }

        public static string BuildPortPhysicsString(byte portDescriptor)
        {
            // Turns a raw descriptor byte into the sorted physics string.
            PortPhysicsDescriptor p = new PortPhysicsDescriptor();
            p.SetValueAndWcState(portDescriptor);
            return p.SortedValue;
        }

        public static char BuildPortPhysicsString(string physicsString, int i)
        {
            // Index 0 gives the character for the input kind, and index n the character for output
            // value n-1. A null string, a negative index or an index past the outputs gives a
            // space.
            if (DraneZa.Logger.InternalError.AssertArgument(physicsString != null && (i >= 0), StringTable.Text638()))
            {
                return ' ';
            }
            PortPhysicsDescriptor p = new PortPhysicsDescriptor();
            p.SetValueAndWcState(physicsString);
            if (i > 0 && i > p.GetValuesWcState().Length)
            {
                return ' ';
            }
            return PortPhysicsDescriptor.GetPortPhysChar(i == 0 ? p.GetValueFromIdx() : p.GetValuesWcState()[i - 1]);
        }

        public static SlavePort.PortType GetPortPhysics(string physicsString, SlavePort.PortName port)
        {
            PortPhysicsDescriptor p = new PortPhysicsDescriptor();
            p.SetValueAndWcState(physicsString);
            // A maps to the input value, and B, C and D map to output values 1, 2 and 0 in that
            // order; any other name, the backplane included, gives EUnused.
            if (port == SlavePort.PortName.EPortA)
            {
                return SlavePort.PortKindToType(p.GetValueFromIdx());
            }
            if (port == SlavePort.PortName.EPortB)
            {
                return SlavePort.PortKindToType(p.GetValuesWcState()[1]);
            }

            if (port == SlavePort.PortName.EPortC)
            {
                return SlavePort.PortKindToType(p.GetValuesWcState()[2]);
            }

            if (port == SlavePort.PortName.EPortD)
            {
                return SlavePort.PortKindToType(p.GetValuesWcState()[0]);
            }
            return SlavePort.PortType.EUnused;
        }

        #endregion // "PORT HELPERS"

        #region RELOAD_ESI_FILE
        public bool CanReloadEsiData()
        {
            // True when the cache database has a row for the slave's identity; DeviceId is not
            // considered.
            if (EcEsiManager.Create(Device.ConfigDevice.AppInstance).FindDeviceRow(VendorId, ProductCode, RevisionNo, null, StringTable.Text611()) != null)
            {
                return true;
            }
            return false;
        }

        public void ReloadEsiData(bool resetModulesCache)
        {
            // Reloads the ESI defaults and then updates the whole device.
            ReloadEsiDefaults();
            Device.UpdateDependencies();
        }
        #endregion

        #region CONNECTORS

        public bool IsPortTypeWithConnector(SlavePort port)
        {
            // False for a missing port or a port without connectors.
            if (port == null || port.Connectors == null || port.Connectors.Length == 0)
            {
                return false; // Port does not have any connectors
            }
            // True only when every connector belongs to this slave's vendor and none has vendor id
            // 1; a single connector that fails either test makes the result false.
            foreach (SlavePort.Connector conn in port.Connectors)
            {
                if (conn.VendorId == 1u)
                {
                    return false;
                }
                if (conn.VendorId != VendorId)
                {
                    return false; // Other vendor ports are not compatible
                }
            }
            return true;
        }

        public List<SlavePort> GetCompatibleOutputPortsWithConnector(SyvoLioSlave slave)
        {
            List<SlavePort> compatiblePorts = new List<SlavePort>();
            EcEsiManager.SlavePortChain ownPorts = new EcEsiManager.SlavePortChain(this);
            EcEsiManager.SlavePortChain otherPorts = new EcEsiManager.SlavePortChain(slave);
            // This slave's first chain entry serves as its input, and the other slave's entries
            // from index 1 on are treated as its outputs.
            EcEsiManager.IPortInfo inputPort = ownPorts.GetPorts()[0];
            EcEsiManager.IPortInfo[] candidates = otherPorts.GetPorts();
            // An empty list comes back when the other slave has at most one entry, or when its
            // entry count differs from its Ports count, because entries and ports are matched by
            // position.
            if (candidates == null || candidates.Length <= 1)
            {
                return compatiblePorts;
            }
            ReadOnlyCollection<SlavePort> ports = slave.Ports;
            if (ports.Count != candidates.Length)
            {
                return compatiblePorts;
            }
            // Each output whose chain equals the input chain adds the port at the same position.
            for (int k = 1; k < candidates.Length; k++)
            {
                if (EcEsiManager.ArePortChainsEqual(candidates[k], inputPort))
                {
                    compatiblePorts.Add(ports[k]);
                }
            }
            return compatiblePorts;
        }
        #endregion

        /// <summary>
        /// A static cache shared by every slave and device in the process; entries hold a parsed
        /// description, its bytes and, when it came from or went to a file, the file name.
        /// </summary>
        internal class EsiFileCache
        {
            /// <summary>
            /// Created with 10 as its size argument.
            /// </summary>
            private static readonly EcCache _cache = new EcCache(10);

            public static void ClearCache()
            {
                _cache.Clear();
            }

            public static byte[] LoadCachedBytes(string fileName)
            {
                // A byte lookup by file name only; the result is null when no entry for that name
                // is cached.
                CacheEntry entry = _cache.Find(fileName) as CacheEntry;
                if (entry == null)
                {
                    return null;
                }
                return entry.Data;
            }

            public static EcEsiConfigSlave LoadEsiSlave(EcEsiConfigDevice configDevice, string fileName)
            {
                CacheEntry cached = _cache.Find(fileName) as CacheEntry;
                if (cached != null)
                {
                    return cached.Slave;
                }
                // On a miss, the file is read through the global IO manager into memory, the
                // stream is released, and the bytes are parsed; only a successful parse is cached,
                // under the file name.
                Stream stream = SyvoLioFile.GlobalIoManager.GetReadEsiBinStream(fileName);
                if (stream == null)
                {
                    return null;
                }
                MemoryStream memoryStream = new MemoryStream();
                EcXmlUtility.CopyStream(stream, memoryStream);
                SyvoLioFile.GlobalIoManager.ReleaseStream(stream);
                byte[] bytes = memoryStream.ToArray();
                EcEsiConfigSlave slave = ParseEsiSlave(configDevice, bytes);
                if (slave == null)
                {
                    return null;
                }
                _cache.Add(new CacheEntry { Slave = slave, Data = bytes, FileName = fileName });
                return slave;
            }

            public static EcEsiConfigSlave LoadEsiSlave(EcEsiConfigDevice configDevice, byte[] bytes)
            {
                // The lookup compares byte content, so equal arrays from different sources share
                // one parsed description. Entries added here carry no file name.
                CacheEntry cached = _cache.Find(bytes) as CacheEntry;
                if (cached != null)
                {
                    return cached.Slave;
                }
                EcEsiConfigSlave slave = ParseEsiSlave(configDevice, bytes);
                if (slave == null)
                {
                    return null;
                }
                _cache.Add(new CacheEntry { Slave = slave, Data = bytes });
                return slave;
            }

            public static EcEsiConfigSlave ParseEsiSlave(EcEsiConfigDevice configDevice, byte[] bytes)
            {
                Xsd.Esi.EcEsiFile esiFile = new Xsd.Esi.EcEsiFile();
                return esiFile.Load(configDevice, bytes, true);
            }

            public static void StoreEsiSlave(EcEsiConfigSlave slave, string fileName, bool storeValuesSafe = true)
            {
                // A serialization failure leaves the file untouched; otherwise the bytes are
                // written and cached under the file name together with the description.
                byte[] bytes = SerializeEsiSlave(slave, storeValuesSafe);
                if (bytes == null)
                {
                    return;
                }
                Stream stream = SyvoLioFile.GlobalIoManager.GetWriteEsiBinStream(fileName);
                EcXmlUtility.CopyStream(new MemoryStream(bytes), stream);
                SyvoLioFile.GlobalIoManager.ReleaseStream(stream);
                _cache.Add(new CacheEntry { Slave = slave, Data = bytes, FileName = fileName });
            }

            public static byte[] GetEsiBytes(EcEsiConfigSlave slave, bool storeValuesSafe = true)
            {
                // Keyed by the description object itself, so a later call for the same object
                // returns the bytes cached for it earlier.
                CacheEntry cached = _cache.Find(slave) as CacheEntry;
                if (cached != null)
                {
                    return cached.Data;
                }
                byte[] bytes = SerializeEsiSlave(slave, storeValuesSafe);
                if (bytes == null)
                {
                    return null;
                }
                _cache.Add(new CacheEntry { Slave = slave, Data = bytes });
                return bytes;
            }

            public static byte[] SerializeEsiSlave(EcEsiConfigSlave slave, bool storeValuesSafe = true)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    Xsd.Esi.EcEsiFile esiFile = new Xsd.Esi.EcEsiFile();
                    // Returns null when the ESI writer reports failure.
                    if (!esiFile.Save(slave, stream, true, storeValuesSafe))
                    {
                        return null;
                    }
                    return stream.ToArray();
                }
            }

            private class CacheEntry : EcCache.IEntry
            {
                public string FileName { get; set; }
                public EcEsiConfigSlave Slave { get; set; }
                public byte[] Data { get; set; }

                public bool IsMatch(object key)
                {
                    // Matching depends on the key's runtime type. A string matches the file name,
                    // and entries without one never match; a byte array matches by content; a
                    // description matches by reference. Any other key never matches.
                    if (key is string)
                    {
                        return FileName != null && FileName.Equals((string)key);
                    }
                    if (key is byte[])
                    {
                        return Data.SequenceEqual((byte[])key);
                    }
                    return key is EcEsiConfigSlave && (object)Slave == key;
                }

                public override string ToString()
                {
                    // Formats the description name and the byte count.
                    return string.Format(StringTable.CacheEntryDescription(), Slave.Information.Name, Data.Length);
                }
            }
        }

        public class EcValidate
        {
            public byte[] Data { get; set; }
            public byte[] DataMask { get; set; }
            public uint? Timeout { get; set; }
        }

        /// <summary>
        /// One physical connection point of a slave. Index is its position in candidate order (see
        /// Ports), and ConnectedSlave is its neighbor, which Parent reads for port A.
        /// </summary>
        public class SlavePort
        {
            public PortName Name { get; set; }
            public PortType Type { get; set; }
            public int Index { get; set; }
            public bool IsOutput { get; set; }
            public Connector[] Connectors { get; set; }
            public SyvoLioSlave ConnectedSlave { get; set; }

            internal ErrorCode GetPortLetter()
            {
                return PortNameToLetter(Name);
            }

            internal static ErrorCode PortNameToLetter(PortName name)
            {
                // Maps a name to its letter code: A to Reset, B to Faulted, C to Halted, D to
                // Stalled, the backplane to Overflow and anything else to Unset. LetterToPortName
                // is the inverse.
                if (name == PortName.EPortA)
                {
                    return ErrorCode.Reset;
                }
                if (name == PortName.EPortB)
                {
                    return ErrorCode.Faulted;
                }
                if (name == PortName.EPortC)
                {
                    return ErrorCode.Halted;
                }
                if (name == PortName.EPortD)
                {
                    return ErrorCode.Stalled;
                }
                if (name == PortName.EPortBackplane)
                {
                    return ErrorCode.Overflow;
                }
                return ErrorCode.Unset;
            }

            internal static PortKind PortTypeToKind(PortType type)
            {
                // PortTypeToKind and PortKindToType map the four used kinds one to one; every
                // other value falls back to unused.
                if (type == PortType.EEbus)
                {
                    return PortKind.Ebus;
                }
                if (type == PortType.EEthernet)
                {
                    return PortKind.Mii;
                }
                if (type == PortType.EBackplane)
                {
                    return PortKind.Backplane;
                }
                if (type == PortType.EHotConnect)
                {
                    return PortKind.HotConnect;
                }
                return PortKind.Unused;
            }

            internal static PortType PortKindToType(PortKind kind)
            {
                if (kind == PortKind.Ebus)
                {
                    return PortType.EEbus;
                }
                if (kind == PortKind.Mii)
                {
                    return PortType.EEthernet;
                }
                if (kind == PortKind.Backplane)
                {
                    return PortType.EBackplane;
                }
                if (kind == PortKind.HotConnect)
                {
                    return PortType.EHotConnect;
                }
                return PortType.EUnused;
            }

            internal static PortName LetterToPortName(ErrorCode letter)
            {
                PortName name = PortName.EPortUndef;
                if (letter == ErrorCode.Reset)
                {
                    name = PortName.EPortA;
                }
                else if (letter == ErrorCode.Faulted)
                {
                    name = PortName.EPortB;
                }
                else if (letter == ErrorCode.Halted)
                {
                    name = PortName.EPortC;
                }
                else if (letter == ErrorCode.Stalled)
                {
                    name = PortName.EPortD;
                }
                else if (letter == ErrorCode.Overflow)
                {
                    name = PortName.EPortBackplane;
                }
                return name;
            }

            public static string GetPortShortName(PortName name)
            {
                // A string-table short name, with a fallback for undefined names.
                switch (name)
                {
                    case PortName.EPortA:
                        return StringTable.PortNameA();
                    case PortName.EPortB:
                        return StringTable.PortNameB();
                    case PortName.EPortC:
                        return StringTable.PortNameC();
                    case PortName.EPortD:
                        return StringTable.PortNameD();
                    case PortName.EPortBackplane:
                        return StringTable.PortNameBackplane();
                    default:
                        return StringTable.PortNameUndefined();
                }
            }

            public static string GetPortShortNameNumber(PortName name)
            {
                switch (name)
                {
                    case PortName.EPortA:
                        return StringTable.GetString22();
                    case PortName.EPortB:
                        return StringTable.GetString52();
                    case PortName.EPortC:
                        return StringTable.PortNumberC();
                    case PortName.EPortD:
                        return StringTable.PortNumberD();
                    case PortName.EPortBackplane:
                        return StringTable.PortNameBackplane();
                    default:
                        return StringTable.PortNameUndefined();
                }
            }

            public static PortName ParseShortName(string name)
            {
                PortName portName = PortName.EPortUndef;
                // The inverse of GetPortShortName for A to D only; the backplane name and unknown
                // text give EPortUndef.
                if (name == StringTable.PortNameA())
                {
                    portName = PortName.EPortA;
                }
                else if (name == StringTable.PortNameB())
                {
                    portName = PortName.EPortB;
                }
                else if (name == StringTable.PortNameC())
                {
                    portName = PortName.EPortC;
                }
                else if (name == StringTable.PortNameD())
                {
                    portName = PortName.EPortD;
                }
                return portName;
            }

            internal static int IndexOfPort(SlavePort[] ports, SlavePort port)
            {
                // The position of a port among the A to D ports present, in that order, or -1 for
                // other names such as the backplane, or when no present port has the port's name.
                IEnumerable<SlavePort> orderedPorts = new List<PortName> { PortName.EPortA, PortName.EPortB, PortName.EPortC, PortName.EPortD }
                    .Select(name => ports.FirstOrDefault(p => p.Name == name));
                List<SlavePort> availablePorts = orderedPorts.Where(p => p != null).ToList();
                for (int k = 0; k < availablePorts.Count; k++)
                {
                    if (availablePorts[k].Name == port.Name)
                    {
                        return k;
                    }
                }
                return -1;
            }

            public static string GetPortEsiLabel(SyvoLioSlave slave, SlavePort port)
            {
                // The label comes from the ESI port info at the port's position. When there is no
                // entry at that position the short name is used, and ports outside A to D give
                // null.
                int idx = IndexOfPort(slave.Ports.ToArray(), port);
                if (idx == -1)
                {
                    return null;
                }
                List<SlaveInfo.PortInfo> portConnectors = slave.SlaveConfig.CurrentDeviceCategory.PortConnectors;
                if (portConnectors != null && portConnectors.Count > idx)
                {
                    return portConnectors[idx].GetLabel();
                }
                return GetPortShortName(port.Name);
            }

            public class Connector
            {
                public string Name { get; set; }
                public uint VendorId { get; set; }
            }

            public enum PortName : int
            {
                EPortUndef = -1,
                EPortA = 10,
                EPortB = 11,
                EPortC = 12,
                EPortD = 13,
                EPortBackplane = 187,
            }

            public enum PortType : int
            {
                EUnused = 0,
                EEbus = 1,
                EEthernet = 2,
                EBackplane = 3,
                EHotConnect = 4,
            }
        }

        /// <summary>
        /// Filled from ESI init command data in OnUpdateDependency; Requires and Cmd hold raw
        /// numbers cast to their enums.
        /// </summary>
        public class InitCmd : SyvoLioSlaveInitCmd
        {
            public ERequiresType Requires { get; set; }
            public ECommandType Cmd { get; set; }
            public uint? Adp { get; set; }
            public uint? Ado { get; set; }
            public uint Addr { get; set; }
            public uint DataLength { get; set; }
            public uint? Cnt { get; set; }
            public uint? Retries { get; set; }
            public uint? Timeout { get; set; }
        }

        /// <summary>
        /// OnUpdateDependency casts the raw command number to this type, so values outside 0 to 14
        /// are kept as unnamed enum values.
        /// </summary>
        public enum ECommandType : int
        {
            ENop = 0,
            EAprd = 1,
            EApwr = 2,
            EAprw = 3,
            EFprd = 4,
            EFpwr = 5,
            EFprw = 6,
            EBrd = 7,
            EBwr = 8,
            EBrw = 9,
            ELrd = 10,
            ELwr = 11,
            ELrw = 12,
            EArmw = 13,
            EFrmw = 14,
        }

        /// <summary>
        /// Flags held in Features. Init adds EMdp, EMdpAnyWithAny, EMdpSafetyParaMapping, EMailBox,
        /// EMailBoxState, EVoe, EBootstrap and EFoe, and OnUpdateDependency tests EDc, EMdp, ECoe,
        /// EEoe, ESoe and EAoe.
        /// </summary>
        public enum EFeature : int
        {
            EMdp = 0,
            EMdpAnyWithAny = 1,
            EMdpSafetyParaMapping = 2,
            EDc = 3,
            EDcWithOversampling = 4,
            EBootstrap = 5,
            EMailBox = 6,
            EMailBoxState = 7,
            EChangeProcessDataMode = 8,
            ECoe = 9,
            ECoeSdoInfo = 10,
            ECoeOfflineOd = 11,
            ECoePdoUpload = 12,
            ECoePdoAssign = 13,
            ECoeCompleteAccess = 14,
            ECoeDiagHistory = 15,
            EFoe = 16,
            EEoe = 17,
            ESoe = 18,
            ESoeOfflineOd = 19,
            EAoe = 20,
            EVoe = 21,
        }

        /// <summary>
        /// The same cast applies here, so values other than 0 to 2 keep their number.
        /// </summary>
        public enum ERequiresType : int
        {
            EUndefined = 0,
            EFrame = 1,
            ECycle = 2,
        }
    }
}
