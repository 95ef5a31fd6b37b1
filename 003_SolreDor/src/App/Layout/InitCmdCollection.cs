/*
 * Holds one slave's settings for building the network configuration and decides, per query, where
 * the data comes from. MatchesScope is the hub: it turns Source and the ESI slave's SettingsMode
 * into a scope. ActivePatches, AvailableEntries, ProfileEntries and EsiProfile use that scope to
 * choose between the ESI slave's implementation, its module settings and its own lists.
 * BuildSerializer caches a serializer built from the profile chosen at that moment, and
 * ResetSerializer drops it. Before the configuration is written, RemoveUnlockedPatches and the
 * Remove methods take init commands out of the CoE and SoE lists.
 */
using System;
using SolreDor;
using SolreDor.Xml.Esi;
using System.Collections.Generic;


namespace App.Layout
{
    /// <summary>
    /// Most members are getter/setter pairs over private fields; the ones that compute a result all
    /// read through SlaveConfiguration().EsiSlave(), so that link must be set before they are
    /// called.
    /// </summary>
    internal class InitCmdCollection
    {
        /// <summary>
        /// Shared by all instances; the constructor pre-increments it, so the first object gets
        /// InstanceId 1, the second 2, and so on.
        /// </summary>
        private static uint instanceCounter;
        /// <summary>
        /// Built lazily by BuildSerializer and cleared by ResetSerializer; null means the next
        /// BuildSerializer call creates a new one.
        /// </summary>
        private global::TwinCatCompatibility.EsiSerializer serializer;
        private global::App.Configuration.LayoutItem slaveConfiguration;
        private uint instanceId;
        private bool isInitialized;
        private PreviousPortInfo metadata;
        private bool isReadOnly;
        private SolreDor.SyvoLioSlaveSettings.SyncManagerModes syncManagerMode;
        private DcConfig viewModel;
        private bool isModified;
        private uint selectedIndex;
        private ToggleState validator;
        private bool isSaveEnabled;
        private uint version;
        private uint? selectedProfileId;
        private uint? defaultProfileId;
        private ModuleCollection loader;
        private readonly global::t.ProcessOptions processOptions = global::t.ProcessOptions.Pdos | global::t.ProcessOptions.InitCommands | global::t.ProcessOptions.ObjectDictionary;
        private List<SyvoLioSlavePatch.Entry> patchEntries;
        private string displayName;
        private List<CopyLinkEntry> pendingItems;
        private List<AliasVariableSource> records;
        /// <summary>
        /// Starts as SourceKind.Default (0) until Source is set; any other value makes MatchesScope
        /// use only the Local scope.
        /// </summary>
        private InitCmdCollection.SourceKind source;

        public InitCmdCollection(global::App.Configuration.LayoutItem slaveConfiguration)
        {
            this.SlaveConfiguration(slaveConfiguration);
            this.InstanceId(++InitCmdCollection.instanceCounter);

            //Defaults for a newly created slave:
            this.IsModified(true);
            this.Version(10u);
            this.IsReadOnly(true);
            this.DisplayName(global::App.Strings.StringTable.GetString254());
            this.PendingItems(new List<CopyLinkEntry>());
            this.Records(new List<AliasVariableSource>());
            this.Loader(new ModuleCollection(slaveConfiguration));
            this.Metadata(new PreviousPortInfo());
            // DcConfig receives this object while the constructor is still running, so
            // PatchEntries, set on the next line, is still null at that time.
            this.ViewModel(new DcConfig(this));

            this.PatchEntries(new List<SyvoLioSlavePatch.Entry>());
        }

        #region Station data

        private uint stationAddress;
        private bool isUnlocked;
        private ToggleState mailboxStateMode;
        private bool mailboxStateSupported;
        private uint mailboxPollingTime;
        private uint? outMailboxSize;
        private uint? inMailboxSize;

        ///<summary>Returns the station (configured) address of the slave.</summary>
        public uint a()
        {
            return stationAddress;
        }

        ///<summary>Sets the station (configured) address of the slave.</summary>
        public void A(uint value)
        {
            stationAddress = value;
        }

