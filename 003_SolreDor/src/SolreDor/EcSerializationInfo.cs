using App.Configuration;

namespace SolreDor
{
    /// <summary>
    /// Serialization context of the configuration side: the device and slave configuration an
    /// ESI/ENI element is read for, the source file and the language. Parse errors are reported
    /// to the engine of the device configuration.
    /// </summary>
    internal class EcSerializationInfo : IEcSerializationInfo
    {
        /// <summary>Kind of the XML source.</summary>
        public enum EFileType
        {
            EEsi = 0,
            ECustom = 1,
            EEni = 2,
            EInput = 3
        }

        /// <summary>XML source such as the name of the ESI file.</summary>
        public string CurrentXmlSource { get; set; }

        public LayoutContext DeviceConfiguration { get; set; }

        public EFileType FileType { get; set; }

        /// <summary>Used for IEcSerializationInfo.GetLanguageTag.</summary>
        public string LanguageTag { get; set; }

        public LayoutItem SlaveConfiguration { get; set; }

        public string GetLanguageTag()
        {
            return LanguageTag;
        }

        /// <summary>Type name of the slave from its ESI description, null if there is none.</summary>
        public string GetSlaveType()
        {
            if (SlaveConfiguration != null && SlaveConfiguration.B() != null)
            {
                return SlaveConfiguration.B().Type;
            }
            return null;
        }

        public string GetXmlSource()
        {
            return CurrentXmlSource;
        }

        /// <summary>Reports a parsing error to the engine the configuration belongs to.</summary>
        public void ReportError(string msg, string data)
        {
            LayoutContext device = DeviceConfiguration;
            if (device == null && SlaveConfiguration != null)
            {
                device = SlaveConfiguration.ConfigDevice;
            }
            if (device != null && device.AppInstance != null)
            {
                device.AppInstance.Notify(SolreDorCode.EWrnParsingEsiFileFailed, msg, data);
            }
        }
    }
}
