using System.Collections.Generic;
using System.Linq;
using SolreDor.Xml.Esi;

namespace App.Configuration
{
    /// <summary>
    /// One distributed clock operation mode of a slave's description: name, activation bytes
    /// (0x0980 latch/cyclic unit control, 0x0981 sync activation), SYNC0/SYNC1 cycle and shift
    /// times with their factors, and the sync manager assignment of the mode. The short
    /// accessors A()…g() are the names the DC editor uses; the properties are the names of the
    /// EEPROM writer and the cycle time computation.
    /// </summary>
    internal class DcOpModeRecord
    {
        private string name;
        private string description;
        private byte regLatch;
        private byte regSyncControl;
        private int? factorCycleTimeSync0;
        private uint cycleTimeSync0;
        private int? factorShiftTimeSync0;
        private int shiftTimeSync0;
        private int? factorCycleTimeSync1;
        private uint cycleTimeSync1;
        private int? factorShiftTimeSync1;
        private int shiftTimeSync1;
        private List<DcOpModeRecord.ajs> assignments = new List<DcOpModeRecord.ajs>();

        /// <summary>Copies an operation mode of the description; missing times read as 0.</summary>
        public static DcOpModeRecord FromEsi(EcEsiInfoDcOpMode esi)
        {
            DcOpModeRecord result = new DcOpModeRecord();
            result.name = esi.Name;
            result.description = esi.Desc;
            result.regLatch = esi.RegLatch;
            result.regSyncControl = esi.RegSyncControl;
            result.factorCycleTimeSync0 = esi.FactorCycleTimeSync0;
            result.cycleTimeSync0 = esi.CycleTimeSync0 ?? 0u;
            result.factorShiftTimeSync0 = esi.FactorShiftTimeSync0;
            result.shiftTimeSync0 = esi.ShiftTimeSync0 ?? 0;
            result.factorCycleTimeSync1 = esi.FactorCycleTimeSync1;
            result.cycleTimeSync1 = esi.CycleTimeSync1 ?? 0u;
            result.factorShiftTimeSync1 = esi.FactorShiftTimeSync1;
            result.shiftTimeSync1 = esi.ShiftTimeSync1 ?? 0;
            if (esi.SmList != null)
            {
                foreach (EcEsiInfoDcOpMode.Sm sm in esi.SmList)
                {
                    SmAssignment assignment = new SmAssignment();
                    assignment.SyncManager = (uint)sm.No;
                    assignment.Pdos = (sm.Pdos ?? new List<EcEsiInfoDcOpMode.Sm.Pdo>())
                        .Select(pdo => new SmAssignment.PdoReference { Index = pdo.Index, RepeatCount = pdo.OsFac })
                        .ToList();
                    result.assignments.Add(assignment);
                }
            }

            return result;
        }

        #region Short accessors

        public string A()
        {
            return name;
        }

        public void A(string value)
        {
            name = value;
        }

        public string a()
        {
            return description;
        }

        public void a(string value)
        {
            description = value;
        }

        public byte B()
        {
            return regLatch;
        }

        public void A(byte value)
        {
            regLatch = value;
        }

        public byte b()
        {
            return regSyncControl;
        }

        public void a(byte value)
        {
            regSyncControl = value;
        }

        public int? C()
        {
            return factorCycleTimeSync0;
        }

        public void A(int? value)
        {
            factorCycleTimeSync0 = value;
        }

        public uint c()
        {
            return cycleTimeSync0;
        }

        public void A(uint value)
        {
            cycleTimeSync0 = value;
        }

        public int? D()
        {
            return factorShiftTimeSync0;
        }

        public void a(int? value)
        {
            factorShiftTimeSync0 = value;
        }

        public int E()
        {
            return shiftTimeSync0;
        }

        public void A(int value)
        {
            shiftTimeSync0 = value;
        }

        public int? e()
        {
            return factorCycleTimeSync1;
        }

        public void B(int? value)
        {
            factorCycleTimeSync1 = value;
        }

        public uint F()
        {
            return cycleTimeSync1;
        }

        public void a(uint value)
        {
            cycleTimeSync1 = value;
        }

        public int? f()
        {
            return factorShiftTimeSync1;
        }

        public void b(int? value)
        {
            factorShiftTimeSync1 = value;
        }

        public int g()
        {
            return shiftTimeSync1;
        }

        public void a(int value)
        {
            shiftTimeSync1 = value;
        }

        /// <summary>The sync manager assignment of the mode (SmAssignment entries).</summary>
        public List<DcOpModeRecord.ajs> H()
        {
            return assignments;
        }

        public void A(List<DcOpModeRecord.ajs> value)
        {
            assignments = value;
        }

        /// <summary>Key to find the mode again: the name, followed by the description unless the
        /// mode is the plain distributed clock mode.</summary>
        public string dfm()
        {
            if (name == null)
            {
                return null;
            }

            if (name.Equals("DC"))
            {
                return name;
            }

            return name + "-" + description;
        }

        /// <summary>The SYNC0 signal is activated (0x0981 bit 1).</summary>
        public bool h()
        {
            return (regSyncControl & 0x02) != 0;
        }

