/*
 * Holds the mailbox network-id settings and startup command list of one slave and keeps them in
 * step with the slave's AoE configuration entry. Create builds the object and flags the slave's
 * AoE feature only when that entry exists, and Read then copies the stored commands and net id
 * into InitCmds and Settings. Each InitCmd keeps a reference to its source command, which the
 * edit, move and remove methods use to find and change the stored list in place. Every successful
 * change ends with UpdateDependencies on the slave's device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DraneZa.Logger;
using DraneZa;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;
using SyvoLioInitDefinitions;
using SlaveInfo = App.Options.SlaveInfo;

namespace SolreDor
{
    public class SyvoLioSlaveAoe
    {
        #region members
        /// <summary>
        /// Owning slave, fixed at construction; every method reaches the stored AoE configuration
        /// through it.
        /// </summary>
        private readonly SyvoLioSlave _slave;
        #endregion 

        #region properties
        public AoeSettings Settings { get; private set; }
        /// <summary>
        /// Snapshot built by Read; adding, editing or removing commands changes the stored list but
        /// not this collection until Read runs again.
        /// </summary>
        public ReadOnlyCollection<InitCmd> InitCmds { get; set; }
        #endregion

        #region constructors and destructors
        /// <summary>
        /// Hidden ctor to force users to use factory method!
        /// </summary>
        /// <param name="c">The slave this object is associated with</param>
        private SyvoLioSlaveAoe(SyvoLioSlave c)
        {
            _slave = c;
            InitCmds = new List<InitCmd>().AsReadOnly();
            Settings = new AoeSettings();
        }
        #endregion

        #region factory methods
        public static SyvoLioSlaveAoe Create(SyvoLioSlave slave)
        {
            // Returns null when AssertArgument returns true for the null check, so callers must
            // handle a null result.
            if (InternalError.AssertArgument(slave != null, StringTable.Text639()))
            {
                return null;
            }
            // If either configuration level below is null, the object is still returned with empty
            // InitCmds and default Settings, but the feature is not flagged.
            SyvoLioSlaveAoe ret = new SyvoLioSlaveAoe(slave);
            // test if the aoe support is enabled first
            if (slave.SlaveConfig.DC.AoEConfig == null)
            {
                return ret;
            }
            if(((EoeConfigWrapper)slave.SlaveConfig.DC.AoEConfig).AoE == null)
            {
                return ret;
            }

            // enable the feature in the feature list
            slave.Features.Add(SyvoLioSlave.EFeature.EAoe);

            return ret;
        }
        #endregion 

        #region methods
        /// <summary>
        /// Reads AoE without a null check, so call it only for slaves whose AoE configuration
        /// exists.
        /// </summary>
        public void Read()
        {
            // When the stored list is null, InitCmds keeps its previous value.
            if( ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.InitCmds != null)
            {
                System.Collections.Generic.List<InitCmd> initCmds = new System.Collections.Generic.List<InitCmd>();
                foreach( AoeCommandSource c in ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.InitCmds)
                {
                    InitCmd ic = new InitCmd();
                    ic.Data = c.Data;
                    ic.Comment = c.Comment;
                    ic.Fixed = c.Fixed;
                    // This back-reference is what EditInitCmd, MoveInitCmd and RemoveInitCmd use
                    // to locate the stored command.
                    ic.EcInitCmd = c;
                    foreach(ResultCode state in c.Transitions)
                    {
                        // Converted by numeric cast, so both enums must share the same values.
                        ic.Transition.Add((SyvoLioSlaveInitCmd.ETransition)state);
                    }
                    initCmds.Add(ic);
                }
                InitCmds = initCmds.AsReadOnly();
            }

            Settings.NetId = ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.NetId;
            Settings.UserdefinedNetId = ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.UserdefinedNetId;
            // Without a user-defined id, any stored NetId is replaced by the address-based
            // default.
            if(!Settings.UserdefinedNetId)
            {
                Settings.NetId = GenerateDefaultNetId(((SlaveInfo)_slave.SlaveConfig.DC).GetSlaveConfiguration().ProcessingInformation.Address);
            }
        }

        /// <summary>
        /// Stores null when the id is not user-defined, so the next Read regenerates the default;
        /// always returns true.
        /// </summary>
        public bool Write(AoeSettings aoe)
        {
            ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.NetId = aoe.UserdefinedNetId ? aoe.NetId : null;
            ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.UserdefinedNetId = aoe.UserdefinedNetId;
            _slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Appends to EditableInitCmds; Fixed is not copied, so new commands start unfixed.
        /// </summary>
        public bool AddInitCmd(InitCmd initCmd)
        {
            System.Collections.Generic.List<AoeCommandSource> cmds = ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.EditableInitCmds;
            if (cmds == null)
            {
                return false;
            }
            AoeCommandSource c = new AoeCommandSource();
            c.Data = initCmd.Data;
            c.Comment = initCmd.Comment;
            foreach( SyvoLioSlaveInitCmd.ETransition state in initCmd.Transition)
            {
                c.Transitions.Add((ResultCode)state);
            }
            cmds.Add(c);
            _slave.Device.UpdateDependencies();
            return true;
        }

        /// <summary>
        /// Overwrites the stored command in place; transitions are cleared first so the result
        /// holds only the new set, in its order.
        /// </summary>
        public bool EditInitCmd(InitCmd initCmd)
        {
            AoeCommandSource c = initCmd.EcInitCmd;
            if( c == null )
            {
                return false;
            }
            c.Fixed = initCmd.Fixed;
            c.Comment = initCmd.Comment;
            c.Data = initCmd.Data;
            c.Transitions.Clear();
            foreach(SyvoLioSlaveInitCmd.ETransition state in initCmd.Transition)
            {
                c.Transitions.Add((ResultCode)state);
            }
            _slave.Device.UpdateDependencies();
            return true;
        }

        public bool CanMoveInitCmd(InitCmd initCmd, int step)
        {
            System.Collections.Generic.List<AoeCommandSource> initCmds = ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.InitCmds;
            if( initCmds == null)
            {
                return false;
            }

            if (initCmd.EcInitCmd == null)
            {
                return false;
            }
            AoeCommandSource c = initCmd.EcInitCmd;
            int idx = initCmds.IndexOf(c);
            if (idx == -1)
            {
                return false;
            }

            // Only the target slot is tested for Fixed. Example: idx 2, step -1, 5 entries gives
            // target 1, which is allowed unless entry 1 is Fixed; step +3 gives 5, out of range.
            return idx + step >= 0 && idx + step < initCmds.Count && !initCmds[idx+step].Fixed;
        }

        public bool MoveInitCmd(InitCmd initCmd, int step)
        {
            System.Collections.Generic.List<AoeCommandSource> initCmds = ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.InitCmds;
            if (initCmds == null)
            {
                return false;
            }
            AoeCommandSource c = initCmd.EcInitCmd;
            if (c == null)
            {
                return false;
            }
            int idx = initCmds.IndexOf(c);
            if (idx == -1)
            {
                return false;
            }

            // Swaps the two entries; range and Fixed checks exist only in CanMoveInitCmd.
            AoeCommandSource mem = initCmds[idx];
            initCmds[idx] = initCmds[idx + step];
            initCmds[idx+step] = mem;
            _slave.Device.UpdateDependencies();
            return true;
        }

        public bool RemoveInitCmd(InitCmd initCmd)
        {
            AoeCommandSource c = initCmd.EcInitCmd;
            if (c == null)
            {
                return false;
            }

            // Dependencies are updated only when the reference was actually found and removed.
            if (((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.EditableInitCmds.Remove(c))
            {
                _slave.Device.UpdateDependencies();
                return true;
            }
            return false;
        }

        public bool IsGeneratedOnlyInitCmd(InitCmd initCmd)
        {
            var initCmds = ((EoeConfigWrapper)_slave.SlaveConfig.DC.AoEConfig).AoE.InitCmds;
            if (initCmds == null)
            {
                return false;
            }
            // Matches by Comment and Fixed, not by reference; returns true when no stored command
            // matches.
            return initCmds.Any(c => c.Comment == initCmd.Comment && c.Fixed == initCmd.Fixed) == false;
        }

        public static byte[] GenerateDefaultNetId(uint physAddr)
        {
            // The low 16 bits of the address fill the last two bytes. Example: 0x1234 gives {1, 1,
            // 1, 1, 0x12, 0x34}.
            return new byte[] { 1, 1, 1, 1, (byte)((physAddr & 0xFF00) >> 8), (byte)(physAddr & 0xFF) };
        }
        #endregion 

        #region nested classes
        /// <summary>
        /// Exposes a snapshot of InitCmds to EcListHelper by index; Get throws for an index outside
        /// the collection.
        /// </summary>
        public class ItemListInitCmd : EcListHelper.IItemList
        {
            private readonly ReadOnlyCollection<InitCmd> _list;

            public ItemListInitCmd(ReadOnlyCollection<InitCmd> list)
            {
                // Throws when AssertListArgument returns true for the given list.
                if(InternalError.AssertListArgument((System.Collections.IEnumerable)list, StringTable.LookupText2117()))
                {
                    throw new ArgumentNullException("list argument is null");
                }
                _list = list;
            }

            public EcListHelper.IItem Get(int idx)
            {
                return _list[idx];
            }

            public int Size()
            {
                return _list.Count;
            }
        }

        public class InitCmd : SyvoLioSlaveInitCmd
        {
            public bool Fixed { get; set; }
            internal AoeCommandSource EcInitCmd { get; set; }
            /// <summary>
            /// A non-empty comment is shown in place of the base text.
            /// </summary>
            public override string ToListItem()
            {
                if (!string.IsNullOrEmpty(Comment))
                {
                    return Comment;
                }
                else
                {
                    return base.ToListItem();
                }
            }

            public override int ToHashItem()
            {
                // Prefixing "AoE" and appending Fixed gives different hash input to commands whose
                // base items match but whose Fixed differs.
                return ("AoE" + base.ToHashItem() + Fixed.ToString()).GetHashCode();
            }
        }

        public class AoeSettings
        {
            /// <summary>
            /// When generated by default, this holds six bytes.
            /// </summary>
            public byte[] NetId { get; set; }
            public bool UserdefinedNetId { get; set; }
        }
        #endregion
    }
}
