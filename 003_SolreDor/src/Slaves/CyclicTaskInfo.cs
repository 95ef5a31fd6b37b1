/*
 * One sync manager of a slave as the configuration uses it: the IDirectional values read from the
 * device description, plus the LayoutItem it belongs to, its position in the slave's sync manager
 * list and the PDOs assigned to it. Target, SyncManagerIndex and Pdos read and write those three
 * fields; the other accessors are the names the callers use for IDirectional values.
 */
using App.Configuration;
using App.Options;
using System;
using System.Collections.Generic;

namespace Slaves
{
    internal class CyclicTaskInfo : IDirectional
    {
        public LayoutItem Target()
        {
            return this.target;
        }

        public void set_Target(LayoutItem value)
        {
            this.target = value;
        }

        /// <summary>
        /// Position of this sync manager in the slave's list, set when PDOs are assigned.
        /// </summary>
        public uint SyncManagerIndex
        {
            get { return this.address; }
            set { this.address = value; }
        }

        /// <summary>
        /// The PDOs assigned to this sync manager.
        /// </summary>
        public List<EcPdoBase> Pdos
        {
            get { return this.children; }
        }

        public void set_Children(List<EcPdoBase> value)
        {
            this.children = value;
        }

        /// <summary>
        /// Kind of the sync manager (mailbox out/in, outputs, inputs).
        /// </summary>
        public LogLevel Direction
        {
            get { return this.Type; }
            set { this.Type = value; }
        }

        public LogLevel Level()
        {
            return this.Type;
        }

        public bool? Virtual
        {
            get { return this.VirtualFlag; }
            set { this.VirtualFlag = value; }
        }

        // The generated C table lists per sync manager: start address, length, control byte,
        // status (0), enable and virtual flag. These accessors give those values.

        /// <summary>Start address of the sync manager.</summary>
        public uint CycleTime()
        {
            return this.StartAddress;
        }

        /// <summary>Length of the sync manager (its default size, 0 when the description gives none).</summary>
        public int Priority()
        {
            return (int)(this.DefaultSize ?? 0u);
        }

        /// <summary>Control byte of the sync manager.</summary>
        public int? ShiftTime()
        {
            return this.ControlByte;
        }

        /// <summary>Enable flag of the sync manager; null when the description leaves it open.</summary>
        public bool? InputsEnabled()
        {
            return this.Enable;
        }

        /// <summary>Virtual flag of the sync manager; null when the description leaves it open.</summary>
        public bool? OutputsEnabled()
        {
            return this.VirtualFlag;
        }

        /// <summary>
        /// The constructor supplies a fresh empty list, so Pdos is a non-null list unless
        /// set_Children is later passed null. The index starts at 0 until it is assigned.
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