        ///<summary>Station address as a property, read and written like a() and A(uint).</summary>
        public uint Address
        {
            get { return stationAddress; }
            set { stationAddress = value; }
        }

        ///<summary>Set by the slave settings when they are locked (false) or unlocked (true).</summary>
        public void a(bool unlocked)
        {
            isUnlocked = unlocked;
        }

        ///<summary>Returns whether the slave settings may be changed.</summary>
        public bool IsUnlocked()
        {
            return isUnlocked;
        }

        ///<summary>The name of the slave, the same as the display name.</summary>
        public string L()
        {
            return DisplayName();
        }

        public string Name
        {
            get { return DisplayName(); }
            set { DisplayName(value); }
        }

        ///<summary>Sets how the mailbox state is read (On: by polling, Off: from the state field).</summary>
        public void A(ToggleState value)
        {
            mailboxStateMode = value;
        }

        ///<summary>Returns how the mailbox state is read (On: by polling, Off: from the state field).</summary>
        public ToggleState e()
        {
            return mailboxStateMode;
        }

        ///<summary>Sets whether the slave can report its mailbox state.</summary>
        public void b(bool value)
        {
            mailboxStateSupported = value;
        }

        ///<summary>Returns whether the slave can report its mailbox state.</summary>
        public bool B()
        {
            return mailboxStateSupported;
        }

        ///<summary>How the mailbox state is read as a number: 0 from the state field, 1 by polling.</summary>
        public int StateChange
        {
            get { return (int)mailboxStateMode; }
        }

        ///<summary>The slave can report its mailbox state.</summary>
        public bool SupportsStateChange
        {
            get { return mailboxStateSupported; }
        }

        ///<summary>The group the slave heads; its Length is the number of slaves in it.</summary>
        public DcConfig Chain
        {
            get { return ViewModel(); }
        }

        ///<summary>
        /// The input (transmit) PDOs of the slave as configured: the lists the PDO editor and the
        /// sync manager sizes work on.</summary>
        public List<global::Configuration.Pdo2> I()
        {
            return SlaveConfiguration().daz().GetInputPdos();
        }

        ///<summary>The output (receive) PDOs of the slave as configured.</summary>
        public List<global::Configuration.Pdo2> h()
        {
            return SlaveConfiguration().daz().GetOutputPdos();
        }

        ///<summary>
        /// True when the slave has no slots, so no module layout is made for it.</summary>
        public bool n()
        {
            return SlaveConfiguration().daz().aE() == null;
        }

        ///<summary>
        /// True when the vendor id is checked at start-up (EEPROM word 0x0008); on for a new slave,
        /// a configuration file may switch it off (SetMailboxExtRequest).</summary>
        public bool d()
        {
            return checkVendorId;
        }

        ///<summary>
        /// True when the slave can be driven with separate read and write commands instead of a
        /// combined one, as in-cycle copies need.</summary>
        public bool C()
        {
            return !SlaveConfiguration().daz().LrwEnabled;
        }

        ///<summary>Polling time of the mailbox state, used while e() is On.</summary>
        public uint f()
        {
            return mailboxPollingTime;
        }

        public void F(uint value)
        {
            mailboxPollingTime = value;
        }

        ///<summary>Size of the output mailbox replacing the ESI value, null to keep it.</summary>
        public uint? g()
        {
            return outMailboxSize;
        }

        public void g(uint? value)
        {
            outMailboxSize = value;
        }

        ///<summary>Size of the input mailbox replacing the ESI value, null to keep it.</summary>
        public uint? G()
        {
            return inMailboxSize;
        }

        public void G(uint? value)
        {
            inMailboxSize = value;
        }

        private bool checkVendorId = true;
        private EWatchdogState watchdogState;

        ///<summary>Sets whether the vendor id is checked at start-up, as a configuration file gives it.</summary>
        public void SetMailboxExtRequest(bool value)
        {
            checkVendorId = value;
        }

        ///<summary>Sets how the watchdog of the slave is enabled (EWatchdogState).</summary>
        public void SetWatchdog(EWatchdogState value)
        {
            watchdogState = value;
        }

