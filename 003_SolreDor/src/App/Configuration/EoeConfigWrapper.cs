/*
 * The mailbox of one slave with its protocol parts: CoE, SoE, EoE, FoE, AoE and VoE, each null
 * when the description does not offer the protocol. MailboxConfigurator (ENG1.cs) adds the sync
 * manager settings of the mailbox; A(info) builds one from the description.
 */
using App.Layout;
using SolreDor;
using SyvoLioInitDefinitions;

namespace App.Configuration
{
    internal class EoeConfigWrapper
    {
        private readonly LayoutItem slave;

        public EoeConfigWrapper(LayoutItem slave)
        {
            this.slave = slave;
            this.StateInfo = new MailboxStateInfo(this);
        }

        /// <summary>How the master learns of a full input mailbox, with the slave's state bit.</summary>
        public MailboxStateInfo StateInfo { get; private set; }

        /// <summary>The mailbox state settings (StateInfo).</summary>
        public MailboxStateInfo Settings
        {
            get { return StateInfo; }
        }

        /// <summary>The mailbox state settings (StateInfo).</summary>
        public MailboxStateInfo a()
        {
            return StateInfo;
        }

        /// <summary>The slave configuration the mailbox belongs to.</summary>
        public LayoutItem A()
        {
            return slave;
        }

        /// <summary>
        /// Builds the mailbox of the slave in the info from its description, with one part per
        /// protocol the description lists; null when the description has no mailbox.
        /// </summary>
        public static global::Configuration.MailboxConfigurator A(EcSerializationInfo info)
        {
            if (info == null || info.SlaveConfiguration == null || info.SlaveConfiguration.B() == null
                || info.SlaveConfiguration.B().Mailbox == null)
            {
                return null;
            }

            SolreDor.Xml.Esi.EcEsiInfoMailbox esiMailbox = info.SlaveConfiguration.B().Mailbox;
            global::Configuration.MailboxConfigurator mailbox = new global::Configuration.MailboxConfigurator(info.SlaveConfiguration);
            mailbox.DataLinkLayer = esiMailbox.DataLinkLayer;
            mailbox.StateSupported = esiMailbox.MboxStateSupported;
            if (esiMailbox.Coe != null)
            {
                mailbox.Coe = new CmdFilterHelper(info.SlaveConfiguration);
            }

            mailbox.Soe = EntryCollection.CreateSoeConfig(info);
            mailbox.Eoe = EoeDetails.CreateEoeConfig(info);
            mailbox.Foe = FoeBase.CreateFoeConfig(info);
            mailbox.AoE = AoeMailboxBase.CreateFrom(info);
            mailbox.VoE = VoeMailboxBase.CreateFrom(info);
            return mailbox;
        }

        /// <summary>CoE part, null without CoE.</summary>
        public CmdFilterHelper Coe { get; set; }

        /// <summary>SoE part, null without SoE.</summary>
        public EntryCollection Soe { get; set; }

        /// <summary>EoE part, null without EoE.</summary>
        public EoeDetails Eoe { get; set; }

        /// <summary>FoE part, null without FoE.</summary>
        public FoeBase Foe { get; set; }

        /// <summary>AoE part, null without AoE.</summary>
        public AoeSource AoE { get; set; }

        /// <summary>The AoE part, the same as AoE.</summary>
        public AoeSource Aoe
        {
            get { return AoE; }
        }

        /// <summary>VoE part, null without VoE.</summary>
        public VoeMailboxBase VoE { get; set; }

        /// <summary>The description's data link layer flag, null when it gives none.</summary>
        public bool? DataLinkLayer { get; set; }

        /// <summary>The slave can report its mailbox state.</summary>
        public bool StateSupported { get; set; }

        /// <summary>
        /// True when the slave can report its mailbox state, so the master reads the state field
        /// instead of polling the mailbox.
        /// </summary>
        public bool B()
        {
            return StateSupported;
        }

        /// <summary>The EoE part.</summary>
        public EoeDetails b()
        {
            return Eoe;
        }

        /// <summary>The FoE part.</summary>
        public FoeBase C()
        {
            return Foe;
        }
    }
}
