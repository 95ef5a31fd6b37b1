namespace SolreDor.Xml.Esi
{
    internal static class Consts
    {
        public const string cstSuppressMessageJustificationImageData = "The image data is the file format's byte array.";
    }
}
