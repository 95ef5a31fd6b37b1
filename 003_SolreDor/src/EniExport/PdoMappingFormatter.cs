using App.Configuration;
using SolreDor.Xml.Eni;

namespace EniExport
{
    /// <summary>
    /// Text of a command state in the process data report: the state name of the ENI file.
    /// </summary>
    internal static class PdoMappingFormatter
    {
        public static string Format(PdoMapping state)
        {
            return SyvoLioCyclicCommand.GetStateName((SyvoLioStateType)state);
        }
    }
}