        ///<summary>True when the PDO configuration is read back from the slave (CoE PDO upload).</summary>
        public bool IsRead()
        {
            SyvoLioInitDefinitions.CmdFilterHelper coe = this.SlaveConfiguration().EsiSlave().CoeDetails;
            return coe != null && coe.UploadPdos;
        }

        ///<summary>True when the PDO assignment or mapping is written to the slave at start-up (CoE PDO assign or config).</summary>
        public bool IsReadWrite()
        {
            SyvoLioInitDefinitions.CmdFilterHelper coe = this.SlaveConfiguration().EsiSlave().CoeDetails;
            return coe != null && (coe.AssignPdos || coe.MapPdos);
        }

        ///<summary>True when the settings were imported from a configuration file.</summary>
        public bool IsImported()
        {
            return this.Source() == SourceKind.Imported;
        }

        ///<summary>The modules of a modular slave, the same as Loader().</summary>
        public ModuleCollection SlotModuleList
        {
            get { return Loader(); }
        }

        ///<summary>True for a safety slave whose settings were imported (IsImported).</summary>
        public bool IsImportedSafetySlave
        {
            get { return IsImported(); }
        }

        ///<summary>The module assignment of a modular slave, the same as Loader().</summary>
        public ModuleCollection MdpSettings
        {
            get { return Loader(); }
        }

        ///<summary>The copy links of the slave, the same as PendingItems().</summary>
        public List<CopyLinkEntry> CopyLinks
        {
            get { return PendingItems(); }
        }

        ///<summary>The port of the previous slave the slave is connected to, the same as Metadata().</summary>
        public PreviousPortInfo BackupInformation
        {
            get { return Metadata(); }
        }

        #endregion

        #region Properties applied during creation of the ENI.

        ///<summary>Returns the slave configuration this object belongs to.</summary>
        public global::App.Configuration.LayoutItem SlaveConfiguration()
        {
            return this.slaveConfiguration;
        }
        ///<summary>Sets the slave configuration this object belongs to.</summary>
        public void SlaveConfiguration(global::App.Configuration.LayoutItem value)
        {
            this.slaveConfiguration = value;
        }

        ///<summary>Number assigned to this object on creation.</summary>
        public uint InstanceId()
        {
            return this.instanceId;
        }
        ///<summary>Sets the instance number.</summary>
        public void InstanceId(uint value)
        {
            this.instanceId = value;
        }

        ///<summary>Returns the initialized flag.</summary>
        public bool IsInitialized()
        {
            return this.isInitialized;
        }
        ///<summary>Sets the initialized flag.</summary>
        public void IsInitialized(bool value)
        {
            this.isInitialized = value;
        }

        ///<summary>Returns the metadata object.</summary>
        public PreviousPortInfo Metadata()
        {
            return this.metadata;
        }
        ///<summary>Sets the metadata object.</summary>
        protected void Metadata(PreviousPortInfo value)
        {
            this.metadata = value;
        }

        ///<summary>Returns the read-only flag.</summary>
        public bool IsReadOnly()
        {
            return this.isReadOnly;
        }
        ///<summary>Sets the read-only flag.</summary>
        public void IsReadOnly(bool value)
        {
            this.isReadOnly = value;
        }

        ///<summary>The mode that is used to configure the synchronisation manager settings.</summary>
        public SolreDor.SyvoLioSlaveSettings.SyncManagerModes SyncManagerMode()
        {
            return this.syncManagerMode;
        }
        ///<summary>Sets the mode that is used to configure the synchronisation manager settings.</summary>
        public void SyncManagerMode(SolreDor.SyvoLioSlaveSettings.SyncManagerModes value)
        {
            this.syncManagerMode = value;
        }

        ///<summary>Returns the view model.</summary>
        /// <summary>The group configuration of the slave (ViewModel).</summary>
        public DcConfig D()
        {
            return ViewModel();
        }

        public DcConfig ViewModel()
        {
            return this.viewModel;
        }
        ///<summary>Sets the view model.</summary>
        protected void ViewModel(DcConfig value)
        {
            this.viewModel = value;
        }

        ///<summary>Returns the modified flag.</summary>
        public bool IsModified()
        {
            return this.isModified;
        }
        ///<summary>Sets the modified flag.</summary>
        public void IsModified(bool value)
        {
            this.isModified = value;
        }

