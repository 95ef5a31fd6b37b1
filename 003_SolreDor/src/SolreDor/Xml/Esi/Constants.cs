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
using SolreDor;
using SolreDor.Xml.Eni;
using SyvoLioInitDefinitions;

namespace SolreDor.Xml.Esi
{
    internal static class Constants
    {
        public static string EMPTY_STRING { get; set; }
        public static string SF_DependOnSlot { get; set; }
        public static string SF_DependOnSlotGroup { get; set; }
        public static string SF_Fixed { get; set; }
        public static string SF_Mandatory { get; set; }
        public static string SF_OsFac { get; set; }
        public static string SF_OsIndexInc { get; set; }
        public static string SF_OverwrittenByModule { get; set; }
        public static string SF_SafetyConnNumber { get; set; }
        public static string SF_SafetyPdoType { get; set; }
        public static string SF_Sm { get; set; }
        public static string SF_SraParameter { get; set; }
        public static string SF_Su { get; set; }
        public static string SF_Virtual { get; set; }
        public static string SN_Addinfo { get; set; }
        public static string SN_ChannelCount { get; set; }
        public static string SN_ChannelInfo { get; set; }
        public static string SN_DiagFile { get; set; }
        public static string SN_DiagMessage { get; set; }
        public static string SN_DiagMessages { get; set; }
        public static string SN_DiagNumber { get; set; }
        public static string SN_Dictionary { get; set; }
        public static string SN_DisplayName { get; set; }
        public static string SN_Entry { get; set; }
        public static string SN_Exclude { get; set; }
        public static string SN_ExcludedSm { get; set; }
        public static string SN_Index { get; set; }
        public static string SN_Name { get; set; }
        public static string SN_Objects { get; set; }
        public static string SN_Profile { get; set; }
        public static string SN_Profileno { get; set; }
        public static string SN_RxMappedObject { get; set; }
        public static string SN_RxSafetyParaObject { get; set; }
        public static string SN_TextId { get; set; }
        public static string SN_TxMappedObject { get; set; }
        public static string strErrInvalidSm { get; set; }
        public static string strErrInvalidSu { get; set; }
        public static object strErrMissingNode { get; set; }
        public static object strErrMissingOutputForXmlSerialization { get; set; }
        public static object strErrMissingSerializationInfo { get; set; }
        public static string XML_xmlLang { get; set; }
    }
}
