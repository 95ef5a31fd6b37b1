/*
 * Writes a C source file that describes a device's slaves as nested tables, each written as one
 * line of text assembled from StringTable fragments. The public static Generate checks its
 * arguments, creates a private instance and calls WriteFile, which opens the stream and hands it
 * to GenerateFile. GenerateFile writes the fixed header and description blocks, keeps one slave
 * per identity, and calls the slave overload of Generate for each one before writing the table
 * that lists them. The slave overload writes tasks, layouts, and input and output PDOs (through
 * the PDO overload) before the slave record that names them, so each identifier is written before
 * any line that uses it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using Slaves;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Code generator class to generate C code to initialise a network. Note that this class
    /// should not be used by external programs.
    /// </summary>
    public class EcEsiToCGenerator
    {
        /// <summary>
        /// The constructor is private, so the static Generate method is the only way to get an
        /// instance.
        /// </summary>
        private EcEsiToCGenerator()
        {
        }

        /// <summary>
        /// Generates the C file
        /// </summary>
        /// <param name="device">Device</param>
        /// <param name="fileName">File path</param>
        /// <returns></returns>
        public static bool Generate(SyvoLioDevice device, string fileName)
        {
            // Each guard returns false, and nothing is written, when Logger.InternalError.Assert
            // returns true for its check.
            if (Logger.InternalError.Assert(device != null, StringTable.Text470())) return false;
            if (Logger.InternalError.Assert(! string.IsNullOrEmpty(fileName), StringTable.Text471())) return false;
            // The instance holds no fields, so a fresh one per call shares no state between
            // generations.
            EcEsiToCGenerator generator = new EcEsiToCGenerator();
            return generator.WriteFile(device, fileName);
        }

        #region Generate - private implementation

        /// <summary>
        /// Generates a C code file, fileName that can be used to initialise a network
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="fileName">File path</param>
        /// <returns></returns>
        private bool WriteFile(SyvoLioDevice device, string fileName = null)
        {
            // This repeats the device check because WriteFile is reachable without going through
            // the public Generate.
            if (Logger.InternalError.Assert(device != null, StringTable.Text472())) return false;

            try
            {
                // A null fileName falls back to StringTable.Text473; an empty string is not
                // replaced here.
                fileName = fileName ?? StringTable.Text473();
                // The using block disposes the writer even when GenerateFile throws, so buffered
                // lines are flushed and the file handle is released before the catch runs.
                using (StreamWriter stream = new StreamWriter(fileName))
                    GenerateFile(device, stream);
            }
            catch (Exception e)
            {
                // Any exception from opening or writing, including an index error from the version
                // split below, is reported through the device's EniEngine with SolreDorCode.EDebug
                // and turned into a false result.
                device.AppInstance.EniEngine.Notify(SolreDorCode.EDebug, e);
                return false;
            }

            return true;
        }

        private void GenerateFile(SyvoLioDevice device, StreamWriter stream)
        {
            // The first line combines an OEM value looked up by key with the assembly version
            // through a format string.
            stream.WriteLine(StringTable.GetString199() + string.Format(StringTable.Text474(), DraneZa.EcOemDataManager.Instance.Get(StringTable.GetString201()), SolreDorDefaults.AssemblyVersionString));

            // Fixed heading lines are written in array order, one per WriteLine.
            string[] heading =
            {
                StringTable.GetString202(), StringTable.GetString203(), StringTable.GetString58(),
                StringTable.Text475(), StringTable.Text476(), StringTable.GetString58(),
                StringTable.GetString206(), StringTable.GetString58()
            };
            foreach (string line in heading)
                stream.WriteLine(line);

            // Version
            string[] version = SolreDorDefaults.AssemblyVersionString.Split(new char[] { '.' });
            stream.WriteLine(StringTable.GetString207() + version[0]);
            stream.WriteLine(StringTable.GetString208() + version[1]);

            string[] description =
            {
                StringTable.GetString58(),
                StringTable.Text477(), StringTable.GetString211(), StringTable.Text478(), StringTable.Text479(),
                StringTable.Text480(), StringTable.Text481(), StringTable.Text482(), StringTable.Text483(),
                StringTable.GetString58(),
                StringTable.Text484(), StringTable.GetString211(), StringTable.Text485(), StringTable.Text478(),
                StringTable.Text481(), StringTable.Text486(), StringTable.Text487(), StringTable.Text488(),
                StringTable.GetString58(),
                StringTable.Text489(), StringTable.GetString211(), StringTable.Text490(), StringTable.Text491(),
                StringTable.Text492(), StringTable.Text493(), StringTable.Text494(), StringTable.Text495(),
                StringTable.GetString58(),
                StringTable.Text496(), StringTable.GetString211(), StringTable.Text497(), StringTable.Text498(),
                StringTable.Text499(), StringTable.Text500(), StringTable.Text501(), StringTable.Text502(),
                StringTable.Text503(), StringTable.Text504(),
                StringTable.GetString58(),
                StringTable.Text505(), StringTable.GetString211(), StringTable.Text506(), StringTable.Text507(),
                StringTable.Text508(), StringTable.Text509(), StringTable.Text510(),
                StringTable.GetString58(),
                StringTable.Text511(), StringTable.Text512(), StringTable.Text513(), StringTable.Text514(),
                StringTable.Text515(), StringTable.Text516(), StringTable.Text517(),
                StringTable.GetString58(),
                StringTable.Text518(), StringTable.GetString211(), StringTable.Text519(), StringTable.Text520(),
                StringTable.Text521(), StringTable.Text481(), StringTable.Text522(), StringTable.Text523(),
                StringTable.Text524(), StringTable.Text525(), StringTable.Text526(), StringTable.Text527(),
                StringTable.GetString58(),
                StringTable.Text528(), StringTable.Text529(), StringTable.Text530(), StringTable.Text531(),
                StringTable.GetString58(),
                StringTable.Text532(), StringTable.Text533(), StringTable.Text534(), StringTable.Text535(),
                StringTable.Text536(), StringTable.Text537(),
                StringTable.GetString58(),
                StringTable.Text538(), StringTable.Text539(),
                StringTable.GetString58(),
                StringTable.Text540(), StringTable.Text541(),
                StringTable.GetString58(),
                StringTable.Text542(), StringTable.Text543(),
                StringTable.GetString58(),
                StringTable.Text544(), StringTable.Text545(), StringTable.Text546(),
                StringTable.GetString58(),
                StringTable.Text547(), StringTable.GetString211(), StringTable.Text548(), StringTable.Text549(),
                StringTable.Text550(),
                StringTable.GetString58(),
                StringTable.Text551(),
                StringTable.GetString58()
            };
            foreach (string line in description)
                stream.WriteLine(line);

            // Keeps only the first slave in bus order for each VendorId, ProductCode and
            // RevisionNo triple; with five bus slaves where two pairs match, three remain and only
            // those three get C definitions.
            List<SyvoLioSlave> distinctSlaves = new List<SyvoLioSlave>();
            foreach (SyvoLioSlave slave in device.SlavesInBusOrder)
            {
                SyvoLioSlave current = slave;
                // Copying the loop variable into current gives the lambda its own variable for
                // each pass.
                if (!distinctSlaves.Any(known => known.VendorId == current.VendorId
                        && known.ProductCode == current.ProductCode
                        && known.RevisionNo == current.RevisionNo))
                    distinctSlaves.Add(current);
            }

            // Entries are appended with StringTable.Text552 as the separator whenever the
            // accumulated text is not empty, then the whole list is wrapped in a prefix and
            // suffix.
            string slavesTable = StringTable.GetString58();
            uint slaveNumber = 0;
            foreach (SyvoLioSlave slave in distinctSlaves)
            {
                if (slavesTable.Length > 0)
                    slavesTable += StringTable.Text552();
                // Slave names are StringTable.GetString254 plus a counter starting at 0, so the
                // first kept slave gets suffix 0 and the third gets suffix 2.
                string slaveName = StringTable.GetString254() + slaveNumber;
                // Each slave's own definitions are written to the stream before the table line,
                // which is built in memory and written only after the loop.
                Generate(slave, stream, slaveName);
                slavesTable = slavesTable + StringTable.Text553() + slaveName;
                ++slaveNumber;
            }

            // The declared size uses ListCount, so it is at least 1 even with no slaves.
            slavesTable = StringTable.Text554() + ListCount(distinctSlaves) + StringTable.Text555() + slavesTable;
            slavesTable += StringTable.Text556();
            stream.WriteLine(StringTable.Text557());
            stream.WriteLine(slavesTable);
            // This count line uses the real Count, which can be 0, while the table size above
            // never drops below 1.
            stream.WriteLine(StringTable.Text558() + distinctSlaves.Count + StringTable.Text559());
            stream.WriteLine(StringTable.GetString58());
            stream.WriteLine(StringTable.GetString243());
        }

        /// <summary>
        /// Counts a non-generic sequence by enumerating it, and returns 1 instead of 0 so a
        /// generated array size is never zero; 0 items give 1 and 3 items give 3.
        /// </summary>
        private static int ListCount(IEnumerable list)
        {
            int count = list.Cast<object>().Count();
            return count > 0 ? count : 1;
        }

        /// <summary>
        /// A null value returns defaultValue unchanged; otherwise the number is written in decimal,
        /// so 5 gives "5".
        /// </summary>
        private string StringOrDefault(uint? slaveRef, string defaultValue)
        {
            if (slaveRef == null)
                return defaultValue;

            return slaveRef.Value.ToString();
        }

        /// <summary>
        /// Writes one entry line per PDO entry, then that PDO's entry list, then the PDO record,
        /// and finally the list of all PDOs, so every name appears before the list that refers to
        /// it.
        /// </summary>
        private void Generate(IList<Pdo2> pdos, StreamWriter stream, string pdosID)
        {
            // Names derive from pdosID: PDO i is pdosID plus i, and its entry j is that PDO ID
            // plus StringTable.Text562 plus j.
            string pdosListName = pdosID + StringTable.Text560();
            string pdosList = StringTable.GetString58();

            int pdoItr = 0;

            // An empty PDO list still produces one list line, holding the StringTable.GetString22
            // placeholder and a declared size of 1 from ListCount.
            if (pdos.Count > 0)
            {
                foreach (Pdo2 pdo in pdos)
                {
                    string pdoID = pdosID + pdoItr;
                    string entriesListName = pdoID + StringTable.Text561();
                    string entriesList = StringTable.GetString58();
                    int entryItr = 0;

                    if (pdo.Entries.Count > 0)
                    {
                        foreach (PdoEntry2 entry in pdo.Entries)
                        {
                            // The separator goes in before each entry except the first one added
                            // to a non-empty accumulator.
                            if (entriesList.Length > 0)
                                entriesList += StringTable.Text552();

                            string entryID = pdoID + StringTable.Text562() + entryItr;
                            // Width is formatted with StringTable.Text565 as its format string,
                            // and a null MaxSize is replaced by StringTable.Text566.
                            stream.WriteLine(StringTable.Text563()
                                + entryID
                                + StringTable.Text564()
                                + entry.Width.ToString(StringTable.Text565())
                                + StringTable.Text552()
                                + StringOrDefault(entry.MaxSize, StringTable.Text566())
                                + StringTable.Text552()
                                + entry.Offset
                                + StringTable.Text567()
                                + entry.DataType
                                + StringTable.Text568()
                                + entry.Format
                                + StringTable.Text569());
                            entriesList = entriesList + StringTable.Text553() + entryID;
                            entryItr++;
                        }
                    }
                    else
                    {
                        // A PDO with no entries gets the placeholder element, matching the size of
                        // 1 that ListCount gives for an empty list.
                        entriesList += StringTable.GetString22();
                    }

                    // The array size comes from ListCount, while the PDO record below carries the
                    // real entry count, which may be 0.
                    entriesList = StringTable.Text570() + entriesListName + StringTable.GetString76() + ListCount(pdo.Entries)
                            + StringTable.Text555() + entriesList;
                    entriesList += StringTable.Text556();
                    stream.WriteLine(entriesList);

                    // A null SyncManager is written as StringTable.Text573; the object index uses
                    // the same format string as the entry widths.
                    stream.WriteLine(StringTable.Text571()
                            + pdoID
                            + StringTable.Text572()
                            + StringOrDefault(pdo.SyncManager, StringTable.Text573())
                            + StringTable.Text574()
                            + pdo.ObjectIndex().ToString(StringTable.Text565())
                            + StringTable.Text567()
                            + pdo.Name
                            + StringTable.Text575()
                            + entriesListName
                            + StringTable.Text576()
                            + pdo.Entries.Count
                            + StringTable.Text556());
                    // The PDO ID is added to the list only after its record line has been written.
                    if (pdosList.Length > 0)
                        pdosList += StringTable.Text552();
                    pdosList = pdosList + StringTable.Text553() + pdoID;
                    pdoItr++;
                }
            }
            else
            {
                // Same placeholder rule as for empty entry lists, so the declared array is never
                // empty.
                pdosList += StringTable.GetString22();
            }

            // The list prefix, name, declared size and items are joined the same way as the entry
            // list, and the closing suffix is added afterwards.
            pdosList = StringTable.Text577() + pdosListName + StringTable.GetString76() + ListCount(pdos)
                        + StringTable.Text555() + pdosList;
            pdosList += StringTable.Text556();

            stream.WriteLine(pdosList);
        }

        /// <summary>
        /// Collects identity, mailbox, module and DC-sync values from the slave's builder, writes
        /// the task, layout and PDO tables, and ends with one record line that references all of
        /// them by name and count.
        /// </summary>
        private void Generate(SyvoLioSlave slave, StreamWriter stream, string slaveID)
        {
            string name = slave.SlaveConfig.Builder().Name;
            uint vendorId = slave.SlaveConfig.Identity.VendorId;
            uint productCode = slave.SlaveConfig.Builder().ProductCode;
            // A null RevisionNo is written as 0.
            uint revisionNo = slave.SlaveConfig.Builder().RevisionNo ?? 0;
            string description = slave.SlaveConfig.Builder().Description;

            // Each mailbox protocol that is present sets one bit: AoE 1, EoE 2, CoE 4, FoE 8, SoE
            // 16, VoE 32, so CoE and FoE together give 12; with no Mailbox the value stays 0.
            int eniFlags = 0;
            if (slave.SlaveConfig.Builder().Mailbox != null)
            {
                eniFlags |= slave.SlaveConfig.Builder().Mailbox.AoE == null ? 0 : 1;
                eniFlags |= slave.SlaveConfig.Builder().Mailbox.Eoe != null ? 2 : 0;
                eniFlags |= slave.SlaveConfig.Builder().Mailbox.Coe != null ? 4 : 0;
                eniFlags |= slave.SlaveConfig.Builder().Mailbox.Foe != null ? 8 : 0;
                eniFlags |= slave.SlaveConfig.Builder().Mailbox.Soe != null ? 16 : 0;
                eniFlags |= slave.SlaveConfig.Builder().Mailbox.VoE != null ? 32 : 0;
            }
            // Set to 1 only when the slave configuration's source reports it was imported.
            int generationReasonFlags = slave.SlaveConfig.Source().IsImported() ? 1 : 0;

            // All four values stay 0 unless GetModuleInfo() and its C() result are both non-null.
            uint[] fmmuOrders = new uint[4];
            if (slave.SlaveConfig.Builder().GetModuleInfo() != null && slave.SlaveConfig.Builder().GetModuleInfo().C() != null)
            {
                byte[] eniFmmuOrder = slave.SlaveConfig.Builder().GetModuleInfo().C();
                // Each value combines two bytes with the odd-indexed byte as the high byte, so
                // bytes 0x34, 0x12 give 0x1234 (4660); indexes up to 7 are read, so the array must
                // hold at least eight bytes.
                fmmuOrders[0] = ((uint)eniFmmuOrder[1]) << 8 | eniFmmuOrder[0];
                fmmuOrders[1] = ((uint)eniFmmuOrder[3]) << 8 | eniFmmuOrder[2];
                fmmuOrders[2] = ((uint)eniFmmuOrder[5]) << 8 | eniFmmuOrder[4];
                fmmuOrders[3] = ((uint)eniFmmuOrder[7]) << 8 | eniFmmuOrder[6];
            }
            // Each is 1 only when GetModuleInfo() is non-null and its d() (here) or E() (next
            // line) returns true, and 0 otherwise.
            int ecatStateOperational = (slave.SlaveConfig.Builder().GetModuleInfo() == null || ! slave.SlaveConfig.Builder().GetModuleInfo().d() ? 0 : 1);
            int ecatLoopOperational = (slave.SlaveConfig.Builder().GetModuleInfo() == null || ! slave.SlaveConfig.Builder().GetModuleInfo().E() ? 0 : 1);
            int ecatStateInit = slave.SlaveConfig.Builder().HasIdentificationReg134() ? 1 : 0;
            int tdmaScheduleInfo = slave.SlaveConfig.Builder().DcSync != null ? 1 : 0;
            // Uses ReferenceEquals, so the flag is 1 only when the device settings hold this exact
            // slave object as ReferenceClock, not merely an equal one.
            int tdmaScheduleReferenceClock = ReferenceEquals(slave.Device.SettingsData2.Settings.ReferenceClock, slave) ? 1 : 0;
            // When DcSync is null, all four DC-derived values below are 0.
            uint tdmaFrameTimeNs = slave.SlaveConfig.Builder().DcSync != null ? slave.SlaveConfig.Builder().DcSync.SendCycleTime : 0u;
            int tdmaMaxReceiveSlip = slave.SlaveConfig.Builder().DcSync != null ? slave.SlaveConfig.Builder().DcSync.SystemTimeOffset : 0;
            int schedMaxReceiveSlip = slave.SlaveConfig.Builder().DcSync != null ? slave.SlaveConfig.Builder().DcSync.DriftCorrection : 0;
            // The shift binds tighter than the OR, so RegSyncControl 0x03 and RegLatch 0x01 give
            // 0x0301 (769).
            int schedLogicalAddress = slave.SlaveConfig.Builder().DcSync != null
                ? slave.SlaveConfig.Builder().DcSync.OpMode.RegSyncControl << 8 | slave.SlaveConfig.Builder().DcSync.OpMode.RegLatch
                : 0;
            // The tables below read CyclicTasks, InputPdos and OutputPdos through this local.
            InitCommandBuilder builder = slave.SlaveConfig.Builder();

            // Writes a line pairing the slave ID with its name ahead of the slave's tables.
            stream.WriteLine(StringTable.Text578() + slaveID + StringTable.GetString307() + name);

            int taskItr = 0;
            string tasksListName = slaveID + StringTable.Text579();
            string tasksList = StringTable.GetString58();
            if (builder.CyclicTasks.Count > 0)
            {
                // Task IDs are slaveID plus StringTable.Text585 plus a counter starting at 0.
                foreach (CyclicTaskInfo task in builder.CyclicTasks)
                {
                    // Levels other than Debug, Information, Warning and Fatal keep the
                    // StringTable.Text580 default.
                    string level = StringTable.Text580();
                    if (task.Level() == LogLevel.Debug)
                        level = StringTable.Text581();
                    else if (task.Level() == LogLevel.Information)
                        level = StringTable.Text582();
                    else if (task.Level() == LogLevel.Warning)
                        level = StringTable.Text583();
                    else if (task.Level() == LogLevel.Fatal)
                        level = StringTable.Text584();

                    string taskID = slaveID + StringTable.Text585() + taskItr;
                    // A null ShiftTime is written as 0, a constant 0 is always written in the
                    // fourth numeric slot, and null input or output flags become 0.
                    stream.WriteLine(StringTable.Text586()
                        + taskID
                        + StringTable.Text572()
                        + level
                        + StringTable.Text574()
                        + task.CycleTime().ToString(StringTable.Text565())
                        + StringTable.Text552()
                        + task.Priority()
                        + StringTable.Text552()
                        + (task.ShiftTime() ?? 0)
                        + StringTable.Text552()
                        + 0u
                        + StringTable.Text552()
                        + ((task.InputsEnabled() ?? false) ? 1 : 0)
                        + StringTable.Text552()
                        + ((task.OutputsEnabled() ?? false) ? 1 : 0)
                        + StringTable.Text556());
                    if (tasksList.Length > 0)
                        tasksList += StringTable.Text552();
                    tasksList = tasksList + StringTable.Text553() + taskID;
                    taskItr++;
                }
            }
            else
            {
                // An empty task list gets the same single placeholder element used for empty PDO
                // lists.
                tasksList += StringTable.GetString22();
            }
            tasksList = StringTable.Text587() + tasksListName + StringTable.GetString76() + ListCount(builder.CyclicTasks)
                + StringTable.Text555() + tasksList;
            tasksList += StringTable.Text556();
            stream.WriteLine(tasksList);

            // The layout list holds each layout's kind string directly rather than referring to
            // separately written lines.
            string layoutsListName = slaveID + StringTable.Text588();
            string layoutsList = StringTable.GetString58();
            if (slave.SlaveConfig.Builder().Fmmus.Count > 0)
            {
                foreach (LayoutUtil layout in slave.SlaveConfig.Builder().Fmmus)
                {
                    // Kinds other than Write, Read and ReadWrite fall back to StringTable.Text589,
                    // the same value used as the placeholder for an empty list.
                    string kind = StringTable.Text589();
                    if (layout.Kind == AttributeKind.Write)
                        kind = StringTable.Text590();
                    else if (layout.Kind == AttributeKind.Read)
                        kind = StringTable.Text591();
                    else if (layout.Kind == AttributeKind.ReadWrite)
                        kind = StringTable.Text592();

                    if (layoutsList.Length > 0)
                        layoutsList += StringTable.Text552();
                    layoutsList += kind;
                }
            }
            else
            {
                // With no Fmmus, the single placeholder matches the size of 1 from ListCount.
                layoutsList += StringTable.Text589();
            }
            layoutsList = StringTable.Text593() + layoutsListName + StringTable.GetString76() + ListCount(slave.SlaveConfig.Builder().Fmmus)
                + StringTable.Text555() + layoutsList;
            layoutsList += StringTable.Text556();
            stream.WriteLine(layoutsList);

            // Input PDO lines are written before output PDO lines, and both are written before the
            // slave record that names them.
            string inputPdosID = slaveID + StringTable.Text594();
            Generate(builder.InputPdos, stream, inputPdosID);
            string outputPdosID = slaveID + StringTable.Text595();
            Generate(builder.OutputPdos, stream, outputPdosID);

            // Vendor ID, product code and revision use StringTable.Text597 as their format and
            // eniFlags uses Text599; array names are paired with real counts, so an empty table is
            // referenced with count 0 even though its array was declared with size 1.
            stream.WriteLine(StringTable.Text596()
                + slaveID
                + StringTable.Text564()
                + vendorId.ToString(StringTable.Text597())
                + StringTable.Text574()
                + productCode.ToString(StringTable.Text597())
                + StringTable.Text574()
                + revisionNo.ToString(StringTable.Text597())
                + StringTable.Text567()
                + name
                + StringTable.Text568()
                + description
                + StringTable.Text598()
                + eniFlags.ToString(StringTable.Text599())
                + StringTable.Text552()
                + generationReasonFlags
                + StringTable.Text552()
                + ecatStateOperational
                + StringTable.Text552()
                + ecatLoopOperational
                + StringTable.Text552()
                + ecatStateInit
                + StringTable.Text552()
                + fmmuOrders[0]
                + StringTable.Text552()
                + fmmuOrders[1]
                + StringTable.Text552()
                + fmmuOrders[2]
                + StringTable.Text552()
                + fmmuOrders[3]
                + StringTable.Text552()
                + tdmaScheduleInfo
                + StringTable.Text552()
                + tdmaScheduleReferenceClock
                + StringTable.Text552()
                + tdmaFrameTimeNs
                + StringTable.Text552()
                + tdmaMaxReceiveSlip
                + StringTable.Text552()
                + schedMaxReceiveSlip
                + StringTable.Text552()
                + string.Format(StringTable.Text600(), schedLogicalAddress)
                + StringTable.Text601()
                + tasksListName
                + StringTable.Text576()
                + builder.CyclicTasks.Count
                + StringTable.Text601()
                + layoutsListName
                + StringTable.Text576()
                + builder.Fmmus.Count
                + StringTable.Text601()
                + inputPdosID
                + StringTable.Text602()
                + builder.InputPdos.Count
                + StringTable.Text601()
                + outputPdosID
                + StringTable.Text602()
                + builder.OutputPdos.Count
                + StringTable.Text559());
        }
        #endregion
    }
}