        ///<summary>Returns the selected index.</summary>
        public uint SelectedIndex()
        {
            return selectedIndex;
        }
        ///<summary>Sets the selected index.</summary>
        public void SelectedIndex(uint value)
        {
            selectedIndex = value;
        }

        ///<summary>Returns the validator.</summary>
        public ToggleState Validator()
        {
            return this.validator;
        }
        ///<summary>Sets the validator.</summary>
        public void Validator(ToggleState value)
        {
            this.validator = value;
        }

        ///<summary>Returns whether saving is enabled.</summary>
        public bool IsSaveEnabled()
        {
            return this.isSaveEnabled;
        }
        ///<summary>Enables or disables saving.</summary>
        public void IsSaveEnabled(bool value)
        {
            this.isSaveEnabled = value;
        }

        ///<summary>Returns the version.</summary>
        public uint Version()
        {
            return this.version;
        }
        ///<summary>Sets the version.</summary>
        public void Version(uint value)
        {
            this.version = value;
        }

        ///<summary>Returns the selected profile id, if any.</summary>
        public uint? SelectedProfileId()
        {
            return this.selectedProfileId;
        }
        ///<summary>Sets the selected profile id.</summary>
        public void SelectedProfileId(uint? value)
        {
            this.selectedProfileId = value;
        }

        /// <summary>
        /// Returns the default profile id, if any.
        /// </summary>
        public uint? DefaultProfileId()
        {
            return this.defaultProfileId;
        }
        ///<summary>Sets the default profile id.</summary>
        public void DefaultProfileId(uint? value)
        {
            this.defaultProfileId = value;
        }

        ///<summary>Returns the loader.</summary>
        public ModuleCollection Loader()
        {
            return this.loader;
        }
        ///<summary>The modules placed in the slots of the slave, the same as Loader().</summary>
        public ModuleCollection H()
        {
            return this.loader;
        }
        ///<summary>
        /// True when the module layout updates the given parts of the slave; every slave has the
        /// PDOs, the init commands and the object dictionary updated.</summary>
        public bool HasOption(global::t.ProcessOptions option)
        {
            return (this.processOptions & option) == option;
        }
        ///<summary>Sets the loader.</summary>
        protected void Loader(ModuleCollection value)
        {
            this.loader = value;
        }

        ///<summary>
        /// Gets the active patches.</summary>
        /// <returns>Returns <i>null</i> if they can not be evaluated.</returns>
        public List<global::Configuration.Pdo2> ActivePatches()
        {
            // Every branch below reads the ESI slave, so without one there is nothing to evaluate.
            if(this.SlaveConfiguration().EsiSlave() == null)
            {
                return null;
            }

            // A Custom or Imported source gives scope Local, so the implementation's patches win;
            // a Default source with nonzero SettingsMode also matches, since its scope has every
            // bit set.
            if( this.MatchesScope(ScopeFlags.Local))
            {
                // Null here means no result, not a fallback to the ESI slave's own list.
                if(this.SlaveConfiguration().EsiSlave().Implementation() == null)
                {
                    return null;
                }

                return this.SlaveConfiguration().EsiSlave().Implementation().ActivePatches();
            }

            // Module settings are used only when enabled and non-empty; for example,
            // UsesModuleSettings true with 0 patches falls through to EsiSlave().ActivePatches().
            if (this.SlaveConfiguration().EsiSlave().UsesModuleSettings() && this.SlaveConfiguration().EsiSlave().ModuleSettings().ActivePatches().Count > 0)
            {
                return (this.SlaveConfiguration().EsiSlave().ModuleSettings().ActivePatches());
            }

            return this.SlaveConfiguration().EsiSlave().ActivePatches();
        }
        
