/*
 * Packs each section's cyclic frames so that no frame runs past a fixed length, where a frame's
 * length is 12 per entry plus the sum of its entries' ConfiguredAddress values. Paginate walks
 * every section and either splits an oversized leading entry across new frames or pulls entries
 * forward into earlier frames with spare room. ShiftIntoFirstFreeFrame picks the receiving frame
 * and MoveLeadingEntry moves or cuts one entry, calling SplitLeadingEntry when the cut piece is
 * still too long. Rebalance works separately: it keeps moving overflowing entries from the last
 * frame into new frames appended at the end.
 */
namespace App.Layout
{
    using App.Configuration;
    using EniExport;
    using SlaveInfo = App.Configuration.SlaveInfo;
    using System.Collections.Generic;

    internal class Paginator
    {
        /// <summary>
        /// With splitOversized false, frames are compacted; with it true, only oversized first
        /// entries are cut and no compaction happens.
        /// </summary>
        public static void Paginate(LayoutContext context, bool splitOversized = false)
        {
            foreach (SectionLayout section in context.Layout.Sections)
            {
                if (section.Frames.Count > 1)
                {
                    long freeSpace = 0L;
                    // The bound is read each pass, so frames inserted by SplitOversizedEntry are
                    // visited and checked too.
                    for (int frameNumber = 1; frameNumber <= section.Frames.Count; frameNumber++)
                    {
                        long frameLength = 0L;
                        foreach (SlaveInfo entry in section.Frames[frameNumber - 1].Slaves)
                        {
                            frameLength += 0xcL;
                            frameLength += entry.ConfiguredAddress;
                        }
                        if (frameLength > 0x5d2L)
                        {
                            if (splitOversized)
                            {
                                SplitOversizedEntry(section, section.Frames[frameNumber - 1]);
                            }
                            else
                            {
                                // Each call that returns false has moved or cut one entry, so this
                                // repeats until ShiftIntoFirstFreeFrame reports nothing more to
                                // do; the scan then stops because the frame list has changed.
                                while (!ShiftIntoFirstFreeFrame(context, section))
                                {
                                }
                                break;
                            }
                        }
                        if (!splitOversized)
                        {
                            if (frameNumber == section.Frames.Count)
                            {
                                // The last frame's total gains 12 more for each earlier frame
                                // before it is compared with the spare room those frames left; if
                                // the room is too small, nothing is moved.
                                frameLength += 12 * (section.Frames.Count - 1);
                                if (freeSpace < frameLength)
                                {
                                    continue;
                                }
                                while (!ShiftIntoFirstFreeFrame(context, section))
                                {
                                }
                                break;
                            }
                            // Adds this frame's spare room; a frame above the bound makes this
                            // negative and lowers the total.
                            freeSpace += 0x5d2L - frameLength;
                        }
                    }
                }
            }
            // A section loses at most one empty frame per call; the break is needed because
            // removing from a List while enumerating it would throw on the next step.
            foreach (SectionLayout section in context.Layout.Sections)
            {
                foreach (CyclicFrameSource frame in section.Frames)
                {
                    if (frame.Slaves.Count == 0)
                    {
                        section.Frames.Remove(frame);
                        break;
                    }
                }
            }
        }

        private static bool ShiftIntoFirstFreeFrame(LayoutContext context, SectionLayout section)
        {
            // The limit is 0x5d2, or 0x1c less when UseUdp is set; Paginate and Rebalance always
            // compare against 0x5d2.
            int limit = 0x5d2;
            if (context.Settings.UseUdp)
            {
                limit -= 0x1c;
            }
            int frameCount = 0;
            if (section.Frames.Count <= 1)
            {
                // True means no move was made, which ends the caller's loop.
                return true;
            }
            foreach (CyclicFrameSource frame in section.Frames)
            {
                uint frameLength = 0;
                frameCount++;
                foreach (SlaveInfo entry in frame.Slaves)
                {
                    frameLength += 12;
                    frameLength += entry.ConfiguredAddress;
                }
                // The first frame whose length plus one more 12-byte entry stays under the limit
                // receives data; its remaining room after that overhead is what can be taken from
                // the following frame.
                if ((frameLength + 12u) < limit)
                {
                    long freeSpace = limit - (frameLength + 12u);
                    return MoveLeadingEntry(section, frameCount - 1, (uint) freeSpace);
                }
            }
            return true;
        }

