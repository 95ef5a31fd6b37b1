/*
 * Holds one device's EoE settings: flags that mark which IP fields are present, the address
 * values, a MAC buffer and a list of EoE init commands. CreateEoeConfig builds an EoeSettings2
 * from the device's EoE mailbox description. It copies the presence flags and turns each described
 * init command into an EoeCommandSource with its transitions. When the device has no EoE section
 * it returns null, so callers must check the result before they use it.
 */
namespace App.Configuration
{
    using App.Layout;
    using SolreDor;
    using SolreDor.Xml.Esi;
    using System.Collections.Generic;
    using System.Net;

    internal abstract class EoeDetails
    {
        /// <summary>
        /// The layout item this configuration belongs to; the constructor sets it.
        /// </summary>
        private LayoutItem slave;
        private bool hasIpAddress;
        private bool hasSubnetMask;
        private bool hasGateway;
        private bool hasDnsServer;
        private bool hasDataPort;
        private bool hasTimestamp;
        /// <summary>
        /// The constructor makes this a six-byte array, and only derived types can replace it.
        /// Callers can still change its bytes through the getter.
        /// </summary>
        private byte[] macAddress;
        private IPAddress ipAddress;
        private IPAddress subnetMask;
        private IPAddress gateway;
        private IPAddress dnsServer;
        private string hostname;
        /// <summary>
        /// CreateEoeConfig appends to this list in the order the device description gives its init
        /// commands.
        /// </summary>
        private List<global::SyvoLioInitDefinitions.EoeCommandSource> initCommands;

        public LayoutItem Slave
        {
            get { return this.slave; }
            set { this.slave = value; }
        }

        public bool HasIpAddress
        {
            get { return this.hasIpAddress; }
            set { this.hasIpAddress = value; }
        }

        public bool HasSubnetMask
        {
            get { return this.hasSubnetMask; }
            set { this.hasSubnetMask = value; }
        }

        public bool HasGateway
        {
            get { return this.hasGateway; }
            set { this.hasGateway = value; }
        }

        public bool HasDnsServer
        {
            get { return this.hasDnsServer; }
            set { this.hasDnsServer = value; }
        }

        public bool HasDataPort
        {
            get { return this.hasDataPort; }
            set { this.hasDataPort = value; }
        }

        public bool HasTimestamp
        {
            get { return this.hasTimestamp; }
            set { this.hasTimestamp = value; }
        }

        public byte[] MacAddress
        {
            get { return this.macAddress; }
            protected set { this.macAddress = value; }
        }

        public IPAddress IpAddress
        {
            get { return this.ipAddress; }
            set { this.ipAddress = value; }
        }

        public IPAddress SubnetMask
        {
            get { return this.subnetMask; }
            set { this.subnetMask = value; }
        }

        public IPAddress Gateway
        {
            get { return this.gateway; }
            set { this.gateway = value; }
        }

        public IPAddress DnsServer
        {
            get { return this.dnsServer; }
            set { this.dnsServer = value; }
        }

        public string Hostname
        {
            get { return this.hostname; }
            set { this.hostname = value; }
        }

        public List<global::SyvoLioInitDefinitions.EoeCommandSource> InitCommands
        {
            get { return this.initCommands; }
            set { this.initCommands = value; }
        }

        /// <summary>The init command list as the patch pass names it.</summary>
        public List<global::SyvoLioInitDefinitions.EoeCommandSource> Commands
        {
            get { return this.initCommands; }
        }

        /// <summary>
        /// HasDnsServer starts as true. The MAC buffer starts as six bytes and the command list
        /// starts empty, so CreateEoeConfig can add to it directly.
        /// </summary>
        protected EoeDetails(LayoutItem slave)
        {
            this.HasDnsServer = true;
            this.Slave = slave;
            this.MacAddress = new byte[6];
            this.InitCommands = new List<global::SyvoLioInitDefinitions.EoeCommandSource>();
        }

        /// <summary>
        /// Rebuilds the EoE init commands once the mailbox of the slave is configured.
        /// </summary>
        public void b()
        {
            this.BuildCommands();
        }

        /// <summary>Builds the EoE init commands from the IP settings and the described commands.</summary>
        public abstract void BuildCommands();

        public static global::SyvoLioInitDefinitions.EoeSettings2 CreateEoeConfig(EcSerializationInfo info)
        {
            // A device without an EoE mailbox section yields null, not an empty configuration.
            if (info.SlaveConfiguration.GetEsiDevice().Mailbox.Eoe == null)
            {
                return null;
            }

            global::SyvoLioInitDefinitions.EoeSettings2 settings = new global::SyvoLioInitDefinitions.EoeSettings2(info.SlaveConfiguration);
            // Only presence flags are copied here; the IP, mask, gateway and DNS address values
            // are not set by this method.
            settings.HasIpAddress = info.SlaveConfiguration.GetEsiDevice().Mailbox.Eoe.IpAddressAssigned;
            ((EoeDetails)settings).HasSubnetMask = info.SlaveConfiguration.GetEsiDevice().Mailbox.Eoe.VirtualMacAddressAssigned;
            settings.HasTimestamp = info.SlaveConfiguration.GetEsiDevice().Mailbox.Eoe.TimeStampSupported;
            var initCommands = info.SlaveConfiguration.GetEsiDevice().Mailbox.Eoe.EoEInitCommands;
            foreach (var initCommand in initCommands)
            {
                global::SyvoLioInitDefinitions.EoeCommandSource command = new global::SyvoLioInitDefinitions.EoeCommandSource();
                ((EoeCommandFlags)command).FrameType = (EoeFrameType)initCommand.EsiEoeFrameType;
                command.Name = initCommand.Comment;
                command.Payload = initCommand.Data;
                var transitions = initCommand.Transition;
                // Each described transition is cast by number to ResultCode and appended in
                // description order.
                foreach (var transition in transitions)
                {
                    ((EoeCommandFlags)command).Transitions.Add((ResultCode)transition);
                }
                ((EoeDetails)settings).InitCommands.Add(command);
            }
            return settings;
        }
    }
}
