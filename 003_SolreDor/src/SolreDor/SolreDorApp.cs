/*
 * Checks the product's licence restrictions and relays device-description parsing notifications to
 * registered listeners. CheckRestrictions walks a fixed restriction list in order and returns on
 * the first restriction that settles the status. Along the way it may update OEM data and the
 * gateway-master default. GetCmdLineVersionInfo runs that check without a device count and turns
 * the resulting status into the version line. Notification handlers are stored in one multicast
 * delegate that is changed with compare-and-swap loops, and Notify invokes whatever is combined
 * there at that moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Threading;

using App.Strings;
using DraneZa;
using DraneZa.Logger;

namespace SolreDor
{   
    /// <summary>
    /// Implements the ESI file error-handler interface, so parser code handed this object (directly
    /// or through CreateErrorHandler) reports back into HandleEsiEngineNotification.
    /// </summary>
    public class SolreDorApp : global::SolreDor.Xml.Esi.EcEsiFile.IErrorHandler
    {       
        /// <summary>
        /// Multicast delegate holding every added handler; it is null while none is registered,
        /// which Notify checks before invoking.
        /// </summary>
        private NotificationHandler NotificationEvent;

        /// <summary>
        /// Handlers receive the translated engine code plus the original argument array, unchanged.
        /// </summary>
        public delegate void NotificationHandler(SolreDorCode code, params object[] args);

        /// <summary>
        /// One licence rule: Type selects how CheckRestrictions interprets Data.
        /// </summary>
        public class Restriction
        {
            #region internal types

            /// <summary>
            /// Numeric values run from 0 to 6 in declaration order, so EInvalid is also the default
            /// value of the enum.
            /// </summary>
            public enum EStatus
            {
                EInvalid = 0,
                EExpired,
                EExpiredMaxSlaveCount,
                EValidLess7Days,
                EValidUntil,
                EValidOem,
                EValid
            }

            /// <summary>
            /// ENone entries are skipped by CheckRestrictions; every other value has its own branch
            /// there.
            /// </summary>
            public enum EType
            {
                ENone = 0,
                EMaxSlaveCount,
                EDate,
                EProcessNames,
                EFileNames,
                EOem,
                EDongle
            };

            #endregion

            #region public properties

            public EType                                        Type                                        { get; set; }

            /// <summary>
            /// The runtime type must match Type, because CheckRestrictions unboxes or casts it
            /// directly: int for EMaxSlaveCount, DateTime for EDate, a semicolon-separated string
            /// for EProcessNames and EFileNames, and anything the OEM validator accepts for EOem.
            /// </summary>
            public object                                       Data                                        { get; set; }

            #endregion

            #region internal methods

            /// <summary>
            /// Formats a text differently per platform: on Windows only a suffix is appended,
            /// elsewhere the text is wrapped between a prefix and a suffix.
            /// </summary>
            internal static string      DecorateForPlatform                           
                (
                    string                      d
                )
            {
                if (EcXmlUtility.GetOsPlatform() == EcXmlUtility.EOsPlatform.EWindows)
                {
                    return d + StringTable.StringAt2615();
                }
                return StringTable.StringAt2616() + d + StringTable.StringAt2617() ;
            }

            #endregion
        }

        /// <summary>
        /// Process-wide holder of dongle data (enabled flag, count and maintenance expiry) that the
        /// EDongle branch of CheckRestrictions reads through Instance.
        /// </summary>
        private class DongleState
        {
            #region private types

            /// <summary>
            /// Bits tested against count by HasFlag.
            /// </summary>
            [Flags]
            public enum GatewayFlags
            {
                None                                    = 0,
                GatewayMasters                          = 1,
            };

            #endregion


            #region private static 

            /// <summary>
            /// Created lazily by Instance and then shared by all callers.
            /// </summary>
            private static DongleState                              instance;

            #endregion

            #region private fields

            private readonly Random                             random                                     = new Random();

            private bool                                        enabled;

            /// <summary>
            /// Used both as a number, in the OEM text written by CheckRestrictions, and as a bit
            /// set, in HasFlag.
            /// </summary>
            private int                                         count;

            /// <summary>
            /// Null means there is no maintenance date; CheckRestrictions picks a different OEM
            /// text in that case.
            /// </summary>
            private DateTime?                                   expiryDate                    ;
            #endregion

            #region constructor

            /// <summary>
            /// Private so that instances come only from Instance.
            /// </summary>
            private DongleState
                (
                )
            {
                Initialize();
            }

            #endregion

            #region public static methods

            public static DongleState           Instance
                (
                )
            {
                // The first call creates the instance and later calls return the same object;
                // creation is not locked, so two threads racing on the first call can each build
                // one.
                return                                          instance  ?? (instance = new DongleState());
            }

            #endregion

            #region public methods

            public bool                         HasFlag
                (
                    GatewayFlags                        d
                )
            {
                // Zero means no flags, whatever flag is asked for.
                if (count == 0)
                {
                    return                              false;
                }
                // Example: count 3 with GatewayMasters (1) gives 3 & 1 = 1, so true; count 2 gives
                // 0, so false.
                return                                  (count & (int) d) != 0;
            }

            public int                          GetCount
                (
                )
            {
                return                                  count;
            }

            public DateTime?                    GetExpiryDate
                (
                )
            {
                return                                  expiryDate;
            }

            public bool                         IsEnabled
                (
                )
            {
                return                                  enabled;
            }


            #endregion


            #region private methods

            private void                        Initialize
                (
                )
            {
            }

            #endregion
        }

        #region public notifications

        /// <summary>
        /// Adds a handler without a lock: Delegate.Combine builds a new delegate and the swap only
        /// succeeds if the field still holds the value just read.
        /// </summary>
        internal void AddNotificationHandler
            (
                NotificationHandler             handler
            )
        {
            NotificationHandler current;
            NotificationHandler updated;
            // Retries when another thread replaced the delegate between the read and the swap, so
            // no concurrent add or remove is lost.
            do
            {
                current = NotificationEvent;
                updated = (NotificationHandler) Delegate.Combine(current, handler);
            }
            while (Interlocked.CompareExchange(ref NotificationEvent, updated, current) != current);
        }

        /// <summary>
        /// Mirror of AddNotificationHandler; Delegate.Remove drops the last matching registration,
        /// and removing the only handler leaves the field null.
        /// </summary>
        internal void RemoveNotificationHandler
            (
                NotificationHandler             handler
            )
        {
            NotificationHandler current;
            NotificationHandler updated;
            do
            {
                current = NotificationEvent;
                updated = (NotificationHandler) Delegate.Remove(current, handler);
            }
            while (Interlocked.CompareExchange(ref NotificationEvent, updated, current) != current);
        }

        /// <summary>
        /// Invokes all combined handlers in the order they were added; with no handlers the call
        /// does nothing.
        /// </summary>
        public void Notify
            (
                SolreDorCode                 code, 
                params object[]                 args
            )
        {
            var handler = NotificationEvent;
            if (handler != null)
            {
                handler(code, args);
            }
        }

        #endregion

        #region public members


        /// <summary>
        /// Builds a fresh list on every access, so callers cannot change the rules
        /// CheckRestrictions sees.
        /// </summary>
        private static List<Restriction> Restrictions
        {
            get
            {

                // Order matters: the file-name check runs first, and the OEM entry returns
                // unconditionally, so anything placed after it would never be checked.
                var restrictions = new List<Restriction>
                {
                    new Restriction
                    {
                        Type = Restriction.EType.EFileNames,
                        Data = StringTable.LookupText2131()
                    },
                    new Restriction
                    {
                        Type = Restriction.EType.EOem,
                        Data = 4u /*uint*/                                             
                    }
                };

                return restrictions;
            }
        }
        #endregion

        #region public handle event methods

        /// <summary>
        /// Entry point for the ESI parser's notifications: the code is mapped to the engine's own
        /// code and forwarded with the same arguments.
        /// </summary>
        public void HandleEsiEngineNotification
            (
                Xml.Esi.EcEsiEngineCode code,
                params object[]         args
            )
        {
            var code2 = TranslateCode(code);

            // Codes without an engine counterpart are dropped, so listeners never see EUnknown
            // from this path.
            if (code2 == SolreDorCode.EUnknown)
            {
                // ignore unknown ESI engine code, as we currently don't translate
                // all available engine codes
                return;
            }

            Notify(code2, args);
        }

        /// <summary>
        /// Maps each handled ESI code to the engine code of the same name; this is the only place
        /// that decides which parser notifications reach listeners.
        /// </summary>
        private static SolreDorCode TranslateCode
        (
            Xml.Esi.EcEsiEngineCode         d
        )
        {
            switch (d)
            {
                case Xml.Esi.EcEsiEngineCode.EInfUnableToHandleOdObject:                    { return SolreDorCode.EInfUnableToHandleOdObject; } 
                case Xml.Esi.EcEsiEngineCode.EInfDatatypeNotFound:                          { return SolreDorCode.EInfDatatypeNotFound; } 
                case Xml.Esi.EcEsiEngineCode.EWrnProcessingExtModuleFailed:                 { return SolreDorCode.EWrnProcessingExtModuleFailed; } 
                case Xml.Esi.EcEsiEngineCode.EWrnParsingEsiFileFailed:                      { return SolreDorCode.EWrnParsingEsiFileFailed; } 
                case Xml.Esi.EcEsiEngineCode.EWrnOdDatatypeIsNotDeclared:                   { return SolreDorCode.EWrnOdDatatypeIsNotDeclared; } 
                case Xml.Esi.EcEsiEngineCode.EWrnOdBaseTypeNameIsNotDeclared:               { return SolreDorCode.EWrnOdBaseTypeNameIsNotDeclared; } 
                case Xml.Esi.EcEsiEngineCode.EWrnParsingExtModuleFailed:                    { return SolreDorCode.EWrnParsingExtModuleFailed; } 
                case Xml.Esi.EcEsiEngineCode.EWrnCrc32ContainsInvalidWhiteSpaces:           { return SolreDorCode.EWrnCrc32ContainsInvalidWhiteSpaces; } 
                case Xml.Esi.EcEsiEngineCode.EErrReadingEsiFileFailed:                      { return SolreDorCode.EErrReadingEsiFileFailed; } 

            }
            // Every ESI code not listed above ends here.
            return                                  SolreDorCode.EUnknown;
        }
        #endregion

        /// <summary>
        /// Wraps this instance in a LayoutContext so the ESI parser reports through this class.
        /// </summary>
        internal global::App.Configuration.LayoutContext CreateErrorHandler
            (
            )
        {
            return                                          new global::App.Configuration.LayoutContext(this);
        }

        /// <summary>
        /// Evaluates the restrictions in list order and returns the first status that settles the
        /// check; data carries the detail for that status (a limit, a date, a message or OEM
        /// content), and callers must cast it to match the status.
        /// </summary>
        public static Restriction.EStatus                CheckRestrictions
                (
                        uint?                               slaveCount,
                    out object                              data               
                )
        {
            // Cleared first so that the paths which return without a detail leave null.
            data                                        = null;

            try
            {

                // Branches either return or continue, so at most one restriction can produce a
                // status other than EValid.
                foreach (var restriction in Restrictions)
                {
                    if (restriction.Type == Restriction.EType.ENone)
                        continue;

                    if (restriction.Type == Restriction.EType.EMaxSlaveCount)
                    {
                        var maxSlaves                   = (int) restriction.Data;

                        // A null slaveCount means no count is known, so the limit cannot fail;
                        // example: limit 16 and count 20 returns EExpiredMaxSlaveCount with data
                        // 16, while count 16 passes.
                        if (slaveCount.HasValue == false || slaveCount.Value <= maxSlaves)
                            continue;

                        data                            = maxSlaves;
                        return                          Restriction.EStatus.EExpiredMaxSlaveCount;
                    }

                    if (restriction.Type == Restriction.EType.EDate)
                    {
                        // Example with expiry on day 10: the warning window is day 3 exclusive to
                        // day 10 inclusive, so day 5 gives EValidLess7Days, day 3 gives
                        // EValidUntil with the date in data, and day 11 gives EExpired.
                        var executionDate               = (DateTime) restriction.Data;
                        // subtract 7 days
                        var executionDateLess7Days      = executionDate.Subtract(new TimeSpan(7, 0, 0, 0));
                        // have to inform customer that he will be expiring in a lil bit.
                        if (DateTime.Today > executionDateLess7Days && DateTime.Today <= executionDate)
                        {
                            return                      Restriction.EStatus.EValidLess7Days;
                        }
                        // customer has expired
                        if (DateTime.Today > executionDate)
                        {
                            data                        = StringTable.Text434();
                            return                      Restriction.EStatus.EExpired;
                        }
                        data                            = executionDate;
                        return                          Restriction.EStatus.EValidUntil;
                    }

                    if (restriction.Type == Restriction.EType.EProcessNames)
                    {
                        // The current process name is normalised through a replacement and a
                        // suffix before comparing, so list entries must be written in that
                        // normalised form.
                        var processName                 = Process.GetCurrentProcess().ProcessName.Replace(StringTable.LookupText2132(), StringTable.GetString58()) + StringTable.LookupText2133();

                        // Entries are separated by ';' and compared case-insensitively; one match
                        // is enough.
                        var validProcess                = ((string) restriction.Data).Split(new[] {';'}).
                                                            Any(s => processName.ToLower().Equals(s.ToLower()));

                        if (validProcess == false)
                        {
                            data                        = StringTable.LookupText2134();
                            LogManager.GlobalLogger.LogDebug(string.Format(StringTable.LookupText2135(), processName));
                            return                      Restriction.EStatus.EInvalid;
                        }
                        continue;
                    }

                    if (restriction.Type == Restriction.EType.EFileNames)
                    {
                        // Only file names from the top level of the install directory are
                        // collected; subdirectories are not searched.
                        var filenames                   = Directory.GetFiles(EcResFileIo.GetInstallDir()).
                                                           Select(Path.GetFileName).ToArray();

                        // Each entry has the form name:flag, separated by ';'.
                        var xdata             = ((string) restriction.Data).Split(new[] {';'});

                        foreach (var d in xdata)
                        {
                            var nameParts               = d.Split(new[] {':'});

                            // Entries that do not split into exactly two parts, such as a name
                            // without a flag or one containing a second ':', are ignored.
                            if (nameParts.Length != 2)
                                continue;

                            // The name match is case-insensitive, but the flag comparison below is
                            // exact.
                            var exists                  = filenames.
                                                           Where(s => !string.IsNullOrEmpty(s)).
                                                           Any(f => f.ToLower().Equals(nameParts[0].ToLower()));

                            // First flag value: the entry fails when the named file is absent.
                            if (exists==false && nameParts[1].Equals(StringTable.GetString287()))
                            {
                                 data           = StringTable.LookupText2136();
                                return          Restriction.EStatus.EInvalid;
                            }
                            
                            // Second flag value: the entry fails when the named file is present;
                            // any other flag value never fails.
                            if (exists && nameParts[1].Equals(StringTable.GetString288()))
                            {
                                data           = StringTable.LookupText2137() ;
                                return          Restriction.EStatus.EInvalid;
                            }
                        }

                        continue;
                    }

                    // The OEM branch always returns, so its result, including the status and data
                    // set by the validator, becomes the result of the whole check.
                    if (restriction.Type == Restriction.EType.EOem)
                    {
                        var fmuFile                     = EcResFileIo.GetInstallDir() + StringTable.LookupText2138();

                        // The validator receives the boxed Data value of this entry (4u in the
                        // list above) together with the slave count.
                        return                          global::EniExport.LicenseValidator.CheckOemRestrictions(fmuFile, slaveCount, restriction.Data, out data);
                    }

                    if (restriction.Type == Restriction.EType.EDongle)
                    {
                        // A disabled dongle fails the check outright, and the OEM entry is left
                        // untouched.
                        if (DongleState.Instance().IsEnabled())
                        {
                            var serialNr                = StringTable.LookupText2139();
                            var maintenance             = DongleState.Instance().GetExpiryDate();
                            // With a maintenance date the serial text is replaced by a prefix plus
                            // the formatted date.
                            if (maintenance.HasValue)
                            {
                                serialNr                = StringTable.LookupText2140() + maintenance.Value.ToString(StringTable.LookupText2141());
                            }

                            // The OEM entry is only overwritten while it still holds one
                            // particular value, so texts already set are kept; with count 0 and no
                            // maintenance date none of the three branches applies.
                            if (DongleState.Instance().GetCount() >0 && !maintenance.HasValue && EcOemDataManager.Instance[StringTable.LookupText2142()].Equals(StringTable.GetString38()))
                            {
                                EcOemDataManager.Instance.Set(StringTable.LookupText2142(), StringTable.LookupText2143() + DongleState.Instance().GetCount().ToString(StringTable.Text597()) + StringTable.GetString57());
                            }
                            else if (DongleState.Instance().GetCount() > 0 && maintenance.HasValue && EcOemDataManager.Instance[StringTable.LookupText2142()].Equals(StringTable.GetString38()))
                            {
                                // Count and maintenance text are both present, so both go into the
                                // entry.
                                EcOemDataManager.Instance.Set(StringTable.LookupText2142(), 
                                    StringTable.LookupText2143() + 
                                    DongleState.Instance().GetCount().ToString(StringTable.Text597()) + 
                                    StringTable.Text552() + 
                                    serialNr + 
                                    StringTable.GetString57()
                                    );
                            }
                            else if (DongleState.Instance().GetCount() == 0 && maintenance.HasValue && EcOemDataManager.Instance[StringTable.LookupText2142()].Equals(StringTable.GetString38()))
                            {
                                // Count 0 with a maintenance date: only the maintenance text is
                                // written.
                                EcOemDataManager.Instance.Set(StringTable.LookupText2142(), StringTable.LookupText2144() + 
                                    serialNr + StringTable.GetString57());
                            }

                            // Side effect: the global gateway-master default follows bit 1 of the
                            // dongle count on every successful dongle check.
                            SolreDorDefaults.EnableGatewayMasters        = DongleState.Instance().HasFlag(DongleState.GatewayFlags.GatewayMasters);

                            return                      Restriction.EStatus.EValid;
                        }

                        return                          Restriction.EStatus.EInvalid;
                    }
                }
                // Reached when the list is empty or holds only entries that passed.
                return                          Restriction.EStatus.EValid;
            }
            catch (Exception)
            {
            }

            // Any exception inside the checks (a cast mismatch, an I/O error listing files, a
            // validator failure) yields EInvalid with a generic message instead of propagating.
            data                                        = StringTable.LookupText2145();
            return                                      Restriction.EStatus.EInvalid;
        }

        /// <summary>
        /// Delegates to the validator's OEM hash computation and returns its result unchanged.
        /// </summary>
        public static string                            GetProductVersionData
                (
                    string                              dataToCompare       
                )
        {
          
            return                                      global::EniExport.LicenseValidator.ComputeOemHash(dataToCompare);
        }

        /// <summary>
        /// Get version information for command line execution.
        /// </summary>
        /// <param name="productName">Name of product.</param>
        /// <returns>Formatted version info string.</returns>
        public static string GetCmdLineVersionInfo(string productName)
        {
            // Defaults used when the status changes neither text.
            var check                               = StringTable.GetString758();
            var guiVersionString                    = StringTable.GetString58();
            // check restrictions
            object data;
            // Runs without a slave count, so the EMaxSlaveCount rule cannot fail from this call;
            // only other parts of the check can report that status.
            var status                              = CheckRestrictions(null, out data);
            // check for expired slave count
            if (status == Restriction.EStatus.EExpiredMaxSlaveCount)
            {
                check                               = StringTable.LookupText2146();
            }
            // For EValidOem, data must be a string dictionary; its values are parsed here, and a
            // missing key or a non-numeric value throws, because nothing in this method catches.
            if (status == Restriction.EStatus.EValidOem)
            {
                var content                         = (Dictionary<string, string>)data;

                // A non-zero value under the first key takes precedence over the second key's
                // value and leaves the default GUI version text in place.
                if (uint.Parse(content[StringTable.Text384()]) > 0)
                {
                    check                               = StringTable.LookupText2146();
                }
                else if (ulong.Parse(content[StringTable.Text435()]) > 0)
                {
                    check                               = StringTable.LookupText2147();
                    // The GUI version text carries the number parsed from a third key, after which
                    // productName, the check text, the assembly version and the GUI version text
                    // are formatted into the returned line.
                    guiVersionString                    = string.Format(StringTable.LookupText2148(), ulong.Parse(content[StringTable.Text436()]));
                }
            }

            //build version string
            return string.Format(StringTable.LookupText2149(), new object[] { productName, check, SolreDorDefaults.AssemblyVersionString, guiVersionString });
        }
    }
}
