using System.Collections.Generic;
using System.Linq;
using App.Configuration;
using App.Layout;
using App.Options;

namespace EniExport
{
    /// <summary>
    /// One sync unit of the process image as built by PdoMapper.BuildMappings: the anchor settings
    /// of the unit, its number, the EntryRefs assigned to it and the category entries the layout
    /// pass builds from them.
    /// </summary>
    internal class FrameGroup
    {
        public FrameGroup()
        {
            Links = new List<EntryRef>();
            Records = new List<CategoryEntry>();
        }

        public DcConfig Anchor { get; set; }
        public uint Key { get; set; }
        public List<EntryRef> Links { get; set; }
        public List<CategoryEntry> Records { get; set; }

        /// <summary>
        /// The slaves owning the linked entries, each once, in link order.
        /// </summary>
        public IEnumerable<LayoutItem> Tags
        {
            get { return Links.Select(x => x.get_Parent().GetSlaveConfiguration()).Distinct(); }
        }

        /// <summary>
        /// Fixed byte offset of the unit for one direction (Ascending = inputs,
        /// Descending = outputs), or null when the anchor gives none.
        /// </summary>
        public uint? LookupKey(SortOrder direction)
        {
            return direction == SortOrder.Ascending ? Anchor.InputOffset : Anchor.OutputOffset;
        }
    }
}
