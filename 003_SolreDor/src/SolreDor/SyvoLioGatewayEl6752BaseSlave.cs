/*
 * Describes one DeviceNet slave under an EL6752 gateway and converts it to and from the generic
 * object-dictionary entries the gateway layer edits. ReadOdEntries flattens Settings and Startups
 * into one "Settings" entry plus one entry per startup slot, and caches that list. WriteOdEntries
 * parses the edited list back into Settings and a rebuilt Startups list, then clears the cache so
 * the next read rebuilds it. The static constructor fills a fixed table of module definitions.
 * CreateModules multiplies that table by the gateway's IO modes and both directions to build the
 * Modules list.
 */
using System.Collections.Generic;
using static SolreDor.SyvoLioGatewayDevice;

namespace SolreDor
{
    /// <summary>
    /// Slave model whose state lives in Settings, Startups and Modules; the object-dictionary view
    /// is only a derived, cached copy of that state.
    /// </summary>
    public class SyvoLioGatewayEl6752BaseSlave : SyvoLioGatewaySlave
    {
        #region Sub Classes

        /// <summary>
        /// Per-slave DeviceNet connection settings. The constructor gives non-zero defaults only to
        /// the MAC id, the three rates, state acknowledge and the acknowledge timeout and retry
        /// limit. Every other flag starts false and every other number starts at 0.
        /// </summary>
        public class El6752SlaveSettings
        {
#pragma warning disable 1591
            public ushort MacId { get; set; }
            public bool CheckVendorId { get; set; }
            public ushort VendorId { get; set; }
            public bool CheckDeviceType { get; set; }
            public ushort DeviceType { get; set; }
            public bool CheckProductCode { get; set; }
            public ushort ProductCode { get; set; }
            public bool CheckRevision { get; set; }
            public ushort Revision { get; set; }
            public bool PolledProduced { get; set; }
            public bool PolledConsumed { get; set; }
            public ushort PolledExpectedPacketRate { get; set; }
            public bool BitStrobedProduced { get; set; }
            public bool BitStrobedConsumed { get; set; }
            public ushort BitStrobedExpectedPacketRate { get; set; }
            public bool StateProduced { get; set; }
            public bool StateConsumed { get; set; }
            public bool StateUseCyclic { get; set; }
            public ushort StateSendRate { get; set; }
            public ushort StateInhibitTime { get; set; }
            public bool StateAcknowledge { get; set; }
            public ushort StateAcknowledgeTimeout { get; set; }
            public ushort StateAcknowledgeRetryLimit { get; set; }
            public ushort MaxStartups { get; set; }
            public bool CouplerState { get; set; }
#pragma warning restore 1591

            /// <summary>
            /// Constructor
            /// </summary>
            public El6752SlaveSettings()
            {
                // With MaxStartups left at its default of 0, ReadOdEntries creates no startup
                // entries and WriteOdEntries reads none back.
                MacId = 0x01;
                PolledExpectedPacketRate = 100;
                BitStrobedExpectedPacketRate = 100;
                StateSendRate = 100;
                StateAcknowledge = true;
                StateAcknowledgeTimeout = 16;
                StateAcknowledgeRetryLimit = 1;
            }
        }

        /// <summary>
        /// One startup value, addressed by class, instance and attribute ids. Each occupies one
        /// 0x2000-based entry in the object-dictionary view.
        /// </summary>
        public class El6752SlaveStartup
        {
#pragma warning disable 1591
            public ushort ClassId { get; set; }
            public ushort InstanceId { get; set; }
            public byte AttributeId { get; set; }
            /// <summary>
            /// Raw bytes. The OD view shows them as a hex string through EcTypeConverter and parses
            /// them back the same way.
            /// </summary>
            public byte[] Value { get; set; }
            public string Name { get; set; }
#pragma warning restore 1591
        }

        /// <summary>
        /// One IO module choice, produced by CreateModules from a module definition, an IO mode and
        /// a direction.
        /// </summary>
        public class El6752SlaveModule
        {
#pragma warning disable 1591
            /// <summary>
            /// Set by CreateModules to whatever parent it was given; the constructor passes the
            /// slave itself.
            /// </summary>
            public object Parent { get; set; }
            public uint Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Mode { get; set; }
            public bool IsInput { get; set; }
            public string DataType { get; set; }
            public uint BitSize { get; set; }
#pragma warning restore 1591
        }

        #endregion

        #region Static Variables

