using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    public class SyvoLioDeviceSettings
    {
        public void Read()
        {
            throw new NotImplementedException();
        }
        public SyvoLioDeviceSettings.DeviceSettings Settings { get; set; }
        public class CyclicTask
        {
        }
        public class DeviceSettings
        {
            public double CycleTimeUs { get; set; }
            public SyvoLioDevice.SettingsCyclicFrameLayoutMode CyclicFrameLayout { get; set; }
            public SyvoLioDevice.SettingsProcessImageLayout ProcessImageLayout { get; set; }
            public object ReferenceClock { get; set; }
        }
        public class MasterProperty
        {
        }
    }
}
