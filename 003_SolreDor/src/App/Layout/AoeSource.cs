using System;
using System.Collections.Generic;
using App.Configuration;
using SolreDor;

namespace App.Layout
{
    /// <summary>
    /// The AoE part of a slave's mailbox, built by AoeMailboxBase.CreateFrom from the
    /// description; router flag, net id handling and init commands live in the base.
    /// </summary>
    internal class AoeSource : AoeMailboxBase
    {
        public AoeSource(App.Configuration.LayoutItem settings) : base(settings)
        {
        }

        /// <summary>
        /// The AMS net id of the slave; null while none is set, so the address-based default
        /// applies.
        /// </summary>
        public byte[] NetId { get; set; }

        /// <summary>The net id was entered by the user and is kept as it is.</summary>
        public bool UserdefinedNetId { get; set; }

        /// <summary>The AoE init commands of the slave, in the order they are sent.</summary>
        public List<AoeCommandSource> InitCmds
        {
            get { return this.InitCommands(); }
        }

        /// <summary>The list the user adds commands to and removes them from.</summary>
        public List<AoeCommandSource> EditableInitCmds
        {
            get { return this.InitCommands(); }
        }

        /// <summary>The init command list as the patch pass names it.</summary>
        public List<AoeCommandSource> Commands
        {
            get { return this.InitCommands(); }
        }

        /// <summary>
        /// Completes the AoE settings once the mailbox of the slave is configured: when the
        /// description lets the master generate the slave's net id and the user gave none, the
        /// net id is derived from the station address.
        /// </summary>
        public void A()
        {
            if (this.GenerateOwnNetId() && !this.UserdefinedNetId)
            {
                this.NetId = SyvoLioSlaveAoe.GenerateDefaultNetId(this.Settings().b().a());
            }
        }
    }
}
