using System;

namespace App.Configuration
{
    /// <summary>
    /// Access of one object dictionary entry: its basic read/write right and the device states in
    /// which reading and writing are allowed.
    /// </summary>
    internal class EntryAccessInfo
    {
        private readonly ReadWriteRight readWriteRight;
        private readonly AccessLevel readRestriction;
        private readonly AccessLevel writeRestriction;

        public EntryAccessInfo(ReadWriteRight readWriteRight, AccessLevel readRestriction, AccessLevel writeRestriction)
        {
            this.readWriteRight = readWriteRight;
            this.readRestriction = readRestriction;
            this.writeRestriction = writeRestriction;
        }

        public AccessLevel GetReadRestriction()
        {
            return this.readRestriction;
        }

        public ReadWriteRight GetReadWriteRight()
        {
            return this.readWriteRight;
        }

        public AccessLevel GetWriteRestriction()
        {
            return this.writeRestriction;
        }
    }
}