        /// <summary>
        /// Filled once by the static constructor before any instance exists or CreateModules runs,
        /// and only read after that.
        /// </summary>
        private static readonly ModuleDefinition[] ModuleEntries;

        #endregion

        #region Members

        /// <summary>
        /// Cache for ReadOdEntries. It is null until the first read and is set back to null by
        /// WriteOdEntries, so edits made directly on Settings or Startups stay out of view until
        /// the next write.
        /// </summary>
        private List<OdEntry> _odEntries;

        #endregion

        #region Properties

        /// <summary>
        /// Slave Settings
        /// </summary>
        public El6752SlaveSettings Settings { get; set; }

        /// <summary>
        /// Slave Startup Data
        /// </summary>
        public List<El6752SlaveStartup> Startups { get; set; }

        /// <summary>
        /// Slave IO Modules
        /// </summary>
        public List<El6752SlaveModule> Modules { get; set; }

        /// <summary>
        /// Slave Eds Content
        /// </summary>
        public EcEdsFile EdsContent { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gateway">Parent Gateway</param>
        protected SyvoLioGatewayEl6752BaseSlave(SyvoLioGatewayEl6752Base gateway) : base(gateway)
        {
            // Adds this slave type's flags to the inherited GatewayFeatures collection.
            GatewayFeatures.Add(EGatewayFeature.EChildren);
            GatewayFeatures.Add(EGatewayFeature.EAddressIsHidden);
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.ESettingsView);
            GatewayFeatures.Add(EGatewayFeature.EGeneralView);
            GatewayFeatures.Add(EGatewayFeature.EPdoView);
            GatewayFeatures.Add(EGatewayFeature.EVariablesView);

            Name = "DeviceNet";
            Settings = new El6752SlaveSettings();
            Startups = new List<El6752SlaveStartup>();
            Modules = new List<El6752SlaveModule>();
            // Fills Modules with the full IO-mode by direction by definition set right away, so
            // the list is complete from construction on.
            CreateModules(this, Modules);
        }

        #endregion

        #region To String

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }

        /// <inheritdoc />
        public override string ToTreeName()
        {
            // For example, UniqueId 3 with the default name gives "Slave M3 - DeviceNet".
            return "Slave M" + UniqueId + " - " + Name;
        }
        #endregion

        #region Project / Read / Write