        /// <summary>The SYNC1 signal is activated (0x0981 bit 2).</summary>
        public bool I()
        {
            return (regSyncControl & 0x04) != 0;
        }

        /// <summary>The cyclic unit is activated (0x0981 bit 0).</summary>
        public bool i()
        {
            return (regSyncControl & 0x01) != 0;
        }

        /// <summary>The cyclic unit is controlled by the PDI (0x0980 bit 0).</summary>
        public bool J()
        {
            return (regLatch & 0x01) != 0;
        }

        /// <summary>Latch unit 0 is used (0x0980 bit 4).</summary>
        public bool j()
        {
            return (regLatch & 0x10) != 0;
        }

        /// <summary>Latch unit 1 is used (0x0980 bit 5).</summary>
        public bool K()
        {
            return (regLatch & 0x20) != 0;
        }

        #endregion

        #region Named values

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string GetName()
        {
            return name;
        }

        public byte RegLatch
        {
            get { return regLatch; }
            set { regLatch = value; }
        }

        public byte RegSyncControl
        {
            get { return regSyncControl; }
            set { regSyncControl = value; }
        }

        public uint CycleTimeSync0
        {
            get { return cycleTimeSync0; }
            set { cycleTimeSync0 = value; }
        }

        public int? FactorCycleTimeSync0
        {
            get { return factorCycleTimeSync0; }
            set { factorCycleTimeSync0 = value; }
        }

        public int ShiftTimeSync0
        {
            get { return shiftTimeSync0; }
            set { shiftTimeSync0 = value; }
        }

        public int ShiftTimeSync1
        {
            get { return shiftTimeSync1; }
            set { shiftTimeSync1 = value; }
        }

        public int? CycleTimeSync0Factor
        {
            get { return factorCycleTimeSync0; }
        }

        public uint CycleTimeSync1
        {
            get { return cycleTimeSync1; }
        }

        public int? CycleTimeSync1Factor
        {
            get { return factorCycleTimeSync1; }
        }

        /// <summary>The mode uses SYNC0 (h()).</summary>
        public bool UseSync0
        {
            get { return h(); }
        }

        /// <summary>The mode uses SYNC1 (I()).</summary>
        public bool UseSync1
        {
            get { return I(); }
        }

        // The batch configuration names the operation mode by its name: Id of a listed mode,
        // OpModeId and OperMode of the active one.

        public string Id
        {
            get { return name; }
        }

        public string OpModeId
        {
            get { return name; }
        }

        public string OperMode
        {
            get { return name; }
        }

        // The names of the cycle time computation (DcSlaveSync): the bus cycle factor and time
        // of SYNC0, the SYNC0 shift, and the cycle and shift of SYNC1.

        public int? CycleFactor
        {
            get { return factorCycleTimeSync0; }
        }

        public uint SyncCycleTime
        {
            get { return cycleTimeSync0; }
        }

        public int ShiftOffset
        {
            get { return shiftTimeSync0; }
        }

        public int? ShiftFactor
        {
            get { return factorShiftTimeSync0; }
        }

        public int? Sync0Factor
        {
            get { return factorCycleTimeSync1; }
        }

        public uint Sync0CycleTime
        {
            get { return cycleTimeSync1; }
        }

        public int Sync0Shift
        {
            get { return shiftTimeSync1; }
        }

        public List<DcOpModeRecord.ajs> Assignments
        {
            get { return assignments; }
        }

        /// <summary>The mode runs the slave on the SYNC signals of the cyclic unit.</summary>
        public bool IsDcSync
        {
            get { return i(); }
        }

        /// <summary>The mode activates nothing of the distributed clock.</summary>
        public bool IsFreeRun
        {
            get { return regLatch == 0 && regSyncControl == 0; }
        }

        /// <summary>The mode uses latch units only and runs on the sync manager events.</summary>
        public bool IsSmSync
        {
            get { return !IsDcSync && !IsFreeRun; }
        }

        /// <summary>The mode is the plain distributed clock mode of the description (named DC, as in dfm()).</summary>
        public bool IsDefault()
        {
            return name != null && name.Equals("DC");
        }

        /// <summary>The mode is preferred where the distributed clock is configured: it runs on the SYNC signals.</summary>
        public bool IsPreferred()
        {
            return IsDcSync;
        }

        /// <summary>The mode has no name, so it cannot be offered or found by name.</summary>
        public bool IsHidden()
        {
            return string.IsNullOrEmpty(name);
        }

        #endregion

        /// <summary>Base of the entries of the sync manager assignment list.</summary>
        public class ajs
        {
        }

        /// <summary>The PDOs one operation mode assigns to one sync manager.</summary>
        public class SmAssignment : ajs
        {
            public IEnumerable<DcOpModeRecord.SmAssignment.PdoReference> Pdos { get; set; }

            public uint SyncManager { get; set; }

            /// <summary>One PDO of the assignment; RepeatCount is the oversampling factor.</summary>
            public class PdoReference
            {
                public uint Index { get; set; }

                public int? RepeatCount { get; set; }
            }
        }
    }
}
