using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using App.Strings;
using EniExport;
#if DOTNET40
using System.Runtime.InteropServices;
#endif // DOTNET40

namespace SolreDor.Xml.Esi
{
	/// <summary>
	/// Manages access to ESI files.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Too many classes.")]
	public class EcEsiCacheFile
	{
		#region Private properties.

		private const int ElementLevelDevice = 3;

		private static ISyvoLioFileIo IoManager
		{
			get
			{
				return EcEsiFile.GlobalIoManager;
			}
		}
		private EcEsiEngineApp EsiEngine { get; set; }
		private string Name { get; set; }
		private string LanguageTag { get; set; }
        private IEsiManagerEsiReferenceHandler ReferenceHandler { get; set; }
		internal EcEsiSerializationInfo SerInfo { get; set; }
		private EcEsiReferenceList InfoReferences { get; set; }
        private readonly ErrorLogger _esiSchemaErrorHandler;

		#endregion Private properties.
		#region Public properties.
		/// <summary>
		/// Gets vendor information in the file.
		/// </summary>
		public VendorData Vendor { get; private set; }
		/// <summary>
		/// Gets group information in the file.
		/// </summary>
		public List<Group> Groups { get; private set; }
		/// <summary>
		/// Gets device informaiton in the file.
		/// </summary>
		public List<Device> Devices { get; private set; }
		/// <summary>
		/// Gets a list of resource names to be read.
		/// </summary>
		/// <remarks>
		/// Includes image, module, license, etc.
		/// </remarks>
		public List<String> References { get; private set; }
		#endregion Public properties.
		/// <summary>
		/// Prepares for reading ESI file.
		/// </summary>
		/// <param name="esiEngine">The owning ESI engine.</param>
		/// <exception cref="ArgumentNullException">EsiEngine is null.</exception>
		public EcEsiCacheFile(EcEsiEngineApp esiEngine)
		{
            if (DraneZa.Logger.InternalError.AssertArgument(esiEngine != null, "ESI: EsiEngine"))
			{
				throw new ArgumentNullException("esiEngine");
			}
			EsiEngine = esiEngine;
            _esiSchemaErrorHandler = new ErrorLogger();
		}

		#region Private methods.

		/// <summary>
		/// Parses sci section.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="device">Target device information.</param>
		private void ParseSci(XmlReader rdr, Device device)
		{
			if (rdr.NodeType != XmlNodeType.Element)
			{
				return;
			}
			device.IsSci = true;
			while (rdr.Read())
			{
				if (rdr.NodeType == XmlNodeType.EndElement && rdr.Name.Equals(StringTable.GetString908()))
				{
					break;
				}
				if (rdr.NodeType == XmlNodeType.Element)
				{
					String elementName = rdr.Name;
					if (elementName == StringTable.GetString909())
					{
						String lcid = rdr.GetAttribute(StringTable.GetString266());
						String text = rdr.ReadString();
						if (device.SciName == null)
						{
							device.SciName = new EcEsiText();
						}
						device.SciName.Set(text, lcid);
					}
				}
			}
			if (device.SciName == null)
			{
				device.SciName = new EcEsiText("UNNAMED Device - " + device.Description, EcEsiText.DefaultLanguage);
			}
		}

		/// <summary>
		/// Parses vendor section.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="parser">Parser instance.</param>
		private void ParseVendor(XmlReader rdr, ParseState parser)
		{
			parser.NodeKind = rdr.NodeType == XmlNodeType.Element ? ParseNodeKind.VendorImage : ParseNodeKind.VendorClosed;
			if (rdr.NodeType != XmlNodeType.Element)
			{
				return;
			}
			String eniVersion = rdr.GetAttribute(StringTable.GetString911());
			while (rdr.Read())
			{
				if (rdr.NodeType == XmlNodeType.EndElement && rdr.Name.Equals(StringTable.GetString912()))
				{
					break;
				}
				if (rdr.NodeType == XmlNodeType.Element)
				{
					String elementName = rdr.Name;
					if (elementName == StringTable.GetString913())
					{
						uint num = EcXmlUtility.ParseHexInt(rdr.ReadString());
						Vendor.Id = num;
						continue;
					}
					if (elementName == StringTable.GetString909())
					{
						String lcid = rdr.GetAttribute(StringTable.GetString266());
						String text = rdr.ReadString();
						if (Vendor.Name == null)
						{
							Vendor.Name = new EcEsiText();
						}
						Vendor.Name.Set(text, lcid);
						continue;
					}
					if (elementName == StringTable.GetString292() || elementName == StringTable.GetString294() || elementName == StringTable.GetString293())
					{
						GrabStorageObject(rdr, parser);
						continue;
					}
				}
			}
			int res;
			if (!String.IsNullOrEmpty(eniVersion) && Int32.TryParse(eniVersion, out res))
			{
				Vendor.FileVersion = res;
			}
		}

