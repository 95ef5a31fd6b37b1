/*
 * Ties a LayoutItem target to a uint address and a list of EcPdoBase children. Its accessors Type,
 * MinSize, StartAddress and MaxSize read and write those three fields.
 */
using App.Configuration;
using App.Options;
using System;
using System.Collections.Generic;

namespace Slaves
{
    internal class CyclicTaskInfo : IDirectional
    {
        public LayoutItem Type()
        {
            return this.target;
        }

        public void set_Target(LayoutItem value)
        {
            this.target = value;
        }

        public uint MinSize()
        {
            return this.address;
        }

        public void StartAddress(uint value)
        {
            this.address = value;
        }

        public List<EcPdoBase> MaxSize()
        {
            return this.children;
        }

        public void set_Children(List<EcPdoBase> value)
        {
            this.children = value;
        }

        /// <summary>
        /// The constructor supplies a fresh empty list, so MaxSize returns a non-null list unless
        /// set_Children is later passed null. The address starts at 0 until StartAddress is called.
        /// </summary>
        public CyclicTaskInfo(LayoutItem target)
        {
            this.set_Target(target);
            this.set_Children(new List<EcPdoBase>());
        }

        private LayoutItem target;

        private uint address;

        private List<EcPdoBase> children;
    }
}