        ///<summary>
        /// Gets the available entries.</summary>
        /// <returns>Returns <i>null</i> if they can not be evaluated.</returns>
        public List<global::Configuration.Pdo2> AvailableEntries()
        {
            if (this.SlaveConfiguration().EsiSlave() == null)
            {
                return null;
            }

            // Same selection as ActivePatches: implementation when Local matches, then non-empty
            // module settings, then the ESI slave's own entries.
            if(this.MatchesScope(ScopeFlags.Local))
            {
                if (this.SlaveConfiguration().EsiSlave().Implementation() == null)
                {
                    return null;
                }

                return this.SlaveConfiguration().EsiSlave().Implementation().AvailableEntries();
            }

            if (this.SlaveConfiguration().EsiSlave().UsesModuleSettings() && this.SlaveConfiguration().EsiSlave().ModuleSettings().AvailableEntries().Count > 0)
            {
                return this.SlaveConfiguration().EsiSlave().ModuleSettings().AvailableEntries();
            }

            return this.SlaveConfiguration().EsiSlave().AvailableEntries();
        }

        ///<summary>This is the list of objects that should be patched during ENI creation</summary>
        public List<SyvoLioSlavePatch.Entry> PatchEntries()
        {
            return this.patchEntries;
        }
        ///<summary>Set the list of objects that should be patched</summary>
        private void PatchEntries(List<SyvoLioSlavePatch.Entry> value)
        {
            this.patchEntries = value;
        }

        ///<summary>
        /// Returns the CoE init commands of the slave.
        /// </summary>
        /// <returns>Returns <i>null</i> if they can not be evaluated.</returns>
        public List<global::SyvoLioInitDefinitions.CoeInitCommand> ProfileEntries()
        {
            // The CoE list sits under the mailbox, so a missing link anywhere on that path gives
            // null instead of an empty list.
            if (this.SlaveConfiguration().EsiSlave() == null || this.SlaveConfiguration().EsiSlave().Mailbox == null || this.SlaveConfiguration().EsiSlave().Mailbox.Coe == null)
            {
                return null;
            }

            // Tests Remote, not Local: a Custom or Imported source has only the Local bit and
            // fails here, getting the mailbox's CoE list; only a Default source with nonzero
            // SettingsMode reaches the implementation.
            if ( this.MatchesScope(ScopeFlags.Remote))
            {
                //Take the implementation
                if(this.SlaveConfiguration().EsiSlave().Implementation() == null)
                {
                    return null;
                }

                return this.SlaveConfiguration().EsiSlave().Implementation().ProfileEntries();
            }

            return this.SlaveConfiguration().EsiSlave().Mailbox.Coe.InitCommands();
        }

        ///<summary>
        ///Returns the SoE init commands of the slave.
        ///</summary>
        /// <returns>Returns <i>null</i> if they can not be evaluated.</returns>
        public List<global::Configuration.Options2> SupplementalItems()
        {
            // No scope check here; SoE commands always come from the mailbox.
            if (this.SlaveConfiguration().EsiSlave() == null || this.SlaveConfiguration().EsiSlave().Mailbox == null || this.SlaveConfiguration().EsiSlave().Mailbox.Soe == null)
            {
                return null;
            }
            // The SoE object is cast to EntryCollection to reach its InitCommands;
            // RemoveSupplementalItem uses the same cast on the same list.
            return ( (global::App.Configuration.EntryCollection)this.SlaveConfiguration().EsiSlave().Mailbox.Soe).InitCommands;
        }

        ///<summary>
        ///Returns the ESI profile of the slave.
        ///</summary>
        /// <returns>Returns <i>null</i> if the ESI profile can not be evaluated.</returns>
        internal SolreDor.Xml.Esi.EcEsiInfoProfile EsiProfile()
        {
            if(this.SlaveConfiguration().EsiSlave() == null)
            {
                return null;
            }

            // Tests Shared: as in ProfileEntries, a Custom or Imported source fails this test, so
            // the implementation's profile is used only for a Default source with nonzero
            // SettingsMode.
            if (this.MatchesScope(ScopeFlags.Shared))
            {
                if (this.SlaveConfiguration().EsiSlave().Implementation() == null)
                {
                    return null;
                }

                return this.SlaveConfiguration().EsiSlave().Implementation().EsiProfile();
            }
            //Take the profile from the loaded esi
            else
            {
                return this.SlaveConfiguration().B().FirstProfile;
            }
        }