		/// <summary>
		/// Parses group section.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="parser">Parser instance.</param>
		private void ParseGroup(XmlReader rdr, ParseState parser)
		{
			parser.NodeKind = rdr.NodeType == XmlNodeType.Element ? ParseNodeKind.GroupImage : ParseNodeKind.GroupClosed;
			if (rdr.NodeType != XmlNodeType.Element)
			{
				return;
			}

			String cacheTypeId = null;
			while (rdr.MoveToNextAttribute())
			{
				if (rdr.Name.Equals(StringTable.GetString914()))
				{
					cacheTypeId = rdr.Value;
				}
			}
			EcEsiText description = null;
			while (rdr.Read())
			{
				if (rdr.NodeType == XmlNodeType.EndElement && rdr.Name.Equals(StringTable.GetString106()))
				{
					break;
				}
				if (rdr.NodeType == XmlNodeType.Element)
				{
					Group temp = new Group();
					String elementName = rdr.Name;
					if (elementName == StringTable.GetString915())
					{
						temp.Id = rdr.ReadString();
						Group grp = Groups.FirstOrDefault(g => g.Id == temp.Id);
						if (grp == null)
						{
							grp = new Group {Id = temp.Id, ParentId = cacheTypeId};
							Groups.Add(grp);
						}
						parser.CurrentGroup = grp;
						continue;
					}
					if (elementName == StringTable.GetString909())
					{
						String lcid = rdr.GetAttribute(StringTable.GetString266());
						String text = rdr.ReadString();
						if (description == null)
						{
							description = new EcEsiText();
						}
						description.Set(text, lcid);
						continue;
					}
					if (elementName == StringTable.GetString292() || elementName == StringTable.GetString294() || elementName == StringTable.GetString293())
					{
						GrabStorageObject(rdr, parser);
						continue;
					}
				}
			}
			if (parser.CurrentGroup != null)
			{
				parser.CurrentGroup.Description = description;
			}
		}

