/*
 * Builds links between layout devices and the slaves of cyclic frame sources, then fills in device
 * lengths and PDO indices from them. AccumulateSizes first attaches a frame mapping for each slave
 * that has mailbox protocols, then adds each mapped slave's length to its device's output length,
 * input length or both, depending on the slave's code. LinkPdoEntries clears the Index of every
 * PDO in every item's process image and then sets it to a device's address for the PDOs its entry
 * references point at. Both methods read and change shared state reached through the
 * LayoutContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using App.Configuration;
using SlaveInfo = App.Configuration.SlaveInfo;
using SlaveDevice = App.Layout.LayoutDevice;
using App.Options;
using Configuration;
using EniExport;

namespace App.Layout
{
    internal class PdoLinker
    {
        /// <summary>
        /// Gives the slave to the first device, in layout order, whose process-data categories
        /// include any of the slave's mailbox protocols, then returns, so at most one mapping is
        /// added per call. If no device matches, nothing is added. Existing mappings are not
        /// checked, so calling this twice for the same slave adds two mappings.
        /// </summary>
        public static void AddMissingMapping(LayoutContext context, CyclicFrameSource source, SlaveInfo slave)
        {
            foreach (SlaveDevice device in context.GetLayout().GetDevices())
            {
                if (device.GetProcessData() == null) continue;
                // A device with no categories can never match a protocol, so it is skipped.
                if (device.GetProcessData().GetCategories().Count == 0) continue;

                if (device.GetProcessData().GetCategories().Any(entry => slave.MailboxProtocols.Contains(entry)))
                {
                    SlaveDevice.FrameMapping mapping = new SlaveDevice.FrameMapping();
                    mapping.SetSource(source);
                    mapping.SetSlave(slave);
                    device.GetMappings().Add(mapping);
                    return;
                }
            }
        }

        public static void AccumulateSizes(LayoutContext context)
        {
            foreach (SectionLayout section in context.GetLayout().GetSections())
            {
                foreach (CyclicFrameSource source in section.GetFrameSources())
                {
                    foreach (SlaveInfo slave in source.GetSlaves())
                    {
                        // Slaves with a null or empty protocol list are skipped here, because
                        // AddMissingMapping calls Contains on that list without checking it.
                        if (slave.MailboxProtocols != null && slave.MailboxProtocols.Count != 0) AddMissingMapping(context, source, slave);
                    }
                }
            }

            // Lengths are added to whatever the device already holds and are never reset. For
            // example, output-coded mappings of lengths 4 and 6 raise the output length by 10, and
            // a second run of this method would add them again.
            foreach (SlaveDevice device in context.GetLayout().GetDevices())
            {
                foreach (SlaveDevice.FrameMapping mapping in device.GetMappings())
                {
                    // The first two code pairs count toward one direction only, and the third
                    // counts toward both. A slave with any other code adds nothing.
                    if (mapping.GetSlave().GetCode() == CodeSetFour.Value10 || mapping.GetSlave().GetCode() == CodeSetFour.Value4)
                    {
                        device.SetOutputLength(device.GetOutputLength() + mapping.GetSlave().GetLength());
                    }
                    else if (mapping.GetSlave().GetCode() == CodeSetFour.Value11 || mapping.GetSlave().GetCode() == CodeSetFour.Value5)
                    {
                        device.SetInputLength(device.GetInputLength() + mapping.GetSlave().GetLength());
                    }
                    else if (mapping.GetSlave().GetCode() == CodeSetFour.Value12 || mapping.GetSlave().GetCode() == CodeSetFour.Value6)
                    {
                        device.SetOutputLength(device.GetOutputLength() + mapping.GetSlave().GetLength());
                        device.SetInputLength(device.GetInputLength() + mapping.GetSlave().GetLength());
                    }
                }
            }
        }

        /// <summary>
        /// Clearing every Index first means any PDO that no device reference reaches ends up null.
        /// </summary>
        public static void LinkPdoEntries(LayoutContext context)
        {
            foreach (LayoutItem item in context.GetItems())
            {
                if (item.GetProcessImage() != null)
                {
                    foreach (Pdo2 pdo in item.GetProcessImage().GetPdoTable().GetPdos())
                        pdo.Index = null;
                }
            }

            foreach (SlaveDevice device in context.GetLayout().GetDevices())
            {
                if (device.GetProcessData() == null) continue;

                foreach (EntryRef entryRef in device.GetProcessData().GetEntryRefs())
                {
                    ushort address = device.GetInfo().GetAddress();

                    // A device address of zero is treated as unassigned, so its references link
                    // nothing.
                    if (address == 0x0000) continue;

                    // The item is found by reference identity of its process image, not by
                    // equality.
                    LayoutItem item = context.GetItems().FirstOrDefault(i => object.ReferenceEquals(i.GetProcessImage(), entryRef.GetProcessImage()));
                    if (item == null) continue;

                    int position = entryRef.GetProcessImage().GetEntries().IndexOf(entryRef);

                    List<EcPdoBase> candidates = new List<EcPdoBase>();
                    candidates.AddRange(item.GetDescription().GetRxPdos());
                    candidates.AddRange(item.GetDescription().GetTxPdos());

                    foreach (EcPdoBase candidate in candidates)
                    {
                        if (candidate == null) continue;

                        if (!candidate.GetSyncManager().HasValue) continue;
                        // A candidate with no entry index counts as position 0. For example, the
                        // reference at position 0 matches both a null index and an index of 0.
                        if (position != (candidate.GetEntryIndex() ?? 0)) continue;

                        // Only a candidate that is the very same object as a PDO in the table gets
                        // the address. If a later device matches the same PDO, its address
                        // overwrites the earlier one.
                        Pdo2 pdo = item.GetProcessImage().GetPdoTable().GetPdos().FirstOrDefault(p => object.ReferenceEquals(p, candidate));
                        if (pdo != null) pdo.Index = address;
                    }
                }
            }
        }
    }
}
