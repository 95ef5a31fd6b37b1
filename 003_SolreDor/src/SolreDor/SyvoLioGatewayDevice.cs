/*
 * Models a gateway device in the device tree whose gateway operations are virtual defaults that
 * subclasses override. These operations cover reading and writing object dictionary entries,
 * running actions, assigning modules to slots and reading or writing filter data. The base
 * versions return null or false, or only store the value on the given sub-entry. Which operations
 * a device offers is recorded as a list of feature flags and queried through GatewayIsSupported.
 * Nested plain data classes carry entries, slots, modules, filters and actions. Static helpers
 * validate numeric values against string bounds, find module entries by direction and terminal
 * name, and parse enum lists and array type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolreDor
{
    public class SyvoLioGatewayDevice : SyvoLioTreeDevice
    {
        /// <summary>
        /// Starts empty, so GatewayIsSupported reports false for every feature until a subclass or
        /// caller adds flags; duplicates have no effect because the lookup only asks whether any
        /// element matches.
        /// </summary>
        public List<EGatewayFeature> GatewayFeatures { get; set; }
        /// <summary>
        /// Only initialized to an empty list here; the protected setter lets derived classes
        /// replace the whole list.
        /// </summary>
        public List<SyvoLioSlavePdo.Pdo> ProcessImagePdos { get; protected set; }

        /// <summary>
        /// Members are numbered from 0 in declaration order, so inserting or reordering a member
        /// changes the numeric value of every later one.
        /// </summary>
        public enum EGatewayFeature
        {
            EOdEntries = 0,
            EMove,
            ECopy,
            EFixedPdos,
            ERenamePdos,
            EAppendMultipleDevices,
            EHideMdpSupport,
            EOdActions,
            ENameIsReadOnly,
            EAddressIsHidden,
            ESlotModuleData,
            EFilterData,
            ESettingsView,
            EModulesView,
            ECustomView,
            EFilterView,
            EGeneralView,
            EPdoView,
            EVariablesView,
            EHideTree,
            EMasterByRevision,
            ESlaveByRevision,
            EChildren,
            ESubChildren,
            EMaxOneChild,
        }
        /// <summary>
        /// Used as OdAction.Name to say what an object dictionary action does.
        /// </summary>
        public enum EGatewayAction
        {
            EActivate = 0,
            ELoadModuleDataFile,
            EScanModules,
            EClearModule,
        }
		
        /// <summary>
        /// Both lists are created here so feature queries and PDO enumeration never meet a null
        /// list on a fresh instance.
        /// </summary>
        public SyvoLioGatewayDevice()
            : base()
        {
            GatewayFeatures = new List<EGatewayFeature>();
            ProcessImagePdos = new List<SyvoLioSlavePdo.Pdo>();
        }

        public override string ToString()
        {
            return "EtherCAT Gateway (" + UniqueId + ")";
        }
        public override string ToTreeName()
        {
            return "EtherCAT Gateway " + UniqueId;
        }
		
        /// <summary>
        /// Linear scan of GatewayFeatures; an empty list yields false, and setting GatewayFeatures
        /// to null makes this throw.
        /// </summary>
        public bool GatewayIsSupported(EGatewayFeature feature)
        {
            return GatewayFeatures.Any(c => c == feature);
        }

        /// <summary>
        /// The base device has no dictionary to read and returns null, so callers must handle null
        /// rather than an empty list.
        /// </summary>
        public virtual List<OdEntry> ReadOdEntries()
        {
            return null;
        }

        /// <summary>
        /// The default ignores the entries list and performs no range check; it only stores the
        /// string on the sub-entry and reports success.
        /// </summary>
        public virtual bool WriteOdSubEntry(List<OdEntry> entries, OdSubEntry subEntry, string value)
        {
            subEntry.Value = value;
            return true;
        }

        /// <summary>
        /// Returning false signals that nothing was written; overrides that push entries to a
        /// device return true on success.
        /// </summary>
        public virtual bool WriteOdEntries(List<OdEntry> entries, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual bool RunOdAction(OdAction action, string[] args = null, bool skipUpdateDependencies = false)
        {
            return false;
        }

        /// <summary>
        /// Null here means the device offers no slot and module data.
        /// </summary>
        public virtual GatewaySlotModuleData ReadSlotModuleData()
        {
            return null;
        }

        /// <summary>
        /// The base device cannot assign a module entry to a slot, so it reports failure.
        /// </summary>
        public virtual bool ApplySlot(GatewaySlot slot, GatewayModuleEntry moduleEntry, bool skipUpdateDependencies = false)
        {
            return false;
        }

        public virtual bool ClearSlot(GatewaySlot slot, bool skipUpdateDependencies = false)
        {
            return false;
        }

        /// <summary>
        /// Index is printed as at least four uppercase hex digits by ToString, e.g. Index 0x1A00
        /// with Name "Map" gives "1A00 Map".
        /// </summary>
        public class OdEntry
        {
            public object Data { get; set; }
            public UInt32 Index { get; set; }
            public string Name { get; set; }
            public List<OdSubEntry> SubEntries { get; set; }
            public bool Visible { get; set; }

            public OdEntry()
            {
                SubEntries = new List<OdSubEntry>();
            }

            public override string ToString()
            {
                return string.Format("{0:X4} {1}", Index, Name ?? "");
            }

            /// <summary>
            /// Sub-entries added to SubEntries do not get their Parent set automatically; call this
            /// after filling or replacing the list.
            /// </summary>
            public void UpdateParentOfSubEntries()
            {
                foreach (var sub in SubEntries)
                    sub.Parent = this;
            }
        }

        /// <summary>
        /// Values and bounds are kept as strings; MinValue and MaxValue are interpreted according
        /// to DataType only by ValidateOdSubEntryValue.
        /// </summary>
        public class OdSubEntry
        {
            public object Data { get; set; }
            public OdEntry Parent { get; set; }
            public string Name { get; set; }
            public OdDataType DataType { get; set; }
            public List<OdEnumEntry> EnumValues { get; set; }
            public string Value { get; set; }
            public string MinValue { get; set; }
            public string MaxValue { get; set; }
            public string Unit { get; set; }
            public bool Visible { get; set; }
            public bool ReadOnly { get; set; }

            public override string ToString()
            {
                // A null Value shows as "-", so an unset value can be told apart from an empty
                // string.
                return string.Format("{0}: {1}", Name ?? "", Value ?? "-");
            }
        }

        /// <summary>
        /// Built by ParseEnumEntries from "value=name" pairs; ToString shows only the name.
        /// </summary>
        public class OdEnumEntry
        {
            public string Name { get; set; }
            public string Value { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        public enum OdDataType
        {
            EString,
            EInt,
            EUint,
            EBool,
        }

        /// <summary>
        /// Any type other than EBool, EInt and EUint, which includes EString, maps to "STRING".
        /// </summary>
        public static string OdDatatypeToString(OdDataType datatype)
        {
            if (datatype == OdDataType.EBool)
                return "BOOL";
            if (datatype == OdDataType.EInt)
                return "INT";
            if (datatype == OdDataType.EUint)
                return "UINT";

            return "STRING";
        }

        /// <summary>
        /// Only EUint and EInt are range-checked; EString and EBool always pass. Bounds are read
        /// with Parse, so a non-numeric MinValue or MaxValue throws instead of returning false.
        /// newValue is converted with ToString, so a null newValue throws once any bound is set.
        /// With no bounds set, even non-numeric text passes.
        /// </summary>
        public static bool ValidateOdSubEntryValue(OdSubEntry odSubEntry, object newValue, out string errMsg)
        {
            errMsg = null;

            if (odSubEntry.DataType == OdDataType.EUint)
            {
                if (odSubEntry.MinValue != null)
                {
                    var minUint = UInt32.Parse(odSubEntry.MinValue);
                    UInt32 v;
                    // Text that does not parse also fails here with the Min message, e.g. for
                    // EUint with Min "1" and Max "10", "-5" and "0" both report "Min: 1", while
                    // "11" passes this check and reports "Max: 10" below.
                    if (!UInt32.TryParse(newValue.ToString(), out v) || v < minUint)
                    {
                        errMsg = string.Format("Value is out of range.\nMin: {0}", odSubEntry.MinValue);
                        return false;
                    }
                }

                if (odSubEntry.MaxValue != null)
                {
                    var maxUint = UInt32.Parse(odSubEntry.MaxValue);
                    UInt32 v;
                    if (!UInt32.TryParse(newValue.ToString(), out v) || v > maxUint)
                    {
                        errMsg = string.Format("Value is out of range.\nMax: {0}", odSubEntry.MaxValue);
                        return false;
                    }
                }
            }
            // A sub-entry has a single DataType, so at most one of the two numeric blocks runs.
            if (odSubEntry.DataType == OdDataType.EInt)
            {
                if (odSubEntry.MinValue != null)
                {
                    var minInt = Int32.Parse(odSubEntry.MinValue);
                    Int32 v;
                    if (!Int32.TryParse(newValue.ToString(), out v) || v < minInt)
                    {
                        errMsg = string.Format("Value is out of range.\nMin: {0}", odSubEntry.MinValue);
                        return false;
                    }
                }

                if (odSubEntry.MaxValue != null)
                {
                    var maxInt = Int32.Parse(odSubEntry.MaxValue);
                    Int32 v;
                    if (!Int32.TryParse(newValue.ToString(), out v) || v > maxInt)
                    {
                        errMsg = string.Format("Value is out of range.\nMax: {0}", odSubEntry.MaxValue);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Used as a key in GatewaySlotModuleData.Pairs; with no Equals or GetHashCode override,
        /// keys compare by reference.
        /// </summary>
        public class GatewaySlot
        {
            public uint Index { get; set; }
            public string Name { get; set; }

            public override string ToString()
            {
                return Name ?? "";
            }
        }

        public class GatewayModule
        {
            public string Name { get; set; }
            public List<GatewayModuleEntry> ModuleEntries { get; set; }

            public override string ToString()
            {
                return Name ?? "";
            }
        }

        public class GatewayModuleEntry
        {
            public string Name { get; set; }
            public string TerminalName { get; set; }
            public string TypeName { get; set; }

            public override string ToString()
            {
                return Name ?? "";
            }
        }

        public class GatewaySlotModuleData
        {
            public List<GatewaySlot> Slots { get; set; }
            public List<GatewayModule> Modules { get; set; }
            /// <summary>
            /// Because slots are keyed by reference, lookups must use the same GatewaySlot
            /// instances held in Slots, not new objects with equal Index or Name.
            /// </summary>
            public Dictionary<GatewaySlot, GatewayModuleEntry> Pairs { get; set; }

            public GatewaySlotModuleData()
            {
                Slots = new List<GatewaySlot>();
                Modules = new List<GatewayModule>();
                Pairs = new Dictionary<GatewaySlot, GatewayModuleEntry>();
            }
        }

        /// <summary>
        /// Searches modules and their entries in list order and returns the first entry whose
        /// TypeName is exactly "In" (forInput) or "Out" (output) and whose TerminalName equals
        /// dataType, compared case-sensitively. Returns null when nothing matches. A null
        /// ModuleEntries list or a null TerminalName on a direction-matching entry throws.
        /// </summary>
        public static GatewayModuleEntry FindModuleEntry(GatewaySlotModuleData slotModuleData, string dataType, bool forInput)
        {
            foreach (var module in slotModuleData.Modules)
            {
                foreach (var me in module.ModuleEntries)
                {
                    // The cast cannot change the type; the null test only skips null elements in
                    // the list.
                    var moduleEntry = me as GatewayModuleEntry;

                    if (moduleEntry != null)
                    {
                        // input: skip if type isn't 'In'
                        if (forInput && moduleEntry.TypeName != "In")
                            continue;

                        // output: skip if type isn't 'Out'
                        if (!forInput && moduleEntry.TypeName != "Out")
                            continue;

                        if (moduleEntry.TerminalName.Equals(dataType))
                            return moduleEntry;
                    }
                }
            }

            return null;
        }

        public virtual GatewayFilterData ReadFilterData()
        {
            return null;
        }

        /// <summary>
        /// Like WriteOdSubEntry, the default ignores the filter data and only stores the value on
        /// the sub-entry.
        /// </summary>
        public virtual bool WriteFilterData(GatewayFilterData filterData, OdSubEntry subEntry, string value)
        {
            subEntry.Value = value;
            return true;
        }

        public virtual bool WriteFilterData(GatewayFilterData filterData, bool skipUpdateDependencies = false)
        {
            return false;
        }

        /// <summary>
        /// Holds the top-level filters; each GatewayFilter can nest further filters through
        /// FilterChildrenCollection, forming a tree.
        /// </summary>
        public class GatewayFilterData
        {
            public object Data { get; set; }
            public List<GatewayFilter> FilterCollection { get; set; }

            public GatewayFilterData()
            {
                FilterCollection = new List<GatewayFilter>();
            }
        }

        public class GatewayFilter
        {
            public string Name { get; set; }
            public bool ReadOnly { get; set; }
            public List<GatewayFilter> FilterChildrenCollection { get; set; }
            public List<OdEntry> FilterSettings { get; set; }

            public GatewayFilter()
            {
                FilterChildrenCollection = new List<GatewayFilter>();
                FilterSettings = new List<OdEntry>();
            }

            public override string ToString()
            {
                return Name ?? "";
            }
        }

        /// <summary>
        /// Null means the device exposes no actions.
        /// </summary>
        public virtual OdAction[] GetOdActions()
        {
            return null;
        }

        /// <summary>
        /// OdIndex and OdSubIndex locate the dictionary entry the action works on; AddInfo is
        /// created empty so it is never null on a new instance.
        /// </summary>
        public class OdAction
        {
            public EGatewayAction Name { get; set; }
            public uint OdIndex { get; set; }
            public int OdSubIndex { get; set; }
            public Dictionary<string, string> AddInfo { get; set; }

            public OdAction()
            {
                AddInfo = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Parses entries of the form "value=name" separated by ';', e.g. "0=Off;1=On" gives Value
        /// "0" with Name "Off" and Value "1" with Name "On". Splitting happens at the first '=', so
        /// "2=a=b" gives Value "2" and Name "a=b". Pieces without '=', such as the empty piece
        /// after a trailing ';', are skipped. Null input yields an empty list.
        /// </summary>
        internal static List<OdEnumEntry> ParseEnumEntries(string enumStringList)
        {
            var outList = new List<OdEnumEntry>();

            if (enumStringList == null)
                return outList;

            var enumStrings = enumStringList.Split(';');

            if (enumStrings.Length == 0)
                return outList;

            // Read the enum values
            foreach (string entry in enumStrings)
            {
                int equalSignIndex = entry.IndexOf('=');
                if (equalSignIndex != -1)
                {
                    string value = entry.Substring(0, equalSignIndex);
                    string name = entry.Substring(equalSignIndex + 1);

                    OdEnumEntry entryEnum = new OdEnumEntry()
                    {
                        Name = name,
                        Value = value,
                    };

                    outList.Add(entryEnum);
                }
            }

            return outList;
        }

        /// <summary>
        /// Expects "count type" with exactly one space, e.g. "8 Bit8" becomes "ARRAY [0..7] OF
        /// BYTE" and "1 Bit2" becomes "BOOL". Input that is null, empty, not two parts, or has a
        /// count that is non-numeric or 0 is returned unchanged, so FormatArrayTypeName always
        /// receives a count of at least 1 from here.
        /// </summary>
        internal static String ParseArrayTypeName(String str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            var ss = str.Split(' ');
            if (ss.Length != 2)
                return str;

            UInt32 ai;
            if (!UInt32.TryParse(ss[0], out ai) || ai == 0)
                return str;

            var dt = ss[1];
            return FormatArrayTypeName(ai, dt);
        }

        /// <summary>
        /// Only Bit2, Bit4, Bit8 and Bit16 are renamed. Any other type comes back as "count type",
        /// e.g. (3, "Foo") gives "3 Foo", even when the count is 1.
        /// </summary>
        internal static String FormatArrayTypeName(UInt32 ai, String dt)
        {
            if (dt.Equals("Bit2"))
                dt = "BOOL";
            else if (dt.Equals("Bit4"))
                dt = "NIBBLE";
            else if (dt.Equals("Bit8"))
                dt = "BYTE";
            else if (dt.Equals("Bit16"))
                dt = "WORD";
            else
            {
                return string.Format("{0} {1}", ai, dt);
            }

            // A single element is reported as the plain type rather than a one-element array.
            if (ai == 1)
                return dt;

            return string.Format("ARRAY [0..{0}] OF {1}", (ai - 1), (dt));
        }
    }   
}
