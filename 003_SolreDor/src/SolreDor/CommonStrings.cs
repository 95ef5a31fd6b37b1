namespace SolreDor
{
    /// <summary>
    /// Texts shared by the ESI manager.
    /// </summary>
    internal static class CommonStrings
    {
        /// <summary>Report of a missing ESI engine argument.</summary>
        public const string EcEsiParser = "ESI parser: no engine given";

        /// <summary>Report of a missing device description argument.</summary>
        public const string DeviceDescription = "Device description: no name given";

        /// <summary>Port name, port type and connectors of a slave port: {0} ({1}) {2}.</summary>
        public const string EcEsiManager_SlvInfoFormat = "{0} ({1}) {2}";
    }
}
