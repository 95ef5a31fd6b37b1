using SolreDor;

namespace EniExport
{
    /// <summary>
    /// Names of the device DC modes in the builder configuration XML.
    /// </summary>
    internal static class DcModeConverter
    {
        public static string ConvertDcMode(SyvoLioDevice.SettingsDcMode mode)
        {
            switch (mode)
            {
                case SyvoLioDevice.SettingsDcMode.EDcModeBusShift:
                    return "BusShift";
                case SyvoLioDevice.SettingsDcMode.EDcModeExternalSync:
                    return "ExternalSync";
                case SyvoLioDevice.SettingsDcMode.EDcModeMasterShift:
                default:
                    return "MasterShift";
            }
        }
    }
}
