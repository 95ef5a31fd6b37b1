using App.Configuration;
using App.Layout;

namespace Configuration
{
    /// <summary>
    /// One SoE init command of a slave. The IInitCmdData fields hold the channel (drive number,
    /// Index), the IDN (Address), data, comment, transitions and the fixed flag; this class adds
    /// the SoE command fields opcode, elements, attribute, timeout and the disabled flag.
    /// </summary>
    internal class Options2 : IInitCmdData
    {
        private bool disabled;
        private uint timeout;
        private ChannelKind opCode;
        private AccessFlags elements;
        private uint attribute;

        public Options2()
        {
        }

        /// <summary>Drive number (channel) the command is sent to.</summary>
        public uint DriveNo
        {
            get { return Index; }
            set { Index = value; }
        }

        /// <summary>The IDN the command writes.</summary>
        public uint Idn
        {
            get { return Address; }
            set { Address = value; }
        }

        /// <summary>True when the command is fixed (taken from the description, not editable).</summary>
        public bool GetEnabled()
        {
            return IsFixed;
        }

        public void SetEnabled(bool value)
        {
            IsFixed = value;
        }

        public void SetVerbose(bool value)
        {
            disabled = value;
        }

        public void SetCapacity(uint value)
        {
            timeout = value;
        }

        public void SetPolicy(ChannelKind value)
        {
            opCode = value;
        }

        /// <summary>Sets the comment (the editor's form of the call).</summary>
        public void SetPolicy(string value)
        {
            Comment = value;
        }

        public void SetFilter(AccessFlags value)
        {
            elements = value;
        }

        /// <summary>Sets the data (the editor's form of the call).</summary>
        public void SetFilter(byte[] value)
        {
            Data = value;
        }

        public void SetSize(uint value)
        {
            attribute = value;
        }

        // Readers of the values the setters above store, for the ENI file: Disabled, Timeout,
        // OpCode, Elements and Attribute of the SoE init command.

        public bool GetVerbose()
        {
            return disabled;
        }

        public uint GetCapacity()
        {
            return timeout;
        }

        public ChannelKind GetPolicy()
        {
            return opCode;
        }

        public AccessFlags GetFilter()
        {
            return elements;
        }

        public uint GetSize()
        {
            return attribute;
        }
    }
}
