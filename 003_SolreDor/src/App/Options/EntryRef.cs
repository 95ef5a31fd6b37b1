/*
 * Represents one sync-unit entry of a slave and is tied to the SlaveInfo that owns it.
 * FromSlaveConfiguration turns each sync unit in a serialization record into an entry, falling
 * back to a single default entry when there are none. An entry's index comes from its place in the
 * parent's GetMailboxes list unless a position was set explicitly. Default entries are marked
 * through IsDefault, whose setter only this class and its subclasses can reach.
 */
using App.Strings;
using SolreDor;
using SolreDor.Xml.Eni;
using SolreDor.Xml.Esi;
using System;
using System.Collections.Generic;

namespace App.Options
{
    internal class EntryRef
    {
        internal SlaveInfo get_Parent()
        {
            return this.parent;
        }

        private void set_Parent(SlaveInfo value)
        {
            this.parent = value;
        }

        public bool? get_SeparateSu()
        {
            return this.separateSu;
        }

        public void set_SeparateSu(bool? value)
        {
            this.separateSu = value;
        }

        public bool? get_SeparateFrame()
        {
            return this.separateFrame;
        }

        public void set_SeparateFrame(bool? value)
        {
            this.separateFrame = value;
        }

        public string get_Content()
        {
            return this.content;
        }

        public void set_Content(string value)
        {
            this.content = value;
        }

        /// <summary>
        /// IndexOf returns -1 when this entry is absent from the list. In the default unchecked
        /// context, casting that -1 to uint gives 4294967295.
        /// </summary>
        public uint ComputeIndex()
        {
            return (uint)this.get_Parent().GetMailboxes().IndexOf(this);
        }

        /// <summary>
        /// A position set through set_Position always wins. Otherwise the index is recomputed on
        /// every call, so it follows later changes to the parent's list.
        /// </summary>
        public uint get_Position()
        {
            uint? num = this.position;
            if (num == null)
            {
                return this.ComputeIndex();
            }
            return num.GetValueOrDefault();
        }

        public void set_Position(uint value)
        {
            this.position = new uint?(value);
        }

        public bool get_IsDefault()
        {
            return this.isDefault;
        }
        /// <summary>Default entry (get_IsDefault).</summary>
        public bool IsExcluded
        {
            get { return this.get_IsDefault(); }
        }
        /// <summary>SeparateSu of the sync unit.</summary>
        public bool? IsInputExcluded
        {
            get { return this.get_SeparateSu(); }
        }
        /// <summary>SeparateFrame of the sync unit.</summary>
        public bool? IsOutputExcluded
        {
            get { return this.get_SeparateFrame(); }
        }

        protected void set_IsDefault(bool value)
        {
            this.isDefault = value;
        }

        /// <summary>The slave settings the sync unit belongs to (the parent).</summary>
        internal SlaveInfo GetProcessImage()
        {
            return this.get_Parent();
        }

        internal EntryRef(SlaveInfo parent)
        {
            this.set_Parent(parent);
        }

        /// <summary>
        /// This uses ComputeIndex rather than get_Position, so an explicitly set position does not
        /// appear in the text.
        /// </summary>
        public override string ToString()
        {
            return this.get_Content() + StringTable.GetString1568() + this.ComputeIndex() + StringTable.GetString57();
        }

        /// <summary>
        /// The default entry has no SeparateSu or SeparateFrame value, so both stay null, and its
        /// Content comes from StringTable.
        /// </summary>
        internal static EntryRef CreateDefault(SlaveInfo parent)
        {
            EntryRef entry = new EntryRef(parent);
            entry.set_IsDefault(true);
            entry.set_Content(StringTable.GetString58());
            return entry;
        }

        /// <summary>
        /// Returns null, not an empty list, when SyncUnits is null. A SyncUnits collection that
        /// exists but is empty produces a list holding one default entry, so a non-null result
        /// always has at least one element. The parent is fetched through daz() again for every
        /// entry.
        /// </summary>
        internal static List<EntryRef> FromSlaveConfiguration(EcSerializationInfo info)
        {
            if (info.SlaveConfiguration.B().SyncUnits == null)
            {
                return null;
            }
            List<EntryRef> list = new List<EntryRef>();
            foreach (EcEsiInfoSyncUnit ecEsiInfoSyncUnit in info.SlaveConfiguration.B().SyncUnits)
            {
                EntryRef item = new EntryRef(info.SlaveConfiguration.daz());
                item.set_SeparateSu(ecEsiInfoSyncUnit.SeparateSu);
                item.set_SeparateFrame(ecEsiInfoSyncUnit.SeparateFrame);
                item.set_Content(ecEsiInfoSyncUnit.Content);
                list.Add(item);
            }
            if (list.Count == 0)
            {
                list.Add(EntryRef.CreateDefault(info.SlaveConfiguration.daz()));
            }
            return list;
        }

        private uint? position;

        private SlaveInfo parent;

        private bool? separateSu;

        private bool? separateFrame;

        private string content;

        private bool isDefault;
    }
}