        /// <summary>
        /// Returns the serializer for the ESI file, creating it on first use.
        /// </summary>
        internal global::TwinCatCompatibility.EsiSerializer BuildSerializer()
        {
            // Created once; later calls return the same instance even if the source or
            // implementation changed, until ResetSerializer sets the field back to null.
            if(serializer == null)
            {
                EcSerializationInfo esiSerializationInfo = new EcSerializationInfo()
                {
                    SlaveConfiguration = this.SlaveConfiguration(),
                    DeviceConfiguration = this.SlaveConfiguration().DeviceConfiguration(),
                    FileType = SolreDor.EcSerializationInfo.EFileType.EEsi,
                    CurrentXmlSource = this.SlaveConfiguration().A().B(),
                    LanguageTag = global::App.Strings.StringTable.Text611()
                };

                // EsiProfile() is evaluated now, so the serializer keeps the profile that
                // MatchesScope chose at this moment.
                serializer = global::TwinCatCompatibility.EsiSerializer.Create(esiSerializationInfo, EsiProfile());
                
            }

            return serializer;
        }

        /// <summary>The serializer of the slave's object dictionary (BuildSerializer).</summary>
        internal global::TwinCatCompatibility.EsiSerializer k()
        {
            return BuildSerializer();
        }

        ///<summary>Returns the display name</summary>
        public string DisplayName()
        {
            return displayName;
        }
        ///<summary>Sets the display name</summary>
        public void DisplayName(string value)
        {
            displayName = value;
        }

        ///<summary>The list of pending items.</summary>
        public List<CopyLinkEntry> PendingItems()
        {
            return pendingItems;
        }
        ///<summary>The copy links of the slave, the same list as PendingItems().</summary>
        public List<CopyLinkEntry> l()
        {
            return pendingItems;
        }
        ///<summary>The copy links of the slave, the same list as PendingItems().</summary>
        public List<CopyLinkEntry> ChannelInfos()
        {
            return pendingItems;
        }
        ///<summary>The station address of the slave as a 16-bit register value.</summary>
        public ushort GetAddress()
        {
            return (ushort)stationAddress;
        }
        ///<summary>Set the list of pending items</summary>
        private void PendingItems(List<CopyLinkEntry> value)
        {
            pendingItems = value;
        }

        ///<summary>List of records</summary>
        public List<AliasVariableSource> Records()
        {
            return this.records;
        }
        ///<summary>Set the list of records</summary>
        public void Records(List<AliasVariableSource> value)
        {
            this.records = value;
        }

        ///<summary>Getting the source of the settings</summary>
        public InitCmdCollection.SourceKind Source()
        {
            return this.source;
        }
        ///<summary>Setting the source of the settings</summary>
        public void Source(InitCmdCollection.SourceKind value)
        {
            this.source = value;
        }

        ///<summary>Returns true if the source is not the default one</summary>
        public bool HasCustomSource()
        {
            // Custom and Imported both count as custom sources.
            return (this.Source() != SourceKind.Default);
        }

        ///<summary>Returns true if no scope applies.</summary>
        public bool HasNoScope()
        {
            // True only when the source is Default and SettingsMode is 0; a custom source yields
            // Local, never None.
            return this.MatchesScope(ScopeFlags.None);
        }

        ///<summary>Determines if the settings apply to the given <paramref name="value"/>.</summary>
        public bool MatchesScope(ScopeFlags value)
        {
            // The scope is derived first, then compared against the requested flags.
            ScopeFlags scope;

            if (this.HasCustomSource())
            {
                scope = ScopeFlags.Local;
            }
            else
            {
                // With a Default source this reads the ESI slave's SettingsMode, so the ESI slave
                // must exist here; 0 disables every scope and any other value enables all of them.
                if(this.SlaveConfiguration().EsiSlave().SettingsMode() == 0)
                {
                    scope = ScopeFlags.None;
                }
                else
                {
                    // ~None sets all 32 bits, so every flag matches, including values not declared
                    // in ScopeFlags.
                    scope = ~ScopeFlags.None;
                }
            }

            // None is 0, and scope & 0 is always 0, so None needs this equality test instead of
            // the bit test below.
            if (value == ScopeFlags.None)
            {
                return (scope == ScopeFlags.None);
            }

            // Example: scope Local (1) and value Remote (2) give 1 & 2 = 0, so false; scope ~None
            // and value Shared (4) give 4, so true.
            return (scope & value) != 0;
        }
        #endregion

