namespace SolreDor
{
    /// <summary>
    /// Error message texts.
    /// </summary>
    internal static class Error
    {
        public const string EC_ERR_MSG_015 = "list";
    }
}
