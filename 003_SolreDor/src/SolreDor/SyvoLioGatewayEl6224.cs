/*
 * Builds the process-image contribution of one gateway slave and of the port children attached to
 * it in Tree. The first OnUpdateDependency call copies the ESI input PDOs, output PDOs and CoE
 * init commands into Settings and creates one child per ESI output PDO. OnRebuildProcessImage then
 * does one of two things: when the gateway is not activated, it emits those stored lists; when it
 * is activated, it rebuilds them from the ESI, adds missing per-port config commands, merges each
 * child's PDO entries and init-command data by port offset, and applies configured entry names.
 * ReadOdEntries and WriteOdEntries expose the activation flag and per-port device files as
 * object-dictionary entries through a cached list. The nested EsiConfigParser turns one port's XML
 * device description into PDO entries and a 20-byte port record stored in that port's init
 * command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using SolreDor.Xml.Esi;
using DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Each port child is a SyvoLioGatewayEl6224Slave in Tree whose TypeDataAsUint is its 1-based
    /// port number. That number drives every port-relative index computed in the rebuild and OD
    /// methods below.
    /// </summary>
    public class SyvoLioGatewayEl6224 : SyvoLioGateway
    {
        /// <summary>
        /// User settings kept apart from the ESI, so that the not-activated path of
        /// OnRebuildProcessImage can emit them exactly as stored.
        /// </summary>
        public class El6224Settings
        {
            /// <summary>
            /// When false, OnRebuildProcessImage passes Pdos and InitCmds through unchanged and
            /// leaves piData.Activated as it was. It is written through OD entry 1, sub-index 0.
            /// </summary>
            public bool Activated { get; set; }

            /// <summary>
            /// Starts as the ESI PDO list copied once by OnUpdateDependency, then changes through
            /// OnObjectChanged, which replaces or removes the first PDO with the same Index. Only
            /// the not-activated rebuild emits this list.
            /// </summary>
            public List<SyvoLioSlavePdo.Pdo> Pdos { get; set; }

            /// <summary>
            /// Selects the field a PdoEntryNames rename writes: CustomProcessVariableName when
            /// true, Name when false.
            /// </summary>
            public bool ChangeCompleteVariableName { get; set; }

            /// <summary>
            /// Maps keys formatted from PDO index, entry index and sub-index to new entry names. It
            /// is only applied during an activated rebuild, and only if the key format matches
            /// exactly.
            /// </summary>
            public Dictionary<string, string> PdoEntryNames { get; set; }

            /// <summary>
            /// ESI init commands copied once by OnUpdateDependency with EcInitCmd cleared; they are
            /// emitted only when the gateway is not activated.
            /// </summary>
            public List<SyvoLioSlaveCoe.InitCmd> InitCmds { get; set; }

            /// <summary>
            /// All three collections start empty, so callers and OnUpdateDependency can add to them
            /// without null checks.
            /// </summary>
            public El6224Settings()
            {
                Pdos = new List<SyvoLioSlavePdo.Pdo>();
                PdoEntryNames = new Dictionary<string, string>();
                InitCmds = new List<SyvoLioSlaveCoe.InitCmd>();
            }
        }

        /// <summary>
        /// Every method reads the settings through this property at call time, so assigning a new
        /// instance takes effect on the next rebuild or OD read.
        /// </summary>
        public El6224Settings Settings { get; set; }
        /// <summary>
        /// Cache of the list built by ReadOdEntries; null means it is rebuilt on the next read.
        /// WriteOdEntries and UpdateSettings reset it so that changed settings and child data
        /// appear in the view.
        /// </summary>
        private List<OdEntry> _odEntries;
        /// <summary>
        /// Guards the one-time copy of ESI defaults in OnUpdateDependency. Without it, every
        /// dependency update would append the ESI PDOs, the init commands and the port children
        /// again.
        /// </summary>
        private bool _esiDefaultsLoaded;

        /// <summary>
        /// Decides from vendor id and product code whether a slave gets this gateway. A null slave,
        /// a disabled gateway type, a vendor id other than 0x2 or a product code outside the listed
        /// set each yield false.
        /// </summary>
        public static bool IsSupportedGateway(SyvoLioSlave slave)
        {
            // check for invalid parameters
            if (InternalError.AssertArgument(slave != null, StringTable.GetString2180()))
            {
                // A true result from AssertArgument is treated as a failed check, so a null slave
                // ends the test before any of its members is read.
                return false;
            }
            // check if feature is supported
            if (!SolreDorDefaults.IsSupported(EGatewayType.EEl6224))
            {
                // nothing to do
                return false;
            }
            // The vendor id and one of the product codes below must both match; the product code
            // alone is not enough.
            if (slave.VendorId != 0x2)
            {
                return false;
            }
            if (slave.ProductCode == 0x18503052 ||
                slave.ProductCode == 0x18504052 ||
                slave.ProductCode == 0x18504052 ||
                slave.ProductCode == 0x18544052 ||
                slave.ProductCode == 0x64774B49)
            {
                return true;
            }
            return false;
        }

        #region Init

        /// <summary>
        /// Upper port bound: WriteOdEntries scans ports 1 to 8, and OnRebuildProcessImage keeps
        /// only the first eight indices of each port-mapping range (0x1A00–0x1A07 and
        /// 0x1600–0x1607).
        /// </summary>
        private int MaxPorts = 8;

        /// <summary>
        /// Only registers UI features and creates empty settings; ESI defaults and port children
        /// come later from OnUpdateDependency. EHideTree is the feature that ReadOdEntries and
        /// WriteOdEntries test before they handle ports through OD entries.
        /// </summary>
        internal SyvoLioGatewayEl6224(SyvoLioSlave slave)
            : base(slave)
        {
            // init ui features
            GatewayFeatures.Add(EGatewayFeature.EChildren);
            GatewayFeatures.Add(EGatewayFeature.EOdEntries);
            GatewayFeatures.Add(EGatewayFeature.EFixedPdos);
            GatewayFeatures.Add(EGatewayFeature.ERenamePdos);
            GatewayFeatures.Add(EGatewayFeature.EHideMdpSupport);
            GatewayFeatures.Add(EGatewayFeature.EOdActions);
            GatewayFeatures.Add(EGatewayFeature.ECustomView);
            GatewayFeatures.Add(EGatewayFeature.EHideTree);

            Settings = new El6224Settings();
        }

        #endregion Init

        #region Public methods

        public override string ToString()
        {
            return Name;
        }

        #endregion Public methods

        #region GatewayDevice

        /// <summary>
        /// The tree label comes from StringTable, whereas ToString returns the slave Name.
        /// </summary>
        public override string ToTreeName()
        {
            return StringTable.GetString2181();
        }

        public override bool GatewayIsActivated()
        {
            return Settings.Activated;
        }

        /// <summary>
        /// Runs the base update first. On the first call only, it copies ESI PDOs and init commands
        /// into Settings and then creates the port children.
        /// </summary>
        public override void OnUpdateDependency()
        {
            base.OnUpdateDependency();

            if (!_esiDefaultsLoaded)
            {
                // The flag is set before the copy, so if the copy stops part-way, the next call
                // does not start a second copy.
                _esiDefaultsLoaded = true;

                // add ESI information
                if (Slave.EsiSlave.Information.InputPdos.Count > 0)
                {
                    // FromEsi receives a null serialization info; each ESI input PDO becomes a
                    // SyvoLioSlavePdo with the output flag false.
                    foreach (var pdo in EcPdoBase.FromEsi((EcSerializationInfo)null, Slave.EsiSlave.Information.InputPdos))
                    {
                        var newPdo = SyvoLioSlavePdo.FromEcMaster(pdo, false);
                        // Clears PDOs from 0x1A00 up to 0x1A00 plus the current tree entry count.
                        // The port children are only added after these loops, so the count here is
                        // whatever Tree held before this call.
                        if (newPdo.Index >= 0x1A00 && newPdo.Index < 0x1A00 + Tree.Entries.Count)
                        {
                            // for ui: remove entries from pdos (slave mailbox gateway pdos have typed entries)
                            newPdo.PdoEntries.Clear();
                        }
                        Settings.Pdos.Add(newPdo);
                    }
                }
                if (Slave.EsiSlave.Information.OutputPdos.Count > 0)
                {
                    foreach (var pdo in EcPdoBase.FromEsi((EcSerializationInfo)null, Slave.EsiSlave.Information.OutputPdos))
                    {
                        // Output PDOs are treated the same way, with the 0x1600 base and the
                        // output flag set.
                        var newPdo = SyvoLioSlavePdo.FromEcMaster(pdo, true);
                        if (newPdo.Index >= 0x1600 && newPdo.Index < 0x1600 + Tree.Entries.Count)
                        {
                            // for ui: remove entries from pdos (slave mailbox gateway pdos have typed entries)
                            newPdo.PdoEntries.Clear();
                        }
                        Settings.Pdos.Add(newPdo);
                    }
                }
                // A slave whose ESI has no mailbox, no CoE section or no CoE init commands
                // contributes no init commands to Settings.
                if (Slave.EsiSlave.Information.Mailbox != null && Slave.EsiSlave.Information.Mailbox.Coe != null && Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands.Count > 0)
                {
                    foreach (EcEsiInfoCoeInitCommand initCmd in Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands)
                    {
                        SyvoLioSlaveCoe.InitCmd newInitCmd = SyvoLioSlaveCoe.CreateInitCmd(CoeConverter.Convert(initCmd));
                        // EcEsiInfoCoeInitCommand has no EcInitCmd => delete, SyvoLioSlaveCoe.InitCmd has no corresponding EsiInfo, otherwise ENI export will fail
                        newInitCmd.EcInitCmd = null;
                        // add
                        Settings.InitCmds.Add(newInitCmd);
                    }
                }

                // generate port children
                for (var i = 0; i < Slave.EsiSlave.Information.OutputPdos.Count; i++)
                {
                    // One child per ESI output PDO, numbered from 1; the number becomes the
                    // child's tree type data and therefore its port. Two output PDOs give ports 1
                    // and 2.
                    AddGatewayChild(i + 1);
                }
            }
        }

        /// <summary>
        /// Fills piData with this slave's PDOs and init commands. When not activated, the stored
        /// Settings lists are emitted as they are. When activated, a fresh list is rebuilt from the
        /// ESI on each call, completed with missing port commands, merged with child data and
        /// renamed; Settings.Pdos and Settings.InitCmds are not read on this path.
        /// </summary>
        public override void OnRebuildProcessImage(ProcessImageData piData, bool force)
        {
            // ESI defaults / unused skip
            if (!Settings.Activated)
            {
                // add default pdos and init commands
                piData.Pdos.AddRange(Settings.Pdos);
                // AddRange appends the same objects, so piData refers to the PDO and init-command
                // instances held in Settings.
                piData.InitCmds.AddRange(Settings.InitCmds);
                return;
            }
            else
            {
                // mark as activated
                piData.Activated = true;
            }
            // These local lists are rebuilt on every call, so merged child entries and renames
            // never accumulate across rebuilds.
            var pdos = new List<SyvoLioSlavePdo.Pdo>();
            var initCmds = new List<SyvoLioSlaveCoe.InitCmd>();

            // add ESI defaults
            if (Slave.EsiSlave.Information.InputPdos.Count > 0)
            {
                foreach (var pdo in EcPdoBase.FromEsi((EcSerializationInfo)null, Slave.EsiSlave.Information.InputPdos))
                {
                    var addPdo = SyvoLioSlavePdo.FromEcMaster(pdo, false);
                    // Keeps indices below 0x1A00 + MaxPorts or from 0x1AFF up. With MaxPorts 8:
                    // 0x1A03 stays, 0x1A10 is dropped and 0x1AFF stays; indices below 0x1A00 also
                    // pass.
                    if (addPdo.Index < 0x1A00 + MaxPorts || addPdo.Index >= 0x1AFF)
                    {
                        // skip mailbox pdos
                        // change for ui
                        if (addPdo.Index >= 0x1A00 && addPdo.Index < 0x1A00 + Tree.Entries.Count)
                        {
                            // for ui: remove entries from pdos (slave mailbox gateway pdos have typed entries)
                            addPdo.PdoEntries.Clear();
                        }
                        pdos.Add(addPdo);
                    }
                }
            }
            if (Slave.EsiSlave.Information.OutputPdos.Count > 0)
            {
                foreach (var pdo in EcPdoBase.FromEsi((EcSerializationInfo)null, Slave.EsiSlave.Information.OutputPdos))
                {
                    var addPdo = SyvoLioSlavePdo.FromEcMaster(pdo, true);
                    // The same window applies to outputs: 0x1608 to 0x16FE are dropped, and
                    // everything else is kept.
                    if (addPdo.Index < 0x1600 + MaxPorts || addPdo.Index >= 0x16FF)
                    {
                        // skip mailbox pdos
                        // change for ui
                        if (addPdo.Index >= 0x1600 && addPdo.Index < 0x1600 + Tree.Entries.Count)
                        {
                            // for ui: remove entries from pdos (slave mailbox gateway pdos have typed entries)
                            addPdo.PdoEntries.Clear();
                        }
                        pdos.Add(addPdo);
                    }
                }
            }

            // init commands
            if (Slave.EsiSlave.Information.Mailbox != null && Slave.EsiSlave.Information.Mailbox.Coe != null)
            {
                // add ESI init commands
                if (Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands.Count > 0)
                {
                    foreach (EcEsiInfoCoeInitCommand initCmd in Slave.EsiSlave.Information.Mailbox.Coe.CoEInitCommands)
                    {
                        SyvoLioSlaveCoe.InitCmd newInitCmd = SyvoLioSlaveCoe.CreateInitCmd(CoeConverter.Convert(initCmd));
                        // EcEsiInfoCoeInitCommand has no EcInitCmd => delete, SyvoLioSlaveCoe.InitCmd has no corresponding EsiInfo, otherwise ENI export will fail
                        newInitCmd.EcInitCmd = null;
                        // add
                        initCmds.Add(newInitCmd);
                    }
                }

                // add missing init commands
                for (var i = 0; i < Slave.EsiSlave.Information.OutputPdos.Count; i++)
                {
                    // Port numbers are 1-based. Port n expects its config command at 0x8000 + (n −
                    // 1) · 0x10, sub-index 1; for example, port 3 uses 0x8020.
                    var newIndex = (i + 1);
                    // An ESI command already at that index and sub-index takes precedence; only
                    // missing ones are created.
                    if (initCmds.FirstOrDefault(v => v.Index == 0x8000 + ((newIndex - 1) * 0x10) && v.SubIndex == 0x1) == null)
                    {
                        // Placeholder of 20 zero bytes, the size InitCmdSerializer writes, sent
                        // with complete access on the PreOp to SafeOp transition. A child's
                        // init-command data with sub-index 1 replaces these bytes in the merge
                        // below.
                        var newInitCmd = new SyvoLioSlaveCoe.InitCmd()
                        {
                            Index = (UInt32)(0x8000 + ((newIndex - 1) * 0x10)),
                            SubIndex = 0x01,
                            Transition = new List<SyvoLioSlaveInitCmd.ETransition>() { SyvoLioSlaveInitCmd.ETransition.PreOpToSafeOp },
                            Ccs = 0x01,
                            CompleteAccess = true,
                            Data = new byte[20]
                        };
                        initCmds.Add(newInitCmd);
                    }
                }
            }

            // add mailbox data
            foreach (var childEntry in Tree.SortedEntries)
            {
                // Tree entries that are not port children fail this cast and are skipped.
                var childDevice = childEntry.Src as SyvoLioGatewayEl6224Slave;
                if (childDevice != null)
                {
                    // Cleared on every rebuild; nothing in this method refills it.
                    childDevice.ProcessImagePdos.Clear();

                    // Tree type data holds the 1-based port number that AddGatewayChild assigned.
                    var childPort = childEntry.TypeDataAsUint;
                    // add pdos
                    foreach (var childPdo in childDevice.Pdos)
                    {
                        // Shifts the child PDO index by port − 1, so child PDO 0x1A00 on port 3
                        // maps to 0x1A02. If the rebuilt list has no PDO at that index, the
                        // child's entries are not added.
                        var childPdoMapIndex = CalculatePdoIndex(childPort, childPdo.Index);
                        var fromPdo = pdos.FirstOrDefault(v => v.Index == childPdoMapIndex);
                        // add entries to master pdo if valid
                        if (fromPdo != null)
                        {
                            foreach (var childPdoEntry in childPdo.PdoEntries)
                            {
                                // Entries are cloned and detached from their EcPdoEntryObject, so
                                // changes to the master PDO do not reach the child's own PDO list.
                                var newPdoEntry = childPdoEntry.Clone();
                                newPdoEntry.EcPdoEntryObject = null;
                                // The entry index moves by (port − 1) · 16, so 0x6000 on port 3
                                // becomes 0x6020. Index 0, which marks padding, stays 0.
                                newPdoEntry.Index = CalculatePdoEntryIndex(childPort, newPdoEntry.Index);
                                fromPdo.PdoEntries.Add(newPdoEntry);
                            }
                        }
                    }
                    // add init commands
                    foreach (var moduleCmd in childDevice.InitCmds)
                    {
                        // Each child command is matched against its port's config object at 0x8000
                        // + (port − 1) · 0x10, whatever the child command's own index; only the
                        // sub-index has to match.
                        var childPdoMapIndex = CalculatePdoIndex(childPort);
                        var fromInitCmd = initCmds.FirstOrDefault(v => v.Index == childPdoMapIndex &&
                            v.SubIndex == moduleCmd.SubIndex);
                        // The array reference is assigned, so the master command shares the
                        // child's byte array. A child command with no matching master command is
                        // ignored.
                        if (fromInitCmd != null)
                        {
                            // replace init command data with process image data
                            fromInitCmd.Data = moduleCmd.Data;
                        }
                    }
                }
            }

            // custom view
            foreach (var pdo in pdos)
            {
                foreach (var pdoEntry in pdo.PdoEntries)
                {
                    // Built like the keys stored in Settings.PdoEntryNames; if the formats differ,
                    // no rename applies and no error is raised.
                    var key = string.Format(StringTable.GetString2182(), pdo.Index, pdoEntry.Index, pdoEntry.Subindex);
                    if (Settings.PdoEntryNames.ContainsKey(key))
                    {
                        // change name if not changed in the original esi export
                        if (string.IsNullOrEmpty(pdoEntry.RootVarName) || pdoEntry.RootVarName.Equals(pdoEntry.Name))
                        {
                            if (Settings.ChangeCompleteVariableName)
                            {
                                pdoEntry.CustomProcessVariableName = Settings.PdoEntryNames[key];
                            }
                            else
                            {
                                pdoEntry.Name = Settings.PdoEntryNames[key];
                            }
                        }
                    }
                }
            }

            // add
            if (pdos.Count > 0)
            {
                // An empty list is not appended, yet piData.Activated stays true.
                piData.Pdos.AddRange(pdos);
            }
            if (initCmds.Count > 0)
            {
                piData.InitCmds.AddRange(initCmds);
            }
        }

        /// <summary>
        /// Applies UI PDO events to Settings.Pdos. The data layout is: [0] the PDO, [1] excluded
        /// indices or null, [2] entries or null, and [3] the output flag, which is read only for
        /// EPdoAdd; EPdoEdit keeps the PDO's own IsOutput.
        /// </summary>
        protected override void OnObjectChanged(EObjectType type, object[] data)
        {
            if (type == EObjectType.EPdoAdd || type == EObjectType.EPdoEdit)
            {
                var thePdo = (SyvoLioSlavePdo.Pdo)data[0];
                var excluded = (List<uint>)data[1];
                var entries = (List<SyvoLioSlavePdo.PdoEntry>)data[2];
                var isOutput = type == EObjectType.EPdoAdd ? (bool)data[3] : thePdo.IsOutput;

                // create clone, uses master ci not copy from ui settings!
                var cloned = thePdo.Clone();
                // Detaching EcPdoObject keeps the stored copy independent of the object it was
                // cloned from.
                cloned.EcPdoObject = null;
                cloned.IsOutput = isOutput;
                // set excluded
                if (excluded != null)
                {
                    // A null list keeps the cloned Excluded values; any non-null list, even an
                    // empty one, replaces them.
                    cloned.Excluded.Clear();
                    cloned.Excluded.AddRange(excluded);
                }
                // set entries
                if (entries != null)
                {
                    // Null keeps the cloned entries. Otherwise each given entry is cloned and
                    // detached, so later edits to the UI entries do not reach the stored PDO.
                    cloned.PdoEntries.Clear();
                    foreach (var pdoEntry in entries)
                    {
                        var newEntry = pdoEntry.Clone();
                        newEntry.EcPdoEntryObject = null;
                        cloned.PdoEntries.Add(newEntry);
                    }
                }
                // check if pdo already defined in default esi, add or overwrite data
                var matchedPdo = Settings.Pdos.FirstOrDefault(v => v.Index == cloned.Index);
                if (matchedPdo != null)
                {
                    // Replacing at the same position keeps the order in which the not-activated
                    // rebuild emits PDOs.
                    var matchedIndex = Settings.Pdos.IndexOf(matchedPdo);
                    Settings.Pdos[matchedIndex] = cloned;
                }
                else
                {
                    // just add
                    Settings.Pdos.Add(cloned);
                }
                // update gui
                ProcessImage.InvalidateControl();
            }

            if (type == EObjectType.EPdoRemove)
            {
                var thePdo = (SyvoLioSlavePdo.Pdo)data[0];
                // Only the first PDO with that index is removed; an unknown index changes neither
                // the settings nor the view.
                var matchedPdo = Settings.Pdos.FirstOrDefault(v => v.Index == thePdo.Index);
                if (matchedPdo != null)
                {
                    // remove
                    Settings.Pdos.Remove(matchedPdo);
                    // update gui
                    ProcessImage.InvalidateControl();
                }
            }

            if (type == EObjectType.EPdoChangeAssignment)
            {
                var thePdo = (SyvoLioSlavePdo.Pdo)data[0];
                // data[1] may be null; it is stored as it is in Sm of the first PDO with the same
                // index.
                uint? assign = (uint?)data[1];
                var matchedPdo = Settings.Pdos.FirstOrDefault(v => v.Index == thePdo.Index);
                if (matchedPdo != null)
                {
                    matchedPdo.Sm = assign;
                    ProcessImage.InvalidateControl();
                }
            }
        }

        /// <summary>
        /// Builds the OD view once and caches it. Entry 1 holds the activation choice. With
        /// EHideTree, each port child gets an entry at 0x8000 + (port − 1) · 0x10 whose six
        /// sub-entries are, in order, content, device id, vendor id, device name, a hidden value
        /// and file name. WriteOdEntries reads sub-entries 0 and 5 by position, so this order must
        /// be kept.
        /// </summary>
        public override List<OdEntry> ReadOdEntries()
        {
            if (_odEntries != null)
            {
                return _odEntries;
            }
            var aditionalDeviceInfos = new List<OdEntry>();

            // is activated
            var odEntry = new OdEntry()
            {
                Index = 1,
                Name = StringTable.Text439(),
                Visible = true
            };
            // Shows one of the two enum values below, chosen from Settings.Activated.
            // WriteOdEntries parses the value back as an unsigned number and treats 1 as
            // activated.
            odEntry.SubEntries.Add(new OdSubEntry()
            {
                Name = StringTable.GetString2183(),
                DataType = OdDataType.EInt,
                ReadOnly = false,
                Value = Settings.Activated ? StringTable.GetString52() : StringTable.GetString22(),
                Visible = true,
                EnumValues = new List<OdEnumEntry>
                {
                    new OdEnumEntry()
                    {
                       Name = StringTable.GetString2184(),
                       Value = StringTable.GetString22()
                    },
                    new OdEnumEntry()
                    {
                       Name = StringTable.GetString2185(),
                       Value = StringTable.GetString52()
                    }
                }
            });
            aditionalDeviceInfos.Add(odEntry);

            if (GatewayIsSupported(EGatewayFeature.EHideTree))
            {
                foreach (var childEntry in Tree.SortedEntries.ToList())
                {
                    var childDevice = childEntry.Src as SyvoLioGatewayEl6224Slave;
                    if (childDevice != null)
                    {
                        // get current OD settings
                        var childNumber = childEntry.TypeDataAsUint;
                        // Port 1 gives 0x8000 and port 2 gives 0x8010, the same as
                        // CalculatePdoIndex(port) and the port init-command index.
                        var childIndex16 = (0x8000 + ((childNumber - 1) * 0x10));
                        // create main sdo
                        var childEntryOd = new OdEntry()
                        {
                            Index = childIndex16,
                            Name = string.Format(StringTable.GetString2186(), childNumber),
                            Visible = true
                        };
                        // Marked read-only, yet WriteOdEntries reads sub-entry 0 of the written
                        // list as the file data in CSV text. The caller therefore supplies new
                        // content in this position.
                        childEntryOd.SubEntries.Add(new OdSubEntry()
                        {
                            Name = StringTable.GetString2187(),
                            DataType = OdDataType.EString,
                            ReadOnly = true,
                            Value = childDevice.Content != null ? StringTable.GetString2188() + childDevice.Content.Length : StringTable.GetString58(),
                            Visible = true
                        });
                        childEntryOd.SubEntries.Add(new OdSubEntry()
                        {
                            Name = StringTable.GetString2189(),
                            DataType = OdDataType.EUint,
                            ReadOnly = true,
                            Value = childDevice.DeviceId.ToString(),
                            Visible = true
                        });
                        childEntryOd.SubEntries.Add(new OdSubEntry()
                        {
                            Name = StringTable.GetString2190(),
                            DataType = OdDataType.EUint,
                            ReadOnly = true,
                            Value = childDevice.VendorId.ToString(),
                            Visible = true
                        });
                        childEntryOd.SubEntries.Add(new OdSubEntry()
                        {
                            Name = StringTable.GetString909(),
                            DataType = OdDataType.EString,
                            ReadOnly = true,
                            Value = childDevice.DeviceName ?? StringTable.GetString58(),
                            Visible = true
                        });
                        // Hidden entry that keeps the file name at sub-entry 5.
                        childEntryOd.SubEntries.Add(new OdSubEntry()
                        {
                            Name = StringTable.GetString2191(),
                            DataType = OdDataType.EUint,
                            ReadOnly = true,
                            Value = StringTable.GetString22(),
                            Visible = false
                        });
                        // The only editable port field. A changed value makes WriteOdEntries
                        // reload that port.
                        childEntryOd.SubEntries.Add(new OdSubEntry()
                        {
                            Name = StringTable.GetString2192(),
                            DataType = OdDataType.EString,
                            ReadOnly = false,
                            Value = childDevice.Filename ?? StringTable.GetString58(),
                            Visible = true
                        });
                        aditionalDeviceInfos.Add(childEntryOd);
                    }
                }
            }
            _odEntries = aditionalDeviceInfos;
            return _odEntries;
        }

        /// <summary>
        /// Stores the activation flag; the value must parse as UInt32, otherwise Parse throws, and
        /// only 1 activates. For ports 1 to MaxPorts that have a child, it loads a new device file
        /// when the file name changed. It then clears the OD cache and returns the result of
        /// UpdateGatewayDependencies.
        /// </summary>
        public override bool WriteOdEntries(List<OdEntry> entries,
            bool skipUpdateDependencies = false)
        {
            ////////////////////////////////////////////////////////////////////////////
            // set gateway settings
            Settings.Activated = UInt32.Parse(GetOdValue(entries, 1, 0, StringTable.GetString22())) == 1;

            ////////////////////////////////////////////////////////////////////////////
            // set port settings
            if (GatewayIsSupported(EGatewayFeature.EHideTree))
            {
                // index 1 - 8
                for (UInt32 childIndexUint = 0; childIndexUint < MaxPorts; childIndexUint++)
                {
                    // The loop counter is 0-based, while port numbers are 1-based.
                    var childNumber = childIndexUint + 1;
                    var childIndex = (0x8000 + ((childNumber - 1) * 0x10));
                    // get child
                    var childEntry = Tree.Entries.FirstOrDefault(v => v.TypeDataAsUint == childNumber);
                    // found child
                    if (childEntry != null)
                    {
                        var childDevice = childEntry.Src as SyvoLioGatewayEl6224Slave;
                        if (childDevice != null)
                        {
                            var dataCsv = GetOdValue(entries, childIndex, 0, StringTable.GetString58());
                            // Sub-entry 0 carries the file data as CSV text and sub-entry 5 the
                            // file name. An unchanged name skips all reparsing, even if the data
                            // text differs. A changed name resets every child field first, so a
                            // failed parse leaves the port empty rather than keeping the previous
                            // device.
                            var filenameCsv = GetOdValue(entries, childIndex, 5, StringTable.GetString58());

                            // filename changed?
                            if (!(childDevice.Filename ?? StringTable.GetString58()).Equals(filenameCsv))
                            {
                                // clear
                                childDevice.Content = null;
                                childDevice.DeviceId = 0;
                                childDevice.VendorId = 0;
                                childDevice.DeviceName = StringTable.GetString58();
                                childDevice.Filename = StringTable.GetString58();
                                childDevice.Pdos.Clear();
                                childDevice.InitCmds.Clear();

                                // no csv => nothing to parse
                                if (string.IsNullOrEmpty(dataCsv))
                                {
                                    // Empty data leaves the port cleared and invalidated.
                                    ProcessImage.InvalidateChild(childDevice);
                                    continue;
                                }

                                // parse content
                                var newContent = EcTypeConverter.ConvertStringToByteArray(dataCsv);
                                EcIoddFile childIodFile;
                                string optionalMessage;
                                // Parse reports failure through its return value. The error goes
                                // to the ENI engine together with the slave name and the parser
                                // message, and the port stays cleared without an InvalidateChild
                                // call.
                                if (!EcIoddFile.Parse(newContent, out childIodFile, out optionalMessage))
                                {
                                    Slave.Device.AppInstance.EniEngine.Notify(SolreDorCode.EErrParsingFileFailed, Slave.SlaveConfig.Info.Name, StringTable.GetString2193(), optionalMessage);
                                    continue;
                                }

                                // apply new content
                                childDevice.Content = newContent;
                                // Identity and file name are set only after a successful parse, so
                                // Filename always names the content that is stored.
                                childDevice.DeviceId = childIodFile.DeviceId;
                                childDevice.VendorId = childIodFile.VendorId;
                                childDevice.DeviceName = childIodFile.DeviceName;
                                childDevice.Filename = filenameCsv;

                                // add pdos
                                childDevice.Pdos.AddRange(childIodFile.Pdos);
                                // add init commands
                                childDevice.InitCmds.AddRange(childIodFile.InitCmds);
                            }
                            ProcessImage.InvalidateChild(childDevice);
                        }
                    }
                }
            }

            // clear ui cache
            _odEntries = null;

            // skipUpdateDependencies is passed through, and its result is the method's result.
            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        /// <summary>
        /// Offers one activation action bound to OD entry 1, sub-index 0, the field that
        /// ReadOdEntries builds and WriteOdEntries parses.
        /// </summary>
        public override OdAction[] GetOdActions()
        {
            var res = new List<OdAction>();
            res.Add(new OdAction()
            {
                Name = EGatewayAction.EActivate,
                OdIndex = 1,
                OdSubIndex = 0
            });
            return res.ToArray();
        }

        #endregion GatewayDevice

        #region Private methods

        /// <summary>
        /// Creates one port child and loads its catalog data. It registers the child in Children
        /// and in Tree with the port number as type data; Tree is what the rebuild and OD methods
        /// look up.
        /// </summary>
        private void AddGatewayChild(int childNumber)
        {
            // create new child
            var child = new SyvoLioGatewayEl6224Slave(this);
            child.Name = string.Format(StringTable.GetString2186(), childNumber);
            child.LoadCatalogData();
            Children.Add(child);
            ProcessImage.InvalidateChild(child);
            Tree.Add(this, child, (UInt32)childNumber);
        }

        /// <summary>
        /// For callers that change Settings directly: drops the OD cache and redraws before
        /// updating dependencies, as WriteOdEntries does at its end.
        /// </summary>
        public bool UpdateSettings(bool skipUpdateDependencies = false)
        {
            // clear ui cache
            _odEntries = null;
            ProcessImage.InvalidateControl();

            return UpdateGatewayDependencies(skipUpdateDependencies);
        }

        /// <summary>
        /// Port-relative PDO index: pdoIndex + (port − 1). Port 1 returns pdoIndex unchanged, so
        /// ports are expected to start at 1.
        /// </summary>
        private static UInt32 CalculatePdoIndex(uint childPort, uint pdoIndex)
        {
            return pdoIndex + (childPort - 1);
        }

        /// <summary>
        /// The entry object index shifts by 16 per port, so 0x7000 on port 2 becomes 0x7010. 0
        /// marks padding and is returned as 0.
        /// </summary>
        private static UInt32 CalculatePdoEntryIndex(uint childPort, uint pdoEntryIndex)
        {
            if (pdoEntryIndex == 0)
            {
                return 0;
            }
            else
            {
                return pdoEntryIndex + ((childPort - 1) * 16);
            }
        }

        /// <summary>
        /// Config object of a port: 0x8000 + (port − 1) · 0x10, for example 0x8070 for port 8.
        /// </summary>
        private static UInt32 CalculatePdoIndex(uint childPort)
        {
            return 0x8000 + ((childPort - 1) * 0x10);
        }

        #region Parser

        /// <summary>
        /// Serializes the startup data of a port init command
        /// </summary>
        private class InitCmdSerializer
        {
            /// <summary>
            /// Writes the fields little-endian in fixed order: index and address as 4 bytes each,
            /// then six single bytes (ccs, command, sub-index, flags, length, reserved), then
            /// count, offset and size as 2 bytes each. That makes 20 bytes in all.
            /// </summary>
            public byte[] Serialize(InitCmdData data)
            {
                using (var binaryWriter = new BinaryWriter(new MemoryStream()))
                {
                    binaryWriter.Write(data.GetIndex());
                    binaryWriter.Write(data.GetAddress());
                    binaryWriter.Write(data.GetCcs());
                    binaryWriter.Write(data.GetCommand());
                    binaryWriter.Write(data.GetSubIndex());
                    binaryWriter.Write(data.GetFlags());
                    binaryWriter.Write(data.GetLength());
                    binaryWriter.Write(data.GetReserved());
                    binaryWriter.Write(data.GetCount());
                    binaryWriter.Write(data.GetOffset());
                    binaryWriter.Write(data.GetSize());
                    if (binaryWriter.BaseStream.Length == 0L)
                    {
                        return null;
                    }
                    return ((MemoryStream)binaryWriter.BaseStream).ToArray();
                }
            }

            /// <summary>
            /// Holder for the fields of the 20-byte record; each getter and setter pair maps to one
            /// field and adds no checks.
            /// </summary>
            public class InitCmdData
            {
                private uint _index;
                private uint _address;
                private byte _ccs;
                private byte _command;
                private byte _subIndex;
                private byte _flags;
                private byte _length;
                private byte _reserved;
                private ushort _count;
                private ushort _offset;
                private ushort _size;

                public uint GetIndex() { return _index; }
                public void SetIndex(uint value) { _index = value; }

                public uint GetAddress() { return _address; }
                public void SetAddress(uint value) { _address = value; }

                public byte GetCcs() { return _ccs; }
                public void SetCcs(byte value) { _ccs = value; }

                public byte GetCommand() { return _command; }
                public void SetCommand(byte value) { _command = value; }

                public byte GetSubIndex() { return _subIndex; }
                public void SetSubIndex(byte value) { _subIndex = value; }

                public byte GetFlags() { return _flags; }
                public void SetFlags(byte value) { _flags = value; }

                public byte GetLength() { return _length; }
                public void SetLength(byte value) { _length = value; }

                public byte GetReserved() { return _reserved; }
                public void SetReserved(byte value) { _reserved = value; }

                public ushort GetCount() { return _count; }
                public void SetCount(ushort value) { _count = value; }

                public ushort GetOffset() { return _offset; }
                public void SetOffset(ushort value) { _offset = value; }

                public ushort GetSize() { return _size; }
                public void SetSize(ushort value) { _size = value; }
            }
        }

        /// <summary>
        /// Device description parser
        /// fills the port pdos and the port init commands
        /// </summary>
        internal class EsiConfigParser
        {
            /// <summary>
            /// The whole XML file. Reference, type and text lookups re-read it from the start, so
            /// ParseEsiXml must set it before any of them run.
            /// </summary>
            private byte[] _content;
            /// <summary>
            /// Filled from attributes of one element. VendorId and ProductCode are converted to
            /// numbers at the end of ParseEsiXml, so they must hold decimal text.
            /// </summary>
            public string DeviceType;
            public string VendorId;
            public string ProductCode;

            /// <summary>
            /// Entries of the collection being parsed, keyed by item sub-index. FinishPdo moves
            /// them into the PDO and clears the dictionary. A repeated sub-index makes
            /// Dictionary.Add throw.
            /// </summary>
            private readonly Dictionary<byte, PdoEntry2> _inputEntries = new Dictionary<byte, PdoEntry2>();
            private readonly Dictionary<byte, PdoEntry2> _outputEntries = new Dictionary<byte, PdoEntry2>();
            /// <summary>
            /// PDOs are found by Category equal to 0x1A00 or 0x1600 plus (port − 1). Nothing in
            /// this parser adds them, so a caller must add them first, or every entry is discarded.
            /// </summary>
            public List<Pdo2> inputPdos = new List<Pdo2>();
            public List<Pdo2> outputPdos = new List<Pdo2>();
            /// <summary>
            /// Must already hold the port's command at 0x8000 + (port − 1) · 16, sub-index 1, for
            /// UpdateInitCommandData to store the serialized bytes.
            /// </summary>
            public List<SyvoLioSlaveCoe.InitCmd> initCommands = new List<SyvoLioSlaveCoe.InitCmd>();

            /// <summary>
            /// Makes a single forward pass over the XML and collects revision, identity, protocol,
            /// the first input and first output collection, cycle time and length mode. It then
            /// encodes both lengths and writes the port init command. port is 1-based.
            /// </summary>
            public void ParseEsiXml(byte[] content, byte port)
            {
                // load file
                _content = content;

                // load xml data
                var reader = XmlReader.Create(new MemoryStream(_content));
                reader.MoveToContent();

                // These values apply when the document lacks the matching elements.
                byte revision = 0x00;
                byte cycleTime = 0x00;
                byte inputLength = 0x00;
                byte outputLength = 0x00;
                ushort protocol = 0x0003;
                byte lengthMode = 0x00;
                uint inCount = 0;
                uint outCount = 0;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName.Equals(StringTable.GetString2618()))
                        {
                            // Text "A.B" is packed as (A << 4) | B, so "1.1" gives 0x11. Text
                            // without a dot makes txt[1] throw.
                            var txt = reader.ReadString().Split(new char[] { '.' });
                            byte txt1 = Convert.ToByte(txt[0]);
                            byte txt2 = Convert.ToByte(txt[1]);
                            revision = (byte)((txt1 << 4) | txt2);
                        }

                        if (reader.LocalName.Equals(StringTable.GetString2619()))
                        {
                            var txt = reader.GetAttribute(StringTable.GetString2620());
                            VendorId = reader.GetAttribute(StringTable.GetString2621());
                            ProductCode = reader.GetAttribute(StringTable.GetString2622());
                            DeviceType = txt;
                        }

                        // Protocol stays 0x0003 unless this element carries a boolean attribute
                        // that parses as true, which sets it to 0x0023.
                        if (reader.LocalName.Equals(StringTable.GetString2623()) && EcXmlUtility.ParseBoolean(reader.GetAttribute(StringTable.GetString2624())))
                        {
                            protocol = 0x0023;
                        }

                        if (reader.LocalName.Equals(StringTable.GetString2625()))
                        {
                            // Only the first input collection is parsed; continue skips the
                            // remaining checks for every later one.
                            if (inCount > 0)
                            {
                                continue;
                            }
                            inCount++;
                            // The same value goes to ParseCollection as the PDO bit length and
                            // later to EncodeLength. Convert.ToByte limits it to 0–255 and throws
                            // outside that range.
                            inputLength = Convert.ToByte(reader.GetAttribute(StringTable.GetString2626()));
                            ParseCollection(reader, port, inputLength, true);
                        }

                        if (reader.LocalName.Equals(StringTable.GetString2640()))
                        {
                            if (outCount > 0)
                            {
                                continue;
                            }
                            outCount++;
                            outputLength = Convert.ToByte(reader.GetAttribute(StringTable.GetString2626()));
                            ParseCollection(reader, port, outputLength, false);
                        }

                        if (reader.LocalName.Equals(StringTable.GetString2641()))
                        {
                            byte timeBase = 0;
                            // Parsed with the invariant culture so that a decimal point works in
                            // any locale, then divided by 1000.
                            double cycle = Convert.ToDouble(reader.GetAttribute(StringTable.GetString2642()), CultureInfo.InvariantCulture);
                            cycle /= 1000d;
                            // Four ranges, each with its own offset and step; the result is
                            // (timeBase << 6) | count. For example, 10000 becomes 10.0, which lies
                            // in the second range: (10.0 − 6.4) / 0.4 = 9, timeBase 1, giving
                            // 0x49. 6.3 takes the first range and gives 63.
                            if (cycle >= 0d && cycle <= 6.3)
                            {
                                cycle /= 0.1;
                                cycleTime = Convert.ToByte(cycle);
                                timeBase = 0;
                            }
                            else if (cycle >= 6.3 && cycle <= 31.6)
                            {
                                cycle -= 6.4;
                                cycle /= 0.4;
                                cycleTime = Convert.ToByte(cycle);
                                timeBase = 1;
                            }
                            else if (cycle >= 32d && cycle <= 132.8)
                            {
                                cycle -= 32d;
                                cycle /= 1.6;
                                cycleTime = Convert.ToByte(cycle);
                                timeBase = 2;
                            }
                            else if (cycle >= 134.4 && cycle <= 537.6)
                            {
                                cycle -= 134.4;
                                cycle /= 6.4;
                                cycleTime = Convert.ToByte(cycle);
                                timeBase = 3;
                            }
                            // A value outside all four ranges keeps timeBase 0 and the previous
                            // cycleTime byte. Convert.ToByte rounds the double to the nearest
                            // integer.
                            cycleTime = (byte)((timeBase << 6) | cycleTime);
                            // Length mode becomes 1 when the attribute equals the given text;
                            // EncodeLength moves it into bit 6 of both lengths.
                            if (reader.GetAttribute(StringTable.GetString2643()) == StringTable.GetString264())
                            {
                                lengthMode = 1;
                            }
                        }
                    }
                }
                // Encoding happens after the pass, so the final length mode applies to both
                // lengths whichever element came first.
                inputLength = EncodeLength(inputLength, lengthMode);
                outputLength = EncodeLength(outputLength, lengthMode);
                // Decimal conversion: a missing attribute (null) converts to 0, and other
                // non-decimal text throws FormatException. The command byte is always 1.
                UpdateInitCommandData(Convert.ToUInt32(ProductCode), Convert.ToUInt32(VendorId), revision, 1, protocol, cycleTime, inputLength, outputLength, port);
            }

            /// <summary>
            /// Walks one collection subtree. Item lists found directly are parsed in place. A
            /// reference is resolved by scanning the whole document for the type collection with
            /// that id. name, dataType and bitLength are shared by ref, so an item without its own
            /// name or type inherits the values of the item before it.
            /// </summary>
            private void ParseCollection(XmlReader reader, byte port, uint collectionBitLength, bool isInput)
            {
                var dataType = string.Empty;
                var name = string.Empty;
                uint bitLength = 0;

                var collectionReader = reader.ReadSubtree();
                while (collectionReader.Read())
                {
                    if (collectionReader.LocalName.Equals(StringTable.GetString2627()))
                    {
                        // inputs take the length from the data type element, outputs from the value element
                        ParseDatatypes(collectionReader, port, isInput, isInput, true, ref name, ref dataType, ref bitLength);
                        // Each parsed item list is turned into the PDO immediately, which also
                        // empties the staging dictionary for the next list.
                        FinishPdo(port, collectionBitLength, isInput);
                    }
                    if (reader.LocalName.Equals(StringTable.GetString2635()))
                    {
                        // The id attribute of the reference selects which type collection is
                        // copied in.
                        var typeId = reader.GetAttribute(StringTable.GetString2636());
                        // A second reader over the same bytes searches the whole document, so
                        // referenced types may appear anywhere in it.
                        var documentReader = XmlReader.Create(new MemoryStream(_content));
                        documentReader.MoveToContent();
                        while (documentReader.Read())
                        {
                            if (documentReader.NodeType == XmlNodeType.Element && documentReader.LocalName.Equals(StringTable.GetString2637()))
                            {
                                var typeCollectionReader = documentReader.ReadSubtree();
                                while (typeCollectionReader.Read())
                                {
                                    if (typeCollectionReader.LocalName.Equals(StringTable.GetString2627()) && typeCollectionReader.GetAttribute(StringTable.GetString2638()) == typeId)
                                    {
                                        // Referenced types read lengths through the item reader
                                        // and do not follow nested references, so a chain of
                                        // references stops after one level.
                                        ParseDatatypes(typeCollectionReader, port, isInput, false, false, ref name, ref dataType, ref bitLength);
                                        FinishPdo(port, collectionBitLength, isInput);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// For each item element, reads the sub-index attribute, the type and length, an
            /// optional nested type reference and a name text id, then adds one entry through
            /// AddEntry.
            /// </summary>
            private void ParseDatatypes(XmlReader parentReader, byte port, bool isInput, bool lengthFromDatatype, bool resolveReferences,
                ref string name, ref string dataType, ref uint bitLength)
            {
                var dataReader = parentReader.ReadSubtree();
                while (dataReader.Read())
                {
                    if (dataReader.NodeType == XmlNodeType.Element && dataReader.LocalName.Equals(StringTable.GetString2628()))
                    {
                        // The sub-index must be numeric and fit in a byte; it keys the staging
                        // dictionary.
                        var subIndex = Convert.ToByte(dataReader.GetAttribute(StringTable.GetString2629()));
                        var itemReader = dataReader.ReadSubtree();
                        while (itemReader.Read())
                        {
                            if (itemReader.NodeType == XmlNodeType.Element)
                            {
                                if (itemReader.LocalName.Equals(StringTable.GetString2630()))
                                {
                                    dataType = itemReader.GetAttribute(StringTable.GetString2631());
                                    // A missing length attribute converts to 0, because
                                    // Convert.ToUInt32 of a null string returns 0.
                                    bitLength = Convert.ToUInt32((lengthFromDatatype ? dataReader : itemReader).GetAttribute(StringTable.GetString2626()));
                                    dataType = NormalizeDataType(dataType, ref bitLength);
                                }
                                if (resolveReferences && itemReader.LocalName.Equals(StringTable.GetString2635()))
                                {
                                    // A reference overrides type and length read earlier in the
                                    // same item; within an item, the element that comes later
                                    // wins.
                                    ResolveDataType(itemReader.GetAttribute(StringTable.GetString2636()), ref dataType, ref bitLength);
                                }
                                if (itemReader.LocalName.Equals(StringTable.GetString909()))
                                {
                                    // Names are text ids resolved against the document's text
                                    // elements; an unknown id yields LookupText's fallback text.
                                    name = LookupText(itemReader.GetAttribute(StringTable.GetString2639()));
                                }
                            }
                        }
                        // The entry is added even when the item had no type or name element, using
                        // the values left over from earlier items.
                        AddEntry(port, name, dataType, bitLength, subIndex, isInput);
                    }
                }
            }

            /// <summary>
            /// Scans the whole document. If several type collections share the id, the last one
            /// read wins; an id that is never found leaves dataType and bitLength unchanged.
            /// </summary>
            private void ResolveDataType(string typeId, ref string dataType, ref uint bitLength)
            {
                var documentReader = XmlReader.Create(new MemoryStream(_content));
                documentReader.MoveToContent();
                while (documentReader.Read())
                {
                    if (documentReader.NodeType == XmlNodeType.Element && documentReader.LocalName.Equals(StringTable.GetString2637()))
                    {
                        var typeCollectionReader = documentReader.ReadSubtree();
                        while (typeCollectionReader.Read())
                        {
                            if (typeCollectionReader.LocalName.Equals(StringTable.GetString2627()) && typeCollectionReader.GetAttribute(StringTable.GetString2638()) == typeId)
                            {
                                dataType = typeCollectionReader.GetAttribute(StringTable.GetString2631());
                                bitLength = Convert.ToUInt32(typeCollectionReader.GetAttribute(StringTable.GetString2626()));
                                dataType = NormalizeDataType(dataType, ref bitLength);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Renames three type names to the names the PDO model uses, and forces a 1-bit length
            /// for the third. Every other name passes through unchanged.
            /// </summary>
            private static string NormalizeDataType(string dataType, ref uint bitLength)
            {
                if (dataType == StringTable.GetString2632())
                {
                    dataType = StringTable.GetString145();
                }
                if (dataType == StringTable.GetString2633())
                {
                    dataType = StringTable.GetString153();
                }
                if (dataType == StringTable.GetString2634())
                {
                    dataType = StringTable.GetString120();
                    bitLength = 1;
                }
                return dataType;
            }

            /// <summary>
            /// Scans linearly from the start on each call; the first text element with a matching
            /// id supplies its value attribute.
            /// </summary>
            private string LookupText(string textId)
            {
                var reader = XmlReader.Create(new MemoryStream(_content));
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.LocalName.Equals(StringTable.GetString1832()) && reader.GetAttribute(StringTable.GetString2638()) == textId)
                    {
                        return reader.GetAttribute(StringTable.GetString2644());
                    }
                }
                return StringTable.GetString2645();
            }

            /// <summary>
            /// Builds the 20-byte port record and stores it in the port's config command. Mapping:
            /// product code → index, vendor id → address, revision → ccs, cycle time → sub-index,
            /// input length → length, output length → reserved, protocol → size. Count, offset and
            /// flags are 0.
            /// </summary>
            public void UpdateInitCommandData(uint productCode, uint vendorId, byte revision, byte command, ushort protocol, byte cycleTime, byte inputLength, byte outputLength, int port)
            {
                var serializer = new InitCmdSerializer();
                var data = new InitCmdSerializer.InitCmdData();
                data.SetIndex(productCode);
                data.SetAddress(vendorId);
                data.SetCount(0);
                data.SetOffset(0);
                data.SetFlags(0);
                data.SetCcs(revision);
                data.SetCommand(command);
                data.SetSize(protocol);
                data.SetSubIndex(cycleTime);
                data.SetLength(inputLength);
                data.SetReserved(outputLength);

                // port is 1-based, so port 2 looks for 0x8010, sub-index 1. If no command matches,
                // the record is not stored anywhere.
                var initCmd = initCommands.FirstOrDefault(v => v.Index == 0x8000 + ((port - 1) * 16) && v.SubIndex == 1);
                if (initCmd != null)
                {
                    initCmd.Data = serializer.Serialize(data);
                }
            }

            /// <summary>
            /// Stages one entry for the current collection. Offset holds the entry's bit length,
            /// and BitOffset holds the port's object index, 0x6000 or 0x7000 plus (port − 1) · 16.
            /// The entry is discarded when the port PDO is absent.
            /// </summary>
            private void AddEntry(int port, string name, string dataType, uint bitLength, byte subIndex, bool isInput)
            {
                var pdos = isInput ? inputPdos : outputPdos;
                var pdoIndex = (isInput ? 0x1A00 : 0x1600) + (port - 1);
                if (pdos.FirstOrDefault(v => v.Category == pdoIndex) != null)
                {
                    var entry = new PdoEntry2();
                    entry.Name = name;
                    entry.DataType = dataType;
                    entry.Offset = bitLength;
                    ((TypeDescriptor)entry).BitOffset = (uint)((isInput ? 0x6000 : 0x7000) + ((port - 1) * 16));
                    (isInput ? _inputEntries : _outputEntries).Add(subIndex, entry);
                }
            }

            /// <summary>
            /// Turns the staged entries into the PDO layout and clears them in every case, even
            /// when the PDO is missing. If any entry is wider than 1 bit and not a multiple of 8,
            /// the whole PDO is built from byte entries instead. Otherwise entries are compacted
            /// and placed by key with padding for gaps, then padded to bitLength, to a byte
            /// boundary and to a 16-bit boundary.
            /// </summary>
            private void FinishPdo(int port, uint bitLength, bool isInput)
            {
                var pdos = isInput ? inputPdos : outputPdos;
                var entries = isInput ? _inputEntries : _outputEntries;
                var pdoIndex = (isInput ? 0x1A00 : 0x1600) + (port - 1);
                uint offset = 0;
                uint subIndex = 1;
                var hasUnalignedEntries = false;

                var pdo = pdos.FirstOrDefault(v => v.Category == pdoIndex);
                if (pdo != null)
                {
                    pdo.IsFixed = false;
                    foreach (var entry in entries.OrderBy(v => v.Key))
                    {
                        // Widths of 1, 8, 16, 24 and so on count as aligned; a 4-bit entry, for
                        // example, switches the PDO to byte entries.
                        if (entry.Value.Offset != 1 && entry.Value.Offset % 8 != 0)
                        {
                            hasUnalignedEntries = true;
                        }
                    }
                    if (hasUnalignedEntries)
                    {
                        // This branch adds no trailing padding; the byte entries cover bitLength /
                        // 8 whole bytes.
                        AddByteEntries(pdo, bitLength, port, isInput);
                    }
                    else
                    {
                        // Sub-indices are renumbered 1, 2, 3 and so on in key order, whatever the
                        // item sub-indices were.
                        foreach (var entry in CompactEntries(entries).OrderBy(v => v.Key))
                        {
                            entry.Value.SubIndex = subIndex;
                            subIndex++;
                            // The key is compared with the running bit offset. A key ahead of it
                            // inserts padding for the difference; a key at or behind it adds none.
                            if (entry.Key > offset)
                            {
                                uint gap = entry.Key - offset;
                                AddPadding(pdo, gap);
                                offset += gap;
                            }
                            pdo.Entries.Add(entry.Value);
                            pdo.RecalculateLength();
                            offset += entry.Value.Offset;
                        }
                        // Example: bitLength 12 with 10 bits placed adds 2 bits of padding. Then
                        // 12 % 8 = 4 adds 4 more bits (aligned length 16), and 16 % 16 = 0 adds
                        // nothing. bitLength 24 gets 8 extra bits in the last step.
                        if (offset < bitLength)
                        {
                            AddPadding(pdo, bitLength - offset);
                        }
                        var alignedLength = bitLength;
                        if (bitLength % 8 != 0)
                        {
                            AddPadding(pdo, 8 - bitLength % 8);
                            alignedLength += 8 - bitLength % 8;
                        }
                        if (alignedLength % 16 != 0)
                        {
                            AddPadding(pdo, 16 - alignedLength % 16);
                        }
                    }
                }
                entries.Clear();
            }

            /// <summary>
            /// Groups neighbouring sub-byte entries that fit into one byte, then re-keys the groups
            /// by walking them in descending key order, with keys taken in dictionary enumeration
            /// order. Example: keys 1 (1 bit), 2 (1 bit) and 3 (8 bits) form the groups {1,2} and
            /// {3}. Group 3 gets key 0; then fillIndex becomes 3 − 1 = 2, so key 1 becomes 2 and
            /// key 2 becomes 3.
            /// </summary>
            private Dictionary<byte, PdoEntry2> CompactEntries(Dictionary<byte, PdoEntry2> entries)
            {
                var groups = new Dictionary<byte, Dictionary<byte, PdoEntry2>>();
                var result = new Dictionary<byte, PdoEntry2>();
                byte byteSize = 0;
                byte groupKey = 0xFF;
                var group = new Dictionary<byte, PdoEntry2>();
                var keys = entries.Keys.ToList();
                var values = entries.Values.ToList();

                // group bit entries that share one byte
                for (byte i = 0; i < keys.Count; i++)
                {
                    // 0xFF means no group is open, so the current entry opens one keyed by its own
                    // sub-index.
                    if (groupKey == 0xFF)
                    {
                        groupKey = keys[i];
                        group = new Dictionary<byte, PdoEntry2>();
                    }
                    byteSize += (byte)values[i].Offset;
                    // Closes the group at the last entry, at any entry of 8 bits or more, when the
                    // next entry would push the byte past 8 bits, or when the next entry is 8 bits
                    // or more. Short-circuiting keeps values[i + 1] from being read past the end.
                    if (i + 1 == keys.Count || values[i].Offset >= 8 || byteSize + values[i + 1].Offset > 8 || values[i + 1].Offset >= 8)
                    {
                        group.Add(keys[i], values[i]);
                        groups.Add(groupKey, group);
                        groupKey = 0xFF;
                        byteSize = 0;
                    }
                    else
                    {
                        group.Add(keys[i], values[i]);
                    }
                }

                byte fillIndex = 0;
                byte lastKey = 0;
                // fillIndex grows by the key distance between consecutive groups; within a group,
                // each entry keeps its distance from the group's first key.
                foreach (var item in groups.OrderByDescending(v => v.Key))
                {
                    if (lastKey > 0)
                    {
                        fillIndex += (byte)(lastKey - item.Key);
                    }
                    foreach (var entry in item.Value)
                    {
                        result.Add((byte)(fillIndex + (entry.Key - item.Key)), entry.Value);
                    }
                    lastKey = item.Key;
                }
                return result;
            }

            /// <summary>
            /// Gap filler with no name, no type, index 0 and sub-index 0, and a width of bitLength.
            /// CalculatePdoEntryIndex leaves index 0 unchanged when entries are mapped to a port.
            /// </summary>
            private void AddPadding(EcPdoBase pdo, uint bitLength)
            {
                var entry = new PdoEntry2();
                ((TypeDescriptor)entry).BitOffset = 0;
                entry.SubIndex = 0;
                entry.Offset = bitLength;
                ((TypeDescriptor)entry).Name = null;
                entry.DataType = null;
                pdo.Entries.Add(entry);
                pdo.RecalculateLength();
            }

            /// <summary>
            /// Replaces field entries with bitLength / 8 byte-wide entries, named with a running
            /// number and given sub-indices from 1. A remainder below 8 bits gets no entry;
            /// bitLength 20, for example, gives two entries.
            /// </summary>
            private void AddByteEntries(EcPdoBase pdo, uint bitLength, int port, bool isInput)
            {
                for (uint i = 0; i < bitLength / 8; i++)
                {
                    var entry = new PdoEntry2();
                    entry.Name = StringTable.GetString2646() + i.ToString() + StringTable.GetString77();
                    entry.DataType = StringTable.GetString152();
                    entry.Offset = 8;
                    entry.SubIndex = i + 1;
                    if (isInput)
                    {
                        ((TypeDescriptor)entry).BitOffset = (uint)(0x6000 + ((port - 1) * 16));
                    }
                    else
                    {
                        ((TypeDescriptor)entry).BitOffset = (uint)(0x7000 + ((port - 1) * 16));
                    }
                    pdo.Entries.Add(entry);
                    pdo.RecalculateLength();
                }
            }

            /// <summary>
            /// Lengths 1–16 become (mode &lt;&lt; 6) | length, so 2 with mode 1 gives 0x42. Longer
            /// lengths set bit 7 and store length / 8 − 1, so 32 with mode 0 gives 0x83 and 24 with
            /// mode 1 gives 0xC2. Zero stays 0 whatever the mode.
            /// </summary>
            private byte EncodeLength(byte length, byte mode)
            {
                if (length != 0 && length <= 16)
                {
                    length = (byte)((mode << 6) | length);
                }
                else if (length > 16)
                {
                    var tokenA = (byte)(length / 8 - 1);
                    length = (byte)(0x80 | (mode << 6));
                    length += tokenA;
                }
                return length;
            }
        }

        #endregion Parser

        #endregion Private methods
    }
}
