namespace SolreDor.Xml.Esi
{
    /// <summary>
    /// A value of a CoE object dictionary entry: its data type and its bytes (little endian).
    /// </summary>
    public class EcEsiCoeOdValue
    {
        public byte[] RawValue { get; set; }
        public EcEsiCoeOdDataType Type { get; set; }
    }
}
