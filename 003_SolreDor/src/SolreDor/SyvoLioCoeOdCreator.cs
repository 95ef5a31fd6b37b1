/*
 * Builds a SyvoLioCoeOd for a slave from its ESI description. CreateOd walks the slave's
 * configuration down to the first profile's object dictionary and has EcEsiCoeOdCreator build an
 * ESI-based OD from it. It then copies each ESI object into a new SyvoLioCoeOdObject, with
 * AddEntries converting that object's entries through ConvertEnumDtor, ConvertFlags, ConvertValue
 * and ConvertDataType. The two static ConvertAccessFlags overloads translate access information in
 * opposite directions: ESI access with state restrictions into one engine access value for a given
 * state, and per-state engine flags back into ESI flags. The only state is the slave reference,
 * and each CreateOd call builds a fresh dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolreDor.EniGenerator;
using SolreDor.Xml.Esi;

namespace SolreDor
{
    /// <summary>
    /// Class for creating a COE-OD (CoE Object Dictionary) from the master point of view.
    /// </summary>
    public class SyvoLioCoeOdCreator
    {
        /// <summary>
        /// Source of the ESI data for CreateOd; it may be null, in which case CreateOd returns null
        /// instead of throwing.
        /// </summary>
        private readonly SyvoLioSlave _slave;

        /// <summary>
        /// Initializes a new instance of the SyvoLioCoeOdCreator class.
        /// </summary>
        /// <param name="slave">The SyvoLioSlave for which we want to create a COE-OD (CoE Object Dictionary) from the master point of view, can be null</param>
        public SyvoLioCoeOdCreator(SyvoLioSlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Creates a COE-OD (CoE Object Dictionary) from the master point of view
        /// </summary>
        /// <param name="loadIndicesOnly">Not evaluated, the objects always get their entries</param>
        /// <returns>The COE-OD if successful, otherwise null</returns>
        public SyvoLioCoeOd CreateOd(bool loadIndicesOnly = false)
        {
            // Each of these guards returns null as soon as one link of the configuration chain is
            // missing, so a null result covers any of these cases without saying which one failed.
            if (null == _slave)
            {
                return null;
            }

            if (null == _slave.SlaveConfig)
            {
                return null;
            }

            if (null == _slave.SlaveConfig.SlaveInfo)
            {
                return null;
            }
            
            if (null == _slave.SlaveConfig.SlaveInfo.Information.FirstProfile)
            {
                return null;
            }

            if (null == _slave.SlaveConfig.SlaveInfo.Information.FirstProfile.ObjectDictionary)
            {
                return null;
            }

            // The ESI engine and the profile's object dictionary are both handed to the ESI
            // creator below, which does the actual parsing.
            Xml.Esi.EcEsiEngineApp engineApp = _slave.SlaveConfig.SlaveInfo.ConfigurationDevice.EsiEngine;
            EcEsiInfoOd infoOd = _slave.SlaveConfig.SlaveInfo.Information.FirstProfile.ObjectDictionary;

            // create the ESI based OD
            var odCreator = new Xml.Esi.EcEsiCoeOdCreator(_slave.SlaveConfig.SlaveInfo);
            // A null ESI dictionary from the ESI creator is passed on unchanged as a null result
            // from this method.
            EcEsiCoeOd esiOd = odCreator.CreateOd(engineApp, infoOd);

            if (null == esiOd)
            {
                return null;
            }

            // create the extended OD with the ESI based information and extensions
            var engineOd = new SyvoLioCoeOd();

            // The engine dictionary is a SortedDictionary keyed by object index, so its objects
            // come out ordered by index whatever order the ESI objects are enumerated in. Add
            // throws if the same index is met twice.
            foreach (KeyValuePair<uint, Xml.Esi.EcEsiCoeOdObject> objectKeyValue in esiOd.Objects)
            {
                Xml.Esi.EcEsiCoeOdObject esiObject = objectKeyValue.Value;
                // Only the index, name, slot dependency and bit size are copied here.
                // CoEDataTypeIdx and DependOnSlotGroup keep their defaults of 0 and false.
                var engineObject = new SyvoLioCoeOdObject
                {
                    Index = objectKeyValue.Key,
                    Name = esiObject.Name,
                    DependOnSlot = esiObject.DependOnSlot,
                    BitSize = esiObject.BitSize
                };

                // The entries are filled in before the object is stored, so every object in the
                // returned dictionary already holds its converted entries.
                AddEntries(engineObject, esiObject);

                engineOd.Objects.Add(objectKeyValue.Key, engineObject);
            }

            return engineOd;
        }

        /// <summary>
        /// Gives the engine access for one ESI access description in one EtherCAT state. A null
        /// description is treated as read-only. Example: with AccessFlags ERw, ReadRestrictions
        /// ENoRestrictions and WriteRestrictions EPreOp, the state ESafeop yields read true and
        /// write false, so EReadOnly. The state EPreop yields EReadWrite.
        /// </summary>
        internal static SyvoLioCoeOdAccessFlags ConvertAccessFlags(SyvoLioCoeOdEthercatState state, EcInfoOdAccess esiAccess)
        {
            if (null == esiAccess)
            {
                return SyvoLioCoeOdAccessFlags.EReadOnly;
            }

            // Each restriction value names the states in which access is allowed: EPreOp, ESafeOp
            // and EOp alone, or the pairs EPreOpSafeOp, EPreOpOp and ESafeOpOp. These six flags
            // record, for read and for write separately, whether each state is covered.
            bool usePreOp = (esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOp || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpOp);
            bool preOpWrite = (esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOp || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpOp);
            bool useSafeOp = (esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOp || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp);
            bool safeOpWrite = (esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpSafeOp || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOp || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp);
            bool useOp = (esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EPreOpOp || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp || esiAccess.ReadRestrictions == EcInfoOdAccessRestrictions.EOp);
            bool opWrite = (esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EPreOpOp || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.ESafeOpOp || esiAccess.WriteRestrictions == EcInfoOdAccessRestrictions.EOp);

            // The Op flags are the default, so every state other than EPreop and ESafeop, Op
            // included, is judged by the Op permissions.
            bool stateRead = useOp;
            bool stateWrite = opWrite;
            switch (state)
            {
                case SyvoLioCoeOdEthercatState.EPreop:
                    stateRead = usePreOp;
                    stateWrite = preOpWrite;
                    break;
                case SyvoLioCoeOdEthercatState.ESafeop:
                    stateRead = useSafeOp;
                    stateWrite = safeOpWrite;
                    break;
            }

            // The base read right comes from the access flags alone (ERw or ERo). A restriction
            // can only narrow it, and only when it is something other than ENoRestrictions.
            // Example: ERo with restriction EOp in PreOp gives read false.
            bool read = (esiAccess.AccessFlags == EcInfoOdAccessFlags.ERw || esiAccess.AccessFlags == EcInfoOdAccessFlags.ERo);
            if (esiAccess.ReadRestrictions != EcInfoOdAccessRestrictions.ENoRestrictions)
            {
                read = read && stateRead;
            }

            // Write follows the same pattern: ERw or EWo grants it, and a write restriction other
            // than ENoRestrictions narrows it to the allowed states.
            bool write = (esiAccess.AccessFlags == EcInfoOdAccessFlags.ERw || esiAccess.AccessFlags == EcInfoOdAccessFlags.EWo);
            if (esiAccess.WriteRestrictions != EcInfoOdAccessRestrictions.ENoRestrictions)
            {
                write = write && stateWrite;
            }

            // The result is checked in the order read-write, read-only, write-only, and ENoAccess
            // is returned only when neither right survives.
            if (read && write)
            {
                return SyvoLioCoeOdAccessFlags.EReadWrite;
            }

            if (read)
            {
                return SyvoLioCoeOdAccessFlags.EReadOnly;
            }

            if (write)
            {
                return SyvoLioCoeOdAccessFlags.EWriteOnly;
            }

            return SyvoLioCoeOdAccessFlags.ENoAccess;
        }

        /// <summary>
        /// Reverse conversion from engine flags to ESI flags. Category is always EOptional. Only
        /// two access patterns set anything: read-write in all three states gives ERw. Read-write
        /// in PreOp with read-only in SafeOp and Op gives ERw restricted to writing in PreOp. Every
        /// other combination leaves Access as freshly constructed.
        /// </summary>
        internal static EcEsiInfoOdFlags ConvertAccessFlags(SyvoLioCoeOdFlags flags)
        {
            var esiFlags = new EcEsiInfoOdFlags
            {
                Category = EcEsiInfoOdCategory.EOptional,
                Access = new EcEsiInfoOdAccess()
            };

            // The two mapping booleans select one of four PDO mapping values. Both set gives
            // ETxOrRxPdo, and neither gives ENone.
            if (flags.RxPdoMapping && flags.TxPdoMapping)
            {
                esiFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxOrRxPdo;
            }
            else if (flags.RxPdoMapping)
            {
                esiFlags.PdoMapping = EcEsiInfoOdPdoMapping.ERxPdo;
            }
            else if (flags.TxPdoMapping)
            {
                esiFlags.PdoMapping = EcEsiInfoOdPdoMapping.ETxPdo;
            }
            else
            {
                esiFlags.PdoMapping = EcEsiInfoOdPdoMapping.ENone;
            }

            // All three states must be EReadWrite for unrestricted ERw. A single read-only state
            // falls through unless it matches the next pattern exactly.
            if (flags.PreOpAccess == SyvoLioCoeOdAccessFlags.EReadWrite
                && flags.OpAccess == SyvoLioCoeOdAccessFlags.EReadWrite
                && flags.SafeOpAccess == SyvoLioCoeOdAccessFlags.EReadWrite)
            {
                esiFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
            }
            else if (flags.PreOpAccess == SyvoLioCoeOdAccessFlags.EReadWrite
                     && flags.OpAccess == SyvoLioCoeOdAccessFlags.EReadOnly
                     && flags.SafeOpAccess == SyvoLioCoeOdAccessFlags.EReadOnly)
            {
                // Example: PreOp EReadWrite, SafeOp EReadOnly and Op EReadOnly give AccessFlags
                // ERw with WriteRestrictions EPreOp, that is writable only in PreOp.
                esiFlags.Access.AccessFlags = EcEsiInfoOdAccessFlags.ERw;
                esiFlags.Access.WriteRestrictions = EcEsiInfoOdAccessRestrictions.EPreOp;
            }

            // Backup and Setting are copied as nullable values, so a null meaning "not used" stays
            // null in the ESI flags.
            esiFlags.Backup = flags.Backup;
            esiFlags.Setting = flags.Setting;

            return esiFlags;
        }

        /// <summary>
        /// Converts every ESI entry of one object into a SyvoLioCoeOdEntry and adds it to the
        /// engine object's Entries.
        /// </summary>
        private void AddEntries(SyvoLioCoeOdObject engineObject, Xml.Esi.EcEsiCoeOdObject esiObject)
        {
            foreach (KeyValuePair<uint, Xml.Esi.EcEsiCoeOdEntry> entryKeyValue in esiObject.Entries)
            {
                Xml.Esi.EcEsiCoeOdEntry esiEntry = entryKeyValue.Value;

                // The entry constructor already creates Flags, Value, MinValue and MaxValue. Those
                // properties have protected setters, so the conversions below fill in the existing
                // instances instead of assigning new ones.
                var engineEntry = new SyvoLioCoeOdEntry();

                engineEntry.SubIndex = esiEntry.SubIndex;
                engineEntry.Name = esiEntry.Name;
                engineEntry.CoEDataTypeIdx = esiEntry.CoEDataTypeIdx;
                // ConvertEnumDtor maps a missing ESI enum description to null, which matches the
                // entry's "null if not available" contract.
                engineEntry.CoeOdEnumDescription = ConvertEnumDtor(esiEntry.CoeOdEnumDescription);
                engineEntry.BitSize = esiEntry.BitSize;
                engineEntry.Unit = esiEntry.Unit;

                ConvertFlags(esiEntry.Flags, engineEntry.Flags);
                ConvertValue(esiEntry.Value, engineEntry.Value);
                ConvertValue(esiEntry.MinValue, engineEntry.MinValue);
                ConvertValue(esiEntry.MaxValue, engineEntry.MaxValue);

                // Entries are keyed by the ESI dictionary key, not by the SubIndex property, and
                // Add throws on a repeated key. Being a SortedDictionary, Entries keeps its rows
                // ordered by that key.
                engineObject.Entries.Add(entryKeyValue.Key, engineEntry);
            }
        }

        /// <summary>
        /// Builds a new descriptor with one name/value constant per ESI constant, in the same
        /// order. A null input gives null rather than an empty descriptor.
        /// </summary>
        private SyvoLioCoeOdEnumDtor ConvertEnumDtor(EcEsiCoeOdEnumDtor esiEnumDtor)
        {
            if (null == esiEnumDtor)
            {
                return null;
            }

            var engineEnumDtor = new SyvoLioCoeOdEnumDtor();
            foreach (EcEsiCoeOdEnumConstant esiConstant in esiEnumDtor.Constants)
            {
                var engineConstant = new SyvoLioCoeOdEnumConstant()
                {
                    Name = esiConstant.Name,
                    Value = esiConstant.Value
                };

                engineEnumDtor.Constants.Add(engineConstant);
            }

            return engineEnumDtor;
        }

        /// <summary>
        /// Writes into the flags object the target entry already owns. The per-state access values
        /// are cast, which keeps their underlying numbers, so each ESI value lands on the engine
        /// member with the same number.
        /// </summary>
        private static void ConvertFlags(Xml.Esi.EcEsiCoeOdFlags esiFlags, SyvoLioCoeOdFlags engineFlags)
        {
            engineFlags.RxPdoMapping = esiFlags.RxPdoMapping;
            engineFlags.TxPdoMapping = esiFlags.TxPdoMapping;
            // Example: whichever engine member shares the ESI PreOp value's number becomes
            // PreOpAccess, with no lookup by name as in ConvertDataType.
            engineFlags.PreOpAccess = (SyvoLioCoeOdAccessFlags)esiFlags.PreOpAccess;
            engineFlags.SafeOpAccess = (SyvoLioCoeOdAccessFlags)esiFlags.SafeOpAccess;
            engineFlags.OpAccess = (SyvoLioCoeOdAccessFlags)esiFlags.OpAccess;
            engineFlags.Backup = esiFlags.Backup;
            engineFlags.Setting = esiFlags.Setting;
        }

        /// <summary>
        /// Fills an existing value object. The type goes through ConvertDataType, and RawValue is
        /// assigned without interpretation.
        /// </summary>
        private static void ConvertValue(Xml.Esi.EcEsiCoeOdValue esiValue, SyvoLioCoeOdValue engineValue)
        {
            engineValue.Type = ConvertDataType(esiValue.Type);
            engineValue.RawValue = esiValue.RawValue;
        }

        /// <summary>
        /// Maps each ESI data type to the engine member of the same name, one case at a time, so
        /// the mapping does not depend on the two enums sharing numeric values.
        /// </summary>
        private static SyvoLioCoeOdDataType ConvertDataType(Xml.Esi.EcEsiCoeOdDataType esiType)
        {
            Xml.Esi.EcEsiCoeOdDataType t = esiType;

            switch (t)
            {
                case Xml.Esi.EcEsiCoeOdDataType.EUnknown:
                    return SyvoLioCoeOdDataType.EUnknown;
                case Xml.Esi.EcEsiCoeOdDataType.ENoEntry:
                    return SyvoLioCoeOdDataType.ENoEntry;
                case Xml.Esi.EcEsiCoeOdDataType.EBoolean:
                    return SyvoLioCoeOdDataType.EBoolean;
                case Xml.Esi.EcEsiCoeOdDataType.EBit:
                    return SyvoLioCoeOdDataType.EBit;
                case Xml.Esi.EcEsiCoeOdDataType.EByte:
                    return SyvoLioCoeOdDataType.EByte;
                case Xml.Esi.EcEsiCoeOdDataType.EWord:
                    return SyvoLioCoeOdDataType.EWord;
                case Xml.Esi.EcEsiCoeOdDataType.EDword:
                    return SyvoLioCoeOdDataType.EDword;
                case Xml.Esi.EcEsiCoeOdDataType.EBit1:
                    return SyvoLioCoeOdDataType.EBit1;
                case Xml.Esi.EcEsiCoeOdDataType.EBit2:
                    return SyvoLioCoeOdDataType.EBit2;
                case Xml.Esi.EcEsiCoeOdDataType.EBit3:
                    return SyvoLioCoeOdDataType.EBit3;
                case Xml.Esi.EcEsiCoeOdDataType.EBit4:
                    return SyvoLioCoeOdDataType.EBit4;
                case Xml.Esi.EcEsiCoeOdDataType.EBit5:
                    return SyvoLioCoeOdDataType.EBit5;
                case Xml.Esi.EcEsiCoeOdDataType.EBit6:
                    return SyvoLioCoeOdDataType.EBit6;
                case Xml.Esi.EcEsiCoeOdDataType.EBit7:
                    return SyvoLioCoeOdDataType.EBit7;
                case Xml.Esi.EcEsiCoeOdDataType.EBit8:
                    return SyvoLioCoeOdDataType.EBit8;
                case Xml.Esi.EcEsiCoeOdDataType.EBit9:
                    return SyvoLioCoeOdDataType.EBit9;
                case Xml.Esi.EcEsiCoeOdDataType.EBit10:
                    return SyvoLioCoeOdDataType.EBit10;
                case Xml.Esi.EcEsiCoeOdDataType.EBit11:
                    return SyvoLioCoeOdDataType.EBit11;
                case Xml.Esi.EcEsiCoeOdDataType.EBit12:
                    return SyvoLioCoeOdDataType.EBit12;
                case Xml.Esi.EcEsiCoeOdDataType.EBit13:
                    return SyvoLioCoeOdDataType.EBit13;
                case Xml.Esi.EcEsiCoeOdDataType.EBit14:
                    return SyvoLioCoeOdDataType.EBit14;
                case Xml.Esi.EcEsiCoeOdDataType.EBit15:
                    return SyvoLioCoeOdDataType.EBit15;
                case Xml.Esi.EcEsiCoeOdDataType.EBit16:
                    return SyvoLioCoeOdDataType.EBit16;
                case Xml.Esi.EcEsiCoeOdDataType.EBitArr8:
                    return SyvoLioCoeOdDataType.EBitArr8;
                case Xml.Esi.EcEsiCoeOdDataType.EBitArr16:
                    return SyvoLioCoeOdDataType.EBitArr16;
                case Xml.Esi.EcEsiCoeOdDataType.EBitArr32:
                    return SyvoLioCoeOdDataType.EBitArr32;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger8:
                    return SyvoLioCoeOdDataType.EInteger8;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger16:
                    return SyvoLioCoeOdDataType.EInteger16;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger24:
                    return SyvoLioCoeOdDataType.EInteger24;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger32:
                    return SyvoLioCoeOdDataType.EInteger32;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger40:
                    return SyvoLioCoeOdDataType.EInteger40;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger48:
                    return SyvoLioCoeOdDataType.EInteger48;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger56:
                    return SyvoLioCoeOdDataType.EInteger56;
                case Xml.Esi.EcEsiCoeOdDataType.EInteger64:
                    return SyvoLioCoeOdDataType.EInteger64;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned8:
                    return SyvoLioCoeOdDataType.EUnsigned8;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned16:
                    return SyvoLioCoeOdDataType.EUnsigned16;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned24:
                    return SyvoLioCoeOdDataType.EUnsigned24;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned32:
                    return SyvoLioCoeOdDataType.EUnsigned32;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned40:
                    return SyvoLioCoeOdDataType.EUnsigned40;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned48:
                    return SyvoLioCoeOdDataType.EUnsigned48;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned56:
                    return SyvoLioCoeOdDataType.EUnsigned56;
                case Xml.Esi.EcEsiCoeOdDataType.ETimeOfDay:
                    return SyvoLioCoeOdDataType.ETimeOfDay;
                case Xml.Esi.EcEsiCoeOdDataType.ETimeDifference:
                    return SyvoLioCoeOdDataType.ETimeDifference;
                case Xml.Esi.EcEsiCoeOdDataType.EUnsigned64:
                    return SyvoLioCoeOdDataType.EUnsigned64;
                case Xml.Esi.EcEsiCoeOdDataType.EReal32:
                    return SyvoLioCoeOdDataType.EReal32;
                case Xml.Esi.EcEsiCoeOdDataType.EReal64:
                    return SyvoLioCoeOdDataType.EReal64;
                case Xml.Esi.EcEsiCoeOdDataType.EVisibleString:
                    return SyvoLioCoeOdDataType.EVisibleString;
                case Xml.Esi.EcEsiCoeOdDataType.EOctetString:
                    return SyvoLioCoeOdDataType.EOctetString;
                case Xml.Esi.EcEsiCoeOdDataType.EUnicodeString:
                    return SyvoLioCoeOdDataType.EUnicodeString;
                case Xml.Esi.EcEsiCoeOdDataType.EArrayOfInteger16:
                    return SyvoLioCoeOdDataType.EArrayOfInteger16;
                case Xml.Esi.EcEsiCoeOdDataType.EArrayOfInteger8:
                    return SyvoLioCoeOdDataType.EArrayOfInteger8;
                case Xml.Esi.EcEsiCoeOdDataType.EArrayOfInteger32:
                    return SyvoLioCoeOdDataType.EArrayOfInteger32;
                case Xml.Esi.EcEsiCoeOdDataType.EArrayOfUnsigned32:
                    return SyvoLioCoeOdDataType.EArrayOfUnsigned32;
                // Any ESI data type not listed above, for example one added to the ESI enum later,
                // becomes EUnknown instead of throwing.
                default:
                    return SyvoLioCoeOdDataType.EUnknown;
            }
        }
    }
}
