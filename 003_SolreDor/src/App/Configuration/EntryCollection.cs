/*
 * Holds a device's SoE settings: the channel count and a list of SoE init commands.
 * CreateSoeConfig reads the SoE section of the device description and turns each described init
 * command into an Options2 through CreateSoeInitCommand. It returns null when the section is
 * missing.
 */
namespace App.Configuration
{
    using App.Layout;
    using SolreDor;
    using SolreDor.Xml;
    using SolreDor.Xml.Esi;
    using global::Configuration;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal abstract class EntryCollection
    {
        private LayoutItem slave;
        private uint channelCount;
        private List<Options2> initCommands;

        public LayoutItem Slave
        {
            get { return this.slave; }
            set { this.slave = value; }
        }

        public uint ChannelCount
        {
            get { return this.channelCount; }
            set { this.channelCount = value; }
        }

        public List<Options2> InitCommands
        {
            get { return this.initCommands; }
            set { this.initCommands = value; }
        }

        /// <summary>The init command list as the patch pass names it.</summary>
        public List<Options2> Commands
        {
            get { return this.initCommands; }
        }

        protected EntryCollection(LayoutItem slave)
        {
            this.Slave = slave;
            this.InitCommands = new List<Options2>();
        }

        /// <summary>
        /// Rebuilds the SoE init commands once the mailbox of the slave is configured.
        /// </summary>
        public void a()
        {
            this.BuildCommands();
        }

        /// <summary>Builds the SoE init commands from the channels and the PDO settings.</summary>
        public abstract void BuildCommands();

        /// <summary>
        /// The SoE init commands as the slave's description gives them, converted anew on each
        /// call; an empty list when the description has no SoE part.
        /// </summary>
        public List<Options2> EsiEntries()
        {
            EcEsiInfoSlave esi = this.Slave != null ? this.Slave.GetEsiDevice() : null;
            if (esi == null || esi.Mailbox == null || esi.Mailbox.Soe == null || esi.Mailbox.Soe.SoEInitCommands == null)
            {
                return new List<Options2>();
            }
            return esi.Mailbox.Soe.SoEInitCommands.Select(CreateSoeInitCommand).ToList();
        }

        public static SoeSource CreateSoeConfig(EcSerializationInfo info)
        {
            if (info.SlaveConfiguration.GetEsiDevice().Mailbox.Soe == null)
            {
                return null;
            }

            SoeSource soe = new SoeSource(info.SlaveConfiguration);
            ((EntryCollection)soe).ChannelCount = info.SlaveConfiguration.GetEsiDevice().Mailbox.Soe.ChannelCount;
            IEnumerable<EcEsiInfoSoeInitCommand> initCommands = info.SlaveConfiguration.GetEsiDevice().Mailbox.Soe.SoEInitCommands;
            ((EntryCollection)soe).InitCommands = Enumerable.ToList(Enumerable.Select(initCommands, CreateSoeInitCommand));
            return soe;
        }

        public static Options2 CreateSoeInitCommand(EcEsiInfoSoeInitCommand initCommand)
        {
            Options2 command = new Options2();
            // A missing Fixed value counts as false.
            command.SetEnabled(initCommand.Fixed.HasValue ? initCommand.Fixed.GetValueOrDefault() : false);
            ((IInitCmdData)command).Index = initCommand.Chn;
            ((IInitCmdData)command).Address = initCommand.Idn;
            command.Data = initCommand.Data;
            command.Comment = initCommand.Comment;
            IEnumerable<EcEsiTransitionType> transitions = initCommand.Transition;
            // Each transition is cast by number to ResultCode and appended in description order.
            foreach (EcEsiTransitionType transition in transitions)
            {
                ((IInitCmdData)command).Transitions.Add((ResultCode)transition);
            }
            return command;
        }
    }
}
