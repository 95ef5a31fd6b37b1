using System;
using App.Layout;

namespace SolreDor
{
    /// <summary>
    /// Converts a port kind into the letter the ESI physics string uses for it.
    /// </summary>
    internal static class PortKindConverter
    {
        public static char ToPhysicsChar(PortKind kind)
        {
            return kind.StateChar();
        }
    }
}
