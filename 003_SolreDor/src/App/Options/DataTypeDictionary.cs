/*
 * Sorted map from type name to data type, so enumeration runs in key order.
 */
namespace App.Options {
    using System.Collections.Generic;
    using App.Strings;

    class DataTypeDictionary :
        SortedDictionary<string, DataTypeBase>
    {
        public DataTypeDictionary()
        {
        }

        /// <summary>
        /// Private, so copies go through Create. The base copy takes the key/value pairs; the
        /// values still refer to the same DataTypeBase objects.
        /// </summary>
        DataTypeDictionary(DataTypeDictionary other)
            : base(other)
        {
        }

        public static DataTypeDictionary Create(DataTypeDictionary other)
        {
            // When AssertArgument returns true for a null source, Create returns null rather than
            // throwing.
            if (DraneZa.Logger.InternalError.AssertArgument(other != null, StringTable.GetString1541()))
                return null;

            return new DataTypeDictionary(other);
        }
    }
}
