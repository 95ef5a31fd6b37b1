using System;

namespace App.Configuration
{
    internal class SlaveSettingsBase
    {
        public int X { get; set; }
        public uint Y { get; set; }
    }
}
