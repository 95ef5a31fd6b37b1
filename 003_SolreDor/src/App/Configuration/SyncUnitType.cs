using System;

namespace App.Configuration
{
    internal enum SyncUnitType
    {
        AxisReferencing, Distributed_Clocks, IndependentDevices, MailboxSync, SyncManager2, SyncManager3, Unknown
    }
}
