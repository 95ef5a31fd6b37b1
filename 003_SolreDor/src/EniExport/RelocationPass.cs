/*
 * Computes the Us and Up rail voltages and currents for each chain of layout items and writes them
 * into each slave's module PDO group. Distribute builds every chain from an identified start item
 * plus the EtherCAT-capable, non-identified items that follow it. It then calls AllocateFirst (Us)
 * and AllocateSecond (Up) repeatedly until they settle. Each call first derives every item's own
 * current from its current kind and present voltage, then sums those currents. It then walks
 * forward, subtracting resistive drops, and its return value decides whether Distribute runs
 * another pass. For a chain, the Us passes always finish before the first Up pass begins.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using App.Configuration;
using App.Layout;
using App.Options;
using App.Strings;

namespace EniExport
{
    /// <summary>
    /// Holds one voltage, one own current and one running total per rail, plus static methods that
    /// compute those same quantities for whole chains.
    /// </summary>
    internal class RelocationPass
    {
        #region Attributes

        // mutable
        private double voltageUs;
        /// <summary>
        /// Plain stored values whose setters do no checks, so negative or NaN values are kept
        /// exactly as given.
        /// </summary>
        private double voltageUp;
        private double currentUs;
        private double totalCurrentUs;
        private double currentUp;
        private double totalCurrentUp;

        #endregion

        #region Methods

        /// <summary>
        /// Get/set pairs for each field, with no validation or side effects.
        /// </summary>
        public double GetVoltageUs()
        {
            return this.voltageUs;
        }

        public void SetVoltageUs(double value)
        {
            this.voltageUs = value;
        }

        public double GetVoltageUp()
        {
            return this.voltageUp;
        }

        public void SetVoltageUp(double value)
        {
            this.voltageUp = value;
        }

        public double GetCurrentUs()
        {
            return this.currentUs;
        }

        public void SetCurrentUs(double value)
        {
            this.currentUs = value;
        }

        public double GetTotalCurrentUs()
        {
            return this.totalCurrentUs;
        }

        public void SetTotalCurrentUs(double value)
        {
            this.totalCurrentUs = value;
        }

        public double GetCurrentUp()
        {
            return this.currentUp;
        }

        public void SetCurrentUp(double value)
        {
            this.currentUp = value;
        }

        public double GetTotalCurrentUp()
        {
            return this.totalCurrentUp;
        }

        public void SetTotalCurrentUp(double value)
        {
            this.totalCurrentUp = value;
        }

        /// <summary>
        /// Entry point of the layout passes; runs Distribute over the whole context.
        /// </summary>
        public static void Apply(LayoutContext context)
        {
            RelocationPass.Distribute(context);
        }

        public static void Distribute(LayoutContext context)
        {
            // The starts are copied with ToList before looping. Each identified item starts its
            // own chain, so several identified items sharing a parent cause that run to be walked
            // once per item.
            foreach (LayoutItem start in context.GetItems().Where(entry => entry.GetSlave().IsIdentified()).ToList())
            {
                List<LayoutItem> chain = new List<LayoutItem>();

                // Every item with the start's parent is taken, even one that comes before the
                // start, so chain[0] is the first item with that parent and not necessarily the
                // start.
                for (int index = 0; index < context.GetItems().Count; index++)
                {
                    if (context.GetItems()[index].GetInitCmdCollection().Metadata().InstanceId == start.GetInitCmdCollection().Metadata().InstanceId)
                    {
                        chain.Add(context.GetItems()[index]);
                        continue;
                    }
                    // Items with another parent are skipped until the chain has its first member.
                    if (chain.Count < 1)
                    {
                        continue;
                    }
                    // Once the chain has begun, a foreign-parent item extends it only while it
                    // supports EtherCAT and is not identified; the first item failing either test
                    // ends the scan. The cast throws InvalidCastException if the slave is not a
                    // SlaveInfo.
                    if (!((App.Options.SlaveInfo)context.GetItems()[index].GetSlave()).SupportsEtherCat() || context.GetItems()[index].GetSlave().IsIdentified())
                    {
                        break;
                    }
                    chain.Add(context.GetItems()[index]);
                }

                // The initializing call resets every voltage to the supply value. A zero result
                // skips refinement; otherwise the pass repeats on the previous voltages until the
                // returned change is 0.01 or less. A negative change, meaning the voltage rose,
                // also stops the loop.
                double change = RelocationPass.AllocateFirst(chain, true);
                if (!change.Equals(0D))
                {
                    do
                    {
                        change = RelocationPass.AllocateFirst(chain, false);
                    }
                    while (change > 0.01D);
                }

                // The Up rail uses the same convergence scheme.
                change = RelocationPass.AllocateSecond(chain, true);
                if (!change.Equals(0D))
                {
                    do
                    {
                        change = RelocationPass.AllocateSecond(chain, false);
                    }
                    while (change > 0.01D);
                }
            }
        }

        /// <summary>
        /// Runs one Us iteration and returns old minus new voltage at the last non-identified node
        /// it updated, or 0 once any voltage went negative. items must be non-empty because
        /// items[0] supplies the voltage.
        /// </summary>
        public static double AllocateFirst(List<LayoutItem> items, bool initialize)
        {
            bool exhausted = false;
            double supplyVoltage = ((App.Options.SlaveInfo)items[0].GetSlave()).GetUserVoltageUs();

            // Only the first call resets voltages; later calls reuse the voltages of the previous
            // pass, which is what lets Limited and Unlimited currents converge.
            if (initialize)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    items[index].GetSlave().GetModulePdoGroup().SetVoltageUs(supplyVoltage);
                }
            }

            double power = 0D;
            IEnumerable<LayoutItem> reversed = items.AsEnumerable<LayoutItem>().Reverse<LayoutItem>();

            foreach (LayoutItem item in reversed) // loop used for reverse calculation
            {
                // Identified items take GetMinVoltageUs as their current. The forward walk
                // subtracts that same value for them, which keeps the running total consistent.
                if (item.GetSlave().IsIdentified())
                {
                    item.GetSlave().GetModulePdoGroup().SetCurrentUs(item.GetSlave().GetMinVoltageUs());
                    continue;
                }

                // Every other item's power is 24 times GetMinVoltageUs plus a load term. Example:
                // min 0.1 and Limited load 0.5 at 20 V gives 2.4 + 10 = 12.4, so a current of
                // 0.62. A kind outside these three leaves power at the previously visited item's
                // value.
                if (item.GetSlave().GetCurrentTypeUs() == App.Options.SlaveInfo.CurrentKind.None)
                {
                    power = 24D * item.GetSlave().GetMinVoltageUs() + item.GetSlave().GetLoadUs();
                }
                else if (item.GetSlave().GetCurrentTypeUs() == App.Options.SlaveInfo.CurrentKind.Limited)
                {
                    power = 24D * item.GetSlave().GetMinVoltageUs() + item.GetSlave().GetLoadUs() * item.GetSlave().GetModulePdoGroup().GetVoltageUs();
                }
                else if (item.GetSlave().GetCurrentTypeUs() == App.Options.SlaveInfo.CurrentKind.Unlimited)
                {
                    if (item.GetSlave().GetLoadUs() != 0D)
                    {
                        power = 24D * item.GetSlave().GetMinVoltageUs() + item.GetSlave().GetModulePdoGroup().GetVoltageUs() * item.GetSlave().GetModulePdoGroup().GetVoltageUs() / item.GetSlave().GetLoadUs();
                    }
                    else
                    {
                        power = 24D * item.GetSlave().GetMinVoltageUs();
                    }
                }
                // A voltage of 0, as left by an exhausted earlier pass, makes this current
                // infinite or NaN.
                item.GetSlave().GetModulePdoGroup().SetCurrentUs(power / item.GetSlave().GetModulePdoGroup().GetVoltageUs());
            }

            // totalCurrent starts as the whole chain's current and shrinks as the walk passes each
            // item, so each node's total covers itself and every item after it.
            double totalCurrent = items.Sum<LayoutItem>((LayoutItem entry) => entry.GetSlave().GetModulePdoGroup().GetCurrentUs());
            LayoutItem previous = null;
            // portResistance carries over between nodes and keeps its last value when the priority
            // matches no case.
            double portResistance = 0D;
            double change = 0D;

            foreach (LayoutItem node in items)
            {
                // Once a voltage has gone negative, every later node is zeroed.
                if (exhausted)
                {
                    node.GetSlave().GetModulePdoGroup().SetVoltageUs(0D);
                    node.GetSlave().GetModulePdoGroup().SetTotalCurrentUs(0D);
                    previous = node;
                    continue;
                }

                // Identified nodes are fed from the supply through their own wire, not from the
                // previous node's voltage.
                if (node.GetSlave().IsIdentified())
                {
                    double wireResistance = 0D;

                    // Wire resistance is length divided by the cross-section matched from the
                    // gauge string, times 0.035; GetString870 or an unmatched gauge gives zero.
                    // Example: length 10 with the 1.5 entry gives about 0.233, so 3 A of total
                    // current drops 0.7, taking 24 down to 23.3.
                    switch (node.GetSlave().GetWireGauge())
                    {
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1387():
                            wireResistance = node.GetSlave().GetWireLength() / 0.75D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1388():
                            wireResistance = node.GetSlave().GetWireLength() / 1D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1389():
                            wireResistance = node.GetSlave().GetWireLength() / 1.5D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1390():
                            wireResistance = node.GetSlave().GetWireLength() / 2.5D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1391():
                            wireResistance = node.GetSlave().GetWireLength() / 4D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1392():
                            wireResistance = node.GetSlave().GetWireLength() / 6D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1393():
                            wireResistance = node.GetSlave().GetWireLength() / 10D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1394():
                            wireResistance = node.GetSlave().GetWireLength() / 16D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.GetString870():
                        default:
                            break;
                    }

                    node.GetSlave().GetModulePdoGroup().SetVoltageUs(supplyVoltage - totalCurrent * wireResistance);
                    node.GetSlave().GetModulePdoGroup().SetTotalCurrentUs(totalCurrent);
                    // Removes this node's own current, which the reverse loop set to this same
                    // value.
                    totalCurrent -= node.GetSlave().GetMinVoltageUs();

                    previous = node;
                    continue;
                }

                // A non-identified first node has no previous and is left untouched.
                if (previous != null)
                {
                    // The previous slave's outgoing port is chosen by the parent's priority as
                    // index 1, 2 or 3.
                    switch (node.GetInitCmdCollection().Metadata().Port)
                    {
                        case PriorityLevel.Normal:
                            portResistance = previous.GetSlave().GetPorts()[1].GetResistanceUs();
                            break;
                        case PriorityLevel.High:
                            portResistance = previous.GetSlave().GetPorts()[2].GetResistanceUs();
                            break;
                        case PriorityLevel.Critical:
                            portResistance = previous.GetSlave().GetPorts()[3].GetResistanceUs();
                            break;
                    }

                    double lineResistance = 0D;
                    // Gauges containing GetString1395 scale line resistance with length. Others
                    // use 0.175 times length.
                    if (node.GetSlave().GetWireGauge().Contains(StringTable.GetString1395()))
                    {
                        lineResistance = 0.11D * node.GetSlave().GetWireLength();
                    }
                    else
                    {
                        lineResistance = 0.175D * node.GetSlave().GetWireLength();
                    }

                    // Series resistance is this slave's port 0, plus the previous slave's chosen
                    // port, plus the line.
                    double resistance = node.GetSlave().GetPorts()[0].GetResistanceUs() + portResistance + lineResistance;

                    // Stores the old voltage so that old minus new can be returned.
                    change = node.GetSlave().GetModulePdoGroup().GetVoltageUs();
                    node.GetSlave().GetModulePdoGroup().SetVoltageUs(previous.GetSlave().GetModulePdoGroup().GetVoltageUs() - totalCurrent * resistance);

                    // A negative voltage is clamped to zero and marks the rest of the chain
                    // exhausted, and the pass then returns 0.
                    if (node.GetSlave().GetModulePdoGroup().GetVoltageUs() < 0D)
                    {
                        node.GetSlave().GetModulePdoGroup().SetVoltageUs(0D);
                        node.GetSlave().GetModulePdoGroup().SetTotalCurrentUs(0D);
                        previous = node;
                        exhausted = true;
                    }
                    else
                    {
                        // change is overwritten at each such node, so only the last one reaches
                        // the caller. Example: old 22.5 and new 22.48 gives 0.02, which is above
                        // 0.01 and forces another pass.
                        change -= node.GetSlave().GetModulePdoGroup().GetVoltageUs();
                        node.GetSlave().GetModulePdoGroup().SetTotalCurrentUs(totalCurrent);
                        totalCurrent -= node.GetSlave().GetModulePdoGroup().GetCurrentUs();
                    }

                    previous = node;
                }
            }

            if (exhausted)
            {
                return 0D;
            }

            return change;

        }

        /// <summary>
        /// Up counterpart of AllocateFirst, with the same return rule. Currents have no 24-times
        /// term, identified items get no special current, the supply-fed branch is chosen by
        /// IsUsLoadEnabled, and initialization also zeroes every CurrentUp.
        /// </summary>
        public static double AllocateSecond(List<LayoutItem> items, bool initialize)
        {
            bool exhausted = false;
            double supplyVoltage = items[0].GetSlave().GetUserVoltageUp();

            if (initialize)
            {
                for (int index = 0; index < items.Count; index++)
                {
                    items[index].GetSlave().GetModulePdoGroup().SetVoltageUp(supplyVoltage);
                    items[index].GetSlave().GetModulePdoGroup().SetCurrentUp(0D);
                }
            }
            double power = 0D;
            IEnumerable<LayoutItem> reversed = items.AsEnumerable<LayoutItem>().Reverse<LayoutItem>();

            foreach (LayoutItem item in reversed) // loop used for reverse calculation
            {
                // Power is the load for None, load times voltage for Limited, and voltage squared
                // over load for Unlimited, or 0 when that load is zero. Example: Unlimited at 24 V
                // with load 48 gives 576/48 = 12, so a current of 0.5.
                if (item.GetSlave().GetCurrentTypeUp() == App.Options.SlaveInfo.CurrentKind.None)
                {
                    power = item.GetSlave().GetLoadUp();
                }
                else if (item.GetSlave().GetCurrentTypeUp() == App.Options.SlaveInfo.CurrentKind.Limited)
                {
                    power = item.GetSlave().GetLoadUp() * item.GetSlave().GetModulePdoGroup().GetVoltageUp();
                }
                else if (item.GetSlave().GetCurrentTypeUp() == App.Options.SlaveInfo.CurrentKind.Unlimited)
                {
                    if (item.GetSlave().GetLoadUp() != 0D)
                    {
                        power = item.GetSlave().GetModulePdoGroup().GetVoltageUp() * item.GetSlave().GetModulePdoGroup().GetVoltageUp() / item.GetSlave().GetLoadUp();
                    }
                    else
                    {
                        power = 0D;
                    }
                }
                // A voltage left at 0 gives an infinite or NaN current here as well.
                item.GetSlave().GetModulePdoGroup().SetCurrentUp(power / item.GetSlave().GetModulePdoGroup().GetVoltageUp());
            }

            double totalCurrent = items.Sum<LayoutItem>((LayoutItem entry) => entry.GetSlave().GetModulePdoGroup().GetCurrentUp());
            LayoutItem previous = null;
            double portResistance = 0D;
            double change = 0D;

            foreach (LayoutItem node in items)
            {
                // Exhausted nodes are zeroed without advancing previous.
                if (exhausted)
                {
                    node.GetSlave().GetModulePdoGroup().SetVoltageUp(0D);
                    node.GetSlave().GetModulePdoGroup().SetTotalCurrentUp(0D);
                    continue;
                }

                // These nodes use the same gauge table as the Us pass. Unlike that pass, their own
                // current is not removed from totalCurrent, so the next node still carries it.
                if (node.GetSlave().IsUsLoadEnabled())
                {
                    double wireResistance = 0D;

                    switch (node.GetSlave().GetWireGauge())
                    {
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1387():
                            wireResistance = node.GetSlave().GetWireLength() / 0.75D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1388():
                            wireResistance = node.GetSlave().GetWireLength() / 1D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1389():
                            wireResistance = node.GetSlave().GetWireLength() / 1.5D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1390():
                            wireResistance = node.GetSlave().GetWireLength() / 2.5D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1391():
                            wireResistance = node.GetSlave().GetWireLength() / 4D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1392():
                            wireResistance = node.GetSlave().GetWireLength() / 6D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1393():
                            wireResistance = node.GetSlave().GetWireLength() / 10D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.ResolveString1394():
                            wireResistance = node.GetSlave().GetWireLength() / 16D * 0.035D;
                            break;
                        case var _ when node.GetSlave().GetWireGauge() == StringTable.GetString870():
                        default:
                            break;
                    }

                    node.GetSlave().GetModulePdoGroup().SetVoltageUp(supplyVoltage - totalCurrent * wireResistance);
                    node.GetSlave().GetModulePdoGroup().SetTotalCurrentUp(totalCurrent);
                    previous = node;
                    continue;
                }

                if (previous != null)
                {
                    // Same priority-to-port choice as the Us pass, reading Up resistances.
                    switch (node.GetInitCmdCollection().Metadata().Port)
                    {
                        case PriorityLevel.Normal:
                            portResistance = previous.GetSlave().GetPorts()[1].GetResistanceUp();
                            break;
                        case PriorityLevel.High:
                            portResistance = previous.GetSlave().GetPorts()[2].GetResistanceUp();
                            break;
                        case PriorityLevel.Critical:
                            portResistance = previous.GetSlave().GetPorts()[3].GetResistanceUp();
                            break;
                    }

                    double lineResistance = 0D;
                    if (node.GetSlave().GetWireGauge().Contains(StringTable.GetString1395()))
                    {
                        lineResistance = 0.11D * node.GetSlave().GetWireLength();
                    }
                    else
                    {
                        lineResistance = 0.175D * node.GetSlave().GetWireLength();
                    }

                    double resistance = node.GetSlave().GetPorts()[0].GetResistanceUp() + portResistance + lineResistance;

                    // previous advances only on a non-negative result, so the next node's drop
                    // starts from this node's voltage.
                    change = node.GetSlave().GetModulePdoGroup().GetVoltageUp();
                    node.GetSlave().GetModulePdoGroup().SetVoltageUp(previous.GetSlave().GetModulePdoGroup().GetVoltageUp() - totalCurrent * resistance);

                    if (node.GetSlave().GetModulePdoGroup().GetVoltageUp() < 0D)
                    {
                        node.GetSlave().GetModulePdoGroup().SetVoltageUp(0D);
                        node.GetSlave().GetModulePdoGroup().SetTotalCurrentUp(0D);
                        exhausted = true;
                    }
                    else
                    {
                        change -= node.GetSlave().GetModulePdoGroup().GetVoltageUp();
                        node.GetSlave().GetModulePdoGroup().SetTotalCurrentUp(totalCurrent);
                        totalCurrent -= node.GetSlave().GetModulePdoGroup().GetCurrentUp();
                        previous = node;
                    }
                }
            }

            // Returning 0 after exhaustion ends Distribute's repeat loop for this chain.
            if (exhausted)
            {
                return 0D;
            }

            return change;
        }

        #endregion
    }
}
