/*
 * The process data of one slave as the layout post-processing looks at it: its PDOs (outputs,
 * then inputs), its sync units and the category entries the current layout made for it.
 */
using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using Configuration;

namespace App.Options
{
    internal class SlaveProcessData
    {
        private readonly SlaveInfo slave;

        public SlaveProcessData(SlaveInfo slave)
        {
            this.slave = slave;
        }

        /// <summary>All PDOs of the slave: the outputs (RxPdo), then the inputs (TxPdo).</summary>
        public IEnumerable<Pdo2> GetPdos()
        {
            IEnumerable<Pdo2> outputs = this.slave.GetOutputPdos() ?? new List<Pdo2>();
            IEnumerable<Pdo2> inputs = this.slave.GetInputPdos() ?? new List<Pdo2>();
            return outputs.Concat(inputs);
        }

        /// <summary>All PDOs of the slave, the same as GetPdos.</summary>
        public IEnumerable<Pdo2> B()
        {
            return this.GetPdos();
        }

        /// <summary>The sync units of the slave.</summary>
        public List<EntryRef> GetEntryRefs()
        {
            return this.slave.GetMailboxes() ?? new List<EntryRef>();
        }

        /// <summary>The category entries the current layout made for the slave.</summary>
        public List<CategoryEntry> GetCategories()
        {
            LayoutItem item = this.slave.GetSlaveConfiguration();
            return item.C().C().Categories.Where(entry => entry.Item == item).ToList();
        }
    }
}
