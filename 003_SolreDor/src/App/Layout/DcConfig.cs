/*
 * The group settings of one slave (the slave heading a group of Count slaves): its master sync
 * unit and cyclic task, a fixed place in the process image (one offset, or separate input and
 * output offsets), the group name and the hot connect settings. The PDO mapper also creates one
 * per master sync unit (without an owning slave) as the anchor of a frame group; the layout pass
 * reads it under the names IsLogical (fixed place), SplitDirections, Offset, InputOffset,
 * OutputOffset, ForceNewFrame, Separate and IsSlaveToSlave. The short names are the ones the
 * PDO mapper and the slave tree use.
 */
using System;
using Configuration;

namespace App.Layout
{
    internal class DcConfig
    {
        private readonly InitCmdCollection owner;

        public DcConfig(InitCmdCollection p0)
        {
            this.owner = p0;
            this.comment = new CommentText();
        }

        /// <summary>The settings of the slave whose group configuration this is.</summary>
        public InitCommandBuilder Slave
        {
            get { return owner.SlaveConfiguration().Slave; }
        }

        private SyncEntryBuilder hotconnect;
        private ushort msu;
        private ushort task;
        private string name;
        private uint? nextPdiInOffset;
        private uint? nextPdiOutOffset;
        private uint pdiOffset;
        private bool usePdiOffset;
        private bool pin;
        private uint count;
        private ushort identification;
        private readonly CommentText comment;

        /// <summary>Hot connect settings of the group, null for a group without hot connect.</summary>
        public SyncEntryBuilder Hotconnect()
        {
            return this.hotconnect;
        }

        public void Hotconnect(SyncEntryBuilder value)
        {
            this.hotconnect = value;
        }

        /// <summary>Master sync unit the group is assigned to.</summary>
        public ushort MSU()
        {
            return this.msu;
        }

        public void MSU(ushort p0)
        {
            this.msu = p0;
        }

        /// <summary>Cyclic task the group is assigned to.</summary>
        public ushort Task()
        {
            return this.task;
        }

        public void Task(ushort p0)
        {
            this.task = p0;
        }

        public string Name()
        {
            return this.name;
        }

        public void Name(string p0)
        {
            this.name = p0;
        }

        /// <summary>Process image offset of the group's inputs, null for the common offset.</summary>
        public uint? NextPDIInOffset()
        {
            return this.nextPdiInOffset;
        }

        public void NextPDIInOffset(uint? p0)
        {
            this.nextPdiInOffset = p0;
        }

        /// <summary>Process image offset of the group's outputs, null for the common offset.</summary>
        public uint? NextPDIOutOffset()
        {
            return this.nextPdiOutOffset;
        }

        public void NextPDIOutOffset(uint? p0)
        {
            this.nextPdiOutOffset = p0;
        }

        /// <summary>Number of slaves in the group, the head included; 0 when the slave heads no group.</summary>
        public uint Count()
        {
            return this.count;
        }

        public void Count(uint p0)
        {
            this.count = p0;
        }

        public void SetCount(uint p0)
        {
            this.Count(p0);
        }

        /// <summary>Number of slaves in the group (Count).</summary>
        public uint Length
        {
            get { return this.count; }
        }

        /// <summary>The group keeps its place in the process image.</summary>
        public bool Pin()
        {
            return this.pin;
        }

        public void Pin(bool p0)
        {
            this.pin = p0;
        }

        /// <summary>Common process image offset of the group.</summary>
        public uint PdiOffset()
        {
            return this.pdiOffset;
        }

        public void PdiOffset(uint p0)
        {
            this.pdiOffset = p0;
        }

        /// <summary>Inputs and outputs of the group get their own offsets (NextPDIInOffset, NextPDIOutOffset).</summary>
        public bool UsePdiOffset()
        {
            return this.usePdiOffset;
        }

        public void UsePdiOffset(bool p0)
        {
            this.usePdiOffset = p0;
        }

        /// <summary>Drops the group the slave heads: all group settings go back to their defaults.</summary>
        public void ResetGroupMemberSettings()
        {
            this.count = 0;
            this.pin = false;
            this.usePdiOffset = false;
            this.pdiOffset = 0;
            this.nextPdiInOffset = null;
            this.nextPdiOutOffset = null;
            this.msu = 0;
            this.task = 0;
            this.name = null;
            this.hotconnect = null;
        }

        #region Frame group anchor

        /// <summary>The group is laid out at its fixed offsets, before the other groups (Pin).</summary>
        public bool IsLogical
        {
            get { return this.pin; }
            set { this.pin = value; }
        }

        /// <summary>Inputs and outputs are laid out at their own offsets (UsePdiOffset).</summary>
        public bool SplitDirections
        {
            get { return this.usePdiOffset; }
            set { this.usePdiOffset = value; }
        }

        /// <summary>The common offset of the group in bytes (PdiOffset).</summary>
        public uint Offset
        {
            get { return this.pdiOffset; }
            set { this.pdiOffset = value; }
        }

