/*
 * Keeps an ordered list of topology entries. Each entry links a source device to a destination
 * device and carries a type plus a TypeData string, which holds either a port number or a
 * semicolon-separated list of numbers. Add, Insert, AddRange, Remove and Clear edit the list and
 * set _modified. SortedEntries rebuilds its cached copy when _modified is set, ordering entries by
 * TypeDataAsUint through CalcSortPositions and then SortByPositions. While any entry lacks Src or
 * Dst, SortedEntries keeps insertion order instead. Entry.ToString builds a label for each entry
 * type, and CompareTo also compares those labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Strings;
using DraneZa.Logger;

namespace SolreDor
{
    public class SyvoLioTree
    {
        public enum EntryType
        {
            EUnknown,
            ESlave,
            EMaster,
            EHcSlave,
            EDisabled,
            EDisconnected
        }

        /// <summary>
        /// One link in the tree. TypeData is free text whose meaning depends on Type: a single port
        /// for ordinary slaves and a port list for EHcSlave entries.
        /// </summary>
        public class Entry : IComparable
        {
            public SyvoLioTreeDevice Dst
            {
                get;
                set;
            }
            public SyvoLioTreeDevice Src
            {
                get;
                set;
            }
            public EntryType Type
            {
                get;
                set;
            }
            public String TypeData
            {
                get;
                set;
            }
            public uint SortPosition
            {
                get;
                set;
            }

            public uint TypeDataAsUint
            {
                get
                {
                    uint uiVal = 0;
                    // Text that is not a single unsigned number, such as "", "1;2" or "-1", reads
                    // as uint.MaxValue.
                    if (UInt32.TryParse(TypeData, out uiVal))
                    {
                        return uiVal;
                    }
                    return uint.MaxValue;
                }
                set
                {
                    TypeData = value.ToString();
                }
            }

            public String[] TypeDataAsArray
            {
                get
                {
                    // An empty TypeData splits into one empty string, not into an empty array.
                    return TypeData.Split(';');
                }
                set
                {
                    // Joins the parts with ';'. Leading empty parts disappear because a separator
                    // is added only once sTemp is non-empty, so {"", "a"} becomes "a".
                    string sTemp = "";
                    foreach (string s in value)
                    {
                        if (sTemp.Length > 0)
                        {
                            sTemp += ";";
                        }
                        sTemp += s;
                    }
                    TypeData = sTemp;
                }
            }

            public uint[] TypeDataAsUintArray
            {
                get
                {
                    // Skips empty pieces, so "" gives an empty array and "3;5" gives {3,5}. A
                    // non-numeric piece makes UInt32.Parse throw a FormatException.
                    return (from x in TypeDataAsArray where x.Length > 0 select UInt32.Parse(x)).ToArray();
                }
                set
                {
                    string sTemp = "";
                    foreach (uint i in value)
                    {
                        if (sTemp.Length > 0)
                        {
                            sTemp += ";";
                        }
                        sTemp += i;
                    }
                    TypeData = sTemp;
                }
            }

            public Entry()
            {
                // Starting TypeData as "" keeps the string-based getters from seeing null.
                TypeData = "";
            }

            public override string ToString()
            {
                if (Type == EntryType.EMaster)
                {
                    return String.Format("master -> {0}", Src.ToTreeName());
                }
                // EHcSlave entries show only their first port, and fall back to TypeDataAsUint
                // when no port is stored, which gives uint.MaxValue for an empty TypeData.
                if (Type == EntryType.EHcSlave)
                {
                    // ToString() is used in graphical display, so only show the first checked port automatically
                    uint[] ports = TypeDataAsUintArray;
                    if (ports.Length > 0)
                    {
                        return String.Format("({0}) -> {1}", Src.ToTreeName(), ports[0]);
                    }
                    return String.Format("({0}) -> {1}", Src.ToTreeName(), TypeDataAsUint);
                }
                if (Type == EntryType.ESlave)
                {
                    // Reads Src and Dst, so both must be set before an ESlave entry is formatted.
                    return String.Format("{0} -> {1} [{2}]", Src.ToTreeName(), Dst.ToTreeName(), TypeDataAsUint);
                }
                if (Type == EntryType.EDisabled)
                {
                    return String.Format("! disabled -> {0}", Src.ToTreeName());
                }
                if (Type == EntryType.EDisconnected)
                {
                    return String.Format("! disconnected -> {0}", Src.ToTreeName());
                }
                // EUnknown
                return String.Format("unknown -> {0}", Src.ToTreeName());
            }

            /// <summary>
            /// Orders entries by their display text, not by SortPosition. obj must be non-null.
            /// </summary>
            public int CompareTo (object obj)
            {
                return ToString().CompareTo(obj.ToString());
            }
        }

        private readonly List<Entry> _entries;
        /// <summary>
        /// Cached result of SortedEntries. It stays null until the first read.
        /// </summary>
        private List<Entry> _sortedEntries;

        /// <summary>
        /// Set by every mutation. SortedEntries checks it to decide whether to rebuild its cache.
        /// </summary>
        private bool _modified;

        public System.Collections.ObjectModel.ReadOnlyCollection<Entry> Entries
        {
            get
            {
                // A read-only view over the live list. The entries themselves remain mutable.
                return _entries.AsReadOnly();
            }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<Entry> SortedEntries
        {
            get
            {
                if (_sortedEntries == null || _modified)
                {
                    _modified = false;

                    // in case there are no entries, do likewise
                    if (this.Entries.Count==0)
                    {
                        {
                            _sortedEntries = _entries.ToList<Entry>();
                            return _sortedEntries.AsReadOnly();
                        }
                    }
                    // at start for real slaves, the some data is not yet set, which is why sorting throws exceptions, so if (Dest==null || Src==null) exit (no code should depend on thye sorted list)
                    if (Entries.Any(x => (x.Dst == null) || (x.Src == null)))
                    {
                        // Keeps _modified set so that a later read retries sorting once every
                        // entry has Src and Dst.
                        _modified = true;
                        _sortedEntries = _entries.ToList<Entry>();
                        return _sortedEntries.AsReadOnly();
                    }

                    // Step 1: calculate 1-based sort-position (two-phase, due to unreverse existing positions may exist)
                    CalcSortPositions();

                    // Sorts a copy, so Entries keeps insertion order.
                    List<Entry> sortedEntries = new List<Entry>();
                    sortedEntries.AddRange(_entries);

                    // Step 2: re-sort: using position as key
                    SortByPositions(sortedEntries);

                    // Store result in cache
                    _sortedEntries = sortedEntries;
                }

                return _sortedEntries.AsReadOnly();
            }
        }

        public SyvoLioTree()
        {
            _entries = new List<Entry>();
        }

        public void Add(SyvoLioTreeDevice parent, SyvoLioTreeDevice device, uint port)
        {
            EntryType type = EntryType.ESlave;
            // The port is stored as decimal text in TypeData.
            Add(new Entry() { Dst = parent, Src = device, Type = type, TypeDataAsUint = port});
        }

        public void Insert(int index, SyvoLioTreeDevice parent, SyvoLioTreeDevice device, uint port)
        {
            EntryType type = EntryType.ESlave;
            Insert(index, new Entry() { Dst = parent, Src = device, Type = type, TypeDataAsUint = port });
        }

        public void Add(Entry entry)
        {
            // The branch is taken when the assertion reports a null entry, and the tree is then
            // left unchanged.
            if (DraneZa.Logger.InternalError.AssertArgument(entry != null, StringTable.GetString111()))
            {
                return;
            }

            _entries.Add(entry);
            _modified = true;
        }

        public void Insert (int index, Entry entry)
        {
            if (DraneZa.Logger.InternalError.AssertArgument (entry != null, StringTable.GetString112()))
            {
                return;
            }

            // index must lie between 0 and Count, otherwise List.Insert throws.
            _entries.Insert (index, entry);
            _modified = true;
        }

        public void AddRange(IEnumerable<Entry> entries)
        {
            // The branch is taken when AssertListArgument reports a problem with entries, and
            // nothing is added then.
            if (DraneZa.Logger.InternalError.AssertListArgument(entries, StringTable.GetString113()))
            {
                return;
            }

            _entries.AddRange(entries);
            _modified = true;
        }

        public void Remove(Entry entry)
        {
            if (DraneZa.Logger.InternalError.AssertArgument(entry != null, StringTable.GetString114()))
            {
                return;
            }

            // Removes the first matching entry, if any. The tree is marked modified even when
            // nothing was removed.
            _entries.Remove(entry);
            _modified = true;
        }

        public void Clear()
        {
            _entries.Clear();
            _modified = true;
        }

        void CalcSortPositions()
        {
            if (_entries.Count == 0)
            {
                return;
            }

            // Step 1: calculate sort index
            foreach (Entry e in this._entries)
            {
                // Positions are reset first so that none survive from an earlier sort.
                e.SortPosition = 0;
            }
            uint uiSortPosition = 0;
            // OrderBy is stable, so entries with equal ports keep their list order. Positions run
            // from 1 to n without gaps, so ports 3, 1 and a non-numeric value get positions 2, 1
            // and 3.
            foreach (Entry e in this._entries.OrderBy(x => x.TypeDataAsUint))
            {
                e.SortPosition = ++uiSortPosition;
            }
        }

        void SortByPositions(List<Entry> entries)
        {
            if (entries.Count == 0)
            {
                return;
            }

            List<Entry> newEntries = new List<Entry>();
            // Walks positions 1 to the maximum and collects the matching entries for each. Every
            // position is unique after CalcSortPositions, so each entry is added exactly once.
            uint len = entries.Max(x => x.SortPosition);
            for (uint i = 1; i <= len; i++)
            {
                foreach (Entry e in entries)
                {
                    if (e.SortPosition == i)
                    {
                        newEntries.Add(e);
                    }
                }
            }
            // Rewrites the caller's list in place with the new order.
            entries.Clear();
            entries.AddRange(newEntries);
        }
    }
}
