/*
 * Matches a slave against XML device descriptions embedded per slave type, and exposes the matched
 * item's settings, fixed PDOs, PDOs and data types for editing and for building the slave's
 * process data configuration. Create wraps the slave, takes the matching XmlItem from
 * XmlRepository (which parses each resource with XmlReader and XPath) and chooses a type-specific
 * SyvoLioSlaveXmlImpl. Read then clears Features, lets that implementation read, drops the cached
 * Entries, SlotModData and FilterData, and activates when a configuration is in use. User settings
 * live as strings in Values, keyed by entry index and sub-entry position, and fall back to the XML
 * defaults. Fixed PDOs are built by encoding the values those settings reference into byte arrays
 * and are kept in FixedPdos, while XML PDOs become EcPdo objects that are added to the slave
 * configuration wherever their index is missing.
 */
namespace SolreDor {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;
    using DraneZa = global::DraneZa.SlaveXmlTexts;

    /// <summary>
    /// Wraps one slave and the XML item matched to it. Instances come only from Create, since the
    /// constructor is protected. Several members (GetDataTypes, GetSubEntryDefaultValueByIndex, the
    /// PDO builders) read XmlDataItem without a null check, so they assume IsSupported is true.
    /// </summary>
    public class SyvoLioSlaveXml {
        /// <summary>
        /// Base for the per-type implementations chosen in Create. Every virtual member here either
        /// does nothing or reports false, so a type that overrides none of them makes the outer
        /// Read return false and is never activated.
        /// </summary>
        internal class SyvoLioSlaveXmlImpl
        {
            /// <summary>
            /// Returning false makes SyvoLioSlaveXml.Read stop before it resets its cached views
            /// and before it activates anything.
            /// </summary>
            public virtual bool Read() {
                return false;
            }

            /// <summary>
            /// Called by the outer Read only after IsActivated returned true; returning false makes
            /// that Read return false as well.
            /// </summary>
            public virtual bool Activate() {
                return false;
            }

            /// <summary>
            /// With this default false, the outer Read never calls Activate, and
            /// SyvoLioSlaveXml.IsActivated reports false.
            /// </summary>
            public virtual bool IsActivated() {
                return false;
            }

            /// <summary>
            /// Called by the SlotModData getter after the empty XmlSlotMod has been stored. An
            /// override that reads Xml.SlotModData therefore gets that same instance back instead
            /// of recursing.
            /// </summary>
            public virtual void EnsureSlotModData() {
            }

            /// <summary>
            /// Called by the FilterData getter after the empty XmlFilter has been stored, so
            /// reading Xml.FilterData inside an override returns that instance.
            /// </summary>
            public virtual void EnsureFilterData() {
            }

            /// <param name="swapPdoAreas">true for a gateway, whose inputs are the outputs of the other side.</param>
            protected SyvoLioSlaveXmlImpl(SyvoLioSlaveXml xml, bool swapPdoAreas = false) {
                // Both values are fixed for the lifetime of the implementation; SwapPdoAreas is
                // only readable by subclasses.
                Xml = xml;
                SwapPdoAreas = swapPdoAreas;
            }

            /// <summary>
            /// Back reference to the owning wrapper. Every helper below reaches the XML item,
            /// Values, Features and the slave through it.
            /// </summary>
            protected SyvoLioSlaveXml Xml { get; private set; }

            protected bool SwapPdoAreas { get; private set; }

            /// <summary>
            /// Adds the features of the settings entries: EGeneralSettings (and the features given
            /// with it) when an entry of the XML is visible, EFixedPdos when its fixed PDOs are enabled.
            /// </summary>
            protected void AddSettingsFeatures(params EFeature[] withGeneralSettings) {
                // The outer Read clears Features before the implementation's Read runs, so calling
                // this from an override's Read starts from an empty list on each read. The extra
                // features are only added together with EGeneralSettings. Entries count as visible
                // unless the XML sets their visible attribute to false.
                var item = Xml.XmlDataItem;
                if (item.Entries.Any(e => e.IsVisible))
                {
                    Xml.Features.Add(EFeature.EGeneralSettings);
                    Xml.Features.AddRange(withGeneralSettings);
                }
                if (item.Fixpdos.Enabled)
                {
                    Xml.Features.Add(EFeature.EFixedPdos);
                }
            }

            /// <summary>
            /// True when the settings give other fixed PDOs than the slave has, or a PDO of the XML
            /// is not yet in the slave configuration.
            /// </summary>
            protected bool FixedPdosOrPdosChanged() {
                // The fixed PDOs are only compared while they are enabled. A missing XML PDO
                // counts whatever that option says, so either condition alone makes the result
                // true.
                var item = Xml.XmlDataItem;
                return (item.Fixpdos.Enabled && Xml.FixedPdosChanged(item)) || Xml.HasMissingPdos(item);
            }

            /// <summary>
            /// Applies the fixed PDOs of the settings (when enabled), adds the PDOs of the XML
            /// (AddXmlPdos) and reads the process data of the slave again.
            /// </summary>
            protected bool ActivatePdos() {
                // The order matters here. Fixed PDOs are first rebuilt from the current setting
                // values, then the XML PDOs are added, and PdosData is read last so that it sees
                // both changes.
                var item = Xml.XmlDataItem;
                if (item.Fixpdos.Enabled)
                {
                    Xml.UpdateFromXmlDataItem(item);
                }
                AddXmlPdos(item);
                // Reloads the slave's process data view after the configuration lists were
                // changed; the method always reports success once this returns.
                Xml.Slave.PdosData.Read();
                return true;
            }

            /// <summary>Adds the PDOs of the XML that are not yet in the slave configuration.</summary>
            protected virtual void AddXmlPdos(XmlRepository.XmlItem item) {
                // Default for non-gateway types. Overrides can add PDOs differently, for example
                // PDOs built with AddDataTypeVariables and AddPdos.
                Xml.UpdatePdos(item);
            }
        }

        //---------------------------------------------------------------------
        // SyvoLioSlave Public Properties
        //---------------------------------------------------------------------
        public bool IsSupported { get; private set; }

        /// <summary>
        /// Name of the matched DeviceIdent; stays null when no XML item matched the slave.
        /// </summary>
        public string TabName { get; private set; }

        private readonly SyvoLioSlave _slave;
        /// <summary>
        /// Built lazily by Entries from XmlDataItem and Values. Read sets it back to null, so the
        /// next access rebuilds every wrapper with the current values.
        /// </summary>
        private List<Entry> _entries;
        /// <summary>
        /// Type-specific implementation set by Create. It stays null when the item's Type matches
        /// none of the handled types, in which case Read succeeds without reading anything.
        /// </summary>
        private SyvoLioSlaveXmlImpl _xmlSlave;
        /// <summary>
        /// Created lazily by SlotModData and reset to null by Read.
        /// </summary>
        private XmlSlotMod _slotModData;
        /// <summary>
        /// Created lazily by FilterData and reset to null by Read.
        /// </summary>
        private XmlFilter _filterData;

        public List<Entry> Entries
        {
            // Wrappers returned here are replaced after any successful Read, so callers holding an
            // Entry or SubEntry across a Write see stale Value fields.
            get { return _entries ?? (_entries = GetEntries()); }
        }

        /// <summary>
        /// User-set values as strings, keyed by GetEcValueIdent. A sub-entry without a key falls
        /// back to its XML default, and Copy replaces the whole set.
        /// </summary>
        public Dictionary<String, String> Values { get; private set; }

        public bool IsActivated
        {
            get
            {
                // False when Create chose no implementation; otherwise the implementation decides.
                return _xmlSlave != null && _xmlSlave.IsActivated();
            }
        }

        /// <summary>
        /// Features of a XML file.
        /// Features can be added in read() of the xml implementation.
        /// </summary>
        public List<EFeature> Features { get; set; }

        public enum EFeature {
            EGeneralSettings,
            ESlotModuleAssignment,
            ECustomAssignment,
            EFilterView,
            EFixedPdos,
            ERenamePdos,
            EVariablesAligment16Bit
        }

        /// <summary>
        /// Linear search of the feature list that Read and the implementation's Read fill.
        /// </summary>
        public bool IsFeatureSupported(EFeature feature) {
            return Features.Any(f => f == feature);
        }
        
        //---------------------------------------------------------------------
        // SyvoLioSlaveXml Properties
        //---------------------------------------------------------------------
        internal SyvoLioSlave Slave
        {
            get { return _slave; }
        }

        /// <summary>
        /// Item returned by the repository. The constructor sets XmlDataItem to this same
        /// reference, not to a clone, so changes made through either property are shared.
        /// </summary>
        internal XmlRepository.XmlItem XmlDataItemOrg { get; set; }
        internal XmlRepository.XmlItem XmlDataItem { get; set; }

        /// <summary>
        /// The fixed PDOs of the slave, built from the values of the settings entries
        /// (UpdateFromXmlDataItem); the slave configuration has no list of its own for them.
        /// </summary>
        internal List<EcFixedPdo> FixedPdos { get; private set; }

        public XmlSlotMod SlotModData {
            get
            {
                // The empty instance is stored before EnsureSlotModData runs. Without an
                // implementation the caller simply gets an empty XmlSlotMod.
                if (_slotModData == null)
                {
                    _slotModData = new XmlSlotMod();
                    if(_xmlSlave != null)
                        _xmlSlave.EnsureSlotModData();
                }
                return _slotModData;
            }
        }

        public XmlFilter FilterData
        {
            get
            {
                // Same pattern as SlotModData: store the empty filter first, then let the
                // implementation fill it.
                if (_filterData == null)
                {
                    _filterData = new XmlFilter();
                    if (_xmlSlave != null)
                        _xmlSlave.EnsureFilterData();
                }

                return _filterData;
            }
        }

        /// <summary>
        /// The collections are created first, so Features, FixedPdos and Values are never null even
        /// when no XML item matches. In that case IsSupported stays false, TabName stays null and
        /// XmlDataItem stays null.
        /// </summary>
        protected SyvoLioSlaveXml(SyvoLioSlave slave) {
            Features = new List<EFeature>();
            FixedPdos = new List<EcFixedPdo>();
            _slave = slave;
            Values = new Dictionary<string, string>();
            XmlDataItemOrg = XmlRepository.GetXmlDataItem(_slave);

            if (XmlDataItemOrg != null)
            {
                XmlDataItem = XmlDataItemOrg;
                IsSupported = true;
                // FindDevice cannot return null here, because GetXmlDataItem only returns an item
                // for which FindDevice matched this slave.
                TabName = XmlDataItem.FindDevice(_slave).Name;

                // Whenever the matched item has fixed PDOs enabled, the ECoePdoUpload feature is
                // removed from the slave's feature collection.
                if (_slave.Features.Contains(SyvoLioSlave.EFeature.ECoePdoUpload) && XmlDataItem.Fixpdos.Enabled)
                {
                    _slave.Features.Remove(SyvoLioSlave.EFeature.ECoePdoUpload);
                }
            }
            
        }

