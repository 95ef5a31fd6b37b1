/*
 * Wraps the stored network description of one device in editable PDO, PDO entry, sync manager,
 * sync unit and FMMU objects, and writes edits back into that description. Create copies the sync
 * manager and FMMU data once, and Read must follow it to fill InputPdos, OutputPdos and SyncUnits;
 * those collections are snapshots that Add, Delete, Write and the move methods do not refresh.
 * Every PDO edit goes through the serialized Pdo2 object held in Pdo.EcPdoObject, informs each
 * gateway in Slave.Gateways around the change, and usually ends with
 * Slave.Device.UpdateDependencies. GetFmmuInfo and GetSmInfo decode little-endian byte payloads
 * into register settings.
 */
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using Slaves;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// PDO logic for EtherCAT slaves.
    /// </summary>
    public class SyvoLioSlavePdo
    {
        /// <summary>
        /// Gets the slave.
        /// </summary>
        public SyvoLioSlave Slave { get; private set; }

        /// <summary>
        /// Gets the PDOs.
        /// </summary>
        /// <value>
        /// The PDOs.
        /// </value>
        public ReadOnlyCollection<Pdo> Pdos
        {
            // Builds a new list on every access, inputs first and then outputs, so a position in
            // the result shifts whenever InputPdos grows; the returned collection does not follow
            // later replacement of either snapshot.
            get
            {
                var pdos = new List<Pdo>();
                pdos.AddRange(InputPdos);
                pdos.AddRange(OutputPdos);
                return pdos.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the input PDOs.
        /// </summary>
        /// <value>
        /// The input PDOs.
        /// </value>
        public ReadOnlyCollection<Pdo> InputPdos { get; set; }

        /// <summary>
        /// Gets the output PDOs.
        /// </summary>
        /// <value>
        /// The output PDOs.
        /// </value>
        public ReadOnlyCollection<Pdo> OutputPdos { get; set; }

        /// <summary>
        /// Gets the sync managers.
        /// </summary>
        /// <value>
        /// The sync managers.
        /// </value>
        public ReadOnlyCollection<SyncManager> SyncManagers { get; set; }

        /// <summary>
        /// Gets the sync units.
        /// </summary>
        /// <value>
        /// The sync units.
        /// </value>
        public ReadOnlyCollection<SyncUnit> SyncUnits { get; set; }

        /// <summary>
        /// Gets the FMMUs.
        /// </summary>
        /// <value>
        /// The FMMUs.
        /// </value>
        public ReadOnlyCollection<Fmmu> Fmmus { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioSlavePdo"/> class.
        /// </summary>
        /// <param name="slave">The slave.</param>
        private SyvoLioSlavePdo(SyvoLioSlave slave)
        {
            // Every collection starts empty so callers can enumerate them before Create or Read
            // fills them, without null checks.
            Slave = slave;
            InputPdos = new List<Pdo>().AsReadOnly();
            OutputPdos = new List<Pdo>().AsReadOnly();
            SyncManagers = new List<SyncManager>().AsReadOnly();
            SyncUnits = new List<SyncUnit>().AsReadOnly();
            Fmmus = new List<Fmmu>().AsReadOnly();
        }

        /// <summary>
        /// Creates the specified slave.
        /// </summary>
        /// <param name="slave">The slave.</param>
        /// <returns></returns>
        public static SyvoLioSlavePdo Create(SyvoLioSlave slave)
        {
            // The assertion helper returns true when its condition fails, so a null slave yields a
            // null result instead of an exception; callers of Create must handle null.
            if (Logger.InternalError.AssertArgument(slave != null, StringTable.Text678())) return null;

            // Only sync managers and FMMUs are filled here; InputPdos, OutputPdos and SyncUnits
            // stay empty until Read is called.
            var pdo = new SyvoLioSlavePdo(slave);

            // When Slave.SlaveConfig.daz().aB() is null, SyncManagers stays empty. Otherwise one
            // entry is added per item in source order, so an entry's position in SyncManagers
            // equals the item's position in that list; GetSyncManagersOfPdo and
            // EnableUsedSyncManager both depend on these positions matching.
            if (slave.SlaveConfig.daz().aB() != null)
            {
                var smList = new List<SyncManager>();
                foreach (CyclicTaskInfo sm in slave.SlaveConfig.daz().aB())
                {
                    // The numeric type read through the IDirectional cast is cast straight to
                    // ESyncManagerType, so the stored numbers must follow that enum's order: 0
                    // undefined, 1 and 2 mailbox, 3 outputs, 4 inputs.
                    var entry = new SyncManager
                    {
                        Type = (ESyncManagerType)((IDirectional)sm).Type,
                        DefaultSize = sm.DefaultSize,
                        MinSize = ((IDirectional)sm).MinSize,
                        MaxSize = ((IDirectional)sm).MaxSize,
                        Virtual = sm.VirtualFlag,
                        StartAddress = sm.StartAddress,
                    };

                    smList.Add(entry);
                }

                pdo.SyncManagers = smList.AsReadOnly();
            }

            // FMMU data is copied the same way; a null list leaves Fmmus empty.
            if (slave.SlaveConfig.daz().aa() != null)
            {
                var fmmuList = new List<Fmmu>();
                foreach (LayoutUtil fmmu in slave.SlaveConfig.daz().aa())
                {
                    // The raw type value is cast to EFmmuType, whose numbers run 0 undefined, 1
                    // outputs, 2 inputs, 3 mailbox state.
                    var entry = new Fmmu
                    {
                        Type = (EFmmuType)fmmu.A(),
                        Sm = fmmu.a(),
                        Su = fmmu.B(),
                    };

                    fmmuList.Add(entry);
                }

                pdo.Fmmus = fmmuList.AsReadOnly();
            }

            return pdo;
        }

        /// <summary>
        /// Reads the PDOs.
        /// </summary>
        public void Read()
        {
            // Inputs are always rebuilt from Slave.SlaveConfig.b().I() and outputs from b().h();
            // each call replaces both snapshots with new Pdo wrappers, so wrappers held from a
            // previous Read are no longer in InputPdos or OutputPdos, which matters for the
            // reference test in IsOutputPdo.
            InputPdos = ReadPdos(false);
            OutputPdos = ReadPdos(true);

            // Sync units are rebuilt only when the source list exists and its count differs from
            // SyncUnits; with an unchanged count the old SyncUnit objects are kept even if their
            // Content changed. After Create SyncUnits is empty, so the first Read with a non-empty
            // source list always builds it.
            if (Slave.SlaveConfig.daz().ab() != null && SyncUnits.Count != Slave.SlaveConfig.daz().ab().Count)
            {
                var syncList = new List<SyncUnit>();
                // Each item is cast to EntryRef, and the new SyncUnit keeps a reference to it in
                // EcSyncUnit rather than a copy.
                foreach (EntryRef syncItem in Slave.SlaveConfig.daz().ab())
                {
                    SyncUnit entry = new SyncUnit();
                    entry.EcSyncUnit = syncItem;
                    // IndexOf returns the first matching position, so Idx follows source order,
                    // and two equal items would share the first one's Idx; the search also makes
                    // the loop quadratic in the number of items.
                    entry.Idx = Slave.SlaveConfig.daz().ab().IndexOf(syncItem);
                    entry.Content = syncItem.get_Content();
                    syncList.Add(entry);
                }

                SyncUnits = syncList.AsReadOnly();
            }
        }

        /// <summary>
        /// Finds the PDO.
        /// </summary>
        /// <param name="pdoIndex">Index of the PDO.</param>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <returns></returns>
        public Pdo FindPdo(uint pdoIndex, bool isOutput)
        {
            // Returns the first PDO on the chosen side whose Index matches, or null; with
            // duplicate indexes only the first in list order is found.
            foreach (var pdo in isOutput ? OutputPdos : InputPdos)
            {
                if (pdo.Index == pdoIndex) return pdo;
            }
            return null;
        }

        /// <summary>
        /// Finds the PDO.
        /// </summary>
        /// <param name="ecPdo">The eco PDO.</param>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <returns></returns>
        internal Pdo FindPdo(EcPdoBase ecPdo, bool isOutput)
        {
            foreach (var pdo in isOutput ? OutputPdos : InputPdos)
            {
                // Matches by reference to the serialized object, not by value, so it only finds
                // wrappers built around that exact object, as ToEniPdo and Add set it.
                if ((object)pdo.EcPdo == (object)ecPdo) return pdo;
            }
            return null;
        }

        /// <summary>
        /// Finds the PDO entry.
        /// </summary>
        /// <param name="ecPdo">The eco PDO.</param>
        /// <param name="ecPdoEntry">The eco PDO entry.</param>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <returns></returns>
        internal PdoEntry FindPdoEntry(EcPdoBase ecPdo, TypeDescriptor ecPdoEntry, bool isOutput)
        {
            var pdo = FindPdo(ecPdo, isOutput);
            // An unknown PDO gives null before any entry is searched.
            if (pdo == null) return null;

            // First pass: the wrapper whose serialized entry is the very same object.
            foreach (var pdoEntry in pdo.PdoEntries)
            {
                if ((object)pdoEntry.EcPdoEntry == (object)ecPdoEntry) return pdoEntry;
            }

            // Fallback when no reference matches, such as for an entry wrapper whose
            // EcPdoEntryObject was null when Write created a new PdoEntry2 for it: compares Index
            // with Width() and Subindex with MaxSize(), the values ToEniPdo copies into those
            // properties. Example: Width() 0x6000 and MaxSize() 1 match a wrapper with Index
            // 0x6000 and Subindex 1; two null subindexes also count as equal.
            foreach (PdoEntry pdoEntry in pdo.PdoEntries)
            {
                if (pdoEntry.Index == ecPdoEntry.Width && pdoEntry.Subindex == ecPdoEntry.MaxSize) return pdoEntry;
            }

            return null;
        }

        /// <summary>
        /// Determines whether the PDO is posessed on output PDO side.
        /// </summary>
        /// <param name="pdo">Pdo.</param>
        /// <returns>
        /// 	<c>true</c> if [is output PDO] [the specified PDO]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOutputPdo(Pdo pdo)
        {
            // With a serialized object the direction comes from dnw(): Descending means output,
            // matching how Add builds a Pdo2 with Descending for outputs and Ascending for inputs.
            // Without one, the PDO counts as output only if this exact wrapper is in the
            // OutputPdos snapshot, so a wrapper from an earlier Read or an unattached clone is
            // treated as input.
            if (pdo.EcPdo != null) return (pdo.EcPdo.dnw() == SortOrder.Descending);

            foreach (Pdo opdo in OutputPdos)
            {
                if (opdo == pdo) return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the index of the sync managers of PDO.
        /// </summary>
        /// <param name="pdo">The PDO.</param>
        /// <returns></returns>
        public List<uint> GetSyncManagersOfPdo(Pdo pdo)
        {
            // The expected type follows the PDO's direction, so mailbox and undefined sync
            // managers are never returned.
            ESyncManagerType expectedManager = IsOutputPdo(pdo) ? ESyncManagerType.EOutputs : ESyncManagerType.EInputs;

            // smIdx counts every position in SyncManagers, including skipped and null ones, so the
            // returned numbers are positions in the source list. Example: types [EMboxOut,
            // EMboxIn, EOutputs, EInputs] give [2] for an output PDO and [3] for an input PDO; if
            // ExcludedSm contains 2, the output PDO gets an empty list.
            uint smIdx = 0;
            var pdoSm = new List<uint>();
            foreach (var sm in SyncManagers)
            {
                if (sm != null && sm.Type == expectedManager)
                {
                    // All() is true on an empty ExcludedSm, so a PDO without exclusions keeps
                    // every matching position; ExcludedSm must not be null here, or All throws.
                    if (pdo.ExcludedSm.All(excl => smIdx != excl))
                    {
                        pdoSm.Add(smIdx);
                    }
                }
                smIdx += 1;
            }
            return pdoSm;
        }

        /// <summary>
        /// Reads the PDOs.
        /// </summary>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        private ReadOnlyCollection<Pdo> ReadPdos(bool isOutput)
        {
            var pdoList = new List<Pdo>();

            // Reads the b() lists of the slave configuration, h() for outputs and I() for inputs;
            // a null list gives an empty collection rather than null.
            var ecPdos = isOutput ? Slave.SlaveConfig.b().h() : Slave.SlaveConfig.b().I();
            if (ecPdos == null) return pdoList.AsReadOnly();

            // Each item is cast to Pdo2 by the foreach, and the isOutput argument overrides the
            // direction ToEniPdo would otherwise take from dnw().
            foreach (Pdo2 ecPdo in ecPdos)
            {
                Pdo entry = ToEniPdo(ecPdo, isOutput);
                pdoList.Add(entry);
            }

            return pdoList.AsReadOnly();
        }

        /// <summary>
        /// Adds the specified pdo.
        /// </summary>
        /// <param name="pdo">The pdo.</param>
        /// <param name="excluded">The excluded.</param>
        /// <param name="pdoEntries">The pdo entries.</param>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <returns></returns>
        public bool Add(Pdo pdo, List<uint> excluded, List<PdoEntry> pdoEntries, bool isOutput, bool skipUpdateDependencies = false)
        {
            // check pdo
            var serializedPdoObject = new Pdo2(isOutput ? SortOrder.Descending : SortOrder.Ascending);
            // The Pdo2 built above is always new, even if pdo already had one, and its direction
            // is fixed at construction, which IsOutputPdo and ToEniPdo later read back. When
            // pdo.Sm has a value, daz().d is called with it and the result is attached only when
            // non-null; a number that yields null leaves nothing attached.
            if (pdo.Sm.HasValue)
            {
                var assignedManager = Slave.SlaveConfig.daz().d(pdo.Sm.Value);
                if (assignedManager != null) serializedPdoObject.a(assignedManager);
            }

            // Replacing EcPdoObject here lets Write, called at the end, find a non-null EcPdo; any
            // earlier serialized object of this wrapper is no longer referenced by it.
            pdo.EcPdoObject = serializedPdoObject;

            // The target list depends on the configuration: when b().N() is true or the slave
            // supports the MDP feature, the daz() lists are used (aC() outputs, ac() inputs),
            // otherwise the b() lists (h() outputs, I() inputs). Delete and ClearPdos apply the
            // same rule, so a PDO is removed from the list it was added to.
            var isMeoOrMdp = Slave.SlaveConfig.b().N() || Slave.IsSupported(SyvoLioSlave.EFeature.EMdp);
            var pdosOfSlot = isOutput ? Slave.SlaveConfig.daz().aC() : Slave.SlaveConfig.daz().ac();
            var pdosOfSlave = isOutput ? Slave.SlaveConfig.b().h() : Slave.SlaveConfig.b().I();
            var assignedPdos = isMeoOrMdp ? pdosOfSlot : pdosOfSlave;

            // The new object is appended at the end. Add itself does not look for a stored PDO
            // with the same Index; WritePdos does that before calling. InputPdos and OutputPdos
            // are not updated.
            assignedPdos.Add(pdo.EcPdo);

            var gateways = Slave.Gateways.Gateways;
            // Gateways hear about the addition before Write copies any field, so pdo.EcPdo holds
            // none of pdo's values yet; every gateway gets the same argument objects.
            foreach (var gateway in gateways)
            {
                gateway.NotifyObjectChanged(SyvoLioGateway.EObjectType.EPdoAdd, new object[] { pdo, excluded, pdoEntries, isOutput });
            }

            // Write copies the wrapper's fields and entries into the new object and sends its own
            // before and after edit notifications; because EcPdo is now set, its result is true
            // unless it throws.
            return Write(pdo, excluded, pdoEntries, skipUpdateDependencies);
        }

        /// <summary>
        /// Deletes the specified pdo.
        /// </summary>
        /// <param name="pdo">The pdo.</param>
        /// <returns></returns>
        public bool Delete(Pdo pdo)
        {
            // The direction comes from IsOutputPdo, so a wrapper without EcPdo that is not in the
            // OutputPdos snapshot is looked up among inputs.
            var pdosOfSlot = IsOutputPdo(pdo) ? Slave.SlaveConfig.daz().aC() : Slave.SlaveConfig.daz().ac();
            var pdosOfSlave = IsOutputPdo(pdo) ? Slave.SlaveConfig.b().h() : Slave.SlaveConfig.b().I();

            var isMeoOrMdp = Slave.SlaveConfig.b().N() || Slave.IsSupported(SyvoLioSlave.EFeature.EMdp);
            var pdoSet = isMeoOrMdp ? pdosOfSlot : pdosOfSlave;

            // Matches by H(), the value ToEniPdo stores as Index, and removes only the first
            // match; with duplicate indexes later ones remain. No match returns false with no
            // notification and no dependency update.
            Pdo2 ecPdo = pdoSet.FirstOrDefault(p => p.H() == pdo.Index);
            if (ecPdo == null)
            {
                return false;
            }

            // The wrapper stays in InputPdos or OutputPdos until the next Read.
            pdoSet.Remove(ecPdo);

            var gateways = Slave.Gateways.Gateways;
            foreach (var gateway in gateways)
            {
                // Notification comes after removal, so gateways see the stored list without the
                // PDO.
                gateway.NotifyObjectChanged(SyvoLioGateway.EObjectType.EPdoRemove, new object[] { pdo });
            }

            // Unlike Add, Write and ClearPdos, Delete has no option to skip the dependency update.
            Slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Writes the specified PDO.
        /// </summary>
        /// <param name="pdo">The PDO.</param>
        /// <param name="excluded">The excluded.</param>
        /// <param name="pdoEntries">The pdo entries.</param>
        /// <returns></returns>
        public bool Write(Pdo pdo, List<uint> excluded, List<PdoEntry> pdoEntries, bool skipUpdateDependencies = false)
        {
            // Nothing is notified or changed when the wrapper has no serialized object; Add always
            // sets one before calling.
            if (pdo.EcPdo == null) return false;

            var gateways = Slave.Gateways.Gateways;
            foreach (var gateway in gateways)
            {
                // EPdoBeforeEdit carries the new values before any field is touched, so gateways
                // can still read the old state from pdo.EcPdo.
                gateway.NotifyObjectChanged(SyvoLioGateway.EObjectType.EPdoBeforeEdit, new object[] { pdo, excluded, pdoEntries });
            }

            // The wrapper's values are copied field by field; the casts to EcPdoBase select the
            // base-class setter for those calls, so dropping a cast may bind to another overload
            // on Pdo2. Excluded, MdpGenerated, Oversampling and the slot flags of the wrapper are
            // not written from pdo; exclusions come only from the excluded argument.
            Pdo2 serializedPdo = pdo.EcPdo;

            ((EcPdoBase)serializedPdo).A(pdo.Fixed);
            ((EcPdoBase)serializedPdo).A(pdo.Mandatory);
            serializedPdo.a(pdo.Virtual);
            ((EcPdoBase)serializedPdo).A(pdo.Index);
            ((EcPdoBase)serializedPdo).A(pdo.Name);
            ((EcPdoBase)serializedPdo).A(pdo.Sm);
            serializedPdo.a(pdo.Su);
            serializedPdo.a(pdo.UserTag);

            // Exclusions are rewritten only when a list is passed and the stored exclusion list
            // exists; a null excluded keeps the stored ones, which MovePdoEntry relies on, and an
            // empty list clears them. Each number is wrapped in an ItemFlags through A, the value
            // ToEniPdo reads back into Pdo.Excluded.
            if ((excluded != null) && (serializedPdo.Excludes != null))
            {
                serializedPdo.Excludes.Clear();
                foreach (uint excl in excluded)
                {
                    var flag = new ItemFlags();
                    flag.A(excl);
                    serializedPdo.Excludes.Add(flag);
                }
            }

            // Entries are replaced as a whole: the stored list is cleared and refilled in
            // pdoEntries order, so the caller's order becomes the stored order. A null pdoEntries
            // leaves the stored entries untouched.
            if ((((EcPdoBase)serializedPdo).A() != null) && (pdoEntries != null))
            {
                ((EcPdoBase)serializedPdo).A().Clear();
                foreach (var entry in pdoEntries)
                {
                    // An entry that already wraps a serialized object reuses it, so FindPdoEntry's
                    // reference match keeps working; a wrapper without one gets a new PdoEntry2
                    // while its own EcPdoEntryObject stays null, leaving only the index and
                    // subindex match in FindPdoEntry.
                    var serializedPdoEntry = entry.EcPdoEntry ?? new PdoEntry2();

                    // The wrapper's Fixed, DependOnSlot and DependOnSlotGroup are not written
                    // back; a reused serialized entry keeps its own values for them.
                    serializedPdoEntry.a(entry.Name);
                    serializedPdoEntry.B(entry.CustomProcessVariableName);
                    ((TypeDescriptor)serializedPdoEntry).BitOffset(entry.Index);

                    // Special case for subindex 0: if MaxSize() still reports null and the wrapper
                    // says 0, it is stored as 0 only when a Datatype is set, otherwise it stays
                    // null. Example: Subindex 0 with no Datatype keeps a null subindex, the same
                    // with a Datatype gives 0. Every other value, null included, is written as it
                    // is.
                    if (serializedPdoEntry.MaxSize == null && entry.Subindex == 0u && entry.Subindex != null)
                    {
                        serializedPdoEntry.A(entry.Datatype == null ? null : entry.Subindex);
                    }
                    else
                    {
                        serializedPdoEntry.A(entry.Subindex);
                    }

                    serializedPdoEntry.a(entry.BitLen);
                    serializedPdoEntry.C(entry.Datatype);

                    ((TypeDescriptor)serializedPdoEntry).A((FilterKind)entry.SwapData);

                    // An empty comment is stored as null, so a round trip through ToEniPdo turns
                    // an empty string into null.
                    serializedPdoEntry.b(string.IsNullOrEmpty(entry.Comment) ? null : entry.Comment);
                    serializedPdoEntry.a(entry.EnabledForExport);
                    serializedPdoEntry.c(entry.RootVarName);
                    serializedPdoEntry.B(entry.IsInWatchlist);
                    serializedPdoEntry.D(entry.UserTag);

                    ((EcPdoBase)serializedPdo).A().Add(serializedPdoEntry);
                }

                // Runs only when the entry count differs from the wrapper's own PdoEntries.
                // Emptying the PDO sets the flag that ToEniPdo reads back as Virtual to true; a
                // change to a non-empty list resets a true flag to null. Example: 3 entries to 0
                // sets it, 0 to 2 resets it. This runs after pdo.Virtual was copied, so it wins
                // over that value.
                if (pdo.PdoEntries.Count != pdoEntries.Count)
                {
                    if (pdoEntries.Count == 0)
                    {
                        if (serializedPdo.C() == null || !(bool)serializedPdo.C()) serializedPdo.a((bool?)true);
                    }
                    else
                    {
                        if (serializedPdo.C() != null && (bool)serializedPdo.C()) serializedPdo.a((bool?)null);
                    }
                }
            }

            // Called once all fields and entries are set and before EnableUsedSyncManager, which
            // reads j() and c() from this same object.
            serializedPdo.L();
            // May enable the sync manager this PDO is assigned to, and then updates dependencies
            // on its own even when skipUpdateDependencies is true.
            EnableUsedSyncManager(serializedPdo);

            foreach (var gateway in gateways)
            {
                // EPdoEdit follows once the serialized object holds the new values, with the same
                // arguments as EPdoBeforeEdit.
                gateway.NotifyObjectChanged(SyvoLioGateway.EObjectType.EPdoEdit, new object[] { pdo, excluded, pdoEntries });
            }

            // Callers that set skipUpdateDependencies, directly or through Add, must run the
            // dependency update themselves.
            if(!skipUpdateDependencies) Slave.Device.UpdateDependencies();

            return true;
        }

        /// <summary>
        /// Write all PDOs of a slave. Gets list of PDOs to write and information about excluded sync managers and PDO entries.
        /// Existing PDOs will be removed, new PDOs will be added, and all the other PDOs on the list will be set as in pdoList
        /// </summary>
        /// <param name="pdoList">The list of all PDOs to write</param>
        /// <param name="pdoExcluded">List of excluded sync managers for given PDO</param>
        /// <param name="pdoEntries">List of all PDO entries for given PDO</param>
        /// <param name="isOutput">Is the PDO an output or input PDO</param>
        /// <returns>Returns boolean true if all PDOs have been written with success, false if there was an issue</returns>
        public bool WritePdos(List<Pdo> pdoList, Dictionary<Pdo, List<uint>> pdoExcluded, Dictionary<Pdo, List<PdoEntry>> pdoEntries, bool isOutput)
        {
            // Both lists keep pdoList order, which is the order in which new PDOs are appended and
            // existing ones edited.
            List<Pdo> pdosToWrite = pdoList.Where(p => p.EcPdo == null).ToList();      // PDOs without reference to the real PDOs will be added
            List<Pdo> pdosToChange = pdoList.Where(p => p.EcPdo != null).ToList();      // PDOs with reference to the real PDOs will be edited

            // Clear and remove old pdos
            foreach (var actPdo in isOutput ? OutputPdos : InputPdos)
            {
                // An existing PDO on this side is deleted when a PDO in pdosToWrite has its Index,
                // or when no PDO in pdoList has its Index; both tests also require p.IsOutput to
                // equal actPdo.IsOutput. The loop walks the InputPdos or OutputPdos snapshot,
                // which Delete never replaces, so deleting inside the loop does not disturb the
                // enumeration.
                if (pdosToWrite.Any(p => p.Index == actPdo.Index && p.IsOutput == actPdo.IsOutput) || !pdoList.Any(p => p.Index == actPdo.Index && p.IsOutput == actPdo.IsOutput))
                {
                    // A failed Delete ends the method at once; deletions already done stay in
                    // place, since nothing is rolled back.
                    if (!Delete(actPdo))
                    {
                        return false;
                    }
                }
            }

            // Update dependencies
            Slave.Device.VerifyUpdateDependencies(false);

            // Write PDOs
            foreach (var pdo in pdosToWrite)
            {
                // Checks the Pdos snapshot built from InputPdos and OutputPdos; a hit needs the
                // same Index with equal IsOutput flags, and it ends the method with false,
                // leaving earlier deletes and adds in place.
                if (Pdos.Any(p => p.Index == pdo.Index && p.IsOutput == pdo.IsOutput))       // PDO already there?
                {
                    return false;
                }

                // The dictionaries are keyed by the wrapper object, and Pdo does not override
                // Equals, so keys must be the same instances as in pdoList. A null dictionary or a
                // missing key passes null, and Write then leaves that part of the serialized
                // object as it is.
                List<uint> excl = null;
                if ((pdoExcluded != null) && pdoExcluded.ContainsKey(pdo))
                {
                    excl = pdoExcluded[pdo];
                }

                List<PdoEntry> entries = null;
                if ((pdoEntries != null) && pdoEntries.ContainsKey(pdo))
                {
                    entries = pdoEntries[pdo];
                }

                // Add runs with dependency updates on, so each added PDO triggers
                // UpdateDependencies inside Write.
                if(!Add(pdo, excl, entries, isOutput))
                {
                    return false;
                }
            }

            // Update dependencies
            Slave.Device.VerifyUpdateDependencies(false);

            // Edit the rest
            foreach (var pdo in pdosToChange)
            {
                // Same lookup of exclusions and entries as for new PDOs.
                List<uint> excl = null;
                if ((pdoExcluded != null) && pdoExcluded.ContainsKey(pdo))
                {
                    excl = pdoExcluded[pdo];
                }

                List<PdoEntry> entries = null;
                if ((pdoEntries != null) && pdoEntries.ContainsKey(pdo))
                {
                    entries = pdoEntries[pdo];
                }

                // Write fails only for a missing serialized object, which the split at the top
                // rules out for these wrappers.
                if(!Write(pdo, excl, entries))
                {
                    return false;
                }
            }

            // Update dependencies
            Slave.Device.VerifyUpdateDependencies(false);

            // True means every delete, add and edit returned true.
            return true;
        }

        /// <summary>
        /// Clears the PDOs.
        /// </summary>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        public void ClearPdos(bool isOutput, bool skipUpdateDependencies = false)
        {
            // Uses the same list choice as Add and Delete, so it empties exactly the list those
            // methods work on for this direction.
            var isMeoOrMdp = Slave.SlaveConfig.b().N() || Slave.IsSupported(SyvoLioSlave.EFeature.EMdp);

            var pdosOfSlot = isOutput ? Slave.SlaveConfig.daz().aC() : Slave.SlaveConfig.daz().ac();
            var pdosOfSlave = isOutput ? Slave.SlaveConfig.b().h() : Slave.SlaveConfig.b().I();

            var pdos = isMeoOrMdp ? pdosOfSlot : pdosOfSlave;

            // No gateway is notified, and InputPdos and OutputPdos keep the cleared PDOs until the
            // next Read.
            pdos.Clear();

            if (!skipUpdateDependencies) Slave.Device.UpdateDependencies();
        }

        /// <summary>
        /// Changes the assignment.
        /// </summary>
        /// <param name="pdo">The pdo.</param>
        /// <param name="syncManager">The sync manager.</param>
        /// <returns></returns>
        public bool ChangeAssignment(Pdo pdo, uint? syncManager, bool tryOnly = false)
        {
            // With tryOnly nothing changes and no gateway is notified; the result tells whether a
            // real call would change the assignment. Assigning returns false only when c() already
            // equals the number; unassigning returns true only when c() holds a value. Example:
            // with c() at 2, syncManager 2 gives false, 3 gives true and null gives true.
            if (tryOnly)
            {
                if (syncManager.HasValue)
                {
                    if ((pdo.EcPdo.c() != null) && (pdo.EcPdo.c() == syncManager.Value)) return false;
                    return true;
                }
                else
                {
                    if (pdo.EcPdo.c() != null) return true;
                }

                return false;
            }

            // Gateways are notified before the no-op checks below, so they also hear about calls
            // that end up changing nothing.
            var gateways = Slave.Gateways.Gateways;
            foreach (var gateway in gateways)
            {
                gateway.NotifyObjectChanged(SyvoLioGateway.EObjectType.EPdoChangeAssignment, new object[] { pdo, syncManager });
            }

            if (syncManager.HasValue)
            {
                // Already assigned to this number: true, with nothing written and no dependency
                // update.
                if ((pdo.EcPdo.c() != null) && (pdo.EcPdo.c() == syncManager.Value)) return true;

                // c() is the value ToEniPdo reads as Sm, and the setter used next is the one Write
                // uses for pdo.Sm. Only the serialized object changes; the wrapper's Sm keeps its
                // old value.
                bool isOutput = IsOutputPdo(pdo);
                ((EcPdoBase)pdo.EcPdo).A(syncManager);

                // Also change assignment of excluded
                foreach (var exclIdx in pdo.Excluded)
                {
                    // Each index in pdo.Excluded is looked up among same-direction PDOs in the
                    // current snapshot and unassigned; the literal false binds to the bool
                    // overload, which comes back here with a null number and notifies gateways for
                    // each one. Indexes with no PDO are skipped.
                    var target = (isOutput ? OutputPdos : InputPdos).FirstOrDefault(p => p.Index == exclIdx);
                    if (target == null) continue;
                    ChangeAssignment(target, false);
                }

                // One more dependency update after the PDO and its excluded PDOs changed; each
                // nested unassignment has already run its own.
                Slave.Device.UpdateDependencies();
                return true;
            }

            // Unassigning a PDO that has no assignment changes nothing and still returns true.
            if (pdo.EcPdo.c() == null) return true;

            ((EcPdoBase)pdo.EcPdo).A((uint?)null);
            Slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Changes the assignment.
        /// </summary>
        /// <param name="pdo">The pdo.</param>
        /// <param name="isAssigned">if set to <c>true</c> [is assigned].</param>
        /// <returns></returns>
        public bool ChangeAssignment(Pdo pdo, bool isAssigned, bool tryOnly = false)
        {
            // index stays null when isAssigned is false, so the call below unassigns.
            uint? index = null;
            if (isAssigned)
            {
                // Refuses to assign when the wrapper's Sm is set; Sm is read from the wrapper, not
                // from the serialized object, so it reflects the last Read or ToEniPdo.
                if (pdo.Sm != null) return false;

                bool isOutput = IsOutputPdo(pdo);
                List<CyclicTaskInfo> list = Slave.SlaveConfig.daz().aB();
                if (list == null) return false;

                // Takes the position returned by IDirectional.IndexOfType for the list and the
                // direction key, LogLevel.Warning for outputs and LogLevel.Fatal for inputs; -1
                // gives false. Example: a result of 3 assigns the PDO to 3.
                int i = IDirectional.IndexOfType(list, isOutput ? LogLevel.Warning : LogLevel.Fatal);
                if (i == -1) return false;

                index = (uint)i;
            }

            // tryOnly passes through, so with it the result only predicts the change.
            return ChangeAssignment(pdo, index, tryOnly);
        }

        /// <summary>
        /// Moves the PDOs.
        /// </summary>
        /// <param name="pdos">The pdos.</param>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        /// <returns></returns>
        public bool MovePdos(IEnumerable<Pdo> pdos, bool isOutput)
        {
            // Always works on the daz() lists, aC() for outputs and ac() for inputs, whichever
            // list Add would choose.
            var pdoList = isOutput ? Slave.SlaveConfig.daz().aC() : Slave.SlaveConfig.daz().ac();

            // newOrder follows the order of pdos, matched by H(); wrappers with no stored PDO are
            // skipped, and for each index only the first stored PDO is taken.
            var newOrder = new List<Pdo2>();
            foreach (var pdo in pdos)
            {
                var ecPd = pdoList.FirstOrDefault(p => p.H() == pdo.Index);
                if (ecPd != null) newOrder.Add(ecPd);
            }

            // The stored list is replaced by newOrder, so stored PDOs not named in pdos are
            // dropped. Example: stored [A, B, C] with pdos [C, A] leaves [C, A]; an index given
            // twice adds the same object twice.
            pdoList.Clear();
            pdoList.AddRange(newOrder);

            Slave.SlaveConfig.d();
            Slave.Device.UpdateDependencies();

            // Always true, even when nothing matched and the list ended up empty.
            return true;
        }

        /// <summary>
        /// Moves the pdo.
        /// </summary>
        /// <param name="pdo">The pdo.</param>
        /// <param name="step">The step.</param>
        /// <param name="tryOnly">if set to <c>true</c> [try only].</param>
        /// <returns></returns>
        public bool MovePdo(Pdo pdo, int step, bool tryOnly = false)
        {
            bool isOutput = IsOutputPdo(pdo);

            // The item to move is the serialized object pdo.EcPdo in the daz() list of the PDO's
            // direction.
            var pdoList = isOutput ? Slave.SlaveConfig.daz().aC() : Slave.SlaveConfig.daz().ac();

            // Returns false at once when MoveItem refuses, in both modes.
            if (!MoveItem(pdoList, pdo.EcPdo, step, tryOnly)) return false;

            // With tryOnly neither SlaveConfig.d() nor the dependency update runs.
            if (!tryOnly)
            {
                Slave.SlaveConfig.d();
                Slave.Device.UpdateDependencies();
            }

            return true;
        }

        /// <summary>
        /// Moves the pdo entry.
        /// </summary>
        /// <param name="pdo">The pdo.</param>
        /// <param name="pdoEntry">The pdo entry.</param>
        /// <param name="step">The step.</param>
        /// <param name="tryOnly">if set to <c>true</c> [try only].</param>
        /// <returns></returns>
        public bool MovePdoEntry(Pdo pdo, PdoEntry pdoEntry, int step, bool tryOnly = false)
        {
            // Works on a copy of the wrapper's entries, so a refused move leaves pdo untouched.
            List<PdoEntry> entries = pdo.PdoEntries.ToList();

            var result = MoveItem(entries, pdoEntry, step, tryOnly);
            // After a real move Write stores the new order with excluded null, which keeps the
            // stored exclusions; the count is unchanged, so Write's Virtual flag logic is skipped.
            // The wrapper's own PdoEntries keeps its old order.
            return result && (tryOnly || Write(pdo, null, entries));
        }

        /// <summary>
        /// Moves the pdo entry.
        /// </summary>
        /// <param name="pdoEntries">The pdo entries.</param>
        /// <param name="pdoEntry">The pdo entry.</param>
        /// <param name="step">The step.</param>
        /// <param name="tryOnly">if set to <c>true</c> [try only].</param>
        /// <returns></returns>
        public bool MovePdoEntry(List<PdoEntry> pdoEntries, PdoEntry pdoEntry, int step, bool tryOnly = false)
        {
            // Only reorders the caller's list; nothing is stored until the caller passes the list
            // to Write.
            return MoveItem(pdoEntries, pdoEntry, step, tryOnly);
        }

        /// <summary>
        /// Moves the item.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="item">The item.</param>
        /// <param name="step">The step.</param>
        /// <param name="tryOnly">if set to <c>true</c> [try only].</param>
        /// <returns></returns>
        public static bool MoveItem(System.Collections.IList items, object item, int step, bool tryOnly = false)
        {
            // Takes a non-generic IList, so both List<Pdo2> and List<PdoEntry> can be passed; the
            // result is whatever EcListHelper returns.
            if (tryOnly)
            {
                return EcListHelper.CanMoveItem(items, item, step, null);
            }

            return EcListHelper.MoveItem(items, item, step);
        }

        /// <summary>
        /// Sorts the specified PDOs.
        /// </summary>
        /// <param name="isOutput">if set to <c>true</c> [is output].</param>
        public void Sort(bool isOutput)
        {
            var pdos = isOutput ? Slave.SlaveConfig.b().h() : Slave.SlaveConfig.b().I();
            // Sorts the b() list ascending by H(), the value ToEniPdo stores as Index; List.Sort
            // is not stable, so PDOs with equal indexes may swap. No gateway is notified and no
            // dependency update follows.
            pdos.Sort((left, right) =>
            {
                if (left.H() > right.H())
                    return 1;
                if (left.H() < right.H())
                    return -1;
                return 0;
            });
        }

        /// <summary>
        /// Set sync manager used by this PDO to enabled. It is necessary when a TwinAT ENI file is loaded and there is
        /// a sync manager set used by a PDO, but not enabled. In TwinAT it will not automatically be enabled when loaded
        /// and can then not be changed manually, so it must be set enabled by default.
        /// </summary>
        /// <param name="pdo">The PDO</param>
        public void EnableUsedSyncManager(Pdo pdo)
        {
            // Wrappers without a serialized object are ignored.
            if (pdo.EcPdo == null) return;
            EnableUsedSyncManager(pdo.EcPdo);
        }

        /// <summary>
        /// Set sync manager used by this PDO to enabled. It is necessary when a TwinAT ENI file is loaded and there is
        /// a sync manager set used by a PDO, but not enabled. In TwinAT it will not automatically be enabled when loaded
        /// and can then not be changed manually, so it must be set enabled by default.
        /// </summary>
        /// <param name="pdo">The PDO</param>
        private void EnableUsedSyncManager(EcPdoBase pdo)
        {
            // Must not change SM for slave with MDP or slaves without CoE PDO Assign
            if (Slave.IsSupported(SyvoLioSlave.EFeature.EMdp)) return;
            if (!Slave.IsSupported(SyvoLioSlave.EFeature.ECoePdoAssign)) return;

            if (pdo.j() == 0 || pdo.c() == null) return;     // Empty PDO or no SM assigned
            // The assigned number is used as a position in Slave.SlaveConfig.daz().aB(); numbers
            // past the end are ignored. Example: with four items, 5 changes nothing and 2 looks at
            // the third item.
            var pdoSmAssigned = (int)pdo.c();
            List<CyclicTaskInfo> smList = Slave.SlaveConfig.daz().aB();
            if (pdoSmAssigned < smList.Count)
            {
                // Only an explicit false is switched to true; a null Enable() stays null, and an
                // item already enabled causes no dependency update.
                if (smList[pdoSmAssigned].Enable != null)
                {
                    if (!(bool)smList[pdoSmAssigned].Enable)
                    {
                        smList[pdoSmAssigned].Enable = true;
                        Slave.Device.UpdateDependencies();
                    }
                }
            }
        }

        /// <summary>
        /// Editor form of a configuration PDO; see ToEniPdo.
        /// </summary>
        internal static Pdo CreatePdo(Pdo2 ecPdo, bool isOutput)
        {
            return ToEniPdo(ecPdo, isOutput);
        }

        /// <summary>
        /// Editor form of a PDO read from a description or a gateway master; see ToEniPdo.
        /// </summary>
        internal static Pdo FromEcMaster(EcPdoBase ecPdo, bool isOutput)
        {
            return ToEniPdo(ecPdo, isOutput);
        }

        /// <summary>
        /// Editor form of a PDO; a null direction takes the direction of the PDO itself.
        /// </summary>
        internal static Pdo From(EcPdoBase ecPdo, bool? isOutput)
        {
            return ToEniPdo(ecPdo, isOutput);
        }

        /// <summary>
        /// Converts to ENI PDO.
        /// </summary>
        /// <param name="ecPdo">The eco PDO.</param>
        /// <param name="isOutput">if set to the PDO is an input, no output value.</param>
        internal static Pdo ToEniPdo(EcPdoBase ecPdo, bool? isOutput = null)
        {
            // The wrapper keeps a reference to ecPdo, so later Write calls edit this same
            // serialized object, while its other fields are copies taken now that do not follow
            // later changes to ecPdo.
            var entry = new Pdo
            {
                EcPdoObject = ecPdo,
                ExcludedSm = ecPdo.a(),
                Fixed = ecPdo.B(),
                Mandatory = ecPdo.b(),
                Virtual = ecPdo.C(),
                Sm = ecPdo.c(),
                Su = ecPdo.D(),
                Index = ecPdo.H(),
                Name = ecPdo.i(),
            };

            // Excluded is read from the ItemFlags list through A(), the reverse of Write;
            // ExcludedSm above is taken from a() as it is.
            entry.Excluded = ecPdo.J().Select(exc => exc.A()).ToList();
            entry.BitLen = (uint)ecPdo.j();
            // A given isOutput wins; otherwise Descending from dnw() means output, as in
            // IsOutputPdo.
            entry.IsOutput = isOutput == null ? ecPdo.dnw() == SortOrder.Descending : (bool)isOutput;
            entry.MdpGenerated = ecPdo.K();
            entry.DependOnSlot = ecPdo.h();
            entry.DependOnSlotGroup = ecPdo.I();
            // Oversampling is true only when both d() and E() are non-null.
            entry.Oversampling = ecPdo.d() != null && ecPdo.E() != null;
            entry.UserTag = ecPdo.k();

            var pdo = entry;
            // Replaces the list made by the constructor; one PdoEntry is added per serialized
            // entry, in stored order.
            pdo.PdoEntries = new List<PdoEntry>();
            foreach (PdoEntry2 ecPdoEntry in ecPdo.A())
            {
                // Each wrapper keeps its PdoEntry2 in EcPdoEntryObject, which Write reuses and
                // FindPdoEntry matches by reference; Index from Width() and Subindex from
                // MaxSize() are the pair FindPdoEntry falls back on.
                var pdoEntry = new PdoEntry
                {
                    EcPdoEntryObject = ecPdoEntry,
                    Fixed = ecPdoEntry.B(),
                    Name = ecPdoEntry.b(),
                    CustomProcessVariableName = ecPdoEntry.C(),
                    Index = ecPdoEntry.Width,
                    Subindex = ecPdoEntry.MaxSize,
                    BitLen = ecPdoEntry.Offset,
                    Comment = ecPdoEntry.Unit,
                    EnabledForExport = ecPdoEntry.IsDefault,
                    Datatype = ecPdoEntry.Format,
                    RootVarName = ecPdoEntry.Category,
                    IsInWatchlist = ecPdoEntry.IsReserved,
                    SwapData = (ESwapDataType)((TypeDescriptor)ecPdoEntry).Clone(),
                    DependOnSlot = ecPdoEntry.c(),
                    DependOnSlotGroup = ecPdoEntry.D(),
                    UserTag = ecPdoEntry.Remarks,
                };

                pdo.PdoEntries.Add(pdoEntry);
            }

            return pdo;
        }

        /// <summary>
        /// Gets the FMMU info.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <returns></returns>
        public FmmuInfo GetFmmuInfo(int idx)
        {
            // Returns null when daz() is null or no labelled item exists for idx.
            if (Slave.SlaveConfig.daz() == null) return null;

            // Takes the first init command of the slave whose Label starts with the StringTable format
            // text filled in with idx; items without a label are skipped.
            var ecFmmuInfo = Slave.SlaveConfig.Slave.InitCommands().Where(i => i.get_Label() != null && i.get_Label().StartsWith(string.Format(StringTable.GetString1700(), idx))).FirstOrDefault();
            if (ecFmmuInfo == null) return null;

            var fmmuInfo = new FmmuInfo();
            // The payload is little-endian and needs at least ten bytes, or indexing throws. Bytes
            // 0 to 3 form the logical start address, lowest byte first: 00 10 00 00 gives
            // 0x00001000.
            fmmuInfo.LogicalStartAddress = ((uint)ecFmmuInfo.get_Payload()[3]) << 24 | ((uint)ecFmmuInfo.get_Payload()[2]) << 16 | ((uint)ecFmmuInfo.get_Payload()[1]) << 8 | ((uint)ecFmmuInfo.get_Payload()[0]);
            // Bytes 4 and 5 give the length in bytes, low byte first: 20 00 gives 32.
            fmmuInfo.ByteLength = (uint)(ecFmmuInfo.get_Payload()[5]) << 8 | ((uint)ecFmmuInfo.get_Payload()[4]);
            // Bytes 6 and 7 are taken one each as start and end bit.
            fmmuInfo.LogicalStartBit = ecFmmuInfo.get_Payload()[6];
            fmmuInfo.LogicalEndBit = ecFmmuInfo.get_Payload()[7];
            // Bytes 8 and 9 give the physical address, low byte first.
            fmmuInfo.PhysicalAddress = (uint)(ecFmmuInfo.get_Payload()[9]) << 8 | ((uint)ecFmmuInfo.get_Payload()[8]);

            return fmmuInfo;
        }

        /// <summary>
        /// Gets the sync manager info.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <returns></returns>
        public SmInfo GetSmInfo(int idx, SyncManager sm)
        {
            if (Slave.SlaveConfig.daz() == null) return null;

            // Same label lookup as GetFmmuInfo, with another format text.
            var ecSmInfo = Slave.SlaveConfig.Slave.InitCommands().Where(i => i.get_Label() != null && i.get_Label().StartsWith(string.Format(StringTable.GetString1701(), idx))).FirstOrDefault();
            // Without a labelled item the values come from position idx of daz().aB(), so idx must
            // be a valid position there or the indexer throws. StatusRegister and PdiControl stay
            // 0, Length is 0 when DefaultSize is null, and Activate is 1 only for an explicit
            // true.
            if (ecSmInfo == null)
            {
                // No specific information, only basic.
                var smDetailed = Slave.SlaveConfig.daz().aB()[idx];
                var smInfoDetailed = new SmInfo()
                {
                    StartAddress = smDetailed.StartAddress,
                    Length = smDetailed.DefaultSize ?? 0,
                    ControlRegister = smDetailed.ControlByte,
                    Activate = (byte)((smDetailed.Enable ?? false) ? 1 : 0),
                    Virtual = smDetailed.VirtualFlag ?? false,
                };

                return smInfoDetailed;
            }

            // On this path Virtual is not set and stays false; the payload needs at least eight
            // bytes.
            var smInfo = new SmInfo();
            // Start address and length are little-endian 16-bit values: bytes 00 10 give 0x1000
            // and bytes 80 00 give 128.
            smInfo.StartAddress = ((uint)ecSmInfo.get_Payload()[1]) << 8 | ((uint)ecSmInfo.get_Payload()[0]);
            smInfo.Length = (uint)(ecSmInfo.get_Payload()[3]) << 8 | ((uint)ecSmInfo.get_Payload()[2]);
            // Bytes 4 to 7 are copied one each into the four register fields.
            smInfo.ControlRegister = ecSmInfo.get_Payload()[4];
            smInfo.StatusRegister = ecSmInfo.get_Payload()[5];
            smInfo.Activate = ecSmInfo.get_Payload()[6];
            smInfo.PdiControl = ecSmInfo.get_Payload()[7];

            return smInfo;
        }

        /// <summary>
        /// Item list of PDOs.
        /// </summary>
        public class ItemListPdo : EcListHelper.IItemList
        {
            /// <summary>
            /// Exposes a read-only PDO collection to EcListHelper through IItemList; the collection
            /// is stored by reference, not copied.
            /// </summary>
            private readonly ReadOnlyCollection<Pdo> _list;

            /// <summary>
            /// Initializes a new instance of the <see cref="SyvoLioSlavePdo.ItemListPdo"/> class.
            /// </summary>
            /// <param name="list">The list.</param>
            public ItemListPdo(ReadOnlyCollection<Pdo> list)
            {
                // Throws ArgumentNullException when the assertion helper reports a failure for
                // list, so no instance exists without a list.
                if (Logger.InternalError.AssertListArgument(list, StringTable.LookupText2125())) throw new ArgumentNullException(StringTable.LookupText2118());
                _list = list;
            }

            /// <summary>
            /// Gets the specified index.
            /// </summary>
            /// <param name="idx">The index.</param>
            /// <returns></returns>
            public EcListHelper.IItem Get(int idx)
            {
                // No range check of its own; a position outside 0 to Size() minus 1 throws from
                // the collection.
                return _list[idx];
            }

            /// <summary>
            /// Sizes this instance.
            /// </summary>
            /// <returns></returns>
            public int Size()
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// A PDO.
        /// </summary>
        public class Pdo : EcListHelper.IItem
        {
            /// <summary>
            /// Gets the serialized PDO object.
            /// </summary>
            /// <value>
            /// The serialized PDO object.
            /// </value>
            internal Pdo2 EcPdo => (Pdo2)EcPdoObject;

            /// <summary>
            /// Gets the PDO object.
            /// </summary>
            public object EcPdoObject { get; set; }

            /// <summary>
            /// Gets or sets the PDO entries.
            /// </summary>
            /// <value>
            /// The PDO entries.
            /// </value>
            public List<PdoEntry> PdoEntries { get; set; }

            /// <summary>
            /// Gets or sets the excluded sm.
            /// </summary>
            /// <value>
            /// The excluded sm.
            /// </value>
            public List<uint> ExcludedSm { get; set; }

            /// <summary>
            /// Gets or sets the is fixed.
            /// </summary>
            /// <value>
            /// The is fixed.
            /// </value>
            public bool Fixed { get; set; }

            /// <summary>
            /// Gets or sets the is mandatory.
            /// </summary>
            /// <value>
            /// The is mandatory.
            /// </value>
            public bool? Mandatory { get; set; }

            /// <summary>
            /// Gets or sets the virtual.
            /// </summary>
            /// <value>
            /// The virtual.
            /// </value>
            public bool? Virtual { get; set; }

            /// <summary>
            /// Gets or sets the sm.
            /// </summary>
            /// <value>
            /// The sm.
            /// </value>
            public uint? Sm { get; set; }

            /// <summary>
            /// Gets or sets the su.
            /// </summary>
            /// <value>
            /// The su.
            /// </value>
            public uint? Su { get; set; }

            /// <summary>
            /// Gets or sets the index.
            /// </summary>
            /// <value>
            /// The index.
            /// </value>
            public uint Index { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>
            /// The name.
            /// </value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the excluded.
            /// </summary>
            /// <value>
            /// The excluded.
            /// </value>
            public List<uint> Excluded { get; set; }

            /// <summary>
            /// Gets or sets the length of the bit.
            /// </summary>
            /// <value>
            /// The length of the bit.
            /// </value>
            public uint BitLen { get; set; }

            /// <summary>
            /// Gets or sets if the PDO is an output PDO.
            /// </summary>
            /// <value>
            /// Is output PDO.
            /// </value>
            public bool IsOutput { get; set; }

            /// <summary>
            /// Gets or sets if the PDO has been generated by MDP feature.
            /// </summary>
            /// <value>
            /// PDO was generated by MDP.
            /// </value>
            public bool MdpGenerated { get; set; }

            /// <summary>
            /// Gets or sets user tag.
            /// </summary>
            public string UserTag { get; set; }

            /// <summary>
            /// Gets or sets if PDO is part of slot assignment.
            /// </summary>
            public bool DependOnSlot { get; set; }

            /// <summary>
            /// Gets or sets group assignment for data of slot assignment (Beckhoff DigitalIO).
            /// </summary>
            public bool DependOnSlotGroup { get; set; }

            /// <summary>
            /// Gets or sets oversampling.
            /// </summary>
            public bool Oversampling { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="Pdo"/> class.
            /// </summary>
            public Pdo()
            {
                // New wrappers start with empty lists and no serialized object, so EcPdo is null,
                // which Write answers with false and WritePdos treats as a PDO to add; EcPdo
                // throws InvalidCastException if EcPdoObject holds something other than a Pdo2.
                PdoEntries = new List<PdoEntry>();
                Excluded = new List<uint>();
                ExcludedSm = new List<uint>();
            }

            /// <summary>
            /// Clones this instance.
            /// </summary>
            /// <returns></returns>
            public Pdo Clone()
            {
                // MemberwiseClone copies the EcPdoObject reference, so writing the clone edits the
                // same serialized PDO as this instance. PdoEntries and Excluded get new lists with
                // cloned entries, while ExcludedSm still refers to the same list.
                var p = (Pdo)MemberwiseClone();
                p.PdoEntries = this.PdoEntries.Select(pdoEntry => pdoEntry.Clone()).ToList();
                p.Excluded = this.Excluded.ToList();
                return p;
            }

            /// <summary>
            /// Creates the string for a PDO in the list.
            /// </summary>
            /// <returns></returns>
            public string ToListItem()
            {
                // The direction text depends on IsOutput, not on the serialized object.
                return string.Format(StringTable.LookupText2126(), Index, IsOutput ? StringTable.GetString1576() : StringTable.ResolveString1383());
            }

            /// <summary>
            /// Hash code of the object by concatenation of all settings to get a unique PDO description.
            /// If PDO is just changed like its bit length, it is not a new unique PDO with this method.
            /// </summary>
            /// <returns></returns>
            public int ToHashItem()
            {
                // Concatenates the settings into one string and hashes it; booleans become their
                // ToString text and null values a fixed StringTable text. Entry order is part of
                // the string, so reordering entries changes the result. UserTag, Oversampling and
                // the slot flags are left out, so changing only those keeps the value. Equal
                // values do not prove equal PDOs, and string hash codes are not meant to be
                // stored.
                var id = StringTable.GetString58() +
                         PdoEntries.Aggregate(StringTable.GetString58(), (current, pdoEntry) => current + pdoEntry.ToHashItem()) +
                         ((ExcludedSm == null) ? StringTable.GetString58() : ExcludedSm.Aggregate(StringTable.GetString58(), (current, excl) => current + excl)) + Fixed +
                         (!Mandatory.HasValue ? StringTable.GetString58() : Mandatory.ToString()) +
                         (!Virtual.HasValue ? StringTable.GetString58() : Virtual.ToString()) +
                         (!Sm.HasValue ? StringTable.GetString58() : Sm.ToString()) +
                         (!Su.HasValue ? StringTable.GetString58() : Su.ToString()) +
                         Index +
                         (string.IsNullOrEmpty(Name) ? StringTable.GetString58() : Name) +
                         ((Excluded == null) ? StringTable.GetString58() : Excluded.Aggregate(StringTable.GetString58(), (current, excl) => current + excl)) +
                         BitLen +
                         IsOutput + MdpGenerated;
                return id.GetHashCode();
            }

            /// <summary>
            /// String representation of PDO.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return string.Format(StringTable.LookupText2127(), Index, Name ?? StringTable.Text424());
            }

            /// <summary>
            /// Calculates the total bit length of all PDO entries.
            /// </summary>
            public void CalcBitLen()
            {
                // Sums as long and casts back, so a total above uint.MaxValue wraps instead of
                // throwing. Example: entries of 8, 16 and 1 bits give 25.
                BitLen = (uint)PdoEntries.Sum(pdoEntry => (long)pdoEntry.BitLen);
            }
        }

        /// <summary>
        /// A PDO entry.
        /// </summary>
        public class PdoEntry : EcListHelper.IItem
        {
            /// <summary>
            /// Gets the PDO entry object.
            /// </summary>
            internal PdoEntry2 EcPdoEntry => (PdoEntry2)EcPdoEntryObject;

            /// <summary>
            /// Gets the object (Beckhoff ENI serialzation).
            /// </summary>
            /// <value>
            /// The object.
            /// </value>
            public object EcPdoEntryObject { get; set; }

            /// <summary>
            /// Gets or sets the "fixed" attribute.
            /// </summary>
            /// <value>
            /// The "fixed" attribute.
            /// </value>
            public bool? Fixed { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>
            /// The name.
            /// </value>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the custom process variable name.
            /// </summary>
            /// <value>
            /// The custom process varible name.
            /// </value>
            public string CustomProcessVariableName { get; set; }

            /// <summary>
            /// Gets or sets the index.
            /// </summary>
            /// <value>
            /// The index.
            /// </value>
            public uint Index { get; set; }

            /// <summary>
            /// Gets or sets the subindex.
            /// </summary>
            /// <value>
            /// The subindex.
            /// </value>
            public uint? Subindex { get; set; }

            /// <summary>
            /// Gets or sets the length of the bit.
            /// </summary>
            /// <value>
            /// The length of the bit.
            /// </value>
            public uint BitLen { get; set; }

            /// <summary>
            /// Gets or sets the comment.
            /// </summary>
            /// <value>
            /// The comment.
            /// </value>
            public string Comment { get; set; }

            /// <summary>
            /// Copied from IsDefault() in ToEniPdo and written back in Write; null passes through
            /// in both directions.
            /// </summary>
            public bool? EnabledForExport { get; set; }

            /// <summary>
            /// Gets or sets the data type.
            /// </summary>
            /// <value>
            /// The data type.
            /// </value>
            public string Datatype { get; set; }

            /// <summary>
            /// Gets or sets the swap data.
            /// </summary>
            /// <value>
            /// The swap data.
            /// </value>
            public ESwapDataType SwapData { get; set; }

            /// <summary>
            /// Gets or sets the name of the root variable.
            /// </summary>
            /// <value>
            /// The name of the root variable.
            /// </value>
            public string RootVarName { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is in watchlist.
            /// </summary>
            /// <value>
            /// <c>true</c> if this instance is in watchlist; otherwise, <c>false</c>.
            /// </value>
            public bool IsInWatchlist { get; set; }

            /// <summary>
            /// Gets or sets user tag.
            /// </summary>
            public string UserTag { get; set; }

            /// <summary>
            /// Gets or sets if the PDO entry is part of slot assignment.
            /// </summary>
            public bool DependOnSlot { get; set; }

            /// <summary>
            /// Gets or sets if the PDO entry is part of grouped slot assignment (Beckhoff DigitalIO).
            /// </summary>
            public bool DependOnSlotGroup { get; set; }

            /// <summary>
            /// Clones this instance.
            /// </summary>
            /// <returns></returns>
            public PdoEntry Clone()
            {
                // Shallow copy: the clone shares EcPdoEntryObject with this instance, so writing
                // either one edits the same serialized entry.
                var p = (PdoEntry)MemberwiseClone();
                return p;
            }

            /// <summary>
            /// Creates the string for a PDO entry in the list.
            /// </summary>
            /// <returns></returns>
            public string ToListItem()
            {
                // A null subindex is shown as 0, so null and 0 look alike in the list.
                return string.Format(StringTable.LookupText2128(), Index, Subindex ?? 0);
            }

            /// <summary>
            /// Hash code of the object by concatenation of all settings to get a unique PDO entry description.
            /// If PDO entry is just changed like its bit length, it is not a new unique PDO entry with this method.
            /// </summary>
            /// <returns></returns>
            public int ToHashItem()
            {
                // A null Subindex becomes uint.MaxValue, so it hashes differently from 0, unlike
                // ToListItem. Fixed, EnabledForExport, UserTag and the slot flags are left out, so
                // changing only those keeps the value.
                var id = StringTable.GetString58() + (string.IsNullOrEmpty(Name) ? StringTable.GetString58() : Name) + (string.IsNullOrEmpty(CustomProcessVariableName) ? StringTable.GetString58() : CustomProcessVariableName) +
                         Index + (Subindex ?? uint.MaxValue) + BitLen + (string.IsNullOrEmpty(Comment) ? StringTable.GetString58() : Comment) +
                         Datatype + SwapData + (string.IsNullOrEmpty(RootVarName) ? StringTable.GetString58() : RootVarName) + IsInWatchlist;
                return id.GetHashCode();
            }

            /// <summary>
            /// String representation of PDO entry.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return string.Format(StringTable.LookupText2129(), Index, Subindex ?? 0, Name ?? StringTable.Text424());
            }
        }

        /// <summary>
        /// A sync manager entry.
        /// </summary>
        public class SyncManager
        {
            /// <summary>
            /// Gets or sets type of sm.
            /// </summary>
            public ESyncManagerType Type { get; set; }

            /// <summary>
            /// Gets or sets default buffer size.
            /// </summary>
            public uint? DefaultSize { get; set; }

            /// <summary>
            /// Gets or sets minimum buffer size.
            /// </summary>
            public uint? MinSize { get; set; }

            /// <summary>
            /// Gets or sets maximum buffer size.
            /// </summary>
            public uint? MaxSize { get; set; }

            /// <summary>
            /// Gets or sets virtual sync manager.
            /// </summary>
            public bool? Virtual { get; set; }

            /// <summary>
            /// Gets or sets start address of this sync manager.
            /// </summary>
            public uint StartAddress { get; set; }
        }

        /// <summary>
        /// A sync unit entry.
        /// </summary>
        public class SyncUnit
        {
            /// <summary>
            /// Gets the serialized sync unit object.
            /// </summary>
            internal EntryRef EcSyncUnit { get; set; }

            /// <summary>
            /// Gets the sync manager index as someone named it. Based on the order as it is in ENI file.
            /// </summary>
            public int Idx { get; set; }

            /// <summary>
            /// Gets or sets the content.
            /// </summary>
            public string Content { get; set; }
        }

        /// <summary>
        /// A FMMU entry.
        /// </summary>
        public class Fmmu
        {
            /// <summary>
            /// Gets or sets type of FMMU.
            /// </summary>
            public EFmmuType Type { get; set; }

            /// <summary>
            /// Gets or sets sync manager.
            /// </summary>
            public uint? Sm { get; set; }

            /// <summary>
            /// Gets or sets sync unit.
            /// </summary>
            public uint? Su { get; set; }
        }

        /// <summary>
        /// For now this structure only considers one fmmu for a slave.
        /// </summary>
        public class FmmuInfo
        {
            /// <summary>
            /// Gets or sets logical start address .
            /// </summary>
            public uint LogicalStartAddress { get; set; }

            /// <summary>
            /// Gets or sets the length of the byte.
            /// </summary>
            public uint ByteLength { get; set; }

            /// <summary>
            /// Gets or sets the logical start bit.
            /// </summary>
            public uint LogicalStartBit { get; set; }

            /// <summary>
            /// Gets or sets the logical end bit.
            /// </summary>
            public uint LogicalEndBit { get; set; }

            /// <summary>
            /// Gets or sets the physical address.
            /// </summary>
            public uint PhysicalAddress { get; set; }
        }

        /// <summary>
        /// For now this structure only considers one sm for a slave.
        /// </summary>
        public class SmInfo
        {
            /// <summary>
            /// Gets or sets the start address.
            /// </summary>
            public uint StartAddress { get; set; }

            /// <summary>
            /// Gets or sets the length.
            /// </summary>
            public uint Length { get; set; }

            /// <summary>
            /// Gets or sets the control register.
            /// </summary>
            public byte ControlRegister { get; set; }

            /// <summary>
            /// Gets or sets the status register.
            /// </summary>
            public byte StatusRegister { get; set; }

            /// <summary>
            /// Gets or sets the activate.
            /// </summary>
            public byte Activate { get; set; }

            /// <summary>
            /// Gets or sets the pdi control.
            /// </summary>
            public byte PdiControl { get; set; }

            /// <summary>
            /// Gets or sets virtual sm.
            /// </summary>
            public bool Virtual { get; set; }
        }

        #region Aux data types

        /// <summary>
        /// Type of FMMU usage.
        /// </summary>
        public enum EFmmuType
        {
            /// <summary>
            /// Undefined.
            /// </summary>
            EUndefined,

            /// <summary>
            /// For outputs.
            /// </summary>
            EOutputs,

            /// <summary>
            /// For inputs.
            /// </summary>
            EInputs,

            /// <summary>
            /// Mailbox
            /// </summary>
            EMboxstate,
        }

        /// <summary>
        /// Type of sync manager usage.
        /// </summary>
        public enum ESyncManagerType
        {
            /// <summary>
            /// Undefined.
            /// </summary>
            EUndefined,

            /// <summary>
            /// Mailbox from eco to slave.
            /// </summary>
            EMboxOut,

            /// <summary>
            /// Mailbox from slave to eco.
            /// </summary>
            EMboxIn,

            /// <summary>
            /// For outputs.
            /// </summary>
            EOutputs,

            /// <summary>
            /// For inputs.
            /// </summary>
            EInputs,
        }

        /// <summary>
        /// Type of data swapping in PDO entry.
        /// </summary>
        public enum ESwapDataType
        {
            /// <summary>
            /// No swap
            /// </summary>
            ENoSwap = 0,

            /// <summary>
            /// Swap HB-LB
            /// </summary>
            ESwapHbLb = 1,

            /// <summary>
            /// Swap HW-LW
            /// </summary>
            ESwapHwLw = 2,

            /// <summary>
            /// Swap both
            /// </summary>
            ESwapBoth = 3,
        }

        #endregion
    }
}
