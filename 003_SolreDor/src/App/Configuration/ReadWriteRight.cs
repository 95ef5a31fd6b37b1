using System;

namespace App.Configuration
{
    internal enum ReadWriteRight
    {
        ReadOnly, ReadWrite, WriteOnly
    }
}
