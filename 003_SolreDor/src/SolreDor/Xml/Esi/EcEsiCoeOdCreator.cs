/*
 * Builds a local CoE object dictionary from the object dictionary declared for a slave in its ESI
 * information. CreateOd walks the declared objects and creates one EcEsiCoeOdObject for each.
 * CreateObjectEntries then resolves the object's type name in the parent's data type table and
 * hands the item to CreateObjectEntry, which dispatches on the kind of type. Simple and enum types
 * become one entry, arrays become one entry per element, and complex types are built again for
 * each sub item. A Temp1 instance carries the name, sub index, info, type and flags of the item
 * being built down this recursion, so each level can override them. AccessFlags derives the
 * per-state access for each entry, and EcEsiInfoOdFlagsFromEcEsiCoeOdFlags maps entry flags back
 * to ESI flags.
 */
using System;
using System.Linq;
using DraneZa;
using Logger = DraneZa.Logger;

namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// Class to create a local CoE object dictionary
    /// </summary>
    public partial class EcEsiCoeOdCreator
    {
        #region Private data members

        /// <summary>
        /// The slave which is used
        /// </summary>
        private readonly EcEsiConfigSlave _slave;

        /// <summary>
        /// Name of the sub-item 0 (number of entries), as the ESI object dictionary creator
        /// names it.
        /// </summary>
        private static string SubIdx000Name
        {
            // Compared by exact Equals against sub-item names in the complex and array builders,
            // and used as the name of the sub index 0 item that AddSubIndex000ValueEntry inserts.
            get { return App.Strings.StringTable.GetString947(); }
        }

        /// <summary>
        /// Format of the sub-item name looked up in the object info, {0} is the sub index.
        /// </summary>
        private static string SubIdxFormat
        {
            // Applied through string.Format with one argument, either a sub index or a running
            // sub-item position, to build the name searched for in the object info sub items.
            get { return App.Strings.StringTable.GetString946(); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of class EcEsiCoeOdCreator
        /// </summary>
        /// <param name="slave">Slave to act with</param>
        public EcEsiCoeOdCreator(EcEsiConfigSlave slave)
        {
            // The slave supplies the name used in engine notifications and becomes the Slave of
            // the created dictionary; the parameterless CreateOd returns null when it is null.
            _slave = slave;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a local CoE object dictionary
        /// </summary>
        /// <returns>Local object dictionary</returns>
        public EcEsiCoeOd CreateOd(bool loadIndicesOnly= false)
        {
            // Each guard returns null instead of throwing, so the caller gets the same null
            // whether the slave, its information, its first profile or that profile's dictionary
            // is missing.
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

            // Only the first profile's dictionary is used, and the engine is taken from the
            // slave's configuration device.
            var appInstance = _slave.ConfigurationDevice.EsiEngine;
            var esiInfoOd = _slave.Information.FirstProfile.ObjectDictionary;
            return CreateOd(appInstance, esiInfoOd);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Creates a local CoE object dictionary
        /// </summary>
        /// <param name="appInstance">The instance of the engine</param>
        /// <param name="esiInfoOd">The declaration object dictionary</param>
        /// <returns>Local object dictionary</returns>
        public EcEsiCoeOd CreateOd(EcEsiEngineApp appInstance, EcEsiInfoOd esiInfoOd)
        {
            // AssertArgument is given the condition that must hold; a true result is treated as a
            // failed check and the method returns null.
            if (Logger.InternalError.AssertArgument(appInstance != null, "appInstance")) return null;
            if (Logger.InternalError.AssertArgument(esiInfoOd != null, "esiInfoOd")) return null;

            // OD
            var result = new EcEsiCoeOd(appInstance, _slave, esiInfoOd);

            // Objects
            using (var progressBar = EcProgressBar.Create(esiInfoOd.Objects.Count))
            {
                // The objects are visited in the order of esiInfoOd.Objects, but result.Objects is
                // a SortedDictionary, so the finished dictionary is ordered by index either way.
                foreach (var esiInfoOdObject in esiInfoOd.Objects)
                {
                    var esiObjInfo = esiInfoOdObject.Value;

                    // Object
                    var objE = new EcEsiCoeOdObject(result)
                    {
                        Index = esiInfoOdObject.Key,
                        Name = EcEsiText.Get(esiObjInfo.Name),
                        DependOnSlot = esiObjInfo.DependOnSlot,
                        BitSize = esiObjInfo.BitSize
                    };

                    // References to data type
                    // Find appropriate data type and it's subindices
                    CreateObjectEntries(objE, esiObjInfo);

                    // A false result from Update is treated as a cancel: the whole build returns
                    // null and the partly filled dictionary is dropped. The check runs after the
                    // object's entries are built but before the object is stored.
                    if (!progressBar.Update())
                    {
                        return null;
                    }

                    // An object whose type could not be resolved is still added here, just with no
                    // entries. Add throws if the same index is added twice.
                    result.Objects.Add(esiInfoOdObject.Key, objE);
                }
            }

            return result;
        }

        /// <summary>
        /// Derives the access that one EtherCAT state grants to an entry. Each restriction value is
        /// tested for the states it names, the requested state selects one read flag and one write
        /// flag, and a restriction narrows the base access only when one is set. Example: with
        /// access ERw, no read restriction and WriteRestrictions EPreOp, PreOp gives wPreOp true,
        /// so the result is EReadWrite. SafeOp gives wSafeOp false, so ww becomes false and the
        /// result is EReadOnly.
        /// </summary>
        internal static EcEsiCoeOdAccessFlags AccessFlags(EcEsiCoeOdEthercatState state, EcEsiInfoOdAccess esiAccessAttributes)
        {
            if (esiAccessAttributes == null)
            {
                // With no access attributes, every state is treated as read only.
                return EcEsiCoeOdAccessFlags.EReadOnly;
            }

            // Check if one of the read accesses is restricted
            var rPreOp = ((esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOp)
                       || (esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
                       || (esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp));

            var wPreOp = ((esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOp)
                       || (esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
                       || (esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp));

            // Each flag is true when the restriction names that state. For example, EPreOpSafeOp
            // sets the PreOp and SafeOp flags but not the Op flag.
            var rSafeOp = ((esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
                        || (esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOp)
                        || (esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp));

            var wSafeOp = ((esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpSafeOp)
                        || (esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOp)
                        || (esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp));

            var rOp = ((esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp)
                    || (esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp)
                    || (esiAccessAttributes.ReadRestrictions == EcEsiInfoOdAccessRestrictions.EOp));

            var wOp = ((esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EPreOpOp)
                    || (esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.ESafeOpOp)
                    || (esiAccessAttributes.WriteRestrictions == EcEsiInfoOdAccessRestrictions.EOp));

            // Default is without restrictions
            var r = rOp;
            var w = wOp;
            // Any state other than PreOp and SafeOp, including Op, keeps the Op flags chosen
            // above.
            switch (state)
            {
                case EcEsiCoeOdEthercatState.EPreop:
                    r = rPreOp;
                    w = wPreOp;
                    break;
                case EcEsiCoeOdEthercatState.ESafeop:
                    r = rSafeOp;
                    w = wSafeOp;
                    break;
            }

            // Result
            var rw = ((esiAccessAttributes.AccessFlags == EcEsiInfoOdAccessFlags.ERw)
                   || (esiAccessAttributes.AccessFlags == EcEsiInfoOdAccessFlags.ERo));
            // Read starts as allowed only for ERw or ERo. It is narrowed by the state flag only
            // when a read restriction exists, so with ENoRestrictions the value of r is ignored.
            if (esiAccessAttributes.ReadRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions)
            {
                rw = (rw && r);
            }

            var ww = ((esiAccessAttributes.AccessFlags == EcEsiInfoOdAccessFlags.ERw)
                   || (esiAccessAttributes.AccessFlags == EcEsiInfoOdAccessFlags.EWo));
            // Write follows the same rule: the base allows it for ERw or EWo, and a write
            // restriction then limits it to the states it names.
            if (esiAccessAttributes.WriteRestrictions != EcEsiInfoOdAccessRestrictions.ENoRestrictions)
            {
                ww = (ww && w);
            }

            // Both directions allowed gives read-write; otherwise read wins over write, and
            // neither gives no access.
            if (rw && ww)
            {
                return EcEsiCoeOdAccessFlags.EReadWrite;
            }

            if (rw)
            {
                return EcEsiCoeOdAccessFlags.EReadOnly;
            }

            if (ww)
            {
                return EcEsiCoeOdAccessFlags.EWriteOnly;
            }

            // Reached when the base flag grants neither direction, or when the restrictions
            // exclude this state for both read and write.
            return EcEsiCoeOdAccessFlags.ENoAccess;
        }

        /// <summary>
        /// Convert EcEsiCoeOdFlags to EcEsiInfoOdFlags
        /// </summary>
        /// <param name="flags">Source EcEsiCoeOdFlags</param>
        /// <returns>Destination EcEsiInfoOdFlags</returns>
        internal static EcEsiInfoOdFlags EcEsiInfoOdFlagsFromEcEsiCoeOdFlags(EcEsiCoeOdFlags flags)
        {
            // Category is always set to optional, because EcEsiCoeOdFlags has no category to copy.
            // Access starts as a new default instance that the state checks below may fill in.
            var infoOdFlags = new EcEsiInfoOdFlags
            {
                Category = EcEsiInfoOdCategory.EOptional,
                Access = new EcEsiInfoOdAccess()
            };

            // pdo mapping
            if (flags.RxPdoMapping && flags.TxPdoMapping)
            {
                // This is the reverse of CreateOdEntry, where ETxOrRxPdo sets both mapping flags.
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
            }
            else if (flags.RxPdoMapping)
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ERxPdo;
            }
            else if (flags.TxPdoMapping)
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxPdo;
            }
            else
            {
                infoOdFlags.PdoMapping = EcEsiInfoOdPdoMapping.ENone;
            }

            // EtherCAT states
            if ((flags.PreOpAccess == EcEsiCoeOdAccessFlags.EReadWrite) && 
                (flags.OpAccess == EcEsiCoeOdAccessFlags.EReadWrite) && 
                (flags.SafeOpAccess == EcEsiCoeOdAccessFlags.EReadWrite))
            {
                // Only two access patterns are mapped back. The first is read-write in all three
                // states. The second is read-write in PreOp with read-only in SafeOp and Op, which
                // is what AccessFlags produces for ERw with a PreOp write restriction. Any other
                // combination leaves Access at its defaults.
                infoOdFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
            }
            else if ((flags.PreOpAccess == EcEsiCoeOdAccessFlags.EReadWrite) && 
                (flags.OpAccess == EcEsiCoeOdAccessFlags.EReadOnly) && 
                (flags.SafeOpAccess == EcEsiCoeOdAccessFlags.EReadOnly))
            {
                infoOdFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
                infoOdFlags.Access.WriteRestrictions = EcEsiInfoOdAccessRestrictions.EPreOp;
            }

            // Backup & settings
            infoOdFlags.Backup = flags.Backup;
            // Backup and Setting are copied as nullable values, so an unset flag stays null.
            infoOdFlags.Setting = flags.Setting;

            return infoOdFlags;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Creates the local object dictionary entries
        /// </summary>
        /// <param name="obj">Local object dictionary object</param>
        /// <param name="eesc">Subitem control</param>
        /// <returns>Result</returns>
        private EcEsiCoeOdEntry CreateOdEntry(EcEsiCoeOdObject obj, IEsiEngineSubitemControl eesc)
        {
            // Data type
            var esiDataType = EcEsiCoeOdDataType.ENoEntry;
            // Parse receives ENoEntry as its starting value, and CreateArrayObjectEntry compares
            // the result against ENoEntry. Value and Flags in the initializer below are nested
            // initializers. They set members on the instances created by the constructor rather
            // than using the protected setters. AccessFlags is evaluated once for each of the
            // three states.
            esiDataType = EcEsiCoeOdDataTypeHelper.Parse(esiDataType, eesc.DataType.Name);

            // Entry
            var entry =
                new EcEsiCoeOdEntry
                {
                    SubIndex = (uint)eesc.Index,
                    BitSize = eesc.DataType.BitSize,
                    Value = { Type = esiDataType },
                    Name =  eesc.Name,
                    Flags =
                    {
                        RxPdoMapping = (eesc.Flags.PdoMapping == EcEsiInfoOdPdoMapping.ERxPdo) ||
                                       (eesc.Flags.PdoMapping == EcEsiInfoOdPdoMapping.ETxOrRxPdo),
                        TxPdoMapping = (eesc.Flags.PdoMapping == EcEsiInfoOdPdoMapping.ETxPdo) ||
                                       (eesc.Flags.PdoMapping == EcEsiInfoOdPdoMapping.ETxOrRxPdo),
                        PreOpAccess =
                            AccessFlags(EcEsiCoeOdEthercatState.EPreop,
                                        eesc.Flags.Access),
                        SafeOpAccess =
                            AccessFlags(EcEsiCoeOdEthercatState.ESafeop,
                                        eesc.Flags.Access),
                        OpAccess =
                            AccessFlags(EcEsiCoeOdEthercatState.EOp,
                                        eesc.Flags.Access),
                        Backup = eesc.Flags.Backup,
                        Setting = eesc.Flags.Setting
                    }
                };

            // Without info, the entry keeps empty default values and limits.
            if (eesc.Info != null)
            {
                // Any exception raised while converting defaults, units or limits is swallowed.
                // Whatever was set before it stays, and the entry is still stored below.
                try
                {
                    // Only one default source is used, in the order string, raw data, then numeric
                    // value.
                    if (eesc.Info.DefaultString != null)
                    {
                        // Default string
                        var encoder = new System.Text.ASCIIEncoding();
                        // Strings are encoded as ASCII, so in .NET any non-ASCII character becomes
                        // a question mark byte.
                        entry.Value.RawValue = encoder.GetBytes(eesc.Info.DefaultString);
                    }
                    else if (eesc.Info.DefaultData != null)
                    {
                        // Default data
                        entry.Value.RawValue = eesc.Info.DefaultData;
                    }
                    else if (eesc.Info.DefaultValue != null)
                    {
                        // Default value
                        entry.Value.RawValue = (esiDataType == EcEsiCoeOdDataType.EReal32)
                                                   ? BitConverter.GetBytes((float)(eesc.Info.DefaultValue.Value))
                                                   : BitConverter.GetBytes(eesc.Info.DefaultValue.Value);
                    }

                    // Units
                    if (eesc.Info.Unit != null)
                    {
                        // Unit stays null when the info gives none.
                        entry.Unit = (uint)eesc.Info.Unit;
                    }

                    // Min value
                    if (eesc.Info.MinData != null)
                    {
                        // Minimum data
                        entry.MinValue.Type = esiDataType;
                        // A limit's Type is set only when that limit exists, so an entry without
                        // limits keeps the default Type on MinValue and MaxValue.
                        entry.MinValue.RawValue = eesc.Info.MinData;
                    }
                    else if (eesc.Info.MinValue != null)
                    {
                        // Minimum value
                        entry.MinValue.Type = esiDataType;
                        // For REAL32 the number is cast to float, so GetBytes yields 4 bytes in
                        // single-precision format. Other types get the bytes of the value's own
                        // type, in machine byte order. The same rule is used for the default value
                        // and the maximum.
                        entry.MinValue.RawValue = (esiDataType == EcEsiCoeOdDataType.EReal32)
                                                      ? BitConverter.GetBytes((float)(eesc.Info.MinValue.Value))
                                                      : BitConverter.GetBytes(eesc.Info.MinValue.Value);
                    }

                    // Max value
                    if (eesc.Info.MaxData != null)
                    {
                        // Maximum data
                        entry.MaxValue.Type = esiDataType;
                        entry.MaxValue.RawValue = eesc.Info.MaxData;
                    }
                    else if (eesc.Info.MaxValue != null)
                    {
                        // Maximum value
                        entry.MaxValue.Type = esiDataType;
                        entry.MaxValue.RawValue = (esiDataType == EcEsiCoeOdDataType.EReal32) ?
                            BitConverter.GetBytes((float)(eesc.Info.MaxValue.Value)) : BitConverter.GetBytes(eesc.Info.MaxValue.Value);
                    }
                }
                catch
                {
                }
            }

            // If the object already has an entry at this sub index, the new entry is not stored,
            // but it is still returned to the caller.
            var subIdxU = (uint)eesc.Index;
            if (!obj.Entries.ContainsKey(subIdxU))
            {
                obj.Entries.Add(subIdxU, entry);
            }

            return entry;
        }

        /// <summary>
        /// Creates an enum entry
        /// </summary>
        /// <param name="obj">Local object dictionary object</param>
        /// <param name="eesc">Subitem control</param>
        private void CreateOdEnumEntry(EcEsiCoeOdObject obj, IEsiEngineSubitemControl eesc)
        {
            // CreateObjectEntry calls this only after an is-check for the enum type, so the cast
            // yields the enum descriptor.
            var esiDtor = eesc.DataType as EcEsiInfoOdDataTypeEnum;
            var entry = CreateOdEntry(obj, eesc);

            if (entry != null)
            {
                // A new descriptor is attached each time. Constants keep their ESI order, and
                // their names are resolved through EcEsiText.
                entry.CoeOdEnumDescription = new EcEsiCoeOdEnumDtor();
                foreach (var esiDtorValue in esiDtor.Constants)
                {
                    var enumConstant = new EcEsiCoeOdEnumConstant { Name = EcEsiText.Get(esiDtorValue.Text), Value = esiDtorValue.Enum };
                    entry.CoeOdEnumDescription.Constants.Add(enumConstant);
                }
            }
        }

        /// <summary>
        /// Creates an entry of a complex type
        /// </summary>
        /// <param name="obj">Local object dictionary object</param>
        /// <param name="esiObject">ESI object dictionary object</param>
        /// <param name="eesc">Subitem control</param>
        internal void CreateComplexObjectEntry(EcEsiCoeOdObject obj, EcEsiInfoOdObject esiObject, IEsiEngineSubitemControl eesc)
        {
            // Returns without building anything when any argument is null; the same AssertArgument
            // convention as in CreateOd applies.
            if (Logger.InternalError.AssertArgument(obj != null && esiObject != null && eesc != null, "parameters"))
            {
                return;
            }

            // When reached through CreateObjectEntry, the is-check there guarantees that this cast
            // yields the complex descriptor.
            var esiDtor = eesc.DataType as EcEsiInfoOdDataTypeComplex;

            // Loop all subitems
            var subItemIdx = 0;
            // Sub items are built in the collection's order, and subItemIdx counts the position,
            // starting at 0.
            foreach (var subItem in esiDtor.SubItems)
            {
                // Corresponding subitem

                // Data type
                EcEsiInfoOdDataType esiDataType;

                // Flags
                var esiFlags = eesc.Flags;

                var esiSubItem = subItem.Value;

                // Index takes the declared SubIndex and falls back to the running position. For
                // example, a third sub item with no SubIndex gets index 2. The object's name is
                // only a starting value and is replaced once the type resolves.
                var temp = new Temp1()
                {
                    Flags =  eesc.Flags,
                    Index = (int)(esiSubItem.SubIndex ?? (uint)subItemIdx),
                    Name =  EcEsiText.Get(esiObject.Name)
                };

                // An undeclared sub-item type ends the whole loop. Sub items already built keep
                // their entries, but later ones get none.
                if (!esiObject.Parent.DataTypes.TryGetValue(esiSubItem.TypeName, out esiDataType))
                {
                    // Data type not declared
                    obj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name, esiSubItem.TypeName);
                    return;
                }
                temp.DataType = esiDataType;
                temp.Name = esiSubItem.Name;
                // A sub item's own flags override the flags inherited from the enclosing item.
                temp.Flags = esiSubItem.Flags ?? esiFlags;

                // Subitem info
                if (esiObject.Info != null)
                {
                    var searchName = temp.Name;
                    // The sub index 0 item is looked up under the formatted name for its position,
                    // for example SubIdxFormat applied to 0. Other sub items are looked up under
                    // their own name, and the first info sub item with that name supplies the
                    // info.
                    if (temp.Name.Equals(SubIdx000Name))
                    {
                        searchName = string.Format(SubIdxFormat, subItemIdx);
                    }
                    var esiSubItem2 = esiObject.Info.SubItems.FirstOrDefault(i => i.Name.Equals(searchName));
                    if (esiSubItem2 != null && esiSubItem2.Info != null)
                    {
                        temp.Info = esiSubItem2.Info;
                    }
                }

                // The build recurses through CreateObjectEntry, so a sub item that is itself an
                // array, enum or complex type is expanded in turn.
                CreateObjectEntry(obj, esiObject, temp);

                subItemIdx++;
            }
        }

        /// <summary>
        /// Ads a value entry at subindex 0x00
        /// </summary>
        /// <param name="esiObject">ESI object dictionary object</param>
        private void AddSubIndex000ValueEntry(EcEsiInfoOdObject esiObject)
        {
            // Reads SubItems[0], so the list must not be empty; the only caller checks Count
            // greater than zero first. If a sub index 0 item is already present, nothing is
            // inserted, so repeated calls insert it only once.
            if (esiObject.Info.SubItems[0].Name.Equals(SubIdx000Name))
            {
                return;
            }

            // The default value is the number of info sub items before the insert. For example, 4
            // element items give a default of 4. In an unchecked context, the byte cast wraps
            // counts above 255.
            var esiSubitem000 = new EcEsiInfoOdSubItem(esiObject.Info)
            {
                Name = SubIdx000Name,
                Info = new EcEsiInfoOdObjectInfo { DefaultValue = (byte)esiObject.Info.SubItems.Count }
            };

            // Inserting at position 0 shifts every other info sub item and makes Count one more
            // than the number of elements. As a result, the caller's equality test fails on later
            // loop iterations.
            esiObject.Info.SubItems.Insert(0, esiSubitem000);
        }

        /// <summary>
        /// Creates an entry of an array type
        /// </summary>
        /// <param name="obj">Local object dictionary object</param>
        /// <param name="esiObject">ESI object dictionary object</param>
        /// <param name="eesc">Subitem control</param>
        internal void CreateArrayObjectEntry(EcEsiCoeOdObject obj, EcEsiInfoOdObject esiObject, IEsiEngineSubitemControl eesc)
        {
            if (Logger.InternalError.AssertArgument(obj != null && esiObject != null && eesc != null, "parameters"))
            {
                return;
            }

            // Only one-dimensional arrays are expanded. Any other dimension count sends an info
            // notification and creates no entries.
            var esiDtor = eesc.DataType as EcEsiInfoOdDataTypeArray;
            // Number of dimensions
            if (esiDtor.Dim.Length != 1)
            {
                // Not yet supported
                obj.Od.AppInstance.Notify(EcEsiEngineCode.EInfUnableToHandleCoeOdObject, obj.Od.Slave.Name, obj.CoEDataTypeIdx);
                return;
            }

            // Number of array elements
            var elements = esiDtor.Dim[0].Elements;
            var esiDataType = EcEsiCoeOdDataType.ENoEntry;
            esiDataType = EcEsiCoeOdDataTypeHelper.Parse(esiDataType, eesc.DataType.Name);
            // If the array type's own name parses as a CoE data type, the array is treated as one
            // value. It gets a single entry whose DataType is the array descriptor itself.
            // Otherwise, each element gets its own entry typed with the base type.
            if (esiDataType != EcEsiCoeOdDataType.ENoEntry)
            {
                elements = 1;
            }

            // Create subitems in for loop when an array represents the datatype

            // Local subindex
            var localSubIndex = eesc.Index;

            // Loop all subitems
            for (var arrayElement = 0; arrayElement < elements; arrayElement++)
            {
                // Base datatype id
                if (esiDtor.BaseTypeName == null)
                {
                    // Not yet supported
                    obj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdBaseTypeNameIsNotDeclared, _slave.Name, esiDtor.Name);
                    return;
                }

                // Base type
                EcEsiInfoOdDataType esiBaseType;
                // These base-type checks sit inside the loop, but their inputs do not change
                // between elements. A missing base type name or an undeclared base type therefore
                // stops before the first entry is made.
                if (!esiObject.Parent.DataTypes.TryGetValue(esiDtor.BaseTypeName, out esiBaseType))
                {
                    obj.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdDatatypeIsNotDeclared, _slave.Name,
                                              esiDtor.BaseTypeName);
                    return;
                }

                // ESI subitems
                if (esiObject.Info != null && esiObject.Info.SubItems.Count > 0 && esiObject.Info.SubItems.Count == elements)
                {
                    // Create subindex 000 value if not available
                    AddSubIndex000ValueEntry(esiObject);
                }

                // The default element name is the formatted sub index, for example SubIdxFormat
                // applied to 2 for localSubIndex 2. Just before this, a sub index 0 item is
                // inserted when the info lists exactly one sub item per element.
                var subName = string.Format(SubIdxFormat, localSubIndex);

                // Subitem info
                var temp =
                    new Temp1
                    {
                        Flags = eesc.Flags,
                        Index = localSubIndex,
                        Name = eesc.Name,
                        DataType = esiDataType == EcEsiCoeOdDataType.ENoEntry ? esiBaseType : esiDtor
                    };


                if (esiObject.Info != null)
                {
                    var searchName = eesc.Name;
                    // The info is searched under the per-element name only when the array came in
                    // under the sub index 0 name and has several elements. Otherwise every element
                    // searches by eesc.Name and finds the same info.
                    if (eesc.Name.Equals(SubIdx000Name) && elements > 1)
                    {
                        searchName = subName;
                    }
                    var esiSubItem = esiObject.Info.SubItems.FirstOrDefault(i => i.Name.Equals(searchName));
                    if (esiSubItem != null && esiSubItem.Info != null)
                    {
                        temp.Info = esiSubItem.Info;
                        // The display name is preferred, with the info sub item's own name as the
                        // fallback.
                        subName = string.IsNullOrEmpty(esiSubItem.Info.DisplayName) ? esiSubItem.Name : esiSubItem.Info.DisplayName;
                    }
                }

                if (temp.Name.Equals(SubIdx000Name))
                {
                    temp.Name = subName;
                }

                // The element gets subName when the incoming name was the sub index 0 name, when
                // there are several elements, or when info was found. A single element without
                // info keeps eesc.Name.
                if ((elements != 1) || (temp.Info != null))
                {
                    temp.Name = subName;
                }

                // The returned entry is not used; an element whose sub index is already taken is
                // dropped by CreateOdEntry.
                CreateOdEntry(obj, temp);

                // Sub indices run on from the incoming index. For example, eesc.Index 1 with 3
                // elements gives entries at 1, 2 and 3.
                localSubIndex++;
            }
        }

        /// <summary>
        /// Creates a local object dictionary entry from an ESI object dictionary object
        /// </summary>
        /// <param name="obj">Local object dictionary object</param>
        /// <param name="esiObject">ESI object dictionary object</param>
        /// <param name="eesc">Subitem control</param>
        private void CreateObjectEntry(EcEsiCoeOdObject obj, EcEsiInfoOdObject esiObject, IEsiEngineSubitemControl eesc)
        {
            // The runtime type of the descriptor is tested in this order. A type matching none of
            // the four sends an info notification and produces no entries.
            if (eesc.DataType is EcEsiInfoOdDataTypeSimple)
            {
                // Datatype is declared
                CreateOdEntry(obj, eesc);
            }
            else if (eesc.DataType is EcEsiInfoOdDataTypeArray)
            {
                CreateArrayObjectEntry(obj, esiObject, eesc);
            }
            else if (eesc.DataType is EcEsiInfoOdDataTypeEnum)
            {
                // Datatype is declared
                CreateOdEnumEntry(obj, eesc);
            }
            else if (eesc.DataType is EcEsiInfoOdDataTypeComplex)
            {
                CreateComplexObjectEntry(obj, esiObject, eesc);
            }
            else
            {
                // Not yet supported
                obj.Od.AppInstance.Notify(EcEsiEngineCode.EInfDatatypeNotFound, obj.Od.Slave.Name, obj.CoEDataTypeIdx);
            }
        }

        /// <summary>
        /// Creates an object dictionary entries
        /// </summary>
        /// <param name="objE">Local object dictionary object</param>
        /// <param name="esiObject">Declaration objects</param>
        private void CreateObjectEntries(EcEsiCoeOdObject objE, EcEsiInfoOdObject esiObject)
        {
            EcEsiInfoOdDataType esiDataType;

            // Search the data type from look up table
            if (!esiObject.Parent.DataTypes.TryGetValue(esiObject.TypeName, out esiDataType))
            {
                // Data type not found
                objE.Od.AppInstance.Notify(EcEsiEngineCode.EWrnCoeOdDatatypeIsNotDeclared,
                                          _slave.Name, esiObject.TypeName);
                // With an unresolved type, the object keeps no entries, but CreateOd still adds it
                // to the dictionary.
                return;
            }

            // The top-level item starts at sub index 0 with the object's own flags, info and
            // resolved name; nested builders derive their own Temp1 from it.
            var temp = new Temp1
                           {
                Flags = esiObject.Flags,
                Info = esiObject.Info,
                Index = 0,
                Name = EcEsiText.Get(esiObject.Name),
                DataType = esiDataType
            };


            // Create the local entries
            CreateObjectEntry(objE, esiObject, temp);
        }

        #endregion

        #region Internal types

        /// <summary>
        /// A mutable carrier for one item, so each builder can fill in or override the name, index,
        /// info, type and flags before passing it on.
        /// </summary>
        internal class Temp1 : IEsiEngineSubitemControl
        {
            public string Name { get; set; }
            public int Index { get; set; }
            public EcEsiInfoOdObjectInfo Info { get; set; }
            public EcEsiInfoOdDataType DataType { get; set; }
            public EcEsiInfoOdFlags Flags { get; set; }
        }

        /// <summary>
        /// A read-only view of one item to build. CreateOdEntry reads all five members: the name,
        /// sub index, ESI info, data type descriptor and flags.
        /// </summary>
        internal interface IEsiEngineSubitemControl
        {
            string Name { get; }
            int Index { get; }
            EcEsiInfoOdObjectInfo Info { get; }
            EcEsiInfoOdDataType DataType { get; }
            EcEsiInfoOdFlags Flags { get; }
        }


        #endregion
    }
}
