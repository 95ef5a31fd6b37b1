namespace App.Options
{
    /// <summary>
    /// One property (name and value) of an object dictionary data type of the description.
    /// </summary>
    internal class DataTypeItem
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
