namespace SolreDor.Xml.Esi {
    using System.Xml.XPath;
    using EniExport;
    using System.IO;
    using System;

    /// <summary>
    /// Encapsulates an EDS file
    /// </summary>
    public class EcEsiEdsFile {

        /// <summary>
        /// Parses the specified bytes.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="edsContent">Content of the eds.</param>
        /// <param name="edsErrMsg">The eds err MSG.</param>
        /// <returns></returns>
        public static bool Parse(byte[] bytes, out EcEsiInfoOd edsContent, out string edsErrMsg)
        {
            edsContent = null;
            edsErrMsg = null;

            try {
                EdsParser parser = new EdsParser(EdsReader.FromStream(new MemoryStream(bytes)));
                edsContent = parser.Build();
                return true;
            } catch (Exception ex) {
                DraneZa.Logger.LogManager.GlobalLogger.LogException("Could not parse EDS file", ex);
                edsErrMsg = string.Format("Could not parse EDS file: {0}", ex.Message);
            }
            return false;
        }
    }
}
