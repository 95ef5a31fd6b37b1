/*
 * Holds one EoE init command: its frame type, payload bytes, name and the state transitions it
 * runs in, plus two fixed display strings. Only derived types can create it, and the constructor
 * gives it an empty transition list.
 */
namespace App.Configuration
{
    using App.Layout;
    using App.Strings;
    using System.Collections.Generic;

    internal class EoeCommandFlags
    {
        private List<ResultCode> transitions;
        private EoeFrameType frameType;
        private byte[] payload;
        private string name;

        public List<ResultCode> Transitions
        {
            get { return this.transitions; }
            set { this.transitions = value; }
        }

        public EoeFrameType FrameType
        {
            get { return this.frameType; }
            set { this.frameType = value; }
        }

        public byte[] Payload
        {
            get { return this.payload; }
            set { this.payload = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string DefaultLabel
        {
            // Both default strings come straight from the string table, whatever state the
            // instance is in.
            get { return StringTable.GetString58(); }
        }

        public string DefaultSummary
        {
            get { return StringTable.GetString350(); }
        }

        protected EoeCommandFlags()
        {
            this.Transitions = new List<ResultCode>();
        }
    }
}
