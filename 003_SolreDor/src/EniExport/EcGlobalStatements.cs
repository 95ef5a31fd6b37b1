namespace EniExport
{
    /// <summary>
    /// Names shared by the configuration files, and the parts of the slave comment.
    /// </summary>
    internal static class EcGlobalStatements
    {
        public const string AIndex = "Index";
        public const string ASubIndex = "SubIndex";
        public const string ABitLen = "BitLen";
        public const string AIdn = "IDN";
        public const string ATransition = "Transition";

        /// <summary>
        /// Type name of an input module of a gateway slot.
        /// </summary>
        public const string SInput = "In";

        public const string CDevCommentAddr = " Station address ";
        public const string CDevCommentType = ", type ";
        public const string CDevCommentEnd = " ";
    }
}