		/// <summary>
		/// Parses device descriptions section.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="parser">Parser instance.</param>
		private void ParseDeviceDescriptions(XmlReader rdr, ParseState parser)
		{
			parser.NodeKind = rdr.NodeType == XmlNodeType.Element ? ParseNodeKind.ImageNode : ParseNodeKind.ImageNodeClosed;
		}
		/// <summary>
		/// Parses device section.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="parser">Parser instance.</param>
		private void ParseDevice(XmlReader rdr, ParseState parser)
		{
			if (rdr.Depth != ElementLevelDevice)
			{
				return;
			}
			if (rdr.NodeType != XmlNodeType.Element)
			{
				return;
			}
			parser.NodeKind = ParseNodeKind.DeviceImage;

			Boolean hide = false;
			String physics = null;
			while (rdr.MoveToNextAttribute())
			{
				if (rdr.Name.Equals(StringTable.GetString916())) { hide = EcXmlUtility.ParseBoolean(rdr.Value); }
				if (rdr.Name.Equals(StringTable.GetString917())) { physics = rdr.Value; }
			}

			Device device = new Device {IdxCnt = parser.DeviceIndex, Physics = physics};

			String previousGroupId = StringTable.GetString58();
			while (rdr.Read())
			{
				if (rdr.NodeType == XmlNodeType.Element)
				{
					String elementName = rdr.Name;
					if (elementName.Equals(StringTable.GetString908())) { ParseSci(rdr, device); }
					if (elementName.Equals(StringTable.GetString915()))
					{
						Boolean isProductCodeDefined = false;
						while (rdr.MoveToNextAttribute())
						{
							if (rdr.Name.Equals(StringTable.GetString918()))
							{
								isProductCodeDefined = true;
								device.ProductCode = EcXmlUtility.ParseHexInt(rdr.Value);							
							}
							if (rdr.Name.Equals(StringTable.GetString919()))
							{
								device.RevisionNo = EcXmlUtility.ParseHexInt(rdr.Value);							
							}
						}
						device.Name = rdr.ReadString();
                        if (SerInfo != null)
                        {
                            SerInfo.SlaveType = device.Name;
                        }
						if (!isProductCodeDefined)
						{
							uint productCode;
							uint revisionNo;
							String physicsValue;
							if (!EcEsiInfoSlave.GenerateDeviceInfo(device.Name, Vendor.Id, hide, out productCode, out revisionNo, out physicsValue))
							{
								EcXmlUtility.ReportEsiError(SerInfo, null, StringTable.GetString918());
								++parser.DeviceIndex;
								return;
							}
							device.ProductCode = productCode;
							device.RevisionNo = revisionNo;
							if (String.IsNullOrEmpty(device.Physics))
							{
								device.Physics = physicsValue;
							}
						}
					}
					if (elementName.Equals(StringTable.GetString920()))
					{
						Device.HideType hideType = new Device.HideType {
							ProductCode = rdr.GetAttribute(StringTable.GetString918()),
							RevisionNo = rdr.GetAttribute(StringTable.GetString919())};
						device.HideTypes.Add(hideType);
						if (String.IsNullOrEmpty(hideType.RevisionNo) && !String.IsNullOrEmpty(hideType.ProductCode))
						{
							DraneZa.Logger.LogManager.GlobalLogger.LogWarn(
								 Path.GetFileName(Name) + @" : RevisionNo shall be included in Hide element to ensure device hiding.");
						}
					}
					else if (elementName.Equals(StringTable.GetString922()))
					{
						Device.SubDevice subDevice = new Device.SubDevice {
							ProductCode = rdr.GetAttribute(StringTable.GetString918()),
							RevisionNo = rdr.GetAttribute(StringTable.GetString919()),
							PreviousDevice = rdr.GetAttribute(StringTable.GetString923()),
							PreviousPortNo = rdr.GetAttribute(StringTable.GetString924())};
						device.SubDevices.Add(subDevice);
					}
					else if (elementName.Equals(StringTable.GetString909()))
					{
						String lcid = rdr.GetAttribute(StringTable.GetString266());
						String text = rdr.ReadString();
						if (device.Description == null)
						{
							device.Description = new EcEsiText();
						}
						device.Description.Set(text, lcid);
					}
					else if (elementName.Equals(StringTable.GetString925()))
					{
						String lcid = rdr.GetAttribute(StringTable.GetString266());
						String text = rdr.ReadString();
						if (device.Url == null)
						{
							device.Url = new EcEsiText();
						}
						device.Url.Set(text, lcid);
					}
					else if (elementName.Equals(StringTable.GetString926()))
					{
						rdr.Skip();

						if (!rdr.Name.Equals(StringTable.GetString927()))
						{
							continue;
						}
						previousGroupId = rdr.ReadString();
						break;
					}
					else if (elementName.Equals(StringTable.GetString927()))
					{
						previousGroupId = rdr.ReadString();
						break;
					}
				}
			}
			device.GroupId = previousGroupId;
			Devices.Add(device);
			parser.CurrentDevice = device;
			++parser.DeviceIndex;
		}
		/// <summary>
		/// Parses storage objects.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="parser">Parser instance.</param>
		private void GrabStorageObject(XmlReader rdr, ParseState parser)
		{
			if (rdr.NodeType != XmlNodeType.Element)
			{
				return;
			}
			ParseNodeKind kind = parser.NodeKind;
			switch (kind)
			{
                case ParseNodeKind.VendorImage:
					parser.NodeKind = ParseNodeKind.DeviceClosed;
					String elementName = rdr.Name;
					String text = rdr.ReadString();
					if (elementName.Equals(StringTable.GetString293()))
					{
						text = EcXmlUtility.FixPlatformPath(text);
						AddReference(text);
					}
					Vendor.ImageData = ParseImage(elementName, text, Name);
					break;
				case ParseNodeKind.DeviceImage:
					if (parser.CurrentDevice != null)
					{
						elementName = rdr.Name;
						String imgExp = rdr.ReadElementContentAsString();
						if (elementName.Equals(StringTable.GetString293()))
						{
							imgExp = EcXmlUtility.FixPlatformPath(imgExp);
							AddReference(imgExp);
						}
						parser.CurrentDevice.ImageData = ParseImage(elementName, imgExp, Name);
					}
					break;
				case ParseNodeKind.GroupImage:
					if (parser.CurrentGroup != null)
					{
						elementName = rdr.Name;
						String imgExp = rdr.ReadString();
						if (elementName.Equals(StringTable.GetString293()))
						{
							imgExp = EcXmlUtility.FixPlatformPath(imgExp);
							AddReference(imgExp);
						}
						parser.CurrentGroup.ImageData = ParseImage(elementName, imgExp, Name);
					}
					break;
			}
		}

