using System;
using System.Globalization;

namespace SolreDor.Source.Utils
{
    internal static class EcErrorHandling
    {
        /// <summary>
        /// Fills the placeholders of a resource text. A text that does not fit its arguments is
        /// returned with the arguments appended, so a report is never lost.
        /// </summary>
        public static string FormatResString(string resString, params object[] args)
        {
            if (resString == null)
            {
                return args == null ? String.Empty : String.Join(" ", args);
            }
            try
            {
                return String.Format(CultureInfo.InvariantCulture, resString, args ?? new object[0]);
            }
            catch (FormatException)
            {
                return args == null ? resString : resString + " " + String.Join(" ", args);
            }
        }
    }
}
