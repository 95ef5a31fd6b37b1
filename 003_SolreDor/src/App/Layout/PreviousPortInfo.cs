using System;
using SolreDor.Xml.Esi;

namespace App.Layout
{
    /// <summary>
    /// Where a slave is connected: the instance id of the previous slave, the port of that slave
    /// (as the priority of its slot: Normal port B, High port C, Critical port D) and, as read from
    /// a configuration file, the port letter (Mode) and station address (Value) of the previous
    /// slave.
    /// </summary>
    internal class PreviousPortInfo
    {
        /// <summary>Instance id of the previous slave; 0 while not set.</summary>
        public uint A()
        {
            return this.InstanceId;
        }
        public void A(uint instanceId)
        {
            this.InstanceId = instanceId;
        }
        public void A(PriorityLevel port)
        {
            this.Port = port;
        }
        public PriorityLevel a()
        {
            return this.Port;
        }
        /// <summary>Station address of the previous slave.</summary>
        public uint GetNodeAddress()
        {
            return this.Value;
        }
        public PriorityLevel GetPort()
        {
            return this.Port;
        }
        public uint InstanceId { get; set; }
        public PriorityLevel Mode { get; set; }
        public PriorityLevel Port { get; set; }
        public uint Value { get; set; }
    }
}
