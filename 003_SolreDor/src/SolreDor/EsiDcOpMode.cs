using App.Configuration;
using Configuration;

namespace SolreDor
{
    /// <summary>
    /// A distributed clock operation mode that the program adds to the modes of a slave's
    /// description, such as the free-run mode of <see cref="SyvoLioSlaveDcV1"/>. It belongs to the
    /// distributed clock settings it was created for.
    /// </summary>
    internal class EsiDcOpMode : DcOpModeRecord
    {
        /// <summary>
        /// The distributed clock settings the mode belongs to.
        /// </summary>
        public DcConfiguration Dc { get; private set; }

        public EsiDcOpMode(DcConfiguration dc)
        {
            Dc = dc;
        }

        public void SetName(string name)
        {
            A(name);
        }

        public void SetDescription(string description)
        {
            a(description);
        }
    }
}
