/*
 * Holds the settings of one CoE init command as plain properties, plus two display strings built
 * from the string table. Derived types create it through the protected constructor, which sets the
 * defaults that callers may then overwrite.
 */
namespace App.Configuration
{
    using App.Strings;

    internal class CoeCommandFlags
    {
        /// <summary>
        /// Equals the value the constructor gives Offset, which is uint.MaxValue.
        /// </summary>
        public const uint UnsetValue = 0xFFFFFFFF;

        private bool isConfigured;
        private uint stationAddress;
        /// <summary>
        /// The constructor sets this to an empty list, so callers can add transitions right away
        /// unless a setter replaces the list with null.
        /// </summary>
        private System.Collections.Generic.List<App.Layout.ResultCode> transitions;
        private uint configIndex;
        private bool isMailboxEnabled;
        private bool isSyncEnabled;
        private uint processDataSize;
        private byte[] payload;
        private string label;
        private uint offset;
        private uint length;

        public bool IsConfigured
        {
            get { return this.isConfigured; }
            set { this.isConfigured = value; }
        }

        public uint StationAddress
        {
            get { return this.stationAddress; }
            set { this.stationAddress = value; }
        }

        public System.Collections.Generic.List<App.Layout.ResultCode> Transitions
        {
            get { return this.transitions; }
            set { this.transitions = value; }
        }

        public uint ConfigIndex
        {
            get { return this.configIndex; }
            set { this.configIndex = value; }
        }

        public bool IsMailboxEnabled
        {
            get { return this.isMailboxEnabled; }
            set { this.isMailboxEnabled = value; }
        }

        public bool IsSyncEnabled
        {
            get { return this.isSyncEnabled; }
            set { this.isSyncEnabled = value; }
        }

        public uint ProcessDataSize
        {
            get { return this.processDataSize; }
            set { this.processDataSize = value; }
        }

        public byte[] Payload
        {
            get { return this.payload; }
            set { this.payload = value; }
        }

        public string Label
        {
            get { return this.label; }
            set { this.label = value; }
        }

        public string FormatRange
        {
            // Fills a string-table format with ConfigIndex as the first argument and
            // ProcessDataSize as the second; both numbers go in as they are, and any formatting
            // comes from the table string.
            get { return string.Format(StringTable.GetString1529(), this.ConfigIndex, this.ProcessDataSize); }
        }

        public string DisplayName
        {
            // Comes only from the string table, so it is the same for every instance.
            get { return StringTable.GetString932(); }
        }

        public uint Offset
        {
            get { return this.offset; }
            set { this.offset = value; }
        }

        public uint Length
        {
            get { return this.length; }
            set { this.length = value; }
        }

        /// <summary>
        /// Only derived types can call this constructor. It leaves Transitions empty,
        /// StationAddress at 1 and Offset at the UnsetValue pattern; every other field keeps its
        /// zero, false or null default.
        /// </summary>
        protected CoeCommandFlags()
        {
            this.Transitions = new System.Collections.Generic.List<App.Layout.ResultCode>();
            this.StationAddress = 1U;
            this.Offset = 0xFFFFFFFFU;
        }
    }
}
