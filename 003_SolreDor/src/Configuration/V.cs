using EniExport;

namespace Configuration
{
    /// <summary>
    /// Last step of the init command generation of a slave: applies the slave's init command
    /// patches (added or removed commands of the configuration) to the generated commands and to
    /// the mailbox protocol commands.
    /// </summary>
    internal class V
    {
        private readonly SlaveInitPatcher patcher;

        public V(InitCommandBuilder builder)
        {
            this.patcher = new SlaveInitPatcher(builder);
        }

        public void A()
        {
            this.patcher.ApplyPatches();
        }
    }
}
