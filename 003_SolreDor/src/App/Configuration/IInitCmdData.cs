/*
 * Holds the fields of one init command as CreateSoeInitCommand fills them: channel index, address,
 * data, comment, fixed flag and transitions. It can format its address for display and make an
 * independent copy through Duplicate.
 */
namespace App.Configuration
{
    using App.Layout;
    using App.Strings;
    using System;
    using System.Collections.Generic;

    internal class IInitCmdData
    {
        private uint index;
        private List<ResultCode> transitions;
        private uint address;
        private byte[] data;
        private string comment;
        private bool isFixed;

        public uint Index
        {
            get { return this.index; }
            set { this.index = value; }
        }

        public List<ResultCode> Transitions
        {
            get { return this.transitions; }
            set { this.transitions = value; }
        }

        public uint Address
        {
            get { return this.address; }
            set { this.address = value; }
        }

        public byte[] Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        public bool IsFixed
        {
            get { return this.isFixed; }
            set { this.isFixed = value; }
        }

        public string FormatAddress
        {
            get
            {
                // Address splits into bit 15 (productFlag), bits 12 to 14 (parameterSet) and bits
                // 0 to 11 (number), and Index becomes a letter counted from 'A'. For Address
                // 0x9005 and Index 1: productFlag is 0x8000, which is nonzero, parameterSet is 1,
                // number is 5 and the letter is 'B'. Bits above 15 are ignored.
                uint productFlag = this.Address & 0x8000U;
                uint parameterSet = (this.Address >> 12) & 0x0007U;
                uint number = this.Address & 0x0fffU;
                return string.Format(StringTable.GetString1530(), productFlag != 0U ? StringTable.Text683() : StringTable.Text682(), parameterSet, number, (char)(65U + this.Index));
            }
        }

        public string DefaultUnit
        {
            get { return StringTable.GetString352(); }
        }

        protected IInitCmdData()
        {
            this.Transitions = new List<ResultCode>();
        }

        public List<ResultCode> GetTransitions()
        {
            // Returns the stored list itself, not a copy, so changes the caller makes show up in
            // this command.
            return this.Transitions;
        }

        internal IInitCmdData Duplicate()
        {
            // MemberwiseClone copies fields shallowly, so the list and the array are replaced next
            // so the copy does not share them. Data must not be null, or the Clone call throws.
            IInitCmdData copy = (IInitCmdData)this.MemberwiseClone();
            copy.Transitions = new List<ResultCode>(this.Transitions);
            copy.Data = (byte[])this.Data.Clone();
            return copy;
        }
    }
}
