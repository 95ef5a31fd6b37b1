/*
 * Maps DisplayMode values to display strings taken from StringTable and back again. Detailed and
 * Summary each have their own string, and every other value shares a third string.
 */
using App.Strings;

namespace App.Options
{
    internal static class SyncModeExtensions
    {
        public static string ToModeName(this DisplayMode mode)
        {
            switch (mode)
            {
                case DisplayMode.Detailed:
                    return StringTable.ResolveString1209();
                case DisplayMode.Summary:
                    return StringTable.ResolveString1210();
                default:
                    return StringTable.ResolveString1211();
            }
        }

        /// <summary>
        /// The result depends only on name, not on the receiver. Any name matching neither of the
        /// two strings, including null, yields Compact.
        /// </summary>
        public static DisplayMode ParseMode(this DisplayMode mode, string name)
        {
            if (name == StringTable.ResolveString1209())
            {
                return DisplayMode.Detailed;
            }
            if (name == StringTable.ResolveString1210())
            {
                return DisplayMode.Summary;
            }
            return DisplayMode.Compact;
        }
    }
}
