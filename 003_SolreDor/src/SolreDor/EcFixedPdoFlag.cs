namespace SolreDor
{
    /// <summary>
    /// Flags of an <see cref="EcFixedPdo"/>.
    /// </summary>
    internal enum EcFixedPdoFlag
    {
        Default
    }
}
