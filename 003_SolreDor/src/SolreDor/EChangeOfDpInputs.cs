namespace SolreDor
{
    /// <summary>
    /// Handling of a change of the DP input data of a PROFIBUS slave.
    /// </summary>
    internal enum EChangeOfDpInputs
    {
        EDoNotChange, EEnablesZero
    }
}