		private byte[] ParseImage(String elemName, String imgName, String esiFile = null)
		{
			if (elemName == null || imgName == null)
			{
				return null;
			}
			if (elemName.Equals(StringTable.GetString293()) && InfoReferences != null)
			{
				try
				{
					String fileName = Path.Combine(Path.GetDirectoryName(esiFile) ?? StringTable.GetString58(), imgName);
					if (!InfoReferences.ContainsKey(fileName) && InfoReferences.ContainsKey(Path.GetFileName(fileName)))
					{
						fileName = Path.GetFileName(fileName);
					}
					if (InfoReferences.ContainsKey(fileName))
					{
						MemoryStream msm = new MemoryStream();
						EcXmlUtility.CopyStream(InfoReferences[fileName], msm);
						return msm.ToArray();
					}
				}
				catch (Exception)
				{ }
			}
			return EcXmlUtility.ParseImage(SerInfo, elemName, imgName, Name);
		}

		private void AddReference(String reference)
		{
			if (String.IsNullOrEmpty(reference))
			{
				return;
			}
            if (ReferenceHandler != null)
            {
                ReferenceHandler.OnEsiReferenceFound(Name, reference);
            }
			References.Add(reference);
		}

		private void ValidateEsiSchema(ParseState parser, String infoReference)
		{
			string currentXmlFile = Name;

			infoReference = EcXmlUtility.FixPlatformPath(infoReference);
			AddReference(infoReference);

			_esiSchemaErrorHandler.Reset();

			XmlSchemaSet[] schemaSets = SchemaRegistry.GetInstance().GetSchemaSets(SchemaRegistry.SchemaKind.Base);
			foreach (var schemaSet in schemaSets)
			{
				//// Set Schema and XmlSchemaValidationFlags.ReportValidationWarnings.
                var settings = new XmlReaderSettings
                               {
                                   ValidationType = ValidationType.Schema,
                                   IgnoreWhitespace = true,
                                   IgnoreComments = true,
                                   ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings
                               };
                settings.Schemas.Add(schemaSet);

				XmlReader rdr = null;
				Stream stream = null;
				var exist = false;

				try
				{
					if (InfoReferences != null && InfoReferences.ContainsKey(infoReference))
					{
						stream = InfoReferences[infoReference];
					}
					else
					{
						stream = IoManager.GetReadRelativeFileStream(infoReference, currentXmlFile);
						if (stream == null)
						{
							throw new FileNotFoundException();
						}
						exist = true;
					}
					rdr = XmlReader.Create(stream, settings);
					rdr.ReadToDescendant(StringTable.GetString928());
					while (rdr.Read())
					{
						if (rdr.NodeType == XmlNodeType.Element || rdr.NodeType == XmlNodeType.EndElement)
						{
							ParserSchemaValid(rdr, parser);
						}
					}
					break;
				}
				catch (Exception ex)
				{
					//// Validation fails.

					// XMLスキーマのパースに失敗した位置(行／列)を取得するためにIXmlLineInfoを継承しているか確認する。
					// XMLReaderで継承されていない場合はReadメソッドを呼び出すまでは、0が取得される仕様らしい。
					var errLineNumber = 0;
					var errLinePosition = 0;
					var lineInfo = rdr as IXmlLineInfo;
					if (lineInfo != null && lineInfo.HasLineInfo())
					{
						errLineNumber = lineInfo.LineNumber;
						errLinePosition = lineInfo.LinePosition;
					}

					//// Overwrite error message including XML error position.
					_esiSchemaErrorHandler.SetException(errLineNumber, errLinePosition, ex);

					//// Try the next schema.
					if (schemaSet != schemaSets[schemaSets.Length - 1]
						&& ex is XmlSchemaValidationException)
					{
						continue;
					}

					//// Output the last error.
					_esiSchemaErrorHandler.GetException(out errLineNumber, out errLinePosition, out ex);

                    if (ReferenceHandler != null)
                    {
                        ReferenceHandler.OnInvalidEsiReferenceFound(currentXmlFile, infoReference, errLineNumber, errLinePosition, ex.Message);
                    }
                    else
                    {
                        EsiEngine.Notify(EcEsiEngineCode.EWrnParsingExtModuleFailed, infoReference, ex.Message, errLineNumber, errLinePosition);    
                    }
					break;
				}
				finally
				{
					if (rdr != null)
					{
						rdr.Close();
					}
					if (exist)
					{
						IoManager.ReleaseStream(stream);
					}
				}
			}
		}

