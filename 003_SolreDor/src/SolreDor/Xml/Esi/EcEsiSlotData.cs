namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// The module assigned to a slot entry and the name the user gave it.
    /// </summary>
    public class EcEsiSlotData
    {
        public EcEsiMdpModuleEntry ModuleEntry { get; set; }

        public string Name { get; set; }
    }
}
