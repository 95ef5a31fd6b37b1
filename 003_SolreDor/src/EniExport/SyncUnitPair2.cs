using System;

namespace EniExport
{
    /// <summary>
    /// Assigns the sync unit SlaveSu of the slave at SlaveAddress to the master sync unit Su.
    /// A() / a() / B() are the accessors of the sync-unit pass (PdoMapper), where SlaveSu is the
    /// position of the entry in the slave's own entry list.
    /// </summary>
    internal class SyncUnitPair2
    {
        public uint Su { get; set; }
        public uint SlaveAddress { get; set; }
        public int SlaveSu { get; set; }

        public uint Id
        {
            get { return Su; }
        }

        public uint TaskId
        {
            get { return SlaveAddress; }
        }

        public int MasterSyncUnitId
        {
            get { return SlaveSu; }
        }

        public uint A()
        {
            return Su;
        }
        public void A(uint su)
        {
            Su = su;
        }
        public void A(int slaveSu)
        {
            SlaveSu = slaveSu;
        }
        public uint a()
        {
            return SlaveAddress;
        }
        public void a(uint slaveAddress)
        {
            SlaveAddress = slaveAddress;
        }
        public int B()
        {
            return SlaveSu;
        }
    }
}
