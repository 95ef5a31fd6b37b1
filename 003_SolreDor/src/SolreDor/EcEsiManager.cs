/*
 * Wraps a shared ESI cache with query, filter and file operations for EtherCAT slave device
 * descriptions. Loading or building the cache first sets LcId from the language tag. Every later
 * query reads the rows again through the Devices property and turns them into Vendor, DeviceGroup,
 * Device and EsiFile objects, with texts localized by LcId. Those objects keep a reference back to
 * the manager and fetch images, files, vendors and groups lazily on first access. File operations
 * go through the global I/O manager and follow the references recorded in the cache, while
 * AddEsiWithReferences routes rebuild callbacks into an AddEsiResult through EsiReferenceReporter.
 * The validity checks and port-chain helpers are static or internal and work without a loaded
 * cache.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DraneZa;
using SolreDor.Xml.Esi;
using EniExport;
using App.Layout;
using App.Strings;
using SyvoLioSlavePortType = SolreDor.SyvoLioSlave.SlavePort.PortType;
using SyvoLioSlavePort = SolreDor.SyvoLioSlave.SlavePort;
using System.Globalization;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    /// <summary>
    /// Provides methods to read the device descriptions from the ESI
    /// files for EtherCAT slaves.
    /// </summary>
    public class EcEsiManager
    {
        /// <summary>Vendor for filter all available vendors</summary>
        public const uint AllVendorsId = 0xffffffff;
        /// <summary>
        /// Engine handed to cache loading and parsing, and the target of Notify warnings; set once
        /// by the constructor.
        /// </summary>
        private readonly SolreDorApp _eniEngine;
        /// <summary>The ESI I/O manager.</summary>
        public ISyvoLioFileIo IoManager
        {
            // Reads the shared global I/O manager on each access, so every EcEsiManager instance
            // adds, deletes, finds and exports in the same file set.
            get { return SyvoLioFile.GlobalIoManager; }
        }

        /// <summary>Have a cache file been loaded.</summary>
        public bool IsAnyDeviceAvailable
        {
            // True whenever the shared cache manager currently returns a database; every query
            // method depends on this being true.
            get { return Devices != null; }
        }

        /// <summary>
        /// Fetched from the shared cache manager on each access rather than stored, so the next
        /// query sees a rebuild; query methods assert it is non-null before use.
        /// </summary>
        internal EcEsiCacheDb Devices
        {
            get
            {
                return EsiCacheManager.Instance().CacheDb;
            }
        }
        
        /// <summary>
        /// Vendor, product code and revision keys of devices that FilterDevices drops unless hidden
        /// devices are requested or the device is marked IsSci.
        /// </summary>
        internal HashSet<EsiCacheManager.DeviceKey> HiddenDevMap
        {
            get
            {
                return EsiCacheManager.Instance().DeviceKeys;
            }
        }

        /// <summary>The current language tag.</summary>
        public string LanguageTag
        {
            // Decimal text of LcId, e.g. an LcId of 1033 gives "1033".
            get { return "" + LcId; }
        }

        /// <summary>The current Language Code Id (LCID).</summary>
        public Int32 LcId { private set; get; }

        /// <summary>
        /// Private so that Create is the only way in; if the assertion helper flags a null engine,
        /// the constructor returns early and leaves LcId and the engine unset.
        /// </summary>
        private EcEsiManager(SolreDorApp eniEngine)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(eniEngine != null, CommonStrings.EcEsiParser))
                return;

            // Same value as the default language tag of LoadCache, BuildCache and the parse
            // methods, so localized text stays consistent before any load.
            LcId = 1033;
            _eniEngine = eniEngine;
        }

        /// <summary>Factory method that creates a new EsiManager object.</summary>
        public static EcEsiManager Create(SolreDorApp eniEngine)
        {
            // A true result from the assertion helper (null engine) makes the factory return null
            // instead of an instance.
            if (DraneZa.Logger.InternalError.AssertArgument(eniEngine != null, CommonStrings.EcEsiParser))
                return null;

            return new EcEsiManager(eniEngine);
        }

        /// <summary>
        /// Load device cache from inner esi file.
        /// </summary>
        /// <returns>True if successful, false if any failure.</returns>
        public bool LoadCache(String esiLanguageTag = "1033", Boolean tryOnly = false)
        {
            // LcId is set before loading, so every later localized text (vendor names,
            // descriptions, URLs) uses this language; it changes even if loading then fails.
            LcId = EcEsiText.ParseLcid(esiLanguageTag);
            // tryOnly is passed through unchanged; this method always passes false as the last
            // argument.
            return EsiCacheManager.Instance().LoadCachedEsiFiles(_eniEngine, esiLanguageTag, tryOnly, false);
        }

        /// <summary>
        /// Build device cache from all esi file in current esi file set and backup it as inner esi file.
        /// </summary>
        /// <param name="esiLanguageTag">Language tag of current build cache</param>
        /// <param name="esiReferenceHandler">Handler that will be invoked when a possible reference to another ESI file found</param>
        /// <param name="ignoreEsiSchema">True if ignore esi schema</param>
        public void BuildCache(String esiLanguageTag = "1033",
            EcEsiManagerEsiReferenceHandler esiReferenceHandler = null, bool ignoreEsiSchema = false)
        {
            // During the rebuild, reference, invalid-file and duplicate-device events go to
            // esiReferenceHandler; AddEsiWithReferences relies on this to fill its result.
            LcId = EcEsiText.ParseLcid(esiLanguageTag);
            EsiCacheManager.Instance().RefreshCache(_eniEngine, esiLanguageTag, esiReferenceHandler, ignoreEsiSchema);
        }

        /// <summary>
        /// Changes only LcId and does not reload the cache; later queries convert rows using the
        /// new code.
        /// </summary>
        public void SetLanguage(String esiLanguageTag)
        {
            LcId = EcEsiText.ParseLcid(esiLanguageTag);
        }

        /// <summary>
        /// Weather the cache has been changed by last Build Cache.
        /// </summary>
        /// <param name="esiLanguageTag"></param>
        /// <returns>True if changed, false if not, null if any error occurred.</returns>
        public bool? WasCacheChanged(String esiLanguageTag = "1033")
        {
            // The tag is passed straight to the cache manager; unlike the load and build methods,
            // LcId is left unchanged.
            return EsiCacheManager.Instance().IsCacheStale(esiLanguageTag);
        }

        /// <summary>
        /// Parse an ESI file using the factory for creation of data objects
        /// holding the device descriptions.
        /// </summary>
        /// <param name="esiName">Path name to ESI file</param>
        /// <param name="esiLanguageTag">Language tag</param>
        /// <param name="esiReferenceHandler">Handler that will be invoked when a possible reference to another ESI file found</param>
        /// <param name="ignoreEsiSchema">True if ignore esi schema</param>
        /// <param name="filter">Apply this filter to device.</param>
        /// <param name="infoReferences">Esi reference entries to be added from info.xml</param>
        /// <returns></returns>
        public EcEsiFile ParseEsiFile(String esiName, String esiLanguageTag = "1033", EcEsiManagerEsiReferenceHandler esiReferenceHandler = null,
            Boolean ignoreEsiSchema = false, EcEsiReferenceList infoReferences = null, EcEsiFile.IDeviceFilter filter = null)
        {
            // Delegates parsing of a named file to the shared cache manager with this manager's
            // engine; the stream overload below does the same for an already open stream.
            return EsiCacheManager.Instance().LoadEsiFile(_eniEngine, esiName, esiLanguageTag, esiReferenceHandler, ignoreEsiSchema, infoReferences, filter);
        }

        internal EcEsiDeviceData ParseDeviceData(Stream stream,
            String esiName, UInt32 productivityCode, EcEsiReferenceList infoReferences)
        {
            // Reads one device's data from a stream through the shared cache manager, using this
            // manager's engine.
            return EsiCacheManager.Instance().ParseDeviceData(_eniEngine, stream, esiName, productivityCode, infoReferences);
        }

        /// <summary>
        /// Parse an ESI stream using the factory for creation of data objects
        /// holding the device descriptions.
        /// </summary>
        /// <param name="stream">Stream holding the ESI file</param>
        /// <param name="esiName">Name of the ESI file</param>
        /// <param name="esiLanguageTag">Language tag</param>
        /// <param name="esiReferenceHandler">Handler that will be invoked when a possible reference to another ESI file found</param>
        /// <param name="ignoreEsiSchema">True if ignore esi schema</param>
        /// <param name="infoReferences">Esi reference entries to be added from info.xml</param>
        /// <param name="filter">Apply this filter to device.</param>
        /// <returns></returns>
        public EcEsiFile ParseEsiFile(Stream stream, String esiName, String esiLanguageTag = "1033", EcEsiManagerEsiReferenceHandler esiReferenceHandler = null,
            Boolean ignoreEsiSchema = false, EcEsiReferenceList infoReferences = null, EcEsiFile.IDeviceFilter filter = null)
        {
            return EsiCacheManager.Instance().ParseEsiFile(_eniEngine, stream, esiName, esiLanguageTag, esiReferenceHandler, ignoreEsiSchema, infoReferences, filter);
        }

        /// <summary>
        /// Lookup by vendor, product code and revision; GetSlaveType and GetDevice supply only
        /// those three, so they use a null esiName and the default tag.
        /// </summary>
        internal EcEsiCacheDb.DeviceRow FindDeviceRow(
            UInt32 vendorId, UInt32 productCode, UInt32 revisionNo, String esiName = null, String languageTag = "1033")
        {
            return EsiCacheManager.Instance().FindDevice(vendorId,
                productCode, revisionNo, esiName, languageTag);
        }

        internal EcEsiCacheDb.DeviceRow FindDeviceRowById(int devId)
        {
            return EsiCacheManager.Instance().FindDeviceById(devId);
        }

        /// <summary>
        /// Reads device data for one file through the cache manager; the three reference getters
        /// below call it with product code 0.
        /// </summary>
        internal EcEsiDeviceData GetDeviceData(String esiFileName, UInt32 productCode)
        {
            return EsiCacheManager.Instance().ReadDeviceData(_eniEngine, esiFileName, productCode);
        }

        /// <summary>
        /// Find Esi File Name By File Id
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public String FindEsiFileNameByFileId(Int32 fileId)
        {
            // Returns null when no cache is loaded or no file row has the id; if several rows
            // shared an id, the first would win.
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString764()))
                return null;

            return (from x in Devices.File.Cast<EcEsiCacheDb.FileRow>()
                    where x.FileId == fileId
                    select x.FileName)
                   .FirstOrDefault();
        }

        /// <summary>
        /// Gets the slave device type object searched by vendor, revision and product number.
        /// </summary>
        /// <param name="vendorId">Vendor ID</param>
        /// <param name="productCode">Product Code</param>
        /// <param name="revisionNo">Revision Number</param>
        /// <returns></returns>
        public String GetSlaveType(UInt32 vendorId, UInt32 productCode, UInt32 revisionNo)
        {
            // Null when no device matches all three values; otherwise the device name as stored in
            // the cache, not localized.
            var dev = FindDeviceRow(vendorId, productCode, revisionNo);
            return dev == null ? null : dev.Name;
        }

        /// <summary>
        /// Returns an array of vendor data objects will be filtered by vendorId.
        /// Will return all vendors if no vendorId specified.
        /// </summary>
        /// <param name="vendorId">Vendor ID</param>
        /// <returns></returns>
        public EcEsiManager.Vendor[] GetAllVendors(UInt32? vendorId = null)
        {
            // Returns null without a cache. Only a null vendorId selects every vendor here;
            // AllVendorsId is compared like any other id and matches only a vendor with exactly
            // that id.
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString765()))
                return null;
            // Sorted by the vendor name in the current LcId, so the order follows the language
            // chosen at load time or by SetLanguage.
            return (from x in Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                    where (vendorId == null || x.VendorId == vendorId)
                    orderby EcEsiCacheDb.NameType.GetText(x.VendorName, LcId)
                    select ToVendor(x)
                    ).ToArray();
        }

        /// <summary>
        /// Matches a group's parent id to a requested parent; two nulls match, so a null
        /// parentGroupId selects top-level groups, and non-null ids compare ordinally and
        /// case-sensitively.
        /// </summary>
        private static Boolean Equals(EcEsiCacheDb.GroupRow x, String y)
        {
            if (x.ParentGroupId == null && y == null)
                return true;
            if (x.ParentGroupId == null || y == null)
                return false;
            return x.ParentGroupId.Equals(y);
        }

        /// <summary>
        /// Returns an array of device group data objects of the vendor specified by vendorId.
        /// </summary>
        /// <param name="vendorId">Vendor ID</param>
        /// <param name="parentGroupId">Parent group ID</param>
        /// <returns></returns>
        public EcEsiManager.DeviceGroup[] GetDeviceGroupsOfVendor(UInt32 vendorId, String parentGroupId = null)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString766()))
                return null;

            // Limited to the vendor and to direct children of parentGroupId, then sorted by
            // localized description.
            return (from x in Devices.Group.Cast<EcEsiCacheDb.GroupRow>()
                    where x.VendorId == vendorId
                    where Equals(x, parentGroupId)
                    orderby EcEsiCacheDb.NameType.GetText(x.Description, LcId)
                    select ToDeviceGroup(x)
                    ).ToArray();
        }

        /// <summary>
        /// Returns an array of device group data objects of the vendor specified by vendorId.
        /// </summary>
        /// <param name="vendorId">Vendor ID</param>
        /// <param name="group">Parent group</param>
        /// <returns></returns>
        public DeviceGroup[] GetSubGroupsOfVendorAndGroup(UInt32 vendorId, EcEsiManager.DeviceGroup group)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString767()))
                return null;

            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString768()))
                return null;

            // The result starts with the given group itself, followed depth-first by each child
            // and its descendants; e.g. group A with children B and C, where B has child D, gives
            // A, B, D, C.
            List<EcEsiManager.DeviceGroup> altGrps = new List<DeviceGroup>() { group };
            DeviceGroup[] groups = GetDeviceGroupsOfVendor(vendorId, group.Id);
            foreach (DeviceGroup group2 in groups)
            {
                // Recursion stops at groups whose id is no other group's parent id for this
                // vendor; children at each level keep the description order of
                // GetDeviceGroupsOfVendor.
                DeviceGroup[] deviceGroups = GetSubGroupsOfVendorAndGroup(vendorId, group2);
                altGrps.AddRange(deviceGroups);
            }

            return altGrps.ToArray();
        }

        /// <summary>
        /// Returns the image data by image id
        /// </summary>
        /// <param name="imageId">Image ID</param>
        /// <returns></returns>
        public byte[] GetImageData(Int32 imageId)
        {
            // Null when there is no cache or no image row has the id; otherwise the row's byte
            // array is returned.
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString769()))
                return null;

            var t = Devices.Image.FirstOrDefault(x => x.ImageId == imageId);
            if (t == null)
                return null;

            return t.ImageData;
        }

        /// <summary>
        /// Gets device information by file id
        /// </summary>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public EsiFile GetFileById(Int32 fileId)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString770()))
                return null;

            // Null for an unknown id; otherwise the row is converted by ToFile, which also derives
            // FileName.
            var t = Devices.File.FirstOrDefault(x => x.FileId == fileId);
            if (t == null)
                return null;

            return ToFile(t);
        }

        /// <summary>
        /// Gets device information from the vendor with the ID of mVendorId.
        /// </summary>
        /// <param name="vendorId">Vendor ID</param>
        public Vendor GetVendorById(UInt32 vendorId)
        {
            // Null without a cache or when no vendor row has the id; Device.Vendor calls this
            // lazily.
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString770()))
                return null;

            var t = Devices.Vendor.FirstOrDefault(x => x.VendorId == vendorId);
            if (t == null)
                return null;

            return ToVendor(t);
        }

        /// <summary>
        /// Gets device information of vendor and group
        /// </summary>
        /// <param name="vendorId"></param>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public DeviceGroup GetDeviceGroupByVendorIdAndGroupId(UInt32 vendorId, String groupId)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString771()))
                return null;

            // Matching needs both the vendor and the group id, and the group id comparison is
            // ordinal and case-sensitive; Device.Group calls this lazily.
            var t = Devices.Group.FirstOrDefault(x => x.VendorId == vendorId && x.GroupId.Equals(groupId));
            if (t == null)
                return null;

            return ToDeviceGroup(t);
        }

        /// <summary>Gets all devices.</summary>
        /// <returns>All devices.</returns>
        public Device[] GetAllDevices()
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString772()))
                return null;

            // The inner join with the vendor table keeps only devices whose vendor id has a vendor
            // row; the pairs are materialized with ToList before conversion, and no order is
            // imposed.
            return (from x in (from s in Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                               join d in Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                               on s.VendorId equals d.VendorId
                               select new { s, d }).ToList()
                    select ToDevice(x.d)
                    ).ToArray();
        }

        /// <summary>
        /// Gets devices filtered by specific vendor ID.
        /// </summary>
        public Device[] GetDevices(UInt32 vendorId, UInt32? productCode = null, UInt32? revisionNo = null)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString773()))
                return null;

            // Vendor rows are filtered before the join; a null productCode or revisionNo leaves
            // that field unfiltered, e.g. GetDevices(2) returns every device of vendor 2, and
            // GetDevices(2, 5) returns product 5 in all its revisions.
            return (from x in (from s in Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                               where s.VendorId == vendorId
                               join d in Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                               on s.VendorId equals d.VendorId
                               select new { s, d }).ToList()
                    where ((productCode == null || x.d.ProductCode == productCode)
                    && (revisionNo == null || x.d.RevisionNo == revisionNo))
                    select ToDevice(x.d)).ToArray();
        }

        /// <summary>
        /// Gets esi files filtered by specific vendor ID.
        /// </summary>
        public EsiFile[] GetEsiFilesByVendorId(UInt32 vendorId)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString774()))
                return null;

            // The three-way join ties each device to its vendor and file; grouping by file name
            // and taking the first device leaves one row per file, so a file describing many
            // devices appears once. AllVendorsId selects the files of every vendor.
            var devices = from x in (from s in Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                                     join d in Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                                     on s.VendorId equals d.VendorId
                                     join fe in Devices.File.Cast<EcEsiCacheDb.FileRow>()
                                     on d.FileId equals fe.FileId
                                     select new { s, d, fe })
                          where (vendorId == AllVendorsId || x.s.VendorId == vendorId)
                          group x.d by x.fe.FileName into g
                          select g.FirstOrDefault();
            List<EsiFile> ls = new List<EsiFile>();
            foreach (var dev in devices.AsEnumerable())
            {
                // The chosen device's related FileRow is converted, so the result comes from the
                // file table and not from the grouping key.
                if (dev != null && dev.FileRow != null)
                {
                    ls.Add(ToFile(dev.FileRow));
                }
            }
            return ls.ToArray();
        }

        /// <summary>
        /// Gets devices filtered by specific esi file.
        /// </summary>
        public Device[] GetDevicesByEsiFile(Int32 esiFileId)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString775()))
                return null;

            // Only devices of the given file that also have a vendor row; grouping on id, vendor,
            // product code and revision collapses any duplicate pairs the joins produce, keeping
            // the first.
            return (from x in (from s in Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                               join d in Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                               on s.VendorId equals d.VendorId
                               join fe in Devices.File.Cast<EcEsiCacheDb.FileRow>()
                               on d.FileId equals fe.FileId
                               select new { s, d, fe })
                    where esiFileId == x.fe.FileId
                    group x.d by new { x.d.DeviceId, x.d.VendorId, x.d.ProductCode, x.d.RevisionNo } into g
                    select g.FirstOrDefault()).ToList().Select(ToDevice).ToArray();
        }

        /// <summary>
        /// Gets a list of device filtered by specific esi file.
        /// </summary>
        public IEnumerable<String> GetReferencesByFile(String file, Boolean unUsedOnly = false)
        {
            if (DraneZa.Logger.InternalError.Assert(Devices != null, StringTable.GetString776()))
                return null;
            // File names are compared exactly (ordinal, case-sensitive); an unknown file gives an
            // empty array, while a missing cache gives null.
            var esiFile = Devices.File.Cast<EcEsiCacheDb.FileRow>().Where(x => x.FileName.Equals(file)).FirstOrDefault();
            if (esiFile == null)
            {
                return new String[0];
            }
            // Deferred query: each reference name is formatted with a resource string, and the
            // query is evaluated only when the caller enumerates it, against the cache as it is at
            // that time.
            var references = from x in Devices.Reference.Cast<EcEsiCacheDb.ReferenceRow>()
                             where esiFile.FileId == x.FileId
                             select String.Format(StringTable.GetString38(), x.ReferenceName);
            // Each formatted name is kept only when no reference row belonging to another file has
            // an equal name, compared ignoring case under the current culture; DeleteEsi uses this
            // to remove only references nobody else needs.
            if (unUsedOnly)
            {
                List<string> unUsed = new List<string>();
                string[] arr = references.ToArray();
                for (int i = 0; i < arr.Length; ++i)
                {
                    // Rebuilt on every iteration; it lists the reference names of all files except
                    // this one.
                    var allowedFiles = from x in Devices.Reference.Cast<EcEsiCacheDb.ReferenceRow>()
                                       where x.FileId != esiFile.FileId
                                       select x.ReferenceName;
                    var existFiles = from x in allowedFiles.ToArray()
                                     where String.Equals(x, arr[i], StringComparison.CurrentCultureIgnoreCase)
                                     select x;
                    if (!existFiles.Any())
                    {
                        unUsed.Add(arr[i]);
                    }
                }
                return unUsed;
            }
            return references;
        }

        /// <summary>
        /// Gets the module references from cache which belongs to the target device.
        /// </summary>
        /// <param name="fileName">Esi file name</param>
        /// <returns></returns>
        public String[] GetModuleReferencesOfDevice(String fileName)
        {
            // Product code 0 is passed to read the file's data; null when nothing is read,
            // otherwise the file names of its module references.
            var slave = GetDeviceData(fileName, 0);
            if (slave == null)
                return null;

            return (from x in slave.ModulesReferences select x.Filename).ToArray();
        }

        /// <summary>
        /// Gets the object dictionary references from cache which belongs to the target device.
        /// </summary>
        /// <param name="fileName">Esi file name</param>
        /// <returns></returns>
        public String[] GetObjectDictionaryReferencesOfDevice(String fileName)
        {
            // Same pattern as GetModuleReferencesOfDevice, projecting the object dictionary
            // references instead.
            var slave = GetDeviceData(fileName, 0);
            if (slave == null)
                return null;

            return (from x in slave.ObjectDictionaryReferences select x.Filename).ToArray();
        }

        /// <summary>
        /// Gets the diagnosis references from cache which belongs to the target device.
        /// </summary>
        /// <param name="fileName">Esi file name</param>
        /// <returns></returns>
        public String[] GetDiagFileReferencesOfDevice(String fileName)
        {
            // Same pattern again, projecting the diagnosis file references.
            var slave = GetDeviceData(fileName, 0);
            if (slave == null)
                return null;

            return (from x in slave.DiagFileReferences select x.Filename).ToArray();
        }

        /// <summary>
        /// Gets the slave device type object searched by vendorId, productCode and revisionNo.
        /// </summary>
        public Device GetDevice(UInt32 vendorId, UInt32 productCode, UInt32 revisionNo)
        {
            // Returns null (the default for this class) when no device matches.
            var dev = FindDeviceRow(vendorId, productCode, revisionNo);
            return dev == null ? default(Device) : ToDevice(dev);
        }

        /// <summary>
        /// To the device.
        /// </summary>
        /// <param name="dr">The DR.</param>
        /// <returns></returns>
        private Device ToDevice(EcEsiCacheDb.DeviceRow dr)
        {
            // Builds a Device from a cache row: texts are localized with the current LcId, null
            // database columns become null, and FileId is read from the related file row, which
            // must exist.
            return new Device (this)
            {
                Id = dr.DeviceId,
                FileId = dr.FileRow.FileId,
                Name = dr.Name,
                Description = EcEsiCacheDb.NameType.GetText(dr.Description, LcId),
                VendorId = dr.VendorId,
                ProductCode = dr.ProductCode,
                RevisionNo = dr.RevisionNo,
                ImageId = dr.ImageId,
                Physics = dr.Physics,
                AggregatePhysics = dr.IsAggregatePhysicsNull() ? null : dr.AggregatePhysics,
                GroupId = dr.GroupId,
                Url = dr.IsUrlNull() ? null : EcEsiCacheDb.NameType.GetText(dr.Url, LcId),
                IsSci = dr.IsSci
            };
        }

        /// <summary>
        /// To vendor.
        /// </summary>
        /// <param name="dr">The DR.</param>
        /// <returns></returns>
        private Vendor ToVendor(EcEsiCacheDb.VendorRow dr)
        {
            // The vendor name is localized with the current LcId; image bytes are fetched later,
            // on demand.
            return new EcEsiManager.Vendor(this)
            {
                Id = dr.VendorId,
                Name = EcEsiCacheDb.NameType.GetText(dr.VendorName, LcId),
                ImageId = dr.ImageId
            };
        }

        /// <summary>
        /// Gets file data
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private static EsiFile ToFile(EcEsiCacheDb.FileRow dr)
        {
            // Version is taken as the nullable value from the cache row.
            EsiFile file = new EsiFile()
            {
                Id = dr.FileId,
                Path = dr.FileName,
                Version = dr.FileVersion,
            };
            // Rooted paths keep only their last segment for display and relative paths stay whole;
            // e.g. C:\Esi\a.xml gives a.xml, while sub\a.xml stays sub\a.xml.
            file.FileName = Path.IsPathRooted(file.Path) ? Path.GetFileName(file.Path) : file.Path;
            return file;
        }

        /// <summary>
        /// Gets .
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private DeviceGroup ToDeviceGroup(EcEsiCacheDb.GroupRow dr)
        {
            // ParentId is kept so callers can rebuild the hierarchy; Name comes from the
            // description localized with LcId.
            return new EcEsiManager.DeviceGroup(this)
            {
                Id = dr.GroupId,
                ParentId = dr.ParentGroupId,
                Name = EcEsiCacheDb.NameType.GetText(dr.Description, LcId),
                ImageId = dr.ImageId,
            };
        }


        #region IsEsiFile

        /// <summary>
        /// Indicates weather specified file is an ESI file.
        /// </summary>
        /// <param name="file">An inexistent file just return false</param>
        public static Boolean IsEsiFile(string file)
        {
            string errmsg;
            int line, pos;

            // Discards the diagnostics of the full overload; any failure, including a missing
            // file, gives false.
            return IsEsiFile(file, out errmsg, out line, out pos);
        }

        /// <summary>
        /// Checks if the given file is an valid ESI file.
        /// </summary>
        /// <param name="file">Path of file to check</param>
        /// <param name="errmsg">Output error message if invalid, empty if valid</param>
        /// <param name="line">Output line number, 0 if unknown or valid</param>
        /// <param name="pos">Output posotion number, 0 if unknown or valid</param>
        public static bool IsEsiFile(string file, out string errmsg, out int line, out int pos)
        {
            // The outputs are set before the file is opened, so they stay empty and zero when
            // opening fails.
            errmsg = string.Empty;
            line = 0;
            pos = 0;

            // Open failures such as a missing file or denied access are caught here and give false
            // with empty diagnostics; parse errors are caught inside the routine, which fills the
            // outputs.
            try
            {
                using (Stream fileStream = File.OpenRead(file))
                {
                    return IsEsiFile_InternalRoutine2(fileStream, out errmsg, out line, out pos);
                }
            }
            catch (XmlException)
            {
                return false;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Indicates whether specified file is an ESI file, in current esi file set.
        /// </summary>
        /// <param name="file">relative path ending name should be (currently) esi as lower case.</param>
        /// <param name="fastCheck"></param>
        /// <returns>False if file does not exist or is not an ESI file.</returns>
        public static bool IsEsiFileFromEsiSet(string file, bool fastCheck)
        {
            Stream stream = null;
            try
            {
                // The stream comes from the ESI set through the global I/O manager, so file is
                // resolved there rather than as a disk path; null means not found.
                stream = SolreDor.SyvoLioFile.GlobalIoManager.GetReadEsiStream(file);
                if (stream == null)
                    return false;

                // fastCheck selects a line scan for the root tag instead of a full XML parse; the
                // scan is quicker but does not check that the document is well formed.
                if (fastCheck)
                {
                    return IsEsiFile_InternalRoutine1(stream);
                }
                return IsEsiFile_InternalRoutine2(stream);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The stream is handed back to the I/O manager in every outcome, including
                // exceptions, all of which lead to false.
                if (stream != null)
                {
                    SolreDor.SyvoLioFile.GlobalIoManager.ReleaseStream(stream);
                }
            }
            return false;
        }

        /// <summary>
        /// Text-only test used by IsEsiFileFromEsiSet when fastCheck is set.
        /// </summary>
        private static bool
            IsEsiFile_InternalRoutine1(Stream fileStream)
        {
            // Rewinds so the scan starts at the beginning even if the stream was already read.
            fileStream.Position = 0;
            // Bytes are decoded with Encoding.Default unless a byte-order mark says otherwise;
            // disposing the reader also closes the stream.
            using (var reader = new StreamReader(fileStream, Encoding.Default))
            {
                String line;
                // The first matching line decides: a line containing the EtherCATInfo tag gives
                // true, and one containing a ProcessInformationTable or ObjectInformationTable tag
                // gives false; tags are matched as plain text anywhere in a line, and a file with
                // none of them gives false.
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.IndexOf("<EtherCATInfo") != -1)
                        return true;
                    if (line.IndexOf("<ProcessInformationTable") != -1)
                        return false;
                    if (line.IndexOf("<ObjectInformationTable") != -1)
                        return false;
                }
            }

            return false;
        }

        private static bool
            IsEsiFile_InternalRoutine2(Stream fileStream)
        {
            // Overload for callers that need only the verdict; the diagnostics are dropped.
            string dummy1;
            int dummy2, dummy3;
            return IsEsiFile_InternalRoutine2(fileStream, out dummy1, out dummy2, out dummy3);
        }

        /// <summary>
        /// Return true if the given file is a valid ESI file. Return false and set output parameters
        /// otherwise.
        /// </summary>
        private static bool IsEsiFile_InternalRoutine2(Stream fileStream,
            out string errmsg,
            out int line,
            out int pos)
        {
            XmlReader reader = null;
            errmsg = string.Empty;
            line = 0;
            pos = 0;

            try
            {
                // The StreamReader detects the encoding, and MoveToContent skips the declaration,
                // comments and whitespace up to the first element before the XPathDocument loads
                // the rest.
                reader = XmlReader.Create(new StreamReader(fileStream));
                reader.MoveToContent();

                // Document can be parsed by XPathDoc
                XPathDocument xpathDoc = new XPathDocument(reader);
                XPathNavigator navi = xpathDoc.CreateNavigator();

                // The path is relative to the document root, so it matches only when the root
                // element is named EtherCATInfo, case-sensitive and in no namespace.
                object selected = navi.SelectSingleNode(@"EtherCATInfo");
                return selected != null;
            }
            catch (Exception exc)
            {
                // Any exception gives false together with its message; line and position come from
                // the reader when it has line info, and otherwise stay 0.
                errmsg = exc.Message;
                IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                if (lineInfo != null && lineInfo.HasLineInfo())
                {
                    line = lineInfo.LineNumber;
                    pos = lineInfo.LinePosition;
                }
                return false;
            }
            finally
            {
                // The reader is closed in every outcome; it is still null if creation itself
                // threw.
                if (reader != null)
                    reader.Close();
            }
        }

        #endregion


        /// <summary>Adds a new Esi file to the Esi file set.</summary>
        /// <param name="path">Esi file with .xml or .esi extension</param>
        /// <returns>True if succeeded otherwise false.</returns>
        public bool AddEsi(string path)
        {
            try
            {
                // An exception thrown inside the I/O manager becomes a warning through Notify and
                // a false result, so callers only ever see the bool.
                return IoManager.AddEsi(path);
            }
            catch (Exception ex)
            {
                _eniEngine.Notify(SolreDorCode.EWrnAddingEsiFileFailed, path, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Add esi reference to an esi file
        /// </summary>
        /// <param name="esiName">Target esi file name</param>
        /// <param name="reference">Esi Reference</param>
        public bool AddEsiReference(string esiName, String reference)
        {
            try
            {
                // Registers reference for esiName in the I/O manager; an exception becomes a
                // warning naming the reference, the file and the message, and false is returned.
                return IoManager.AddEsiReference(esiName, reference);
            }
            catch (Exception ex)
            {
                _eniEngine.Notify(SolreDorCode.EWrnAddingEsiReferenceFailed, reference, esiName, ex.Message);
            }
            return false;
        }

        /// <summary>Add Esi files and its references to Esi file set</summary>
        /// <param name="files">Esi files with .xml or .esi extension</param>
        /// <param name="esiLanguageTag"></param>
        /// <param name="skipBuildCache">True to skip build esi cache.</param>
        /// <param name="ignoreEsiSchema">True to ignoreEsiSchema.</param>
        /// <returns>Add results</returns>
        public AddEsiResult AddEsiWithReferences(string[] files, String esiLanguageTag = "1033", Boolean skipBuildCache = false, Boolean ignoreEsiSchema = false)
        {
            // Every requested file gets an entry up front, so later findings can be attached by
            // name.
            AddEsiResult result = new AddEsiResult(files);
            int succCount = 0;
            foreach (string file in files)
            {
                // Whenever AddEsi returns false, whatever the cause, the file is marked ENotFound
                // with no arguments.
                if (AddEsi(file))
                {
                    succCount++;
                }
                else
                {
                    result.Add(file, AddEsiResult.EType.ENotFound, null);
                }
            }
            // The cache is rebuilt only when at least one file was added and skipBuildCache is
            // false; the reporter then attaches reference, invalid-file and duplicate events to
            // the added files. With skipBuildCache set, the result holds only ENotFound entries.
            if (succCount > 0 && !skipBuildCache)
            {
                BuildCache(esiLanguageTag, new EsiReferenceReporter(this, files, result), ignoreEsiSchema);
            }
            return result;
        }

        /// <summary>Deletes an Esi file from the Esi file set.</summary>
        /// <param name="path">Esi file with .xml or .esi extension</param>
        /// <returns>True if succeeded otherwise false.</returns>
        public bool DeleteEsi(string path)
        {
            try
            {
                // Referenced files are considered only after the main delete succeeds, and only
                // those that no other cached file also references.
                if (IoManager.DeleteEsi(path))
                {
                    var references = GetReferencesByFile(path, true);
                    foreach (var reference in references)
                    {
                        string dir = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        IoManager.DeleteEsi(dir + reference);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Exceptions, including those from deleting references after the main delete, give
                // a warning and false.
                _eniEngine.Notify(SolreDorCode.EWrnDeletingEsiFileFailed, path, ex.Message);
            }
            return false;
        }

        /// <summary>Finds an Esi file from the Esi file set.</summary>
        /// <param name="path">Esi file name or a device type id in the form of vendorId_productCode_revisionNo(all are decimal numbers).</param>
        /// <returns>Returns relative path of found.</returns>
        public string FindEsi(string path)
        {
            return IoManager.FindEsi(path);
        }

        /// <summary>
        /// Export a Esi file to another directory
        /// </summary>
        /// <param name="sourceFileName">The Esi file name.</param>
        /// <param name="destFileName">The mDestination directory.</param>
        /// <returns>True if succeeded otherwise false.</returns>
        public bool ExportEsi(string sourceFileName, string destFileName)
        {
            try
            {
                // Referenced files are exported only after the main export succeeds.
                var b = IoManager.ExportEsi(sourceFileName, destFileName);
                if (b)
                {
                    var references = GetReferencesByFile(sourceFileName);
                    foreach (var reference in references)
                    {
                        // A relative source gives an empty directory, so references go to the I/O
                        // manager by bare name; a rooted source prefixes them with its own
                        // directory.
                        var sourceDir = Path.IsPathRooted(sourceFileName) ?
                            sourceFileName.Substring(0, sourceFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1) : "";
                        // The destination directory is the part of destFileName up to and
                        // including its last separator, e.g. D:\Out\a.xml gives D:\Out\.
                        var destDir = destFileName.Substring(0, destFileName.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                        // Each reference is exported through this same method, so its own
                        // references follow recursively; a failed nested export issues its own
                        // warning but leaves this result true.
                        ExportEsi(sourceDir + reference, destDir + reference);
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                _eniEngine.Notify(SolreDorCode.EWrnExportingEsiFileFailed, sourceFileName, ex.Message);
            }
            return false;
        }

        /// <summary>
        /// A null filter accepts every device; otherwise at least one requested kind must satisfy
        /// the descriptor's IsPrimaryState.
        /// </summary>
        private bool Contains(PortPhysicsDescriptor physics, PortKind[] incl)
        {
            if (incl == null)
            {
                return true;
            }
            return incl.Any(physics.IsPrimaryState);
        }

        /// <summary>
        /// Output-side test for devices without aggregate physics: a requested kind only has to be
        /// found among the descriptor's ports, meaning FindKind returns something other than
        /// ErrorCode.Unset.
        /// </summary>
        private bool ContainsPort(PortPhysicsDescriptor physics, PortKind[] incl)
        {
            if (incl == null)
            {
                return true;
            }
            return incl.Any(x => physics.FindKind(x) != ErrorCode.Unset);
        }

        /// <summary>
        /// Combines both filters for one device: incl is tested against the primary state of
        /// physics, and aggregateIncl is tested against the aggregate physics when present, or
        /// against the ports of physics otherwise.
        /// </summary>
        private bool Contains(String physics, String aggregatePhysics, PortKind[] incl, PortKind[] aggregateIncl)
        {
            PortPhysicsDescriptor physicsValue = new PortPhysicsDescriptor();
            physicsValue.LoadFromCode(physics);
            bool result = Contains(physicsValue, incl);
            if (aggregatePhysics == null)
            {
                result = result && ContainsPort(physicsValue, aggregateIncl);
            }
            else
            {
                string aggregatePhysicsValue = aggregatePhysics;
                // An empty, non-null aggregate string rejects the device whatever the filters are.
                if (aggregatePhysicsValue.Length < 1)
                {
                    return false;
                }
                else
                {
                    // The first character is dropped and the rest is compared character by
                    // character, e.g. "XYZ" is tested as "YZ".
                    aggregatePhysicsValue = aggregatePhysicsValue.Substring(1);
                    result = result && Contains(aggregatePhysicsValue, aggregateIncl);
                }
            }
            return result;
        }

        private bool Contains(String physicsValue, PortKind[] aggregateIncl)
        {
            // Passes when aggregateIncl is null or when any remaining character equals the state
            // character of one of the requested kinds.
            return aggregateIncl == null || physicsValue.Any(character => aggregateIncl.Any(x => App.Layout.PortExtensions.StateChar(x) == character));
        }

        /// <summary>
        /// AllVendorsId acts as a wildcard in FilterDevices; any other id must equal the device's
        /// vendor id.
        /// </summary>
        private bool Equals(uint vendorId, uint deviceVendorId)
        {
            return vendorId == EcEsiManager.AllVendorsId || deviceVendorId == vendorId;
        }

        /// <summary>
        /// Is string source contains search.
        /// </summary>
        ///
        ///-------------------------------------------------------------------------------------------------
        /// <param name="source"> Source for the.</param>
        /// <param name="search"> The search.</param>
        /// <param name="comp">   The composite.</param>
        /// <returns> True if the object is equal, false if not. </returns>
        public bool Contains(string source, string search, System.StringComparison comp)
        {
            // A null source or a null search counts as a match; otherwise a substring test using
            // comp is done.
            if(source == null || search == null)
                return true;
            return source.IndexOf(search, comp) >= 0;
        }

        /// <summary>
        /// Check number.
        /// </summary>
        ///
        ///-------------------------------------------------------------------------------------------------
        /// <param name="num">    The number.</param>
        /// <param name="search"> The search.</param>
        /// <returns> True if it succeeds, false if it fails. </returns>
        public static bool CheckNumber(uint num, string search)
        {
            // A null search accepts any number.
            if (search == null)
                return true;
            uint i;
            // A "0x" prefix (lowercase x only) parses the rest as hex, e.g. "0x1A" gives 26;
            // otherwise the text is parsed as decimal, so "26" also gives 26. Text that does not
            // parse, such as "EL" or a bare "0x", never matches.
            if (search.StartsWith("0x"))
            {
                if (!uint.TryParse(search.Substring(2), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out i))
                {
                    return false;
                }
            }
            else
            {
                if (!uint.TryParse(search, out i))
                {
                    return false;
                }
            }
            return num == i;
        }

        private bool Contains(EcEsiCacheDb.DeviceRow dev, String search)
        {
            // A device matches when the search occurs in its localized description or its name,
            // ignoring case, or when the search equals its product code as a number; e.g. the
            // search "0x3F0" matches product code 1008.
            if (search == null)
                return true;
            return
                Contains(EcEsiCacheDb.NameType.GetText(dev.Description, LcId), search, System.StringComparison.OrdinalIgnoreCase)
                ||
                Contains(dev.Name, search, System.StringComparison.OrdinalIgnoreCase) ||
                CheckNumber(dev.ProductCode, search);
        }

        private IEnumerable<EcEsiCacheDb.DeviceRow> FilterDevices(uint vendorId, bool showExtended, bool showPrecnfigDevs, PortKind[] inFilter,
                PortKind[] outFilter, String searchCriterion = null)
        {
            // Returns null without a cache, and GetDevicesBySearchCriterion passes that null on.
            if (Devices == null)
                return null;
            // Without showExtended, hidden devices are dropped unless marked IsSci; with it, all
            // devices are kept.
            var devices = showExtended ? from d in Devices.Device.Cast<EcEsiCacheDb.DeviceRow>() select d
                       : from d in Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                         where d.IsSci || !HiddenDevMap.Contains(new EsiCacheManager.DeviceKey(d.VendorId,
                             d.ProductCode, d.RevisionNo)) select d;
            // Without showPrecnfigDevs, IsSci devices are then removed as well, including the ones
            // kept above.
            if (!showPrecnfigDevs)
            {
                devices =
                    from d in devices.Cast<EcEsiCacheDb.DeviceRow>()
                    where !d.IsSci
                    select d;
            }

            // The join with vendors keeps only devices that have a vendor row, then the vendor,
            // port and search filters are applied. Devices are grouped by vendor, product code,
            // description and, only in extended mode, revision, and the highest revision of each
            // group is returned; e.g. product 5 in revisions 1, 2 and 3 with one description gives
            // only revision 3 unless showExtended is set.
            return from x in (from s in Devices.Vendor.Cast<EcEsiCacheDb.VendorRow>()
                              join d in devices.Cast<EcEsiCacheDb.DeviceRow>()
                              on s.VendorId equals d.VendorId
                              where Equals(vendorId, d.VendorId) &&
                              Contains(d.Physics, d.IsAggregatePhysicsNull() ? null : d.AggregatePhysics, inFilter, outFilter)
                              && Contains(d, searchCriterion)
                              select new { s, d })
                   group x.d by new { x.d.VendorId, x.d.ProductCode, revNr = showExtended ? x.d.RevisionNo : 1u, description = EcEsiCacheDb.NameType.GetText(x.d.Description, LcId) } into g
                   select g.OrderByDescending(r => r.RevisionNo).FirstOrDefault();
        }

        /// <summary>
        /// Gets devices filtered by their communication capabilities
        /// </summary>
        /// <param name="vendorId">Show only devices of this vendor ID</param>
        /// <param name="showHiddenDevices">Show the hidden devices.</param>
        /// <param name="showPreconfiguredDevices">Show the preconfigured devices.</param>
        /// <param name="inFilter">Filter input ports</param>
        /// <param name="outFilter">Filter output ports</param>
        /// <param name="searchCriterion">Search criterion for creteria device visibility.</param>
        ///-------------------------------------------------------------------------------------------------
        public Device[] GetDevicesBySearchCriterion(uint vendorId, bool showHiddenDevices, bool showPreconfiguredDevices, SyvoLioSlavePortType[] inFilter,
                SyvoLioSlavePortType[] outFilter, String searchCriterion = null)
        {
            // Port types are mapped to port kinds; a null filter stays null and disables that
            // filter.
            var devs = FilterDevices(vendorId, showHiddenDevices, showPreconfiguredDevices,
                inFilter != null ? inFilter.Select(SyvoLioSlavePort.PortTypeToKind).ToArray() : null,
                outFilter != null ? outFilter.Select(SyvoLioSlavePort.PortTypeToKind).ToArray() : null,
                searchCriterion);
            if (devs == null)
                return null;
            // Sorted by name, then by newest revision first.
            return (from d in devs
                     select ToDevice(d)).OrderBy(x => x.Name).ThenByDescending(x => x.RevisionNo).ToArray();
        }

        /// <summary>
        /// Two ports match when their types agree and either neither has connectors, or some
        /// connector of x has the same vendor id and name as the first connector of y; the other
        /// connectors of y are not compared. A null connector array and an empty one count the
        /// same.
        /// </summary>
        internal static bool ArePortChainsEqual(IPortInfo x, IPortInfo y)
        {
            if (y.GetPortType() != x.GetPortType())
            {
                return false;
            }
            IConnectorInfo[] a = y.GetConnectors();
            IConnectorInfo[] b = x.GetConnectors();
            bool hasA = a != null && a.Length > 0;
            bool hasB = b != null && b.Length > 0;
            if (!hasA && !hasB)
            {
                return true;
            }
            if (hasA != hasB)
            {
                return false;
            }
            IConnectorInfo firstA = a[0];
            for (int i = 0; i < b.Length; i++)
            {
                IConnectorInfo bx = b[i];
                // The name comparison is ordinal and case-sensitive.
                if (bx.GetVendorId() == firstA.GetVendorId() && bx.GetName().Equals(firstA.GetName()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Generates the binary file name.</summary>
        /// <param name="name">The name.</param>
        /// <returns>Filename already containing the invalid chars removed</returns>
        public static string GenerateBinName(string name)
        {
            // If the assertion helper flags a null name, the method returns null.
            if (Logger.InternalError.AssertArgument(name != null, CommonStrings.DeviceDescription))
            {
                return null;
            }

            string chars = string.Empty;

            // Drops every character that is invalid in file names, plus both kinds of slash, e.g.
            // "EL/1008" becomes "EL1008".
            foreach (char c in name)
            {
                if (!Path.GetInvalidFileNameChars().Contains(c) &&
                    (c != '\\') &&
                    (c != '/'))
                {
                    chars += c;
                }
            }

            return (chars.Length > 11 ? chars.Substring(0, 10) : chars);
        }

        /// <summary>
        /// Port chain of a slave device.
        /// </summary>
        internal class SlavePortChain
        {
            /// <summary>
            /// The slave's ports in order; index 0 is treated as the head and the rest as child
            /// ports. Null when the slave had no ports.
            /// </summary>
            private PortNode[] _slavePorts;

            public SlavePortChain(SyvoLioSlave slave)
            {
                // Wraps the ports once at construction; later additions or removals in slave.Ports
                // do not reach the chain.
                _slavePorts = ConvertPortArray(slave.Ports.ToArray());
            }

            private static PortNode[] ConvertPortArray(SyvoLioSlavePort[] ports)
            {
                PortNode[] retVal = null;

                // Null or empty input gives null, not an empty array.
                if ((ports != null) && (ports.Length > 0))
                {
                    retVal = new PortNode[ports.Length];
                    for (int i = 0; i < ports.Length; i++)
                    {
                        retVal[i] = new PortNode(ports[i]);
                    }
                }

                return retVal;
            }

            /// <summary>Add communication ports.</summary>
            /// <param name="ports">The ports.</param>
            public void AppendPorts(SyvoLioSlave.SlavePort[] ports)
            {
                // A chain without ports ignores the call.
                if(_slavePorts == null || _slavePorts.Length < 1)
                    return;

                // Keeps only the existing first port and replaces every other port with the given
                // ones; e.g. chain [P0, P1, P2] with new [Q1] becomes [P0, Q1].
                PortNode[] newPorts = ConvertPortArray(ports);
                List<PortNode> temp = new List<PortNode>();
                temp.Add(_slavePorts[0]);
                if (newPorts != null)
                    temp.AddRange(newPorts);
                _slavePorts = temp.ToArray();
            }

            public IPortInfo[] GetPorts()
            {
                // Returns the internal array itself, which may be null.
                return _slavePorts;
            }

            public IPortInfo GetFirstPort()
            {
                return _slavePorts == null || _slavePorts.Length ==0? null : _slavePorts[0];
            }

            /// <summary>
            /// All ports after the first, in order; null when there are fewer than two.
            /// </summary>
            public IPortInfo[] GetChildPorts()
            {
                if (_slavePorts == null || _slavePorts.Length <= 1)
                    return null;

                IPortInfo[] connectors = new IPortInfo[_slavePorts.Length -1];
                for (int i = 1; i < _slavePorts.Length; i++)
                {
                    connectors[i - 1] = _slavePorts[i];
                }
                return connectors;
            }

            /// <summary>
            /// Exposes the vendor id and name of a slave port connector to ArePortChainsEqual.
            /// </summary>
            public class ConnectorNode : IConnectorInfo
            {
                private SyvoLioSlave.SlavePort.Connector _connector;

                public ConnectorNode(SyvoLioSlave.SlavePort.Connector connector)
                {
                    this._connector = connector;
                }

                public UInt32 GetVendorId()
                {
                    return _connector.VendorId;
                }

                public String GetName()
                {
                    return _connector.Name;
                }
            }

            public class PortNode : IPortInfo
            {
                private SyvoLioSlave.SlavePort _port;
                private ConnectorNode[] _connectors;
                /// <summary>
                /// Connectors are wrapped once here; a port without connectors leaves _connectors
                /// null, and GetConnectors returns it as is.
                /// </summary>
                public PortNode(SyvoLioSlave.SlavePort port)
                {
                    this._port = port;
                    if (port.Connectors != null && port.Connectors.Length > 0)
                    {
                        this._connectors = new ConnectorNode[port.Connectors.Length];
                        for (int i = 0; i < port.Connectors.Length; i++)
                        {
                            _connectors[i] = new ConnectorNode(port.Connectors[i]);
                        }
                    }
                }

                /// <summary>Returns a copy of string</summary>
                public override string ToString()
                {
                    // Connector names are joined with "; " and wrapped in braces, e.g. {A; B};
                    // without connectors this part is empty, and only the port name and type fill
                    // the format.
                    string info = string.Empty;
                    if (_connectors != null)
                    {
                        foreach (var connector in _connectors)
                        {
                            if (info.Length > 0)
                                info += "; ";
                            info += connector.GetName();
                        }
                        info = '{' + info + '}';
                    }
                    return string.Format(CommonStrings.EcEsiManager_SlvInfoFormat, _port.Name, _port.Type, info);
                }

                public SyvoLioSlavePortType GetPortType()
                {
                    return this._port.Type;
                }

                public IConnectorInfo[] GetConnectors()
                {
                    return this._connectors;
                }
            }
        }

        /// <summary>
        /// Used to return found slave devices (vendors)
        /// </summary>
        public class Vendor
        {
            private readonly EcEsiManager _ecEsiManager;
            /// <summary> Slave device vendor ID </summary>
            public UInt32 Id { get; set; }
            /// <summary> Slave device vendor name </summary>
            public String Name { get; set; }
            /// <summary> Image id refers to an binary image </summary>
            public Int32 ImageId { get; set; }

            /// <summary>
            /// Kept after the first non-null lookup; a null result (no cache or an unknown image)
            /// is looked up again on the next access.
            /// </summary>
            private byte[] _imageData;
            /// <summary> Binary symbol image</summary>
            public byte[] ImageData
            {
                get { return _imageData ?? (_imageData = _ecEsiManager.GetImageData(ImageId)); }
            }

            /// <summary>
            /// Internal, so only the manager creates vendors, binding each one to itself for image
            /// lookups.
            /// </summary>
            internal Vendor(EcEsiManager ecEsiManager)
            {
                this._ecEsiManager = ecEsiManager;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        ///<summary>
        /// Esi File Description
        ///</summary>
        public class EsiFile
        {
            ///<summary>
            /// Esi File Id
            ///</summary>
            public Int32 Id { get; set; }

            /// <summary>
            /// Esi File Description
            /// </summary>
            public string Path { get; set; }

            ///<summary>
            /// Esi File Name
            ///</summary>
            public string FileName { get; set; }

            ///<summary>
            /// Esi File Version
            ///</summary>
            public Int32? Version { get; set; }

            /// <summary>
            /// Shows the display name that ToFile derived from the path.
            /// </summary>
            public override string ToString()
            {
                return FileName;
            }
        }

        /// <summary>
        /// Used to return device information for device search
        /// </summary>
        public class Device
        {
            /// <summary>
            /// The manager that created the device; the lazy properties below query it, so they use
            /// its cache and LcId at the time of first access, not at creation.
            /// </summary>
            private readonly EcEsiManager _ecEsiManager;
            /// <summary>
            /// Lazy caches for File, Vendor, ImageData and Group; each stays null, and is queried
            /// again, for as long as its lookup returns null.
            /// </summary>
            private EsiFile _file;
            private Vendor _vendor;
            private byte[] _imageData;
            private DeviceGroup _group;

            /// <summary> Device ID </summary>
            public Int32 Id { get; set; }
            /// <summary> File ID </summary>
            public Int32 FileId { get; set; }
            /// <summary> Device name </summary>
            public String Name { get; set; }
            /// <summary> Description at one device. Description of an device is a multi-language option inside ESI.</summary>
            public String Description { get; set; }
            /// <summary> Vendor ID </summary>
            public UInt32 VendorId { get; set; }
            /// <summary> Product code </summary>
            public UInt32 ProductCode { get; set; }
            /// <summary> Revision number </summary>
            public UInt32 RevisionNo { get; set; }
            /// <summary> Image ID </summary>
            public Int32 ImageId { get; set; }
            /// <summary> List of physics supported from device like &quot;EBB&quot; for EtherCAT slaves, to describe names and colors of node. </summary>
            public String Physics { get; set; }
            /// <summary> Aggregate physics</summary>
            public String AggregatePhysics { get; set; }
            /// <summary> Group Id</summary>
            public String GroupId { get; set; }
            /// <summary> Url link which refers to the device type specific information page of vendor. </summary>
            public String Url { get; set; }
            /// <summary> Is the sci device</summary>
            public Boolean IsSci { get; set; }

            /// <summary> File </summary>
            public EsiFile File { get { return _file ?? (_file = _ecEsiManager.GetFileById(FileId)); } }
            /// <summary> Vendor </summary>
            public Vendor Vendor { get { return _vendor ?? (_vendor = _ecEsiManager.GetVendorById(VendorId)); } }
            /// <summary> Binary symbol image</summary>
            public byte[] ImageData { get { return _imageData ?? (_imageData = _ecEsiManager.GetImageData(ImageId)); } }

            /// <summary> Group </summary>
            public DeviceGroup Group { get { return _group ?? (_group = _ecEsiManager.GetDeviceGroupByVendorIdAndGroupId(VendorId, GroupId)); } }

            /// <summary>
            /// Internal, so only the manager creates devices, through ToDevice.
            /// </summary>
            internal Device(EcEsiManager ecEsiManager)
            {
                this._ecEsiManager = ecEsiManager;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Used to return device group information inside a vendor for device search
        /// </summary>
        public class DeviceGroup
        {
            /// <summary>
            /// The manager used for the lazy image lookup below.
            /// </summary>
            private readonly EcEsiManager _ecEsiManager;
            /// <summary> Group ID </summary>
            public String Id { get; set; }
            /// <summary> ParentGroup ID </summary>
            public String ParentId { get; set; }
            /// <summary> Group name </summary>
            public String Name { get; set; }
            /// <summary> Image ID </summary>
            public Int32 ImageId { get; set; }

            /// <summary>
            /// Kept after the first non-null lookup, as in Vendor and Device.
            /// </summary>
            private byte[] _imageData;
            /// <summary> Binary symbol image</summary>
            public byte[] ImageData
            {
                get { return _imageData ?? (_imageData = _ecEsiManager.GetImageData(ImageId)); }
            }

            internal DeviceGroup(EcEsiManager ecEsiManager)
            {
                this._ecEsiManager = ecEsiManager;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Add Esi Result
        /// </summary>
        public class AddEsiResult
        {
            /// <summary>Esi Result File Descripion</summary>
            public class File
            {
                /// <summary>
                /// The name as passed to the AddEsiResult constructor; Add matches files on it
                /// exactly.
                /// </summary>
                public String Name { get; set; }

                /// <summary>
                /// Findings for this file, in the order Add recorded them, with duplicates skipped.
                /// </summary>
                public List<Entry> Enties { get; set; }

                public File()
                {
                    Enties = new List<Entry>();
                }
            }
            /// <summary>add esi result types</summary>
            public enum EType
            {
                /// <summary>Not found esi file</summary>
                ENotFound = 0,
                /// <summary>Not found reference</summary>
                ERefNotFound = 1,
                /// <summary>invalid esi file</summary>
                EInvalid = 2,
                /// <summary>Duplicate device</summary>
                EDuplicateDevice = 3,
                /// <summary>invalid reference</summary>
                ERefInvalid = 4
            };

            /// <summary>Entry of esi result entry.</summary>
            public class Entry
            {
                public EType Type { get; set; }

                /// <summary>
                /// Arguments whose meaning depends on Type: EInvalid holds line, position and
                /// message, ERefNotFound holds the reference, and ENotFound holds none.
                /// </summary>
                public Object[] ArgList { get; set; }
            }

            public List<File> Files { get; set; }

            /// <summary>
            /// One File per name, in the given order; duplicate names create duplicate entries, and
            /// Add fills only the first of them.
            /// </summary>
            public AddEsiResult(IEnumerable<string> files)
            {
                Files = new List<File>();
                foreach (var file in files)
                {
                    Files.Add(new File() { Name = file});
                }
            }

            /// <summary>
            /// Names not among the files are ignored without notice. An entry equal to an existing
            /// one is skipped: same type, and either both argument lists are null or both have
            /// equal length with equal ToString texts; e.g. adding ERefNotFound with {"m.xml"}
            /// twice keeps one entry.
            /// </summary>
            public void Add(string fileName, EType type, Object[] argList)
            {
                foreach (var file in Files)
                {
                    if (file.Name.Equals(fileName))
                    {
                        foreach (var e in file.Enties)
                        {
                            if (e.Type == type)
                            {
                                if (e.ArgList == null && argList == null)
                                    return;
                                else if (e.ArgList != null && argList != null && e.ArgList.Length == argList.Length)
                                {
                                    // Elements are compared position by position through ToString,
                                    // so 5 and "5" count as equal.
                                    var notEqual = e.ArgList.Where<object>((o, i) => !o.ToString().Equals(argList[i].ToString()));
                                    if (!notEqual.Any())
                                        return;
                                }
                            }
                        }
                        file.Enties.Add(new Entry() { Type = type, ArgList = argList});
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Handler that AddEsiWithReferences passes to BuildCache; it maps each rebuild event to
        /// the added file with the same bare file name, ignoring directories, and records it in the
        /// shared AddEsiResult.
        /// </summary>
        private class EsiReferenceReporter : EcEsiManagerEsiReferenceHandler
        {
            readonly EcEsiManager _ecEsiManager;
            readonly string[] _filesAdded;
            readonly AddEsiResult _addEsiResult;
            public EsiReferenceReporter(EcEsiManager ecEsiManager, string[] filesAdded, AddEsiResult addEsiResult)
            {
                this._ecEsiManager = ecEsiManager;
                this._filesAdded = filesAdded;
                this._addEsiResult = addEsiResult;
            }
            public override void OnEsiReferenceFound(string esiFile, string reference)
            {
                foreach (string file in _filesAdded)
                {
                    // Bare names are the part after the last separator, or the whole string if
                    // there is none, compared case-sensitively; the first added file with that
                    // name receives the event.
                    var ar = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    var er = esiFile.Substring(esiFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (ar.Equals(er))
                    {
                        // The reference is registered for the added file; if registration fails,
                        // the reference is recorded as not found.
                        if (!_ecEsiManager.AddEsiReference(file, reference))
                        {
                            _addEsiResult.Add(file, AddEsiResult.EType.ERefNotFound, new object[] { reference });
                        }
                        break;
                    }
                }
            }

            public override void OnInvalidEsiFound(string esiFile, int lineNr, int pos, string errMsg)
            {
                foreach (string file in _filesAdded)
                {
                    var ar = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    var er = esiFile.Substring(esiFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (ar.Equals(er))
                    {
                        // Stores line, position and message in that order, matching the Entry
                        // argument layout for EInvalid.
                        _addEsiResult.Add(file, AddEsiResult.EType.EInvalid, new object[] { lineNr, pos, errMsg });
                        break;
                    }
                }
            }

            /// <summary>
            /// A duplicate is charged to an added file that matches either side, and the stored
            /// arguments name the other file, so the record says which file collides with the added
            /// one. Each added file is checked against both sides before the next one is tried.
            /// </summary>
            public override void OnDuplicateDeviceFound(string esifile, string otherFile, uint vendorId, uint productCode, uint revisionNo, string fileName, string newFileName)
            {
                foreach (string file in _filesAdded)
                {
                    var ar = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    var er = esifile.Substring(esifile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (ar.Equals(er))
                    {
                        _addEsiResult.Add(file, AddEsiResult.EType.EDuplicateDevice, new object[] { vendorId, productCode, revisionNo, otherFile, fileName, newFileName });
                        break;
                    }
                    var fr = otherFile.Substring(otherFile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (ar.Equals(fr))
                    {
                        _addEsiResult.Add(file, AddEsiResult.EType.EDuplicateDevice, new object[] { vendorId, productCode, revisionNo, esifile, fileName, newFileName });
                        break;
                    }
                }
            }

            public override void OnInvalidDeviceFound(string esifile, uint vendorId, uint productCode, uint revisionNo, string info, string fileName)
            {
                foreach (string file in _filesAdded)
                {
                    var ar = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    var er = esifile.Substring(esifile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (ar.Equals(er))
                    {
                        // Not stored in the result; reported to the engine as a warning that uses
                        // the bare ESI file name.
                        _ecEsiManager._eniEngine.Notify(SolreDorCode.EWrnDuplicateEsiDeviceInEsiFound, Path.GetFileName(esifile), vendorId, productCode, revisionNo, info, fileName);
                        break;
                    }
                }
            }

            public override void OnInvalidEsiReferenceFound(string esifile, string referenceFileName, int lineNr, int pos, string errMsg)
            {
                foreach (string file in _filesAdded)
                {
                    var ar = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    var er = esifile.Substring(esifile.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (ar.Equals(er))
                    {
                        // Stores the reference name, line, position and message for ERefInvalid.
                        _addEsiResult.Add(file, AddEsiResult.EType.ERefInvalid, new object[] { referenceFileName, lineNr, pos, errMsg });
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Minimal connector view used by ArePortChainsEqual and implemented by ConnectorNode.
        /// </summary>
        internal interface IConnectorInfo
        {
            uint GetVendorId();
            string GetName();
        }

        /// <summary>
        /// Port view of a type and its connectors; GetConnectors may return null.
        /// </summary>
        internal interface IPortInfo
        {
            SyvoLioSlavePortType GetPortType();
            IConnectorInfo[] GetConnectors();
        }
    }
}
