/*
 * Holds per-device settings and a base for layout passes that turn process-data entries into
 * display entries. Inventory fills its start-up command presets from the owning context's count,
 * or from 3 when there is no owner, and sizes optional settings objects from a level.
 * LayoutPassBase picks the slot records whose level matches and returns the first range that
 * contains an index. Its BuildEntries walks one process-data object's entries in order and folds
 * runs that share a key into one weighted entry.
 */
namespace App.Configuration
{
    using App.Options;
    using App.Strings;
    using global::Configuration;
    using System.Collections.Generic;
    using System.Linq;

    internal class Inventory
    {
        public Inventory(LayoutContext owner)
        {
            this.Owner = owner;
            this.Skills = new List<InitCmdData>();
            // Preset count used when there is no owner, or the owner's c() is null.
            uint num = 3;
            if ((owner != null) && (owner.c() != null))
            {
                num = owner.c().b();
            }
            foreach (InitCmdData local in InitCmdData.BuildPresets(num))
            {
                this.Skills.Add(local);
            }
        }

        /// <summary>
        /// A level of zero drops the settings object; any other level reuses the existing instance,
        /// so X and Y are overwritten rather than rebuilt.
        /// </summary>
        public void EquipForLevel(uint level)
        {
            if (level > 0)
            {
                if (this.Equipment == null)
                {
                    this.Equipment = new SlaveSettingsBase();
                }
                this.Equipment.Y = level;
                this.Equipment.X = 150994944;
            }
            else
            {
                this.Equipment = null;
            }
        }

        public void ApplyStatGains(uint level)
        {
            if (level > 0)
            {
                if (this.Stats == null)
                {
                    this.Stats = new Settings2();
                }
                // Defaults are restored first, so the gains below never pile up across calls. For
                // example, level 5 adds 5 to Level and 100 to Capacity on top of the defaults.
                this.Stats.ResetDefaults();
                Settings2 stats = this.Stats;
                stats.Level(stats.Level() + level);
                Settings2 stats2 = this.Stats;
                stats2.Capacity(stats2.Capacity() + (20 * level));
                // Threshold is only set from 100 upward, for example level 120 gives 121; below
                // that it keeps its default.
                if (level >= 100)
                {
                    this.Stats.Threshold(level + 1);
                }
            }
            else
            {
                this.Stats = null;
            }
        }

        /// <summary>
        /// Unlike the constructor there is no fallback count, so without an owner the current
        /// presets are kept unchanged.
        /// </summary>
        public void Refresh()
        {
            if ((this.Owner != null) && (this.Owner.c() != null))
            {
                this.Skills.Clear();
                foreach (InitCmdData local in InitCmdData.BuildPresets(this.Owner.c().b()))
                {
                    this.Skills.Add(local);
                }
            }
        }

        public LayoutContext Owner { get; set; }

        public SlaveSettingsBase Equipment { get; set; }

        public Settings2 Stats { get; set; }

        public List<InitCmdData> Skills { get; protected set; }
    }

    internal class LayoutPassBase
    {
        protected LayoutPassBase(LayoutContext context)
        {
            this.Character = context;
        }

        public LayoutContext Character { get; protected set; }

        /// <summary>
        /// The passes come in two renderings that name the same four steps differently:
        /// IsReady/Run lays out the process image, GetEntries/CollectEntries lists the entries of
        /// one direction, GetBaseValue/CodeSize and GetBonus/DataSize give the image sizes. Each
        /// first name defers to the second, so a pass may override either; the base reports not
        /// ready, no entries and zero sizes.
        /// </summary>
        public virtual bool IsReady()
        {
            return Run();
        }

        public virtual List<LayoutEntry> GetEntries(SortOrder order)
        {
            return CollectEntries(order);
        }

        public virtual uint GetBaseValue()
        {
            return CodeSize();
        }

        public virtual uint GetBonus()
        {
            return DataSize();
        }

        public virtual bool Run()
        {
            return false;
        }

        public virtual List<LayoutEntry> CollectEntries(SortOrder order)
        {
            return new List<LayoutEntry>();
        }

        public virtual uint CodeSize()
        {
            return 0;
        }

        public virtual uint DataSize()
        {
            return 0;
        }

        /// <summary>Size of the input image, as laid out by the pass.</summary>
        public uint InputByteSize
        {
            get { return GetBaseValue(); }
        }

        /// <summary>Size of the output image, as laid out by the pass.</summary>
        public uint OutputByteSize
        {
            get { return GetBonus(); }
        }

        /// <summary>Size of the input image (InputByteSize).</summary>
        public uint GetPrimaryLength()
        {
            return GetBaseValue();
        }

