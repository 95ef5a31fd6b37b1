/*
 * Turns the offline object dictionary parsed from a slave's device description into a runtime
 * dictionary of objects and sub-index entries. CreateOd walks the offline objects in key order.
 * For each one, Create looks up its data type and hands a draft (name, sub-index, flags, info,
 * type) to CreateEntries, which dispatches on the kind of type. Simple types and enums become one
 * entry, arrays expand into consecutive sub-indices, and records recurse through CreateEntries for
 * every sub-item, so nested types are resolved depth-first. ConvertAccess and ConvertFlags
 * translate between the description's access declarations and per-state read/write flags, and
 * undeclared types are reported through the engine's Notify without stopping the rest of the
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using App.Strings;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Creator of OD applied in runtime mode
    /// </summary>
    public class EcEsiOdCreator
    {
        /// <summary>
        /// Slave whose description is converted; CreateOd() reads its profile and engine from it,
        /// and its Name labels the notifications raised while building.
        /// </summary>
        private readonly EcEsiConfigSlave _slave;

        /// <summary>
        /// Create instance of OD from slave
        /// </summary>
        /// <param name="slave"></param>
        public EcEsiOdCreator(EcEsiConfigSlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Create Runtime OD based on definition 
        /// </summary>
        /// <param name="loadIndicesOnly">Reserved, not evaluated</param>
        /// <returns>ESI OD or null value in case of error</returns> 
        public EcEsiOd CreateOd(bool loadIndicesOnly = false)
        {
            // Each missing link in the chain of slave, information, first profile and object
            // dictionary yields null rather than an exception, so callers must test the result.
            if (_slave == null)
            {
                return null;
            }
            
            if (_slave.Information == null)
            {
                return null;
            }

            if (_slave.Information.FirstProfile == null)
            {
                return null;
            }

            if (_slave.Information.FirstProfile.ObjectDictionary == null)
            {
                return null;
            }

            // The engine comes from the slave's parent configuration device and receives every
            // warning raised while the entries are built.
            var appInstance = _slave.ConfigurationDevice.EsiEngine;
            var offlineOd = _slave.Information.FirstProfile.ObjectDictionary;

            return CreateOd(appInstance, offlineOd);
        }

        /// <summary>
        /// Create Online OD based on predefined ESI OD
        /// </summary>
        public EcEsiOd CreateOd(EcEsiEngineApp appInstance, EcEsiInfoOd esiInfoOd)
        {
            // AssertArgument returns true when the condition fails, so each guard logs and returns
            // null.
            if (DraneZa.Logger.InternalError.AssertArgument(appInstance != null, StringTable.GetString943()))
            {
                return null;
            }
            
            if (DraneZa.Logger.InternalError.AssertArgument(esiInfoOd != null, StringTable.GetString944()))
            {
                return null;
            }

            // create OD
            var od = new EcEsiOd(appInstance, _slave, esiInfoOd);

            // The progress bar is sized to the object count and advanced once per object, and the
            // using block disposes it on every exit path, including the early return.
            using (var progress = EcProgressBar.Create(esiInfoOd.Objects.Count))
            {
                foreach (var keyvalue in esiInfoOd.Objects)
                {
                    var offlineObject = keyvalue.Value;

                    // Object-level fields are set before its entries are built, and the object
                    // carries the new OD, so Create and its helpers reach the engine and slave
                    // through runtimeObject.Od.
                    var runtimeObject = new EcEsiOdObject(od)
                    {
                        Index = keyvalue.Key,
                        Name = EcEsiText.Get(offlineObject.Name),
                        DependOnSlot = offlineObject.DependOnSlot,
                        BitSize = offlineObject.BitSize
                    };

                    // Create returns nothing, so an object whose type is undeclared is still added
                    // below, just with no entries.
                    Create(runtimeObject, offlineObject);

                    // When Update returns false the build stops and null is returned, so the
                    // caller never receives a partly filled dictionary.
                    if (progress.Update() == false)
                    {
                        return null;
                    }

                    // Keys come from the offline dictionary's own keys, so each index is added
                    // only once.
                    od.Objects.Add(keyvalue.Key, runtimeObject);
                }
            }
            
            return od;
        }

        /// <summary>
        /// Read side of a draft entry: everything CreateEntry and the array and record expanders
        /// need to build one entry.
        /// </summary>
        internal interface IOdEntryInfo
        {
            string GetName();
            int GetSubIndex();
            EcEsiInfoOdObjectInfo GetInfo();
            
            EcEsiInfoOdDataType GetDataType();
            EcEsiInfoOdFlags GetFlags();
        }

        /// <summary>
        /// Mutable draft passed down the recursion. Each level creates a new draft, so changing one
        /// never alters its parent's, but the flags and info it holds are references to objects of
        /// the offline model.
        /// </summary>
        internal class OdEntryDraft : IOdEntryInfo
        {
            private string _name;
            private int _subIndex;
            private EcEsiInfoOdObjectInfo _info;
            private EcEsiInfoOdDataType _dataType;
            private EcEsiInfoOdFlags _flags;

            public string GetName()
            {
                return _name;
            }
            public void SetName(string value)
            {
                _name = value;
            }

            public int GetSubIndex()
            {
                return _subIndex;
            }
            public void SetSubIndex(int value)
            {
                _subIndex = value;
            }

            public EcEsiInfoOdObjectInfo GetInfo()
            {
                return _info;
            }
            public void SetInfo(EcEsiInfoOdObjectInfo value)
            {
                _info = value;
            }

            public EcEsiInfoOdDataType GetDataType()
            {
                return _dataType;
            }
            public void SetDataType(EcEsiInfoOdDataType value)
            {
                _dataType = value;
            }

            public EcEsiInfoOdFlags GetFlags()
            {
                return _flags;
            }
            public void SetFlags(EcEsiInfoOdFlags value)
            {
                _flags = value;
            }

            public OdEntryDraft()
            {
            }
        }

        /// <summary>
        /// Get flags for given EtherCAT state
        /// </summary>
        /// <param name="state">EtherCAT state</param>
        /// <param name="access">OD access declaration</param>
        /// <returns>EtherCAT flags</returns>
        internal static EcEsiOdAccessFlags ConvertAccess(EcEsiOdEthercatState state, EcEsiInfoOdAccess access)
        {
            // Read-only is the result when no access declaration exists.
            var accessFlags = EcEsiOdAccessFlags.EReadOnly;

            if (access == null)
            {
                return accessFlags;
            }

            // Each restriction value is treated as the set of states in which access is granted;
            // these six booleans say whether that set includes PreOp, SafeOp or Op, for reading
            // and for writing.
            var readStateRestrictions     = (access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOp || access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp || access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp);
            var writeStateRestrictions    = (access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOp || access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp || access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp);

            var readSafeStateRestrictions = (access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp || access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOp || access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp);
            var writeSafeStateRestrictions = (access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp || access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOp || access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp);

            var readOpStateRestrictions   = (access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp || access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp || access.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EOp);
            var writeOpStateRestrictions  = (access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp || access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp || access.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EOp);

            // Op restrictions are the default, so any state other than PreOp and SafeOp is judged
            // by the Op sets.
            var readStateRestrictionsMet  = readOpStateRestrictions;
            var writeStateRestrictionsMet = writeOpStateRestrictions;
            switch (state)
            {
                case EcEsiOdEthercatState.EPreop:
                    readStateRestrictionsMet  = readStateRestrictions;
                    writeStateRestrictionsMet = writeStateRestrictions;
                    break;
                case EcEsiOdEthercatState.ESafeop:
                    readStateRestrictionsMet  = readSafeStateRestrictions;
                    writeStateRestrictionsMet = writeSafeStateRestrictions;
                    break;
            }

            // Base rights come from the access flags. A restriction of ENone leaves them
            // unconditional; otherwise they hold only when the requested state is in the
            // restriction's set. Example: flags ERw with write restriction EPreOp give read-write
            // in PreOp but read-only in SafeOp and Op, because the SafeOp and Op write sets are
            // both false.
            var sdoRead  = access.AccessFlags == EcEsiInfoOdAccessFlags.ERw || access.AccessFlags == EcEsiInfoOdAccessFlags.ERo;
            if (access.ReadRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions)
            {
                sdoRead &= readStateRestrictionsMet;   
            }

            var sdoWrite = (access.AccessFlags == EcEsiInfoOdAccessFlags.ERw || access.AccessFlags == EcEsiInfoOdAccessFlags.EWo);
            if (access.WriteRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions)
            {
                sdoWrite &= writeStateRestrictionsMet;   
            }

            // The two booleans collapse to one of four rights, and having neither gives ENoAccess.
            if (sdoRead & sdoWrite)
            {
                accessFlags = EcEsiOdAccessFlags.EReadWrite;
            }
            else if (sdoRead)
            {
                accessFlags = EcEsiOdAccessFlags.EReadOnly;
            }
            else if (sdoWrite)
            {
                accessFlags = EcEsiOdAccessFlags.EWriteOnly;
            }
            else
            {
                accessFlags = EcEsiOdAccessFlags.ENoAccess;
            }

            return accessFlags;
        }

        /// <summary>
        /// Reverse of ConvertAccess: builds a description flags object from runtime flags. Category
        /// is always EOptional, and both Rx and Tx mapping together give ETxOrRxPdo.
        /// </summary>
        internal static EcEsiInfoOdFlags ConvertFlags(EcEsiOdFlags flags)
        {
            var odFlags = new EcEsiInfoOdFlags
            {
                Category   = EcEsiInfoOdCategory.EOptional,
                Access     = new EcEsiInfoOdAccess()
            };
            
            // pdo mapping
            if (flags.RxPdoMapping && flags.TxPdoMapping)
            {
                odFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
            }
            else if (flags.RxPdoMapping)
            {
                odFlags.PdoMapping = EcEsiInfoOdPdoMapping.ERxPdo;
            }
            else if (flags.TxPdoMapping)
            {
                odFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxPdo;
            }
            else
            {
                odFlags.PdoMapping = EcEsiInfoOdPdoMapping.ENone;
            }

            // Only two state patterns are translated. Read-write everywhere gives ERw. Read-write
            // in PreOp with read-only in SafeOp and Op gives ERw with writes restricted to PreOp,
            // which ConvertAccess turns back into the same three values. Any other combination
            // leaves Access as newly constructed.
            if (flags.PreOpAccess == EcEsiOdAccessFlags.EReadWrite && flags.OpAccess == EcEsiOdAccessFlags.EReadWrite && flags.SafeOpAccess == EcEsiOdAccessFlags.EReadWrite)
            {
                odFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
            }
            else if (flags.PreOpAccess == EcEsiOdAccessFlags.EReadWrite && flags.OpAccess == EcEsiOdAccessFlags.EReadOnly && flags.SafeOpAccess == EcEsiOdAccessFlags.EReadOnly)
            {
                odFlags.Access.AccessFlags      = EcEsiInfoOdAccessFlags.ERw;
                odFlags.Access.WriteRestrictions = EcEsiInfoOdAccessRestrictions.EPreOp;
            }

            // Backup and Setting are copied unchanged, including null.
            odFlags.Backup                  = flags.Backup;
            odFlags.Setting                 = flags.Setting;

            return odFlags;
        }

        /// <summary>
        /// Create a single entry and add it to the object (if the sub index is not used yet)
        /// </summary>
        private EcEsiOdEntry CreateEntry(EcEsiOdObject runtimeObject, IOdEntryInfo odDataType)
        {
            // The parsed type is stored in the value, reused for the minimum and maximum, and
            // decides whether numeric values are written as 32-bit floats.
            EcEsiOdDataType esiDataType = EcEsiOdDataType.ENoEntry;
            esiDataType = EcEsiOdDataTypeHelper.Parse(esiDataType, odDataType.GetDataType().Name);

            var pdoMapping = odDataType.GetFlags().PdoMapping.GetValueOrDefault();

            // Value and Flags are filled through nested initializers, which work because the
            // EcEsiOdEntry constructor already created those objects. ETxOrRxPdo sets both mapping
            // flags, and each state's access is derived separately from the same declaration.
            var odEntry = new EcEsiOdEntry
            {
                SubIndex = (uint)odDataType.GetSubIndex(),
                BitSize = odDataType.GetDataType().BitSize,
                Value = { Type = esiDataType },
                Name = odDataType.GetName(),
                Flags =
                {
                    RxPdoMapping = pdoMapping == EcEsiInfoOdPdoMapping.ERxPdo || pdoMapping == EcEsiInfoOdPdoMapping.ETxOrRxPdo,
                    TxPdoMapping = pdoMapping == EcEsiInfoOdPdoMapping.ETxPdo || pdoMapping == EcEsiInfoOdPdoMapping.ETxOrRxPdo,
                    PreOpAccess = ConvertAccess(EcEsiOdEthercatState.EPreop, odDataType.GetFlags().Access),
                    SafeOpAccess = ConvertAccess(EcEsiOdEthercatState.ESafeop, odDataType.GetFlags().Access),
                    OpAccess = ConvertAccess(EcEsiOdEthercatState.EOp, odDataType.GetFlags().Access),
                    Backup = odDataType.GetFlags().Backup,
                    Setting = odDataType.GetFlags().Setting,
                    SdoAccess = odDataType.GetFlags().SdoAccess
                }
            };

            // Info is optional; without it the entry keeps only its type, with no raw default,
            // limits or unit.
            var info = odDataType.GetInfo();

            if (info != null)
            {
                // An exception in any step ends the rest of the block, but values assigned before
                // it stay on the entry.
                try
                {
                    // default value
                    if (info.DefaultString != null)
                    {
                        // Defaults follow a fixed priority: a string, then raw data, then a
                        // numeric value, and only the first present one is used. Strings are
                        // stored as ASCII bytes, so characters outside that range become
                        // ASCIIEncoding's replacement character.
                        var encoding = new ASCIIEncoding();
                        odEntry.Value.RawValue = encoding.GetBytes(info.DefaultString);
                    }
                    else if (info.DefaultData != null)
                    {
                        odEntry.Value.RawValue = info.DefaultData;
                    }
                    else if (info.DefaultValue.HasValue)
                    {
                        // A numeric default is narrowed to float for EReal32, giving 4 bytes;
                        // other types get BitConverter's bytes of the stored number in machine
                        // byte order.
                        odEntry.Value.RawValue = (esiDataType == EcEsiOdDataType.EReal32)
                            ? BitConverter.GetBytes((float)info.DefaultValue.Value)
                            : BitConverter.GetBytes(info.DefaultValue.Value);
                    }

                    if (info.Unit.HasValue)
                    {
                        odEntry.Unit = info.Unit;
                    }

                    // minimal value
                    if (info.MinData != null)
                    {
                        // Raw data wins over a numeric limit, in the same order as the default.
                        // The limit's type is set only when a limit is present, so an entry
                        // without a minimum keeps MinValue as constructed.
                        odEntry.MinValue.Type = esiDataType;
                        odEntry.MinValue.RawValue = info.MinData;
                    }
                    else if (info.MinValue.HasValue)
                    {
                        odEntry.MinValue.Type = esiDataType;
                        odEntry.MinValue.RawValue = (esiDataType == EcEsiOdDataType.EReal32)
                            ? BitConverter.GetBytes((float)info.MinValue.Value)
                            : BitConverter.GetBytes(info.MinValue.Value);
                    }

                    // maximal value
                    if (info.MaxData != null)
                    {
                        odEntry.MaxValue.Type = esiDataType;
                        odEntry.MaxValue.RawValue = info.MaxData;
                    }
                    else if (info.MaxValue.HasValue)
                    {
                        odEntry.MaxValue.Type = esiDataType;
                        odEntry.MaxValue.RawValue = (esiDataType == EcEsiOdDataType.EReal32)
                            ? BitConverter.GetBytes((float)info.MaxValue.Value)
                            : BitConverter.GetBytes(info.MaxValue.Value);
                    }
                }
                catch
                {
                    // values that cannot be converted are left unset
                }
            }

            var subIndex = (uint)odDataType.GetSubIndex();

            // The first entry stored for a sub-index wins; a later one with the same sub-index is
            // still built and returned but is not added to the object.
            if (!runtimeObject.Entries.ContainsKey(subIndex))
            {
                runtimeObject.Entries.Add(subIndex, odEntry);
            }

            return odEntry;
        }

        // Create entry and set `EnumDescription` property 
        private void CreateEnum(EcEsiOdObject runtimeObject, IOdEntryInfo odDataType)
        {
            // CreateEntries calls this only for EcEsiInfoOdDataTypeEnum, so on that path the cast
            // yields a non-null value.
            var enumDataType = odDataType.GetDataType() as EcEsiInfoOdDataTypeEnum;

            var odEntry = CreateEntry(runtimeObject, odDataType);

            if (odEntry != null)
            {
                // Constants are copied in declaration order, using their localized text as names.
                // The enum is attached to the returned entry, which is the stored one unless its
                // sub-index was already taken.
                odEntry.OdEnumDescription = new EcEsiOdEnumDtor();
                
                foreach (var constant in enumDataType.Constants)
                {
                    var entryConstant = new EcEsiOdEnumConstant
                    {
                        Name = EcEsiText.Get(constant.Text),
                        Value = constant.Enum,
                    };

                    odEntry.OdEnumDescription.Constants.Add(entryConstant);
                }
            }
        }

        /// <summary>
        /// Create entries of a record
        /// </summary>
        /// <param name="runtimeObject"></param>
        /// <param name="offlineObject"></param>
        /// <param name="odDataType"></param>
        internal void CreateComplexEntries(EcEsiOdObject runtimeObject, EcEsiInfoOdObject offlineObject, IOdEntryInfo odDataType)
        {
            // Returns without creating anything when any argument is null.
            if (DraneZa.Logger.InternalError.AssertArgument(runtimeObject != null && offlineObject != null && odDataType != null, StringTable.GetString945()))
            {
                return;
            }

            // Reached from CreateEntries only for record types. objectFlags are the record's own
            // flags and serve as the fallback for sub-items that have none.
            var odDataTypeComplex = odDataType.GetDataType() as EcEsiInfoOdDataTypeComplex;
            var objectFlags       = odDataType.GetFlags();

            // Counts sub-items by position from zero. It is the sub-index of a sub-item without one, and
            // builds the lookup name for sub-items whose name equals StringTable.Text666().
            int index = 0;
            foreach (var itemPair in odDataTypeComplex.SubItems)
            {
                var subItem = itemPair.Value;

                var odItem = new OdEntryDraft();
                odItem.SetFlags(odDataType.GetFlags());

                // name
                var objectName = EcEsiText.Get(offlineObject.Name);
                odItem.SetName(objectName);
                // A sub-item without an explicit sub-index gets its position. The object name set just
                // above is replaced by subItem.Name once the type is known.
                odItem.SetSubIndex((subItem.SubIndex != null) ? (int)subItem.SubIndex.Value : index);

                // datatype
                if (!offlineObject.Parent.DataTypes.TryGetValue(subItem.TypeName, out var itemDataType))
                {
                    // datatype not defined
                    runtimeObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared, _slave.Name, subItem.TypeName);
                    // An undeclared sub-item type is reported and ends the whole record, so
                    // sub-items after it get no entries.
                    return;
                }

                // name + type
                odItem.SetDataType(itemDataType);
                odItem.SetName(subItem.Name);

                // A set SDO access on the record is written into the sub-item's own flags. This
                // changes the offline model, so it persists for later builds from the same
                // description.
                if (objectFlags.SdoAccess != null)
                {
                    if (objectFlags.SdoAccess != EcEsiInfoOdSdoAccess.ENotSet && subItem.Flags != null)
                    {
                        subItem.Flags.SdoAccess = objectFlags.SdoAccess;
                    }
                }

                // The sub-item's flags win; the record's flags apply only when the sub-item has
                // none.
                odItem.SetFlags(subItem.Flags ?? objectFlags);

                // try to find info
                if (offlineObject.Info != null)
                {
                    string nameCompare = odItem.GetName();

                    if (odItem.GetName().Equals(StringTable.Text666()))
                    {
                        nameCompare = string.Format(StringTable.GetString946(), index);
                    }

                    // Uses the first info item whose name matches exactly (ordinal,
                    // case-sensitive). Example: the third sub-item, if named Text666(), is looked
                    // up with the format applied to index 2.
                    var subItemInfo = offlineObject.Info.SubItems.FirstOrDefault(n => n.Name.Equals(nameCompare));

                    // the subitem has info
                    if (subItemInfo != null && subItemInfo.Info != null)
                    {
                        odItem.SetInfo(subItemInfo.Info);
                    }
                }

                // Going back through CreateEntries lets a sub-item itself be an array, an enum or
                // a record.
                CreateEntries(runtimeObject, offlineObject, odItem);

                index++;
            }
        }

        /// <summary>
        /// Create entries from array and try to resolve the dimensions
        /// </summary>
        internal void CreateArrayEntries(EcEsiOdObject runtimeObject, EcEsiInfoOdObject offlineObject, IOdEntryInfo odDataType)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(runtimeObject != null && offlineObject != null && odDataType != null, StringTable.GetString945()))
            {
                return;
            }

            // Reached from CreateEntries only for array types.
            var odDataTypeArray = odDataType.GetDataType() as EcEsiInfoOdDataTypeArray;

            // Arrays with more or fewer than one dimension are reported as unhandled and produce
            // no entries.
            if (odDataTypeArray.Dim.Length != 1)
            {
                runtimeObject.Od.AppInstance.Notify(EcEsiEngineCode.EInfUnableToHandleOdObject, runtimeObject.Od.Slave.Name, runtimeObject.Index);
                return;
            }

            uint dim;

            EcEsiOdDataType esiDataType = EcEsiOdDataType.ENoEntry;
            esiDataType = EcEsiOdDataTypeHelper.Parse(esiDataType, odDataType.GetDataType().Name);

            // If the array's own type name parses to something other than ENoEntry, the array
            // becomes one entry typed by the array type itself. Otherwise every element of the
            // first dimension becomes an entry.
            if (esiDataType != EcEsiOdDataType.ENoEntry)
            {
                dim = 1;
            }
            else
            {
                dim = odDataTypeArray.Dim[0].Elements;
            }

            // Element sub-indices run consecutively from the draft's sub-index. An array reached
            // from Create starts at 0, so 3 elements get 0, 1 and 2.
            var index = odDataType.GetSubIndex();

            for (uint idx = 0; idx < dim; idx++)
            {
                string itemName;

                // These checks sit inside the loop but do not depend on idx, so they fail either
                // on the first pass, before any entry exists, or never.
                if (odDataTypeArray.BaseTypeName == null)
                {
                    // base datatype not declared in ESI
                    runtimeObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdBaseTypeNameIsNotDeclared, _slave.Name, odDataTypeArray.Name);
                    return;
                }

                if (!offlineObject.Parent.DataTypes.TryGetValue(odDataTypeArray.BaseTypeName, out var itemDataType))
                {
                    // base datatype not declared in ESI
                    runtimeObject.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared, _slave.Name, odDataTypeArray.BaseTypeName);
                    return;
                }

                // When the info lists exactly one sub-item per element, a sub-index 0 item is
                // prepended. After that the count is dim + 1, so later passes do not insert again.
                if (offlineObject.Info != null && offlineObject.Info.SubItems.Count > 0)
                {
                    if (offlineObject.Info.SubItems.Count == (int)dim)
                    {
                        // add sub-index 0
                        WriteSubIndexZero(offlineObject);
                    }
                }

                // determine the subitem name from attributes 
                itemName = string.Format(StringTable.GetString946(), index);
                
                var odItem = new OdEntryDraft();
                odItem.SetFlags(odDataType.GetFlags());
                odItem.SetName(odDataType.GetName());
                odItem.SetDataType((esiDataType != EcEsiOdDataType.ENoEntry) ? odDataTypeArray : itemDataType);
                odItem.SetSubIndex(index);

                if (offlineObject.Info != null)
                {
                    // Info is looked up by the array's name, or by the generated element name when
                    // the array is named Text666() and has more than one element.
                    string nameCompare = odDataType.GetName();

                    if (odDataType.GetName().Equals(StringTable.Text666()) && dim > 1)
                    {
                        nameCompare = itemName;
                    }

                    var subItemInfo = offlineObject.Info.SubItems.FirstOrDefault(n => n.Name.Equals(nameCompare));

                    // the subitem has info
                    if (subItemInfo != null && subItemInfo.Info != null)
                    {
                        // A matching info supplies the element's info and its name, with a
                        // non-empty DisplayName taking precedence over the sub-item name.
                        odItem.SetInfo(subItemInfo.Info);
                        itemName = subItemInfo.Name;

                        if (subItemInfo.Info != null && String.IsNullOrEmpty(subItemInfo.Info.DisplayName) == false)
                        {
                            itemName = subItemInfo.Info.DisplayName;
                        }

                    }
                }

                // The generated or info name replaces the array's name when that name equals
                // Text666(), when there are several elements, or when info was found; a single
                // element without info keeps the array's name.
                if (odItem.GetName().Equals(StringTable.Text666()))
                {
                    odItem.SetName(itemName);
                }

                if (dim != 1 || odItem.GetInfo() != null)
                {
                    odItem.SetName(itemName);
                }

                // Each element is built directly with CreateEntry, so element types are not
                // expanded further, even when they are records or arrays.
                CreateEntry(runtimeObject, odItem);
                index++;
            }
        }

        /// <summary>
        /// Dispatches on the runtime class of the draft's data type. A type matching none of the
        /// four classes is reported, and the object keeps no entry for it.
        /// </summary>
        private void CreateEntries(EcEsiOdObject runtimeObject, EcEsiInfoOdObject offlineObject, IOdEntryInfo odDataType)
        {
            // If direct simple item to create single EcEsiOdEntry entry
            if (odDataType.GetDataType() is EcEsiInfoOdDataTypeSimple)
            {
                CreateEntry(runtimeObject, odDataType);
            }

            // If array datatype create multiple entries array 
            else if (odDataType.GetDataType() is EcEsiInfoOdDataTypeArray)
            {
                CreateArrayEntries(runtimeObject, offlineObject, odDataType);
            }

            // If enum datatype create single entry
            else if (odDataType.GetDataType() is EcEsiInfoOdDataTypeEnum)
            {
                CreateEnum(runtimeObject, odDataType);
            }

            // If datatype record create multiple entries
            else if (odDataType.GetDataType() is EcEsiInfoOdDataTypeComplex)
            {
                CreateComplexEntries(runtimeObject, offlineObject, odDataType);
            }

            // unsupported
            else
            {
                runtimeObject.Od.AppInstance.Notify(EcEsiEngineCode.EInfDatatypeNotFound, runtimeObject.Od.Slave.Name, runtimeObject.Index);
            }
        }

        /// <summary>
        /// Top-level step for one offline object. Its data type is looked up by name in the parent
        /// dictionary's type table, and the draft starts at sub-index 0 with the object's flags,
        /// info and localized name.
        /// </summary>
        private void Create(EcEsiOdObject target, EcEsiInfoOdObject source)
        {
            if (!source.Parent.DataTypes.TryGetValue(source.TypeName, out var dt))
            {
                // datatype not declared in ESI
                target.Od.AppInstance.Notify(EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared, _slave.Name, source.TypeName);
                return;
            }

            // type found create an object including simple types
            var odDataType = new OdEntryDraft();
            
            odDataType.SetFlags(source.Flags);
            odDataType.SetInfo(source.Info);
            
            odDataType.SetSubIndex(0);
            odDataType.SetName(EcEsiText.Get(source.Name));
            odDataType.SetDataType(dt);

            CreateEntries(target, source, odDataType);
        }

        /// <summary>
        /// Adds a synthetic sub-index 0 item to the offline info unless the first item already has
        /// the GetString947 name. Its default is the item count before insertion, cast to a byte: 4
        /// items give a default of 4 and a list of 5, and counts above 255 wrap.
        /// </summary>
        private void WriteSubIndexZero(EcEsiInfoOdObject offlineObject)
        {
            // check if we have SI0
            if (offlineObject.Info.SubItems[0].Name.Equals(StringTable.GetString947()))
            {
                return;
            }

            var osi0 = new EcEsiInfoOdSubItem(offlineObject.Info)
            {
                Name = StringTable.GetString947(),
                Info = new EcEsiInfoOdObjectInfo
                {
                    DefaultValue = (ulong)(byte)offlineObject.Info.SubItems.Count,
                }
            };

            offlineObject.Info.SubItems.Insert(0, osi0);
        }
    }
}