		/// <summary>
		/// Parses elements.
		/// </summary>
		/// <param name="rdr">Source XmlReader.</param>
		/// <param name="parser">Parser instance.</param>
		private void ParserSchemaValid(XmlReader rdr, ParseState parser)
		{
			String elementName = rdr.Name;
			if (elementName == StringTable.GetString929())
			{
				var url = EcXmlUtility.FixPlatformPath(rdr.ReadString());
				AddReference(url);
			}
			else if (elementName == StringTable.GetString930())
			{
				var url = EcXmlUtility.FixPlatformPath(rdr.ReadString());
				AddReference(url);
			}
			else if (elementName == StringTable.GetString931())
			{
				var infoReference = rdr.ReadString();
				ValidateEsiSchema(parser, infoReference);
			}
			else if (elementName == StringTable.GetString932())
			{
				while (rdr.MoveToNextAttribute())
				{
					if (rdr.Name.Equals(StringTable.GetString935()))
					{
						var url = EcXmlUtility.FixPlatformPath(rdr.Value);
						AddReference(url);
						break;
					}
				}
			}
			else if (elementName == StringTable.GetString912())
			{
				ParseVendor(rdr, parser);
			}
			else if (elementName == StringTable.GetString106())
			{
				ParseGroup(rdr, parser);
			}
			else if (elementName == StringTable.GetString934())
			{
				ParseDeviceDescriptions(rdr, parser);
			}
			else if (elementName == StringTable.GetString933())
			{
				ParseDevice(rdr, parser);
			}
			else if (elementName == StringTable.GetString292() || elementName == StringTable.GetString294() || elementName == StringTable.GetString293())
			{
				GrabStorageObject(rdr, parser);
			}
		}

