namespace EniExport
{
    /// <summary>
    /// Messages of the builder configuration export.
    /// </summary>
    internal static class EcDbcStatements
    {
        public const string msgAntyOPanic = "The device must not be null.";
    }
}
