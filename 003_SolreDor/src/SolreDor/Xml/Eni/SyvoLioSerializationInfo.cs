namespace SolreDor.Xml.Eni
{
    /// <summary>
    /// State handed to every element while the ENI document is written.
    /// </summary>
    public class SyvoLioSerializationInfo
    {
        /// <summary>
        /// The document being written; elements read its compatibility switches.
        /// </summary>
        public SyvoLioFile EniFile { get; set; }
    }
}
