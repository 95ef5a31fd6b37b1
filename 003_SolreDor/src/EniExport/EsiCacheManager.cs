/*
 * Keeps a single in-memory cache of device descriptions read from ESI files, backed by a typed
 * data set that is saved to and reloaded from a cache stream supplied by the global I/O manager.
 * LoadCachedEsiFiles reads that stream and falls back to RefreshCache when the stream is missing,
 * unreadable or has the wrong version entry. RefreshCache rebuilds the data set by parsing every
 * file in the ESI set through LoadEsiFile and AddEsiFileToCache, writes it back, and clears other
 * caches. After each load or rebuild, the DeviceKeys set is regenerated from the device and
 * hide-type tables. FindDevice and FindDeviceById answer lookups against whichever data set
 * CacheDb currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using DraneZa.Logger;
using App.Strings;
using SolreDor;

using SolreDor.Xml.Esi;

namespace EniExport
{
    /// <summary>
    /// Singleton: the constructor is private, so Instance() is the only way to get an object, and
    /// the many Instance().CacheDb calls inside the class reach this same object.
    /// </summary>
    internal class EsiCacheManager
    {
        #region Variables
        public const         uint                   InvalidId                              = 0xFFFFffff;
        #endregion

        #region Singleton
        /// <summary>
        /// Created lazily on the first call to Instance() and kept for the life of the process.
        /// </summary>
        private static EsiCacheManager m_Instance;
        #endregion

        #region Properties
        /// <summary>
        /// Replaced by a fresh data set on each reload and refresh, so code that keeps a reference
        /// to an earlier CacheDb will see the old data.
        /// </summary>
        public EcEsiCacheDb CacheDb { get; private set; }

        /// <summary>
        /// A hash set with all the device configurations that exist in the slave information directory.
        /// </summary>
        public HashSet<DeviceKey> DeviceKeys { get; private set; }
        #endregion

        #region Constants
        public  const string UnknownGroupName                  = "[Unknown Group]";
        public  const string DefaultLanguageId                 = "13";
        #endregion

        #region Singleton
        public static EsiCacheManager Instance()
        {
            return m_Instance ?? (m_Instance = new EsiCacheManager());
        }
        #endregion

        /// <summary>
        /// Every stream this class opens or releases goes through this shared global manager rather
        /// than an instance of its own.
        /// </summary>
        public ISyvoLioFileIo IoManager
        {
            get
            {
                return SyvoLioFile.GlobalIoManager;
            }
        }

        #region Inner Class DeviceKey
        /// <summary>
        /// Simple helper class that represents a device by its vendor id, product code and revision no.
        /// </summary>
        public class DeviceKey
        {            
            #region Properties
            /// <summary>
            /// The three fields together form the key; Equals and GetHashCode both use all three,
            /// so two keys with the same vendor, product code and revision count as one entry in a
            /// HashSet.
            /// </summary>
            private readonly uint m_VendorId;
            private readonly uint m_ProductCode;
            private readonly uint m_RevisionNo;
            #endregion

            #region Constructor

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="vendorId">The vendor id of the device.</param>
            /// <param name="productCode">The product code of the device.</param>
            /// <param name="revisionNo">The revision no of the device.</param>
            public DeviceKey(uint vendorId, uint productCode, uint revisionNo)
            {
                m_VendorId = vendorId;
                m_ProductCode = productCode;
                m_RevisionNo = revisionNo;
            }
            #endregion

            #region Methods
            /// <summary>
            /// The direct cast means the null check only covers a null argument; when all three ids
            /// match, the keys are equal.
            /// </summary>
            public override bool Equals(object anObject)
            {
                DeviceKey deviceKey = (DeviceKey)anObject;

                return deviceKey != null &&
                    deviceKey.m_VendorId == m_VendorId &&
                    deviceKey.m_ProductCode == m_ProductCode &&
                    deviceKey.m_RevisionNo == m_RevisionNo;
            }

            /// <summary>
            /// Mixes the three field hashes in a fixed order with a seed and a multiplier; the
            /// products overflow and wrap in C#'s default unchecked context, so keys that differ
            /// only in field order usually hash differently.
            /// </summary>
            public override int GetHashCode()
            {
                var hashCode = 1374496523;
                hashCode = hashCode * -1521134295 + m_VendorId.GetHashCode();
                hashCode = hashCode * -1521134295 + m_ProductCode.GetHashCode();
                hashCode = hashCode * -1521134295 + m_RevisionNo.GetHashCode();
                return hashCode;
            }

            #endregion
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Starts with an empty data set and key set, so lookups before any load return nothing
        /// instead of failing.
        /// </summary>
        private EsiCacheManager()
        {
            CacheDb    = new EcEsiCacheDb();
            DeviceKeys = new HashSet<DeviceKey>();
        }
        #endregion
        
        #region Loading of Esi Files

        #region Cache reader and writer
        private Stream GetEsiCacheReader()
        {
            return IoManager.GetReadEsiCacheStream();    
        }
        #endregion

        #region Support Functions
        /// <summary>
        /// Returns the best matching reference row if such exists.<br/>
        /// </summary>
        /// <param name="referenceName">Reference name to look for.</param>
        /// <param name="fileId">If set to "-1" any reference found with the correct name will be returned.
        ///  If set to a valid fileId only references belonging to this file will be returned. Defaults to "-1".</param>
        /// <returns>Returns the best matching reference row if found, else null.</returns>
        private EcEsiCacheDb.ReferenceRow GetReferenceRow(String referenceName, int fileId = -1)
        {
            // Matches names without regard to case and returns the first row in table order; with
            // fileId -1 a row from any file can match.
            return Instance().CacheDb.Reference.Cast<EcEsiCacheDb.ReferenceRow>().
                Where(r => (fileId == -1 || r.FileId == fileId) && r.ReferenceName.Equals(referenceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Merges one parsed ESI file into CacheDb: the file row, its references, the vendor, its
        /// groups, then each device with its hide-type and sub-device rows. Files that fail to
        /// parse or have no devices add nothing.
        /// </summary>
        private void AddEsiFileToCache(SolreDorApp eniEngine, string esiFileName, string languageTag, 
            EcEsiManagerEsiReferenceHandler esiReferenceHandler, bool checkFileExists = false)
        {
            // The filter passed here decides which devices the parser keeps; its false argument is
            // passed through unchanged.
            var file = LoadEsiFile(eniEngine, esiFileName, languageTag, esiReferenceHandler, checkFileExists, null, new EcEsiFile.DefaultDeviceFilter(false));

            if (file == null || file.EsiFile == null || file.EsiFile.Devices.Count == 0)
                return;

            // Rooted paths are reduced to the bare file name so the same file is keyed identically
            // however it was addressed.
            String fileName = Path.IsPathRooted(esiFileName) ? Path.GetFileName(esiFileName) : esiFileName;

            // File rows are matched by name without regard to case, so reloading a file reuses its
            // existing row and FileId.
            EcEsiCacheDb.FileRow fileRow = Instance().CacheDb.File.Cast<EcEsiCacheDb.FileRow>().Where(r => r.FileName.Equals(fileName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

            if (fileRow == null)
            {
                fileRow          = CacheDb.NewFileRow();
                fileRow.FileName = fileName;
                // A version of zero or less leaves FileVersion unset, which the comparison further
                // down treats as 0.
                if (file.EsiFile.Vendor.FileVersion > 0)
                    fileRow.FileVersion = file.EsiFile.Vendor.FileVersion;
                CacheDb.AddFileRow(fileRow);
            }

            // A reference is added once per file; the same name under another file gets its own
            // row.
            foreach (string reference in file.EsiFile.References)
                if (GetReferenceRow(reference, fileRow.FileId) == null)
                    CacheDb.AddReferenceRow(fileRow.FileId, reference);

            // A vendor row is created once per vendor id; later files from the same vendor only
            // fill in a missing image (ImageId of 0 or less).
            if (!CacheDb.ContainsVendor(file.EsiFile.Vendor.Id))
            {
                EcEsiCacheDb.VendorRow vendorRow = CacheDb.NewVendorRow();
                vendorRow.VendorId   = file.EsiFile.Vendor.Id;
                vendorRow.VendorName = EcEsiFile.ToNameTypes(file.EsiFile.Vendor.Name);
                vendorRow.ImageId    = CacheDb.AddImageRow(file.EsiFile.Vendor.ImageData);
                CacheDb.AddVendorRow(vendorRow);
            }
            else
            {
                EcEsiCacheDb.VendorRow vendorRow = CacheDb.FindByVendorId(file.EsiFile.Vendor.Id);
                if (vendorRow.ImageId <= 0)
                    vendorRow.ImageId = CacheDb.AddImageRow(file.EsiFile.Vendor.ImageData);
            }

            // Groups are keyed by group id together with vendor id, so equal group ids from
            // different vendors stay separate.
            foreach (EcEsiCacheFile.Group group in file.EsiFile.Groups)
            {
                if (!CacheDb.ContainsGroup(group.Id, file.EsiFile.Vendor.Id))
                {
                    EcEsiCacheDb.GroupRow groupRow = CacheDb.NewGroupRow();
                    groupRow.GroupId = group.Id;
                    groupRow.ParentGroupId = group.ParentId;
                    groupRow.VendorId = file.EsiFile.Vendor.Id;
                    groupRow.Description = EcEsiFile.ToNameTypes(group.Description);
                    groupRow.ImageId = CacheDb.AddImageRow(group.ImageData);
                    CacheDb.AddGroupRow(groupRow);
                }
                else
                {
                    EcEsiCacheDb.GroupRow groupRow = CacheDb.FindByGroupIdVendorId(group.Id, file.EsiFile.Vendor.Id);
                    if (groupRow.ImageId <= 0)
                        groupRow.ImageId = CacheDb.AddImageRow(group.ImageData);
                }
            }

            // Holds the formatted id string of each device already reported as repeated inside
            // this file, so each one is reported only once.
            List<string> invalidDevices = new List<string>();

            foreach (EcEsiCacheFile.Device device in file.EsiFile.Devices)
            {
                // Only non-Sci devices are checked against existing rows; Sci devices are always
                // added as new rows.
                if (device.IsSci == false)
                {
                    EcEsiCacheDb.DeviceRow deviceRow;
                    deviceRow = FindDevice(file.EsiFile.Vendor.Id, device.ProductCode, device.RevisionNo, null, StringTable.Text611());

                    if (deviceRow != null)
                    {
                        // A match from the same file name means the file lists the same
                        // vendor/product/revision twice; the later entry is reported and skipped.
                        if (fileName != null && deviceRow.FileRow.FileName != null && fileName.Equals(deviceRow.FileRow.FileName))
                        {
                            string deviceInfo = String.Format(StringTable.GetString750(), file.EsiFile.Vendor.Id, device.ProductCode, device.RevisionNo);
                            if (invalidDevices.Any(p => p.Equals(deviceInfo)))
                                continue;

                            // A supplied reference handler receives the report instead of the
                            // engine notification, and the same choice is made for the cross-file
                            // duplicate below.
                            if (esiReferenceHandler != null)
                                esiReferenceHandler.OnInvalidDeviceFound(fileName, file.EsiFile.Vendor.Id, device.ProductCode, device.RevisionNo, 
                                     device.Name, deviceRow.Name);
                            else
                                eniEngine.Notify(SolreDorCode.EWrnDuplicateEsiDeviceInEsiFound, fileName,
                                    file.EsiFile.Vendor.Id, device.ProductCode, device.RevisionNo, device.Name, deviceRow.Name);

                            invalidDevices.Add(deviceInfo);
                            continue;
                        }
                        else
                        {
                            // For a match from another file the file versions decide: for example
                            // new 3 against existing 2 removes the old row and adds this one, 2
                            // against 3 skips this device, and equal versions report a duplicate
                            // and keep the existing row.
                            Int32 newFileVersion = fileRow.FileVersion ?? 0;
                            Int32 existingFileVersion = deviceRow.FileRow.FileVersion ?? 0;
 
                            if (newFileVersion < existingFileVersion)
                                continue;
                            else if (newFileVersion > existingFileVersion)
                                CacheDb.Device.Remove(deviceRow);
                            else 
                            {
                                if (esiReferenceHandler != null)
                                    esiReferenceHandler.OnDuplicateDeviceFound(fileName, deviceRow.FileRow.FileName, file.EsiFile.Vendor.Id, device.ProductCode, 
                                        device.RevisionNo, device.Name, deviceRow.Name);
                                else
                                    eniEngine.Notify(SolreDorCode.EInfDuplicateEsiDeviceFound, fileName,
                                        deviceRow.FileRow.FileName, file.EsiFile.Vendor.Id, device.ProductCode, device.RevisionNo, device.Name, deviceRow.Name);

                                continue;
                            }
                        }
                    }
                }

                // Reached for Sci devices, for devices not yet cached, and for newer versions
                // whose old row was just removed.
                EcEsiCacheDb.DeviceRow dr = CacheDb.NewDeviceRow();
                dr.ProductCode           = device.ProductCode;
                dr.RevisionNo            = device.RevisionNo;                
                dr.Name                  = device.Name;
                dr.DeviceIdx             = device.IdxCnt;
                dr.VendorId              = file.EsiFile.Vendor.Id;
                dr.FileId                = fileRow.FileId;
                // The bin file name joins the file name, a name built from the device name,
                // product code, revision and the new row's DeviceId with a string-table separator,
                // then adds a string-table suffix.
                dr.BinFile               = fileName + StringTable.GetString186() + EcEsiManager.GenerateBinName(device.Name) + StringTable.GetString186() +
                                           device.ProductCode + StringTable.GetString186() + device.RevisionNo + StringTable.GetString186() + dr.DeviceId + StringTable.GetString751();
                dr.Physics               = device.Physics;
                dr.IsSci                 = device.IsSci;
                
                String groupId = device.GroupId;

                List<EcEsiCacheDb.SubDeviceRow> subDevices = new List<EcEsiCacheDb.SubDeviceRow>();
                List<EcEsiCacheDb.HideTypeRow> hideTypes = new List<EcEsiCacheDb.HideTypeRow>();

                foreach (var hideType in device.HideTypes)
                {
                    String productCode = hideType.ProductCode;
                    String revisionNo = hideType.RevisionNo;

                    // A hide-type entry with both codes empty is ignored; when only one is given,
                    // the other falls back to the device's own value, so a product code alone
                    // keeps the device's revision.
                    if (!String.IsNullOrEmpty(productCode) || !String.IsNullOrEmpty(revisionNo))
                    {
                        EcEsiCacheDb.HideTypeRow cnt = this.CacheDb.NewHideTypeRow();

                        cnt.DeviceId = dr.DeviceId;
                        cnt.ProductCode = String.IsNullOrEmpty(productCode) ? dr.ProductCode :
                            EcXmlUtility.ParseHexInt(productCode, null, null);
                        cnt.RevisionNo = String.IsNullOrEmpty(revisionNo) ? dr.RevisionNo :
                            EcXmlUtility.ParseHexInt(revisionNo, null, null);

                        hideTypes.Add(cnt);
                    }
                }

                // Sub-device rows are always created, but each field is parsed only when its text
                // is present and otherwise keeps the row's default.
                foreach (var subDevice in device.SubDevices)
                {
                    String productCode = subDevice.ProductCode;
                    String revisionNo = subDevice.RevisionNo;
                    String previousDevice = subDevice.PreviousDevice;
                    String previosPortNo = subDevice.PreviousPortNo;

                    EcEsiCacheDb.SubDeviceRow cnt = this.CacheDb.NewSubDeviceRow();
                    cnt.DeviceId = dr.DeviceId;
                    if (productCode != null)
                        cnt.ProductCode = EcXmlUtility.ParseHexInt(productCode, null, null);
                    if (revisionNo != null)
                        cnt.RevisionNo = EcXmlUtility.ParseHexInt(revisionNo, null, null);
                    if (previousDevice != null)
                        cnt.PreviousDevice = EcXmlUtility.ParseHexInt(previousDevice, null, null);
                    if (previosPortNo != null)
                        cnt.PreviousPortNo = EcXmlUtility.ParseHexInt(previosPortNo, null, null);
                    subDevices.Add(cnt);
                }

                // Sci devices take their description from SciName rather than Description.
                dr.Description           = device.IsSci ? EcEsiFile.ToNameTypes(device.SciName) : EcEsiFile.ToNameTypes(device.Description);
                dr.ImageId               = CacheDb.AddImageRow(device.ImageData);
                dr.Url                   = EcEsiFile.ToNameTypes(device.Url);

                // A device whose group is not in the cache for this vendor is reported and
                // attached to the fallback group created by AddUnknownDeviceGroup, so every stored
                // device gets a group row for its vendor.
                if (CacheDb.ContainsGroup(groupId, file.EsiFile.Vendor.Id))
                {
                    dr.GroupId = groupId;
                    dr.VendorId = file.EsiFile.Vendor.Id;
                }
                else
                {
                    eniEngine.Notify(SolreDorCode.EWrnEsiDeviceGroupNotFound, fileName, dr.Name, groupId);
                    AddUnknownDeviceGroup(file.EsiFile.Vendor.Id);
                    dr.GroupId = StringTable.GetString752();
                    dr.VendorId = file.EsiFile.Vendor.Id;
                }

                // The hide-type and sub-device rows were collected in lists first and are added
                // only after this device row is in the table.
                CacheDb.AddDeviceRow(dr);

                foreach (EcEsiCacheDb.SubDeviceRow subDevice in subDevices)
                {
                    CacheDb.AddSubDeviceRow(subDevice);
                }

                foreach (EcEsiCacheDb.HideTypeRow cnt in hideTypes)
                {
                    this.CacheDb.AddHideTypeRow(cnt);
                }
            }
        }

        /// <summary>
        /// Opens the named ESI file, parses one device from it, and always releases the stream; any
        /// failure is reported through the engine and yields null.
        /// </summary>
        private EcEsiDeviceData ParseDeviceData(SolreDorApp eniEngine, string esiFileName, uint deviceIndex)
        {
            Stream stream = null;
            try
            {
                stream = IoManager.GetReadEsiStream(esiFileName);
                // A missing stream is turned into an exception so it takes the same reporting path
                // as a read error.
                if (stream == null)
                    throw new FileNotFoundException();

                return ParseDeviceData(eniEngine, stream, esiFileName, deviceIndex, null);
            }
            catch(Exception ex)
            {
                eniEngine.Notify(SolreDorCode.EErrReadingEsiFileFailed, ex.Message);
            }
            finally
            {
                IoManager.ReleaseStream(stream);
            }
            return null;
        }

        internal EcEsiDeviceData ParseDeviceData(SolreDorApp eniEngine, Stream esiFileStream, String esiFileName, uint deviceIndex, SolreDor.Xml.Esi.EcEsiReferenceList references = null)
        {
            // With no schema sets registered no parsing is attempted and null is returned;
            // LoadCachedEsiFiles makes the same check.
            if (SchemaRegistry.GetInstance().GetSetCount() == 0)
                return null;

            EcEsiFile esiFile = new EcEsiFile(eniEngine);
            esiFile.EnableCache = true;
            return esiFile.ReadDeviceData(esiFileStream, esiFileName, deviceIndex, SolreDor.Xml.Esi.EcEsiReferenceList.Convert(references));
        }

        private void RegenerateDeviceConfigurationHashSet()
        {
            // Built with an inner join, so only devices that have at least one hide-type row add
            // keys, one key per hide-type row, using the device's vendor id with the hide type's
            // product code and revision.
            DeviceKeys = new HashSet<DeviceKey>(
                EsiCacheManager.Instance().CacheDb.Device.Cast<EcEsiCacheDb.DeviceRow>().
                Join(
                    EsiCacheManager.Instance().CacheDb.HideType.Cast<EcEsiCacheDb.HideTypeRow>(),
                    dr => dr.DeviceId,
                    cr => cr.DeviceId,
                    (dr, cr) => new DeviceKey(dr.VendorId, cr.ProductCode, cr.RevisionNo)));
        }

        /// <summary>
        /// Try to load the device information from the cached ESI files.
        /// </summary>
        /// <returns>True if the document was loaded or rebuilt. False if the cache is missing or invalid
        /// and failIfCacheInvalid is set.</returns>
        public bool LoadCachedEsiFiles(SolreDorApp eniEngine, String languageTag = "1033", 
            bool failIfCacheInvalid = false, bool checkFileExists = false)
        {
            // With no schema sets registered nothing is loaded and the call still reports success.
            if (SchemaRegistry.GetInstance().GetSetCount() == 0)
                return true;

            Stream cacheStream = null;
            try
            {
                cacheStream = GetEsiCacheReader();

                // Without a cache stream the cache is rebuilt from the ESI files, unless the
                // caller asked for failure instead.
                if (cacheStream == null)
                {
                    if (failIfCacheInvalid)
                        return false;

                    RefreshCache(eniEngine, languageTag, null, checkFileExists);
                }
                else
                {
                    // The old data set is replaced before reading so rows from an earlier load are
                    // not merged with the file's contents.
                    CacheDb = new EcEsiCacheDb();

                    Boolean loadedOk = false;
                    try
                    {
                        CacheDb.ReadXml(cacheStream);

                        // The stored version entry is looked up by a string-table key and compared
                        // with the version that RefreshCache writes under that same key.
                        String cacheVersion =
                                Instance().CacheDb.General.Cast<EcEsiCacheDb.GeneralRow>().
                                 Where(r => r.Key.Equals(StringTable.GetString758())).
                                 Select(r => r.Value).FirstOrDefault();

                        // Despite its name, loadedOk becomes true when the cache must be rebuilt:
                        // the version entry is missing or different, or reading threw.
                        if (cacheVersion == null || !cacheVersion.Equals(StringTable.GetString753()))
                        {
                            loadedOk = true;
                        }
                    }
                    catch (Exception)
                    {
                        loadedOk = true;
                    }

                    // On a rebuild the read stream is closed first and then also handed to
                    // ReleaseStream in the finally block.
                    if (loadedOk)
                    {
                        if (failIfCacheInvalid)
                            return false;

                        cacheStream.Close();
                        RefreshCache(eniEngine, languageTag, null, checkFileExists);
                    }
                }

                // Also runs after a rebuild, even though RefreshCache regenerates the keys itself
                // on its full path.
                RegenerateDeviceConfigurationHashSet();
            }
            catch (Exception ex)
            {
                // Errors while reading or rebuilding are only reported; the method still returns
                // true.
                eniEngine.Notify(SolreDorCode.EErrLoadingEsiFileCacheFailed, ex.Message);
            }
            finally
            {
                IoManager.ReleaseStream(cacheStream);
            }

            return true;
        }

        private void AddUnknownDeviceGroup(uint vendorId)
        {
            // Creates the fallback group once per vendor, using the same string-table value as the
            // group id and as its description text in language 1033.
            if (!CacheDb.ContainsGroup(StringTable.GetString752(), vendorId))
            {
                EcEsiCacheDb.GroupRow groupRow = CacheDb.NewGroupRow();
                groupRow.GroupId = StringTable.GetString752();
                groupRow.VendorId = vendorId;
                groupRow.Description = EcEsiFile.ToNameTypes(new EcEsiText(StringTable.GetString752(), 1033));
                CacheDb.AddGroupRow(groupRow);
            }
        }

        public EcEsiFile LoadEsiFile(SolreDorApp eniEngine, String esiFileName, 
            String languageTag = "1033", EcEsiManagerEsiReferenceHandler esiReferenceHandler = null, bool checkFileExists = false, 
            SolreDor.Xml.Esi.EcEsiReferenceList esiInfoReferences = null, EcEsiFile.IDeviceFilter esiDeviceFilter = null)
        {
            // InternalError.Assert returns true when the condition fails, so a null language tag
            // ends the call with null.
            if (InternalError.Assert(languageTag != null, StringTable.GetString754()))
                return null;

            // A missing file gives null without any notification, which AddEsiFileToCache treats
            // as nothing to add.
            Stream esiStream = IoManager.GetReadEsiStream(esiFileName);

            if (esiStream == null)
                return null;

             EcEsiFile file = ParseEsiFile(eniEngine, esiStream, esiFileName, languageTag, esiReferenceHandler, checkFileExists, esiInfoReferences, esiDeviceFilter);

             // ParseEsiFile catches its own exceptions, so the stream is released on both success
             // and failure.
             IoManager.ReleaseStream(esiStream);

             return file;
        }

        /// <summary>
        /// Parses an ESI stream into an EcEsiFile, either without schema checks or by trying the
        /// registered base schema sets in order; a parse exception is logged and reported, and null
        /// is returned.
        /// </summary>
        public EcEsiFile ParseEsiFile(SolreDorApp eniEngine, Stream esiFileStream, String esiFileName, 
            String languageTag = "1033", EcEsiManagerEsiReferenceHandler esiReferenceHandler = null, bool checkFileExists = false, 
            SolreDor.Xml.Esi.EcEsiReferenceList esiInfoReferences = null, EcEsiFile.IDeviceFilter esiDeviceFilter = null)
        {
            if (InternalError.Assert(languageTag != null, StringTable.GetString754()))
                return null;

            try
            {
                EcEsiFile esiFile = new EcEsiFile(eniEngine);
                esiFile.LanguageTag = languageTag;
                esiFile.EnableCache = true;
                esiFile.ReferenceHandler = esiReferenceHandler;
                esiFile.InfoReferences = SolreDor.Xml.Esi.EcEsiReferenceList.Convert(esiInfoReferences);

                // With checkFileExists set, the file is parsed once with no schema set and the
                // result is returned directly.
                if (checkFileExists)
                {
                    bool isValid;
                    esiFile.ParseSchemaSet(null, esiFileStream, esiFileName, esiDeviceFilter, true, out isValid);
                    return esiFile;
                }
                else
                {
                    XmlSchemaSet[] xmlSchemaSets = SchemaRegistry.GetInstance().GetSchemaSets(SchemaRegistry.SchemaKind.Base);
                    foreach (XmlSchemaSet esiSchemaSet in xmlSchemaSets)
                    {
                        bool validFile;
                        // Each base schema set is tried in registry order, and the final set is
                        // flagged to the parser as the last one.
                        esiFile.ParseSchemaSet(esiSchemaSet, esiFileStream, esiFileName, esiDeviceFilter, esiSchemaSet == xmlSchemaSets[xmlSchemaSets.Length - 1], out validFile);

                        // The loop stops at the first set for which the parser reports the file as
                        // not valid; the file object is returned in both cases.
                        if (!validFile)
                            break;
                    }
                    return esiFile;
                }
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogException("Parsing Esi File: " + esiFileName + " failed with exception: ", ex);
                eniEngine.Notify(SolreDorCode.EWrnParsingEsiFileFailed, esiFileName, StringTable.GetString58());
            }

            return null;
        }

        /// <summary>
        /// Builds one combined hash over the assembly version, the language tag and a hash of each
        /// ESI file's full contents, so a change to any file, the language or the program version
        /// changes the result.
        /// </summary>
        private String GenerateSha256ForEsiFile(String languageTag = "1033")
        {
            HashSet<string> esiFiles = IoManager.GetEsiSet();

            // A missing ESI set or an unreadable file returns a fixed string-table value instead
            // of a hash.
            if (esiFiles == null)
            {
                return StringTable.GetString58();
            }

            string allHash =
                    SolreDorDefaults.AssemblyVersionString + StringTable.GetString64() +
                    languageTag + StringTable.GetString64();

            foreach (string esiFile in esiFiles)
            {
                Stream stream = IoManager.GetReadEsiStream(esiFile);
                if (stream == null)
                {
                    return StringTable.GetString58();
                }

                // Each file is copied fully into memory before hashing, so memory use grows with
                // the largest file.
                MemoryStream memoryStream = new MemoryStream();
                EcXmlUtility.CopyStream(stream, memoryStream);
                IoManager.ReleaseStream(stream);

                byte[] hash = EcHash.Compute(memoryStream.ToArray());

                // Per-file hashes are turned into strings and joined with a separator, and the
                // whole string is hashed once more at the end.
                allHash += EcTypeConverter.ConvertByteArrayToString(hash);
                allHash += StringTable.GetString64();
            }

            return EcHash.Compute(allHash);
        }

        /// <summary>
        /// Compares a freshly computed hash with the one stored in CacheDb: true when they differ,
        /// false when equal, and null when either side is not available.
        /// </summary>
        public bool? IsCacheStale(String languageTag = "1033")
        {
            string newSomething = GenerateSha256ForEsiFile(languageTag);

            // An empty computed hash means no comparison can be made.
            if (newSomething.Length == 0)
                return null;

            String existingHash =
                 Instance().CacheDb.General.Cast<EcEsiCacheDb.GeneralRow>().
                 Where(r => r.Key.Equals(StringTable.GetString759())).
                 Select(r => r.Value).FirstOrDefault();

            // A cache without a stored hash entry cannot be judged, so the answer is null rather
            // than stale.
            if (existingHash == null)
                return null;

            return !existingHash.Equals(newSomething);
        }

        /// <summary>
        /// Rebuilds CacheDb from every file in the ESI set, clears dependent caches, writes the new
        /// cache stream, deletes the bin folder and regenerates DeviceKeys.
        /// </summary>
        public void RefreshCache(SolreDorApp eniEngine, string languageTag, 
            EcEsiManagerEsiReferenceHandler esiReferenceHandler = null, bool checkFileExists = false)
        {
            if (InternalError.Assert(languageTag != null, StringTable.GetString757()))
                return;
            // The version and hash entries are written first, so even an early return leaves them
            // in the new data set.
            CacheDb = new EcEsiCacheDb();

            CacheDb.AddGeneralRow(StringTable.GetString758(), StringTable.GetString753());
            CacheDb.AddGeneralRow(StringTable.GetString759(), GenerateSha256ForEsiFile(languageTag));

            HashSet<string> esiFiles = IoManager.GetEsiSet();

            // When the ESI set cannot be read the method stops here, leaving a data set with only
            // the general entries and DeviceKeys unchanged.
            if (esiFiles == null)
            {
                eniEngine.Notify(SolreDorCode.EErrReadingEsiDirectoryFailed);
                return;
            }

            using (var progressBar = EcProgressBar.Create(esiFiles.Count))
            {
                foreach (string esiFile in esiFiles)
                {
                    // Files that fail this ESI-set check are skipped and do not advance the
                    // progress bar.
                    if (EcEsiManager.IsEsiFileFromEsiSet(esiFile, true))
                    {
                        try
                        {
                            // A failure in one file is logged and reported, and the loop goes on
                            // with the next file.
                            AddEsiFileToCache(eniEngine, esiFile, languageTag, esiReferenceHandler, checkFileExists);
                        }
                        catch (Exception exc)
                        {
                            LogManager.GlobalLogger.LogException("Parsing Esi File: " + esiFile + " failed with exception: ", exc);
                            eniEngine.Notify(SolreDorCode.EWrnParsingEsiFileFailed, esiFile, StringTable.GetString58());
                        }
                        // When Update returns false the rebuild ends at once: the in-memory data
                        // set stays partly filled, the other caches are not cleared, nothing is
                        // written and DeviceKeys is not regenerated.
                        if (!progressBar.Update())
                            return;
                    }
                }
            }

            // Runs only after all files have been merged, before the other caches are cleared and
            // the result is written.
            new PhysicsAggregator().AssignAggregatePhysics();
            EcEsiFile.ResetCaches();
            SyvoLioSlave.EsiFileCache.ClearCache();
            EcEsiInfoProfile.ClearCache();
            TwinCatCompatibility.CacheRegistry.ClearCache();

            // Without a write stream the rebuilt data stays in memory only, and the bin folder and
            // DeviceKeys are left as they were.
            Stream cacheStream = IoManager.GetWriteEsiCacheStream();

            if (cacheStream == null)
                return;

            CacheDb.WriteXml(cacheStream);
            IoManager.ReleaseStream(cacheStream);

            IoManager.DeleteEtherCatBinFolder();

            RegenerateDeviceConfigurationHashSet();
        }

        #endregion

        /// <summary>
        /// Public entry for reading one device; errors come back as null after an engine
        /// notification.
        /// </summary>
        public EcEsiDeviceData ReadDeviceData(SolreDorApp eniEngine, String esiFileName, uint deviceIndex)
        {
            return ParseDeviceData(eniEngine, esiFileName, deviceIndex);
        }
        #endregion

        #region Accessor methods
        /// <summary>
        /// Looks a device up in the current CacheDb by vendor id, product code and revision,
        /// passing the special device type and language through to the data set.
        /// </summary>
        public EcEsiCacheDb.DeviceRow FindDevice(uint vendorId, uint productCode, uint revisionNumber,
            string specialDeviceType = null, string languageTag = "1033")
        {
            // Assert returns true when CacheDb is null, which ends the lookup with null.
            if (InternalError.Assert(CacheDb != null, StringTable.GetString761()))
                return null;

            return CacheDb.FindByVendorIdProductCodeRevisionNo(vendorId, productCode,
                revisionNumber, specialDeviceType, languageTag);
        }

        /// <summary>
        /// Looks up a row by the DeviceId that the data set assigns, and returns null without
        /// lookup if CacheDb is null.
        /// </summary>
        public EcEsiCacheDb.DeviceRow FindDeviceById(int deviceId)
        {
            if (InternalError.Assert(CacheDb != null, StringTable.GetString762()))
                return null;

            return CacheDb.FindByDeviceId(deviceId);
        }
        
        #endregion
    }
}
