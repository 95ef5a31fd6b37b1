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

        public CoeInitCommand()
        {
        }
    }
}
