using App.Configuration;
using SolreDor.Xml.Eni;

namespace EniExport
{
    /// <summary>
    /// Text of the EtherCAT command of a cyclic command in the process data report, e.g. LRW.
    /// </summary>
    internal static class MailboxFormatter
    {
        public static string Format(CodeSetFour command)
        {
            // The command enum names carry an "E" in front of the mnemonic (ELrw -> LRW).
            return ((SyvoLioCommandType)command).ToString().Substring(1).ToUpperInvariant();
        }
    }
}
