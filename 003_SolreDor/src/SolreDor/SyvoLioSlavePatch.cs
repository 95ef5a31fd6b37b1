/*
 * Describes changes to a slave's init commands as patch objects and registers them with the
 * slave's configuration. Each Add and Remove class carries the fields for one command kind. Every
 * patch exposes a transition string, a comment and custom data, and finders use these to identify
 * the command it targets. SyvoLioSlavePatch.Add stores a patch with an optional Finder in the
 * slave config's patch entries, then updates device dependencies. DefaultFinder picks the first
 * stored patch whose identifying values agree with a search patch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraneZa;
using App.Strings;
using Logger = DraneZa.Logger;

namespace SolreDor
{
    public class SyvoLioSlavePatch
    {
        /// <summary>
        /// Pairs a patch with the finder to use for it; Finder may be null.
        /// </summary>
        public class Entry
        {
            public IPatch Patch { get; set; }
            public Finder Finder { get; set; }
        }

        public interface IPatch
        {
            string GetTransition();
            string GetComment();
            string GetCustomData();
            object GetObjectData();
        }

        /// <summary>
        /// Returns its own properties. Subclasses override these getters to change what identifies
        /// a patch.
        /// </summary>
        public class BasePatch : IPatch
        {
            public List<SyvoLioSlaveInitCmd.ETransition> Transition { get; set; }
            public string Comment { get; set; }
            public string CustomData { get; set; }
            public object ObjectData { get; set; }

            public virtual string GetTransition()
            {
                return SyvoLioSlaveInitCmd.TransitionToStr(Transition);
            }

            public virtual string GetComment()
            {
                return Comment;
            }

            public virtual string GetCustomData()
            {
                return CustomData;
            }

            public virtual object GetObjectData()
            {
                return ObjectData;
            }
        }

        /// <summary>
        /// Identifies itself by PrevTransition and PrevComment instead of Transition and Comment,
        /// so matching for add patches compares the Prev values.
        /// </summary>
        public class BaseAddPatch : BasePatch
        {
            public List<SyvoLioSlaveInitCmd.ETransition> PrevTransition { get; set; }
            public string PrevComment { get; set; }

            public override string GetTransition()
            {
                return SyvoLioSlaveInitCmd.TransitionToStr(PrevTransition);
            }

            public override string GetComment()
            {
                return PrevComment;
            }
        }

        public class AddSlaveInitCmd : BaseAddPatch
        {
            public byte[] Data { get; set; }
            public SyvoLioSlave.ERequiresType RequiresType { get; set; }
            public SyvoLioSlave.ECommandType Cmd { get; set; }
            public uint? Adp { get; set; }
            public uint? Ado { get; set; }
            public uint? Retries { get; set; }
            public SyvoLioSlave.EcValidate Validate { get; set; }
            public uint? Cnt { get; set; }
            public bool? BeforeSlave { get; set; }
            public uint Addr { get; set; }
            public uint DataLength { get; set; }
            public uint? Timeout { get; set; }
        }

        public class RemoveSlaveInitCmd : BasePatch
        {
        }

        public class AddAoeSlaveInitCmd : BaseAddPatch
        {
            public bool Fixed { get; set; }
            public byte[] Data { get; set; }
        }

        public class RemoveAoeInitCmd : BasePatch
        {
        }

        public class AddCoeSlaveInitCmd : BaseAddPatch
        {
            public uint? PrevIndex { get; set; }
            public uint? PrevSubIndex { get; set; }
            public bool Fixed { get; set; }
            public bool CompleteAccess { get; set; }
            public uint Ccs { get; set; }
            public uint Index { get; set; }
            public uint SubIndex { get; set; }
            public byte[] Data { get; set; }

            /// <summary>
            /// Identifies by PrevIndex and PrevSubIndex, formatted with the table index format,
            /// when both are set; otherwise by CustomData.
            /// </summary>
            public override string GetCustomData()
            {
                if (PrevIndex.HasValue && PrevSubIndex.HasValue)
                    return string.Format(StringTable.GetIndexFormat(),
                        PrevIndex, PrevSubIndex);
                return base.GetCustomData();
            }
        }

        public class RemoveCoeInitCmd : BasePatch
        {
            public uint? Index { get; set; }
            public uint? SubIndex { get; set; }

            /// <summary>
            /// Uses its own Index and SubIndex, and only when both are set; otherwise CustomData.
            /// </summary>
            public override string GetCustomData()
            {
                if (Index.HasValue && SubIndex.HasValue)
                    return string.Format(StringTable.GetIndexFormat(),
                        Index, SubIndex);
                return base.GetCustomData();
            }
        }

        public class AddEoeSlaveInitCmd : BaseAddPatch
        {
            public bool Fixed { get; set; }
            public SyvoLioSlaveEoe.EEoeFrameType EoeFrameType { get; set; }
            public byte[] Data { get; set; }
        }

        public class RemoveEoeInitCmd : BasePatch
        {
        }

        public class AddSoeSlaveInitCmd : BaseAddPatch
        {
            public uint? PrevIdn { get; set; }
            public uint? PrevChn { get; set; }
            public bool Fixed { get; set; }
            public uint Chn { get; set; }
            public bool Disabled { get; set; }
            public uint Idn { get; set; }
            public byte[] Data { get; set; }
            public SyvoLioSlaveSoe.EcSoeOpCode OpCode { get; set; }
            public SyvoLioSlaveSoe.EcSoeElementFlags Elements { get; set; }
            public uint Attribute { get; set; }

            /// <summary>
            /// Works like the CoE variant, using PrevIdn and PrevChn with the table IDN format.
            /// </summary>
            public override string GetCustomData()
            {
                if (PrevIdn.HasValue && PrevChn.HasValue)
                    return string.Format(StringTable.GetIdnFormat(),
                        PrevIdn, PrevChn);
                return base.GetCustomData();
            }
        }

        public class RemoveSoeInitCmd : BasePatch
        {
            public uint? Idn { get; set; }
            public uint? Chn { get; set; }

            public override string GetCustomData()
            {
                if (Idn.HasValue && Chn.HasValue)
                    return string.Format(StringTable.GetIdnFormat(),
                        Idn, Chn);
                return base.GetCustomData();
            }
        }

        /// <summary>
        /// Given the stored patches and a search patch, returns the matching patch or null.
        /// </summary>
        public delegate IPatch Finder(IEnumerable<IPatch> entries, IPatch search);

        /// <summary>
        /// Returns null when an argument check fails or the search is unqualified. A search with
        /// neither a transition nor a comment therefore finds nothing, even if its custom data
        /// would match.
        /// </summary>
        public static IPatch DefaultFinder(IEnumerable<IPatch> entries, IPatch search)
        {
            if (Logger.InternalError.AssertListArgument(entries, StringTable.GetString257()))
                return null;
            if (Logger.InternalError.AssertArgument(search != null, StringTable.GetString258()))
                return null;

            if (!IsUnqualified(search))
                return entries.FirstOrDefault(c => Matches(c, search));

            return null;
        }

        /// <summary>
        /// Custom data is not considered here: a null transition string and a null comment alone
        /// make a patch unqualified.
        /// </summary>
        private static bool IsUnqualified(IPatch c)
        {
            return (c.GetTransition() == null) &&
                   (c.GetComment() == null);
        }

        /// <summary>
        /// A value rules out a match only when both patches have it and the strings differ,
        /// compared ordinally and case-sensitively. A null on either side matches anything.
        /// Example: a search with comment A and no transition matches an entry with comment A or no
        /// comment, whatever its transition, as long as custom data does not conflict.
        /// </summary>
        private static bool Matches(IPatch c, IPatch d)
        {
            if (c == null || d == null)
                return false;

            if (c.GetComment() != null && d.GetComment() != null &&
                !c.GetComment().Equals(d.GetComment()))
                return false;

            if (c.GetTransition() != null && d.GetTransition() != null &&
                !c.GetTransition().Equals(d.GetTransition()))
                return false;

            if (c.GetCustomData() != null && d.GetCustomData() != null &&
                !c.GetCustomData().Equals(d.GetCustomData()))
                return false;

            return true;
        }

        private readonly SyvoLioSlave _slave;

        public SyvoLioSlavePatch(SyvoLioSlave slave)
        {
            // Throws ArgumentNullException when the argument check reports a null slave, so every
            // instance holds a slave.
            if (Logger.InternalError.AssertArgument(slave != null, StringTable.GetString255()))
                throw new ArgumentNullException(StringTable.GetString256());

            _slave = slave;
        }

        /// <summary>
        /// Stores the patch with no finder.
        /// </summary>
        public void Add(IPatch patch, bool skipUpdateDependencies = false)
        {
            Add(patch, null, skipUpdateDependencies);
        }

        /// <summary>
        /// Ignores a null patch after the argument check. The finder is stored with the patch, not
        /// run here. Dependencies are updated right after each add unless skipped.
        /// </summary>
        public void Add(IPatch patch, Finder finder, bool skipUpdateDependencies = false)
        {
            if (Logger.InternalError.AssertArgument(patch != null, StringTable.GetString259()))
                return;

            _slave.SlaveConfig.Patch.PatchEntries().Add(new Entry
            {
                Patch = patch,
                Finder = finder
            });

            if (!skipUpdateDependencies)
                _slave.Device.UpdateDependencies();
        }
    }
}
