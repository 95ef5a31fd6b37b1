using System.Collections.Generic;
using App.Configuration;
using SolreDor;
using SolreDor.Xml.Esi;
using SlaveInfo = App.Options.SlaveInfo;

namespace Configuration
{
    /// <summary>
    /// The distributed clock part of a slave's description: its operation modes and the one that
    /// is active. DcSlaveSync adds the timing values computed from the active mode.
    /// </summary>
    internal class DcConfiguration
    {
        private readonly List<DcOpModeRecord> opModes;

        private DcOpModeRecord opMode;

        public DcConfiguration(SlaveInfo aSlave)
        {
            Slave = aSlave;
            opModes = new List<DcOpModeRecord>();
        }

        /// <summary>
        /// Reads the distributed clock settings of the slave in the info. Returns null when the
        /// description has no distributed clock or no operation mode; otherwise the first
        /// operation mode of the description is active.
        /// </summary>
        public static DcSlaveSync A(EcSerializationInfo info, SlaveInfo slave)
        {
            if (info == null || info.SlaveConfiguration == null || info.SlaveConfiguration.B() == null)
            {
                return null;
            }

            EcEsiInfoDc esiDc = info.SlaveConfiguration.B().Dc;
            if (esiDc == null || esiDc.OpModes == null || esiDc.OpModes.Count == 0)
            {
                return null;
            }

            DcSlaveSync result = new DcSlaveSync(slave);
            foreach (EcEsiInfoDcOpMode esiOpMode in esiDc.OpModes)
            {
                result.OpModes.Add(DcOpModeRecord.FromEsi(esiOpMode));
            }

            result.ReferenceClock = esiDc.TimeLoopControlOnly;
            result.SetActiveOpMode(result.OpModes[0]);
            return result;
        }

        /// <summary>The slave settings these distributed clock settings belong to.</summary>
        public SlaveInfo Slave { get; private set; }

        /// <summary>The operation modes of the description, in description order.</summary>
        public List<DcOpModeRecord> OpModes
        {
            get { return opModes; }
        }

        public List<DcOpModeRecord> d()
        {
            return opModes;
        }

        /// <summary>The active operation mode.</summary>
        public DcOpModeRecord OpMode
        {
            get { return opMode; }
        }

        public DcOpModeRecord E()
        {
            return opMode;
        }

        public void SetActiveOpMode(DcOpModeRecord mode)
        {
            opMode = mode;
        }

        public void A(DcOpModeRecord mode)
        {
            SetActiveOpMode(mode);
        }

        /// <summary>
        /// True when the description restricts the clock to the time loop control; such a
        /// slave gets no distributed clock start-up commands. Null when the description leaves
        /// it open.
        /// </summary>
        public bool? ReferenceClock { get; set; }

        /// <summary>
        /// True when the active operation mode activates a unit of the distributed clock (its
        /// activation word is not 0).
        /// </summary>
        public bool DcEnabled
        {
            get { return opMode != null && (opMode.B() != 0 || opMode.b() != 0); }
        }

        public bool e()
        {
            return DcEnabled;
        }

        public bool IsEnabled()
        {
            return DcEnabled;
        }

        /// <summary>
        /// SYNC0 cycle time in ns: the one the active operation mode gives (0 when it takes the
        /// cycle from the bus cycle); DcSlaveSync gives the computed one.
        /// </summary>
        public virtual uint GetCycleTime()
        {
            return opMode != null ? opMode.c() : 0u;
        }

        /// <summary>True when the active operation mode generates the SYNC0 signal.</summary>
        public bool Sync0Enabled
        {
            get { return opMode != null && opMode.h(); }
        }
    }
}