        /// <summary>
        /// Builds the wrapper and picks the implementation from the item's Type. The checks are
        /// independent ifs, so if several matched, the last assignment would stand. An item whose
        /// Type matches none of them, or a missing item, leaves _xmlSlave null.
        /// </summary>
        public static SyvoLioSlaveXml Create(SyvoLioSlave slave) {
            // Returns null whenever AssertArgument returns true for the non-null check on slave.
            if (global::DraneZa.Logger.InternalError.AssertArgument(slave != null, DraneZa.ECErrorSlaveIsNull))
            {
                return null;
            }

            var result = new SyvoLioSlaveXml(slave);

            if (result.XmlDataItem != null)
            {
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeEtherCat))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlEtherCat(result);
                }
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeCANOpen))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlCanOpen(result);
                }
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeEtherCATGateway))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlEtherCatGateway(result);
                }
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeModbusGateway))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlModbusGateway(result);
                }
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeModbus))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlModbus(result);
                }
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeProfiNetGateway))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlProfiNetGateway(result);
                }
                if (result.XmlDataItem.Type.Equals(DraneZa.ECSlaveTypeProfiNet))
                {
                    result._xmlSlave = new SyvoLioSlaveXmlProfiNet(result);
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces the values with those of src; features, cached Entries and the XML item are not
        /// touched. Entries built before the call therefore keep the old values until the next Read
        /// clears the cache.
        /// </summary>
        public void Copy(SyvoLioSlaveXml src)
        {
            Values.Clear();
            foreach (var value in src.Values)
            {
                Values.Add(value.Key, value.Value);
            }
        }

        /// <summary>
        /// Only data types with Input direction are listed, each with its byte size turned into
        /// bits. For example, a type of ByteSize 4 becomes a 32-bit OdDataType. Output and InOut
        /// types are ignored.
        /// </summary>
        public List<SyvoLioSlaveCoe.OdDataType> GetDataTypes()
        {
            var result = new List<SyvoLioSlaveCoe.OdDataType>();

            foreach (var t in XmlDataItem.Datatypes)
            {
                if (t.Direction == XmlRepository.Datatype.EDirection.Input)
                {
                    var dt = new SyvoLioSlaveCoe.OdDataType
                    {
                        BitSize = t.ByteSize * 8,
                        Name = t.DataType
                    };
                    result.Add(dt);
                }
            }

            // When the XML defines no input data type, the default list from SyvoLioSlaveCoe is
            // returned instead of an empty one.
            if (result.Count <= 0) {
                return SyvoLioSlaveCoe.OdDataType.BuildListWithDefaultDataTypes();
            }

            return result;
        }

        public bool Read() {
            // Cleared before anything else, so even the early returns below leave no features from
            // a previous read.
            Features.Clear();

            // Without an implementation or an XML item there is nothing to read, and this counts
            // as success.
            if (_xmlSlave == null) {
                return true;
            }

            if (XmlDataItem == null) {
                return true;
            }

            // Added before the implementation reads, so its Read and AddDataTypeVariables can see
            // the feature through IsFeatureSupported.
            if (XmlDataItem.Fixpdos.IsFixed) {
                Features.Add(EFeature.EVariablesAligment16Bit);
            }

            // On failure the cached views keep their old contents and nothing is activated.
            if (!_xmlSlave.Read()) {
                return false;
            }

            // Reset only after a successful read, so Entries, SlotModData and FilterData are
            // rebuilt from the newly read data and the current Values on their next access.
            _entries = null;
            _slotModData = null;
            _filterData = null;

            // Is there a configuration to use?
            if (_xmlSlave.IsActivated()) {
                // A failed activation makes Read return false. Only a successful one flags the
                // device so that its dependencies are updated again.
                if (!_xmlSlave.Activate()) {
                    return false;
                }
                _slave.Device.UpdateDependenciesNeededAgain = true;
            }
            return true;
        }

        /// <summary>
        /// Mirrors every XML entry and sub-entry into Entry and SubEntry wrappers. Each wrapper
        /// keeps the XML object (EcEntry, EcSubEntry), which Write and the PDO code cast back to
        /// XmlSubEntry to find the Values key.
        /// </summary>
        private List<Entry> GetEntries() {
            var result = new List<Entry>();
            if (XmlDataItem == null) {
                return result;
            }

            foreach (var entryOrg in XmlDataItem.Entries) {
                var entry = new Entry {
                    Parent = this,
                    Index = entryOrg.Index,
                    Name = entryOrg.Name,
                    Visible = entryOrg.IsVisible,
                    EcEntry = entryOrg
                };
                foreach (var subEntryOrg in entryOrg.Subentries) {
                    var subEntry = new SubEntry {Parent = entry} ;
                    subEntry.EcSubEntry = subEntryOrg;
                    subEntry.Name = subEntryOrg.Name;
                    subEntry.Type = subEntryOrg.Type;
                    subEntry.BitSize = subEntryOrg.Bits;
                    // A sub-entry counts as read-only only when its access type equals the
                    // read-only constant exactly; a missing access attribute leaves AccessType
                    // null and this call throws.
                    subEntry.ReadOnly = subEntryOrg.AccessType.Equals(DraneZa.ECAccessTypeReadOnly);
                    // The string comes from Values or from the XML default. GetValue turns it into
                    // a typed object, so Value and ValueAsString describe the same setting.
                    var valueAsString = GetValueAsString(subEntryOrg);
                    subEntry.Value = GetValue(subEntryOrg, valueAsString);
                    subEntry.ValueAsString = valueAsString;
                    subEntry.DefaultValue = subEntryOrg.DefaultValue;
                    // The raw enum attribute is split into name/value pairs; a sub-entry without
                    // one gets an empty list.
                    subEntry.EnumValues = GetEnumValues(subEntryOrg.EnumValues);
                    subEntry.Visible = subEntryOrg.IsVisible;
                    entry.SubEntries.Add(subEntry);                    
                }
                result.Add(entry);
            }
            return result;
        }

        /// <summary>
        /// Only the name of the first content element is compared with the device root name. Any
        /// failure, such as a missing file or malformed XML, is swallowed and reported as false.
        /// </summary>
        public static bool IsIoddFile(String file)
        {
            try
            {
                using (Stream inputStream = File.OpenRead(file))
                {
                    XmlReader reader = XmlReader.Create(new StreamReader(inputStream));
                    reader.MoveToContent();
                    if (reader.Name.Equals(DraneZa.ECDeviceXmlRoot))
                        return true;
                    return false;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// The sub-index is used as a position in the entry's SubEntries list, not as a stored
        /// number. Entries with the index but too few sub-entries are skipped. False means no match
        /// was found and nothing was written.
        /// </summary>
        public bool Write(UInt32 index, UInt32 subIndex, object newValue, bool skipUpdateDependencies = false)
        {
            foreach (var entry in Entries)
            {
                if (entry.Index == index && entry.SubEntries.Count > subIndex)
                    return Write(entry.SubEntries[(int) subIndex], newValue, skipUpdateDependencies);
            }

            return false;
        }

        public bool Write(SubEntry subEntry, object newValue, bool skipUpdateDependencies = false)
        {
            // The value is stored as its ToString text, so a null newValue throws here, before
            // anything changes.
            SetValueAsString((XmlRepository.XmlSubEntry) subEntry.EcSubEntry, newValue.ToString());
            // Skipping dependencies also skips Read, so Entries and their Value fields stay as
            // they were until the next Read.
            if (!skipUpdateDependencies)
            {
                Read();
                _slave.Device.UpdateDependencies();
            }
            // Always true once the value is stored; a failing Read is not reported to the caller.
            return true;
        }

        /// <summary>
        /// Parses pairs separated by ';', each written as value=name, into EnumEntry objects in
        /// source order. For example, "0=Off;1=On" gives Off/"0" and On/"1". Parts without exactly
        /// one '=' are dropped, and null input gives an empty list.
        /// </summary>
        internal static List<EnumEntry> GetEnumValues(string values)
        {
            var result = new List<EnumEntry>();
            if (values == null)
                return result;

            var splittedArray = values.Split(';');
            if (splittedArray.Length <= 0)
                return result;

            foreach (string entry in splittedArray)
            {
                var keyValueArray = entry.Split('=');
                if (keyValueArray.Length == 2)
                {

                    // The part before '=' becomes Value and the part after becomes Name, both
                    // trimmed.
                    EnumEntry entryEntry = new EnumEntry
                    {
                        Name = keyValueArray[1].Trim(),
                        Value = keyValueArray[0].Trim()
                    };
                    result.Add(entryEntry);
                }
            }

            return result;
        }

        /// <summary>
        /// Key into Values, formed from the parent entry's index and the sub-entry's position in
        /// that entry's list. IndexOf compares references, so a sub-entry that is not in its
        /// parent's list yields position -1.
        /// </summary>
        private static string GetEcValueIdent(XmlRepository.XmlSubEntry subEntry)
        {
            return String.Format(DraneZa.ECXmlValueFormat, subEntry.Entry.Index,
                                 subEntry.Entry.Subentries.IndexOf(subEntry));
        }

        /// <summary>
        /// Returns the stored string if there is one, otherwise the XML default, which is null when
        /// the XML gave none.
        /// </summary>
        internal string GetValueAsString(XmlRepository.XmlSubEntry subEntry)
        {
            string ident = GetEcValueIdent(subEntry);
            if (!Values.ContainsKey(ident))
                return subEntry.DefaultValue;
            return Values[ident];
        }

        /// <summary>
        /// Adds or overwrites the key; a value equal to the default is still stored, so IsValueSet
        /// reports it as set afterwards.
        /// </summary>
        internal void SetValueAsString(XmlRepository.XmlSubEntry subEntry, string newValue)
        {
            string ident = GetEcValueIdent(subEntry);
            if (Values.ContainsKey(ident))
            {
                Values[ident] = newValue;
            }
            else
            {
                Values.Add(ident, newValue);
            }
        }

        /// <summary>
        /// Maps the sub-entry's type name to a boxed number of a matching width. Text that does not
        /// parse becomes zero of that type, so an empty or invalid value reads as 0. For instance,
        /// "300" for the byte type gives (byte)0. Types not listed fall through to the string
        /// itself.
        /// </summary>
        internal static object GetValue(XmlRepository.XmlSubEntry subEntry, string valueAsString)
        {
            string type = subEntry.Type;
            if (type.Equals(DraneZa.ECDatatypeTypeInt))
            {
                int value;
                return int.TryParse(valueAsString, out value) ? value : 0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeUint8))
            {
                byte value;
                return byte.TryParse(valueAsString, out value) ? value : (byte)0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeByte))
            {
                byte value;
                return byte.TryParse(valueAsString, out value) ? value : (byte)0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeInt8))
            {
                int value;
                return int.TryParse(valueAsString, out value) ? value : 0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeUint16))
            {
                ushort value;
                return ushort.TryParse(valueAsString, out value) ? value : (ushort)0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeUint32))
            {
                uint value;
                return uint.TryParse(valueAsString, out value) ? value : 0u;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeUint64))
            {
                ulong value;
                return ulong.TryParse(valueAsString, out value) ? value : 0UL;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeSByte))
            {
                sbyte value;
                return sbyte.TryParse(valueAsString, out value) ? value : (sbyte)0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeInt16))
            {
                short value;
                return short.TryParse(valueAsString, out value) ? value : (short)0;
            }


            if (type.Equals(DraneZa.ECDatatypeTypeInt32))
            {
                int value;
                return int.TryParse(valueAsString, out value) ? value : 0;
            }
            if (type.Equals(DraneZa.ECDatatypeTypeUint64))
            {
                long value;
                return long.TryParse(valueAsString, out value) ? value : 0L;
            }

            // Unknown or string types keep their text, so Value is a string for them.
            return valueAsString;
        }

        /// <summary>
        /// Returns the first sub-entry with exactly this name, searching entries in order. Null or
        /// empty names return null without searching.
        /// </summary>
        internal XmlRepository.XmlSubEntry GetSubEntry(string name)
        {
            if (String.IsNullOrEmpty(name))
                return null;

            foreach (var entry in Entries)
            {
                var subEntry = entry.SubEntries.Find(s => s.Name == name);
                if (subEntry != null)
                    return (XmlRepository.XmlSubEntry)subEntry.EcSubEntry;
            }

            return null;
        }

        /// <summary>
        /// Builds the new fixed PDOs from the current values first, then removes the old ones with
        /// the same index and sub-index, then appends the new ones. Removing before adding is what
        /// keeps FixedPdos free of duplicates for these indexes.
        /// </summary>
        internal void UpdateFromXmlDataItem(XmlRepository.XmlItem xmlDataItem)
        {
            var pdos = new List<EcFixedPdo>();
            UpdatePdoConfiguration(xmlDataItem, pdos);
            UpdateFixedPdosInStatusBits(xmlDataItem);
            SetPdosInDictionary(pdos);
        }

        /// <summary>
        /// For each XML fixed PDO, at most one FixedPdos element with the same Index and SubIndex
        /// is removed. The break right after Remove leaves the foreach, which is why changing the
        /// list inside the loop does not throw.
        /// </summary>
        internal void UpdateFixedPdosInStatusBits(XmlRepository.XmlItem xmlDataItem)
        {
            foreach (var pdofixed in xmlDataItem.FixedPdos){
                foreach (var existingPdo in FixedPdos){
                    if (existingPdo.Index == pdofixed.Index && existingPdo.SubIndex == pdofixed.SubIndex)
                    {
                        FixedPdos.Remove(existingPdo);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first element with this index and sub-index, with the same
        /// break-after-Remove pattern.
        /// </summary>
        internal void RemoveFixedPdoInStatusBits(uint index, uint subIndex)
        {
            foreach (var existingPdo in FixedPdos){
                if (existingPdo.Index == index && existingPdo.SubIndex == subIndex)
                {
                    FixedPdos.Remove(existingPdo);
                    break;
                }
            }
        }

        internal void ClearFixedPdosInStatusBits()
        {
            FixedPdos.Clear();
        }

        /// <summary>
        /// Appends without checking for duplicates, so callers remove matching entries first, as
        /// UpdateFromXmlDataItem does.
        /// </summary>
        internal void SetPdosInDictionary(List<EcFixedPdo> pdos)
        {
            FixedPdos.AddRange(pdos);
        }

        /// <summary>
        /// Builds one EcFixedPdo per XML fixed PDO. Its Data is the concatenated bytes of its value
        /// strings, in XML order. Each string is either a reference to a settings sub-entry,
        /// encoded from that sub-entry's current value, or a literal converted by EcTypeConverter.
        /// </summary>
        internal void UpdatePdoConfiguration(XmlRepository.XmlItem xmlDataItem, List<EcFixedPdo> pdos)
        {
            foreach (var fixedPdo in xmlDataItem.FixedPdos)
            {
                var pdo = new EcFixedPdo();
                pdo.Enabled = true;
                // Every fixed PDO built here is enabled, has Kind 1 and carries only the Default
                // flag. Mandatory comes from the XML, where it defaults to true.
                pdo.Kind = 1u;
                pdo.Mandatory = fixedPdo.Mandatory;
                pdo.Name = fixedPdo.Name;
                pdo.Index = fixedPdo.Index;
                pdo.SubIndex = fixedPdo.SubIndex;
                pdo.Flags = new List<EcFixedPdoFlag> { EcFixedPdoFlag.Default };

                using (var writer = new BinaryWriter(new MemoryStream()))
                {
                    foreach (var entryValue in fixedPdo.Entries)
                    {
                        // Starts empty, so a reference that cannot be resolved contributes no
                        // bytes instead of failing.
                        byte[] raw = new byte[0];

                        if (entryValue.StartsWith(DraneZa.ECXmlEntryReferencePrefix))
                        {
                            // After the prefix is removed, the rest must be index:subIndex.
                            // Anything that does not split into exactly two parts is skipped.
                            var parts = entryValue.Replace(DraneZa.ECXmlEntryReferencePrefix, DraneZa.ECEmptyString).Split(':');
                            if (parts.Length != 2)
                                continue;

                            var index = EcXmlUtility.ParseHexInt(parts[0], (IEcSerializationInfo)null, (XPathNavigator)null);
                            var subIndex = EcXmlUtility.ParseUint(parts[1], (IEcSerializationInfo)null, (XPathNavigator)null);
                            // uint.MaxValue is taken as a failed parse, so such a reference is
                            // skipped.
                            if (index == uint.MaxValue || subIndex == uint.MaxValue)
                                continue;

                            // Looks for the first entry with the index. A sub-index beyond its
                            // sub-entries ends the search, while an empty value moves on to any
                            // further entry with the same index.
                            foreach (var entry in Entries)
                            {
                                if (entry.Index != index)
                                    continue;

                                if (entry.SubEntries.Count <= subIndex)
                                    break;

                                var subEntry = entry.SubEntries[(int)subIndex];
                                var value = GetValueAsString((XmlRepository.XmlSubEntry)subEntry.EcSubEntry);
                                if (String.IsNullOrEmpty(value))
                                    continue;

                                var type = subEntry.Type;
                                if (type == DraneZa.ECDatatypeTypeByte)
                                {
                                    // A byte value is widened to Int16, converted to two bytes and
                                    // cut to the first. On a little-endian machine that is the
                                    // byte itself, so "5" gives 05. Convert.ToByte throws on text
                                    // that is not a number from 0 to 255, and nothing here catches
                                    // it.
                                    raw = BitConverter.GetBytes((Int16)Convert.ToByte(value));
                                    Array.Resize(ref raw, 1);
                                    break;
                                }
                                if (type == DraneZa.ECDatatypeTypeUint16)
                                {
                                    // Two or four bytes in machine byte order. On a little-endian
                                    // machine "258" as the 16-bit type gives 02 01.
                                    raw = BitConverter.GetBytes(Convert.ToUInt16(value));
                                    break;
                                }
                                if (type == DraneZa.ECDatatypeTypeUint32)
                                {
                                    raw = BitConverter.GetBytes(Convert.ToUInt32(value));
                                    break;
                                }

                                // String types get their bytes here. They then fall through to the
                                // enum check, which keeps these bytes when the sub-entry has no
                                // enum values.
                                if (subEntry.Type.StartsWith(DraneZa.ECDatatypeTypeStringPrefix))
                                {
                                    raw = EcTypeConverter.ConvertStringToByteArray(value);
                                }

                                if (subEntry.EnumValues == null || subEntry.EnumValues.Count <= 0)
                                    break;

                                // The typed Value is used as a position in EnumValues, not matched
                                // against the pair values. With EnumValues from "0=Off;4=Fast" and
                                // Value 1, the second pair is chosen and its value "4" is encoded.
                                // A position past the end keeps whatever raw already holds.
                                int valProcessed = Convert.ToInt32(subEntry.Value);
                                if (valProcessed >= subEntry.EnumValues.Count)
                                    break;

                                var enumValue = subEntry.EnumValues[valProcessed].Value;
                                // The enum's value text is encoded with a width chosen by the
                                // sub-entry type: one byte for the small types, four for the
                                // 32-bit ones.
                                if (type == DraneZa.ECDatatypeTypeInt || type == DraneZa.ECDatatypeTypeUint8)
                                {
                                    raw = BitConverter.GetBytes((Int16)Convert.ToByte(enumValue));
                                    Array.Resize(ref raw, 1);
                                }
                                else if (type == DraneZa.ECDatatypeTypeSByte)
                                {
                                    raw = BitConverter.GetBytes((Int16)Convert.ToSByte(enumValue));
                                    Array.Resize(ref raw, 1);
                                }
                                else if (type == DraneZa.ECDatatypeTypeInt32)
                                {
                                    raw = BitConverter.GetBytes(Convert.ToInt32(enumValue));
                                }
                                else if (type == DraneZa.ECDatatypeTypeInt8)
                                {
                                    raw = BitConverter.GetBytes(Convert.ToInt32(enumValue));
                                    Array.Resize(ref raw, 1);
                                }
                                else if (type == DraneZa.ECDatatypeTypeUint32)
                                {
                                    raw = BitConverter.GetBytes(Convert.ToUInt32(enumValue));
                                }
                                break;
                            }
                        }
                        else
                        {
                            raw = EcTypeConverter.ConvertStringToByteArray(entryValue);
                        }

                        // A null result from the converter contributes nothing.
                        if (raw != null)
                        {
                            writer.Write(raw);
                        }
                    }
                    // The stream holds the bytes of all values in order. For example, a one-byte
                    // value 05 followed by a two-byte value 02 01 gives Data 05 02 01.
                    pdo.Data = ((MemoryStream)writer.BaseStream).ToArray();
                }

                // Fixed PDOs that produced no bytes are left out, so they never reach FixedPdos.
                if (pdo.Data != null && pdo.Data.Length > 0)
                {
                    pdos.Add(pdo);
                }
            }
        }

        /// <summary>
        /// Same position-based lookup as Write; returns the stored value or the XML default, or
        /// null when no entry and position match.
        /// </summary>
        internal string GetSubEntryByIndex(uint index, uint subIndex)
        {
            foreach (var entry in Entries){
                if (entry.Index == index && entry.SubEntries.Count > subIndex){
                    var subEntry = entry.SubEntries[(int)subIndex];
                    var ecSubEntry = (XmlRepository.XmlSubEntry)subEntry.EcSubEntry;
                    return ((string)GetValueAsString(ecSubEntry));
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the XML item directly instead of the wrappers, so the result ignores Values and
        /// only reflects the default from the description.
        /// </summary>
        internal string GetSubEntryDefaultValueByIndex(uint index, uint subIndex)
        {
            foreach (var entryOrg in XmlDataItem.Entries){
                if (entryOrg.Index == index && entryOrg.Subentries.Count > subIndex){
                    var subEntryOrg = entryOrg.Subentries[(int) subIndex];
                    return subEntryOrg.DefaultValue;
                }
            }
            return null;
        }

        /// <summary>
        /// True only when a string was stored in Values for that position. A sub-entry still on its
        /// XML default reports false, even though GetValueAsString returns a value for it.
        /// </summary>
        public bool IsValueSet(uint index, uint subIndex)
        {
            foreach (var entry in Entries)
            {
                if (entry.Index == index && entry.SubEntries.Count > subIndex)
                {
                    var subEntry = (XmlRepository.XmlSubEntry)entry.SubEntries[(int)subIndex].EcSubEntry;
                    string ident = GetEcValueIdent(subEntry);
                    return Values.ContainsKey(ident);
                }
            }

            return false;
        }

        /// <summary>
        /// Empties the input and output PDOs that belong to gateway slot idx, counted from 1. For
        /// example, idx 3 selects the PDOs with index 0x1A02 and 0x1602. A PDO that does not exist
        /// is skipped.
        /// </summary>
        internal void UpdateGatewayPdoConfiguration(int idx)
        {
            var pdoinputs = _slave.PdosData.Pdos.FirstOrDefault(pdo => pdo.Index == 0x1A00 + (idx - 1));
            if (pdoinputs != null)
            {
                // Copying and then clearing gives an empty list of the right element type, which
                // Write receives as the new entry set.
                var emptyPdosInput = pdoinputs.PdoEntries.ToList();
                emptyPdosInput.Clear();
                _slave.PdosData.Write(pdoinputs, null, emptyPdosInput, false);
            }

            var pdooutputs = _slave.PdosData.Pdos.FirstOrDefault(pdo => pdo.Index == 0x1600 + (idx - 1));
            if (pdooutputs != null)
            {
                var emptyPdosOutput = pdooutputs.PdoEntries.ToList();
                emptyPdosOutput.Clear();
                _slave.PdosData.Write(pdooutputs, null, emptyPdosOutput, false);
            }
        }


        //---------------------------------------------------------------------
        // "Dirty / ModifiedByUser" - Detection
        //---------------------------------------------------------------------
        internal static bool Equals(List<EcFixedPdo> liOriginal, List<EcFixedPdo> liOther)
        {
            // The lists are compared as concatenated strings of Index, SubIndex, Name and Data.
            // The result therefore depends on order, and it ignores Enabled, Mandatory and Flags.
            var strOriginal = liOriginal.Aggregate(DraneZa.ECEmptyString, FixedPdoAggregator);
            var strOther = liOther.Aggregate(DraneZa.ECEmptyString, FixedPdoAggregatorB);

            return strOriginal.Equals(strOther);
        }

        private static string GetAggregatorString(EcFixedPdo pdo)
        {
            string result = DraneZa.ECEmptyString;
            // The parts are appended with no separator between them.
            result += pdo.Index;
            result += pdo.SubIndex;
            result += pdo.Name;
            result += EcTypeConverter.ConvertByteArrayToString(pdo.Data);

            return result;
        }

        /// <summary>
        /// Compares PDO index, the mandatory and virtual flags and each entry's index, sub-index
        /// and bit length, in list order. Names, sync managers and offsets do not take part.
        /// </summary>
        internal static bool Equals(List<EcPdo> liOriginal, List<EcPdo> liOther)
        {
            var strOriginal = liOriginal.Aggregate(DraneZa.ECEmptyString, PdoAggregator);
            var strOther = liOther.Aggregate(DraneZa.ECEmptyString, PdoAggregatorB);

            return strOriginal.Equals(strOther);
        }

        private static string GetAggregatorString(EcPdo pdo)
        {
            string result = DraneZa.ECEmptyString;
            result += pdo.Index;
            // Unset flags are written as ECXmlNoValue, so an unset flag and one set to false give
            // different strings.
            result += pdo.IsMandatory.HasValue ? pdo.IsMandatory.Value.ToString() : DraneZa.ECXmlNoValue;
            result += pdo.IsVirtual.HasValue ? pdo.IsVirtual.Value.ToString() : DraneZa.ECXmlNoValue;
            foreach (var entry in pdo.Entries)
            {
                result += entry.Index;
                result += entry.SubIndex;
                result += entry.BitLen;
            }
            return result;
        }

        //---------------------------------------------------------------------
        // Pdos
        //---------------------------------------------------------------------
        internal void UpdatePdos(XmlRepository.XmlItem xmlDataItem)
        {
            // Builds the XML PDOs without clearing their flags, then adds each one to the slave
            // configuration list of its direction. A PDO whose index is already in that list is
            // left untouched rather than replaced.
            var pdos = new List<EcPdo>();
            BuildPdos(xmlDataItem, pdos, false);

            foreach (var pdo in pdos)
            {
                // Inputs go to the list from b().I() and outputs to b().h(). When the slave
                // supports EMdp, the daz() lists are used instead; HasMissingPdos and AddPdos
                // choose the list the same way.
                var configPdos = pdo.Direction == EcPdoDirection.Input ? _slave.SlaveConfig.b().I() : _slave.SlaveConfig.b().h();
                if (_slave.IsSupported(SyvoLioSlave.EFeature.EMdp))
                {
                    configPdos = pdo.Direction == EcPdoDirection.Input ? _slave.SlaveConfig.daz().ac() : _slave.SlaveConfig.daz().aC();
                }
                if (!configPdos.Any(p => p.PdoIndex == pdo.Index))
                {
                    configPdos.Add(pdo.ToPdo2());
                }
            }
        }

        /// <summary>
        /// True when a PDO of the XML is not yet in the PDO list of the slave configuration that
        /// UpdatePdos and AddPdos add it to.
        /// </summary>
        internal bool HasMissingPdos(XmlRepository.XmlItem xmlDataItem)
        {
            // Checks the XML PDOs directly rather than built EcPdo objects, so it returns true
            // exactly when UpdatePdos would add at least one PDO.
            foreach (var xmlPdo in xmlDataItem.Pdos)
            {
                var configPdos = xmlPdo.IsInput ? _slave.SlaveConfig.b().I() : _slave.SlaveConfig.b().h();
                if (_slave.IsSupported(SyvoLioSlave.EFeature.EMdp))
                {
                    configPdos = xmlPdo.IsInput ? _slave.SlaveConfig.daz().ac() : _slave.SlaveConfig.daz().aC();
                }
                if (!configPdos.Any(p => p.PdoIndex == xmlPdo.Index))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the fixed PDOs built from the current values of the settings differ from the
        /// fixed PDOs of the slave (UpdateFromXmlDataItem has not applied them yet).
        /// </summary>
        internal bool FixedPdosChanged(XmlRepository.XmlItem xmlDataItem)
        {
            // Rebuilds the fixed PDOs from the current values into a temporary list and compares
            // it with FixedPdos; FixedPdos itself is not changed.
            var pdos = new List<EcFixedPdo>();
            UpdatePdoConfiguration(xmlDataItem, pdos);
            return !Equals(pdos, FixedPdos);
        }

        /// <summary>
        /// Copies name, default value, access and display name from each source entry onto the
        /// target entry with the same PDO index, entry index and sub-index. It also collects the
        /// assignment of every merged entry. Unmatched PDOs and entries are skipped, and nothing is
        /// added to targetPdos.
        /// </summary>
        internal static void MergePdoEntries(List<EcPdo> sourcePdos, List<EcPdo> targetPdos,
                                             List<EcPdoEntryAssignment> assignments, List<EcPdoEntryAssignment> matchedAssignments)
        {
            foreach (var sourcePdo in sourcePdos)
            {
                var targetPdo = targetPdos.FirstOrDefault(p => p.Index == sourcePdo.Index);
                if (targetPdo == null)
                    continue;

                foreach (var sourceEntry in sourcePdo.Entries)
                {
                    // A source entry that has a display name but no value is left out entirely, so
                    // its target keeps its fields and its assignment is not collected.
                    if (!String.IsNullOrEmpty(sourceEntry.DisplayName) && sourceEntry.Value == null)
                        continue;

                    var targetEntry = targetPdo.Entries.FirstOrDefault(e => e.Index == sourceEntry.Index && e.SubIndex == sourceEntry.SubIndex);
                    if (targetEntry == null)
                        continue;

                    targetEntry.Name = sourceEntry.Name;
                    targetEntry.DefaultValue = sourceEntry.DefaultValue;
                    targetEntry.Access = sourceEntry.Access;
                    targetEntry.DisplayName = sourceEntry.DisplayName;

                    var assignment = assignments.FirstOrDefault(a => a.PdoIndex == sourcePdo.Index &&
                                                                     a.EntryIndex == sourceEntry.Index &&
                                                                     a.EntrySubIndex == sourceEntry.SubIndex);
                    if (assignment != null)
                    {
                        matchedAssignments.Add(assignment);
                    }
                }
            }
        }

        /// <summary>
        /// Same add-if-missing rule as UpdatePdos, but for PDOs the caller has already built, for
        /// example with AddDataTypeVariables.
        /// </summary>
        internal void AddPdos(XmlRepository.XmlItem xmlDataItem, List<EcPdo> pdos)
        {
            foreach (var pdo in pdos)
            {
                var configPdos = pdo.Direction == EcPdoDirection.Input ? _slave.SlaveConfig.b().I() : _slave.SlaveConfig.b().h();
                if (_slave.IsSupported(SyvoLioSlave.EFeature.EMdp))
                {
                    configPdos = pdo.Direction == EcPdoDirection.Input ? _slave.SlaveConfig.daz().ac() : _slave.SlaveConfig.daz().aC();
                }
                if (!configPdos.Any(p => p.PdoIndex == pdo.Index))
                {
                    configPdos.Add(pdo.ToPdo2());
                }
            }
        }

        /// <summary>
        /// Converts the XML PDOs into EcPdo objects, all outputs first and then all inputs. Each
        /// PDO keeps its XML order within its direction, and each is bound to the process data sync
        /// manager of its direction when one is found.
        /// </summary>
        internal void BuildPdos(XmlRepository.XmlItem xmlDataItem, List<EcPdo> pdos, bool clearDisabledFlags = false)
        {
            var directions = new[] { EcPdoDirection.Output, EcPdoDirection.Input };

            foreach (var direction in directions)
            {
                foreach (var xmlPdo in xmlDataItem.Pdos)
                {
                    if (direction == EcPdoDirection.Output && xmlPdo.IsInput)
                        continue;
                    if (direction == EcPdoDirection.Input && !xmlPdo.IsInput)
                        continue;

                    var pdo = new EcPdo(xmlPdo.IsInput ? EcPdoDirection.Input : EcPdoDirection.Output);
                    pdo.Index = xmlPdo.Index;
                    pdo.Name = xmlPdo.Name;
                    pdo.IsFixed = xmlPdo.IsFixed;
                    pdo.IsMandatory = xmlPdo.IsMandatory;
                    pdo.IsVirtual = xmlPdo.IsVirtual;

                    // A PDO with no entries in the XML is always marked virtual, whatever its
                    // attribute says.
                    if (xmlPdo.Entries.Count == 0)
                    {
                        pdo.IsVirtual = true;
                    }

                    // With clearDisabledFlags, false flags become null, so only flags that are
                    // true stay set.
                    if (clearDisabledFlags)
                    {
                        if (pdo.IsMandatory == false)
                            pdo.IsMandatory = null;
                        if (pdo.IsVirtual == false)
                            pdo.IsVirtual = null;
                    }

                    var syncManagers = _slave.SlaveConfig.daz().SyncManagers;
                    var syncManagerIndex = EcSyncManager.FindIndex(syncManagers,
                        xmlPdo.IsInput ? EcSyncManagerType.ProcessDataInput : EcSyncManagerType.ProcessDataOutput);
                    // Only a positive sync manager index is assigned. Otherwise the PDO keeps no
                    // sync manager and no sync unit.
                    if (syncManagerIndex > 0)
                    {
                        pdo.SyncManager = (uint)syncManagerIndex;
                        var syncUnit = EcSyncManager.GetSyncUnit(_slave.SlaveConfig.daz().Fmmus, pdo.SyncManager.Value);
                        if (syncUnit.HasValue)
                        {
                            pdo.SyncUnit = syncUnit;
                        }
                    }

                    // Entries are copied in XML order; the Enabled flag of an XML entry is not
                    // carried over.
                    foreach (var entry in xmlPdo.Entries.Select(MapPdoEntry))
                    {
                        pdo.Entries.Add(entry);
                    }
                    // Offsets are computed once all entries are in place, since they depend on the
                    // order and bit lengths of the entries.
                    pdo.UpdateOffsets();
                    pdos.Add(pdo);
                }
            }
        }

        /// <summary>
        /// Adds one variable entry per data type to the PDO 0x1A00 for inputs and 0x1600 for
        /// outputs, with entry indexes from 0x6000 and 0x7000. With swapPdoAreas the two sides
        /// trade places. A missing target PDO skips that direction, and InOut types match neither
        /// direction.
        /// </summary>
        internal void AddDataTypeVariables(XmlRepository.XmlItem xmlDataItem, List<XmlRepository.Datatype> dataTypes,
                                           List<EcPdo> pdos, bool swapPdoAreas = false)
        {
            var directions = new[] { XmlRepository.Datatype.EDirection.Input, XmlRepository.Datatype.EDirection.Output };

            foreach (var direction in directions)
            {
                int pdoIndex = direction == XmlRepository.Datatype.EDirection.Input ? 0x1A00 : 0x1600;
                uint entryIndex = direction == XmlRepository.Datatype.EDirection.Input ? 0x6000u : 0x7000u;
                if (swapPdoAreas)
                {
                    pdoIndex = direction != XmlRepository.Datatype.EDirection.Input ? 0x1A00 : 0x1600;
                    entryIndex = direction != XmlRepository.Datatype.EDirection.Input ? 0x6000u : 0x7000u;
                }

                var pdo = pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                    continue;

                // Moves the starting entry index past every index already used in this PDO. For
                // example, with 0x6000 and 0x6001 taken, the first new variable gets 0x6002.
                while (pdo.Entries.Any(e => e.Index == entryIndex))
                {
                    entryIndex++;
                }

                bool added = false;
                uint counter = 0;
                uint subIndex = 1;

                // Each matching data type gets its own entry index. The counter numbers the
                // variable names from 0 in the order of the data types.
                foreach (var dataType in dataTypes)
                {
                    if (direction != dataType.Direction)
                        continue;

                    uint bitSize = dataType.ByteSize * 8;
                    var variable = new EcPdoEntry
                    {
                        Index = entryIndex++,
                        SubIndex = subIndex,
                        Name = String.Format(DraneZa.ECXmlVariableNameFormat, counter++),
                        DataType = dataType.DataType,
                        BitLen = bitSize > 240 ? 240 : bitSize
                    };

                    // When the formatted name contains the index token, the token is turned into a
                    // format placeholder and filled with subIndex + 1.
                    if (variable.Name.IndexOf(DraneZa.ECXmlDataTypeIndexToken, StringComparison.Ordinal) != -1)
                    {
                        variable.Name = String.Format(variable.Name.Replace(DraneZa.ECXmlDataTypeIndexToken, DraneZa.ECXmlDataTypeIndexFormat), subIndex + 1);
                    }
                    variable.DisplayName = variable.Name;
                    pdo.Entries.Add(variable);

                    // Adds full 240-bit continuation entries with the same index. For example, a
                    // 600-bit type gets its 240-bit first entry, then one 240-bit continuation
                    // (600 / 240 = 2, so only part 1 runs), then a 120-bit remainder from the
                    // check below, for 600 bits in total.
                    for (uint part = 1; part < bitSize / 240; part++)
                    {
                        pdo.Entries.Add(new EcPdoEntry
                        {
                            Index = variable.Index,
                            SubIndex = 1u,
                            BitLen = 240,
                            Name = DraneZa.ECXmlVariableContinuationName,
                            DisplayName = variable.DisplayName
                        });
                    }

                    // The remainder is only needed when the size exceeds 240 and is not a multiple
                    // of it; 480 bits would end after one continuation.
                    if (bitSize > 240 && bitSize % 240 != 0)
                    {
                        pdo.Entries.Add(new EcPdoEntry
                        {
                            Index = variable.Index,
                            SubIndex = 1u,
                            BitLen = bitSize % 240,
                            Name = DraneZa.ECXmlVariableContinuationName,
                            DisplayName = variable.DisplayName
                        });
                    }

                    added = true;
                }

                // A PDO that received variables becomes editable: it is no longer fixed, and its
                // virtual flag is cleared.
                if (added && pdo.Entries.Count > 0)
                {
                    pdo.IsFixed = false;
                    pdo.IsVirtual = null;

                    if (IsFeatureSupported(EFeature.EVariablesAligment16Bit))
                    {
                        // With 16-bit alignment, a nameless gap pads the PDO to a multiple of 16
                        // bits. For example, entries totalling 40 bits leave 8, so an 8-bit gap
                        // brings the total to 48.
                        uint bitLength = pdo.Entries.Aggregate(0u, SumBitLen);
                        uint padding = bitLength % 16;
                        if (padding > 0)
                        {
                            var gap = new EcPdoEntry
                            {
                                Index = 0,
                                SubIndex = 0u,
                                BitLen = 16 - padding,
                                Name = null,
                                DataType = null
                            };
                            pdo.Entries.Add(gap);
                        }
                    }
                    pdo.UpdateOffsets();
                }
            }
        }

        /// <summary>
        /// Searches the module entries of the given slave's XML data, not of this instance, for the
        /// first entry whose data type has the given name and the requested direction. InOut types
        /// never match. Reading SlotModData may create and fill it on first access.
        /// </summary>
        public ModuleEntry FindXmlModuleEntry(SyvoLioSlave slave, string dataType, bool forInput)
        {
            foreach (var module in slave.XmlSlaveData.SlotModData.Modules)
            {
                foreach (var moduleEntry in module.ModuleEntries)
                {
                    var xmlDataType = moduleEntry.Data as XmlRepository.Datatype;
                    if (xmlDataType == null)
                        continue;
                    if (forInput && xmlDataType.Direction != XmlRepository.Datatype.EDirection.Input)
                        continue;
                    if (!forInput && xmlDataType.Direction != XmlRepository.Datatype.EDirection.Output)
                        continue;
                    if (xmlDataType.DataType.Equals(dataType))
                        return moduleEntry;
                }
            }
            return null;
        }

        /// <summary>
        /// Fold step for Aggregate. This one and FixedPdoAggregatorB build the same string for each
        /// list, so Equals compares like with like.
        /// </summary>
        private static string FixedPdoAggregator(string str, EcFixedPdo subStr)
        {
            return str + GetAggregatorString(subStr);
        }

        private static string FixedPdoAggregatorB(string str, EcFixedPdo subStr)
        {
            return str + GetAggregatorString(subStr);
        }

        /// <summary>
        /// Fold step for the EcPdo comparison; PdoAggregatorB does the same.
        /// </summary>
        private static string PdoAggregator(string str, EcPdo subStr)
        {
            return str + GetAggregatorString(subStr);
        }

        private static string PdoAggregatorB(string str, EcPdo subStr)
        {
            return str + GetAggregatorString(subStr);
        }

        /// <summary>
        /// Copies index, sub-index, name, type and bit length only, so the XML entry's Enabled flag
        /// is dropped here.
        /// </summary>
        private static EcPdoEntry MapPdoEntry(XmlRepository.XmlPdoEntry xmlEntry)
        {
            var entry = new EcPdoEntry();
            entry.Index = xmlEntry.Index;
            entry.SubIndex = xmlEntry.SubIndex;
            entry.Name = xmlEntry.Name;
            entry.DataType = xmlEntry.Type;
            entry.BitLen = xmlEntry.BitLen;
            return entry;
        }

        /// <summary>
        /// Fold step that adds up the bit lengths of a PDO's entries for the 16-bit alignment
        /// check.
        /// </summary>
        private static uint SumBitLen(uint sum, EcPdoEntry entry)
        {
            return sum + entry.BitLen;
        }

        //---------------------------------------------------------------------
        // Xml definitions
        //---------------------------------------------------------------------
        internal class XmlRepository
        {
            /// <summary>
            /// Parsed items, cached per repository instance by GetItems; a new repository parses
            /// the resources again.
            /// </summary>
            private List<XmlItem> _items;
            /// <summary>
            /// Device list shared by all instances, filled on the first IsSupported call; nothing
            /// here resets it.
            /// </summary>
            private static List<DeviceIdent> _devices;

            /// <summary>
            /// A quick check against every known device: vendor and product must match, and the
            /// revision must match too when the device states one. Name and excluded revisions are
            /// not checked here, so a true result does not guarantee that FindDevice matches.
            /// </summary>
            public static bool IsSupported(SyvoLioSlave slave)
            {
                if (_devices == null)
                {
                    var repository = new XmlRepository();
                    var devices = new List<DeviceIdent>();
                    var items = repository.GetItems();
                    foreach (var item in items)
                    {
                        foreach (var device in item.Devices)
                        {
                            devices.Add(device);
                        }
                    }
                    _devices = devices;
                }

                return _devices.Any(d => d.VendorId == slave.VendorId && d.ProductCode == slave.ProductCode &&
                                         (!d.RevisionNo.HasValue || d.RevisionNo.Value == slave.RevisionNo));
            }

            /// <summary>
            /// Returns null for a slave with no type or an unknown vendor or product. Otherwise it
            /// returns the first item in GetItems order whose FindDevice matches, or null.
            /// </summary>
            public static XmlItem GetXmlDataItem(SyvoLioSlave slave)
            {
                if (String.IsNullOrEmpty(slave.Type))
                    return null;

                if (!IsSupported(slave))
                    return null;

                // Each call uses a new repository, so the embedded resources are parsed again for
                // every lookup.
                var repository = new XmlRepository();
                var items = repository.GetItems();
                foreach (var item in items)
                {
                    if (item.FindDevice(slave) != null)
                        return item;
                }
                return null;
            }

            public List<XmlItem> GetItems()
            {
                if (_items != null)
                    return _items;

                var result = new List<XmlItem>();
                // The order of this list is the order in which GetXmlDataItem tries the items.
                var types = new List<string>
                {
                    DraneZa.ECSlaveTypeModbus,
                    DraneZa.ECSlaveTypeProfiNet,
                    DraneZa.ECSlaveTypeCANOpen,
                    DraneZa.ECSlaveTypeEtherCat
                };
                // Gateway descriptions are only loaded when gateway masters are enabled, so
                // gateway slaves match nothing otherwise.
                if (SolreDorDefaults.EnableGatewayMasters)
                {
                    types.AddRange(new[]
                    {
                        DraneZa.ECSlaveTypeEtherCATGateway,
                        DraneZa.ECSlaveTypeModbusGateway,
                        DraneZa.ECSlaveTypeProfiNetGateway
                    });
                }

                foreach (var type in types)
                {
                    var item = Load(type);
                    // A type whose resource is missing is left out; a resource that failed to
                    // parse still yields an item.
                    if (item != null)
                        result.Add(item);
                }

                _items = result;
                return _items;
            }

            /// <summary>
            /// Loads the embedded resource for one slave type and fills an XmlItem section by
            /// section. It returns null only when the resource stream is missing.
            /// </summary>
            public XmlItem Load(string type)
            {
                var stream = global::DraneZa.DraneZaHelper.GetEmbeddedResourceStream(DraneZa.ECXmlResourceLocation, type + DraneZa.ECXmlResourceExtension);
                if (stream == null)
                    return null;

                // Type is set before parsing, so even an item that failed to parse keeps its type
                // for Create.
                var item = new XmlItem { Type = type };
                try
                {
                    using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = true }))
                    {
                        reader.MoveToContent();
                        while (reader.Read())
                        {
                            if (reader.NodeType != XmlNodeType.Element)
                                continue;

                            // Each known section is read into its own XPathDocument through
                            // ReadSubtree and handed to its reader as that section's node; unknown
                            // elements are passed over.
                            if (reader.Name.Equals(DraneZa.ECXmlNodeDevices))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadDevices(navigator.SelectSingleNode(DraneZa.ECXmlNodeDevices), item);
                            }
                            else if (reader.Name.Equals(DraneZa.ECXmlNodeOptions))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadOptions(navigator.SelectSingleNode(DraneZa.ECXmlNodeOptions), item);
                            }
                            else if (reader.Name.Equals(DraneZa.ECXmlNodeGeneral))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadGeneral(navigator.SelectSingleNode(DraneZa.ECXmlNodeGeneral), item);
                            }
                            else if (reader.Name.Equals(DraneZa.ECXmlNodeEntries))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadEntries(navigator.SelectSingleNode(DraneZa.ECXmlNodeEntries), item);
                            }
                            else if (reader.Name.Equals(DraneZa.ECXmlNodeFixedPdos))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadFixedPdos(navigator.SelectSingleNode(DraneZa.ECXmlNodeFixedPdos), item);
                            }
                            else if (reader.Name.Equals(DraneZa.ECXmlNodePdos))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadPdos(navigator.SelectSingleNode(DraneZa.ECXmlNodePdos), item);
                            }
                            else if (reader.Name.Equals(DraneZa.ECXmlNodeDataTypes))
                            {
                                var navigator = new XPathDocument(reader.ReadSubtree()).CreateNavigator();
                                ReadDataTypes(navigator.SelectSingleNode(DraneZa.ECXmlNodeDataTypes), item);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parse errors are only logged. The item keeps whatever sections were read
                    // before the failure and is still returned.
                    global::DraneZa.Logger.InternalError.Assert(false, ex.Message);
                }
                return item;
            }

            /// <summary>
            /// Reads one DeviceIdent per device node; attributes that are not present keep their
            /// defaults, and RevisionNo stays null.
            /// </summary>
            private static void ReadDevices(XPathNavigator navigator, XmlItem item)
            {
                var iterator = navigator.Select(DraneZa.ECXmlNodeDevice);
                while (iterator.MoveNext())
                {
                    if (iterator.Current == null)
                        continue;

                    var device = new DeviceIdent();
                    var node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrName);
                    if (node != null)
                        device.Name = node.Value;

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrVendorId);
                    if (node != null)
                        device.VendorId = EcXmlUtility.ParseUint((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrProductCode);
                    if (node != null)
                        device.ProductCode = EcXmlUtility.ParseUint((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrRevisionNo);
                    if (node != null)
                        device.RevisionNo = EcXmlUtility.ParseUint((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrExcludedRevisions);
                    if (node != null)
                    {
                        // Excluded revisions are a comma-separated list. Parts that fail to parse
                        // come back as uint.MaxValue and are dropped.
                        var revisions = node.Value.Split(',');
                        foreach (var revision in revisions)
                        {
                            var revisionNo = EcXmlUtility.ParseUint(revision, (IEcSerializationInfo)null, (XPathNavigator)null);
                            if (revisionNo != uint.MaxValue)
                                device.ExcludedRevisions.Add(revisionNo);
                        }
                    }
                    item.Devices.Add(device);
                }
            }

            /// <summary>
            /// Only the enabled and fixed flags of the fixed PDO options are read; both stay false
            /// when absent.
            /// </summary>
            private static void ReadOptions(XPathNavigator navigator, XmlItem item)
            {
                var node = navigator.SelectSingleNode(DraneZa.ECXmlAttrFixPdosEnabled);
                if (node != null)
                    item.Fixpdos.Enabled = EcXmlUtility.ParseBoolean(node.Value);

                node = navigator.SelectSingleNode(DraneZa.ECXmlAttrFixPdosFixed);
                if (node != null)
                    item.Fixpdos.IsFixed = EcXmlUtility.ParseBoolean(node.Value);
            }

            private static void ReadGeneral(XPathNavigator navigator, XmlItem item)
            {
            }

            /// <summary>
            /// Reads entries with hex indexes and their sub-entries in document order. That order
            /// matters, because a sub-entry's position becomes its Values key and the sub-index
            /// used by Write.
            /// </summary>
            private static void ReadEntries(XPathNavigator navigator, XmlItem item)
            {
                var iterator = navigator.Select(DraneZa.ECXmlNodeEntry);
                while (iterator.MoveNext())
                {
                    if (iterator.Current == null)
                        continue;

                    var entry = new XmlEntry();
                    var node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrIndex);
                    if (node != null)
                        entry.Index = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrName);
                    if (node != null)
                        entry.Name = node.Value;

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrVisible);
                    if (node != null)
                        entry.IsVisible = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    var subIterator = iterator.Current.Select(DraneZa.ECXmlNodeSubEntry);
                    while (subIterator.MoveNext())
                    {
                        if (subIterator.Current == null)
                            continue;

                        var subEntry = new XmlSubEntry();
                        // The back reference lets GetEcValueIdent find the entry index and the
                        // sub-entry's position.
                        subEntry.Entry = entry;

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrName);
                        if (node != null)
                            subEntry.Name = node.Value;

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrType);
                        if (node != null)
                            subEntry.Type = node.Value;

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrBitSize);
                        if (node != null)
                            subEntry.Bits = EcXmlUtility.ParseUint((IEcSerializationInfo)null, node);

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrAccess);
                        if (node != null)
                            subEntry.AccessType = node.Value;

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrDefault);
                        if (node != null)
                            subEntry.DefaultValue = node.Value;

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrEnumValues);
                        if (node != null)
                            subEntry.EnumValues = node.Value;

                        node = subIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrVisible);
                        if (node != null)
                            subEntry.IsVisible = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                        entry.Subentries.Add(subEntry);
                    }
                    item.Entries.Add(entry);
                }
            }

            private static void ReadFixedPdos(XPathNavigator navigator, XmlItem item)
            {
                var iterator = navigator.Select(DraneZa.ECXmlNodeFixedPdo);
                while (iterator.MoveNext())
                {
                    if (iterator.Current == null)
                        continue;

                    var fixedPdo = new XmlFixedPdo();
                    var node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrPdoName);
                    if (node != null)
                        fixedPdo.Name = node.Value;

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrIndex);
                    if (node != null)
                        fixedPdo.Index = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrSubIndex);
                    if (node != null)
                        fixedPdo.SubIndex = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                    // Mandatory defaults to true when the attribute is absent.
                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrMandatory);
                    if (node != null)
                        fixedPdo.Mandatory = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.ToString());
                    else
                        fixedPdo.Mandatory = true;

                    // The value strings are collected in document order; that order becomes the
                    // byte order of the PDO's Data in UpdatePdoConfiguration.
                    var valuesNode = iterator.Current.SelectSingleNode(DraneZa.ECXmlNodeFixedPdoValues);
                    if (valuesNode != null)
                    {
                        var valueIterator = valuesNode.Select(DraneZa.ECXmlAttrDefault);
                        while (valueIterator.MoveNext())
                        {
                            if (valueIterator.Current != null)
                                fixedPdo.Entries.Add(valueIterator.Current.Value);
                        }
                    }
                    item.FixedPdos.Add(fixedPdo);
                }
            }

            /// <summary>
            /// Reads PDO definitions with their entries, then the exclude list. Indexes,
            /// sub-indexes and bit lengths are parsed as hex.
            /// </summary>
            private static void ReadPdos(XPathNavigator navigator, XmlItem item)
            {
                var iterator = navigator.Select(DraneZa.ECXmlNodePdo);
                while (iterator.MoveNext())
                {
                    if (iterator.Current == null)
                        continue;

                    var pdo = new XmlPdo();
                    var node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrIndex);
                    if (node != null)
                        pdo.Index = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrName);
                    if (node != null)
                        pdo.Name = node.Value;

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrInput);
                    if (node != null)
                        pdo.IsInput = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrFixed);
                    if (node != null)
                        pdo.IsFixed = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrPdoMandatory);
                    if (node != null)
                        pdo.IsMandatory = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrVirtual);
                    if (node != null)
                        pdo.IsVirtual = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrDefaultPdo);
                    if (node != null)
                        pdo.IsDefault = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    // A PDO node without an entries node makes Select throw on null. Load catches
                    // that and returns the item as far as it was read.
                    var entriesNode = iterator.Current.SelectSingleNode(DraneZa.ECXmlNodePdoEntries);
                    var entryIterator = entriesNode.Select(DraneZa.ECXmlNodeEntry);
                    while (entryIterator.MoveNext())
                    {
                        if (entryIterator.Current == null)
                            continue;

                        var entry = new XmlPdoEntry();
                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrIndex);
                        if (node != null)
                            entry.Index = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrSubIndex);
                        if (node != null)
                            entry.SubIndex = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrName);
                        if (node != null)
                            entry.Name = node.Value;

                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrType);
                        if (node != null)
                            entry.Type = node.Value;

                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrBitLen);
                        // The bit length is parsed as hex like the indexes, so "10" means 16 bits.
                        if (node != null)
                            entry.BitLen = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrEnabled);
                        if (node != null)
                            entry.Enabled = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                        pdo.Entries.Add(entry);
                    }
                    item.Pdos.Add(pdo);
                }

                // Exclude definitions carry only index, direction and entry indexes and go to
                // PdoExcludes, separately from Pdos.
                iterator = navigator.Select(DraneZa.ECXmlNodePdoExclude);
                while (iterator.MoveNext())
                {
                    if (iterator.Current == null)
                        continue;

                    var pdo = new XmlPdo();
                    var node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrIndex);
                    if (node != null)
                        pdo.Index = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrInput);
                    if (node != null)
                        pdo.IsInput = EcXmlUtility.ParseBoolean((IEcSerializationInfo)null, node.Value);

                    var entriesNode = iterator.Current.SelectSingleNode(DraneZa.ECXmlNodePdoEntries);
                    var entryIterator = entriesNode.Select(DraneZa.ECXmlNodeEntry);
                    while (entryIterator.MoveNext())
                    {
                        if (entryIterator.Current == null)
                            continue;

                        var entry = new XmlPdoEntry();
                        node = entryIterator.Current.SelectSingleNode(DraneZa.ECXmlAttrIndex);
                        if (node != null)
                            entry.Index = EcXmlUtility.ParseHexInt((IEcSerializationInfo)null, node);

                        pdo.Entries.Add(entry);
                    }
                    item.PdoExcludes.Add(pdo);
                }
            }

            /// <summary>
            /// Reads the data types that AddDataTypeVariables turns into PDO variables and
            /// GetDataTypes lists.
            /// </summary>
            private static void ReadDataTypes(XPathNavigator navigator, XmlItem item)
            {
                var iterator = navigator.Select(DraneZa.ECXmlNodeDataType);
                while (iterator.MoveNext())
                {
                    if (iterator.Current == null)
                        continue;

                    var dataType = new Datatype
                    {
                        DataType = iterator.Current.GetAttribute(DraneZa.ECXmlAttrDataTypeName, DraneZa.ECEmptyString)
                    };

                    var node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrDataTypeIndex);
                    if (node != null)
                        dataType.Index = EcXmlUtility.ParseHexUInt32((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrDataTypeSubIndex);
                    if (node != null)
                        dataType.SubIndex = EcXmlUtility.ParseHexUInt32((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrType);
                    // The numeric type attribute is cast to EDirection: 0 is Output, 1 is Input
                    // and 2 is InOut. Other numbers become values that match neither direction.
                    if (node != null)
                        dataType.Direction = (Datatype.EDirection)(int)EcXmlUtility.ParseUint((IEcSerializationInfo)null, node);

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrDescription);
                    if (node != null)
                        dataType.Description = node.Value;

                    node = iterator.Current.SelectSingleNode(DraneZa.ECXmlAttrByteSize);
                    if (node != null)
                        dataType.ByteSize = EcXmlUtility.ParseUint((IEcSerializationInfo)null, node);

                    item.Datatypes.Add(dataType);
                }
            }

            /// <summary>
            /// Identifies a device by name, vendor, product and optional revision, with a list of
            /// revisions that never match.
            /// </summary>
            public class DeviceIdent : ICloneable
            {
                public DeviceIdent()
                {
                    ExcludedRevisions = new List<uint>();
                }

                /// <summary>
                /// The memberwise copy shares the revision list, so it is replaced with a new list
                /// holding the same values.
                /// </summary>
                public object Clone()
                {
                    var clone = (DeviceIdent)MemberwiseClone();
                    clone.ExcludedRevisions = new List<uint>();
                    foreach (var revision in ExcludedRevisions)
                    {
                        clone.ExcludedRevisions.Add(revision);
                    }
                    return clone;
                }

                public string Name { get; set; }
                public uint VendorId { get; set; }
                public uint ProductCode { get; set; }
                public uint? RevisionNo { get; set; }
                public List<uint> ExcludedRevisions { get; set; }
            }

            public class FixPdoOptions : ICloneable
            {
                public bool Enabled { get; set; }
                public bool IsFixed { get; set; }

                public object Clone()
                {
                    return MemberwiseClone();
                }
            }

            /// <summary>
            /// Sub-entries count as visible unless the XML says otherwise.
            /// </summary>
            public class XmlSubEntry
            {
                public XmlSubEntry()
                {
                    IsVisible = true;
                }

                /// <summary>
                /// Copies the sub-entry and points it at the new parent, so the clone's Values key
                /// is computed from the cloned entry's list.
                /// </summary>
                public object CloneFor(XmlEntry entry)
                {
                    var clone = (XmlSubEntry)MemberwiseClone();
                    clone.Entry = entry;
                    return clone;
                }

                public XmlEntry Entry { get; set; }
                public string Name { get; set; }
                public string Type { get; set; }
                public uint Bits { get; set; }
                public string AccessType { get; set; }
                public string DefaultValue { get; set; }
                public string EnumValues { get; set; }
                public bool IsVisible { get; set; }
            }

            public class XmlEntry : ICloneable
            {
                public XmlEntry()
                {
                    Subentries = new List<XmlSubEntry>();
                    IsVisible = true;
                }

                /// <summary>
                /// Deep copy: each sub-entry is cloned for the new entry, so both entries'
                /// sub-entries keep the same positions and Values keys.
                /// </summary>
                public object Clone()
                {
                    var clone = (XmlEntry)MemberwiseClone();
                    clone.Subentries = new List<XmlSubEntry>();
                    foreach (var subEntry in Subentries)
                    {
                        clone.Subentries.Add((XmlSubEntry)subEntry.CloneFor(clone));
                    }
                    return clone;
                }

                public uint Index { get; set; }
                public string Name { get; set; }
                public bool IsVisible { get; set; }
                public List<XmlSubEntry> Subentries { get; private set; }
            }

            public class XmlFixedPdo : ICloneable
            {
                public XmlFixedPdo()
                {
                    Entries = new List<string>();
                }

                /// <summary>
                /// The list is copied. String.Clone returns the same instance, which is fine
                /// because strings cannot change.
                /// </summary>
                public object Clone()
                {
                    var clone = (XmlFixedPdo)MemberwiseClone();
                    clone.Entries = new List<string>();
                    foreach (var entry in Entries)
                    {
                        clone.Entries.Add((string)entry.Clone());
                    }
                    return clone;
                }

                public string Name { get; set; }
                public uint Index { get; set; }
                public uint SubIndex { get; set; }
                public List<string> Entries { get; private set; }
                public bool Mandatory { get; set; }
            }

            public class XmlPdoEntry : ICloneable
            {
                public XmlPdoEntry()
                {
                    Enabled = true;
                }

                public object Clone()
                {
                    return MemberwiseClone();
                }

                public uint Index { get; set; }
                public uint SubIndex { get; set; }
                public string Name { get; set; }
                public string Type { get; set; }
                public uint BitLen { get; set; }
                public bool Enabled { get; set; }
            }

            public class XmlPdo : ICloneable
            {
                public XmlPdo()
                {
                    Entries = new List<XmlPdoEntry>();
                }

                public object Clone()
                {
                    var clone = (XmlPdo)MemberwiseClone();
                    clone.Entries = new List<XmlPdoEntry>();
                    foreach (var entry in Entries)
                    {
                        clone.Entries.Add((XmlPdoEntry)entry.Clone());
                    }
                    return clone;
                }

                public uint Index { get; set; }
                public string Name { get; set; }
                public bool IsInput { get; set; }
                public bool IsFixed { get; set; }
                public bool IsMandatory { get; set; }
                public bool IsVirtual { get; set; }
                public bool IsDefault { get; set; }
                public List<XmlPdoEntry> Entries { get; private set; }
            }

            /// <summary>
            /// Public fields, so the memberwise Clone gives a full copy.
            /// </summary>
            public class Datatype : ICloneable
            {
                public string DataType;
                public EDirection Direction;
                public string Description;
                public uint ByteSize;
                public uint Index;
                public uint SubIndex;

                public object Clone()
                {
                    return MemberwiseClone();
                }

                /// <summary>
                /// These numbers are the values ReadDataTypes casts the XML type attribute to.
                /// </summary>
                public enum EDirection
                {
                    Output = 0,
                    Input = 1,
                    InOut = 2
                }
            }

            public class XmlItem : ICloneable
            {
                public XmlItem()
                {
                    Devices = new List<DeviceIdent>();
                    Fixpdos = new FixPdoOptions();
                    Entries = new List<XmlEntry>();
                    FixedPdos = new List<XmlFixedPdo>();
                    Pdos = new List<XmlPdo>();
                    PdoExcludes = new List<XmlPdo>();
                    Datatypes = new List<Datatype>();
                }

                /// <summary>
                /// Builds a deep copy of every list through each element's Clone; Type is copied
                /// with String.Clone.
                /// </summary>
                public object Clone()
                {
                    var clone = new XmlItem();
                    clone.Type = (string)Type.Clone();
                    foreach (var device in Devices)
                    {
                        clone.Devices.Add((DeviceIdent)device.Clone());
                    }
                    clone.Fixpdos = (FixPdoOptions)Fixpdos.Clone();
                    foreach (var entry in Entries)
                    {
                        clone.Entries.Add((XmlEntry)entry.Clone());
                    }
                    foreach (var fixedPdo in FixedPdos)
                    {
                        clone.FixedPdos.Add((XmlFixedPdo)fixedPdo.Clone());
                    }
                    foreach (var pdo in Pdos)
                    {
                        clone.Pdos.Add((XmlPdo)pdo.Clone());
                    }
                    foreach (var pdo in PdoExcludes)
                    {
                        clone.PdoExcludes.Add((XmlPdo)pdo.Clone());
                    }
                    foreach (var dataType in Datatypes)
                    {
                        clone.Datatypes.Add((Datatype)dataType.Clone());
                    }
                    return clone;
                }

                public string Type { get; set; }
                public List<DeviceIdent> Devices { get; private set; }
                public FixPdoOptions Fixpdos { get; private set; }
                public List<XmlEntry> Entries { get; private set; }
                public List<XmlFixedPdo> FixedPdos { get; private set; }
                public List<XmlPdo> Pdos { get; private set; }
                public List<XmlPdo> PdoExcludes { get; private set; }
                public List<Datatype> Datatypes { get; private set; }

                /// <summary>
                /// Matches data type name, bit size (ByteSize * 8) and direction. A variable that
                /// is not an input matches both Output and InOut types.
                /// </summary>
                public Datatype FindDataType(SyvoLioSlaveVariables.Variable variable)
                {
                    foreach (var dataType in Datatypes)
                    {
                        if (variable.DataType == dataType.DataType && variable.Size == dataType.ByteSize * 8 &&
                            variable.IsInput == (dataType.Direction == Datatype.EDirection.Input))
                            return dataType;
                    }
                    return null;
                }

                /// <summary>
                /// Vendor, product and the slave's Type as name must all match, and the slave's
                /// revision must not be excluded. When a revision is set it must also match,
                /// otherwise the search moves on to the next device.
                /// </summary>
                public DeviceIdent FindDevice(SyvoLioSlave slave)
                {
                    foreach (var device in Devices)
                    {
                        if (slave.VendorId == device.VendorId && slave.ProductCode == device.ProductCode && slave.Type == device.Name)
                        {
                            if (!device.ExcludedRevisions.Any(r => r == slave.RevisionNo))
                            {
                                if (device.RevisionNo.HasValue && slave.RevisionNo != device.RevisionNo.Value)
                                    continue;
                                return device;
                            }
                        }
                    }
                    return null;
                }
            }
        }

        //---------------------------------------------------------------------
        // Data classes
        //---------------------------------------------------------------------
        public class Entry
        {
            public uint Index;
            public string Name;
            public bool Visible;

            /// <summary>
            /// Wrapper of one XML entry, built by GetEntries; EcEntry holds the XmlEntry it came
            /// from.
            /// </summary>
            public SyvoLioSlaveXml Parent { get; set; }
            public List<SubEntry> SubEntries { get; set; }
            public object EcEntry { get; set; }

            public Entry()
            {
                SubEntries = new List<SubEntry>();
                Visible = true;
            }
        }

        public class SubEntry
        {
            public string Name;
            public string Type;
            public uint BitSize;
            public bool ReadOnly;
            public bool Visible;

            public Entry Parent { get; set; }
            /// <summary>
            /// Typed form of ValueAsString, as produced by GetValue.
            /// </summary>
            public object Value { get; set; }
            public string ValueAsString { get; set; }
            public string DefaultValue { get; set; }

            /// <summary>
            /// Encodes Value in machine byte order for the listed types and formats the bytes as a
            /// string. The byte types are widened to short here, so they yield two bytes. Every
            /// other type returns ValueAsString unchanged.
            /// </summary>
            public string ValueAsHexString
            {
                get
                {
                    byte[] data = new byte[0];
                    if (Type.Equals(DraneZa.ECDatatypeTypeUint8))
                        data = BitConverter.GetBytes((short)Convert.ToByte(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeByte))
                        data = BitConverter.GetBytes((short)Convert.ToByte(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeUint16))
                        data = BitConverter.GetBytes(Convert.ToUInt16(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeUint32))
                        data = BitConverter.GetBytes(Convert.ToUInt32(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeSByte))
                        data = BitConverter.GetBytes((short)Convert.ToSByte(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeInt32))
                        data = BitConverter.GetBytes(Convert.ToInt32(Value));

                    if (data.Length <= 0)
                        return ValueAsString;
                    return EcTypeConverter.ConvertByteArrayToString(data);
                }
            }

            /// <summary>
            /// Same encoding as ValueAsHexString, plus string types from ValueAsString. Any other
            /// type gives an empty array.
            /// </summary>
            public byte[] ValueAsByteArray
            {
                get
                {
                    byte[] data = new byte[0];
                    if (Type.Equals(DraneZa.ECDatatypeTypeUint8))
                        data = BitConverter.GetBytes((short)Convert.ToByte(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeByte))
                        data = BitConverter.GetBytes((short)Convert.ToByte(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeUint16))
                        data = BitConverter.GetBytes(Convert.ToUInt16(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeUint32))
                        data = BitConverter.GetBytes(Convert.ToUInt32(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeSByte))
                        data = BitConverter.GetBytes((short)Convert.ToSByte(Value));
                    else if (Type.Equals(DraneZa.ECDatatypeTypeInt32))
                        data = BitConverter.GetBytes(Convert.ToInt32(Value));
                    else if (Type.StartsWith(DraneZa.ECDatatypeTypeStringPrefix))
                        data = EcTypeConverter.ConvertStringToByteArray(ValueAsString);
                    return data;
                }
            }

            public List<EnumEntry> EnumValues { get; set; }
            /// <summary>
            /// The XmlSubEntry this wrapper came from; callers cast it back to find the Values key.
            /// </summary>
            public object EcSubEntry { get; set; }

            public SubEntry()
            {
                Visible = true;
            }
        }

        public class EnumEntry
        {
            public string Name { get; set; }
            public string Value { get; set; }

            /// <summary>
            /// Shows the name, so lists of EnumEntry display the names rather than the values.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Slot of the slot/module view; Data holds the implementation object it came from.
        /// </summary>
        public class Slot
        {
            internal object Data { get; set; }
            public uint Index { get; set; }
            public string Name { get; set; }
            public ReadOnlyCollection<SubEntry> SubEntries { get; set; }

            public Slot()
            {
                SubEntries = new List<SubEntry>().AsReadOnly();
            }
        }

        /// <summary>
        /// Collections start as empty read-only lists; an implementation replaces them with new
        /// ones.
        /// </summary>
        public class Module
        {
            public string Name { get; set; }
            public ReadOnlyCollection<ModuleEntry> ModuleEntries { get; set; }

            public Module()
            {
                ModuleEntries = new List<ModuleEntry>().AsReadOnly();
            }
        }

        public class ModuleEntry
        {
            /// <summary>
            /// ModuleEntry keeps the XML data type it stands for in Data, which FindXmlModuleEntry
            /// reads.
            /// </summary>
            internal object Data { get; set; }
            public string Name { get; set; }
            public string[] Values { get; set; }
        }

        public class XmlSlotMod
        {
            public ReadOnlyCollection<Slot> Slots { get; set; }
            public ReadOnlyCollection<Module> Modules { get; set; }
            /// <summary>
            /// Slot-to-module assignment, keyed by Slot object, so lookups need the same Slot
            /// instances that are in Slots.
            /// </summary>
            public Dictionary<Slot, ModuleEntry> Pairs { get; set; }

            public XmlSlotMod()
            {
                Slots = new List<Slot>().AsReadOnly();
                Modules = new List<Module>().AsReadOnly();
                Pairs = new Dictionary<Slot, ModuleEntry>();
            }
        }

        public class XmlFilter
        {
            /// <summary>
            /// FilterCollection and NoParentCollection start empty; EnsureFilterData of an
            /// implementation fills them.
            /// </summary>
            public List<Filter> FilterCollection { get; set; }
            public List<Filter> NoParentCollection { get; set; }

            public XmlFilter()
            {
                FilterCollection = new List<Filter>();
                NoParentCollection = new List<Filter>();
            }
        }

        public class Filter
        {
            public string Name { get; set; }
            public uint Id { get; set; }
            public uint ParentId { get; set; }
            public bool ReadOnly { get; set; }
            /// <summary>
            /// Filters form a tree through their children list, with ParentId naming the parent by
            /// Id.
            /// </summary>
            public List<Filter> FilterChildrenCollection { get; set; }
            public List<Entry> FilterSettings { get; set; }

            public Filter()
            {
                FilterChildrenCollection = new List<Filter>();
                FilterSettings = new List<Entry>();
            }
        }

        internal class XmlSlotModCache
        {
            /// <summary>
            /// One shared instance, created on first access through Instance.
            /// </summary>
            private static XmlSlotModCache _instance;

            public static XmlSlotModCache Instance
            {
                get { return _instance ?? (_instance = new XmlSlotModCache()); }
            }

            public void Set(string key, object value)
            {
                // Adds or overwrites the value stored under the key.
                _items[key] = value;
            }

            public object Get(string key)
            {
                // Returns null for an unknown key instead of throwing.
                if (!_items.ContainsKey(key))
                    return null;
                return _items[key];
            }

            public SlotModEntry GetSlotMod(string key)
            {
                // Null both for a missing key and for a value that is not a SlotModEntry.
                return Get(key) as SlotModEntry;
            }

            private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

            public class SlotModEntry
            {
                public List<Slot> Slots { get; set; }
                public List<Module> Modules { get; set; }
                /// <summary>
                /// Unlike XmlSlotMod, the cached pairs are keyed by a number instead of a Slot
                /// object.
                /// </summary>
                public Dictionary<uint, ModuleEntry> Pairs { get; set; }
            }
        }
    }
}
