/*
 * Holds an EoE command's active flag and index next to the fields of EoeCommandFlags; EoeSettings2
 * sets Active on the IP command it builds.
 */
using System;
using App.Configuration;

namespace SyvoLioInitDefinitions
{
    internal class EoeCommandSource : EoeCommandFlags
    {
        private bool _active;
        private UInt32 _index;

        public bool Active
        {
            get { return this._active; }
            set { this._active = value; }
        }

        public UInt32 Index
        {
            get { return this._index; }
            set { this._index = value; }
        }

        public EoeCommandSource()
        {
        }
    }
}
