/*
 * Reads a line-based device description and builds an object dictionary from it. EdsReader loads
 * every line into memory, and SectionMatcher scans those lines from one shared ParseCursor to find
 * section header lines and key/value entries. EdsParser drives the matcher over three object list
 * sections. For each listed index it seeks that index's section and reads the name, category, data
 * type, access, default value, mapping and sub-entry count, then registers simple, complex and
 * array types. Every successful lookup moves the cursor past the matched line, so callers clone or
 * reset the cursor before each independent read. Failures are reported through app.Notify and give
 * a null result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Strings;
using SolreDor;
using SolreDor.Xml.Esi;

namespace EniExport {
    internal class EdsParser {
        /// <summary>
        /// Opens the file relative to referencePath through the global I/O manager and passes the
        /// stream to LoadFromStream. Any exception is reported through app.Notify with the file
        /// name and message, and null is returned. This includes the FileNotFoundException thrown
        /// when the manager yields no stream. The finally block hands the stream to ReleaseStream
        /// on every path, including when opening gave null.
        /// </summary>
        public static EcEsiInfoOd LoadFromFile(EcEsiEngineApp app, string fileName, string referencePath) {
            Stream stream = null;
            try {
                stream = EcEsiFile.GlobalIoManager.GetReadRelativeFileStream(fileName, referencePath);
                if (stream == null) {
                    throw new FileNotFoundException();
                }
                return LoadFromStream(app, stream, fileName);
            }
            catch (Exception ex) {
                app.Notify(EcEsiEngineCode.EWrnProcessingExtModuleFailed, fileName, ex.Message);
            }
            finally {
                EcEsiFile.GlobalIoManager.ReleaseStream(stream);
            }
            return null;
        }

        /// <summary>
        /// If FromStream fails it yields null, and the first access to its lines inside Build
        /// throws. This catch turns that, and any other parse exception, into a notification and a
        /// null result.
        /// </summary>
        public static EcEsiInfoOd LoadFromStream(EcEsiEngineApp app, Stream stream, string fileName) {
            try {
                EdsParser parser = new EdsParser(EdsReader.FromStream(stream));
                return parser.Build();
            }
            catch (Exception ex) {
                app.Notify(EcEsiEngineCode.EWrnProcessingExtModuleFailed, fileName, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Loads a dictionary given as a stream of the reference list of an ESI file; the ESI file
        /// name is used in the notifications.
        /// </summary>
        public static EcEsiInfoOd LoadEds(EcEsiEngineApp app, Stream stream, string esiFilename) {
            return LoadFromStream(app, stream, esiFilename);
        }

        /// <summary>
        /// Loads a dictionary file referenced by an ESI file, resolved relative to that ESI file.
        /// </summary>
        public static EcEsiInfoOd LoadEds(EcEsiEngineApp app, string fileName, string esiFilename) {
            return LoadFromFile(app, fileName, esiFilename);
        }

        /// <summary>
        /// One SectionMatcher serves the whole parse, so all parsing methods share its cursor and
        /// options.
        /// </summary>
        internal EdsParser(EdsReader reader) {
            matcher = new SectionMatcher(reader);
        }

        /// <summary>
        /// The three object list sections are parsed in this order into one dictionary. ParseObject
        /// only stores an index that is not already present, so an index listed again keeps the
        /// object entry from its first listing.
        /// </summary>
        internal EcEsiInfoOd Build() {
            EcEsiInfoOd od = new EcEsiInfoOd();
            ParseObjectSection(od, StringTable.GetString976());
            ParseObjectSection(od, StringTable.GetString977());
            ParseObjectSection(od, StringTable.GetString978());
            return od;
        }

        /// <summary>
        /// Entered with the cursor already advanced past the object's section header. Every key is
        /// read from a fresh clone of start, because a successful read moves lineIndex past the
        /// matched line and keys may appear in any order within the section. Which keys are read
        /// depends on the category: access and default value only for Empty, Variable and Simple;
        /// mapping only for Variable and Simple; sub-entry count only for Record, Array and Struct.
        /// </summary>
        private void ParseObject(EcEsiInfoOd od, ushort index) {
            // Shared by the category and data type reads; each result is copied out only when its
            // read succeeds.
            ushort value = 0;
            string name = StringTable.GetString58();
            ParseCursor start = matcher.cursor.Clone();
            // An object section without the name key is skipped entirely and nothing is added to
            // od.
            if (!matcher.TryReadString(null, StringTable.GetString979(), ref name)) {
                return;
            }
            ObjectCategory category = ObjectCategory.Simple;
            matcher.cursor = start.Clone();
            // When the category key is absent, Simple is kept. A numeric value that is not a
            // declared member still casts, but it then matches none of the branches below, so the
            // object is stored with only its name and index.
            if (matcher.TryReadUShort(null, StringTable.GetString980(), ref value)) {
                category = (ObjectCategory)value;
            }
            // Empty objects default to Domain unless the data type key overrides it; every other
            // category starts at None.
            DataTypeKind dataType = category == ObjectCategory.Empty
            ? DataTypeKind.Domain : DataTypeKind.None;
            // Every declared category is listed here, so the data type key is read for all known
            // categories and skipped only for undeclared category values.
            switch (category) {
                case ObjectCategory.Empty:
                case ObjectCategory.Variable:
                case ObjectCategory.Record:
                case ObjectCategory.Simple:
                case ObjectCategory.Array:
                case ObjectCategory.Struct: {
                    matcher.cursor = start.Clone();
                    if (matcher.TryReadUShort(null, StringTable.GetString981(), ref value)) {
                        dataType = (DataTypeKind)value;
                    }
                    break;
                }
            }
            string access = null;
            string defaultValue = null;
            if (category == ObjectCategory.Empty || category == ObjectCategory.Variable || category == ObjectCategory.Simple) {
                matcher.cursor = start.Clone();
                // For Empty objects a missing access key falls back to GetString887, which
                // ToAccessFlags maps to ERw.
                if (!matcher.TryReadString(null, StringTable.GetString982(), ref access) && category == ObjectCategory.Empty) {
                    access = StringTable.GetString887();
                }
                matcher.cursor = start.Clone();
                matcher.TryReadString(null, StringTable.GetString983(), ref defaultValue);
            }
            ushort pdoMapping = 0;
            if (category == ObjectCategory.Variable || category == ObjectCategory.Simple) {
                matcher.cursor = start.Clone();
                // Only zero versus nonzero matters; any nonzero value marks the object as mappable
                // below, and the number itself is not kept.
                matcher.TryReadUShort(null, StringTable.GetString984(), ref pdoMapping);
            }
            byte subCount = 0;
            if (category == ObjectCategory.Record || category == ObjectCategory.Array || category == ObjectCategory.Struct) {
                matcher.cursor = start.Clone();
                // The count is read as a byte. A value above 255 makes TryReadByte fail, which
                // leaves subCount at 0 so that ParseSubItems reads no sub-entries.
                matcher.TryReadByte(null, StringTable.GetString985(), ref subCount);
            }
            EcEsiInfoOdObject obj = new EcEsiInfoOdObject(od) {
                Name = new EcEsiText(name, 1033),
                Index = index
            };
            // For a duplicate index the first object stays registered. This new obj is still
            // filled in below, and its types may still be registered.
            if (!od.Objects.ContainsKey(index)) {
                od.Objects.Add(index, obj);
            }
            if (category == ObjectCategory.Simple || category == ObjectCategory.Variable || category == ObjectCategory.Empty) {
                // An undeclared data type gets the GetString172 name and a bit size of 0. String
                // kinds are named and sized with length 0 here.
                obj.TypeName = RegisterSimpleType(od, dataType);
                obj.BitSize = dataType.GetBitSize();
                if (!string.IsNullOrEmpty(access)) {
                    // ToAccessFlags does not read its receiver, so ERo only serves as the
                    // extension target.
                    obj.Flags = new EcEsiInfoOdFlags() {
                        Access = new EcEsiInfoOdAccess() {
                            AccessFlags = EcEsiInfoOdAccessFlags.ERo.ToAccessFlags(access)
                        }
                    };
                }
                if (!string.IsNullOrEmpty(defaultValue)) {
                    obj.Info = new EcEsiInfoOdObjectInfo();
                    SetDefaultValue(obj.Info, dataType, defaultValue);
                }
                if (pdoMapping != 0) {
                    if (obj.Flags == null) {
                        obj.Flags = new EcEsiInfoOdFlags();
                    }
                    obj.Flags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                }
            } else if (category == ObjectCategory.Struct || category == ObjectCategory.Record) {
                // The type name combines the Text652 prefix with the index formatted exactly as in
                // the section lookup, so each object index gets its own complex type.
                obj.TypeName = StringTable.Text652() + index.ToString(StringTable.GetString986());
                EcEsiInfoOdDataTypeComplex complexType = new EcEsiInfoOdDataTypeComplex(od) {
                    Name = obj.TypeName
                };
                obj.Info = new EcEsiInfoOdObjectInfo();
                // ParseSubItems switches prefix matching on and may return early from several
                // places without switching it off. Resetting it here keeps the next exact section
                // lookup in ParseObjectSection exact.
                ParseSubItems(od, obj, complexType, subCount);
                matcher.options.prefixMatch = false;
                // The size runs to the end of the last item. Example: sub-entries UNSIGNED8,
                // UNSIGNED16, UNSIGNED32 get offsets ending with 16 and 32, so BitSize is 32 + 32
                // = 64.
                var last = complexType.SubItems.LastOrDefault();
                if (last.Value != null) {
                    complexType.BitSize = last.Value.BitOffs + last.Value.Type.BitSize;
                }
                // If a type with this name already exists, the new one is dropped; obj still
                // refers to the name, so it resolves to the earlier type.
                if (od.DataTypes.ContainsKey(obj.TypeName)) {
                    return;
                }
                od.DataTypes.Add(complexType);
            } else if (category == ObjectCategory.Array) {
                // The array object is modelled as a complex type holding sub 0 plus a single entry
                // whose type is an array type named with the Text665 suffix.
                obj.TypeName = StringTable.Text652() + index.ToString(StringTable.GetString986());
                EcEsiInfoOdDataTypeComplex complexType = new EcEsiInfoOdDataTypeComplex(od) {
                    Name = obj.TypeName
                };
                EcEsiInfoOdDataTypeArray arrayType = new EcEsiInfoOdDataTypeArray(od) {
                    Name = obj.TypeName + StringTable.Text665()
                };
                obj.Info = new EcEsiInfoOdObjectInfo();
                ParseSubItems(od, obj, complexType, subCount);
                matcher.options.prefixMatch = false;
                // With fewer than two parsed sub-entries, no types are registered for this object.
                if (complexType.SubItems.Count < 2) {
                    return;
                }
                // The element type is taken from the last sub-entry and registered under its own
                // name if absent. Example: sub 0 plus three UNSIGNED16 entries gives Count 4, an
                // array BitSize of 16 * 3 = 48, Elements 3 with LBound 1, and a complex BitSize of
                // 16 + 48 = 64.
                var lastItem = complexType.SubItems.Last().Value;
                AddSimpleType(od, lastItem.Type.Name, lastItem.Type.BitSize);
                arrayType.BaseTypeName = lastItem.TypeName;
                arrayType.BitSize = (uint) (lastItem.Type.BitSize * (complexType.SubItems.Count - 1));
                arrayType.Dim[0].Elements = (uint) (complexType.SubItems.Count - 1);
                arrayType.Dim[0].LBound = 1;
                complexType.BitSize = 16 + arrayType.BitSize;
                var firstItem = complexType.SubItems.First().Value;
                // The per-element items are replaced by sub 0 and one item at subindex 1 that
                // holds the whole array, starting at bit 16.
                complexType.SubItems.Clear();
                complexType.SubItems.Add(0, firstItem);
                complexType.SubItems.Add(1, new EcEsiInfoOdDataTypeSubItem(complexType) {
                    Name = StringTable.Text666(),
                    SubIndex = 1,
                    TypeName = arrayType.Name,
                    BitOffs = 16
                });
                // Both types are added only when neither name exists yet, so the complex type and
                // its array type are always registered together.
                if (od.DataTypes.ContainsKey(complexType.Name) || od.DataTypes.ContainsKey(arrayType.Name)) {
                    return;
                }
                od.DataTypes.Add(complexType);
                od.DataTypes.Add(arrayType);
            }
        }

        /// <summary>
        /// Returns the kind's type name after making sure a simple type of that name exists in od.
        /// </summary>
        private string RegisterSimpleType(EcEsiInfoOd od, DataTypeKind dataType) {
            string typeName = dataType.GetTypeName();
            AddSimpleType(od, typeName, dataType.GetBitSize());
            return typeName;
        }

        /// <summary>
        /// Does nothing for a name that already exists, so the bit size from the first registration
        /// of a name is the one kept.
        /// </summary>
        private void AddSimpleType(EcEsiInfoOd od, string typeName, uint bitSize) {
            if (!od.DataTypes.ContainsKey(typeName)) {
                od.DataTypes.Add(new EcEsiInfoOdDataTypeSimple(od) {
                    Name = typeName,
                    BitSize = bitSize
                });
            }
        }

        /// <summary>
        /// Reads up to count sub-entry sections whose names start with the object's formatted index
        /// followed by GetString987. Each FindSection continues from the cursor, so sections are
        /// taken in file order. Any early return keeps the sub-entries added so far.
        /// </summary>
        private void ParseSubItems(EcEsiInfoOd od, EcEsiInfoOdObject obj, EcEsiInfoOdDataTypeComplex complexType, ushort count) {
            if (count == 0) {
                return;
            }
            matcher.options.prefixMatch = true;
            string sectionPrefix = obj.Index.ToString(StringTable.GetString986()) + StringTable.GetString987();
            byte subIndex = 0;
            ushort typeValue = 0;
            DataTypeKind previousType = DataTypeKind.None;
            for (int i = 0; i < count; i++) {
                if (!matcher.FindSection(sectionPrefix)) {
                    return;
                }
                // TryMatchEntry splits the matched section name at backslashes; a name containing
                // one ends the sub-entry scan.
                if (matcher.cursor.parts.Count != 1) {
                    return;
                }
                Match match = subIndexRegex.Match(matcher.cursor.parts[0]);
                // The regex group is parsed as a hexadecimal byte, for example 1A gives 26. When
                // the regex does not match at all, subIndex keeps its value from the previous
                // iteration, which starts at 0.
                if (match.Success && !byte.TryParse(match.Groups[StringTable.GetString988()].Value, System.Globalization.NumberStyles.HexNumber, null, out subIndex)) {
                    return;
                }
                // FindEntry starts scanning at lineIndex - 1, which after FindSection is the
                // header line itself. A key search starting there would stop at once, so the
                // cursor is moved to the first line inside the section.
                matcher.AdvanceLine();
                ParseCursor start = matcher.cursor.Clone();
                string name = StringTable.GetString58();
                // The name and data type keys are required; missing either one ends sub-entry
                // parsing.
                if (!matcher.TryReadString(null, StringTable.GetString979(), ref name)) {
                    return;
                }
                matcher.cursor = start.Clone();
                if (!matcher.TryReadUShort(null, StringTable.GetString981(), ref typeValue)) {
                    return;
                }
                DataTypeKind dataType = (DataTypeKind)typeValue;
                // Access and default value keep their initial values when their keys are absent.
                string access = StringTable.GetString58();
                matcher.cursor = start.Clone();
                matcher.TryReadString(null, StringTable.GetString982(), ref access);
                string defaultValue = StringTable.GetString58();
                matcher.cursor = start.Clone();
                matcher.TryReadString(null, StringTable.GetString983(), ref defaultValue);
                ushort pdoMapping = 0;
                matcher.cursor = start.Clone();
                matcher.TryReadUShort(null, StringTable.GetString984(), ref pdoMapping);
                // A mappable sub-entry also marks the owning object as mappable, creating its
                // flags if needed.
                if (pdoMapping != 0) {
                    if (obj.Flags == null) {
                        obj.Flags = new EcEsiInfoOdFlags();
                    }
                    obj.Flags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                }
                // obj.Info was created by the caller before this call, so sub-items can be
                // appended to it directly.
                EcEsiInfoOdSubItem subItem = new EcEsiInfoOdSubItem(obj.Info) {
                    Name = name,
                    Info = new EcEsiInfoOdObjectInfo()
                };
                if (!string.IsNullOrEmpty(defaultValue)) {
                    SetDefaultValue(subItem.Info, dataType, defaultValue);
                }
                obj.Info.SubItems.Add(subItem);
                RegisterSimpleType(od, dataType);
                // Each type sub-item carries its own simple type instance, so the callers' bit
                // size arithmetic can read Type.BitSize without a dictionary lookup.
                EcEsiInfoOdDataTypeSubItem typeSubItem = new EcEsiInfoOdDataTypeSubItem(complexType) {
                    SubIndex = subIndex,
                    Name = name,
                    TypeName = dataType.GetTypeName(),
                    Type = new EcEsiInfoOdDataTypeSimple(od) {
                        BitSize = dataType.GetBitSize(),
                        Name = dataType.GetTypeName()
                    }
                };
                if (!string.IsNullOrEmpty(access)) {
                    typeSubItem.Flags = new EcEsiInfoOdFlags() {
                        Access = new EcEsiInfoOdAccess() {
                            AccessFlags = EcEsiInfoOdAccessFlags.ERo.ToAccessFlags(access)
                        }
                    };
                }
                if (pdoMapping != 0) {
                    if (typeSubItem.Flags == null) {
                        typeSubItem.Flags = new EcEsiInfoOdFlags();
                    }
                    typeSubItem.Flags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
                }
                // The first item added keeps its default offset and the second is placed at bit
                // 16. Each later item starts at the previous item's offset plus the previous
                // kind's bit size. Example: UNSIGNED8, UNSIGNED8, UNSIGNED16, UNSIGNED32 give the
                // later items offsets 16, 16 + 8 = 24 and 24 + 16 = 40.
                var last = complexType.SubItems.LastOrDefault();
                if (last.Value != null) {
                    if (complexType.SubItems.Count == 1) {
                        typeSubItem.BitOffs = 16;
                    } else {
                        typeSubItem.BitOffs = last.Value.BitOffs + previousType.GetBitSize();
                    }
                }
                complexType.SubItems.Add(subIndex, typeSubItem);
                previousType = dataType;
            }
        }

        /// <summary>
        /// Has three outcomes. True means a GetString781-prefixed hex number (the first two
        /// characters are skipped) or a GetString22-prefixed base-8 number was parsed. Null means
        /// the text was empty or the base-8 conversion threw. False means neither prefix applied,
        /// and the caller falls back to decimal. Hex-prefixed text whose digits fail to parse falls
        /// through to the base-8 check.
        /// </summary>
        private bool? TryParsePrefixedNumber(string text, ref ulong value) {
            if (string.IsNullOrEmpty(text)) {
                return null;
            }
            text = text.Trim();
            if (text.StartsWith(StringTable.GetString781()) && ulong.TryParse(text.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value)) {
                return true;
            }
            try {
                if (text.StartsWith(StringTable.GetString22())) {
                    value = Convert.ToUInt64(text, 8);
                    return true;
                }
            } catch (Exception) {
                return null;
            }
            return false;
        }

        /// <summary>
        /// Null is treated like success. value is then 0, because it was never set or was zeroed by
        /// the failed TryParse. Text that fails decimal parsing also gives 0.
        /// </summary>
        private ulong ParseUnsigned(string text) {
            ulong value = 0;
            bool? parsed = TryParsePrefixedNumber(text, ref value);
            if (parsed != false) {
                return value;
            }
            if (!ulong.TryParse(text, out value)) {
                return 0;
            }
            return value;
        }

        /// <summary>
        /// Prefixed numbers are reinterpreted bit for bit, so hex FFFFFFFFFFFFFFFF gives -1.
        /// Decimal text such as -5 parses directly, and unparsable text gives 0.
        /// </summary>
        private long ParseSigned(string text) {
            ulong value = 0;
            bool? parsed = TryParsePrefixedNumber(text, ref value);
            if (parsed != false) {
                return (long) value;
            }
            long result;
            if (!long.TryParse(text, out result)) {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// Stores the default in the field that matches the kind. Integer kinds, including Boolean,
        /// go to DefaultValue. Real kinds go to DefaultData as bytes, VisibleString goes to
        /// DefaultString, and the binary-like kinds go to hex-decoded DefaultData. TimeOfDay,
        /// TimeDifference, None and undeclared kinds leave info unchanged.
        /// </summary>
        private void SetDefaultValue(EcEsiInfoOdObjectInfo info, DataTypeKind dataType, string text) {
            if (string.IsNullOrEmpty(text)) {
                return;
            }
            switch (dataType) {
                case DataTypeKind.Boolean:
                case DataTypeKind.Unsigned8:
                case DataTypeKind.Unsigned16:
                case DataTypeKind.Unsigned32:
                case DataTypeKind.Unsigned24:
                case DataTypeKind.Unsigned40:
                case DataTypeKind.Unsigned48:
                case DataTypeKind.Unsigned56:
                case DataTypeKind.Unsigned64:
                    info.DefaultValue = ParseUnsigned(text);
                    break;
                case DataTypeKind.Integer8:
                case DataTypeKind.Integer16:
                case DataTypeKind.Integer32:
                case DataTypeKind.Integer24:
                case DataTypeKind.Integer40:
                case DataTypeKind.Integer48:
                case DataTypeKind.Integer56:
                case DataTypeKind.Integer64:
                    // Negative values are stored in two's complement: -5 becomes
                    // 18446744073709551611.
                    info.DefaultValue = (ulong) ParseSigned(text);
                    break;
                case DataTypeKind.Real32:
                case DataTypeKind.Real64:
                    double number;
                    // Invariant culture means a period is the decimal separator, and
                    // NumberStyles.Any also accepts thousands separators and exponents. Unparsable
                    // text leaves info unchanged.
                    if (!double.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out number)) {
                        return;
                    }
                    // Real32 values are narrowed to float and give 4 bytes, Real64 gives 8. Both
                    // are in the platform's byte order from BitConverter.
                    info.DefaultData = dataType == DataTypeKind.Real32 ? BitConverter.GetBytes((float) number) : BitConverter.GetBytes(number);
                    break;
                case DataTypeKind.VisibleString:
                    info.DefaultString = text;
                    break;
                case DataTypeKind.OctetString:
                case DataTypeKind.UnicodeString:
                case DataTypeKind.Domain:
                    info.DefaultData = EcXmlUtility.ParseHexBinary(text);
                    break;
            }
        }

        /// <summary>
        /// The cursor is reset first because the list section may lie anywhere in the file. Each
        /// index section is searched forward from wherever the previous object left the cursor, and
        /// only on a miss from the top again. Indices listed in file order are thus found in one
        /// pass, while out-of-order ones still resolve.
        /// </summary>
        private void ParseObjectSection(EcEsiInfoOd od, string sectionName) {
            matcher.ResetCursor();
            var indices = ReadObjectList(sectionName);
            if (indices == null) {
                return;
            }
            matcher.ResetCursor();
            foreach (ushort index in indices) {
                if (!matcher.FindSection(index.ToString(StringTable.GetString986()))) {
                    matcher.ResetCursor();
                    if (!matcher.FindSection(index.ToString(StringTable.GetString986()))) {
                        continue;
                    }
                }
                // Moves past the header so that ParseObject's key lookups start inside the
                // object's section.
                matcher.AdvanceLine();
                ParseObject(od, index);
            }
        }

        /// <summary>
        /// Returns null when the section or its GetString989 count key is missing, and an empty
        /// list when the count is 0. Entries are read by the decimal keys 1 to count. Lookups are
        /// not reset between keys, so each search starts at the previous match. Entries must
        /// therefore follow the count key in ascending order, and any that cannot be found are left
        /// out.
        /// </summary>
        private IEnumerable<ushort> ReadObjectList(string sectionName) {
            if (!matcher.FindSection(sectionName)) {
                return null;
            }
            var indices = new List<ushort>();
            matcher.AdvanceLine();
            ushort count = 0;
            if (!matcher.TryReadUShort(null, StringTable.GetString989(), ref count)) {
                return null;
            }
            for (int i = 1; i <= count; i++) {
                ushort index = 0;
                if (matcher.TryReadUShort(null, i.ToString(), ref index)) {
                    indices.Add(index);
                }
            }
            return indices;
        }

        /// <summary>
        /// Extracts the sub index group from a sub-entry section name; built once and shared by all
        /// parser instances.
        /// </summary>
        private static readonly Regex subIndexRegex = new Regex(StringTable.GetString990(), System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant);

        private readonly SectionMatcher matcher;

        /// <summary>
        /// Numeric category values as read from the category key; a value not declared here falls
        /// through every branch in ParseObject.
        /// </summary>
        private enum ObjectCategory {
            Empty = 2,
            Variable = 5,
            Record = 6,
            Simple = 7,
            Array = 8,
            Struct = 9
        }

        /// <summary>
        /// Numeric data type codes as read from the data type keys. Codes without a member, such as
        /// 14 or 23, are handled as unknown: GetTypeName gives GetString172, GetBitSize gives 0,
        /// and SetDefaultValue ignores them.
        /// </summary>
        internal enum DataTypeKind {
            None = 0,
            Boolean = 1,
            Integer8 = 2,
            Integer16 = 3,
            Integer32 = 4,
            Unsigned8 = 5,
            Unsigned16 = 6,
            Unsigned32 = 7,
            Real32 = 8,
            VisibleString = 9,
            OctetString = 10,
            UnicodeString = 11,
            TimeOfDay = 12,
            TimeDifference = 13,
            Domain = 15,
            Integer24 = 16,
            Real64 = 17,
            Integer40 = 18,
            Integer48 = 19,
            Integer56 = 20,
            Integer64 = 21,
            Unsigned24 = 22,
            Unsigned40 = 24,
            Unsigned48 = 25,
            Unsigned56 = 26,
            Unsigned64 = 27
        }
    }

    internal static class DataTypeExtensions {
        /// <summary>
        /// None and undeclared kinds return GetString172, the same fallback that GetTypeName uses.
        /// </summary>
        public static string GetDisplayName(this EdsParser.DataTypeKind kind) {
            switch (kind) {
                case EdsParser.DataTypeKind.Boolean:
                    return StringTable.GetString991();
                case EdsParser.DataTypeKind.Integer8:
                    return StringTable.GetString992();
                case EdsParser.DataTypeKind.Integer16:
                    return StringTable.GetString993();
                case EdsParser.DataTypeKind.Integer32:
                    return StringTable.GetString994();
                case EdsParser.DataTypeKind.Unsigned8:
                    return StringTable.GetString995();
                case EdsParser.DataTypeKind.Unsigned16:
                    return StringTable.GetString996();
                case EdsParser.DataTypeKind.Unsigned32:
                    return StringTable.GetString997();
                case EdsParser.DataTypeKind.Real32:
                    return StringTable.GetString998();
                case EdsParser.DataTypeKind.VisibleString:
                    return StringTable.GetString999();
                case EdsParser.DataTypeKind.OctetString:
                    return StringTable.GetString1000();
                case EdsParser.DataTypeKind.UnicodeString:
                    return StringTable.GetString1001();
                case EdsParser.DataTypeKind.TimeOfDay:
                    return StringTable.GetString170();
                case EdsParser.DataTypeKind.TimeDifference:
                    return StringTable.GetString171();
                case EdsParser.DataTypeKind.Domain:
                    return StringTable.GetString1002();
                case EdsParser.DataTypeKind.Integer24:
                    return StringTable.GetString1003();
                case EdsParser.DataTypeKind.Real64:
                    return StringTable.GetString1004();
                case EdsParser.DataTypeKind.Integer40:
                    return StringTable.GetString1005();
                case EdsParser.DataTypeKind.Integer48:
                    return StringTable.GetString1006();
                case EdsParser.DataTypeKind.Integer56:
                    return StringTable.GetString1007();
                case EdsParser.DataTypeKind.Integer64:
                    return StringTable.GetString1008();
                case EdsParser.DataTypeKind.Unsigned24:
                    return StringTable.GetString1009();
                case EdsParser.DataTypeKind.Unsigned40:
                    return StringTable.GetString1010();
                case EdsParser.DataTypeKind.Unsigned48:
                    return StringTable.GetString1011();
                case EdsParser.DataTypeKind.Unsigned56:
                    return StringTable.GetString1012();
                case EdsParser.DataTypeKind.Unsigned64:
                    return StringTable.GetString1013();
            }
            return StringTable.GetString172();
        }

        /// <summary>
        /// The string kinds embed length between a prefix and a suffix; callers in this file pass
        /// none, so 0 is embedded. OctetString and Domain share one name form.
        /// </summary>
        internal static string GetTypeName(this EdsParser.DataTypeKind kind, int length = 0) {
            switch (kind) {
                case EdsParser.DataTypeKind.Boolean:
                    return StringTable.GetString120();
                case EdsParser.DataTypeKind.Integer8:
                    return StringTable.GetString144();
                case EdsParser.DataTypeKind.Integer16:
                    return StringTable.GetString145();
                case EdsParser.DataTypeKind.Integer32:
                    return StringTable.GetString147();
                case EdsParser.DataTypeKind.Unsigned8:
                    return StringTable.GetString152();
                case EdsParser.DataTypeKind.Unsigned16:
                    return StringTable.GetString153();
                case EdsParser.DataTypeKind.Unsigned32:
                    return StringTable.GetString155();
                case EdsParser.DataTypeKind.Real32:
                    return StringTable.GetString160();
                case EdsParser.DataTypeKind.VisibleString:
                    return StringTable.GetString162() + length + StringTable.GetString57();
                case EdsParser.DataTypeKind.OctetString:
                case EdsParser.DataTypeKind.Domain:
                    return StringTable.GetString163() + length + StringTable.GetString164();
                case EdsParser.DataTypeKind.UnicodeString:
                    return StringTable.GetString163() + length + StringTable.GetString165();
                case EdsParser.DataTypeKind.Integer24:
                    return StringTable.GetString146();
                case EdsParser.DataTypeKind.Real64:
                    return StringTable.GetString161();
                case EdsParser.DataTypeKind.Integer40:
                    return StringTable.GetString148();
                case EdsParser.DataTypeKind.Integer48:
                    return StringTable.GetString149();
                case EdsParser.DataTypeKind.Integer56:
                    return StringTable.GetString150();
                case EdsParser.DataTypeKind.Integer64:
                    return StringTable.GetString151();
                case EdsParser.DataTypeKind.Unsigned24:
                    return StringTable.GetString154();
                case EdsParser.DataTypeKind.Unsigned40:
                    return StringTable.GetString156();
                case EdsParser.DataTypeKind.Unsigned48:
                    return StringTable.GetString157();
                case EdsParser.DataTypeKind.Unsigned56:
                    return StringTable.GetString158();
                case EdsParser.DataTypeKind.Unsigned64:
                    return StringTable.GetString159();
            }
            return StringTable.GetString172();
        }

        /// <summary>
        /// Fixed-width kinds return their width, with Boolean as 1 bit. Worked at length 4:
        /// VisibleString 32, OctetString (4 + 1) * 8 = 40, UnicodeString (4 + 1) * 16 = 80. At the
        /// default length these are 0, 8 and 16. Domain, time kinds, None and undeclared kinds give
        /// 0.
        /// </summary>
        internal static uint GetBitSize(this EdsParser.DataTypeKind kind, int length = 0) {
            switch (kind) {
                case EdsParser.DataTypeKind.Boolean:
                    return 1;
                case EdsParser.DataTypeKind.Integer8:
                    return 8;
                case EdsParser.DataTypeKind.Integer16:
                    return 16;
                case EdsParser.DataTypeKind.Integer32:
                    return 32;
                case EdsParser.DataTypeKind.Unsigned8:
                    return 8;
                case EdsParser.DataTypeKind.Unsigned16:
                    return 16;
                case EdsParser.DataTypeKind.Unsigned32:
                    return 32;
                case EdsParser.DataTypeKind.Real32:
                    return 32;
                case EdsParser.DataTypeKind.VisibleString:
                    return (uint) (length * 8);
                case EdsParser.DataTypeKind.OctetString:
                    return (uint) ((length + 1) * 8);
                case EdsParser.DataTypeKind.UnicodeString:
                    return (uint) ((length + 1) * 16);
                case EdsParser.DataTypeKind.Integer24:
                    return 24;
                case EdsParser.DataTypeKind.Real64:
                    return 64;
                case EdsParser.DataTypeKind.Integer40:
                    return 40;
                case EdsParser.DataTypeKind.Integer48:
                    return 48;
                case EdsParser.DataTypeKind.Integer56:
                    return 56;
                case EdsParser.DataTypeKind.Integer64:
                    return 64;
                case EdsParser.DataTypeKind.Unsigned24:
                    return 24;
                case EdsParser.DataTypeKind.Unsigned40:
                    return 40;
                case EdsParser.DataTypeKind.Unsigned48:
                    return 48;
                case EdsParser.DataTypeKind.Unsigned56:
                    return 56;
                case EdsParser.DataTypeKind.Unsigned64:
                    return 64;
            }
            return 0;
        }

        /// <summary>
        /// Uses exact, case-sensitive string comparison. GetString886 gives EWo, three other
        /// strings give ERw, and every other text, including null, gives ERo.
        /// </summary>
        internal static EcEsiInfoOdAccessFlags ToAccessFlags(this EcEsiInfoOdAccessFlags flags, string access) {
            if (access == StringTable.GetString886()) {
                return EcEsiInfoOdAccessFlags.EWo;
            }
            if (access == StringTable.GetString887() || access == StringTable.GetString1014() || access == StringTable.GetString1015()) {
                return EcEsiInfoOdAccessFlags.ERw;
            }
            return EcEsiInfoOdAccessFlags.ERo;
        }
    }

    /// <summary>
    /// Keeps all lines in memory so that SectionMatcher can move back and forth by line index.
    /// </summary>
    internal class EdsReader {
        public IList<string> Lines {
            get { return lines; }
            private set { lines = value; }
        }

        private EdsReader(IList<string> lines) {
            Lines = lines;
        }

        /// <summary>
        /// Any read failure returns null instead of throwing.
        /// </summary>
        public static EdsReader FromFile(string path) {
            try {
                return new EdsReader(new List<string>(File.ReadAllLines(path)));
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Disposing the StreamReader also closes the caller's stream, so the stream is closed once
        /// this returns. Any read failure returns null.
        /// </summary>
        public static EdsReader FromStream(System.IO.Stream stream) {
            try {
                var result = new List<string>();
                using (var reader = new System.IO.StreamReader(stream)) {
                    string line;
                    while ((line = reader.ReadLine()) != null) {
                        result.Add(line);
                    }
                }
                return new EdsReader(result);
            } catch (Exception) {
                return null;
            }
        }

        private IList<string> lines;
    }

    /// <summary>
    /// lineIndex is one past the last matched line, and FindEntry resumes at lineIndex - 1. label
    /// and content hold the groups of the last matched key line, and parts holds the
    /// backslash-separated pieces of the last matched section name.
    /// </summary>
    internal class ParseCursor {
        public int lineIndex;

        /// <summary>
        /// Gives the copy its own parts list, so later changes to the list of one cursor do not
        /// show in the other.
        /// </summary>
        public ParseCursor Clone() {
            ParseCursor copy = (ParseCursor) MemberwiseClone();
            copy.parts = new List<string>(parts);
            return copy;
        }

        public string label = StringTable.GetString58();

        public string content = StringTable.GetString58();

        public List<string> parts = new List<string>();
    }

    /// <summary>
    /// prefixMatch chooses StartsWith over whole-name comparison in TryMatchEntry.
    /// requiredMatchCount is which matching header, counted from the scan start, FindEntry stops
    /// at; the default of 1 means the first.
    /// </summary>
    internal class ParseOptions {
        public bool prefixMatch;

        public ParseOptions Clone() {
            return (ParseOptions) MemberwiseClone();
        }

        public uint requiredMatchCount = 1;
    }

    internal class SectionMatcher {
        public const string Indent = "    ";

        public ParseOptions options = new ParseOptions();

        public ParseCursor cursor = new ParseCursor();

        public EdsReader Source {
            get { return source; }
        }

        public SectionMatcher(EdsReader reader) {
            source = reader;
        }

        /// <summary>
        /// Replaces cursor with a copy, so any ParseCursor reference a caller kept no longer moves
        /// with the matcher.
        /// </summary>
        public void CloneCursor() {
            cursor = cursor.Clone();
        }

        /// <summary>
        /// A fresh cursor has lineIndex 0, so the next scan starts at the first line.
        /// </summary>
        public void ResetCursor() {
            cursor = new ParseCursor();
        }

        /// <summary>
        /// Needed after a section lookup, because FindEntry resumes at lineIndex - 1, the header
        /// line itself.
        /// </summary>
        public void AdvanceLine() {
            cursor.lineIndex++;
        }

        /// <summary>
        /// The section regex group is compared case-insensitively, either as a prefix or as a whole
        /// name, depending on options. On a match, cursor.parts is replaced by the name's
        /// backslash-separated pieces.
        /// </summary>
        public bool TryMatchEntry(string line, string sectionName, ref string matched) {
            Match match = sectionRegex.Match(line);
            if (match.Success) {
                string found = match.Groups[StringTable.GetString1016()].Value;
                if (options.prefixMatch ? found.StartsWith(sectionName, StringComparison.InvariantCultureIgnoreCase) : string.Compare(found, sectionName, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    matched = found;
                    string[] segments = matched.Split('\\');
                    cursor.parts = new List<string>(segments);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With no key, the scan stops at the matching header and leaves lineIndex one past it.
        /// </summary>
        public bool FindSection(string sectionName) {
            string value = StringTable.GetString58();
            return FindEntry(sectionName, null, ref value);
        }

        /// <summary>
        /// Scanning resumes at lineIndex - 1, so right after a section lookup this returns the same
        /// header again unless AdvanceLine was called.
        /// </summary>
        public bool FindNextSection() {
            string value = StringTable.GetString58();
            return FindEntry(null, null, ref value);
        }

        /// <summary>
        /// Applies the same prefix rules as TryParsePrefixedNumber, but for uint. A base-8
        /// conversion that throws, a decimal overflow or non-numeric text all give false. The value
        /// text arrives already trimmed by TryMatchKey.
        /// </summary>
        public bool TryReadUInt(string sectionName, string key, ref uint value) {
            string text = StringTable.GetString58();
            if (!FindEntry(sectionName, key, ref text)) {
                return false;
            }
            if (text.StartsWith(StringTable.GetString781()) && uint.TryParse(text.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out value)) {
                return true;
            }
            try {
                if (text.StartsWith(StringTable.GetString22())) {
                    value = Convert.ToUInt32(text, 8);
                    return true;
                }
            } catch (Exception) {
                return false;
            }
            return uint.TryParse(text, out value);
        }

        /// <summary>
        /// Values above 65535 give false and leave value unchanged; for example, 70000 is rejected.
        /// </summary>
        public bool TryReadUShort(string sectionName, string key, ref ushort value) {
            uint number = 0;
            if (!TryReadUInt(sectionName, key, ref number)) {
                return false;
            }
            if (number <= ushort.MaxValue) {
                value = (ushort) number;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Values above 255 give false and leave value unchanged.
        /// </summary>
        public bool TryReadByte(string sectionName, string key, ref byte value) {
            uint number = 0;
            if (!TryReadUInt(sectionName, key, ref number)) {
                return false;
            }
            if (number <= byte.MaxValue) {
                value = (byte) number;
                return true;
            }
            return false;
        }

        /// <summary>
        /// value is left unchanged when the key is not found.
        /// </summary>
        public bool TryReadString(string sectionName, string key, ref string value) {
            return FindEntry(sectionName, key, ref value);
        }

        /// <summary>
        /// The key group is compared case-insensitively. On a match, the label and content groups
        /// are saved on the cursor and the value group is returned trimmed.
        /// </summary>
        private bool TryMatchKey(string line, string key, ref string value) {
            Match match = keyValueRegex.Match(line);
            if (match.Success && string.Compare(match.Groups[StringTable.Text425()].Value, key, StringComparison.InvariantCultureIgnoreCase) == 0) {
                cursor.label = match.Groups[StringTable.GetString1017()].Value;
                cursor.content = match.Groups[StringTable.GetString1018()].Value;
                value = match.Groups[StringTable.GetString1019()].Value.Trim();
                return true;
            }
            return false;
        }

        /// <summary>
        /// With sectionName null, scanning starts already inside the current section. The first
        /// header line then ends it: false when a key was wanted, or true positioned after that
        /// header when none was. With a section name, headers are tested until the
        /// requiredMatchCount-th match, and with no key the scan stops there. With a key, the
        /// following lines are searched, and header lines are no longer treated specially. Lines
        /// starting with GetString64 are skipped throughout.
        /// </summary>
        private bool FindEntry(string sectionName, string key, ref string value) {
            int matchCount = 0;
            bool anySection = sectionName == null;
            bool noKey = key == null;
            bool inSection = anySection;
            for (int i = cursor.lineIndex < 1 ? 0 : cursor.lineIndex - 1; i < source.Lines.Count; i++) {
                string line = source.Lines[i].Trim();
                if (!line.StartsWith(StringTable.GetString64())) {
                    if (anySection && line.StartsWith(StringTable.GetString76())) {
                        if (!noKey) {
                            return false;
                        }
                        cursor.lineIndex = i + 1;
                        return true;
                    }
                    if (inSection) {
                        if (TryMatchKey(line, key, ref value)) {
                            cursor.lineIndex = i + 1;
                            return true;
                        }
                    } else if (line.StartsWith(StringTable.GetString76())) {
                        string matched = StringTable.GetString58();
                        if (TryMatchEntry(line, sectionName, ref matched)) {
                            matchCount++;
                        }
                        // Recomputed at every header until the required count is reached; after
                        // that the inSection branch is taken and this is not evaluated again.
                        inSection = matchCount == options.requiredMatchCount;
                        if ((inSection && noKey)) {
                            cursor.lineIndex = i + 1;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Its named group supplies the section name that TryMatchEntry compares. Built once,
        /// ignoring case.
        /// </summary>
        private static readonly Regex sectionRegex = new Regex(StringTable.GetString1020(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// IgnorePatternWhitespace makes whitespace inside the pattern insignificant; its groups
        /// supply the key, label, content and value that TryMatchKey reads.
        /// </summary>
        private static readonly Regex keyValueRegex = new Regex(StringTable.GetString1021(), RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);

        private readonly EdsReader source;
    }
}
