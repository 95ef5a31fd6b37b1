/*
 * Post-processes a layout context in three independent public steps that change the context's
 * objects in place. ApplyPdoOffsets resolves each external reference through the PDO mapper to a
 * device's PDO and entry, and writes the bit offset back onto the reference. PackSignals and
 * RepairBitFields both start from the PDO pairs the mapper collects. PackSignals aligns the
 * offsets of matching records in the slave-to-slave frame group. RepairBitFields rewrites the
 * output device's init command header from the input side, then merges or relabels pairs of
 * reserved-name entries in each cyclic frame source. HeaderInfo is the decoded header that the
 * private read and write helpers exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Options;
using App.Strings;
using Configuration;
using EniExport;
using SlaveInfo = App.Configuration.SlaveInfo;
using SolreDor;

namespace App.Layout
{
    internal class PatchWriter
    {
        /// <summary>
        /// Decoded form of the first eight payload bytes of an init command; Length comes from
        /// Adp, not the payload, and WriteHeader never stores it.
        /// </summary>
        private class HeaderInfo
        {
            private uint length;

            public uint Length
            {
                get { return this.length; }
                set { this.length = value; }
            }

            private ulong value;

            public ulong Value
            {
                get { return this.value; }
                set { this.value = value; }
            }

            private uint offset;

            public uint Offset
            {
                get { return this.offset; }
                set { this.offset = value; }
            }

            private byte bitOffset;

            public byte BitOffset
            {
                get { return this.bitOffset; }
                set { this.bitOffset = value; }
            }

            private byte bitLength;

            public byte BitLength
            {
                get { return this.bitLength; }
                set { this.bitLength = value; }
            }

            public override string ToString()
            {
                // RepairBitFields compares headers by this text, so two headers count as equal
                // only when the start value, first bit, Value+Offset sum, end bit and Length all
                // match.
                return string.Format(StringTable.LookupString2024(), this.Value, this.BitOffset, this.Value + this.Offset, this.BitOffset + this.BitLength, this.Length);
            }
        }

        /// <summary>
        /// Each reference gets an offset only when the mapper link, the device's layout item and
        /// the PDO are all found; otherwise its offset is left as it was.
        /// </summary>
        public static void ApplyPdoOffsets(LayoutContext context)
        {
            // The loop below would do nothing on an empty list anyway; this check only skips it.
            if (context.GetProject().GetExternalRefs().Count == 0)
            {
                return;
            }
            foreach (ExternalRef reference in context.GetProject().GetExternalRefs())
            {
                CopyLinkEntry link = EniExport.PdoMapper.FindMatchingPdo(context, reference.GetTarget());
                if (link != null)
                {
                    LayoutItem item = context.GetItems().FirstOrDefault((LayoutItem candidate) => candidate.GetSlave().GetId() == link.GetSlaveId());
                    if (item != null)
                    {
                        Pdo2 pdo = item.GetDescription().GetProcessData().GetPdos().FirstOrDefault((Pdo2 p) => p.GetPdoNumber() == link.GetPdoRef().PdoIndex);
                        if (pdo != null)
                        {
                            // The PDO start bit is the fallback when the link has no entry index
                            // or no entry matches; a matched entry's BitOffset replaces it rather
                            // than adding to it, e.g. StartBit 32 and entry BitOffset 40 with
                            // AliasOffset 3 gives 43.
                            uint offset = pdo.StartBit;
                            System.Nullable<uint> entryIndex = link.GetEntryRef().PdoEntryIndex;
                            if (entryIndex.HasValue)
                            {
                                // An entry must match both the index and the subindex of the
                                // link's entry reference.
                                PdoEntry2 entry = pdo.GetEntries().FirstOrDefault((PdoEntry2 candidate) => candidate.GetEntryIndex() == link.GetEntryRef().PdoEntryIndex.Value && candidate.GetSubIndex() == link.GetEntryRef().PdoEntrySubIndex);
                                if (entry != null)
                                {
                                    offset = entry.BitOffset;
                                    System.Nullable<uint> aliasOffset = link.GetEntryRef().AliasOffset;
                                    if (aliasOffset.HasValue)
                                    {
                                        offset = entry.BitOffset + link.GetEntryRef().AliasOffset.Value;
                                    }
                                }
                            }
                            reference.SetOffset(offset);
                        }
                    }
                }
            }
        }

        // fix for s2s that points to same device, device detect may mislabel it
        public static void PackSignals(LayoutContext context)
        {
            // Only the first frame group whose anchor is slave-to-slave is processed; without one
            // nothing changes.
            FrameGroup frameGroup = context.GetProject().GetFrameGroups().FirstOrDefault((FrameGroup p) => p.Anchor.IsSlaveToSlave());
            if (frameGroup == null)
            {
                return;
            }
            List<EniExport.PdoMapper.PdoPair> list = EniExport.PdoMapper.CollectPdoPairs(context);
            if (list.Count == 0)
            {
                return;
            }
            string cycle_path;
            // When the cycle check fails, the path it reports is passed to the notifier and no
            // offsets are touched.
            if (!EniExport.PdoMapper.ValidateCycle(context, frameGroup, list, out cycle_path))
            {
                context.GetNotifier().Notify(SolreDorCode.EErrInvalidS2SInCylceFound, cycle_path);
                return;
            }

            // First pass: gather offsets of the input-side and output-side records; a pair
            // contributes only when both records exist, so both lists always have the same count.
            List<uint> offsetList0 = new List<uint>();
            List<uint> offsetList1 = new List<uint>();

            foreach (EniExport.PdoMapper.PdoPair i in list)
            {
                CategoryEntry k0 = frameGroup.Records.FirstOrDefault((CategoryEntry k) => k.GetDevice() == i.Input().GetDevice() && k.GetGroup().GetSyncManager() == i.Input().GetSyncManager());
                if (k0 != null)
                {
                    CategoryEntry k1 = frameGroup.Records.FirstOrDefault((CategoryEntry k) => k.GetDevice() == i.Output().GetDevice() && k.GetGroup().GetSyncManager() == i.Output().GetSyncManager());
                    if (k1 != null)
                    {
                        offsetList0.Add(k0.GetOffset());
                        offsetList1.Add(k1.GetOffset());
                    }
                }
            }

            // The minimum offsets serve only to choose the swap at the second pass; both are 0
            // when no pair had two records.
            uint offsetInByteOfFirstBit0 = (uint)(offsetList0.Count > 0 ? offsetList0.Min() : 0);
            uint offsetInByteOfFirstBit1 = (uint)(offsetList1.Count > 0 ? offsetList1.Min() : 0);

            List<CategoryEntry> k0List = new List<CategoryEntry>();
            List<CategoryEntry> k1List = new List<CategoryEntry>();

            foreach (EniExport.PdoMapper.PdoPair i in list)
            {
                CategoryEntry k0 = frameGroup.Records.FirstOrDefault((CategoryEntry k) => k.GetDevice() == i.Input().GetDevice() && k.GetGroup().GetSyncManager() == i.Input().GetSyncManager());
                if (k0 != null)
                {
                    CategoryEntry k1 = frameGroup.Records.FirstOrDefault((CategoryEntry k) => k.GetDevice() == i.Output().GetDevice() && k.GetGroup().GetSyncManager() == i.Output().GetSyncManager());
                    // Pairs whose two records already share an offset are left alone.
                    if (k1 != null && k1.GetOffset() != k0.GetOffset())
                    {
                        uint shiftInBits = 0;
                        // The shift is only computed when the output record sits before the input
                        // record by position; otherwise it stays 0.
                        if (k1.GetPosition() < k0.GetPosition())
                        {
                            List<EniExport.PdoMapper.PdoPair> l0 = list.Where((EniExport.PdoMapper.PdoPair m) => m.Input().GetDevice() == i.Input().GetDevice()).OrderBy(m => m.Input().GetBitOffset()).ToList();
                            List<EniExport.PdoMapper.PdoPair> l1 = list.Where((EniExport.PdoMapper.PdoPair m) => m.Input().GetDevice() == i.Input().GetDevice() && m.Output().GetDevice() == i.Output().GetDevice()).OrderBy(m => m.Input().GetBitOffset()).ToList();
                            if (l0.Count > 0 && l1.Count > 0)
                            {
                                // l1 is a subset of l0 and both are sorted ascending, so l1[0] is
                                // never below l0[0] and the unsigned subtraction cannot wrap; e.g.
                                // input device pairs at bits 0, 8, 16 with those to this output
                                // device at 8, 16 give a shift of 8.
                                shiftInBits = l1[0].Input().GetBitOffset() - l0[0].Input().GetBitOffset();
                            }
                        }

                        // The test uses the global minimums, so the swap is the same for every
                        // pair: the record from the side with the smaller minimum offset is the
                        // one moved to match the other side.
                        if (offsetInByteOfFirstBit1 > offsetInByteOfFirstBit0) //should switch k0 and k1
                        {
                            CategoryEntry kt = k1;
                            k1 = k0;
                            k0 = kt;
                        }

                        // Records are compared by reference; once a record has been moved it is
                        // not moved again, and a second pair sharing it moves its partner to it
                        // instead, unless that partner was already used as a source.
                        if (k1List.Any(k => k == k1))
                        {
                            if (!k0List.Any(k => k == k0))
                            {
                                k0.SetOffset(k1.GetOffset() + shiftInBits);
                            }
                        }
                        else
                        {
                            // Only this branch records the pair, so later pairs see both records
                            // as settled.
                            k1.SetOffset(k0.GetOffset() + shiftInBits);
                            k0List.Add(k0);
                            k1List.Add(k1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Payload bytes 0-3 and 4-5 are little-endian Value and Offset, byte 6 is the first bit
        /// and byte 7 the last bit inclusive; bytes 6 and 7 of 2 and 5 give BitOffset 2 and
        /// BitLength 4.
        /// </summary>
        private static HeaderInfo ReadHeader(InitCmdData command)
        {
            HeaderInfo header = new HeaderInfo();
            header.Length = (uint)(command.Adp ?? 0);
            header.Value = 0;
            header.Value = (ulong)(header.Value | ((ulong)command.Data[3] << 24));
            header.Value = (ulong)(header.Value | ((ulong)command.Data[2] << 16));
            header.Value = (ulong)(header.Value | ((ulong)command.Data[1] << 8));
            header.Value = (ulong)(header.Value | (ulong)command.Data[0]);

            header.Offset = 0;
            header.Offset = (uint)(header.Offset | ((uint)command.Data[5] << 8));
            header.Offset = (uint)(header.Offset | (uint)command.Data[4]);

            header.BitOffset = command.Data[6];
            header.BitLength = (byte)((command.Data[7] - header.BitOffset + 1));
            return header;
        }

        /// <summary>
        /// Inverse of ReadHeader for the eight payload bytes: BitOffset 2 with BitLength 4 writes 5
        /// into byte 7.
        /// </summary>
        private static void WriteHeader(InitCmdData command, HeaderInfo header)
        {
            command.Data[0] = ((byte)header.Value);
            command.Data[1] = ((byte)(header.Value >> 8));
            command.Data[2] = ((byte)(header.Value >> 16));
            command.Data[3] = ((byte)(header.Value >> 24));

            command.Data[4] = ((byte)header.Offset);
            command.Data[5] = ((byte)(header.Offset >> 8));

            command.Data[6] = header.BitOffset;
            command.Data[7] = ((byte)(header.BitOffset + header.BitLength - 1));
        }

        /// <summary>
        /// Returns false only when the mapper finds no PDO pairs; otherwise true, even if nothing
        /// was rewritten.
        /// </summary>
        public static bool RepairBitFields(LayoutContext context, SectionLayout bitListContext)
        {
            // fix for s2s that points to same device, device detect may mislabel it
            List<EniExport.PdoMapper.PdoPair> list = EniExport.PdoMapper.CollectPdoPairs(context);
            if (list.Count == 0)
            {
                return false;
            }

            foreach (EniExport.PdoMapper.PdoPair i in list)
            {
                // The input device's init command is the first whose label starts with the text
                // formatted from the input sync manager index.
                string t = string.Format(StringTable.GetString1467(), i.Input().GetSyncManagerIndex());
                InitCmdData n0 = i.Input().GetDevice().GetDescription().GetInitCommands().FirstOrDefault(o => o.Comment != null && o.Comment.StartsWith(t));
                if (n0 != null && n0.Data != null && n0.Data.Length >= 4)
                {
                    //if managed index appears first
                    if (n0.Data.Length >= 16 && n0.Data[12] == 0)
                    {
                        // The lookup is redone with index 1 in place of the sync manager index,
                        // and the pair is skipped if that command is missing or too short.
                        t = string.Format(StringTable.GetString1467(), 1);
                        n0 = i.Input().GetDevice().GetDescription().GetInitCommands().FirstOrDefault(o => o.Comment != null && o.Comment.StartsWith(t));
                        if (n0 == null || n0.Data == null || n0.Data.Length < 4)
                        {
                            continue;
                        }
                    }

                    string t1 = string.Format(StringTable.GetString1467(), i.Output().GetSyncManagerIndex());
                    // The output command is found the same way from the output side's sync manager
                    // index.
                    InitCmdData n1 = i.Output().GetDevice().GetDescription().GetInitCommands().FirstOrDefault(o => o.Comment != null && o.Comment.StartsWith(t1));
                    if (n1 != null && n1.Data != null && n1.Data.Length >= 4)
                    {
                        HeaderInfo ww = ReadHeader(n0);
                        HeaderInfo ww1 = ReadHeader(n1);
                        // The merged header takes the start value and first bit from the input
                        // header and the offset and bit length from the output header; its Length
                        // stays 0, so the text comparison also differs whenever the output
                        // header's Length is nonzero.
                        HeaderInfo t0 = new HeaderInfo() { Value = ww.Value, Offset = ww1.Offset, BitOffset = ww.BitOffset, BitLength = ww1.BitLength };

                        // The bit position, after the same shift PackSignals uses, is normalised
                        // into whole bytes added to Value and a remainder below 8; e.g. BitOffset
                        // 6 plus a shift of 12 gives 18, so Value grows by 2 and BitOffset becomes
                        // 2.
                        uint offsetInBit = t0.BitOffset;
                        List<EniExport.PdoMapper.PdoPair> list0 = list.Where((EniExport.PdoMapper.PdoPair m) => m.Input().GetDevice() == i.Input().GetDevice()).OrderBy(m => m.Input().GetBitOffset()).ToList();
                        List<EniExport.PdoMapper.PdoPair> list1 = list.Where((EniExport.PdoMapper.PdoPair m) => m.Input().GetDevice() == i.Input().GetDevice() && m.Output().GetDevice() == i.Output().GetDevice()).OrderBy(m => m.Input().GetBitOffset()).ToList();
                        if (list0.Count > 0 && list1.Count > 0)
                        {
                            offsetInBit += (list1[0].Input().GetBitOffset() - list0[0].Input().GetBitOffset());
                        }
                        t0.Value = (t0.Value + offsetInBit / 8);
                        t0.BitOffset = (byte)(offsetInBit % 8);

                        // The output command is only rewritten when its current header text
                        // differs from the merged one.
                        if (!ww1.ToString().Equals(t0.ToString()))
                        {
                            WriteHeader(n1, t0);
                        }
                    }
                }
            }

            //fix for hybrid 1bit SI and 15bit DI
            foreach (CyclicFrameSource i in bitListContext.GetFrameSources())
            {
                // Collects the entries of this frame source whose first linked mapper has a
                // reserved source name; the three cases below act only when exactly two are found.
                List<SlaveInfo> bitList = new List<SlaveInfo>();
                foreach (SlaveInfo j in i.Entries)
                {
                    // The first mapper owning a link whose direction is this entry decides whether
                    // the entry is counted.
                    EniExport.PdoMapper v = context.GetProject().GetPdoMappers().FirstOrDefault((EniExport.PdoMapper k) => k.GetLinks().Any(link => link.Direction() == j));
                    if (v != null && EniExport.PdoMapper.HasReservedName(v.GetSource()))
                    {
                        bitList.Add(j);
                    }
                }
                if (bitList.Count == 2)
                {
                    // Case Value11 then Value10: the first entry is removed and the second becomes
                    // Value12, with its name rebuilt and VendorId and ProductCode set to the byte
                    // offset of its first mailbox protocol, e.g. bit 40 gives 5.
                    if (bitList[0].Mailbox == CodeSetFour.Value11 && bitList[1].Mailbox == CodeSetFour.Value10)
                    {
                        SlaveInfo cbSI = bitList[0];
                        SlaveInfo DISI = bitList[1];
                        i.Entries.Remove(cbSI);
                        DISI.Mailbox = CodeSetFour.Value12;
                        DISI.Name = StringTable.GetString1468() + CodeSetNames.GetName(DISI.Mailbox) + StringTable.GetString64();
                        DISI.VendorId = DISI.MailboxProtocols.First().GetOffset() / 8;
                        DISI.ProductCode = DISI.VendorId;
                    }
                }
                // The three checks are not exclusive by syntax, but after either earlier case
                // bitList[0] or bitList[1] no longer holds the codes a later case needs, so at
                // most one case applies.
                if (bitList.Count == 2)
                {
                    if (bitList[0].Mailbox == CodeSetFour.Value12 && bitList[1].Mailbox == CodeSetFour.Value11)
                    {
                        // Case Value12 then Value11: the second entry is removed and the first is
                        // refreshed as Value12.
                        SlaveInfo DIDISI = bitList[1];
                        SlaveInfo DISI = bitList[0];
                        i.Entries.Remove(DIDISI);
                        DISI.Mailbox = CodeSetFour.Value12;
                        DISI.Name = StringTable.GetString1468() + CodeSetNames.GetName(DISI.Mailbox) + StringTable.GetString64();
                        DISI.VendorId = DISI.MailboxProtocols.First().GetOffset() / 8;
                        DISI.ProductCode = DISI.VendorId;
                    }
                }
                if (bitList.Count == 2)
                {
                    // Case Value12 then Value10: nothing is removed; the two codes are swapped and
                    // both entries get their name, VendorId and ProductCode rebuilt.
                    if (bitList[0].Mailbox == CodeSetFour.Value12 && bitList[1].Mailbox == CodeSetFour.Value10)
                    {
                        SlaveInfo DISI = bitList[0];
                        SlaveInfo Dummy = bitList[1];
                        DISI.Mailbox = CodeSetFour.Value10;
                        DISI.Name = StringTable.GetString1468() + CodeSetNames.GetName(DISI.Mailbox) + StringTable.GetString64();
                        DISI.VendorId = DISI.MailboxProtocols.First().GetOffset() / 8;
                        DISI.ProductCode = DISI.VendorId;
                        Dummy.Mailbox = CodeSetFour.Value12;
                        Dummy.Name = StringTable.GetString1468() + CodeSetNames.GetName(Dummy.Mailbox) + StringTable.GetString64();
                        Dummy.VendorId = Dummy.MailboxProtocols.First().GetOffset() / 8;
                        Dummy.ProductCode = Dummy.VendorId;
                    }
                }
            }
            return true;
        }
    }
    /// <summary>
    /// Holds only a name and its body, with no behaviour of its own.
    /// </summary>
    internal class Section
    {
        private string name;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private ModuleEntryConfig body;

        public ModuleEntryConfig Body
        {
            get { return this.body; }
            set { this.body = value; }
        }
    }
}
