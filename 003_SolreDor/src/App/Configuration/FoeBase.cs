/*
 * Keeps the layout item for a device's FoE settings. CreateFoeConfig returns null when the device
 * description has no FoE mailbox section. Otherwise it returns a NoOpBuilder for the slave
 * configuration and copies nothing else.
 */
namespace App.Configuration
{
    using SyvoLioInitDefinitions;
    using SolreDor;
    using SolreDor.Xml.Esi;

    internal abstract class FoeBase
    {
        private LayoutItem slave;

        public LayoutItem Slave
        {
            get { return this.slave; }
            set { this.slave = value; }
        }

        protected FoeBase(LayoutItem slave)
        {
            this.Slave = slave;
        }

        /// <summary>
        /// Rebuilds the FoE init commands once the mailbox of the slave is configured.
        /// </summary>
        public void B()
        {
            this.BuildCommands();
        }

        /// <summary>Builds the FoE init commands of the slave.</summary>
        public abstract void BuildCommands();

        public static NoOpBuilder CreateFoeConfig(EcSerializationInfo info)
        {
            if (info.SlaveConfiguration.GetEsiDevice().Mailbox.Foe == null)
            {
                return null;
            }

            return new NoOpBuilder(info.SlaveConfiguration);
        }
    }
}
