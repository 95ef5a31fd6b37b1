/*
 * Base gateway slave. It holds its gateway, its PDO and init-command lists, a name, an address and
 * an optional catalog device. At construction it takes a unique id from the gateway, and it
 * reports changes to that gateway's process image.
 */
using System.Collections.Generic;


namespace SolreDor
{
    public class SyvoLioGatewaySlave : SyvoLioGatewayDevice
    {
        public SyvoLioGateway Gateway
        {
            get;
            protected set;
        }
        public List<SyvoLioSlavePdo.Pdo> Pdos
        {
            get;
            protected set;
        }
        public List<SyvoLioSlaveCoe.InitCmd> InitCmds
        {
            get;
            protected set;
        }
        public string Name
        {
            get;
            set;
        }
        public uint Address
        {
            get;
            set;
        }
        public SyvoLioGateway.CatalogDevice CatalogDevice
        {
            get;
            set;
        }

        public SyvoLioGatewaySlave(SyvoLioGateway gateway)
        {
            // gateway must not be null, because NextUniqueId is read from it below.
            Gateway = gateway;
            Pdos = new List<SyvoLioSlavePdo.Pdo>();
            InitCmds = new List<SyvoLioSlaveCoe.InitCmd>();
            Name = "new slave";
            UniqueId = gateway.NextUniqueId;
            // The address starts equal to the unique id drawn from the gateway. Both can differ
            // afterwards because Address is settable.
            Address = UniqueId;
        }

        public override string ToString()
        {
            return "unknown (" + UniqueId + ")";
        }

        public override string ToTreeName()
        {
            return "? " + UniqueId;
        }

        /// <summary>
        /// Marks this slave dirty in the gateway's process image, so the next read of that image
        /// rebuilds it, and then returns true.
        /// </summary>
        public bool UpdateSlaveDependencies(bool skipUpdateDependencies)
        {
            Gateway.ProcessImage.MarkSlaveDirty(this);
            return true;
        }
    }
}
