using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using App.Layout;
using App.Options;
using App.Strings;
using Configuration;
using DraneZa;
using DraneZa.Logger;
using EniExport;
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace App.Configuration
{
    internal class LayoutItem
    {
        public LayoutItem(LayoutContext p0)
        {
            throw new NotImplementedException();
        }
        public object A()
        {
            throw new NotImplementedException();
        }
        public void A(EcEsiFile p0, uint p1, uint p2, uint p3, string p4, bool p5)
        {
            throw new NotImplementedException();
        }
        public object Active { get; set; }
        public void AppendAndReplaceEsiSlave(EcEsiConfigSlave p0)
        {
            throw new NotImplementedException();
        }
        public static void ArrangePdos(List<Pdo2> p0)
        {
            throw new NotImplementedException();
        }
        public object B()
        {
            throw new NotImplementedException();
        }
        public object b()
        {
            throw new NotImplementedException();
        }
        public InitCommandBuilder Builder()
        {
            throw new NotImplementedException();
        }
        public object C()
        {
            throw new NotImplementedException();
        }
        public bool CompactSlotIndices { get; set; }
        public object ConfigDevice { get; set; }
        public InitCmdCollection Configuration { get; set; }
        public static void CopyEsiDataWithNewOrigin(EcSerializationInfo p0, LayoutItem p1)
        {
            throw new NotImplementedException();
        }
        public InitCommandBuilder CurrentDeviceCategory { get; set; }
        public SlaveEsiInfo CurrentDeviceVendor { get; set; }
        public object D()
        {
            throw new NotImplementedException();
        }
        public void d()
        {
            throw new NotImplementedException();
        }
        public object daz()
        {
            throw new NotImplementedException();
        }
        public SlaveInfo DC { get; set; }
        public object Description { get; set; }
        public object DeviceConfiguration()
        {
            throw new NotImplementedException();
        }
        public object DeviceIdentity { get; set; }
        public object EcCopyLinks { get; set; }
        public LayoutContext End { get; set; }
        public object Esi { get; set; }
        public EcEsiConfigSlave EsiEngine { get; set; }
        public EcEsiConfigSlave EsiInfo { get; set; }
        public object EsiSlave()
        {
            throw new NotImplementedException();
        }
        public object ExtendedInfo { get; set; }
        public object GetDescription()
        {
            throw new NotImplementedException();
        }
        public object GetDevice()
        {
            throw new NotImplementedException();
        }
        public object GetEniSlaveData()
        {
            throw new NotImplementedException();
        }
        public EcEsiConfigSlave GetEsiConfigSlave()
        {
            throw new NotImplementedException();
        }
        public object GetEsiDevice()
        {
            throw new NotImplementedException();
        }
        public object GetEsiSlave()
        {
            throw new NotImplementedException();
        }
        public InitCmdCollection GetInitCmdCollection()
        {
            throw new NotImplementedException();
        }
        public SlaveInfo GetInitCommandBuilder()
        {
            throw new NotImplementedException();
        }
        public object GetParent()
        {
            throw new NotImplementedException();
        }
        public object GetProcessImage()
        {
            throw new NotImplementedException();
        }
        public SlaveInfo GetSlave()
        {
            throw new NotImplementedException();
        }
        public object Group()
        {
            throw new NotImplementedException();
        }
        public object Identity { get; set; }
        public SlaveInfo Info { get; set; }
        public InitCmdCollection InitCmds { get; set; }
        public object Owner { get; set; }
        public object Patch { get; set; }
        public object PbSlave { get; set; }
        public object PdoConfig { get; set; }
        public object ProcessingInformation { get; set; }
        public object Project { get; set; }
        public void Refresh()
        {
            throw new NotImplementedException();
        }
        public void ResetGatewayTemplate(string p0, bool p1)
        {
            throw new NotImplementedException();
        }
        public void ResetGatewayTemplate(uint p0, uint p1, uint p2, int? p3, string p4, bool p5, string p6)
        {
            throw new NotImplementedException();
        }
        public object Settings { get; set; }
        public InitCommandBuilder Slave { get; set; }
        public object SlaveDevice { get; set; }
        public EcEsiConfigSlave SlaveInfo { get; set; }
        public object SlaveXmlDevice { get; set; }
        public object Source()
        {
            throw new NotImplementedException();
        }
        public object Standard { get; set; }
        public object SupportsMdp()
        {
            throw new NotImplementedException();
        }
        public object[] UniqueId { get; set; }
        public void UpdateSyncUnits()
        {
            throw new NotImplementedException();
        }
    }
}