        #region Before ENI creation

        /// <summary>
        /// Returns the number of unconfigured CoE init commands removed from the mailbox list plus
        /// the number the implementation reports removing.
        /// </summary>
        public uint RemoveUnlockedPatches()
        {
            uint resultNumberOfRemovedObjectCtrls = 0;

            // This reads Mailbox.Coe directly, so the ESI slave must have a mailbox with CoE
            // before this is called.
            List<global::SyvoLioInitDefinitions.CoeInitCommand> resultOfUsedSlaveCtrlObjects = this.SlaveConfiguration().EsiSlave().Mailbox.Coe.InitCommands();

            //Remove entries that are not configured
            if (resultOfUsedSlaveCtrlObjects != null)
            {
                List<global::SyvoLioInitDefinitions.CoeInitCommand> listToDelete;

                // FindAll collects the matches into a separate list first, so removing items does
                // not alter the list being enumerated.
                listToDelete = resultOfUsedSlaveCtrlObjects.FindAll(item => !item.IsConfigured);
                foreach(global::SyvoLioInitDefinitions.CoeInitCommand itemToDelete in listToDelete)
                {
                    // Counted only when Remove reports success.
                    if (resultOfUsedSlaveCtrlObjects.Remove(itemToDelete))
                    {
                        resultNumberOfRemovedObjectCtrls++;
                    }
                }
            }

            // Without an implementation only the mailbox removals are counted.
            if(this.SlaveConfiguration().EsiSlave().Implementation() != null)
            {
                resultNumberOfRemovedObjectCtrls += this.SlaveConfiguration().EsiSlave().Implementation().RemoveUnlockedPatches();
            }
            

            return resultNumberOfRemovedObjectCtrls;
        }

        /// <summary>
        /// Routes by ImplementationIndex: uint.MaxValue sends the command to the mailbox's CoE
        /// list, any other value to the implementation; returns false if the item was not found or
        /// there is no implementation.
        /// </summary>
        public bool RemoveProfileEntry(global::SyvoLioInitDefinitions.CoeInitCommand value)
        {
            if (value.ImplementationIndex() == uint.MaxValue)
            {
                return this.SlaveConfiguration().EsiSlave().Mailbox.Coe.InitCommands().Remove(value);
            }
            else
            {
                // The && short-circuits, so RemoveProfileEntry is not called when the
                // implementation is null.
                return (this.SlaveConfiguration().EsiSlave().Implementation() != null && this.SlaveConfiguration().EsiSlave().Implementation().RemoveProfileEntry(value));
            }
        }

        public bool RemoveSupplementalItem(global::Configuration.Options2 value)
        {
            // Returns List.Remove's result, which is false if the item is not in the SoE list.
            return ((global::App.Configuration.EntryCollection)this.SlaveConfiguration().EsiSlave().Mailbox.Soe).InitCommands.Remove(value);
        }
        /// <summary>
        /// Call after anything that changes EsiProfile's result, so the next BuildSerializer builds
        /// with the new profile.
        /// </summary>
        internal void ResetSerializer()
        {
            this.serializer = null;
        }
        #endregion


        /// <summary>
        /// Bit flags, so MatchesScope can test one or more at once with &amp;; None is 0 and is
        /// handled by equality instead.
        /// </summary>
        [Flags]
        public enum ScopeFlags : uint
        {
            None,
            Local = 1 << 0,
            Remote = 1 << 1,
            Shared = 1 << 2,
        }
        /// <summary>
        /// Only Default leaves the scope to SettingsMode; Custom and Imported both give scope
        /// Local.
        /// </summary>
        public enum SourceKind
        {
            Default = 0,
            Custom = 1,
            Imported = 2
        }
        /// <summary>
        /// How the watchdog of the slave is enabled: not at all, by the station alias, or by the
        /// modular (MDP) slave it belongs to.
        /// </summary>
        public enum EWatchdogState
        {
            EDisabled,
            EEnabledByStationAlias,
            EEnabledByMdpSlave
        }
    }



}
