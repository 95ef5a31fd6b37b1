using System;

namespace EniExport
{
    /// <summary>
    /// One master sync unit of the network configuration. The short accessors are the ones the
    /// sync-unit pass (PdoMapper) uses: A() is the unit number, a() the task id, c() the name,
    /// B() whether fixed offsets are used, b()/C() the input/output offsets, and D() the lowest
    /// slave address whose entries belong to the unit (set by B(uint) before sorting).
    /// </summary>
    internal class MasterSyncUnit2
    {
        private uint lowestSlaveAddress;

        public ushort Su { get; set; }
        public string Task { get; set; }
        public string Name { get; set; }
        public bool ReservedSyncUnitSignLen { get; set; }
        public uint ReservedSyncUnitInputOffset { get; set; }
        public uint ReservedSyncUnitOutputOffset { get; set; }
        public ushort? SmuWatchdogDivider { get; set; }
        public ushort? SmuWatchdogTime { get; set; }

        public ushort Id
        {
            get { return Su; }
        }

        public string TaskId
        {
            get { return Task; }
        }

        /// <summary>
        /// The watchdog registers of the unit are written only when both values are set.
        /// </summary>
        public bool IsSmuRegEnabled()
        {
            return SmuWatchdogDivider.HasValue && SmuWatchdogTime.HasValue;
        }

        public string GetName()
        {
            return Name;
        }

        public ushort GetId()
        {
            return Su;
        }

        public ushort A()
        {
            return Su;
        }
        public void A(ushort su)
        {
            Su = su;
        }
        public void A(string task)
        {
            Task = task;
        }
        public void A(bool useFixedOffsets)
        {
            ReservedSyncUnitSignLen = useFixedOffsets;
        }
        public void A(uint inputOffset)
        {
            ReservedSyncUnitInputOffset = inputOffset;
        }
        public string a()
        {
            return Task;
        }
        public void a(string name)
        {
            Name = name;
        }
        public void a(uint outputOffset)
        {
            ReservedSyncUnitOutputOffset = outputOffset;
        }
        public bool B()
        {
            return ReservedSyncUnitSignLen;
        }
        public void B(uint slaveAddress)
        {
            lowestSlaveAddress = slaveAddress;
        }
        public uint b()
        {
            return ReservedSyncUnitInputOffset;
        }
        public uint C()
        {
            return ReservedSyncUnitOutputOffset;
        }
        public string c()
        {
            return Name;
        }
        public uint D()
        {
            return lowestSlaveAddress;
        }
    }
}
