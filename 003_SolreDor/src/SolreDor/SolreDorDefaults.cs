/*
 * Holds process-wide static settings and defaults. Two properties build version text from an
 * assembly's file version attribute. A list of supported gateway slave types can be queried and
 * edited. The remaining public static fields are flags and names that any code can read or assign
 * at run time. Because every member is static, an assignment made anywhere is seen by all later
 * readers in the process.
 */
using System;
using System.Linq;
using System.Reflection;
using DraneZa;
using App.Strings;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    public class SolreDorDefaults
    {
        /// <summary>
        /// Reports the file version of the assembly that started the process. When
        /// Logger.InternalError.PexMode is set, a fixed table string is returned instead.
        /// </summary>
        public static string ExecutableVersionString
        {
            get
            {
                if (Logger.InternalError.PexMode)
                    return StringTable.GetString249();
                return GetVersionString(Assembly.GetEntryAssembly());
            }
        }

        /// <summary>
        /// Same as ExecutableVersionString, but for the assembly that contains this code. That
        /// assembly can differ from the entry assembly when this library is loaded by another
        /// program.
        /// </summary>
        public static string AssemblyVersionString
        {
            get
            {
                if (Logger.InternalError.PexMode)
                    return StringTable.GetString249();
                return GetVersionString(Assembly.GetExecutingAssembly());
            }
        }

        /// <summary>
        /// Turns an assembly's AssemblyFileVersionAttribute into display text, falling back to a
        /// table string when the assembly or the attribute is missing. The PexMode check repeats
        /// the one in the callers, so direct calls behave the same way.
        /// </summary>
        private static string GetVersionString(Assembly assembly)
        {
            if (Logger.InternalError.PexMode)
                return StringTable.GetString249();

            if (assembly == null)
                return StringTable.GetString58();

            var attribute = (AssemblyFileVersionAttribute)assembly
                .GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)
                .FirstOrDefault();

            // The fallback string also goes through the trimming below, so it is shortened too if
            // it meets the same test.
            var version = (attribute == null) ? StringTable.GetString58() : attribute.Version;

            if (version.Count(d => d == '.') == 3)
            {
                if (version.EndsWith(StringTable.GetString250()))
                    return version.Substring(0, version.Length - 2);
            }
            return version;
        }

        /// <summary>
        /// Read from the string table once, when the class is first used. A later assignment
        /// replaces the value for every reader.
        /// </summary>
        public static string IndentCharsForXmlFiles = StringTable.GetString251();
        public static bool IndentXmlFiles;

        public static bool EnableGatewaySlavesSupport = true;

        /// <summary>
        /// Starts with ten gateway types. SetSupported swaps in a new array instead of editing this
        /// one, so a reference taken earlier keeps the old contents.
        /// </summary>
        public static SyvoLioGateway.EGatewayType[] SupportedGatewaySlaves = 
        {
            SyvoLioGateway.EGatewayType.EBk1120,
            SyvoLioGateway.EGatewayType.EEl66310010,
            SyvoLioGateway.EGatewayType.EEl67310010,
            SyvoLioGateway.EGatewayType.EEl6224,
            SyvoLioGateway.EGatewayType.EEl6751,
            SyvoLioGateway.EGatewayType.EEl67510010,
            SyvoLioGateway.EGatewayType.EEl6731,
            SyvoLioGateway.EGatewayType.EEl6752,
            SyvoLioGateway.EGatewayType.EEl67520010,
            SyvoLioGateway.EGatewayType.EMdp,
        };

        public static bool EnableGatewayMasters = true;

        /// <summary>
        /// Returns false for every type while EnableGatewaySlavesSupport is off, whatever the list
        /// holds.
        /// </summary>
        public static bool IsSupported(SyvoLioGateway.EGatewayType slave)
        {
            if (!EnableGatewaySlavesSupport)
                return false;
            return SupportedGatewaySlaves.Contains(slave);
        }

        /// <summary>
        /// Adding a type that is already listed does nothing, so each type appears at most once
        /// through this method. Removing drops every equal entry. Both paths build a new array and
        /// assign it to SupportedGatewaySlaves.
        /// </summary>
        public static void SetSupported(SyvoLioGateway.EGatewayType slave, bool supported)
        {
            if (supported)
            {
                if (SupportedGatewaySlaves.Contains(slave))
                    return;

                var list = SupportedGatewaySlaves.ToList();
                list.Add(slave);
                SupportedGatewaySlaves = list.ToArray();
            }
            else
            {
                if (!SupportedGatewaySlaves.Contains(slave))
                    return;

                SupportedGatewaySlaves = SupportedGatewaySlaves.Where(c => c != slave).ToArray();
            }
        }

        public static bool AllowDuplicateNames;

        public static bool WriteVersionStringToEni;

        public static bool EnableNiSlotSlavePatch = true;
        public static bool EnableOmronSlavesPatch = true;
        public static bool EnableSmartNumberToStringConversion = true;
        public static bool ReportNotSupportedProtocolsAsError = false;

        public static bool UseSgenXmlSerializers;

        public static ECompatibilityMode CompatibilityMode = ECompatibilityMode.ENone;

        public enum ECompatibilityMode
        {
            ENone,
            ETwinCat2,
            ETwinCat3
        }

        public static bool EnableAutoRenamingDuplicatePdoEntries = true;
        public static bool EnableAutoRenamingDuplicateVariables = true;

        public static bool EnableBeckhoffSlavesPatch;

        public static bool EnableS2SInCycle = true;

        public static bool ProcessSlavesWithValidEsiInfo = true;

        public static bool AddInitCmdsToClearSmPdosAlways = true;
        public static bool AddDcCommandsBeforeProcessDataCommands;

        public static bool DisableMergeMdpProfileOnRequest;

        public static bool DisableCrc32Validation;
        public static bool DisableBinEsiFileSupport;

        public static bool EnhancedUtf8Support;

        public static bool ProcessDeviceIdentifierAsUnsignedInEni;

        public static bool DisablePdoSwap;

        public static bool ActivateInspectorHandling;

        public static bool GenerateSingleInitCmdToClearOutputSm;

        public static bool DisableProcessDataBuffer;

        public static bool DisableCaching;

        /// <summary>
        /// These three names come from the string table at type initialization and can be
        /// reassigned by any caller.
        /// </summary>
        public static string DefaultMasterName = StringTable.GetString252();
        public static string DefaultMasterNameCapital = StringTable.GetString253();
        public static string DefaultSlaveName = StringTable.GetString254();
    }
}