        /// <summary>The input offset of the group in bytes (NextPDIInOffset).</summary>
        public uint? InputOffset
        {
            get { return this.nextPdiInOffset; }
            set { this.nextPdiInOffset = value; }
        }

        /// <summary>The output offset of the group in bytes (NextPDIOutOffset).</summary>
        public uint? OutputOffset
        {
            get { return this.nextPdiOutOffset; }
            set { this.nextPdiOutOffset = value; }
        }

        /// <summary>The group starts in a new section and frame.</summary>
        public bool ForceNewFrame { get; set; }

        /// <summary>The group does not share a cyclic command with the group before it.</summary>
        public bool Separate { get; set; }

        /// <summary>The group is the master sync unit of the slave-to-slave copies made in the cycle.</summary>
        public bool IsSlaveToSlave()
        {
            return this.isSlaveToSlave;
        }

        private bool isSlaveToSlave;

        #endregion

        #region Short names of the PDO mapper and the slave tree

        /// <summary>Sets the number of slaves in the group.</summary>
        public void A(uint p0)
        {
            this.count = p0;
        }

        /// <summary>Sets the master sync unit.</summary>
        public void A(ushort p0)
        {
            this.msu = p0;
        }

        /// <summary>Sets the cyclic task from its textual id; a text that is no number leaves task 0.</summary>
        public void A(string p0)
        {
            ushort value;
            this.task = ushort.TryParse(p0, out value) ? value : (ushort)0;
        }

        /// <summary>Sets whether the group is laid out at fixed offsets.</summary>
        public void A(bool p0)
        {
            this.pin = p0;
        }

        /// <summary>Sets the input offset.</summary>
        public void A(uint? p0)
        {
            this.nextPdiInOffset = p0;
        }

        /// <summary>Sets the hot connect settings.</summary>
        public void A(SyncEntryBuilder p0)
        {
            this.hotconnect = p0;
        }

        /// <summary>The number of slaves in the group.</summary>
        public uint a()
        {
            return this.count;
        }

        /// <summary>Sets whether inputs and outputs get their own offsets.</summary>
        public void a(bool p0)
        {
            this.usePdiOffset = p0;
        }

        /// <summary>Sets the common offset.</summary>
        public void a(uint p0)
        {
            this.pdiOffset = p0;
        }

        /// <summary>Sets the output offset.</summary>
        public void a(uint? p0)
        {
            this.nextPdiOutOffset = p0;
        }

        /// <summary>True when the group is laid out at fixed offsets.</summary>
        public bool B()
        {
            return this.pin;
        }

        /// <summary>Sets whether the group starts in a new frame.</summary>
        public void B(bool p0)
        {
            this.ForceNewFrame = p0;
        }

        /// <summary>True when inputs and outputs get their own offsets.</summary>
        public bool b()
        {
            return this.usePdiOffset;
        }

        /// <summary>Sets whether the group keeps its own cyclic commands.</summary>
        public void b(bool p0)
        {
            this.Separate = p0;
        }

        /// <summary>The common offset.</summary>
        public uint C()
        {
            return this.pdiOffset;
        }

        /// <summary>Marks the group as the master sync unit of the in-cycle slave-to-slave copies.</summary>
        public void C(bool p0)
        {
            this.isSlaveToSlave = p0;
        }

        /// <summary>The input offset.</summary>
        public uint? c()
        {
            return this.nextPdiInOffset;
        }

        /// <summary>The output offset.</summary>
        public uint? D()
        {
            return this.nextPdiOutOffset;
        }

        /// <summary>True when the group has a name of its own.</summary>
        public bool d()
        {
            return !string.IsNullOrEmpty(this.name);
        }

        /// <summary>The hot connect settings, null without hot connect.</summary>
        public SyncEntryBuilder e()
        {
            return this.hotconnect;
        }

        /// <summary>The master sync unit.</summary>
        public ushort F()
        {
            return this.msu;
        }

        /// <summary>The cyclic task.</summary>
        public ushort f()
        {
            return this.task;
        }

        /// <summary>The group name.</summary>
        public string G()
        {
            return this.name;
        }

        #endregion

        #region Import of a hot connect group

        /// <summary>
        /// Sets the identification value of the hot connect group; it is passed on to the hot
        /// connect settings, now or when SetRange gives them.
        /// </summary>
        public void Set(ushort identificationValue)
        {
            this.identification = identificationValue;
            if (this.hotconnect != null)
            {
                this.hotconnect.Identification(identificationValue);
            }
        }

        /// <summary>Gives the group its hot connect settings with the identification value set before.</summary>
        public void SetRange(SyncEntryBuilder hotconnectSettings)
        {
            this.hotconnect = hotconnectSettings;
            if (hotconnectSettings != null)
            {
                hotconnectSettings.Identification(this.identification);
            }
        }

        /// <summary>The comment of the hot connect group.</summary>
        public CommentText Comment()
        {
            return this.comment;
        }

        /// <summary>A free text attached to the group.</summary>
        internal class CommentText
        {
            public string Text { get; private set; }

            public void SetText(string text)
            {
                this.Text = text;
            }
        }

        #endregion
    }
}
