namespace SolreDor.Xml.Esi
{
    using System.Xml;
    using System.Xml.XPath;

    /// <summary>
    /// This object models the properties of the element
    /// ProfileChannel/ChannelInfo.
    /// </summary>
    /// <remarks>
    /// It represents the list of profiles which are supported by an ESI profile.
    /// </remarks>
    public class EcEsiInfoProfileChannelInfo
    {
        public EcEsiInfoProfileNo ProfileNo { get; set; }

        public int? AddInfo { get; set; }

        public EcEsiText DisplayName { get; set; }
    }
}
