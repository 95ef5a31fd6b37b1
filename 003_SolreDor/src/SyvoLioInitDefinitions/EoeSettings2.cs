/*
 * Builds the EoE command that sets a slave's IP parameters and places it ahead of the EoE commands
 * kept by the base class. BuildCommands adds it only when a DNS server is set together with an IP
 * address or a gateway. AddIpParameterCommand packs the version, flag bits, MAC, four IPv4
 * addresses and a 32-byte host name into one payload. BinaryWriter writes the integers low byte
 * first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using App.Configuration;
using App.Layout;
using App.Strings;

namespace SyvoLioInitDefinitions
{
    internal class EoeSettings2 : EoeDetails
    {
        private const UInt32 SettingsVersion = 2;

        private List<EoeCommandSource> _initCommands;

        /// <summary>
        /// Hides the base InitCommands, so base.InitCommands is a separate list that BuildCommands
        /// copies from.
        /// </summary>
        public new List<EoeCommandSource> InitCommands
        {
            get { return this._initCommands; }
            set { this._initCommands = value; }
        }

        private bool _enabled;
        private bool _useDhcp;
        private bool _forwardingEnabled;
        private bool _broadcastEnabled;

        /// <summary>
        /// EoE is used for the slave; true unless switched off.
        /// </summary>
        public bool Enabled
        {
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        /// <summary>
        /// The slave takes its IP parameters from DHCP instead of the given addresses.
        /// </summary>
        public bool UseDhcp
        {
            get { return this._useDhcp; }
            set { this._useDhcp = value; }
        }

        /// <summary>
        /// Frames of the slave are forwarded by the master's virtual switch.
        /// </summary>
        public bool ForwardingEnabled
        {
            get { return this._forwardingEnabled; }
            set { this._forwardingEnabled = value; }
        }

        /// <summary>
        /// Broadcast frames are passed to the slave.
        /// </summary>
        public bool BroadcastEnabled
        {
            get { return this._broadcastEnabled; }
            set { this._broadcastEnabled = value; }
        }

        /// <summary>
        /// True once the MAC buffer holds an address, i.e. not all six bytes are zero.
        /// </summary>
        public bool HasMacAddress
        {
            get { return this.MacAddress != null && this.MacAddress.Any(b => b != 0); }
        }

        /// <summary>
        /// Default gateway of the slave; the base Gateway.
        /// </summary>
        public IPAddress DefaultGateway
        {
            get { return this.Gateway; }
            set { this.Gateway = value; }
        }

        /// <summary>
        /// DNS (host) name of the slave; the base Hostname.
        /// </summary>
        public string DnsName
        {
            get { return this.Hostname; }
            set { this.Hostname = value; }
        }

        public EoeSettings2(LayoutItem slave) : base(slave)
        {
            this.InitCommands = new List<EoeCommandSource>();
            this.Enabled = true;
        }

        private void WriteAddress(BinaryWriter writer, IPAddress address)
        {
            if (address == null)
            {
                writer.Write(new byte[4]);
                return;
            }
            byte[] bytes = address.GetAddressBytes();
            Array.Reverse(bytes);
            writer.Write(bytes);
        }

        private void AddIpParameterCommand()
        {
            EoeCommandSource command = new EoeCommandSource();
            command.Name = StringTable.LookupString2053();
            command.Transitions = new List<ResultCode> { ResultCode.Pending };

            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                // Default is always set, and Extended follows HasGateway; each per-field bit is
                // set only when HasDataPort is true and that field is non-null.
                BlockFlags flags = BlockFlags.Default;
                if (this.HasGateway)
                    flags |= BlockFlags.Extended;
                if (this.HasDataPort)
                {
                    if (this.IpAddress != null)
                        flags |= BlockFlags.First;
                    if (this.SubnetMask != null)
                        flags |= BlockFlags.Second;
                    if (this.Gateway != null)
                        flags |= BlockFlags.Third;
                    if (this.DnsServer != null)
                        flags |= BlockFlags.Fourth;
                    if (this.Hostname != null)
                        flags |= BlockFlags.Fifth;
                }

                writer.Write(SettingsVersion);
                writer.Write((UInt32)flags);
                writer.Write(this.MacAddress);
                this.WriteAddress(writer, this.IpAddress);
                this.WriteAddress(writer, this.SubnetMask);
                this.WriteAddress(writer, this.Gateway);
                this.WriteAddress(writer, this.DnsServer);

                // The host name is ASCII-encoded, then cut to 32 bytes or padded with zeros to 32;
                // a null name is written as 32 zeros.
                if (this.Hostname != null)
                {
                    byte[] name = new byte[32];
                    byte[] ascii = new ASCIIEncoding().GetBytes(this.Hostname);
                    Array.Copy(ascii, name, Math.Min(32, ascii.Length));
                    writer.Write(name);
                }
                else
                {
                    writer.Write(new byte[32]);
                }

                command.Payload = ((MemoryStream)writer.BaseStream).ToArray();
            }

            command.Active = true;
            this.InitCommands.Add(command);
        }

        public override void BuildCommands()
        {
            this.InitCommands.Clear();
            if (this.HasDnsServer)
            {
                if (this.HasIpAddress || this.HasGateway)
                    this.AddIpParameterCommand();
            }
            // The base class's commands follow the IP command, in their own order.
            foreach (EoeCommandSource command in base.InitCommands)
            {
                this.InitCommands.Add(command);
            }
        }

        [Flags]
        public enum BlockFlags : int
        {
            Default = 1,
            First = 2,
            Second = 4,
            Third = 8,
            Fourth = 16,
            Fifth = 32,
            Extended = 65536,
        }
    }
}
