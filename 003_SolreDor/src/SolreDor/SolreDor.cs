/*
 * Answers two unrelated needs: whether a newer release of the tool has been published, and how a
 * device's object dictionary looks in the tool's own model. The update path downloads a
 * whitespace-separated text, looks for a marker token chosen by the inspector setting, takes the
 * two tokens after it as version and link, and then compares that version with the running
 * assembly's, part by part. The dictionary path starts from a slave: CreateOd checks its
 * configuration chain, lets the description-side creator build its dictionary, then copies every
 * object, entry, flag set and value into SyvoLioOd, SyvoLioOdObject and SyvoLioOdEntry, keyed by index
 * and subindex in sorted dictionaries. Static helpers work out the access right in one device
 * state, turn model flags back into description flags, decode byte strings and map data type
 * enums.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml;
using System.Net;


namespace SolreDor
{



    /// <summary>
    /// Holds no state, so every call downloads the published list again and nothing is cached
    /// between checks.
    /// </summary>
    public class EcUpdateChecker
    {
        /// <summary>
        /// Both out values start as null and are set only together when the marker token is found,
        /// so a true result always comes with a non-null version and link; network failures and
        /// every other exception end in false instead of reaching the caller.
        /// </summary>
        public bool GetCurrentVersion(out String version, out String link)
        {
            version = null;
            link = null;

            try
            {
                String[] latestData;
                using (WebClient wc = new WebClient())
                {
                    // Split() with no arguments cuts on any whitespace, so the text is read as a flat
                    // token stream, for example [M, 2.5.1, L] where M is the marker, 2.5.1 the version
                    // and L the link.
                    latestData = wc.DownloadString(App.Strings.StringTable.GetString311()).Split();
                }
                for (int i = 0; i < latestData.Length; ++i)
                {
                    // The inspector setting only picks which marker token is sought; the rest of
                    // the scan is the same for both modes.
                    if (SolreDorDefaults.ActivateInspectorHandling)
                    {
                        // inspector specific code
                        if (latestData[i] == App.Strings.StringTable.GetString312())
                        {
                            // The two tokens that follow the marker are read as version and link,
                            // and the break makes the first matching marker win if the list holds
                            // it more than once.
                            version = latestData[i + 1];
                            link = latestData[i + 2];
                            break;
                        }
                    }
                    else
                    {
                        // non-inspector specific code
                        if (latestData[i] == App.Strings.StringTable.GetString313())
                        {
                            version = latestData[i + 1];
                            link = latestData[i + 2];
                            break;
                        }
                    }
                }

                // Reaching the end of the scan without the marker leaves both values null, which
                // gives false here.
                return (version != null && link != null);
            }
            catch (WebException)
            {
                // Do not log these exceptions. They mostly result from network
                // connection errors.
                return false;
            }
            catch (Exception exception)
            {
                // Anything other than a web error is logged through the global logger before false
                // is returned, so it can be traced without stopping the caller.
                DraneZa.Logger.LogManager.GlobalLogger.LogException(App.Strings.StringTable.GetString314(), exception);
                return false;
            }
        }

        /// <summary>
        /// Static entry point that fetches the published version and reports whether it is newer
        /// than the running assembly. When the published version is equal or older, version and
        /// link still hold what was fetched; they are null only when the fetch itself failed.
        /// </summary>
        public static bool UpdateAvailable(out String version, out String link)
        {
            EcUpdateChecker updateChecker = new EcUpdateChecker();
            if (updateChecker.GetCurrentVersion(out version, out link))
            {
                // version is non-null at this point because GetCurrentVersion returned true.
                String[] actualVersion = version.Split('.');
                String[] runningVersion = SolreDorDefaults.AssemblyVersionString.Split('.');

                // Only versions with exactly three dot-separated parts on both sides are compared;
                // any other shape counts as no update.
                if (actualVersion.Length == 3 && runningVersion.Length == 3)
                {
                    // The parts are compared as integers, major first, then minor, then patch, so
                    // 2.10.0 counts as newer than 2.9.0, which a text comparison would get wrong.
                    // For example, running 2.4.9 against published 2.5.0 has equal majors and 4 <
                    // 5 on the minor part, so it returns true; running 2.5.0 against 2.4.9 finds 5
                    // > 4 on the minor part and falls through to false.
                    if (Int32.Parse(runningVersion[0]) < Int32.Parse(actualVersion[0]))
                    {
                        return true;
                    }
                    else if (Int32.Parse(runningVersion[0]) == Int32.Parse(actualVersion[0]))
                    {
                        if (Int32.Parse(runningVersion[1]) < Int32.Parse(actualVersion[1]))
                        {
                            return true;
                        }
                        else if (Int32.Parse(runningVersion[1]) == Int32.Parse(actualVersion[1]) && Int32.Parse(runningVersion[2]) < Int32.Parse(actualVersion[2]))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


    }

    /// <summary>
    /// Builds the tool's dictionary model for the one slave given at construction and holds the
    /// static conversion helpers that the model types also use.
    /// </summary>
    public class SyvoLioOdCreator
    {
        /// <summary>
        /// May be null; CreateOd then returns null instead of throwing.
        /// </summary>
        private readonly SyvoLioSlave _slave;

        #region CallMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioOdCreator" /> class.
        /// </summary>
        /// <param name="slave">The slave.</param>
        public SyvoLioOdCreator(SyvoLioSlave slave)
        {
            _slave = slave;
        }

        /// <summary>
        /// Creates the slave od.
        /// </summary>
        /// <returns>
        /// The SyvoLioOd.
        /// </returns>
        public SyvoLioOd CreateOd(bool loadIndicesOnly = false)
        {
            // Each link of the chain from slave to configuration, description slave, profile and
            // dictionary is checked before it is used, and a missing link yields null, so callers
            // must treat null as meaning no dictionary is available.
            if (_slave == null)
            {
                return null;
            }

            if (_slave.SlaveConfig == null)
            {
                return null;
            }

            if (_slave.SlaveConfig.GetEsiConfigSlave() == null)
            {
                return null;
            }

            if (_slave.SlaveConfig.GetEsiSlave().Information.FirstProfile == null)
            {
                return null;
            }

            if (_slave.SlaveConfig.GetEsiSlave().Information.FirstProfile.ObjectDictionary == null)
            {
                return null;
            }


            // The engine application comes from the configured device and the dictionary info from
            // the profile; the description-side creator needs both, together with the configured
            // slave it was built from.
            SolreDor.Xml.Esi.EcEsiEngineApp engineApp = _slave.SlaveConfig.GetEsiConfigSlave().ConfigurationDevice.EsiEngine;
            SolreDor.Xml.Esi.EcEsiInfoOd esiOd = _slave.SlaveConfig.GetEsiSlave().Information.FirstProfile.ObjectDictionary;
            SolreDor.Xml.Esi.EcEsiOdCreator creator = new SolreDor.Xml.Esi.EcEsiOdCreator(_slave.SlaveConfig.GetEsiConfigSlave());

            SolreDor.Xml.Esi.EcEsiOd estOd = creator.CreateOd(engineApp, esiOd);
            // A null result from the description-side creator is passed on as null, with no
            // partial model.
            if (estOd == null)
            {
                return null;
            }

            // Now convert it to general od
            return ConvertsEsiOdToEniOd(estOd);
        }

        /// <summary>
        /// Converts the EcEsiOd to SyvoLioOd
        /// </summary>
        /// <param name="infoOd">The info od.</param>
        /// <returns>The SyvoLioOd</returns>
        public SyvoLioOd ConvertsEsiOdToEniOd(SolreDor.Xml.Esi.EcEsiOd infoOd)
        {
            // Can also be called on its own with a dictionary that is already built; null input
            // gives null output.
            if (infoOd == null)
            {
                return null;
            }

            SyvoLioOd od = new SyvoLioOd();

            // Every object keeps its key, and because Objects is a SortedDictionary the result is
            // in ascending index order whatever order the source uses; Add would throw if the same
            // index came twice.
            foreach (KeyValuePair<uint, SolreDor.Xml.Esi.EcEsiOdObject> objectPair in infoOd.Objects)
            {
                SolreDor.Xml.Esi.EcEsiOdObject infoObject = objectPair.Value;
                // Only index, name, slot dependency and bit size are copied at object level, so
                // the object's DataType and DependOnSlotGroup keep their defaults of 0 and false.
                SyvoLioOdObject newObject = new SyvoLioOdObject {Index = objectPair.Key, Name = infoObject.Name, DependOnSlot = infoObject.DependOnSlot, BitSize = infoObject.BitSize};
                ConvertEsiOdObjectToEniOdObject(newObject, infoObject);
                od.Objects.Add(objectPair.Key, newObject);
            }

            return od;
        }

        /// <summary>
        /// Works out the access right of one entry in one device state. Each restriction level
        /// names the states in which the restriction allows access, and three flag pairs record
        /// whether a level covers PreOp, SafeOp and Op. The state then picks one pair, and the
        /// entry's basic read/write right is narrowed by it. For example, with right ReadWrite,
        /// read restriction SafeOpOp and write restriction SafeOp, the SafeOp state gives read and
        /// write true and so EReadWrite, while PreOp gives both false and so ENoAccess.
        /// </summary>
        internal static SyvoLioOdAccessFlags ComputeAccessFlags(SyvoLioOdEthercatState ethercatState, App.Configuration.EntryAccessInfo flags)
        {
            if (flags == null)
            {
                // With no access info at all, the entry is treated as read-only in every state.
                return SyvoLioOdAccessFlags.EReadOnly;
            }

            bool psimpl = (flags.GetReadRestriction() == App.Configuration.AccessLevel.PreOp) || (flags.GetReadRestriction() == App.Configuration.AccessLevel.PreOpSafeOp) || (flags.GetReadRestriction() == App.Configuration.AccessLevel.PreOpOp);
            bool psopp = (flags.GetWriteRestriction() == App.Configuration.AccessLevel.PreOp) || (flags.GetWriteRestriction() == App.Configuration.AccessLevel.PreOpSafeOp) || (flags.GetWriteRestriction() == App.Configuration.AccessLevel.PreOpOp);

            bool simpl = (flags.GetReadRestriction() == App.Configuration.AccessLevel.PreOpSafeOp) || (flags.GetReadRestriction() == App.Configuration.AccessLevel.SafeOp) || (flags.GetReadRestriction() == App.Configuration.AccessLevel.SafeOpOp);
            bool sopp = (flags.GetWriteRestriction() == App.Configuration.AccessLevel.PreOpSafeOp) || (flags.GetWriteRestriction() == App.Configuration.AccessLevel.SafeOp) || (flags.GetWriteRestriction() == App.Configuration.AccessLevel.SafeOpOp);

            bool impl = (flags.GetReadRestriction() == App.Configuration.AccessLevel.PreOpOp) || (flags.GetReadRestriction() == App.Configuration.AccessLevel.SafeOpOp) || (flags.GetReadRestriction() == App.Configuration.AccessLevel.Op);
            bool iopp = (flags.GetWriteRestriction() == App.Configuration.AccessLevel.PreOpOp) || (flags.GetWriteRestriction() == App.Configuration.AccessLevel.SafeOpOp) || (flags.GetWriteRestriction() == App.Configuration.AccessLevel.Op);

            // The Op flags are the default, so any state value other than PreOp and SafeOp is
            // judged by the Op columns.
            bool read = impl;
            bool write = iopp;

            switch (ethercatState)
            {
                case SyvoLioOdEthercatState.EPreop:
                    read = psimpl;
                    write = psopp;
                    break;
                case SyvoLioOdEthercatState.ESafeop:
                    read = simpl;
                    write = sopp;
                    break;
            }


            // The basic right says only whether reading is possible at all; ReadWrite grants both
            // reading and writing, while ReadOnly and WriteOnly each grant one.
            bool hasRead = (flags.GetReadWriteRight() == App.Configuration.ReadWriteRight.ReadWrite) || (flags.GetReadWriteRight() == App.Configuration.ReadWriteRight.ReadOnly);
            if (psimpl || simpl || impl)
            {
                hasRead = hasRead && read; // Only make available in this state if access is available
            }

            bool hasWrite = (flags.GetReadWriteRight() == App.Configuration.ReadWriteRight.ReadWrite) || (flags.GetReadWriteRight() == App.Configuration.ReadWriteRight.WriteOnly);
            if (psopp || sopp || iopp)
            {
                hasWrite = hasWrite && write; // Only make available in this state if access is available
            }

            // Both rights surviving gives ReadWrite, one gives the matching single right, and none
            // gives ENoAccess.
            if (hasRead && hasWrite)
            {
                return SyvoLioOdAccessFlags.EReadWrite;
            }
            else if (hasRead)
            {
                return SyvoLioOdAccessFlags.EReadOnly;
            }
            else if (hasWrite)
            {
                return SyvoLioOdAccessFlags.EWriteOnly;
            }
                

            return SyvoLioOdAccessFlags.ENoAccess;
        }

        /// <summary>
        /// Goes the opposite way, from model flags back to description flags. The category is
        /// always Optional, and the two mapping flags select one of four PDO mapping values.
        /// </summary>
        internal static SolreDor.Xml.Esi.EcEsiInfoOdFlags ToEsiFlags(SyvoLioOdFlags flags)
        {
            SolreDor.Xml.Esi.EcEsiInfoOdFlags esiFlags = new SolreDor.Xml.Esi.EcEsiInfoOdFlags {Category = SolreDor.Xml.Esi.EcEsiInfoOdCategory.EOptional, Access = new SolreDor.Xml.Esi.EcEsiInfoOdAccess()};

            if (flags.RxPdoMapping && flags.TxPdoMapping)
            {
                esiFlags.PdoMapping = SolreDor.Xml.Esi.EcEsiInfoOdPdoMapping.ETxOrRxPdo;
            }
            else if (flags.RxPdoMapping)
            {
                esiFlags.PdoMapping = SolreDor.Xml.Esi.EcEsiInfoOdPdoMapping.ERxPdo;
            }
            else if (flags.TxPdoMapping)
            {
                esiFlags.PdoMapping = SolreDor.Xml.Esi.EcEsiInfoOdPdoMapping.ETxPdo;
            }
            else
            {
                esiFlags.PdoMapping = SolreDor.Xml.Esi.EcEsiInfoOdPdoMapping.ENone;
            }

            // Only two state patterns set an access value: read/write in all three states, and
            // read/write in PreOp only with read-only in SafeOp and Op, which becomes read/write
            // with a PreOp write restriction. Every other pattern leaves Access as it was created.
            if (flags.PreOpAccess == SyvoLioOdAccessFlags.EReadWrite && flags.OpAccess == SyvoLioOdAccessFlags.EReadWrite && flags.SafeOpAccess == SyvoLioOdAccessFlags.EReadWrite)
            {
                esiFlags.Access.AccessFlags = SolreDor.Xml.Esi.EcEsiInfoOdAccessFlags.ERw;
            }
            else if (flags.PreOpAccess == SyvoLioOdAccessFlags.EReadWrite && flags.OpAccess == SyvoLioOdAccessFlags.EReadOnly && flags.SafeOpAccess == SyvoLioOdAccessFlags.EReadOnly)
            {
                esiFlags.Access.AccessFlags = SolreDor.Xml.Esi.EcEsiInfoOdAccessFlags.ERw;
                esiFlags.Access.WriteRestrictions = SolreDor.Xml.Esi.EcEsiInfoOdAccessRestrictions.EPreOp;
            }

            // Additional Flags
            esiFlags.Backup = flags.Backup;
            esiFlags.Setting = flags.Setting;
            esiFlags.SdoAccess = flags.SdoAccess;
            
            return esiFlags;
        }

        /// <summary>
        /// Copies every entry of one description object into the model object under the same
        /// subindex key, so Entries also ends up sorted by subindex.
        /// </summary>
        private void ConvertEsiOdObjectToEniOdObject(SyvoLioOdObject gEcOdObject, SolreDor.Xml.Esi.EcEsiOdObject infoObject)
        {
            foreach (KeyValuePair<uint, SolreDor.Xml.Esi.EcEsiOdEntry> entryPair in infoObject.Entries)
            {
                SolreDor.Xml.Esi.EcEsiOdEntry infoEntry = entryPair.Value;
                SyvoLioOdEntry gEcOdEntry = new SyvoLioOdEntry
                                              {
                                                  SubIndex = infoEntry.SubIndex,
                                                  Name = infoEntry.Name,
                                                  DataType = infoEntry.DataTypeIdx,
                                                  EnumDescription = SyvoLioOdEnumDtor.FromEsi(infoEntry.OdEnumDescription),
                                                  BitSize = infoEntry.BitSize,
                                                  Unit = infoEntry.Unit
                                              };

                // The entry constructor has already created Flags and the three value objects, and
                // their setters are protected, so the converters fill those objects in place
                // rather than replacing them.
                ConvertEsiOdFlagsToEniOdFlags(infoEntry.Flags, gEcOdEntry.Flags);
                CopyValue(infoEntry.Value, gEcOdEntry.Value);
                CopyValue(infoEntry.MinValue, gEcOdEntry.MinValue);
                CopyValue(infoEntry.MaxValue, gEcOdEntry.MaxValue);
                gEcOdObject.Entries.Add(entryPair.Key, gEcOdEntry);
            }
        }



        /// <summary>
        /// Access values are cast from one enum type to the other by number, so both enums must
        /// keep the same numeric value for each meaning.
        /// </summary>
        private static void ConvertEsiOdFlagsToEniOdFlags(SolreDor.Xml.Esi.EcEsiOdFlags from, SyvoLioOdFlags to)
        {
            to.RxPdoMapping = from.RxPdoMapping;
            to.TxPdoMapping = from.TxPdoMapping;
            to.PreOpAccess = (SyvoLioOdAccessFlags)from.PreOpAccess;
            to.SafeOpAccess = (SyvoLioOdAccessFlags)from.SafeOpAccess;
            to.OpAccess = (SyvoLioOdAccessFlags)from.OpAccess;

            // Additional Flags
            to.Backup = from.Backup;
            to.Setting = from.Setting;
            to.SdoAccess = from.SdoAccess;
        }


        /// <summary>
        /// The type is translated through the data type map, and the raw value is assigned as it
        /// is, without being interpreted.
        /// </summary>
        internal static void CopyValue(SolreDor.Xml.Esi.EcEsiOdValue from, SyvoLioOdValue to)
        {
            to.Type = ConvertOdDataTypeFromEsi(from.Type);
            to.RawValue = from.RawValue;
        }
        #endregion

        /// <summary>
        /// Converts a master string from a raw byte array.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="isUnicode">if set to <c>true</c> [is unicode].</param>
        /// <returns>The string contained in the array.</returns>
        public static string ConvertMasterStringFromBytes(byte[] text, bool isUnicode)
        {
            // A null or empty buffer gives the fallback text from the string table instead of an
            // empty string.
            if (text == null || text.Length == 0)
            {
                return App.Strings.StringTable.GetString58();
            }

            // UTF-16 input is first converted to UTF-8 and then decoded as UTF-8; for example, bytes
            // 41 00 42 00 become 41 42 and then "AB".
            if (isUnicode)
            {
                Encoding uniEncoding = Encoding.Unicode;
                Encoding utf8Enconding = Encoding.UTF8;
                text = Encoding.Convert(uniEncoding, utf8Enconding, text);
            }

            string s = isUnicode ? Encoding.UTF8.GetString(text) : new ASCIIEncoding().GetString(text);

            // The text ends at the first zero character and anything after it is dropped, so "AB"
            // followed by two zero bytes comes out as "AB".
            if (s.IndexOf('\x0') != -1)
            {
                return s.Substring(0, s.IndexOf('\x0'));
            }

            return s;
        }


        /// <summary>
        /// Converts the EtherCAT OD data type from EsiData type to data type.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The converted typed</returns>
        private static SyvoLioOdDataType ConvertOdDataTypeFromEsi(SolreDor.Xml.Esi.EcEsiOdDataType dataType)
        {
            // Maps each description data type to the model type of the same name, one to one. Any
            // value not listed, including types added to the description enum later, becomes
            // EUnknown.
            switch (dataType)
            {
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnknown:
                    return SyvoLioOdDataType.EUnknown;
                case SolreDor.Xml.Esi.EcEsiOdDataType.ENoEntry:
                    return SyvoLioOdDataType.ENoEntry;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBoolean:
                    return SyvoLioOdDataType.EBoolean;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit:
                    return SyvoLioOdDataType.EBit;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EByte:
                    return SyvoLioOdDataType.EByte;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EWord:
                    return SyvoLioOdDataType.EWord;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EDword:
                    return SyvoLioOdDataType.EDword;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit1:
                    return SyvoLioOdDataType.EBit1;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit2:
                    return SyvoLioOdDataType.EBit2;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit3:
                    return SyvoLioOdDataType.EBit3;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit4:
                    return SyvoLioOdDataType.EBit4;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit5:
                    return SyvoLioOdDataType.EBit5;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit6:
                    return SyvoLioOdDataType.EBit6;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit7:
                    return SyvoLioOdDataType.EBit7;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit8:
                    return SyvoLioOdDataType.EBit8;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit9:
                    return SyvoLioOdDataType.EBit9;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit10:
                    return SyvoLioOdDataType.EBit10;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit11:
                    return SyvoLioOdDataType.EBit11;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit12:
                    return SyvoLioOdDataType.EBit12;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit13:
                    return SyvoLioOdDataType.EBit13;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit14:
                    return SyvoLioOdDataType.EBit14;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit15:
                    return SyvoLioOdDataType.EBit15;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBit16:
                    return SyvoLioOdDataType.EBit16;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBitArr8:
                    return SyvoLioOdDataType.EBitArr8;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBitArr16:
                    return SyvoLioOdDataType.EBitArr16;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EBitArr32:
                    return SyvoLioOdDataType.EBitArr32;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger8:
                    return SyvoLioOdDataType.EInteger8;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger16:
                    return SyvoLioOdDataType.EInteger16;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger24:
                    return SyvoLioOdDataType.EInteger24;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger32:
                    return SyvoLioOdDataType.EInteger32;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger40:
                    return SyvoLioOdDataType.EInteger40;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger48:
                    return SyvoLioOdDataType.EInteger48;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger56:
                    return SyvoLioOdDataType.EInteger56;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EInteger64:
                    return SyvoLioOdDataType.EInteger64;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned8:
                    return SyvoLioOdDataType.EUnsigned8;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned16:
                    return SyvoLioOdDataType.EUnsigned16;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned24:
                    return SyvoLioOdDataType.EUnsigned24;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned32:
                    return SyvoLioOdDataType.EUnsigned32;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned40:
                    return SyvoLioOdDataType.EUnsigned40;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned48:
                    return SyvoLioOdDataType.EUnsigned48;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned56:
                    return SyvoLioOdDataType.EUnsigned56;
                case SolreDor.Xml.Esi.EcEsiOdDataType.ETimeOfDay:
                    return SyvoLioOdDataType.ETimeOfDay;
                case SolreDor.Xml.Esi.EcEsiOdDataType.ETimeDifference:
                    return SyvoLioOdDataType.ETimeDifference;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EUnsigned64:
                    return SyvoLioOdDataType.EUnsigned64;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EReal32:
                    return SyvoLioOdDataType.EReal32;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EReal64:
                    return SyvoLioOdDataType.EReal64;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EVisibleString:
                    return SyvoLioOdDataType.EVisibleString;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EArrayOfUnsigned8:
                    return SyvoLioOdDataType.EArrayOfUnsigned8;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EArrayOfUnsigned16:
                    return SyvoLioOdDataType.EArrayOfUnsigned16;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EArrayOfInteger16:
                    return SyvoLioOdDataType.EArrayOfInteger16;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EArrayOfInteger8:
                    return SyvoLioOdDataType.EArrayOfInteger8;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EArrayOfInteger32:
                    return SyvoLioOdDataType.EArrayOfInteger32;
                case SolreDor.Xml.Esi.EcEsiOdDataType.EArrayOfUnsigned32:
                    return SyvoLioOdDataType.EArrayOfUnsigned32;
                default:
                    return SyvoLioOdDataType.EUnknown;
            }
        }        
    }

    /// <summary>
    /// Holds the converted dictionary. The internal constructor means only this assembly creates
    /// instances, and the virtual update methods are empty in this type: the base versions change
    /// nothing and report false.
    /// </summary>
    public class SyvoLioOd
    {
        #region CallMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioOd" /> class.
        /// </summary>
        internal SyvoLioOd()
        {
            // Keyed by object index and sorted, so enumeration always runs in ascending index
            // order.
            Objects = new SortedDictionary<uint, SyvoLioOdObject>();
        }

        /// <summary>
        /// Updates the slave od from the slave (do not support partial od now and only works in online)
        /// </summary>
        public virtual void UpdateObjectsFromSlave()
        {

        }

        /// <summary>
        /// Updates the od subindex either from slave or from file
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="onFirstRowExpandOnly">if set to <c>true</c> [on first row expand only].</param>
        /// <returns>true if success</returns>
        public virtual bool UpdateSubIndices(uint index, bool onFirstRowExpandOnly)
        {
            return false;
        }
        #endregion

        #region Properties

        #region PublicProperties
        /// <summary>
        /// Gets the od object.
        /// </summary>
        /// <value>The od object.</value>
        public SortedDictionary<uint, SyvoLioOdObject> Objects { get; private set; }
        #endregion
        #endregion
    }

    /// <summary>
    /// One dictionary object with its entries; CreateOd fills it through ConvertsEsiOdToEniOd,
    /// which sets the object fields and then adds the entries.
    /// </summary>
    public class SyvoLioOdObject
    {

        #region Properties

        #region PublicProperties
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public uint Index { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// The data type used for set as object.
        /// </summary>
        public uint DataType { get; set; }

        /// <summary>
        /// Gets or sets the size of the bit.
        /// </summary>
        /// <value>The size of the bit.</value>
        public uint BitSize { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [depend on slot].
        /// </summary>
        /// <value><c>true</c> if [depend on slot]; otherwise, <c>false</c>.</value>
        public bool DependOnSlot { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [depend on slot group].
        /// </summary>
        /// <value><c>true</c> if [depend on slot group]; otherwise, <c>false</c>.</value>
        public bool DependOnSlotGroup { get; set; }

        /// <summary>
        /// Gets the odentries.
        /// </summary>
        /// <value>The odentries.</value>
        public SortedDictionary<uint, SyvoLioOdEntry> Entries { get; private set; }

        #endregion

        #endregion

        #region CallMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioOdObject" /> class.
        /// </summary>
        public SyvoLioOdObject()
        {
            // Keyed by subindex and sorted, so entries enumerate in ascending subindex order.
            Entries = new SortedDictionary<uint, SyvoLioOdEntry>();
        }

        /// <summary>
        /// Converts this instance to string.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public override string ToString()
        {
            // The format text from the string table gets index, name and entry count as arguments
            // 0, 1 and 2.
            return string.Format(App.Strings.StringTable.GetString329(), Index, Name, Entries.Count);
        }
        #endregion

    }

    /// <summary>
    /// One subindex of an object. Value, MinValue, MaxValue and Flags are created in the
    /// constructor and can only be replaced by derived types, so code holding an entry can rely on
    /// them being non-null and fills them in place.
    /// </summary>
    public class SyvoLioOdEntry : ISyvoLioOdEntry
    {

        #region Properties

        #region PublicProperties

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public uint SubIndex { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }

        /// <summary>
        /// The data type used for set as entry.
        /// </summary>
        public uint DataType { get; set; }

        /// <summary>
        /// Gets or sets the odenum description.
        /// </summary>
        /// <value>The odenum description.</value>
        public SyvoLioOdEnumDtor EnumDescription { get; set; }

        /// <summary>
        /// Gets or sets the size of the bit.
        /// </summary>
        /// <value>The size of the bit.</value>
        public uint BitSize { get; set; }

        /// <summary>
        /// Gets the od value, read from file or read from slave.
        /// </summary>
        /// <value>The value.</value>
        public SyvoLioOdValue Value { get; protected set; }

        /// <summary>
        /// Gets the minimum od value, read only.
        /// </summary>
        /// <value>The min value.</value>
        public SyvoLioOdValue MinValue { get; protected set; }

        /// <summary>
        /// Gets the maximum od value, read only.
        /// </summary>
        /// <value>The max value.</value>
        public SyvoLioOdValue MaxValue { get; protected set; }

        /// <summary>
        /// Gets or sets the typical unit index.
        /// </summary>
        /// <value>The unit.</value>
        public uint? Unit { get; set; }

        /// <summary>
        /// Gets the std od flags, including rxtpdo mapping and std access right.
        /// </summary>
        /// <value>The flags.</value>
        public SyvoLioOdFlags Flags { get; protected set; }



        #endregion

        #endregion

        #region CallMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioOdEntry" /> class.
        /// </summary>
        public SyvoLioOdEntry()
        {
            Value = new SyvoLioOdValue();
            MinValue = new SyvoLioOdValue();
            MaxValue = new SyvoLioOdValue();
            Flags = new SyvoLioOdFlags();
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>
        /// The string.
        /// </returns>
        public override string ToString()
        {
            // Returns only the name, which may be null if it was never set.
            return Name;
        }

        /// <summary>
        /// Converts a master string from a raw byte array.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="isUnicode">if set to <c>true</c> [is unicode].</param>
        /// <returns>
        /// The string contained in the array.
        /// </returns>
        public virtual string ConvertMasterStringFromBytes(byte[] text, bool isUnicode)
        {
            // Hands the work to the shared static decoder, so both paths follow the same rules for
            // empty buffers, UTF-16 input and the first zero character; being virtual, a derived
            // entry can decode differently.
            return SyvoLioOdCreator.ConvertMasterStringFromBytes(text, isUnicode);
        }
        #endregion

    }
}