        /// <summary>Size of the output image (OutputByteSize).</summary>
        public uint GetSecondaryLength()
        {
            return GetBonus();
        }

        /// <summary>The device configuration the pass works on.</summary>
        protected LayoutContext GetData()
        {
            return this.Character;
        }

        /// <summary>Adds the display entries of one PDO of the given slave.</summary>
        protected static void AddPdoEntry(LayoutItem item, Pdo2 pdo, List<LayoutEntry> entries)
        {
            BuildEntries(item, pdo, entries);
        }

        public List<CategoryEntry> GetSlotsForLevel(uint level)
        {
            // Gives an empty list when no record has an equal level.
            return Enumerable.ToList<CategoryEntry>(Enumerable.Where<CategoryEntry>(this.Character.C().Records, x => x.A().b().a() == level));
        }

        public SlotRange FindRuleFor(uint level, int index)
        {
            return FindRuleFor(this.GetSlotsForLevel(level), index);
        }

        /// <summary>
        /// Records are tried in list order, and within each record the first range is checked
        /// before the optional second one. The first match wins, and the result is null when none
        /// contains the index.
        /// </summary>
        public static SlotRange FindRuleFor(List<CategoryEntry> collection, int index)
        {
            foreach (CategoryEntry entry in collection)
            {
                SlotRange range1 = entry.d();
                SlotRange range2 = entry.E();
                if (range1.a(index))
                {
                    return range1;
                }
                if ((range2 != null) && range2.a(index))
                {
                    return range2;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it.
        /// </summary>
        public static void BuildEntries(LayoutItem item, Pdo2 pdo, List<LayoutEntry> entries)
        {
            LayoutEntry current = null;
            PdoEntry2 previous = null;
            string currentKey = null;
            foreach (PdoEntry2 pdoEntry in ((EcPdoBase)pdo).A())
            {
                // Entries with an empty b() fall back to a fixed table string as their grouping
                // key.
                string key = string.IsNullOrEmpty(pdoEntry.b()) ? StringTable.GetString1525() : pdoEntry.b();
                string text = string.Format(StringTable.GetString1526(), item.b().L(), pdo.i(), key);
                if (pdoEntry.C() != null)
                {
                    text = pdoEntry.C();
                }
                // An entry joins the open run when its key and H() match. Because previous is not moved
                // on a merge, each H() is compared with the entry that started the run. For
                // example, two entries with the same H() and sizes 8 and 8 give one entry with
                // Amount 16.
                if ((current != null) && (currentKey != null) && !string.IsNullOrEmpty(pdoEntry.H()) && ((currentKey == pdoEntry.b()) || (currentKey == pdoEntry.H())) && (pdoEntry.H() == previous.H()))
                {
                    if (pdoEntry.H() == previous.H())
                    {
                        current.Amount = current.Amount + pdoEntry.e();
                    }
                }
                else if ((pdoEntry.d() != 0) && ((pdoEntry.b() != null) || (pdoEntry.dmz() != null)))
                {
                    LayoutEntry layoutEntry = new LayoutEntry();
                    layoutEntry.Text = text;
                    layoutEntry.Source = pdoEntry.F();
                    layoutEntry.Label = pdoEntry.dmz();
                    layoutEntry.Amount = pdoEntry.e();
                    layoutEntry.Weight = pdoEntry.BitOffset;
                    current = layoutEntry;
                    previous = pdoEntry;
                    currentKey = key;
                    entries.Add(current);
                }
                else
                {
                    // An entry that can neither merge nor start a run closes the open run, so
                    // later matching entries start a new one.
                    current = null;
                    previous = null;
                    currentKey = null;
                }
            }
        }

        public class LayoutEntry
        {
            public string Text { get; set; }

            public uint Amount { get; set; }

            public string Source { get; set; }

            public string Label { get; set; }

            public uint Weight { get; set; }

            /// <summary>The entry's name, the same as Text.</summary>
            public string Name
            {
                get { return Text; }
                set { Text = value; }
            }

            /// <summary>The data type name, the same as Source (BuildEntries puts the entry name in Label).</summary>
            public string DataType
            {
                get { return Source; }
                set { Source = value; }
            }

            /// <summary>Size in bits, the same as Amount.</summary>
            public uint BitSize
            {
                get { return Amount; }
                set { Amount = value; }
            }

            /// <summary>Bit offset in the image, the same as Weight.</summary>
            public uint BitOffset
            {
                get { return Weight; }
                set { Weight = value; }
            }

            public string GetName()
            {
                return Text;
            }

            public uint GetLength()
            {
                return Amount;
            }

            public uint GetOffset()
            {
                return Weight;
            }
        }
    }
}