        /// <inheritdoc />
        public override List<OdEntry> ReadOdEntries()
        {
            // Returns the same cached list instance, so a caller that edits the returned entries
            // is editing the cache.
            if (_odEntries != null)
            {
                return _odEntries;
            }

            // Several check flags, the MAC id and the timing values are shown only when the parent
            // gateway is an EL6752 base configured as DeviceNet master. For any other gateway they
            // are still added but hidden.
            var showAll = (Gateway is SyvoLioGatewayEl6752Base) && ((SyvoLioGatewayEl6752Base)Gateway).IsDeviceNetMaster;

            var odEntries = new List<OdEntry>();

            // Index 000001 is the decimal value 1.
            var od = new OdEntry { Index = 000001, Name = "Settings", Visible = true };
            // Sub-entries are added in a fixed order from 0 to 24. WriteOdEntries reads them back
            // by those same positions, so hidden entries must stay in the list, and any insertion
            // or reordering must be mirrored there.
            od.SubEntries.Add(new OdSubEntry { Name = "Mac Id", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.MacId.ToString(), MinValue = "0", MaxValue = "0x3f", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Check Vendor Id", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.CheckVendorId ? "1" : "0"), Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Vendor Id", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.VendorId.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Check Device Type", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.CheckDeviceType ? "1" : "0"), Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Device Type", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.DeviceType.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Check Product Code", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.CheckProductCode ? "1" : "0"), Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Product Code", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.ProductCode.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Check Revision", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.CheckRevision ? "1" : "0"), Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Revision", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.Revision.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Polled Produced", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.PolledProduced ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Polled Consumed", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.PolledConsumed ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Polled Expected Packet Rate", Unit = "ms", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.PolledExpectedPacketRate.ToString(), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Bit Strobed Produced", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.BitStrobedProduced ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Bit Strobed Consumed", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.BitStrobedConsumed ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "Bit Strobed Expected Packet Rate", Unit = "ms", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.BitStrobedExpectedPacketRate.ToString(), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "State Produced", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.StateProduced ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "State Consumed", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.StateConsumed ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = true });
            od.SubEntries.Add(new OdSubEntry { Name = "State Use Cyclic", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.StateUseCyclic ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "State Send Rate", Unit = "ms", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.StateSendRate.ToString(), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "State Inhibit Time", Unit = "ms", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.StateInhibitTime.ToString(), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "State Acknowledge", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.StateAcknowledge ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "State Acknowledge Timeout", Unit = "ms", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.StateAcknowledgeTimeout.ToString(), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "State Acknowledge Retry Limit", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.StateAcknowledgeRetryLimit.ToString(), MinValue = "0", MaxValue = "65535", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "Maximum Number Of Startup Values", DataType = OdDataType.EUint, ReadOnly = false, Value = Settings.MaxStartups.ToString(), MinValue = "0", MaxValue = "0xFF", Visible = showAll });
            od.SubEntries.Add(new OdSubEntry { Name = "DeviceNet Coupler", DataType = OdDataType.EBool, ReadOnly = false, Value = (Settings.CouplerState ? "1" : "0"), MinValue = "0", MaxValue = "65535", Visible = showAll });
            // Booleans are written as "1" or "0" strings, and WriteOdEntries treats only the value
            // 1 as true.
            odEntries.Add(od);

            // One entry per startup slot up to MaxStartups, regardless of how many startups
            // actually exist.
            for (uint i = 0; i < Settings.MaxStartups; i++)
            {
                // Slots beyond the end of Startups are shown as a blank startup whose ids are 0.
                // Startups beyond MaxStartups are not shown at all.
                var startup = (i < Startups.Count) ? Startups[(int)i] : new El6752SlaveStartup();
                // Indices run from 0x2000 and the names are 1-based. With MaxStartups = 3 the
                // entries are 0x2000, 0x2001 and 0x2002, named "Slave Startup 1" to "Slave Startup
                // 3".
                var startupEntry = new OdEntry { Index = 0x2000 + i, Name = $"Slave Startup {i + 1}", Visible = true };
                startupEntry.SubEntries.Add(new OdSubEntry { Name = "Class Id", DataType = OdDataType.EUint, ReadOnly = false, Value = startup.ClassId.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
                startupEntry.SubEntries.Add(new OdSubEntry { Name = "Instance Id", DataType = OdDataType.EUint, ReadOnly = false, Value = startup.InstanceId.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
                startupEntry.SubEntries.Add(new OdSubEntry { Name = "Attribute Id", DataType = OdDataType.EUint, ReadOnly = false, Value = startup.AttributeId.ToString(), MinValue = "0", MaxValue = "65535", Visible = true });
                // The startup's byte array becomes the hex text that WriteOdEntries turns back
                // into bytes.
                startupEntry.SubEntries.Add(new OdSubEntry { Name = "Value (HEX)", DataType = OdDataType.EString, ReadOnly = false, Value = EcTypeConverter.ConvertByteArrayToString(startup.Value), Visible = true });
                startupEntry.SubEntries.Add(new OdSubEntry { Name = "Name", DataType = OdDataType.EString, ReadOnly = false, Value = startup.Name, Visible = true });
                odEntries.Add(startupEntry);
            }

            // The list is cached only after it is fully built, so a partial list is never stored.
            _odEntries = odEntries;
            return _odEntries;
        }

        /// <inheritdoc />
        public override bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            // Reads sub-entries 0 to 24 of entry 1 in the order ReadOdEntries added them. Numeric
            // fields fall back to their current value when GetOdValue gets no value, while boolean
            // fields fall back to "0", which sets them false. Parse throws FormatException or
            // OverflowException on non-numeric text or on values outside the target type. Fields
            // assigned before the failing one keep their new values.
            Settings.MacId = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 0, Settings.MacId.ToString()));
            // A flag is true only when the parsed number equals 1, so "2" gives false.
            Settings.CheckVendorId = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 1, "0")) == 1;
            Settings.VendorId = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 2, Settings.VendorId.ToString()));
            Settings.CheckDeviceType = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 3, "0")) == 1;
            Settings.DeviceType = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 4, Settings.DeviceType.ToString()));
            Settings.CheckProductCode = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 5, "0")) == 1;
            Settings.ProductCode = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 6, Settings.ProductCode.ToString()));
            Settings.CheckRevision = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 7, "0")) == 1;
            Settings.Revision = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 8, Settings.Revision.ToString()));
            Settings.PolledProduced = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 9, "0")) == 1;
            Settings.PolledConsumed = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 10, "0")) == 1;
            Settings.PolledExpectedPacketRate = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 11, Settings.PolledExpectedPacketRate.ToString()));
            Settings.BitStrobedProduced = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 12, "0")) == 1;
            Settings.BitStrobedConsumed = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 13, "0")) == 1;
            Settings.BitStrobedExpectedPacketRate = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 14, Settings.BitStrobedExpectedPacketRate.ToString()));
            Settings.StateProduced = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 15, "0")) == 1;
            Settings.StateConsumed = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 16, "0")) == 1;
            Settings.StateUseCyclic = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 17, "0")) == 1;
            Settings.StateSendRate = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 18, Settings.StateSendRate.ToString()));
            Settings.StateInhibitTime = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 19, Settings.StateInhibitTime.ToString()));
            Settings.StateAcknowledge = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 20, "0")) == 1;
            Settings.StateAcknowledgeTimeout = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 21, Settings.StateAcknowledgeTimeout.ToString()));
            Settings.StateAcknowledgeRetryLimit = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 22, Settings.StateAcknowledgeRetryLimit.ToString()));
            // MaxStartups is assigned before the startup loop below, so the new count decides how
            // many 0x2000-based entries are read back.
            Settings.MaxStartups = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 23, Settings.MaxStartups.ToString()));
            Settings.CouplerState = uint.Parse(SyvoLioGateway.GetOdValue(entries, 000001, 24, "0")) == 1;

            // Startups is rebuilt from scratch. Any startup past the new MaxStartups is dropped,
            // and every slot up to it is created even when its entry is missing, using the default
            // ids of 0.
            Startups.Clear();
            for (var i = 0; i < Settings.MaxStartups; i++)
            {
                // Sub-entries 0 to 4 of entry 0x2000+i map to class id, instance id, attribute id,
                // hex value and name. The attribute id is parsed as a byte, so anything above 255
                // throws OverflowException. A missing value or name defaults to the text "00".
                var startup = new El6752SlaveStartup
                {
                    ClassId = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 0x2000 + (uint)i, 0, "0")),
                    InstanceId = ushort.Parse(SyvoLioGateway.GetOdValue(entries, 0x2000 + (uint)i, 1, "0")),
                    AttributeId = byte.Parse(SyvoLioGateway.GetOdValue(entries, 0x2000 + (uint)i, 2, "0")),
                    Value = EcTypeConverter.ConvertStringToByteArray(SyvoLioGateway.GetOdValue(entries, 0x2000 + (uint)i, 3, "00")),
                    Name = SyvoLioGateway.GetOdValue(entries, 0x2000 + (uint)i, 4, "00")
                };
                Startups.Add(startup);
            }

            // Clears the cache so the next ReadOdEntries reflects the new settings and startup
            // count.
            _odEntries = null;
            // The write result is whatever UpdateSlaveDependencies returns, with the caller's skip
            // flag passed through.
            return UpdateSlaveDependencies(skipUpdateDependencies);
        }

        /// <summary>
		/// Load all slave information from its catalog
		/// </summary>
		public void LoadCatalogData()
        {
        }

		#endregion

		#region Module Functions

		/// <summary>
		/// Runs once before the first instance is created or CreateModules is called, so
		/// ModuleEntries is never null when it is read.
		/// </summary>
		static SyvoLioGatewayEl6752BaseSlave()
        {
            // Eleven fixed definitions. Each id is below 0x1000, which lets CreateModules combine
            // it with a direction offset by bitwise OR without the two overlapping. Names repeat
            // across entries, but ids do not.
            var entries = new ModuleDefinition[11];

            var entry = new ModuleDefinition();
            entry.SetId(0x0101);
            entry.SetName("BYTE");
            entry.SetDescription("Byte");
            entry.SetDataType("BYTE");
            entry.SetBitSize(0x01);
            entries[0] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0208);
            entry.SetName("BYTE");
            entry.SetDescription("Byte");
            entry.SetDataType("BYTE");
            entry.SetBitSize(0x08);
            entries[1] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x020F);
            entry.SetName("WORD");
            entry.SetDescription("Word");
            entry.SetDataType("WORD");
            entry.SetBitSize(0x10);
            entries[2] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0220);
            entry.SetName("DWORD");
            entry.SetDescription("DWord");
            entry.SetDataType("DWORD");
            entry.SetBitSize(0x20);
            entries[3] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0240);
            entry.SetName("LWORD");
            entry.SetDescription("LWord");
            entry.SetDataType("LWORD");
            entry.SetBitSize(0x40);
            entries[4] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0008);
            entry.SetName("BYTE");
            entry.SetDescription("Byte");
            entry.SetDataType("BYTE");
            entry.SetBitSize(0x08);
            entries[5] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x000F);
            entry.SetName("WORD");
            entry.SetDescription("Word");
            entry.SetDataType("WORD");
            entry.SetBitSize(0x10);
            entries[6] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0020);
            entry.SetName("DWORD");
            entry.SetDescription("DWord");
            entry.SetDataType("DWORD");
            entry.SetBitSize(0x20);
            entries[7] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0040);
            entry.SetName("LWORD");
            entry.SetDescription("LWord");
            entry.SetDataType("LWORD");
            entry.SetBitSize(0x40);
            entries[8] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0320);
            entry.SetName("INT");
            entry.SetDescription("DWord");
            entry.SetDataType("INT");
            entry.SetBitSize(0x20);
            entries[9] = entry;

            entry = new ModuleDefinition();
            entry.SetId(0x0340);
            entry.SetName("LINT");
            entry.SetDescription("LWord");
            entry.SetDataType("LINT");
            entry.SetBitSize(0x40);
            entries[10] = entry;

            // The table is published only after every slot has been filled.
            ModuleEntries = entries;
        }

        /// <summary>
        /// Create Module Entries
        /// </summary>
        /// <param name="parent">Parent</param>
        /// <param name="modules">List to Create into</param>
        public static void CreateModules(object parent, List<El6752SlaveModule> modules)
        {
            // The caller's list is cleared first, so calling again replaces its contents rather
            // than appending to them. It ends with IoModes count × 2 × 11 modules.
            modules.Clear();
            // The outer loop is the mode and the inner loop is the direction, so modules are
            // grouped first by mode, then inputs before outputs, then in table order.
            foreach (var mode in SyvoLioGatewayEl6752Base.IoModes)
            {
                for (var dir = 0; dir < 2; dir++)
                {
                    // Direction 0 is input and direction 1 is output.
                    var isInput = (dir == 0);
                    // Every mode starts with offset 0x0000 for inputs or 0x1000 for outputs. Modes
                    // that are not one of the two strings below keep these offsets and so repeat
                    // the same ids; the Mode field is what tells those apart.
                    var oIdOffset = (uint)(isInput ? 0x0000 : 0x1000);
                    // Only exact matches of these two mode strings move to their own offset
                    // ranges: 0x2000/0x3000 and 0x4000/0x5000.
                    if (mode.Equals("IO: 1 * UINT + 1 * UINT"))
                    {
                        oIdOffset = (uint)(isInput ? 0x2000 : 0x3000);
                    }
                    if (mode.Equals("IO: 1 * UDINT + 1 * UDINT"))
                    {
                        oIdOffset = (uint)(isInput ? 0x4000 : 0x5000); }

                    foreach (var entry in ModuleEntries)
                    {
                        // The id is the offset ORed with the definition id. For example, the
                        // output side of "IO: 1 * UINT + 1 * UINT" with definition 0x0220 gives
                        // 0x3000 | 0x0220 = 0x3220, named "DWORD OUT" with description "DWord
                        // OUT".
                        var module = new El6752SlaveModule { Parent = parent, Id = (oIdOffset | entry.GetId()), Name = entry.GetName() + @" " + (isInput ? @"IN" : @"OUT"), Description = entry.GetDescription() + @" " + (isInput ? @"IN" : @"OUT"), IsInput = isInput, Mode = mode, DataType = entry.GetDataType(), BitSize = entry.GetBitSize() };
                        modules.Add(module);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Private record for one entry of the static module table. It is written only by the
        /// static constructor and read only by CreateModules.
        /// </summary>
        private class ModuleDefinition
        {
            private uint _id;
            private string _name;
            private string _description;
            private string _dataType;
            private uint _bitSize;

#pragma warning disable 1591
            public uint GetId()
            {
                return _id;
            }

            public void SetId(uint value)
            {
                _id = value;
            }

            public string GetName()
            {
                return _name;
            }

            public void SetName(string value)
            {
                _name = value;
            }

            public string GetDescription()
            {
                return _description;
            }

            public void SetDescription(string value)
            {
                _description = value;
            }

            public string GetDataType()
            {
                return _dataType;
            }

            public void SetDataType(string value)
            {
                _dataType = value;
            }

            public uint GetBitSize()
            {
                return _bitSize;
            }

            public void SetBitSize(uint value)
            {
                _bitSize = value;
            }
#pragma warning restore 1591
        }
    }
}
