using System;

namespace App.Configuration
{
    internal enum EtiFormat
    {
        ETG2000, EtherCAT, EtherCAT_P
    }
}
