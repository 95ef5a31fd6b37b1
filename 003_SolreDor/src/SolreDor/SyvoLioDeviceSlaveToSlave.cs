/*
 * Wraps the device's slave-to-slave copy-link configuration. Read flattens the copy-link entries
 * of every slave into CopyLink objects, each holding source and destination addresses, bit
 * offsets, optional PDO info and a reference back to its configuration entry. The Apply methods
 * add new entries straight into the configuration lists, and ClearLink and ClearLinks remove them;
 * each then calls Device.UpdateDependencies unless told to skip it. CopyLinks is a snapshot that
 * only Read refreshes, so call Read again after any change. FormatCodeMessage turns an
 * EInCycleCode into message text, using a registered translator when one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using Config = App.Layout;

namespace SolreDor
{
    /// <summary>
    /// Class for handling links between slaves described in ENI core.
    /// </summary>
    public class SyvoLioDeviceSlaveToSlave
    {
        /// <summary>
        /// Constant to search in the list of EcSynchIvalGroup obano "S2SOneCycle".
        /// </summary>
        public const string MasterSyncUnitNameS2SOneCycle = "S2SOneCycle";

        /// <summary>
        /// Constant to search in the list of EcSynchIvalGroup obano "S2SOneCycle + Trace Data".
        /// </summary>
        public const string MasterSyncUnitNameS2SOneCycleWithTraceData = "S2SOneCycle + Trace Data";

        /// <summary>
        /// Input of cycle code.
        /// </summary>
        public enum EInCycleCode
        {
            /// <summary>
            /// Unknown.
            /// </summary>
            EUnknown,

            /// <summary>
            /// An input is before one or more lower layer output.
            /// It can't make in cycle.
            /// </summary>
            EInputBeforeOutputSlave,

            /// <summary>
            /// An slave is LRW and can't disable LRW function.
            /// It can't make in cycle.
            /// </summary>
            ESlaveNoDisableLrw,

            /// <summary>
            /// A PDO pair is incomplete (not found).
            /// It can't make in cycle.
            /// </summary>
            EPdoIncomplete,

            /// <summary>
            /// A sync unit is incomplete.
            /// It can't make in cycle.
            /// </summary>
            ESyncUnitIncomplete,
        }

        /// <summary>
        /// Interface of the translator.
        /// </summary>
        public interface ITranslator : DraneZa.EcTranslatorManager.ITranslator
        {
            /// <summary>
            /// Get string from code.
            /// </summary>
            /// <param name="code">input code.</param>
            /// <param name="defValue">error value.</param>
            /// <returns>Translated string.</returns>
            string Get(EInCycleCode code, string defValue);
        }

        /// <summary>
        /// Gets the device associated with this instance.
        /// </summary>
        public SyvoLioDevice Device { get; protected set; }

        /// <summary>
        /// Gets the list of dynamic copy link associated with this instance.
        /// </summary>
        public List<CopyLink> CopyLinks { get; protected set; }

        #region PDO information of Slave to Slave
        /// <summary>
        /// PDO information of Slave to Slave.
        /// </summary>
        public class PdoInfo
        {
            /// <summary>
            /// Gets or sets the value is index of PDO.
            /// </summary>
            public uint PdoIndex { get; set; }

            /// <summary>
            /// Gets or sets the value is index of PDO Entry.
            /// </summary>
            public uint? PdoEntryIndex { get; set; }

            /// <summary>
            /// Gets or sets the value is sub index of PDO Entry.
            /// </summary>
            public uint? PdoEntrySubIndex { get; set; }

            /// <summary>
            /// Gets or sets the value is alias offset of PDO.
            /// </summary>
            public uint? AliasOffset { get; set; }
        }
        #endregion

        #region Copy link entry
        /// <summary>
        /// Dynamic copy link entry context.
        /// <remarks>
        /// The unit is bit-wise.
        /// </remarks>
        /// </summary>
        public class CopyLinkEntry
        {
            /// <summary>
            /// Gets or sets the physical address.
            /// </summary>
            public uint PhysAddress { get; set; }

            /// <summary>
            /// Gets or sets the offset bits in the process data.
            /// </summary>
            public uint BitOffset { get; set; }

            /// <summary>
            /// Gets or sets the pdo information.
            /// </summary>
            public PdoInfo PdoInfo { get; set; }
        }
        #endregion

        #region Dynamic copy link
        /// <summary>
        /// Dynamic copy link context.
        /// </summary>
        public class CopyLink
        {
            // Link instance
            internal Config.CopyLinkEntry EcCopyLink { get; set; }

            /// <summary>
            /// Gets or sets the copy link source entry.
            /// </summary>
            public CopyLinkEntry Src { get; set; }

            /// <summary>
            /// Gets or sets the copy link destination entry.
            /// </summary>
            public CopyLinkEntry Dst { get; set; }

            /// <summary>
            /// Gets or sets the bit size.
            /// </summary>
            public uint BitSize { get; set; }

            /// <summary>
            /// Gets or sets the value whether this copy link can write.
            /// </summary>
            public bool IsReadOnly { get; set; }

            /// <summary>
            /// Gets or sets the value whether this copy link can write in cycle.
            /// </summary>
            public bool InCycle { get; set; }

            /// <summary>
            /// Gets the string of this instance.
            /// </summary>
            /// <returns>String format: "{Source address, Source offset, Destination address, Destination offset, Bit Length}".</returns>
            public override string ToString()
            {
                // Src and Dst must both be set, or this throws NullReferenceException; Read always
                // sets both. The five arguments are passed in the order source address, source
                // offset, destination address, destination offset, bit size, so the GetString1602
                // format may refer to at most these five.
                return string.Format(StringTable.GetString1602(), this.Src.PhysAddress, this.Src.BitOffset, this.Dst.PhysAddress, this.Dst.BitOffset, this.BitSize);
            }
        }
        #endregion

        // Constructor
        private SyvoLioDeviceSlaveToSlave(SyvoLioDevice d)
        {
            this.Device = d;
            // The list starts empty and only Read fills it; the Apply and Clear methods never
            // touch it.
            this.CopyLinks = new List<CopyLink>();
        }

        /// <summary>
        /// Create an instance of SyvoLioDeviceSlaveToSlave.
        /// </summary>
        /// <param name="device">The Eni device is used.</param>
        /// <returns>An instance of SyvoLioDeviceSlaveToSlave.</returns>
        public static SyvoLioDeviceSlaveToSlave Create(SyvoLioDevice device)
        {
            // Returns null whenever AssertArgument returns true for the device check, so callers
            // must test the result; the private constructor makes this the only way to get an
            // instance.
            if (DraneZa.Logger.InternalError.AssertArgument(device != null, StringTable.Text374()))
                return null;

            return new SyvoLioDeviceSlaveToSlave(device);
        }

        /// <summary>
        /// Read all dynamic copy link from the Eni device.
        /// </summary>
        /// <returns>Returns true if all liks has been read successfully.</returns>
        public bool Read()
        {
            // Clear
            this.CopyLinks.Clear();

            // Each slave to find the dynamic copy link
            foreach (var s in this.Device.Slaves)
            {
                // Each configuration entry becomes one CopyLink. The source address comes from the
                // entry's SrcIdentification slave; the destination address and both bit offsets
                // are taken as stored. The PdoInfo objects are new copies, so editing a CopyLink's
                // PdoInfo leaves the configuration unchanged, and a null Pdo or DstPdo gives a
                // null PdoInfo. The entry itself is kept in EcCopyLink because ClearLink needs it
                // to remove the link. The Clear above makes Read replace the old snapshot instead
                // of appending to it.
                foreach (var l in s.SlaveConfig.EcCopyLinks.PendingItems())
                {
                    // Create a dynamic copy link
                    this.CopyLinks.Add(
                        new CopyLink()
                        {
                            // Source
                            Src = new CopyLinkEntry()
                            {
                                PhysAddress = l.A().ProcessingInformation.Address,
                                BitOffset = l.SrcBitOffset,
                                PdoInfo = (l.Pdo == null) ? null : new PdoInfo()
                                {
                                    PdoIndex = l.Pdo.PdoIndex,
                                    PdoEntryIndex = l.Pdo.PdoEntryIndex,
                                    PdoEntrySubIndex = l.Pdo.PdoEntrySubIndex,
                                    AliasOffset = l.Pdo.AliasOffset,
                                },
                            },

                            // Destination
                            Dst = new CopyLinkEntry()
                            {
                                PhysAddress = l.DstAddress,
                                BitOffset = l.DstBitOffset,
                                PdoInfo = (l.DstPdo == null) ? null : new PdoInfo()
                                {
                                    PdoIndex = l.DstPdo.PdoIndex,
                                    PdoEntryIndex = l.DstPdo.PdoEntryIndex,
                                    PdoEntrySubIndex = l.DstPdo.PdoEntrySubIndex,
                                    AliasOffset = l.DstPdo.AliasOffset,
                                },
                            },

                            // EcCopyLink instance
                            EcCopyLink = l,
                            
                            // Bit size
                            BitSize = l.BitSize,

                            // Read only
                            IsReadOnly = l.ReadOnly,

                            // In cycle
                            InCycle = l.InCycle,
                        });
                }
            }

            // No path returns false; the result is always true.
            return true;
        }

        /// <summary>
        /// Apply a S2S link with absolute offsets of slave variables.
        /// </summary>
        /// <param name="srcSlave">The source slave.</param>
        /// <param name="dstSlave">The destination slave.</param>
        /// <param name="srcBitOffs">The source bits offset.</param>
        /// <param name="dstBitOffs">The destination bits offset.</param>
        /// <param name="bitSize">The bits size.</param>
        /// <param name="readOnly">Set the value whether the link is read only.</param>
        /// <param name="skipUpdateDependencies">Skip to update dependencies of connected objects in the collection.</param>
        public void ApplyLinkWithAbsoluteOffsets(SyvoLioSlave srcSlave, SyvoLioSlave dstSlave, uint srcBitOffs, uint dstBitOffs, uint bitSize, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // Find the first variables by a layer
            var srcRelOffs = srcSlave.VariablesData.Variables.OrderBy(va => va.Offset).Where(va => va.IsInput).Select(va => va.Offset).FirstOrDefault();
            // Each base offset is the lowest offset among inputs on the source slave and among
            // non-inputs on the destination slave. If there is no such variable, FirstOrDefault
            // yields zero and the offset passes through unchanged. Example: source inputs at 96
            // and 112 with an absolute srcBitOffs of 104 give a relative offset of 8.
            var dstRelOffs = dstSlave.VariablesData.Variables.OrderBy(va => va.Offset).Where(va => !va.IsInput).Select(va => va.Offset).FirstOrDefault();

            // Apply link by relative offsets
            this.ApplyLinkWithRelativeOffsets(srcSlave, dstSlave, srcBitOffs - srcRelOffs, dstBitOffs - dstRelOffs, bitSize, readOnly, skipUpdateDependencies);
        }

        /// <summary>
        /// Apply a S2S link with relative offsets of slave variables.
        /// </summary>
        /// <param name="srcSlave">The source slave.</param>
        /// <param name="dstSlave">The destination slave.</param>
        /// <param name="srcBitOffs">The source bits offset.</param>
        /// <param name="dstBitOffs">The destination bits offset.</param>
        /// <param name="bitSize">The bits size.</param>
        /// <param name="readOnly">Set the value whether the link is read only.</param>
        /// <param name="skipUpdateDependencies">Skip to update dependencies of connected objects in the collection.</param>
        public void ApplyLinkWithRelativeOffsets(SyvoLioSlave srcSlave, SyvoLioSlave dstSlave, uint srcBitOffs, uint dstBitOffs, uint bitSize, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // Links from a root slave go into the device-level list; all other links go into the
            // source slave's own list.
            var copyLinks = (srcSlave.IsRootSlave) ? srcSlave.Device.ConfigDevice.CopyLinks : srcSlave.SlaveConfig.EcCopyLinks.PendingItems();

            // Create a new link
            var link = new Config.CopyLinkEntry(srcSlave.SlaveConfig);
            // Only the destination address is stored; the source side comes from the SlaveConfig
            // given to the constructor. The offsets are kept relative, and InCycle is left unset.
            link.DstAddress = dstSlave.Address;
            link.SrcBitOffset = srcBitOffs;
            link.DstBitOffset = dstBitOffs;
            link.BitSize = bitSize;
            link.ReadOnly = readOnly;

            // Append
            copyLinks.Add(link);

            // Update dependnecies
            if (!skipUpdateDependencies)
                this.Device.UpdateDependencies();
        }

        /// <summary>
        /// Apply a S2S link with PDO information.
        /// </summary>
        /// <param name="srcSlave">The source slave.</param>
        /// <param name="dstSlave">The destination slave.</param>
        /// <param name="srcPdoInfo">The source PDO information.</param>
        /// <param name="dstPdoInfo">The destination PDO information.</param>
        /// <param name="bitSize">The bits size.</param>
        /// <param name="readOnly">Set the value whether the link is read only.</param>
        /// <param name="skipUpdateDependencies">Skip to update dependencies of connected objects in the collection.</param>
        public void ApplyLinkWithPdoInfo(SyvoLioSlave srcSlave, SyvoLioSlave dstSlave, PdoInfo srcPdoInfo, PdoInfo dstPdoInfo, uint bitSize, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // Same as ApplyLinkWithPdoInfo2 with inCycle false; the link is placed by PDO info
            // rather than by bit offsets.
            ApplyLinkWithPdoInfo2(srcSlave, dstSlave, srcPdoInfo, dstPdoInfo, bitSize, false, readOnly, skipUpdateDependencies);
        }

        /// <summary>
        /// Apply a S2S link with PDO information.
        /// </summary>
        /// <param name="srcSlave">The source slave.</param>
        /// <param name="dstSlave">The destination slave.</param>
        /// <param name="srcPdoInfo">The source PDO information.</param>
        /// <param name="dstPdoInfo">The destination PDO information.</param>
        /// <param name="bitSize">The bits size.</param>
        /// <param name="inCycle">Set the value whether the link is to make in cycle.</param>
        /// <param name="readOnly">Set the value whether the link is read only.</param>
        /// <param name="skipUpdateDependencies">Skip to update dependencies of connected objects in the collection.</param>
        public void ApplyLinkWithPdoInfo2(SyvoLioSlave srcSlave, SyvoLioSlave dstSlave, PdoInfo srcPdoInfo, PdoInfo dstPdoInfo, uint bitSize, bool inCycle, bool readOnly = false, bool skipUpdateDependencies = false)
        {
            // Uses the same choice of list as ApplyLinkWithRelativeOffsets. To add several links,
            // pass skipUpdateDependencies as true for all but the last one, so UpdateDependencies
            // runs only once, at the end.
            var copyLinks = (srcSlave.IsRootSlave) ? srcSlave.Device.ConfigDevice.CopyLinks : srcSlave.SlaveConfig.EcCopyLinks.PendingItems();

            // Create a new S2S link
            var link = new Config.CopyLinkEntry(srcSlave.SlaveConfig);
            link.DstAddress = dstSlave.Address;
            // No bit offsets are set; the PDO index and entry identify where the link reads and
            // writes.
            link.Pdo = srcPdoInfo;
            link.DstPdo = dstPdoInfo;
            link.InCycle = inCycle;
            link.BitSize = bitSize;
            link.ReadOnly = readOnly;

            // Append
            copyLinks.Add(link);

            // Update dependnecies
            if (!skipUpdateDependencies)
                this.Device.UpdateDependencies();
        }

        /// <summary>
        /// Clear a S2S link with a Copy Link.
        /// </summary>
        /// <param name="copyLink">The target copy link.</param>
        public void ClearLink(CopyLink copyLink)
        {
            // Search the source slave
            var srcSlave = this.Device.Slaves.FirstOrDefault(sl => sl.Address == copyLink.Src.PhysAddress);
            // The source slave is found by matching its address to the link's source address. If
            // no slave matches, nothing is removed and dependencies are not updated.
            if (srcSlave == null)
                return;

            // Removal depends on the EcCopyLink reference that Read stored, so copyLink should
            // come from CopyLinks. CopyLinks itself keeps the entry until Read runs again.
            srcSlave.SlaveConfig.EcCopyLinks.PendingItems().Remove(copyLink.EcCopyLink);

            // Update dependnecies
            this.Device.UpdateDependencies();
        }

        /// <summary>
        /// Clear all S2S links.
        /// </summary>
        public void ClearLinks()
        {
            // Remove all S2SLinks
            foreach (var s in this.Device.Slaves)
            {
                // Every slave's list is emptied first, and dependencies are then refreshed once
                // rather than once per slave. CopyLinks keeps the old snapshot until Read.
                s.SlaveConfig.EcCopyLinks.PendingItems().Clear();
            }

            // Update dependnecies
            this.Device.UpdateDependencies();
        }

        // Translation of error
        internal static string FormatCodeMessage(EInCycleCode c, params object[] args)
        {
            // The built-in text from TranslateError is the fallback: a registered ITranslator
            // receives it as defValue, and without a translator it is formatted directly. args
            // fill the placeholders of whichever text is chosen.
            var defErrors = TranslateError(c);

            // Get error translator
            var transltor = DraneZa.EcTranslatorManager.Instance.Get(typeof(ITranslator)) as ITranslator;
            // The as-cast gives null when no translator is registered or when the registered one
            // does not implement ITranslator; both cases fall through to the default text.
            if (transltor != null)
                return string.Format(transltor.Get(c, defErrors), args);

            // string.Format throws FormatException if the text refers to more arguments than args
            // supplies.
            return string.Format(defErrors, args);
        }

        // Translation of error
        static string TranslateError(EInCycleCode c)
        {
            var errorLinks = "";

            // EUnknown and any value outside the enum take the default branch.
            switch (c)
            {
                case EInCycleCode.EInputBeforeOutputSlave:
                    errorLinks = StringTable.Text375();
                    break;

                case EInCycleCode.ESlaveNoDisableLrw:
                    errorLinks = StringTable.Text376();
                    break;

                case EInCycleCode.EPdoIncomplete:
                    errorLinks = StringTable.Text377();
                    break;

                case EInCycleCode.ESyncUnitIncomplete:
                    errorLinks = StringTable.Text378();
                    break;

                default:
                    errorLinks = StringTable.GetString172();
                    break;
            }

            return errorLinks;
        }
    }
}
