using System;
using App.Layout;
using App.Strings;
using SyvoLioInitDefinitions;

namespace SolreDor
{
    /// <summary>
    /// Converts the port a slave hangs on at its predecessor (A..D, kept as Low, Normal, High and
    /// Critical) to and from the port letter used in configuration files.
    /// </summary>
    internal static class ModeExtensions
    {
        /// <summary>
        /// Returns the port given by <paramref name="label"/>; an unknown label keeps
        /// <paramref name="current"/>.
        /// </summary>
        public static PriorityLevel FromLabel(PriorityLevel current, string label)
        {
            if (label == StringTable.PortNameA())
            {
                return PriorityLevel.Low;
            }
            if (label == StringTable.PortNameB())
            {
                return PriorityLevel.Normal;
            }
            if (label == StringTable.PortNameC())
            {
                return PriorityLevel.High;
            }
            if (label == StringTable.PortNameD())
            {
                return PriorityLevel.Critical;
            }
            return current;
        }

        /// <summary>
        /// Returns the port letter of <paramref name="port"/>, or an empty string when no port is
        /// set.
        /// </summary>
        public static string ToLabel(PriorityLevel port)
        {
            switch (port)
            {
                case PriorityLevel.Low:
                    return StringTable.PortNameA();
                case PriorityLevel.Normal:
                    return StringTable.PortNameB();
                case PriorityLevel.High:
                    return StringTable.PortNameC();
                case PriorityLevel.Critical:
                    return StringTable.PortNameD();
                default:
                    return string.Empty;
            }
        }
    }
}
