namespace SolreDor
{
    /// <summary>
    /// Represents an enum definition constant, which is a combination of a name and a enum value
    /// </summary>
    public class SyvoLioCoeOdEnumConstant
    {
        /// <summary>
        /// Gets or sets the alias name of the constant
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the enum value
        /// </summary>
        public int Value { get; set; }

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }
    }
}
