/*
 * Holds a serializable cache of device description data as flat lists of rows (devices,
 * sub-devices, vendors, groups, images, files, references, hidden types and key/value pairs) that
 * point at each other by numeric and string ids. Rows are made with the New* methods, which take
 * fresh ids from counters saved with the data, and are then stored with the Add* methods. ReadXml
 * replaces all content from a stream and links each device row back to this instance, which
 * DeviceRow needs before its VendorRow, GroupRow, FileRow or GetImageData members can be used.
 * Lookups are linear scans that return the first match.
 */
using System.Linq;

namespace SolreDor
{
	/// <summary>
	/// Under XmlSerializer rules, XmlElement on a list writes its items as repeated elements
	/// directly under the root, with no wrapper element per list.
	/// </summary>
	[System.Xml.Serialization.XmlRoot(ElementName="DevicesDataSet")]
	public class EcEsiCacheDb
	{
		[System.Xml.Serialization.XmlElement(ElementName="Device")]
		public System.Collections.Generic.List<EcEsiCacheDb.DeviceRow> Device { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="Vendor")]
		public System.Collections.Generic.List<EcEsiCacheDb.VendorRow> Vendor { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="Group")]
		public System.Collections.Generic.List<EcEsiCacheDb.GroupRow> Group { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="Image")]
		public System.Collections.Generic.List<EcEsiCacheDb.ImageRow> Image { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="Reference")]
		public System.Collections.Generic.List<EcEsiCacheDb.ReferenceRow> Reference { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="File")]
		public System.Collections.Generic.List<EcEsiCacheDb.FileRow> File { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="General")]
		public System.Collections.Generic.List<EcEsiCacheDb.GeneralRow> General { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="SubDevice")]
		public System.Collections.Generic.List<EcEsiCacheDb.SubDeviceRow> SubDevice { get; set; }

		[System.Xml.Serialization.XmlElement(ElementName="HideType")]
		public System.Collections.Generic.List<EcEsiCacheDb.HideTypeRow> HideType { get; set; }

		/// <summary>
		/// Each Unique*Id property holds the last id issued for its row kind. The counters are
		/// serialized with the lists, so ids issued after a reload carry on past the stored ones
		/// instead of starting again at 1.
		/// </summary>
		public int UniqueDeviceId { get; set; }

		public int UniqueFileId { get; set; }

		public int UniqueReferenceId { get; set; }

		public int UniqueImageId { get; set; }

		/// <summary>
		/// All nine lists start empty rather than null, so the Add* and Find* methods work on a
		/// fresh instance before any ReadXml.
		/// </summary>
		public EcEsiCacheDb()
		{
			this.Device = new System.Collections.Generic.List<EcEsiCacheDb.DeviceRow>();
			this.SubDevice = new System.Collections.Generic.List<EcEsiCacheDb.SubDeviceRow>();
			this.Reference = new System.Collections.Generic.List<EcEsiCacheDb.ReferenceRow>();
			this.File = new System.Collections.Generic.List<EcEsiCacheDb.FileRow>();
			this.Vendor = new System.Collections.Generic.List<EcEsiCacheDb.VendorRow>();
			this.Group = new System.Collections.Generic.List<EcEsiCacheDb.GroupRow>();
			this.Image = new System.Collections.Generic.List<EcEsiCacheDb.ImageRow>();
			this.General = new System.Collections.Generic.List<EcEsiCacheDb.GeneralRow>();
			this.HideType = new System.Collections.Generic.List<EcEsiCacheDb.HideTypeRow>();
		}

		/// <summary>
		/// Adds one to the counter and stores the new value. From the default of 0 the first id is
		/// 1 and the next is 2, so 0 never names a real row. The other three New*Id methods follow
		/// the same pattern.
		/// </summary>
		int NewDeviceId()
		{
			int result = UniqueDeviceId + 1;
			UniqueDeviceId = result;
			return result;
		}

		int NewFileId()
		{
			int result = UniqueFileId + 1;
			UniqueFileId = result;
			return result;
		}

		int NewReferenceId()
		{
			int result = UniqueReferenceId + 1;
			UniqueReferenceId = result;
			return result;
		}

		int NewImageId()
		{
			int result = UniqueImageId + 1;
			UniqueImageId = result;
			return result;
		}

		/// <summary>
		/// Deserializes into a separate instance and then copies its lists and counters over. If
		/// deserialization yields null, the current content stays as it was. Nothing is read when
		/// the stream assertion helper returns true.
		/// </summary>
		public void ReadXml(System.IO.Stream stream)
		{
			if (DraneZa.Logger.InternalError.AssertStreamArgument(stream, false, App.Strings.StringTable.Text467()))
				return;

			EcEsiCacheDb dataSet = SolreDor.SyvoLioTypeSerializer.Instance.Deserialize(stream, typeof(EcEsiCacheDb)) as EcEsiCacheDb;
			if (dataSet == null)
				return;

			Device = dataSet.Device;
			SubDevice = dataSet.SubDevice;
			Reference = dataSet.Reference;
			File = dataSet.File;
			Image = dataSet.Image;
			Vendor = dataSet.Vendor;
			Group = dataSet.Group;
			General = dataSet.General;
			HideType = dataSet.HideType;
			UniqueDeviceId = dataSet.UniqueDeviceId;
			UniqueFileId = dataSet.UniqueFileId;
			UniqueReferenceId = dataSet.UniqueReferenceId;
			UniqueImageId = dataSet.UniqueImageId;

			// Deserialized device rows come from the parameterless constructor, so they have no
			// back-reference. Without this loop, their VendorRow, GroupRow, FileRow and
			// GetImageData members would throw a NullReferenceException. Rows of the other kinds
			// hold no such reference and need no fixup.
			foreach (DeviceRow row in Device)
			{
				row.SetEcEsiCacheDb(this);
			}
		}

		public void WriteXml(System.IO.Stream stream)
		{
			if (DraneZa.Logger.InternalError.AssertStreamArgument(stream, true, App.Strings.StringTable.Text468()))
				return;

			SolreDor.SyvoLioTypeSerializer.Instance.Serialize(stream, this, false);
		}

		public DeviceRow FindByDeviceId(int device)
		{
			return Device.FirstOrDefault(c => c.DeviceId == device);
		}

		public VendorRow FindByVendorId(uint vendor)
		{
			return Vendor.FirstOrDefault(c => c.VendorId == vendor);
		}

		/// <summary>
		/// Both keys must match, and GroupId is compared with case-sensitive string equality.
		/// </summary>
		public GroupRow FindByGroupIdVendorId(string groupId, uint vendorId)
		{
			return Group.FirstOrDefault(c => c.GroupId.Equals(groupId) && c.VendorId == vendorId);
		}

		/// <summary>
		/// With no sciName, only non-SCI devices match. When sciName equals string table entry
		/// Text469, any SCI device with the same vendor, product code and revision matches.
		/// Otherwise, the SCI device's Description text must also equal sciName exactly. That text
		/// is picked by NameType.GetText for the language parsed from esiLanguageTag. The default
		/// "1033" is 0x409 written in decimal, the same value GetText falls back to.
		/// </summary>
		public DeviceRow FindByVendorIdProductCodeRevisionNo(uint vendorId, uint productCode, uint revisionNo, string sciName = null, string esiLanguageTag = "1033")
		{
			if (sciName == null)
				return Device.FirstOrDefault(c => c.VendorId == vendorId && c.ProductCode == productCode && c.RevisionNo == revisionNo && c.IsSci == false);

			if (sciName.Equals(App.Strings.StringTable.Text469()))
				return Device.FirstOrDefault(c => c.VendorId == vendorId && c.ProductCode == productCode && c.RevisionNo == revisionNo && c.IsSci == true);

			return Device.FirstOrDefault(c => c.VendorId == vendorId && c.ProductCode == productCode && c.RevisionNo == revisionNo && c.IsSci == true && EcEsiCacheDb.NameType.GetText(c.Description, SolreDor.Xml.Esi.EcEsiText.ParseLcid(esiLanguageTag)) == sciName);
		}

		public bool ContainsVendor(uint vendor)
		{
			return FindByVendorId(vendor) != null;
		}

		public bool ContainsGroup(string groupId, uint vendorId)
		{
			return FindByGroupIdVendorId(groupId, vendorId) != null;
		}

		/// <summary>
		/// Appends without checking for an existing key, so the same key can appear more than once.
		/// </summary>
		public void AddGeneralRow(string key, string value)
		{
			General.Add(new GeneralRow { Key = key, Value = value });
		}

		public GroupRow NewGroupRow()
		{
			return new GroupRow();
		}

		public void AddGroupRow(GroupRow row)
		{
			Group.Add(row);
		}

		/// <summary>
		/// Deduplicates by content: if a stored image has byte-for-byte equal data, its id is
		/// returned and nothing is added. Storing the same picture for two devices therefore yields
		/// one ImageRow. A new id is drawn only when no match exists. Null data returns 0, which
		/// GetImageData maps back to null.
		/// </summary>
		public int AddImageRow(byte[] data)
		{
			if (data == null)
				return 0;

			ImageRow imageRow = Image.FirstOrDefault(c => c.ImageData.SequenceEqual(data));
			if (imageRow != null)
			{
				return imageRow.ImageId;
			}
			int id = NewImageId();
			Image.Add(new ImageRow { ImageId = id, ImageData = data });
			return id;
		}

		/// <summary>
		/// Ids of 0 or below return null at once, which matches the 0 that AddImageRow returns for
		/// missing data. An unknown positive id also gives null.
		/// </summary>
		public byte[] GetImageData(int imageId)
		{
			if (imageId <= 0)
				return null;

			ImageRow imageRow = Image.FirstOrDefault(c => c.ImageId == imageId);
			if (imageRow != null)
				return imageRow.ImageData;
			return null;
		}

		/// <summary>
		/// The id is drawn here rather than in AddDeviceRow, so a row that is created but never
		/// added still uses up an id. The row is linked to this instance through the constructor,
		/// unlike rows read by ReadXml.
		/// </summary>
		public DeviceRow NewDeviceRow()
		{
			return new DeviceRow(this) { DeviceId = NewDeviceId() };
		}

		public void AddDeviceRow(DeviceRow row)
		{
			Device.Add(row);
		}

		public VendorRow NewVendorRow()
		{
			return new VendorRow();
		}

		public void AddVendorRow(VendorRow row)
		{
			Vendor.Add(row);
		}

		/// <summary>
		/// Like NewDeviceRow, takes the FileId at creation time. The row is stored only once it is
		/// passed to AddFileRow.
		/// </summary>
		public FileRow NewFileRow()
		{
			return new FileRow { FileId = NewFileId() };
		}

		public void AddFileRow(FileRow row)
		{
			File.Add(row);
		}

		/// <summary>
		/// Creates and stores the row in one step with a fresh reference id. The fileId is stored
		/// as given and is not checked against the File list.
		/// </summary>
		public void AddReferenceRow(int fileId, string referenceName)
		{
			Reference.Add(new ReferenceRow { ReferenceId = NewReferenceId(), FileId = fileId, ReferenceName = referenceName });
		}

		public HideTypeRow NewHideTypeRow()
		{
			return new HideTypeRow();
		}

		public void AddHideTypeRow(HideTypeRow row)
		{
			HideType.Add(row);
		}

		public SubDeviceRow NewSubDeviceRow()
		{
			return new SubDeviceRow();
		}

		public void AddSubDeviceRow(SubDeviceRow row)
		{
			SubDevice.Add(row);
		}

		public class GeneralRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="Key")]
			public string Key { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="Value")]
			public string Value { get; set; }
		}

		public class VendorRow
		{
			SolreDor.Xml.Esi.EcEsiText _vendorName;

			[System.Xml.Serialization.XmlElement(ElementName="VendorID")]
			public uint VendorId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="VendorName")]
			public NameType[] VendorName { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ImageID")]
			public int ImageId { get; set; }

			public string GetVendorName()
			{
				if (_vendorName == null)
				{
					_vendorName = Xml.Esi.EcEsiFile.ToEsiText(VendorName);
				}
				return App.Strings.StringTable.GetString58();
			}
		}

		public class GroupRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="GroupID")]
			public string GroupId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ParentGroupID")]
			public string ParentGroupId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="VendorID")]
			public uint VendorId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ImageID")]
			public int ImageId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="Description")]
			public NameType[] Description { get; set; }
		}

		public class ImageRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="ImageID")]
			public int ImageId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ImageData")]
			public byte[] ImageData { get; set; }
		}

		public class FileRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="FileID")]
			public int FileId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="FileName")]
			public string FileName { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="FileVersion")]
			public int? FileVersion { get; set; }
		}

		public class ReferenceRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="ReferenceID")]
			public int ReferenceId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="FileID")]
			public int FileId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ReferenceName")]
			public string ReferenceName { get; set; }
		}

		public class HideTypeRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="DeviceID")]
			public int DeviceId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ProductCode")]
			public uint ProductCode { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="RevisionNo")]
			public uint RevisionNo { get; set; }
		}

		public class SubDeviceRow
		{
			[System.Xml.Serialization.XmlElement(ElementName="DeviceID")]
			public int DeviceId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="PreviousDevice")]
			public uint? PreviousDevice { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="PreviousPortNo")]
			public uint? PreviousPortNo { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ProductCode")]
			public uint? ProductCode { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="RevisionNo")]
			public uint RevisionNo { get; set; }

			/// <summary>
			/// These helpers report whether an optional value is absent. ProductCode,
			/// PreviousDevice and PreviousPortNo are nullable, while RevisionNo is not, so
			/// RevisionNo has no such helper.
			/// </summary>
			public bool IsProductCodeNull()
			{
				return !ProductCode.HasValue;
			}

			public bool IsPreviousDeviceNull()
			{
				return !PreviousDevice.HasValue;
			}

			public bool IsPreviousPortNoNull()
			{
				return !PreviousPortNo.HasValue;
			}
		}

		public class NameType
		{
			/// <summary>
			/// Starts at 0x409, the value GetText uses as its fallback, so an entry whose LcId is
			/// never set counts as the fallback text.
			/// </summary>
			[System.Xml.Serialization.XmlAttribute, System.ComponentModel.DefaultValue(0x409)]
			public int LcId { get; set; } = 0x409;

			[System.Xml.Serialization.XmlText]
			public string Text { get; set; }

			/// <summary>
			/// Returns null for a null or empty array. Otherwise it takes the first entry matching
			/// lcid, then the first 0x409 entry, then the array's first entry. For entries {0x407
			/// "A", 0x409 "B"} and lcid 0x40C the result is "B"; for {0x407 "A"} alone it is "A".
			/// </summary>
			public static string GetText(NameType[] nameTypes, int lcid)
			{
				if (nameTypes == null || nameTypes.Length == 0)
					return null;
				NameType nameType = nameTypes.FirstOrDefault(c => c.LcId == lcid);
				if (nameType != null)
				{
					return nameType.Text;
				}
				// Return the English text if the target LcId doesn't exist.
				NameType enNameType = nameTypes.FirstOrDefault(c => c.LcId == 0x409);
				if (enNameType == null)
				{
					// Just return the first one...
					return nameTypes[0].Text;
				}
				return enNameType.Text;
			}
		}

		/// <summary>
		/// Keeps a reference to the owning cache. The link comes from the constructor for rows made
		/// by NewDeviceRow, and from SetEcEsiCacheDb for deserialized rows.
		/// </summary>
		public class DeviceRow
		{
			EcEsiCacheDb _esiCacheDb;

			public DeviceRow()
			{
				_esiCacheDb = null; // Set by SetEcEsiCacheDb after loading.
			}

			public DeviceRow(EcEsiCacheDb esiCacheDb)
			{
				_esiCacheDb = esiCacheDb;
			}

			public void SetEcEsiCacheDb(EcEsiCacheDb esiCacheDb)
			{
				_esiCacheDb = esiCacheDb;
			}

			[System.Xml.Serialization.XmlElement(ElementName="DeviceID")]
			public int DeviceId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="VendorID")]
			public uint VendorId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ProductCode")]
			public uint ProductCode { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="RevisionNo")]
			public uint RevisionNo { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="Name")]
			public string Name { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="FileID")]
			public int FileId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="BinFile")]
			public string BinFile { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="DeviceIdx")]
			public uint DeviceIdx { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="Description")]
			public NameType[] Description { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="ImageID")]
			public int ImageId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="Physics")]
			public string Physics { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="IsSci")]
			public bool IsSci { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="AggregatePhysics")]
			public string AggregatePhysics { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="GroupID")]
			public string GroupId { get; set; }

			[System.Xml.Serialization.XmlElement(ElementName="Url")]
			public NameType[] Url { get; set; }

			/// <summary>
			/// Looked up on each access by scanning the owner's Vendor list, so it reflects vendors
			/// added later. Returns null when no vendor has this VendorId.
			/// </summary>
			public VendorRow VendorRow
			{
				get
				{
					return _esiCacheDb.Vendor.FirstOrDefault(c => c.VendorId == VendorId);
				}
			}

			/// <summary>
			/// Matches on both GroupId and VendorId, so equal group ids under different vendors
			/// resolve to different rows.
			/// </summary>
			public GroupRow GroupRow
			{
				get
				{
					return _esiCacheDb.Group.FirstOrDefault(c => c.GroupId.Equals(GroupId) && c.VendorId == VendorId);
				}
			}

			/// <summary>
			/// Scans the owner's File list on each access and returns null if no FileRow has this
			/// FileId.
			/// </summary>
			public FileRow FileRow
			{
				get
				{
					return _esiCacheDb.File.FirstOrDefault(c => c.FileId == FileId);
				}
			}

			/// <summary>
			/// Accepts any image id, not only this row's ImageId, and passes it to the owner's
			/// lookup with the same rules for zero and unknown ids.
			/// </summary>
			public byte[] GetImageData(int imageId)
			{
				return _esiCacheDb.GetImageData(imageId);
			}

			public bool IsUrlNull()
			{
				return Url == null;
			}

			public bool IsAggregatePhysicsNull()
			{
				return AggregatePhysics == null;
			}
		}
	}
}
