/*
 * Loads device descriptions from ESI XML files into configuration slave objects, and writes those
 * slaves back out as XML. Load parses the file through EcEsiCacheFile once per base schema set.
 * ParseDevices then turns each listed device that passes an IDeviceFilter into an
 * EcEsiConfigSlave, appends it to Slaves, and reads its full device data through the nested
 * DeviceDataReader. That reader scans the XML for the chosen device, follows module, object
 * dictionary, diagnostics and EDS references, and keeps parsed results in four static caches
 * shared by all instances. Engine notifications flow from the engine to the optional
 * IErrorHandler.
 */
namespace SolreDor.Xml.Esi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.XPath;
    using App.Strings;
    using EniExport;
    using DraneZa.Logger;
    using DraneZa;

    /// <summary>
    /// Holds the state of one loaded ESI file: the parse state in EsiFile, the shared Device that
    /// slaves are built against, and the Slaves list that ParseDevices appends to and Save writes
    /// out. Nothing in this class clears Slaves, so repeated loads on one instance add to it.
    /// </summary>
    public class EcEsiFile
    {
        /// <summary>
        /// Receives the engine notifications forwarded by HandleEsiEngineNotification; constructing
        /// EcEsiFile without a handler discards them.
        /// </summary>
        public interface IErrorHandler
        {
            void HandleEsiEngineNotification(EcEsiEngineCode code, params object[] args);
        }

        /// <summary>
        /// Decides for each device, by vendor id, product code and revision number, whether
        /// ParseDevices creates a slave for it (LoadDevice) and, for a created slave, whether its
        /// full device data is read (LoadDeviceData).
        /// </summary>
        public interface IDeviceFilter
        {
            bool LoadDevice(uint vendorId, uint productCode, uint revisionNo);
            bool LoadDeviceData(uint vendorId, uint productCode, uint revisionNo);
        }

        /// <summary>
        /// Accepts every device; whether device data is read is fixed by the constructor flag, so
        /// false yields slaves holding only the header information from the file.
        /// </summary>
        public class DefaultDeviceFilter : IDeviceFilter
        {
            public bool LoadDevice(uint vendorId, uint productCode, uint revisionNo)
            {
                return true;
            }

            public bool LoadDeviceData(uint vendorId, uint productCode, uint revisionNo)
            {
                return _withData;
            }

            private readonly bool _withData;

            public DefaultDeviceFilter(bool withData)
            {
                _withData = withData;
            }
        }

        /// <summary>
        /// Accepts exactly one vendor, product code and revision triple for both questions; a
        /// device differing in any one of the three values is skipped entirely, so its data is
        /// never read.
        /// </summary>
        public class SingleDeviceFilter : IDeviceFilter
        {
            public bool LoadDevice(uint vendorId, uint productCode, uint revisionNo)
            {
                // Example: a filter built with (2, 16, 1) passes the vendor and product checks for
                // a call with (2, 16, 2), then fails at the revision check and returns false.
                if (_vendorId != vendorId)
                {
                    return false;
                }
                if (_productCode != productCode)
                {
                    return false;
                }
                if (_revisionNo != revisionNo)
                {
                    return false;
                }

                return true;
            }

            public bool LoadDeviceData(uint vendorId, uint productCode, uint revisionNo)
            {
                if (_vendorId != vendorId)
                {
                    return false;
                }
                if (_productCode != productCode)
                {
                    return false;
                }
                if (_revisionNo != revisionNo)
                {
                    return false;
                }

                return true;
            }

            public SingleDeviceFilter(uint vendorId, uint productCode, uint revisionNo)
            {
                _vendorId = vendorId;
                _productCode = productCode;
                _revisionNo = revisionNo;
            }

            private readonly uint _vendorId;
            private readonly uint _productCode;
            private readonly uint _revisionNo;
        }

        /// <summary>
        /// Created in the constructor and handed to EcEsiCacheFile and to every DeviceDataReader
        /// call, which report warnings and errors through its Notify.
        /// </summary>
        public EcEsiEngineApp EsiEngine { get; set; }

        /// <summary>
        /// Passed to EsiFile.Reset and to LoadEsiDefaults on every slave, so changing it affects
        /// only loads made afterwards.
        /// </summary>
        public string LanguageTag { get; set; }

        /// <summary>
        /// Computed on every read from the slaves loaded so far, so it is empty before any load.
        /// </summary>
        public string[] SupportedLanguageTags
        {
            get
            {
                return GetLanguageTags();
            }
        }

        public IEsiManagerEsiReferenceHandler ReferenceHandler { get; set; }
        
        /// <summary>
        /// Passed into EsiFile.Reset on each parse; it is also the in-memory reference list that
        /// ReadDeviceData consults before any cache or file lookup.
        /// </summary>
        public EcEsiReferenceList InfoReferences { get; set; }
            
        /// <summary>
        /// Passed to EsiFile.Reset and LoadEsiDefaults; ReadDeviceData instead takes its cache
        /// switch from EsiFile.SerInfo.
        /// </summary>
        public bool EnableCache { get; set; }

        public EcEsiCacheFile EsiFile { get; private set; }

        public EcEsiConfigDevice Device { get; set; }

        public List<EcEsiConfigSlave> Slaves { get; set; }

#pragma warning disable 415
        /// <summary>
        /// Forwards to the I/O manager held by SyvoLioFile; DeviceDataReader opens ESI and
        /// referenced files through it.
        /// </summary>
        public static ISyvoLioFileIo GlobalIoManager
        {
            get
            {
                return SyvoLioFile.GlobalIoManager;
            }
        }
#pragma warning restore 415

        /// <summary>
        /// The notification callback is attached before EcEsiCacheFile receives the engine, and
        /// Device is created from the same engine, so the slaves built later all work against one
        /// engine.
        /// </summary>
        public EcEsiFile(IErrorHandler errorHandler = null)
        {
            LanguageTag = StringTable.Text611();
            _errorHandler = errorHandler;
            EnableCache = true;

            EsiEngine = new EcEsiEngineApp();
            EsiEngine.AddNotification(HandleEsiEngineNotification);
            EsiFile = new EcEsiCacheFile(EsiEngine);
            Device = EsiEngine.CreateConfigDevice();
            Slaves = new List<EcEsiConfigSlave>();
        }

        /// <summary>
        /// With no handler the notification is dropped.
        /// </summary>
        private void HandleEsiEngineNotification(EcEsiEngineCode code, params object[] args)
        {
            if (_errorHandler != null)
            {
                _errorHandler.HandleEsiEngineNotification(code, args);
            }
        }

        /// <summary>
        /// Returns true without reading anything when IsEsiFile rejects the name, so true does not
        /// mean devices were added. Exceptions from opening or parsing are logged and give false;
        /// the using block disposes the stream before either result is returned.
        /// </summary>
        public bool Load(string filename, IDeviceFilter filter = null)
        {
            try
            {
                if (EcEsiCacheFile.IsEsiFile(filename))
                {
                    using (FileStream stream = File.OpenRead(filename))
                    {
                        return Load(stream, filename, filter);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException(StringTable.GetString856(), ex);
            }

            return false;
        }

        public bool Load(Stream stream, string esiName, IDeviceFilter filter = null)
        {
            // The early return shows that a true result from the check means the stream argument
            // was rejected.
            if (InternalError.AssertStreamArgument(stream, false, StringTable.GetString855()))
            {
                return false;
            }

            try
            {
                // Tries the base schema sets in registry order. Each pass resets and reparses
                // EsiFile and then creates slaves; the loop moves on only while Parse sets its out
                // flag, and only the last set is parsed with verifyAndFix true. Example: with
                // three sets, where the first pass reports true and the second false, parsing
                // stops after the second set.
                XmlSchemaSet[] schemaSets = SchemaRegistry.GetInstance().GetSchemaSets(SchemaRegistry.SchemaKind.Base);
                foreach (XmlSchemaSet schemaSet in schemaSets)
                {
                    bool success;
                    ParseSchemaSet(schemaSet, stream, esiName, filter, (object)schemaSet == (object)schemaSets[schemaSets.Length - 1], out success);
                    if (!success)
                    {
                        break;
                    }
                }

                // True whenever no exception escaped, including when an empty schema set list
                // meant nothing was parsed.
                return true;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException(StringTable.GetString856(), ex);
            }

            return false;
        }

        internal void ParseSchemaSet(XmlSchemaSet schemaSet, Stream stream, string esiName, IDeviceFilter filter, bool verifyAndFix, out bool reloadEsi)
        {
            // Reset must come first because Parse fills the reset state and ParseDevices reads
            // Vendor, Groups and Devices from it. The same stream goes on to ParseDevices, so
            // device data comes from it rather than from reopening the file by name.
            EsiFile.Reset(esiName, LanguageTag, ReferenceHandler, InfoReferences, EnableCache);
            EsiFile.Parse(schemaSet, stream, verifyAndFix, out reloadEsi);
            ParseDevices(esiName, stream, filter);
        }

        /// <summary>
        /// Rebuilds the parse state from one cache database row instead of from the XML: one
        /// vendor, one group and one device, then ParseDevices with no stream and no filter. The
        /// device data is therefore always requested, and taken from the cache or read by file
        /// name. The result is always true.
        /// </summary>
        internal bool LoadDeviceFromCache(EcEsiCacheDb.DeviceRow deviceRow, string fileName)
        {
            // add vendor object
            EsiFile.Reset(fileName, LanguageTag, ReferenceHandler, InfoReferences, EnableCache);

            EsiFile.Vendor.Id = deviceRow.VendorRow.VendorId;
            EsiFile.Vendor.Name = ToEsiText(deviceRow.VendorRow.VendorName);
            // Image ids stored on the row are resolved through the row itself, for the vendor here
            // and for the group and device below.
            EsiFile.Vendor.ImageData = deviceRow.GetImageData(deviceRow.VendorRow.ImageId);

            // add group object
            EcEsiCacheFile.Group group = new EcEsiCacheFile.Group
            {
                Id = deviceRow.GroupRow.GroupId,
                ParentId = deviceRow.GroupRow.ParentGroupId,
                Description = ToEsiText(deviceRow.GroupRow.Description),
                ImageData = deviceRow.GetImageData(deviceRow.GroupRow.ImageId)
            };
            EsiFile.Groups.Add(group);

            // add device object
            EcEsiCacheFile.Device device = new EcEsiCacheFile.Device
            {
                ProductCode = deviceRow.ProductCode,
                RevisionNo = deviceRow.RevisionNo,
                Name = deviceRow.Name,
                IdxCnt = deviceRow.DeviceIdx,
                Physics = deviceRow.Physics,
                Description = ToEsiText(deviceRow.Description),
                Url = ToEsiText(deviceRow.Url),
                GroupId = deviceRow.GroupId,
                ImageData = deviceRow.GetImageData(deviceRow.ImageId),
                IsSci = deviceRow.IsSci
            };
            // IdxCnt, copied from DeviceIdx, is the zero-based position that DeviceDataReader
            // counts to when it picks this device's element out of the file.
            EsiFile.Devices.Add(device);

            // add slave object
            ParseDevices(fileName, null, null);

            return true;
        }

        /// <summary>
        /// Converts each language of an EcEsiText into a cache NameType. Null gives null, while a
        /// text with no languages gives an empty array.
        /// </summary>
        internal static EcEsiCacheDb.NameType[] ToNameTypes(EcEsiText text)
        {
            if (text == null)
            {
                return null;
            }

            List<EcEsiCacheDb.NameType> nameTypes = new List<EcEsiCacheDb.NameType>();
            foreach (EcEsiText.Language language in text.Languages)
            {
                EcEsiCacheDb.NameType nameType = new EcEsiCacheDb.NameType
                {
                    LcId = language.LcId,
                    Text = language.Text
                };
                nameTypes.Add(nameType);
            }

            return nameTypes.ToArray();
        }

        /// <summary>
        /// Inverse of ToNameTypes, except that both null and an empty array give null; each entry
        /// is applied to the new text through Set with its own LcId.
        /// </summary>
        internal static EcEsiText ToEsiText(EcEsiCacheDb.NameType[] nameTypes)
        {
            if (nameTypes == null || nameTypes.Length == 0)
            {
                return null;
            }

            EcEsiText text = new EcEsiText();
            foreach (EcEsiCacheDb.NameType nameType in nameTypes)
            {
                text.Set(nameType.Text, nameType.LcId);
            }

            return text;
        }

        /// <summary>
        /// Builds one slave for each device entry of EsiFile that the filter lets through and
        /// appends it to Slaves. A null filter loads every device together with its data. A path
        /// rejected by AssertPathArgument adds nothing.
        /// </summary>
        public void ParseDevices(string esiName, Stream stream = null, IDeviceFilter filter = null)
        {
            if (InternalError.AssertPathArgument(esiName, StringTable.GetString969()))
            {
                return;
            }

            foreach (EcEsiCacheFile.Device deviceEntry in EsiFile.Devices)
            {
                // check if we have to load this device
                if (filter != null && !filter.LoadDevice(EsiFile.Vendor.Id, deviceEntry.ProductCode, deviceEntry.RevisionNo))
                {
                    continue;
                }

                EcEsiConfigSlave slave = new EcEsiConfigSlave(Device);

                // set everything we can - the rest is handled by LoadEsiDefaults
                EcEsiConfigSlaveId slaveId = slave.Id;
                // Rooted paths are stored as the file name alone and relative names unchanged;
                // example: a rooted path ending in devices.xml stores devices.xml.
                slaveId.EsiFileName = Path.IsPathRooted(esiName) ? Path.GetFileName(esiName) : esiName;
                slaveId.VendorId = EsiFile.Vendor.Id;

                slaveId.VendorName = EsiFile.Vendor.Name;

                slave.Information.ProductCode = deviceEntry.ProductCode;
                slave.Information.RevisionNo = deviceEntry.RevisionNo;
                slave.Information.Type = deviceEntry.Name;
                slave.Information.Name = deviceEntry.Description;
                slave.Information.Url = deviceEntry.Url;

                // Icon fallback order is the device image, then the image of the group named by
                // GroupId, then the vendor image; each later step runs only while the icon is
                // still null.
                if (deviceEntry.ImageData != null)
                {
                    slave.Information.IconAsBytes = deviceEntry.ImageData;
                }
                if (slave.Information.IconAsBytes == null && !string.IsNullOrEmpty(deviceEntry.GroupId))
                {
                    EcEsiCacheFile.Group usedGroup = EsiFile.Groups.FirstOrDefault(group => group.Id == deviceEntry.GroupId);
                    if (usedGroup != null)
                    {
                        slave.Information.IconAsBytes = usedGroup.ImageData;
                    }
                }
                if (slave.Information.IconAsBytes == null && EsiFile.Vendor != null)
                {
                    slave.Information.IconAsBytes = EsiFile.Vendor.ImageData;
                }

                // Reads the full data for this device from the stream, or by file name when the
                // stream is null, using IdxCnt to pick the device element.
                if (filter == null || filter.LoadDeviceData(EsiFile.Vendor.Id, deviceEntry.ProductCode, deviceEntry.RevisionNo))
                {
                    slaveId.DeviceData = ReadDeviceData(stream, esiName, deviceEntry.IdxCnt, InfoReferences);
                }

                // complete the configuration with defaults
                if ((slaveId.DeviceData != null) && (slaveId.DeviceData.DeviceNode != null))
                {
                    // Defaults are applied only when a device node was found. A slave whose data
                    // was skipped by the filter or not read keeps only the header fields set
                    // above.
                    slave.LoadEsiDefaults(LanguageTag, EnableCache);
                }

                // The slave is added even without device data, so Slaves gets one entry per
                // accepted device.
                Slaves.Add(slave);
            }
        }

        /// <summary>
        /// Creates a bare slave against the shared Device with only vendor id, product code,
        /// revision and type set; it is not added to Slaves and no file is read. The nested
        /// initializers assign into the Id and Information objects the slave already holds.
        /// </summary>
        internal EcEsiConfigSlave CreateSlave(uint vendorId, uint productCode, uint? revNo)
        {
            EcEsiConfigSlave slave = new EcEsiConfigSlave(Device)
            {
                Id = { VendorId = vendorId },
                Information =
                {
                    ProductCode = productCode,
                    RevisionNo = revNo,
                    Type = StringTable.GetString58()
                }
            };

            return slave;
        }

#pragma warning disable 415
        /// <summary>
        /// Uses a fresh DeviceDataReader on every call, but its caches are static, so data parsed
        /// for one EcEsiFile can be returned to another. Only the use-cache switch is chosen here,
        /// from EsiFile.SerInfo.
        /// </summary>
        internal EcEsiDeviceData ReadDeviceData(Stream stream, string esiFilename, uint deviceIdxCnt, EcEsiReferenceList referenceList = null)
        {
            DeviceDataReader cache = new DeviceDataReader();
            cache.SetUseCache(EsiFile.SerInfo.EnableCache);
            return cache.LoadDeviceData2(EsiEngine, stream, esiFilename, deviceIdxCnt, referenceList);
        }
#pragma warning restore 415

        /// <summary>
        /// File.Create replaces any existing file; a path rejected by the check returns false
        /// before anything is created.
        /// </summary>
        public bool Save(string filename)
        {
            if (InternalError.AssertPathArgument(filename, StringTable.GetString970()))
            {
                return false;
            }

            using (FileStream stream = File.Create(filename))
            {
                return Save(stream);
            }
        }

        public bool Save(Stream stream)
        {
            if (InternalError.AssertStreamArgument(stream, true, StringTable.GetString863()))
            {
                return false;
            }

            try
            {
                // Writes one root element and, for each slave in Slaves order, two nested wrapper
                // elements around the XML that SaveXml writes. An exception while writing is
                // logged and gives false, and the output written up to that point is left as it
                // is.
                using (XmlTextWriter xmlWriter = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement(StringTable.GetString933());

                    foreach (EcEsiConfigSlave slave in Slaves)
                    {
                        xmlWriter.WriteStartElement(StringTable.GetString254());
                        xmlWriter.WriteStartElement(StringTable.GetString971());
                        slave.SaveXml(xmlWriter);
                        xmlWriter.WriteEndElement();
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException(StringTable.GetString862(), ex);
            }

            return false;
        }

        /// <summary>
        /// Clears all four static DeviceDataReader caches, which affects every EcEsiFile in the
        /// process.
        /// </summary>
        internal static void ResetCaches()
        {
            DeviceDataReader.ClearCaches();
        }

        /// <summary>
        /// Collects distinct language ids from the vendor name, name, URL and SciName of every
        /// slave, in the order first met. Example: if the first slave's name has languages A and B
        /// and its URL has A, the result is A then B.
        /// </summary>
        private string[] GetLanguageTags()
        {
            List<string> tags = new List<string>();

            foreach (EcEsiConfigSlave slave in Slaves)
            {
                AddTextLanguageTags(tags, slave.Id.VendorName);
                AddTextLanguageTags(tags, slave.Information.Name);
                AddTextLanguageTags(tags, slave.Information.Url);
                AddTextLanguageTags(tags, slave.Information.SciName);
            }

            return tags.ToArray();
        }

        /// <summary>
        /// A null text adds nothing; the linear duplicate check keeps each tag once.
        /// </summary>
        private static void AddTextLanguageTags(List<string> tags, EcEsiText text)
        {
            if (text == null)
            {
                return;
            }

            foreach (EcEsiText.Language language in text.Languages)
            {
                string tag = language.LcId.ToString();
                if (!tags.Any(item => item.Equals(tag)))
                {
                    tags.Add(tag);
                }
            }
        }

        /// <summary>
        /// Reads one device's full data from an ESI stream and follows its referenced module,
        /// object dictionary, diagnostics and EDS files. Parsed results go into static caches
        /// shared by every instance; the per-instance switch decides whether they are looked up and
        /// stored.
        /// </summary>
        private class DeviceDataReader
        {
            /// <summary>
            /// Identifies a cached device result by stream, ESI file name and device index.
            /// </summary>
            private class DeviceCacheKey
            {
                /// <summary>
                /// The value is the stream object's GetHashCode, so the key depends on the stream
                /// instance, not on its content.
                /// </summary>
                private readonly int? _streamHash; // = null means: retreive the stream by filename
                private readonly string _esiFilename;
                private readonly uint _deviceIdxCnt; // we need to parse only the selected device

                /// <summary>
                /// A missing stream hash compares as 0, so a key built without a stream matches one
                /// whose stream hash is 0. File names match when both are null or both compare
                /// equal with ordinal Equals; one null and one not never match. The device index
                /// must also be equal.
                /// </summary>
                public static bool AreEqual(DeviceCacheKey left, DeviceCacheKey right)
                {
                    {
                        int leftHash = left._streamHash.HasValue ? left._streamHash.Value : 0;
                        int rightHash = right._streamHash.HasValue ? right._streamHash.Value : 0;
                        if (leftHash != rightHash)
                        {
                            return false;
                        }
                    }

                    if (left._esiFilename != null && right._esiFilename != null)
                    {
                        if (!left._esiFilename.Equals(right._esiFilename))
                        {
                            return false;
                        }
                    }
                    else if (!ReferenceEquals(left._esiFilename, right._esiFilename))
                    {
                        return false;
                    }

                    return left._deviceIdxCnt == right._deviceIdxCnt;
                }

                public DeviceCacheKey(Stream stream, string esiFilename, uint deviceIdxCnt)
                {
                    // Only the hash is kept, so the key holds no reference to the stream.
                    _streamHash = (stream != null) ? new int?(stream.GetHashCode()) : null;
                    _esiFilename = esiFilename;
                    _deviceIdxCnt = deviceIdxCnt;
                }

                /// <summary>
                /// Display text: a prefix and the index when no file name is set, otherwise the
                /// file name, a separator and the index.
                /// </summary>
                public override string ToString()
                {
                    if (string.IsNullOrEmpty(_esiFilename))
                    {
                        return StringTable.GetIndexPrefix() + _deviceIdxCnt;
                    }

                    return (_esiFilename + StringTable.GetString186() + _deviceIdxCnt);
                }
            }

            /// <summary>
            /// Cache entry for a device result, matched by DeviceCacheKey value equality rather
            /// than by reference.
            /// </summary>
            private class DeviceCacheEntry : EcCache.IEntry
            {
                private DeviceCacheKey _key;
                private EcEsiDeviceData _deviceData;

                public DeviceCacheKey GetKey()
                {
                    return _key;
                }

                public void SetKey(DeviceCacheKey key)
                {
                    _key = key;
                }

                public EcEsiDeviceData GetDeviceData()
                {
                    return _deviceData;
                }

                public void SetDeviceData(EcEsiDeviceData deviceData)
                {
                    _deviceData = deviceData;
                }

                public bool IsMatch(object key)
                {
                    // A key of any other type never matches.
                    return (key is DeviceCacheKey) && DeviceCacheKey.AreEqual(GetKey(), (DeviceCacheKey)key);
                }

                public override string ToString()
                {
                    return (GetKey() != null) ? GetKey().ToString() : StringTable.GetString58();
                }
            }

            /// <summary>
            /// Entry in the object dictionary cache. XML dictionaries store a navigator and EDS
            /// files store an InfoOd, both under a string key.
            /// </summary>
            private class OdCacheEntry : EcCache.IEntry
            {
                private string _key;
                private XPathNavigator _navigator;
                private EcEsiInfoOd _infoOd;

                public string GetKey()
                {
                    return _key;
                }

                public void SetKey(string key)
                {
                    _key = key;
                }

                public XPathNavigator GetNavigator()
                {
                    return _navigator;
                }

                public void SetNavigator(XPathNavigator navigator)
                {
                    _navigator = navigator;
                }

                public EcEsiInfoOd GetInfoOd()
                {
                    return _infoOd;
                }

                public void SetInfoOd(EcEsiInfoOd infoOd)
                {
                    _infoOd = infoOd;
                }

                public bool IsMatch(object key)
                {
                    // Keys compare with ordinal, case-sensitive Equals, so names differing only in
                    // case or path separators are separate entries.
                    return (key is string) && GetKey().Equals((string)key);
                }

                public override string ToString()
                {
                    return GetKey();
                }
            }

            /// <summary>
            /// Entry for the module and diagnostics caches, holding a parsed navigator under its
            /// reference name.
            /// </summary>
            private class NavigatorCacheEntry : EcCache.IEntry
            {
                private string _key;
                private XPathNavigator _navigator;

                public string GetKey()
                {
                    return _key;
                }

                public void SetKey(string key)
                {
                    _key = key;
                }

                public XPathNavigator GetNavigator()
                {
                    return _navigator;
                }

                public void SetNavigator(XPathNavigator navigator)
                {
                    _navigator = navigator;
                }

                public bool IsMatch(object key)
                {
                    return (key is string) && GetKey().Equals((string)key);
                }

                public override string ToString()
                {
                    return GetKey();
                }
            }

            /// <summary>
            /// The four caches the loaders search: whole devices, modules, object dictionaries
            /// including EDS results, and diagnostics files. Each EcCache gets its own constructor
            /// argument.
            /// </summary>
            private class CacheSet
            {
                public readonly EcCache DeviceCache;
                public readonly EcCache ModuleCache;
                public readonly EcCache OdCache;
                public readonly EcCache DiagCache;

                public CacheSet()
                {
                    DeviceCache = new EcCache(100);
                    ModuleCache = new EcCache(300);
                    OdCache = new EcCache(300);
                    DiagCache = new EcCache(100);
                }

                public void ClearAll()
                {
                    DeviceCache.Clear();
                    ModuleCache.Clear();
                    OdCache.Clear();
                    DiagCache.Clear();
                }
            }

            /// <summary>
            /// Set by ReadDeviceData before each load; when false, every loader skips both the
            /// cache lookup and the cache insert.
            /// </summary>
            private bool _useCache;

            public bool GetUseCache()
            {
                return _useCache;
            }

            public void SetUseCache(bool useCache)
            {
                _useCache = useCache;
            }

            #region Internals Extras

            /// <summary>
            /// The reference loaders open files through the outer class's global I/O manager.
            /// </summary>
            private static ISyvoLioFileIo IoManager
            {
                get
                {
#pragma warning disable 415
                    return GlobalIoManager;
#pragma warning restore 415
                }
            }

            /// <summary>
            /// Opens a referenced file relative to the ESI file through the I/O manager and parses
            /// it. A missing stream becomes FileNotFoundException, so it takes the same path as
            /// other failures: a processing warning to the engine, if there is one, and a null
            /// result. The stream is released in all cases, including when it is null.
            /// </summary>
            private XPathNavigator LoadModuleReferenceA(EcEsiEngineApp engine, string esiFilename, string uniqueId, SchemaRegistry.SchemaKind schemaType, string rootElement)
            {
                Stream stream = null;
                try
                {
                    stream = IoManager.GetReadRelativeFileStream(esiFilename, uniqueId);
                    if (stream == null)
                    {
                        throw new FileNotFoundException();
                    }

                    return LoadModuleReferenceB(engine, stream, esiFilename, schemaType, rootElement);
                }
                catch (Exception ex)
                {
                    if (engine != null)
                    {
                        engine.Notify(EcEsiEngineCode.EWrnProcessingExtModuleFailed, esiFilename, ex.Message);
                    }
                }
                finally
                {
                    IoManager.ReleaseStream(stream);
                }

                return null;
            }

            /// <summary>
            /// Validates the stream against the schema sets of the given kind in order, reads from
            /// the first rootElement descendant into an XPathDocument, and returns that root node.
            /// A schema validation error on any set but the last moves on to the next set. Any
            /// other failure, or a failure on the last set, reports the combined errors and returns
            /// null; without an engine it returns null silently.
            /// </summary>
            private XPathNavigator LoadModuleReferenceB(EcEsiEngineApp engine, Stream stream, string uniqueId, SchemaRegistry.SchemaKind schemaType, string rootElement)
            {
                XmlReader reader = null;
                // Errors from earlier sets accumulate, so the final report covers every attempt.
                s_esiErrors.Reset();

                // try all available schema versions
                XmlSchemaSet[] modSchemaSets = SchemaRegistry.GetInstance().GetSchemaSets(schemaType);
                foreach (XmlSchemaSet schemaSet in modSchemaSets)
                {
                    XmlReaderSettings settings = new XmlReaderSettings
                    {
                        ValidationType = ValidationType.Schema,
                        IgnoreWhitespace = true,
                        IgnoreComments = true,
                        ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings
                    };

                    settings.Schemas.Add(schemaSet);

                    try
                    {
                        reader = XmlReader.Create(stream, settings);
                        reader.ReadToDescendant(rootElement);
                        XPathDocument document = new XPathDocument(reader.ReadSubtree());
                        // Gives null when the subtree holds no element of that name.
                        return document.CreateNavigator().SelectSingleNode(rootElement);
                    }
                    catch (Exception ex)
                    {
                        if (engine != null)
                        {
                            int linePosition = 0;
                            int linePos = 0;
                            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                            if (lineInfo != null && lineInfo.HasLineInfo())
                            {
                                linePosition = lineInfo.LineNumber;
                                linePos = lineInfo.LinePosition;
                            }

                            s_esiErrors.Add(linePosition, linePos, ex);
                            if ((object)schemaSet != (object)modSchemaSets[modSchemaSets.Length - 1] && ex is XmlSchemaValidationException)
                            {
                                continue;
                            }

                            Exception combined;
                            s_esiErrors.GetCombined(out linePosition, out linePos, out combined);
                            engine.Notify(EcEsiEngineCode.EWrnParsingExtModuleFailed, uniqueId, combined.Message, linePosition, linePos);
                        }
                        break;
                    }
                    finally
                    {
                        // Rewinds after every attempt, success included, so the next set or the
                        // next reader starts at the beginning; the stream must therefore be
                        // seekable.
                        stream.Position = 0;
                    }
                }

                return null;
            }

            /// <summary>
            /// Resolves a module file by name in this order: a stream supplied in referenceList
            /// (parsed each time, never cached), the module cache, then the file on disk. A fresh
            /// load scans the module for nested object dictionary, diagnostics and EDS references
            /// into deviceData before caching it. A cache hit returns the stored navigator without
            /// scanning it again.
            /// </summary>
            private XPathNavigator LoadModuleReference(EcEsiEngineApp engine, EcEsiDeviceData deviceData, string uniqueId, string esiFilename, EcEsiReferenceList referenceList)
            {
                if (uniqueId == null)
                {
                    return null;
                }

                if (referenceList != null && referenceList.ContainsKey(uniqueId))
                {
                    XPathNavigator lrmRefNav;
#pragma warning disable 415
                    lrmRefNav = LoadModuleReferenceB(engine, referenceList[uniqueId], uniqueId, SchemaRegistry.SchemaKind.Base, StringTable.GetString928());
                    if (lrmRefNav == null)
                    {
                        return null;
                    }

                    LoadReferencedModules(engine, deviceData, lrmRefNav, esiFilename, referenceList);
#pragma warning restore 415
                    return lrmRefNav;
                }

                NavigatorCacheEntry infoMatch = GetUseCache() ? s_entryData.ModuleCache.Find(uniqueId) as NavigatorCacheEntry : null;
                if (infoMatch != null)
                {
                    return infoMatch.GetNavigator();
                }

                XPathNavigator lrmNav;
#pragma warning disable 415
                lrmNav = LoadModuleReferenceA(engine, uniqueId, esiFilename, SchemaRegistry.SchemaKind.Base, StringTable.GetString928());
                if (lrmNav == null)
                {
                    return null;
                }

                LoadReferencedModules(engine, deviceData, lrmNav, esiFilename, referenceList);
#pragma warning restore 415

                // Only successful loads reach the cache, so a null result is retried on the next
                // request.
                if (!GetUseCache())
                {
                    return lrmNav;
                }

                EcCache cache = s_entryData.ModuleCache;
                NavigatorCacheEntry entry = new NavigatorCacheEntry();
                entry.SetKey(uniqueId);
                entry.SetNavigator(lrmNav);

                cache.Add(entry);

                return lrmNav;
            }

            /// <summary>
            /// Adds one reference for the object dictionary file named under the profile node. The
            /// reference is recorded with its file name even when loading returned a null
            /// navigator.
            /// </summary>
            private void LoadObjectDictionaryReferences(EcEsiEngineApp engine, XPathNavigator lmrNav, EcEsiDeviceData deviceData, string esiFilename,
                EcEsiReferenceList referenceList)
            {
                XPathNavigator odNode = lmrNav.SelectSingleNode(StringTable.GetString929());
                if (odNode != null)
                {
                    string filename = EcXmlUtility.FixPlatformPath(odNode.Value);
                    XPathNavigator lrmRefNav = LoadObjectDictionaryReference(engine, filename, esiFilename, referenceList);

                    deviceData.ObjectDictionaryReferences.Add(new EcEsiReference { XmlNode = lrmRefNav, Filename = filename });
                }
            }

            private void LoadEdsReferences(EcEsiEngineApp engine, XPathNavigator lmrNav,
                EcEsiDeviceData deviceData, string esiFilename, EcEsiReferenceList referenceList)
            {
                // The EDS file name comes from an attribute of the node, not from its text.
                string filename = EcXmlUtility.FixPlatformPath(lmrNav.GetAttribute(StringTable.GetString935(), StringTable.GetString58()));
                // An absent or empty name adds no reference.
                if (string.IsNullOrEmpty(filename))
                {
                    return;
                }

                EcEsiInfoOd eds = DoLoadEdsReference(engine, filename, esiFilename, referenceList);
                deviceData.ObjectDictionaryReferences.Add(new EcEsiReference { EdsOd = eds, Filename = filename });
            }

            /// <summary>
            /// Same as the object dictionary case but for the diagnostics file; the result is
            /// stored in DiagFileReferences.
            /// </summary>
            private void LoadDiagFileReferences(EcEsiEngineApp engine, XPathNavigator lmrNav,
                EcEsiDeviceData deviceData, string esiFilename, EcEsiReferenceList referenceList)
            {
                XPathNavigator diagNode = lmrNav.SelectSingleNode(StringTable.GetString930());
                if (diagNode != null)
                {
                    string filename = EcXmlUtility.FixPlatformPath(diagNode.Value);
                    XPathNavigator lrmRefNav = LoadDiagFileReference(engine, filename, esiFilename, referenceList);

                    deviceData.DiagFileReferences.Add(new EcEsiReference { XmlNode = lrmRefNav, Filename = filename });
                }
            }

            /// <summary>
            /// For every module node selected under deviceNav, collects object dictionary and
            /// diagnostics references from its profile child, plus an EDS reference when that node
            /// is present. All of them land in the same deviceData.
            /// </summary>
            private void LoadReferencedModules(EcEsiEngineApp engine, EcEsiDeviceData deviceData,
                XPathNavigator deviceNav, string esiFilename, EcEsiReferenceList referenceList)
            {
                XPathNodeIterator moduleIter = deviceNav.Select(StringTable.GetString934());
                while (moduleIter.MoveNext())
                {
                    if (moduleIter.Current == null)
                    {
                        continue;
                    }

                    XPathNavigator profileNav = moduleIter.Current.SelectSingleNode(StringTable.GetString873());
                    if (profileNav != null)
                    {
                        LoadObjectDictionaryReferences(engine, profileNav, deviceData, esiFilename, referenceList);
                        LoadDiagFileReferences(engine, profileNav, deviceData, esiFilename, referenceList);
                    }

                    if (moduleIter.Current.SelectSingleNode(StringTable.GetEdsReferenceNode()) != null)
                    {
                        LoadEdsReferences(engine,
                            moduleIter.Current.SelectSingleNode(StringTable.GetEdsReferenceNode()),
                            deviceData, esiFilename, referenceList);
                    }
                }
            }

            /// <summary>
            /// Resolves an object dictionary file against the module schema kind: first from
            /// referenceList, then from OdCache, then from disk. Unlike a module, the result is not
            /// scanned for further references.
            /// </summary>
            private XPathNavigator LoadObjectDictionaryReference(EcEsiEngineApp engine, string uniqueId, string esiFilename, EcEsiReferenceList referenceList)
            {
                if (uniqueId == null)
                {
                    return null;
                }

                if (referenceList != null && referenceList.ContainsKey(uniqueId))
                {
                    return LoadModuleReferenceB(engine, referenceList[uniqueId], esiFilename, SchemaRegistry.SchemaKind.Module, StringTable.GetObjectDictionaryRoot());
                }

                OdCacheEntry lrmMatch = GetUseCache() ? s_entryData.OdCache.Find(uniqueId) as OdCacheEntry : null;
                if (lrmMatch != null)
                {
                    return lrmMatch.GetNavigator();
                }

                XPathNavigator lrmNav = LoadModuleReferenceA(engine, uniqueId, esiFilename, SchemaRegistry.SchemaKind.Module, StringTable.GetObjectDictionaryRoot());
                if (lrmNav == null)
                {
                    return null;
                }

                if (!GetUseCache())
                {
                    return lrmNav;
                }

                EcCache cache = s_entryData.OdCache;
                OdCacheEntry entry = new OdCacheEntry();
                entry.SetKey(uniqueId);
                entry.SetNavigator(lrmNav);

                cache.Add(entry);

                return lrmNav;
            }

            /// <summary>
            /// Resolves an EDS file with the EDS parser: from a referenceList stream, then from
            /// OdCache, then by file name. Only non-null results are cached, keyed by file name in
            /// the same cache as XML dictionaries.
            /// </summary>
            private EcEsiInfoOd DoLoadEdsReference(EcEsiEngineApp engine, string filename, string esiFilename, EcEsiReferenceList referenceList)
            {
                if (filename == null)
                {
                    return null;
                }

                if (referenceList != null && referenceList.ContainsKey(filename))
                {
                    return EdsParser.LoadEds(engine, referenceList[filename], esiFilename);
                }

                OdCacheEntry infoMatch = GetUseCache() ? s_entryData.OdCache.Find(filename) as OdCacheEntry : null;
                if (infoMatch != null)
                {
                    return infoMatch.GetInfoOd();
                }

                EcEsiInfoOd od = EdsParser.LoadEds(engine, filename, esiFilename);
                if (od == null)
                {
                    return null;
                }

                if (!GetUseCache())
                {
                    return od;
                }

                EcCache cache = s_entryData.OdCache;
                OdCacheEntry entry = new OdCacheEntry();
                entry.SetKey(filename);
                entry.SetInfoOd(od);

                cache.Add(entry);

                return od;
            }

            /// <summary>
            /// Parses a module embedded in the ESI file itself, starting at the reader's current
            /// element and keyed by the ESI file name. A cache hit returns the stored navigator
            /// without reading the subtree. A fresh parse scans the module for references before
            /// caching it.
            /// </summary>
            private XPathNavigator LoadModuleReferenceB(EcEsiEngineApp engine, EcEsiDeviceData deviceData, string uniqueId, XmlReader reader, EcEsiReferenceList referenceList)
            {
                if (uniqueId == null)
                {
                    return null;
                }

                NavigatorCacheEntry lrmMatch = GetUseCache() ? s_entryData.ModuleCache.Find(uniqueId) as NavigatorCacheEntry : null;
                if (lrmMatch != null)
                {
                    return lrmMatch.GetNavigator();
                }

                XPathDocument document = new XPathDocument(reader.ReadSubtree());
                XPathNavigator lrmNav = document.CreateNavigator();
                lrmNav = lrmNav.SelectSingleNode(StringTable.GetString928());
                LoadReferencedModules(engine, deviceData, lrmNav, uniqueId, referenceList);

                if (!GetUseCache())
                {
                    return lrmNav;
                }

                EcCache cache = s_entryData.ModuleCache;
                NavigatorCacheEntry entry = new NavigatorCacheEntry();
                entry.SetKey(uniqueId);
                entry.SetNavigator(lrmNav);

                cache.Add(entry);

                return lrmNav;
            }

            /// <summary>
            /// Diagnostics counterpart of LoadObjectDictionaryReference, using the config schema
            /// kind and the diagnostics cache.
            /// </summary>
            private XPathNavigator LoadDiagFileReference(EcEsiEngineApp engine, string uniqueId, string esiFilename, EcEsiReferenceList referenceList)
            {
                if (uniqueId == null)
                {
                    return null;
                }

                if (referenceList != null && referenceList.ContainsKey(uniqueId))
                {
                    return LoadModuleReferenceB(engine, referenceList[uniqueId], esiFilename, SchemaRegistry.SchemaKind.Config, StringTable.GetDiagnosticsRoot());
                }

                NavigatorCacheEntry lrmMatch = GetUseCache() ? s_entryData.DiagCache.Find(uniqueId) as NavigatorCacheEntry : null;
                if (lrmMatch != null)
                {
                    return lrmMatch.GetNavigator();
                }

                XPathNavigator lrmNav = LoadModuleReferenceA(engine, uniqueId, esiFilename, SchemaRegistry.SchemaKind.Config, StringTable.GetDiagnosticsRoot());
                if (lrmNav == null)
                {
                    return null;
                }

                if (!GetUseCache())
                {
                    return lrmNav;
                }

                EcCache cache = s_entryData.DiagCache;
                NavigatorCacheEntry entry = new NavigatorCacheEntry();
                entry.SetKey(uniqueId);
                entry.SetNavigator(lrmNav);

                cache.Add(entry);

                return lrmNav;
            }

            #endregion Internals

            /// <summary>
            /// Returns cached data for the same stream, file name and index when caching is on.
            /// Otherwise a null stream is opened by file name and closed here, while a caller's
            /// stream is left open. Exceptions are logged and give null. Only non-null results are
            /// cached, so failures are retried.
            /// </summary>
            public EcEsiDeviceData LoadDeviceData2(EcEsiEngineApp engine, Stream stream, string esiFilename, uint deviceIdxCnt, EcEsiReferenceList referenceList = null)
            {
                DeviceCacheKey match = new DeviceCacheKey(stream, esiFilename, deviceIdxCnt);
                DeviceCacheEntry lrmEntry = GetUseCache() ? s_entryData.DeviceCache.Find(match) as DeviceCacheEntry : null;
                if (lrmEntry != null)
                {
                    return lrmEntry.GetDeviceData();
                }

                EcEsiDeviceData deviceData = null;
                bool closeStream = (stream == null);

                try
                {
                    if (stream == null)
                    {
                        stream = IoManager.GetReadEsiStream(esiFilename);
                    }

                    deviceData = Load(engine, stream, esiFilename, deviceIdxCnt, referenceList);
                }
                catch (Exception ex)
                {
                    LogManager.GlobalLogger.LogException(StringTable.GetReaderContext(), ex);
                }
                finally
                {
                    if (closeStream && stream != null)
                    {
                        stream.Close();
                    }
                }

                if (!GetUseCache())
                {
                    return deviceData;
                }

                if (deviceData != null)
                {
                    EcCache cache = s_entryData.DeviceCache;
                    DeviceCacheEntry entry = new DeviceCacheEntry();
                    entry.SetKey(match);
                    entry.SetDeviceData(deviceData);

                    cache.Add(entry);
                }

                return deviceData;
            }

            private EcEsiDeviceData Load(EcEsiEngineApp engine, Stream stream, string esiFilename, uint deviceIdxCnt,
                EcEsiReferenceList referenceList = null)
            {
                XmlReader reader = null;
                uint devIdxCnt = 0;
                // Filled step by step as the reader passes references and the chosen device, and
                // returned even when reading stops on an error.
                EcEsiDeviceData deviceData = new EcEsiDeviceData();

                // Whitespace is skipped, so the Read after a module file element lands directly on
                // its text node.
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    ValidationType = ValidationType.None,
                    IgnoreWhitespace = true,
                    IgnoreComments = true
                };

                s_esiErrors.Reset();

                // try all available device profile schema versions
                XmlSchemaSet[] esiSchemaSets = SchemaRegistry.GetInstance().GetSchemaSets(SchemaRegistry.SchemaKind.Info);
                // Tries the info schema sets in order. A complete pass returns deviceData at once,
                // so a later set is used only after a schema validation error.
                foreach (XmlSchemaSet schemaSet in esiSchemaSets)
                {
                    settings.Schemas.Add(schemaSet);

                    try
                    {
                        reader = XmlReader.Create(stream, settings);
                        while (reader.Read())
                        {
                            if (reader.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }

                            // A module file element at any depth: the text node that follows gives
                            // the file name, which is resolved and recorded.
                            if (reader.Name.Equals(StringTable.GetString931()))
                            {
                                reader.Read();
                                string moduleFilename = EcXmlUtility.FixPlatformPath(reader.Value);
                                EcEsiReference esiReference = new EcEsiReference
                                {
                                    XmlNode = LoadModuleReference(engine, deviceData, moduleFilename, esiFilename, referenceList),
                                    Filename = moduleFilename
                                };
                                deviceData.ModulesReferences.Add(esiReference);
                            }
                            else if (reader.Depth == 3 && reader.Name.Equals(StringTable.GetString933()))
                            {
                                // we only load the deviceIdxCnt'th device
                                if (deviceIdxCnt == devIdxCnt)
                                {
                                    // Device elements at depth 3 are counted from zero, and only
                                    // the one whose position equals deviceIdxCnt is parsed.
                                    // Example: with deviceIdxCnt 2, the first two are counted and
                                    // skipped and the third is loaded, together with its profile
                                    // and EDS references.
                                    deviceData.DeviceNode = (new XPathDocument(reader.ReadSubtree())).CreateNavigator().SelectSingleNode(StringTable.GetString933());
                                    XPathNavigator profileNav = deviceData.DeviceNode.SelectSingleNode(StringTable.GetString873());
                                    if (profileNav != null)
                                    {
                                        LoadObjectDictionaryReferences(engine, profileNav, deviceData, esiFilename, referenceList);
                                        LoadDiagFileReferences(engine, profileNav, deviceData, esiFilename, referenceList);
                                    }

                                    XPathNavigator referedModulesNav = deviceData.DeviceNode.SelectSingleNode(StringTable.GetEdsReferenceNode());
                                    if (referedModulesNav != null)
                                    {
                                        LoadEdsReferences(engine, referedModulesNav, deviceData, esiFilename, referenceList);
                                    }
                                }
                                // Counted for every device element at this depth, whether it was
                                // loaded or not.
                                devIdxCnt++;
                            }
                            else if (reader.Depth == 2 && reader.Name.Equals(StringTable.GetString928()))
                            {
                                // A module element at depth 2 is a module defined inside the ESI
                                // file; its reference records the ESI file name without
                                // directories.
                                string moduleFilename = Path.GetFileName(esiFilename);
                                EcEsiReference esiReference = new EcEsiReference
                                {
                                    XmlNode = LoadModuleReferenceB(engine, deviceData, esiFilename, reader, referenceList),
                                    Filename = moduleFilename
                                };
                                deviceData.ModulesReferences.Add(esiReference);
                            }
                        }
                        return deviceData;
                    }
                    catch (Exception ex)
                    {
                        int linePosition = 0;
                        int linePos = 0;
                        // The position is recorded as zero because this reader's line info is not
                        // read.
                        s_esiErrors.Add(linePosition, linePos, ex);
                        if ((object)schemaSet != (object)esiSchemaSets[esiSchemaSets.Length - 1] && ex is XmlSchemaValidationException)
                        {
                            continue;
                        }

                        Exception combined;
                        s_esiErrors.GetCombined(out linePosition, out linePos, out combined);
                        // Any other error ends the load: the combined message is reported as a
                        // read failure and the partial deviceData is returned.
                        engine.Notify(EcEsiEngineCode.EErrReadingEsiFileFailed, combined.Message);
                        return deviceData;
                    }
                    finally
                    {
                        if (reader != null)
                        {
                            reader.Close();
                        }
                        // Closing the reader and rewinding let the next schema set, or a later
                        // caller, read the same stream from the start.
                        stream.Position = 0;
                    }
                }

                // Reached only when the registry returns no info schema sets.
                return null;
            }

            public static void ClearCaches()
            {
                s_entryData.ClearAll();
            }

            /// <summary>
            /// Per-instance error collector used by Load and LoadModuleReferenceB; each of them
            /// resets it when it starts.
            /// </summary>
            private readonly ErrorLogger s_esiErrors = new ErrorLogger();

            /// <summary>
            /// The caches are created once per process and live until ClearCaches empties them.
            /// </summary>
            static DeviceDataReader()
            {
                s_entryData = new CacheSet();
            }

            private static readonly CacheSet s_entryData;
        }

        /// <summary>
        /// Optional notification target set in the constructor; null means notifications are
        /// dropped.
        /// </summary>
        private readonly IErrorHandler _errorHandler;
    }
}
