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
using Slaves;
using SolreDor;
using SolreDor.Xml.Esi;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace EniExport
{
    internal static class EcEbiXmlStatements
    {
        public static string ABitCopy { get; set; }
        public static string ACcs { get; set; }
        public static string AData { get; set; }
        public static string ADriveNo { get; set; }
        public static string ADstBitOffset { get; set; }
        public static string ADstPDO { get; set; }
        public static string ADstPDOEntryIdx { get; set; }
        public static string ADstPDOEntrySubIdx { get; set; }
        public static string ADstSMAliasOffset { get; set; }
        public static string AEoeBroadcast { get; set; }
        public static string AEoeDefaultGateway { get; set; }
        public static string AEoeDhcp { get; set; }
        public static string AEoeDnsName { get; set; }
        public static string AEoeDnsServer { get; set; }
        public static string AEoeEnabled { get; set; }
        public static string AEoeForwarding { get; set; }
        public static string AEoeIpAddress { get; set; }
        public static string AEoeMacAddress { get; set; }
        public static string AEoeSubnetMask { get; set; }
        public static string ASrcBitOffset { get; set; }
        public static string ASrcPDO { get; set; }
        public static string ASrcPDOEntryIdx { get; set; }
        public static string ASrcPDOEntrySubIdx { get; set; }
        public static string ASrcPDOIdx { get; set; }
        public static string ASrcSlot { get; set; }
        public static string ASrcSMAliasOffset { get; set; }
        public static string ASyncUnitId { get; set; }
        public static string ATerminalName { get; set; }
        public static string ATimeout { get; set; }
        public static string SPdoInput { get; set; }
        public static string SPdoOutput { get; set; }
        public static string SSlotModuleName { get; set; }
    }
}
