using System.Linq;
using App.Layout;
using App.Options;

namespace Configuration
{
    /// <summary>
    /// An alias variable of a slave placed in the process image: its definition, its full name
    /// (slave, PDO and alias name) and its bit offset in the process image.
    /// </summary>
    internal class SlotCandidate
    {
        /// <summary>The alias variable as the slave's configuration defines it.</summary>
        public AliasVariableSource Definition { get; set; }

        /// <summary>Full name: slave name, PDO name and alias name, separated by dots.</summary>
        public string Name { get; set; }

        /// <summary>Bit offset in the process image: the entry's bit offset plus the alias offset.</summary>
        public uint Offset { get; set; }

        public AliasVariableSource A()
        {
            return Definition;
        }

        public string a()
        {
            return Name;
        }

        public uint B()
        {
            return Offset;
        }

        /// <summary>
        /// Rebuilds the builder's list from the alias variables of its slave. An alias is placed
        /// when the laid-out PDOs of the slave contain its PDO (same index and direction) and
        /// that PDO its entry (same index and subindex); other aliases are left out.
        /// </summary>
        public static void A(InitCommandBuilder builder)
        {
            builder.PdoEntries().Clear();
            if (builder.A() == null || builder.A().b().Records() == null || builder.SlaveSettings() == null)
            {
                return;
            }

            string slaveName = builder.A().b().DisplayName();
            foreach (AliasVariableSource alias in builder.A().b().Records())
            {
                SortOrder direction = alias.IsInput ? SortOrder.Ascending : SortOrder.Descending;
                Pdo2 pdo = builder.SlaveSettings().Pdos
                    .FirstOrDefault(candidate => candidate.PdoIndex == alias.PdoIndex && candidate.Direction == direction);
                if (pdo == null)
                {
                    continue;
                }

                PdoEntry2 entry = pdo.Entries
                    .FirstOrDefault(candidate => candidate.Width == alias.PdoEntryIndex && (candidate.MaxSize ?? 0u) == alias.PdoEntrySubIndex);
                if (entry == null)
                {
                    continue;
                }

                SlotCandidate slot = new SlotCandidate();
                slot.Definition = alias;
                slot.Name = string.Join(".", slaveName, pdo.Name, alias.Name);
                slot.Offset = entry.BitOffset + alias.C();
                builder.PdoEntries().Add(slot);
            }
        }
    }
}
