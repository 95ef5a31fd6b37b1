/*
 * Carries one CoE start-up write. IsConfigured and StationAddress hide the base members with their
 * own fields, so code that casts to CoeCommandFlags reads different values.
 */
using System;
using System.Collections.Generic;
using App.Configuration;
using App.Layout;

namespace SyvoLioInitDefinitions
{
    internal class CoeInitCommand : CoeCommandFlags
    {
        private bool _isConfigured;
        private UInt32 _stationAddress;

        public new bool IsConfigured
        {
            get { return this._isConfigured; }
            set { this._isConfigured = value; }
        }

        public new UInt32 StationAddress
        {
            get { return this._stationAddress; }
            set { this._stationAddress = value; }
        }

        /// <summary>
        /// Copies every field, then gives the copy its own Transitions list and Payload array, so
        /// edits to one do not reach the other.
        /// </summary>
        internal CoeInitCommand Clone()
        {
            CoeInitCommand copy = (CoeInitCommand)MemberwiseClone();
            copy.Transitions = new List<ResultCode>(base.Transitions);
            copy.Payload = (byte[])Payload.Clone();
            return copy;
        }

        private bool _dependOnSlot;
        private bool _dependOnSlotGroup;
        private uint _moduleId;
        private bool _assigned;
        private uint _timeout;

        /// <summary>Object index; kept in the base ConfigIndex.</summary>
        public uint Index
        {
            get { return this.ConfigIndex; }
            set { this.ConfigIndex = value; }
        }

        /// <summary>Object subindex; kept in the base ProcessDataSize.</summary>
        public uint SubIndex
        {
            get { return this.ProcessDataSize; }
            set { this.ProcessDataSize = value; }
        }

        /// <summary>Data written (or expected); kept in the base Payload.</summary>
        public byte[] Data
        {
            get { return this.Payload; }
            set { this.Payload = value; }
        }

        /// <summary>Comment of the command; kept in the base Label.</summary>
        public string Comment
        {
            get { return this.Label; }
            set { this.Label = value; }
        }

        /// <summary>
        /// Client command specifier of the SDO (1 = download, the base default); kept in the base
        /// StationAddress.
        /// </summary>
        public uint Ccs
        {
            get { return base.StationAddress; }
            set { base.StationAddress = value; }
        }

        /// <summary>The object is written with complete access; kept in the base IsConfigured.</summary>
        public bool CompleteAccess
        {
            get { return base.IsConfigured; }
            set { base.IsConfigured = value; }
        }

        /// <summary>The command is fixed by the device description; kept in this class's IsConfigured.</summary>
        public bool IsFixed
        {
            get { return this.IsConfigured; }
            set { this.IsConfigured = value; }
        }

        /// <summary>Timeout of the command in ms (0: default of the master).</summary>
        public uint Timeout
        {
            get { return this._timeout; }
            set { this._timeout = value; }
        }

        /// <summary>The index is relative to the module's slot and is moved by the slot index increment.</summary>
        public bool DependOnSlot
        {
            get { return this._dependOnSlot; }
            set { this._dependOnSlot = value; }
        }

        /// <summary>The index is moved by the slot group index increment.</summary>
        public bool DependOnSlotGroup
        {
            get { return this._dependOnSlotGroup; }
            set { this._dependOnSlotGroup = value; }
        }

        /// <summary>Id of the module the command was copied for.</summary>
        public uint ModuleId
        {
            get { return this._moduleId; }
            set { this._moduleId = value; }
        }

        /// <summary>The command is used by a module; unassigned ones are removed.</summary>
        public bool Assigned
        {
            get { return this._assigned; }
            set { this._assigned = value; }
        }

        /// <summary>
        /// Index of the implementation the command belongs to; uint.MaxValue (the base Offset
        /// default) if it belongs to the mailbox's CoE list.
        /// </summary>
        public uint ImplementationIndex()
        {
            return this.Offset;
        }

        /// <summary>Copy of the command (see Clone).</summary>
        public CoeInitCommand B()
        {
            return this.Clone();
        }

        /// <summary>Sets the id of the module the command belongs to.</summary>
        public void b(uint moduleId)
        {
            this.ModuleId = moduleId;
        }

        /// <summary>Comment of the command.</summary>
        public string E()
        {
            return this.Comment;
        }

        /// <summary>Sets the comment of the command.</summary>
        public void A(string comment)
        {
            this.Comment = comment;
        }

        public CoeInitCommand()
        {
        }
    }
}
