/*
 * Builds and edits the process-variable view of one slave device. Read rebuilds Variables from the
 * slave configuration's PDO words, folding continuation entries into the variable they extend, and
 * then rebuilds AliasList from the configured bit entries. The Write* methods change a variable's
 * backing PdoEntry and push the PDO's whole entry list back through the slave's PdosData.
 * AddVariable, DeleteVariable and MoveVariable rebuild a PDO's entry list, strip old padding,
 * re-pad it with UpdateAlignmentEntry and write it. Alias methods edit the configuration's bit
 * list directly and by default call the device's UpdateDependencies. None of these edits touches
 * the two lists, so Read must run again before they show the change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using EniExport;

namespace SolreDor
{
    /// <summary>
    /// Owns Variables and AliasList for one slave. Read clears and refills both lists, so Variable
    /// or AliasVariable objects held from before a Read are no longer in them.
    /// </summary>
    public class SyvoLioSlaveVariables
    {
        public const string DefaultGroupInfo = "Id 0: Default 0";

        public SyvoLioSlave Slave { get; protected set; }

        public List<Variable> Variables { get; protected set; }
        public List<AliasVariable> AliasList { get; protected set; }

        /// <summary>
        /// Private, so instances only come from Create, which checks the slave first; both lists
        /// start empty until Read runs.
        /// </summary>
        private SyvoLioSlaveVariables(SyvoLioSlave slave)
        {
            this.Slave = slave;
            this.Variables = new List<Variable>();
            this.AliasList = new List<AliasVariable>();
        }

        /// <summary>
        /// Returns null instead of an instance when AssertArgument returns true for the slave !=
        /// null check.
        /// </summary>
        public static SyvoLioSlaveVariables Create(SyvoLioSlave slave)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(slave != null, StringTable.GetString783()))
                return null;

            return new SyvoLioSlaveVariables(slave);
        }

        /// <summary>
        /// Always returns true. When the PDO word list is null it returns before the alias part, so
        /// AliasList keeps its contents from the previous read while Variables is left empty.
        /// </summary>
        public bool Read()
        {
            // Clearing first makes Read repeatable without duplicating variables.
            this.Variables.Clear();
            List<Pdo2> words = this.Slave.SlaveConfig.daz().ActivePatches();

            if (words == null)
                return true;

            foreach (Pdo2 word in words)
            {
                if (word == null)
                    continue;

                // Words whose c() value is null are skipped entirely; the value is used only as
                // this filter.
                uint? index = word.c();

                if (!index.HasValue)
                    continue;

                // Sorting by BitOffset puts entries in layout order, which the merge below relies
                // on: a continuation entry can only be folded into the variable created just
                // before it.
                List<PdoEntry2> entries = ((EcPdoBase)word).A().OrderBy(x => x.BitOffset).ToList();
                // v is reset for every word, so a merge never crosses from one PDO word into the
                // next.
                Variable v = null;

                foreach (PdoEntry2 entry in entries)
                {
                    if (entry == null)
                        continue;

                    // A new Variable starts for the first entry of a word, after a variable whose
                    // Name is null, or when AddVariept returns true; otherwise the entry is a
                    // candidate continuation of v.
                    if ((v == null) || (v.Name == null) || (AddVariept(entry, v) == true)) 
                    { 
                    // Path is empty when the configuration's L() string is empty; otherwise it is
                    // L(), a backslash, the word's i() value and another backslash, so FullName
                    // gives L()\i()\Name. Entries whose Format() is null are flagged as alignment
                    // entries, and a null MaxSize() becomes subindex 0.
                    v = new Variable(this) { Path = (string.IsNullOrEmpty(this.Slave.SlaveConfig.b().L())) ? "" : this.Slave.SlaveConfig.b().L() + @"\" + word.i() + @"\", Name = entry.b(), CustomName = entry.C(), Comment = entry.Unit, Offset = entry.BitOffset, Size = entry.Offset, DataType = entry.Format, IsInput = word.dnw() == SortOrder.Ascending, EnabledForExport = entry.IsDefault, IsAlignmentEntry = entry.Format == null, IsInWatchlist = entry.IsReserved, PdoIndex = (uint)word.H(), PdoEntryIndex = entry.Width, PdoEntrySubIndex = entry.MaxSize ?? 0 };
                    // Pdo and PdoEntry are resolved through PdosData using the word's direction.
                    // When PdoEntry comes back null, WriteName, WriteComment and WriteEnabled do
                    // nothing for this variable.
                    v.Pdo = this.Slave.PdosData.FindPdo(word, word.dnw() == SortOrder.Descending);
                    v.PdoEntry = this.Slave.PdosData.FindPdoEntry(word, entry, word.dnw() == SortOrder.Descending);
                    // Only new variables are added. A continuation whose Category() equals the
                    // current PdoEntry's RootVarName only grows v.Size, and a continuation that
                    // matches neither case is dropped.
                    this.Variables.Add(v);
                    } else if ((v.PdoEntry != null) && (entry.Category == v.PdoEntry.RootVarName))
                    {
                        // just add to the size
                        v.Size += entry.Offset; 
                    } 
                }
            }

            // The alias list is rebuilt independently of Variables, from a second list in the same
            // configuration.
            this.AliasList.Clear();

            foreach (SlotCandidate bitInfo in this.Slave.SlaveConfig.Slave.PdoEntries())// 获取对应的比特信息
            {
                // AbsoluteOffset comes from C() when E() is true, and E() is also kept as
                // IsRelativeOffset; otherwise it comes from the candidate's own B().
                AliasVariable av = new AliasVariable()
                {
                    PdoIndex = bitInfo.A().A(),
                    PdoEntryIndex = bitInfo.A().a(),
                    PdoEntrySubIndex = bitInfo.A().B(),
                    FullName = bitInfo.a(),
                    Name = bitInfo.A().D(),
                    DataTypeName = bitInfo.A().b(),
                    AbsoluteOffset = (bitInfo.A().E()) ? (uint)bitInfo.A().C() : bitInfo.B(),
                    Size = bitInfo.A().c(),
                    IsOutput = bitInfo.A().d(),
                    IsRelativeOffset = bitInfo.A().E(),
                };
                this.AliasList.Add(av);
            }

            return true;
        }

        /// <summary>
        /// Returns false only when the entry continues var. That needs all of these: var has a
        /// Name, the entry's Format() is null, its Category() is non-empty, and var.Name equals
        /// either its b() or its Category(). Example: after a variable named X, an entry with null
        /// Format and Category X gives false, so Read folds it into X.
        /// </summary>
        private static bool AddVariept(PdoEntry2 entry, Variable var )
        { 
               if ((var == null) || (var.Name == null))
            return true;

               if (entry.Format != null)
            return true;

               if (string.IsNullOrEmpty(entry.Category))
            return true;

               if ((var.Name != entry.b()) && (var.Name != entry.Category))
            return true;

               return false;

        }

        /// <summary>
        /// Returns null when any Assert on variable, Parent or Parent.Slave returns true. Otherwise
        /// the result is the text for the first master sync unit found, else the fallback text from
        /// the first matching pair, else an empty string.
        /// </summary>
        public static string GetMsuInfo(Variable variable)
        {
            if (DraneZa.Logger.InternalError.Assert(variable != null, StringTable.GetString784()))
            {
                return null;
            }

            if (DraneZa.Logger.InternalError.Assert(variable.Parent != null, StringTable.GetString785()))
            {
                return null;
            }

            if (DraneZa.Logger.InternalError.Assert(variable.Parent.Slave != null, StringTable.GetString786()))
            {
                return null;
            }

            SyvoLioSlave slave = variable.Parent.Slave;
            string occursInfo = "";
            List<SyvoLioDeviceCyclicTasks.MasterSyncUnit> msuList =
                slave.Device.CyclicTasksData.ReadGeneratedMasterSyncUnits(false);
            List<SyvoLioDeviceCyclicTasks.SyncUnitPair> dataList =
                slave.Device.CyclicTasksData.ReadGeneratedSyncUnitPairs(false);

            // Only pairs for this slave's address count. When the variable's PDO has a Su set, the
            // pair's SlaveSu must equal it.
            foreach (SyvoLioDeviceCyclicTasks.SyncUnitPair su in dataList)
            {
                if (slave.Address != su.SlaveAddress)
                {
                    continue;
                }

                if (variable.Pdo.Su != null && variable.Pdo.Su != su.SlaveSu)
                {
                    continue;
                }

                // Only the first matching pair sets the fallback text; later pairs can only return
                // early through the inner loop.
                if (occursInfo.Equals(""))
                {
                    occursInfo = "Slave's SU:" + su.SlaveSu + ";Master's SU:" + su.SyncUnit;
                }

                foreach (SyvoLioDeviceCyclicTasks.MasterSyncUnit masterSu in msuList)
                {
                    if (masterSu.SyncUnitId == su.SyncUnit)
                    {
                        // The first master sync unit whose SyncUnitId equals the pair's SyncUnit
                        // ends the whole search.
                        return "Slave's SU:" + masterSu.SyncUnitId + " occurs in cycle " + masterSu.Name;
                    }
                }
            }

            return occursInfo;
        }


        /// <summary>
        /// changeCompleteVariableName writes CustomProcessVariableName instead of Name. The PDO's
        /// whole entry list is written, not just this entry, and skipUpdateDependencies is passed
        /// through to that write. The Variable object itself is not updated.
        /// </summary>
        public void WriteName(Variable variable, string variableName, bool changeCompleteVariableName,
            bool skipUpdateDependencies = false)
        {
            if (variable.PdoEntry == null)
            {
                return;
            }

            if (changeCompleteVariableName)
            {
                variable.PdoEntry.CustomProcessVariableName = variableName;
            }
            else
            {
                variable.PdoEntry.Name = variableName;
            }
            this.Slave.PdosData.Write(variable.Pdo, null, variable.Pdo.PdoEntries.ToList(), skipUpdateDependencies);
        }

        /// <summary>
        /// Like WriteName, but it changes only the comment and always lets the write update
        /// dependencies.
        /// </summary>
        public void WriteComment(Variable variable, string comment)
        { 
               if (variable.PdoEntry == null) 
            { 
            return; 
               } 
              variable.PdoEntry.Comment = comment; 

               this.Slave.PdosData.Write(variable.Pdo, null, variable.Pdo.PdoEntries.ToList(), false); 
        }

        /// <summary>
        /// A null value is stored as given, because EnabledForExport is nullable on both sides.
        /// </summary>
        public void WriteEnabled(Variable variable, bool? enabledForExport)
        {
            if (variable.PdoEntry == null)
            {
                return;
            }
            variable.PdoEntry.EnabledForExport = enabledForExport;

            this.Slave.PdosData.Write(variable.Pdo, null, variable.Pdo.PdoEntries.ToList(), false);
        }

        /// <summary>
        /// Removes, in place, entries with a null Datatype, Index 0 and an empty RootVarName, which
        /// is the shape of the padding UpdateAlignmentEntry creates. Array fillers keep their
        /// RootVarName and stay. A null list is ignored.
        /// </summary>
        private void RemoveAlignmentEntryWithSizeZero(List<SyvoLioSlavePdo.PdoEntry> entries)
        {
            if (entries != null) 
            { 
            // i only advances when nothing was removed, so runs of adjacent padding entries are
            // all removed.
            for (int i = 0; i < entries.Count;) 
            { 
                if (entries[i].Datatype == null && entries[i].Index == 0 && string.IsNullOrEmpty(entries[i].RootVarName)) 
                { 
                    entries.RemoveAt(i); 
                } 
                else 
                { 
                    i++; 
                } 
            } 
            }
        }

        /// <summary>
        /// Adds up the BitLen of consecutive entries shorter than 8 bits. When an entry of 8 or
        /// more bits follows a run that isn't a whole number of bytes, a pad of 8 - (total % 8)
        /// bits goes in before it, and a trailing run is padded at the end. Example: entries of 1,
        /// 3 and 16 bits give a 4-bit run, so a 4-bit pad is inserted before the 16-bit entry.
        /// Entries of 8 bits or more only reset the count and are never padded themselves.
        /// </summary>
        private void UpdateAlignmentEntry(List<SyvoLioSlavePdo.PdoEntry> entries)
        {
            int index = 0;
            uint bitLen = 0;
            if (entries != null)
            {
                while (index < entries.Count)
                {
                    if (entries[index].BitLen < 8)
                    {
                        bitLen += entries[index].BitLen;
                    }
                    else
                    {
                        if (bitLen != 0)
                        {
                            uint mod = (bitLen % 8);
                            if (mod != 0)
                            {
                                SyvoLioSlavePdo.PdoEntry pe = new SyvoLioSlavePdo.PdoEntry() { Index = 0, Subindex = 0, BitLen = (8 - mod), Name = null, Datatype = null };
                                entries.Insert(index, pe);
                                // Steps over the inserted pad so index points at the large entry
                                // again; the increment below then moves past it.
                                index++;
                            }
                            bitLen = 0;
                        }
                    }
                    index++;
                }
                // A run still open at the end is padded the same way, e.g. 3 bits at the end get a
                // 5-bit pad appended.
                if (bitLen != 0)
                {
                    uint mod = (bitLen % 8);
                    if (mod != 0)
                    {
                        SyvoLioSlavePdo.PdoEntry pe = new SyvoLioSlavePdo.PdoEntry() { Index = 0, Subindex = 0, BitLen = (8 - mod), Name = null, Datatype = null };
                        entries.Add(pe);
                    }
                }
            }
        }

        /// <summary>
        /// True when any entry of any PDO has this index. When subIndex is given the entry's
        /// Subindex must match too, with a null Subindex counted as 0.
        /// </summary>
        private static bool IsIndexUsed(IEnumerable<SyvoLioSlavePdo.Pdo> pdos, uint index, uint? subIndex = null)
        {
            return pdos.SelectMany(x => x.PdoEntries).Any(x => ((x.Index == index) && (!subIndex.HasValue || ((x.Subindex ?? 0) == subIndex.Value))));
        }

        /// <summary>
        /// Probes 0x0FFF values upward from index, e.g. 0x6000 through 0x6FFE, and returns the
        /// first one no entry uses, or null. Each probe scans every entry of every PDO.
        /// </summary>
        private static uint? GetNextFreeIndex(ReadOnlyCollection<SyvoLioSlavePdo.Pdo> pdos, uint index)
        {
            for (uint start = index; start < index + 0x0FFF; start++)
            {
                if (!IsIndexUsed(pdos, start))
                    return start;
            }

            return null;
        }

        /// <summary>
        /// Looks under a fixed index for the first unused subindex from 1 to 0xFE, or returns null
        /// when all are taken.
        /// </summary>
        private static uint? GetNextFreeSubIndex(ReadOnlyCollection<SyvoLioSlavePdo.Pdo> pdos, uint index)
        {
            for (uint subIndex = 1; subIndex < 0xFF; subIndex++)
            {
                if (!IsIndexUsed(pdos, index, subIndex))
                    return subIndex;
            }

            return null;
        }

        /// <summary>
        /// Appends a new source built from the arguments to the configuration's M() list and always
        /// returns true. A key that already exists is appended as a second entry, and EditAlias and
        /// DeleteAlias then only ever reach the first one.
        /// </summary>
        public bool AddAlias(uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, bool isOutput, uint offset, string name, string dataTypeName, uint dataTypeBitLen, bool skipUpdateDependencies = false)
        {
            AliasVariableSource newBitInfo = new AliasVariableSource();
            newBitInfo.A(pdoIndex);
            newBitInfo.a(pdoEntryIndex);
            newBitInfo.B(pdoEntrySubIndex);
            newBitInfo.a(name);
            newBitInfo.A(dataTypeName);
            newBitInfo.b(offset);
            newBitInfo.C(dataTypeBitLen);
            newBitInfo.A(isOutput);
            newBitInfo.a(true);
            this.Slave.SlaveConfig.b().Records().Add(newBitInfo);
            if (!skipUpdateDependencies)
            {
                this.Slave.Device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Returns false and changes nothing when no source matches all five key values. Only the
        /// name of the first match is replaced.
        /// </summary>
        public bool EditAlias(uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, bool isOutput, uint offset, string newname, bool skipUpdateDependencies = false)
        {
            // Vergleich welches Register bearbeitet werden soll
            AliasVariableSource oldBitInfo = Slave.SlaveConfig.b().Records().FirstOrDefault(bitReg => bitReg.A() == pdoIndex && bitReg.a() == pdoEntryIndex && bitReg.B() == pdoEntrySubIndex
                                                                                        && bitReg.d() == isOutput && bitReg.C() == offset);    
            if (oldBitInfo == null)
            {
                return false;
            }

            // Änderung
            oldBitInfo.a(newname);
            if (!skipUpdateDependencies)
            {
                this.Slave.Device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Removes only the first matching source and returns false when there is none.
        /// </summary>
        public bool DeleteAlias(uint pdoIndex, uint pdoEntryIndex, uint pdoEntrySubIndex, bool isOutput, uint offset, bool skipUpdateDependencies = false)
        {
            // Vergleich welches Register bearbeitet werden soll
            AliasVariableSource oldBitInfo = Slave.SlaveConfig.b().Records().FirstOrDefault(bitReg => bitReg.A() == pdoIndex && bitReg.a() == pdoEntryIndex && bitReg.B() == pdoEntrySubIndex
                                                                                        && bitReg.d() == isOutput && bitReg.C() == offset);
            if (oldBitInfo == null)
            {
                return false;
            }

            // Löschen des Registers aus Liste
            Slave.SlaveConfig.b().Records().Remove(oldBitInfo);
            if (!skipUpdateDependencies)
            {
                this.Slave.Device.UpdateDependencies();
            }
            return true;
        }

        /// <summary>
        /// Appends a new entry at the end of pdo and returns false when no free index or subindex
        /// is found, otherwise the result of PdosData.Write. The usual case takes the first index
        /// from 0x6000 (input) or 0x7000 (output) that no PDO of that direction uses, with subindex
        /// 1. For the one VendorId and ProductCode pair tested below, the index is fixed and the
        /// next free subindex under it is used instead.
        /// </summary>
        public bool AddVariable(SyvoLioSlavePdo.Pdo pdo, string pdoEntryName, string dataTypeName, uint dataTypeBitLen, uint arrayCount, bool changeCompleteVariableName = false)
        {
            var slave = this.Slave;

            var safeDataTypeName = dataTypeName;
            var dataBitLength = dataTypeBitLen;

            uint? pdoIndex;
            uint? pdoSubIndex;

            if (slave.VendorId == 0x00000002 && slave.ProductCode == 0x1A273052)
            {
                pdoIndex = pdo.IsOutput == false ? 0x6000u : 0x7000u;
                pdoSubIndex = pdo.IsOutput == false ? GetNextFreeSubIndex(slave.PdosData.InputPdos, pdoIndex.Value) : GetNextFreeSubIndex(slave.PdosData.OutputPdos, pdoIndex.Value);

            }
            else
            {
                pdoIndex = pdo.IsOutput == false ? GetNextFreeIndex(slave.PdosData.InputPdos, 0x6000) : GetNextFreeIndex(slave.PdosData.OutputPdos, 0x7000);

                pdoSubIndex = 1;
            }

            if (!pdoIndex.HasValue || !pdoSubIndex.HasValue)
            {
                return false;
            }

            // For element sizes of 8, 16 or 32 bits, the type name becomes USINT[0..n-1] plus one
            // of two table strings, chosen by whether dataTypeName equals the matching one. Other
            // sizes keep dataTypeName. The bit length is multiplied for every size, e.g. 32 bits
            // with 10 elements gives 320.
            if (arrayCount > 0)
            {
                switch (dataTypeBitLen)
                {
                    case 8:
                        safeDataTypeName = "USINT" + "[0.." + (arrayCount - 1) + "]" + ((dataTypeName.Equals(StringTable.GetString144()))
                                             ? StringTable.GetString144()
                                             : StringTable.GetString122());
                        break;
                    case 16:
                        safeDataTypeName = "USINT" + "[0.." + (arrayCount - 1) + "]" + ((dataTypeName.Equals(StringTable.GetString145()))
                                             ? StringTable.GetString145()
                                             : StringTable.GetString153());
                        break;
                    case 32:
                        safeDataTypeName = "USINT" + "[0.." + (arrayCount - 1) + "]" + ((dataTypeName.Equals(StringTable.GetString147()))
                                             ? StringTable.GetString147()
                                             : StringTable.GetString155());
                        break;
                }
                dataBitLength = dataBitLength * arrayCount;
            }

            // remove all the alignment word entries
            List<SyvoLioSlavePdo.PdoEntry> bitEntries = pdo.PdoEntries.ToList();
            // Works on a copy of the entries; pdo only changes through its Fixed and Virtual flags
            // and the final Write.
            this.RemoveAlignmentEntryWithSizeZero(bitEntries);
            List<SyvoLioSlavePdo.PdoEntry> alignmentEntries;

            // calculate the number of entries, 240bit (240bit, 8bit, 16bit, 32bit)
            List<SyvoLioSlavePdo.PdoEntry> newEntries = new List<SyvoLioSlavePdo.PdoEntry>();
            // The first entry carries the real index and subindex and at most 240 bits. Any
            // remainder goes into Index 0 fillers named Undefined that share its RootVarName,
            // which is how DeleteVariable and MoveVariable keep them together with it.
            newEntries.Add(new SyvoLioSlavePdo.PdoEntry()
                               {
                                   Index = pdoIndex.Value,
                                   Subindex = pdoSubIndex.Value,
                                   BitLen = 240 >= dataBitLength ? dataBitLength : 240,
                                   Name = pdoEntryName,
                                   Datatype = safeDataTypeName,
                                   RootVarName = pdoEntryName,
                                   CustomProcessVariableName = changeCompleteVariableName ? slave.Name + @"\" + pdo.Name + @"\" + pdoEntryName : null,
                               });
            // alignmentEntries is the same list as newEntries, so the fillers land right after the
            // first entry.
            alignmentEntries = newEntries;
            // add alignment entries
            for (uint i = 1; i < dataBitLength / 240; i++)
            {
                alignmentEntries.Add(
                    new SyvoLioSlavePdo.PdoEntry()
                        {
                            Index = 0,
                            Subindex = 0,
                            BitLen = 240,
                            Name = "Undefined",
                            RootVarName = pdoEntryName,
                        });
            }
            // Example: 600 bits gives a 240-bit first entry, one 240-bit filler from the loop (600
            // / 240 = 2, so only i = 1 runs) and a 120-bit filler here. 480 bits gives 240 plus
            // one 240 filler and no remainder. 240 bits or fewer gives the single entry alone.
            if (dataBitLength > 240 && dataBitLength % 240 != 0)
            {
                alignmentEntries.Add(
                    new SyvoLioSlavePdo.PdoEntry()
                    {
                        Index = 0,
                        Subindex = 0,
                        BitLen = dataBitLength % 240,
                        Name = "Undefined",
                        RootVarName = pdoEntryName,
                    });
            }
            bitEntries.AddRange(alignmentEntries); // add the new entry at the end

            // now calculate all the byte aligments
            pdo.Fixed = false;
            // Once it has a user-added entry the PDO is neither fixed nor virtual; DeleteVariable
            // sets Virtual again only when the list ends up empty.
            pdo.Virtual = false;
            // Re-padding after appending keeps the new entry byte-aligned after any preceding
            // sub-byte entries.
            this.UpdateAlignmentEntry(bitEntries);

            return slave.PdosData.Write(pdo, null, bitEntries, false);
        }

        /// <summary>
        /// Removes pdoEntry and every entry sharing its non-null RootVarName, which includes its
        /// 240-bit fillers. It then drops old padding, marks the PDO virtual if nothing is left,
        /// clears Mandatory, re-pads and writes. An entry whose RootVarName is null removes only
        /// itself.
        /// </summary>
        public void DeleteVariable(SyvoLioSlavePdo.Pdo pdo, SyvoLioSlavePdo.PdoEntry pdoEntry)
        {
            List<SyvoLioSlavePdo.PdoEntry> bitEntries = pdo.PdoEntries.ToList();
            bitEntries.Remove(pdoEntry);
            // Enumerates a separate copy of pdo.PdoEntries while removing from bitEntries, so no
            // list is changed while it is being enumerated.
            foreach (SyvoLioSlavePdo.PdoEntry entry in pdo.PdoEntries.ToList().Where(x => (x.RootVarName != null) && (x.RootVarName == pdoEntry.RootVarName)))
            {
                bitEntries.Remove(entry);
            }

            this.RemoveAlignmentEntryWithSizeZero(bitEntries);
            // Checked after padding is removed, so a PDO left with nothing but padding counts as
            // empty.
            if (bitEntries.Count == 0)
            {
                pdo.Virtual = true;
            }
            pdo.Mandatory = false;
            this.UpdateAlignmentEntry(bitEntries);
            this.Slave.PdosData.Write(pdo, null, bitEntries, false);
        }

        /// <summary>
        /// Runs MoveItem with its last argument true over all of the PDO's variables. Returns false
        /// when the PDO has no variables or pdoEntry has no variable.
        /// </summary>
        public bool CanMoveVariable(SyvoLioSlavePdo.Pdo pdo, SyvoLioSlavePdo.PdoEntry pdoEntry, int step)
        {
            List<Variable> variables = this.Variables.Where(x => x.Pdo == pdo).ToList();

            if (variables.Count == 0)
            {
                return false;
            }
            Variable item = this.Variables.FirstOrDefault(x => ((x.Pdo == pdo) && (x.PdoEntry == pdoEntry)));
            if (item == null)
            {
                return false;
            }

            return SyvoLioSlavePdo.MoveItem(variables, item, step, true);
        }

        /// <summary>
        /// Considers only the PDO's non-alignment variables. MoveItem is called first with true and
        /// then with false, and the rebuild below follows the order of variables after the second
        /// call. Variables must reflect the PDO's current entries, so Read has to run after each
        /// write.
        /// </summary>
        public void MoveVariable(SyvoLioSlavePdo.Pdo pdo, SyvoLioSlavePdo.PdoEntry pdoEntry, int step)
        {
            var variables = this.Variables.Where(x => ((x.Pdo == pdo) && !x.IsAlignmentEntry)).ToArray();
            var item = variables.FirstOrDefault(x => (x.Pdo == pdo) && (x.PdoEntry == pdoEntry));
            if (item == null)
            {
                return;
            }

            if (!SyvoLioSlavePdo.MoveItem(variables, item, step, true))
            {
                return;
            }

            if (!SyvoLioSlavePdo.MoveItem(variables, item, step, false))
            {
                return;
            }

            // Reread from pdo to get each array's fillers; the old padding is dropped here and
            // regenerated after the reorder.
            List<SyvoLioSlavePdo.PdoEntry> entries = pdo.PdoEntries.ToList();
            this.RemoveAlignmentEntryWithSizeZero(entries);
            List<SyvoLioSlavePdo.PdoEntry> newEntries = new List<SyvoLioSlavePdo.PdoEntry>();
            // Each variable contributes either its own entry, when it has no RootVarName, or every
            // entry sharing that RootVarName in its existing order, so an array's first entry and
            // its fillers move as one block.
            foreach (Variable v in variables)
            {
                if (v.PdoEntry.RootVarName == null)
                {
                    newEntries.Add(v.PdoEntry);
                }
                else
                {
                    List<SyvoLioSlavePdo.PdoEntry> alignEntries = entries.Where(x => x.RootVarName == v.PdoEntry.RootVarName).ToList();
                    newEntries.AddRange(alignEntries);
                }
            }
            this.UpdateAlignmentEntry(newEntries);
            this.Slave.PdosData.Write(pdo, null, newEntries, false);
        }

        /// <summary>
        /// Returns the smallest Offset among variables whose PDO has this index and direction, or 0
        /// when there are none; e.g. offsets 48, 32 and 40 give 32.
        /// </summary>
        public uint CalculatePdoOffset(uint pdoIndex, bool isOutput)
        {
            uint? offset = null;

            foreach (Variable v in this.Variables)
            {
                if (v.Pdo.Index != pdoIndex || v.Pdo.IsOutput != isOutput)
                {
                    continue;
                }

                if (offset == null || v.Offset <= offset)
                {
                    offset = v.Offset;
                }
            }

            return (offset ?? 0);
        }

        /// <summary>
        /// Wraps the given list without copying, so Get and Size always read the list as it is now.
        /// The constructor throws ArgumentNullException when AssertListArgument returns true.
        /// </summary>
        public class ItemListAliasVariable : EcListHelper.IItemList
        {
            private readonly List<AliasVariable> _list;

            public ItemListAliasVariable(List<AliasVariable> list)
            {
                if (DraneZa.Logger.InternalError.AssertListArgument(list, StringTable.LookupText2161()))
                    throw new ArgumentNullException("list");

                _list = list;
            }

            /// <summary>
            /// Indexes the list directly, so an index outside 0..Size()-1 throws
            /// ArgumentOutOfRangeException.
            /// </summary>
            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            public int Size()
            {
                return _list.Count;
            }
        }

        public class AliasVariable : EcListHelper.IItem
        {
            public uint PdoIndex { get; set; }
            public uint PdoEntryIndex { get; set; }
            public uint PdoEntrySubIndex { get; set; }
            public string Name { get; set; }
            public string FullName { get; set; }
            public uint AbsoluteOffset { get; set; }
            public uint Size { get; set; }
            public string DataTypeName { get; set; }
            public bool IsOutput { get; set; }
            public bool IsRelativeOffset { get; set; }

            /// <summary>
            /// Identifies the alias by key values only, so renaming keeps the same text; e.g. index
            /// 24576, entry 1, subindex 0, input and offset 16 give 24576.1.0.False.16.
            /// </summary>
            public string ToListItem()
            {
                return string.Format("{0}.{1}.{2}.{3}.{4}", this.PdoIndex, this.PdoEntryIndex, this.PdoEntrySubIndex, this.IsOutput, this.AbsoluteOffset);
            }

            /// <summary>
            /// Unlike ToListItem this also covers Name, DataTypeName, Size and IsRelativeOffset, so
            /// renaming changes the value; a null or empty string adds nothing.
            /// </summary>
            public int ToHashItem()
            {
                return (string.Empty + this.PdoIndex + this.PdoEntryIndex + this.PdoEntrySubIndex +
                       ((string.IsNullOrEmpty(this.Name)) ? string.Empty : this.Name) +
                       ((string.IsNullOrEmpty(this.DataTypeName)) ? string.Empty : this.DataTypeName) +
                       this.Size.ToString() +
                       this.AbsoluteOffset.ToString() +
                       this.IsOutput.ToString() +
                       this.IsRelativeOffset.ToString()).GetHashCode();
            }

            public override string ToString()
            {
                return (string.IsNullOrEmpty(this.Name)) ? "Undefined" : this.Name;
            }
        }

        /// <summary>
        /// Same live, non-copying wrapper as ItemListAliasVariable, for Variable lists.
        /// </summary>
        public class ItemListVariable : EcListHelper.IItemList
        {
            private readonly List<Variable> _list;

            public ItemListVariable(List<Variable> list)
            {
                if (DraneZa.Logger.InternalError.AssertListArgument(list, StringTable.LookupText2163()))
                    throw new ArgumentNullException("list");

                _list = list;
            }

            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            public int Size()
            {
                return _list.Count;
            }
        }

        public class Variable : EcListHelper.IItem
        {
            public SyvoLioSlaveVariables Parent { get; set; }

            public string Path { get; set; }

            public string Name { get; set; }

            public string CustomName { get; set; }

            public uint Offset { get; set; }

            /// <summary>
            /// Read grows this by the size of every continuation entry it folds into the variable.
            /// </summary>
            public uint Size { get; set; }

            public string DataType { get; set; }

            public bool IsInput { get; set; }

            /// <summary>
            /// Three states, stored unchanged into the PdoEntry by WriteEnabled.
            /// </summary>
            public bool? EnabledForExport { get; set; }

            public bool IsInWatchlist { get; set; }

            /// <summary>
            /// Read sets this when the entry's Format() is null; MoveVariable leaves such variables
            /// out of the move.
            /// </summary>
            public bool IsAlignmentEntry { get; set; }

            public string Comment { get; set; }

            public uint PdoIndex { get; set; }

            public uint PdoEntryIndex { get; set; }

            public uint PdoEntrySubIndex { get; set; }

            public SyvoLioSlavePdo.Pdo Pdo { get; set; }

            public SyvoLioSlavePdo.PdoEntry PdoEntry { get; set; }

            /// <summary>
            /// A non-empty CustomName always wins. Otherwise the result is Path + Name, Path +
            /// "Undefined" when only Name is empty, or empty when Path and Name are both empty;
            /// e.g. Path A\B\ with Name X gives A\B\X.
            /// </summary>
            public string FullName
            {
                get
                {
                    if (!string.IsNullOrEmpty(CustomName))
                    {
                        return CustomName;
                    }
                    else if (string.IsNullOrEmpty(Path) && string.IsNullOrEmpty(Name))
                    {
                        return string.Empty;
                    }
                    else if (!string.IsNullOrEmpty(Name))
                    {
                        return Path + Name;
                    }
                    return Path + "Undefined";
                }
            }

            public Variable(SyvoLioSlaveVariables parent) { Parent = parent; }

            /// <summary>
            /// Empty when either the PDO or the entry wasn't resolved by Read; otherwise it joins
            /// their own list keys with a dot.
            /// </summary>
            public string ToListItem()
            {
                if (this.Pdo == null || this.PdoEntry == null)
                {
                    return string.Empty;
                }

                return string.Format("{0}.{1}", this.Pdo.ToListItem(), this.PdoEntry.ToListItem());
            }

            public int ToHashItem()
            {
                /* Offset, CustomName and EnabledForExport are excluded since they are not supposed to invalidate a data exchange PDO */
                return ((String.Empty) +
                        ((this.Pdo == null) ? string.Empty : this.Pdo.ToListItem()) +
                        ((this.PdoEntry == null) ? string.Empty : this.PdoEntry.ToListItem()) +
                        ((string.IsNullOrEmpty(this.Name)) ? string.Empty : this.Name) +
                        ((string.IsNullOrEmpty(this.Comment)) ? string.Empty : this.Comment) +
                        ((string.IsNullOrEmpty(this.DataType)) ? string.Empty : this.DataType) +
                        this.Size.ToString()).GetHashCode();
            }

            /// <summary>
            /// Indices print in decimal, e.g. 24576.1.0.Speed; a variable without a name shows
            /// Undefined instead.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(this.Name))
                {
                    return "Undefined";
                }
                return string.Format("{0}.{1}.{2}.{3}", this.PdoIndex, this.PdoEntryIndex, this.PdoEntrySubIndex, this.Name);
            }
        }
    }
}