		#endregion Private methods.
		#region Public methods.
		/// <summary>
		/// Resets internal information.
		/// </summary>
		/// <param name="esiName"> esi file name.</param>
		/// <param name="esiLanguageTag"> Language tag. (lcid, ex 1033)</param>
		/// <param name="esiReferenceHandler">References receiver instance.</param>
		/// <param name="enableCache">flag Enable to cache.</param>
        /// <param name="infoReferences">Optional reference list.</param>
		public void Reset(string esiName, string esiLanguageTag, IEsiManagerEsiReferenceHandler esiReferenceHandler, EcEsiReferenceList infoReferences = null, bool enableCache = false)
		{
			if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(esiName), "ESI: esiName"))
			{
				throw new ArgumentNullException("esiName");
			}
			if (DraneZa.Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(esiLanguageTag), "ESI: esiLanguageTag"))
			{
				throw new ArgumentNullException("esiLanguageTag");
			}
			Name = esiName;
			LanguageTag = esiLanguageTag;
		    ReferenceHandler = esiReferenceHandler;
			InfoReferences = infoReferences;
			Vendor = new VendorData();
			Groups = new List<Group>();
			Devices = new List<Device>();
			References = new List<String>();
			SerInfo = new EcEsiSerializationInfo()
			{
                FileType = EcEsiSerializationInfo.EFileType.EEsi,
				CurrentXmlSource = Name,
				LanguageTag = LanguageTag,
				DeviceConfiguration = EsiEngine.CreateConfigDevice(),
				EnableCache = enableCache
			};
		}
		/// <summary>
		/// Parses the ESI file.
		/// </summary>
		/// <param name="schemaSet">Schema set of validation target.
		/// If Null, no validation.</param>
		/// <param name="stream">The ESI stream.</param>
		/// <param name="last">flag, Whether the last schema.</param>
		/// <param name="nextSchema">flag, Try the next schema.</param>
		public void Parse(XmlSchemaSet schemaSet, Stream stream, bool last, out bool nextSchema)
		{
			nextSchema = false;
            if (DraneZa.Logger.InternalError.AssertArgument(stream != null, "ESI: stream"))
			{
				return;
			}
			XmlReader rdr = null;
            ParseState parser = new ParseState {NodeKind = ParseNodeKind.Root};
			//// Set Schema and XmlSchemaValidationFlags.ReportValidationWarnings.
			//// ValidationFlags are effective in .NET Framework v2.0 and later.
            var settings = new XmlReaderSettings
                           {
                               ValidationType = ValidationType.Schema, ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings,
							   IgnoreWhitespace = true, IgnoreComments = true
                           };
			if (schemaSet != null)
			{
				settings.Schemas.Add(schemaSet);
			}
			try
			{
				rdr = XmlReader.Create(stream, settings);
				//// Loop in file.
				while (rdr.Read())
				{
					if (rdr.NodeType == XmlNodeType.Element || rdr.NodeType == XmlNodeType.EndElement)
					{
						ParserSchemaValid(rdr, parser);
					}
				}
			}
			catch (Exception ex)
			{
				//// Validation fails.

				//// XMLスキーマのパースに失敗した位置(行／列)を取得するためにIXmlLineInfoを継承しているか確認する。
				//// XMLReaderで継承されていない場合はReadメソッドを呼び出すまでは、0が取得される仕様らしい。
				int errLineNumber = 0;
				int errLinePosition = 0;
				IXmlLineInfo lineInfo = rdr as IXmlLineInfo;
				if (lineInfo != null && lineInfo.HasLineInfo())
				{
					errLineNumber = lineInfo.LineNumber;
					errLinePosition = lineInfo.LinePosition;
				}

				//// Overwrite error message including XML error position.
				_esiSchemaErrorHandler.SetException(errLineNumber, errLinePosition, ex);

				//// Try the next schema on the schema source.
				if (!last
					&& ex is XmlSchemaValidationException)
				{
					nextSchema = true;
					return;
				}

				//// Output the last error.
				_esiSchemaErrorHandler.GetException(out errLineNumber, out errLinePosition, out ex);

                if (ReferenceHandler != null)
                {
                    ReferenceHandler.OnInvalidEsiFound(Name, errLineNumber, errLinePosition, ex.Message);
                }
                else
                {
				    DraneZa.Logger.LogManager.GlobalLogger.LogException(String.Format("Validating ESI Error!! : {0},line {1}-{2}",
                        Name, errLineNumber, errLinePosition), ex);
                }
			}
			finally
			{
				if (rdr != null)
				{
					rdr.Close();
				}
				stream.Position = 0;
			}
		}
		/// <summary>
		/// Returns true if ESI file.
		/// </summary>
		/// <param name="file">File name</param>
		public static bool IsEsiFile(string file)
		{
            String errMsg;
            int errL, errP;
            return IsEsiFile(file, out errMsg, out errL, out errP);
		}
		/// <summary>
		/// Returns true if EsiStream
		/// </summary>
		/// <param name="stream">Source stream instance.</param>
		public static bool IsEsiStream(Stream stream)
		{
			if (DraneZa.Logger.InternalError.AssertStreamArgument(stream, false, "ESI: stream"))
			{
				return false;
			}
            String errMsg;
            int errL, errP;
            return IsEsiStream(stream, out errMsg, out errL, out errP);
		}
		/// <summary>
		/// Returns true if ESI file.
		/// </summary>
		/// <param name="file">File name</param>
        /// <param name="errMsg">error message.</param>
        /// <param name="line">Error line</param>
        /// <param name="pos">Error position</param>
        [SuppressMessage("Microsoft-Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool IsEsiFile(string file, out String errMsg, out int line, out int pos)
		{
            errMsg = StringTable.GetString58();
            line = 0; pos = 0;
			try
			{
				using (var s = File.OpenRead(file))
				{
					return IsEsiStream(s, out errMsg, out line, out pos);
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
		/// <summary>
		/// Returns true if ESI Stream
		/// </summary>
		/// <param name="stream">Source stream instance.</param>
        /// <param name="errMsg">error message.</param>
        /// <param name="line">Error line</param>
        /// <param name="pos">Error position</param>
        [SuppressMessage("Microsoft-Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static Boolean IsEsiStream(Stream stream, out String errMsg, out int line, out int pos)
		{
			XmlReader r = null;
            errMsg = StringTable.GetString58();
            line = 0; pos = 0;
			try
			{
				r = XmlReader.Create(new StreamReader(stream));
				r.MoveToContent();
				XPathNavigator nav = new XPathDocument(r).CreateNavigator();
				XPathNavigator node = nav.SelectSingleNode("/EtherCATInfo");
				return node != null;
			}
			catch (Exception ex)
			{
                errMsg = ex.Message;
                IXmlLineInfo lineInfo = r as IXmlLineInfo;
                if (lineInfo != null && lineInfo.HasLineInfo())
                {
                    line = lineInfo.LineNumber;
                    pos = lineInfo.LinePosition;
                }
			}
			finally
			{
				if (r != null)
				{
					r.Close();
				}
			}
			// Error
			return false;
		}
		#endregion Public methods.

		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Vid")]
		public class VendorData
		{
			#region Public properties.

			/// <summary>
			/// Gets the vendor Id.
			/// </summary>
			public uint Id { get; set; }
			/// <summary>
			/// Gets the vendor name.
			/// </summary>
			public EcEsiText Name { get; set; }
			/// <summary>
			/// Gets the file version.
			/// </summary>
			public int FileVersion { get; set; }
			/// <summary>
			/// Gets the vendor image data.
			/// </summary>
			[SuppressMessage("Microsoft.Performance", "CA1819", Justification = Consts.cstSuppressMessageJustificationImageData)]
			public byte[] ImageData { get; set; }

			#endregion Public properties.
		}
		public class Group
		{
			#region Public properties.

			/// <summary>
			/// Gets the group type.
			/// </summary>
			public String Id { get; set; }
			/// <summary>
			/// Gets the group parent.
			/// </summary>
			public String ParentId { get; set; }
			/// <summary>
			/// Gets the group description.
			/// </summary>
			public EcEsiText Description { get; set; }
			/// <summary>
			/// Gets the group image data.
			/// </summary>
			[SuppressMessage("Microsoft.Performance", "CA1819", Justification = Consts.cstSuppressMessageJustificationImageData)]
			public byte[] ImageData { get; set; }

			#endregion Public properties.
		}
		public class Device
		{
			#region Nested type.
			public class HideType
			{
				#region Public properties.

				/// <summary>
				/// Gets product code of device to hide.
				/// </summary>
				public String ProductCode { get; set; }

                /// <summary>
				/// Gets revision number of device to hide.
				/// </summary>
				public String RevisionNo { get; set; }
				#endregion Public properties.
			}
			public class SubDevice
			{
				#region Public properties.

				/// <summary>
				/// Gets subordinated device product code.
				/// </summary>
                public String ProductCode { get; set; }

                /// <summary>
				/// Gets subordinated device revision number.
				/// </summary>
                public String RevisionNo { get; set; }

                /// <summary>
				/// Gets target device name.
				/// </summary>
				public String PreviousDevice { get; set; }
				/// <summary>
				/// Gets port number of target device.
				/// </summary>
				public String PreviousPortNo { get; set; }
				#endregion Public properties.
			}
			#endregion Nested type.

			public Device()
			{
				HideTypes = new List<HideType>();
				SubDevices = new List<SubDevice>();
			}
            public uint ProductCode { get; set; }
            public uint RevisionNo { get; set; }
			public String Name { get; set; }
			public uint IdxCnt { get; set; }
			public String Physics { get; set; }
			public EcEsiText Description { get; set; }
			public EcEsiText Url { get; set; }
			public String GroupId { get; set; }

			[SuppressMessage("Microsoft.Performance", "CA1819", Justification = Consts.cstSuppressMessageJustificationImageData)]
			public byte[] ImageData { get; set; }
			public List<HideType> HideTypes { get; set; }
			public List<SubDevice> SubDevices { get; set; }
			public Boolean IsSci { get; set; }
			public EcEsiText SciName { get; set; }

		}
		#region Nested type.
		private class ParseState
		{
			public uint DeviceIndex;
			public ParseNodeKind NodeKind;
			public Group CurrentGroup;
			public Device CurrentDevice;
		}
		private enum ParseNodeKind
		{
			Root = 0,
			VendorImage = 1,
			VendorClosed = 2,
			GroupImage = 3,
			GroupClosed = 4,
			DeviceClosed = 5,
			DeviceImage = 6,
			ImageNode = 7,
			ImageNodeClosed = 8,
		}

		#endregion Nested type.
	}

    #region Multi language string. <XmlLang from EtherCATInfoType>
    public class EcEsiText
    {
        #region Public member.

        public IEnumerable<Language> Languages
        {
            get { return _languages; }
        }
        private readonly List<Language> _languages = new List<Language>();
        public const int DefaultLanguage = 1033; // English / United States.
        #endregion Public member.

        #region Constructors and destructors.
        public EcEsiText()
        {
        }
        public EcEsiText(String text, String lcid)
        {
            Set(text, lcid);
        }
        public EcEsiText(String text, int lcid = DefaultLanguage)
        {
            Set(text, lcid);
        }
        #endregion Constructors and destructors.

        public override String ToString()
        {
            return Get();
        }

        #region Public methods.
        public void Set(String text, String lcid)
        {
            Set(text, ParseLcid(lcid));
        }
        public void Set(String text, int lcid = DefaultLanguage)
        {
            if (lcid == 0)
            {
                lcid = DefaultLanguage;
            }
            var lang = _languages.FirstOrDefault(c => c.LcId == lcid);
            if (lang != null)
            {
                lang.Text = text;
                return;
            }
            _languages.Add(new Language {Text = text, LcId = lcid});
        }
        public String Get(String lcid)
        {
            return Get(ParseLcid(lcid));
        }
        public String Get(int lcid = DefaultLanguage)
        {
            if (_languages.Count == 0)
            {
                return null;
            }
            var lang = _languages.FirstOrDefault(c => c.LcId == lcid);
            if (lang != null)
            {
                return lang.Text;
            }
            var english = _languages.FirstOrDefault(c => c.LcId == DefaultLanguage);
            if (english == null)
            {
                return _languages[0].Text;
            }
            return english.Text;
        }
        public static String Get(IEcSerializationInfo serInfo, EcEsiText text)
        {
            if (text == null)
            {
                return null;
            }
            if (serInfo == null)
            {
                return text.Get(DefaultLanguage);
            }
            var lcid = serInfo.GetLanguageTag();
            if (String.IsNullOrEmpty(lcid))
            {
                return text.Get(DefaultLanguage);
            }
            return text.Get(int.Parse(lcid));
        }
        public static String Get(EcEsiText text)
        {
            return Get(null, text);
        }

        public static int ParseLcid(String lcid)
        {
            if (String.IsNullOrEmpty(lcid))
            {
                return DefaultLanguage;
            }
            int result;
            if (Int32.TryParse(lcid, out result))
            {
                return result;
            }
            return DefaultLanguage;
        }
        #endregion Public methods.

        #region public class Language
        public class Language
        {
            #region Public properties.

            public int LcId { get; internal set; }
            public String Text { get; internal set; }

            #endregion Public properties.

            public override String ToString()
            {
                return String.Format("{0} ({1})", Text ?? StringTable.GetString265(), LcId);
            }
        }
        #endregion public class Language

    }
    #endregion Multi language string. <XmlLang from EtherCATInfoType>
}
