using System;

namespace App.Configuration
{
    /// <summary>
    /// State in which a cyclic command is sent (the ENI Cmd State list); numbered as
    /// SyvoLioStateType.
    /// </summary>
    internal enum PdoMapping
    {
        Init = 0,
        Preop = 1,
        Safeop = 2,
        Op = 3
    }
}
