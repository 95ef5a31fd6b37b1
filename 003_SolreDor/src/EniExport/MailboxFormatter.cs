using App.Configuration;
using App.Layout;

namespace EniExport
{
    /// <summary>
    /// Text of the EtherCAT command of a cyclic command in the process data report, e.g. LRW.
    /// </summary>
    internal static class MailboxFormatter
    {
        public static string Format(CodeSetFour command)
        {
            return CodeSetNames.GetName(command);
        }
    }
}