        private static bool MoveLeadingEntry(SectionLayout section, int frameIndex, uint freeSpace)
        {
            // Nothing to take if the receiving frame is the last one or the next frame is empty.
            if (section.Frames.Count <= (frameIndex + 1))
            {
                return true;
            }
            if (section.Frames[frameIndex + 1].Slaves.Count == 0)
            {
                return true;
            }
            SlaveInfo leading = section.Frames[frameIndex + 1].Slaves[0];
            // Example: with freeSpace 300 and a leading entry of 250, the whole entry moves back
            // one frame and false tells the caller to look again.
            if (freeSpace >= leading.ConfiguredAddress)
            {
                section.Frames[frameIndex].Slaves.Add(leading);
                section.Frames[frameIndex + 1].Slaves.Remove(leading);
                return false;
            }
            // Only entries whose Mailbox is one of these three values may be cut; any other entry
            // that does not fit stops the compaction.
            if ((leading.Mailbox == CodeSetFour.Value10) || (leading.Mailbox == CodeSetFour.Value12) || (leading.Mailbox == CodeSetFour.Value11))
            {
                SlaveInfo head = new SlaveInfo();
                head.MailboxProtocols = leading.MailboxProtocols;
                head.VendorId = leading.VendorId;
                head.ProductCode = leading.ProductCode;
                head.Mailbox = leading.Mailbox;
                head.PdoMappings = leading.PdoMappings;
                head.Name = leading.Name;
                head.SyncManagerControl = leading.SyncManagerControl;
                // Example: freeSpace 300 and leading length 1000 gives a head of 300 here, and the
                // leading entry keeps 700 with SyncManagerControl, VendorId and ProductCode
                // advanced by 300 so the two pieces sit back to back.
                head.ConfiguredAddress = freeSpace;
                head.Dc = leading.Dc;
                head.SyncManagerLength = leading.SyncManagerLength;
                head.ProcessDataOffset = leading.ProcessDataOffset;
                section.Frames[frameIndex].Slaves.Add(head);
                leading.ConfiguredAddress -= freeSpace;
                leading.SyncManagerControl += freeSpace;
                leading.VendorId += freeSpace;
                leading.ProductCode += freeSpace;
                // If the remainder is still longer than 0x5ca, it is cut again into frames after
                // its own.
                if (leading.ConfiguredAddress > 0x5ca)
                {
                    SplitLeadingEntry(section.Frames, frameIndex, section);
                }
                return false;
            }
            return true;
        }

        private static void SplitLeadingEntry(List<CyclicFrameSource> frames, int frameIndex, SectionLayout section)
        {
            // Works on the entry that MoveLeadingEntry has just shortened, at the head of the
            // frame after frameIndex.
            SlaveInfo leading = frames[frameIndex + 1].Slaves[0];
            uint remainder = leading.ConfiguredAddress - 0x5cau;
            leading.ConfiguredAddress = 0x5cau;
            CyclicFrameSource newFrame = new CyclicFrameSource();
            SlaveInfo tail = new SlaveInfo();
            tail.MailboxProtocols = leading.MailboxProtocols;
            tail.Mailbox = leading.Mailbox;
            tail.PdoMappings = leading.PdoMappings;
            tail.Name = leading.Name;
            tail.SyncManagerControl = leading.SyncManagerControl + leading.ConfiguredAddress;
            tail.ConfiguredAddress = remainder;
            tail.SyncManagerLength = leading.SyncManagerLength;
            tail.ProcessDataOffset = leading.ProcessDataOffset;
            tail.Dc = leading.Dc;
            tail.VendorId = leading.VendorId + leading.ConfiguredAddress;
            tail.ProductCode = leading.ProductCode + leading.ConfiguredAddress;
            newFrame.Slaves.Add(tail);
            // Inserting at frameIndex + 2 puts the new frame directly after the frame holding the
            // shortened entry.
            section.Frames.Insert(section.Frames.IndexOf(frames[frameIndex]) + 2, newFrame);
            // The recursive call targets the frame just before newFrame, so its leading entry is
            // this tail; cutting it to 0x5ca ends the loop. Example: 0x5ca + 100 leaves 0x5ca here
            // and a tail of 100.
            while (tail.ConfiguredAddress > 0x5cau)
            {
                SplitLeadingEntry(frames, section.Frames.IndexOf(newFrame) - 1, section);
            }
        }

