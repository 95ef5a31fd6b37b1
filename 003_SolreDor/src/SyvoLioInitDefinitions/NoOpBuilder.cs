/*
 * Gives a slave a BuildCommands that builds nothing; only the base constructor runs.
 */
using App.Configuration;

namespace SyvoLioInitDefinitions
{
    internal class NoOpBuilder : FoeBase
    {
        public NoOpBuilder(LayoutItem slave) : base(slave)
        {
        }

        public override void BuildCommands()
        {
        }
    }
}
