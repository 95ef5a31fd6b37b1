/*
 * Names of the EtherCAT commands of cyclic commands, as the frame comments show them.
 */
using App.Configuration;
using SolreDor.Xml.Eni;

namespace App.Layout
{
    internal static class CodeSetNames
    {
        /// <summary>The mnemonic of the command, e.g. LRW for code 12.</summary>
        public static string GetName(CodeSetFour command)
        {
            // The command type names are the mnemonics with an "E" in front (ELrw -> LRW).
            return ((SyvoLioCommandType)command).ToString().Substring(1).ToUpperInvariant();
        }
    }
}