        private static void SplitOversizedEntry(SectionLayout section, CyclicFrameSource frame)
        {
            // Only the first entry is examined; a frame that is too long because of several
            // smaller entries is left unchanged.
            SlaveInfo leading = frame.Slaves[0];
            if (leading.ConfiguredAddress <= 0x5cau)
            {
                return;
            }
            uint remainder = leading.ConfiguredAddress - 0x5cau;
            leading.ConfiguredAddress = 0x5cau;
            CyclicFrameSource newFrame = new CyclicFrameSource();
            SlaveInfo tail = new SlaveInfo();
            tail.MailboxProtocols = leading.MailboxProtocols;
            tail.Mailbox = leading.Mailbox;
            tail.PdoMappings = leading.PdoMappings;
            tail.Name = leading.Name;
            tail.SyncManagerControl = leading.SyncManagerControl + leading.ConfiguredAddress;
            tail.ConfiguredAddress = remainder;
            tail.SyncManagerLength = leading.SyncManagerLength;
            tail.ProcessDataOffset = leading.ProcessDataOffset;
            tail.Dc = leading.Dc;
            tail.VendorId = leading.VendorId + leading.ConfiguredAddress;
            tail.ProductCode = leading.ProductCode + leading.ConfiguredAddress;
            newFrame.Slaves.Add(tail);
            // The tail goes in a new frame right after the original, with its offset fields moved
            // 0x5ca past the original piece.
            section.Frames.Insert(section.Frames.IndexOf(frame) + 1, newFrame);
            while (tail.ConfiguredAddress > 0x5cau)
            {
                SplitOversizedEntry(section, newFrame);
            }
        }

        public static void Rebalance(LayoutContext context)
        {
            foreach (SectionLayout section in context.Layout.Sections)
            {
                if (section.Frames.Count != 0)
                {
                    CyclicFrameSource lastFrame;
                    // MoveTailToNewBlock appends a new last frame whenever it splits, so each pass
                    // checks the newest frame until one fits.
                    do
                    {
                        lastFrame = section.Frames[section.Frames.Count - 1];
                    }
                    while (MoveTailToNewBlock(section, lastFrame));
                }
            }
        }

        public static bool MoveTailToNewBlock(SectionLayout section, CyclicFrameSource frame)
        {
            long frameLength = 0L;
            // Example: entries of 700, 700 and 100 sum to 712, then 1424, then 1536; 1536 is over
            // 0x5d2, so the third entry and any after it move out.
            for (int i = 0; i < frame.Slaves.Count; i++)
            {
                uint entryLength = 12 + frame.Slaves[i].ConfiguredAddress;
                // The first entry always stays, even if it alone is longer than the bound, so
                // every new frame holds at least one entry and the Rebalance loop ends.
                if (i != 0)
                {
                    if ((frameLength + entryLength) > 0x5d2L)
                    {
                        CyclicFrameSource newFrame = new CyclicFrameSource();
                        for (int j = i; j < frame.Slaves.Count; j++)
                        {
                            newFrame.Slaves.Add(frame.Slaves[j]);
                        }
                        // Removing from the end keeps the indexes of the entries that stay
                        // unchanged.
                        while (frame.Slaves.Count > i)
                        {
                            frame.Slaves.RemoveAt(frame.Slaves.Count - 1);
                        }
                        section.Frames.Add(newFrame);
                        return true;
                    }
                }
                frameLength += entryLength;
            }
            return false;
        }
    }
}
