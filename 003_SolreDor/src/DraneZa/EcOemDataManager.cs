using System;
using System.Collections.Generic;
using System.Globalization;

namespace DraneZa
{
    /// <summary>
    /// Key/value store of the OEM data (company, vendor id, serial texts...) shown in generated
    /// files. A key that was never set reads as an empty text.
    /// </summary>
    internal class EcOemDataManager
    {
        private static readonly EcOemDataManager instance = new EcOemDataManager();

        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static EcOemDataManager Instance
        {
            get { return instance; }
        }

        public string this[string key]
        {
            get { return Get(key); }
        }

        public string Get(string key)
        {
            if (key == null)
            {
                return String.Empty;
            }
            lock (values)
            {
                string value;
                return values.TryGetValue(key, out value) && value != null ? value : String.Empty;
            }
        }

        /// <summary>
        /// The value as a number (decimal, or hex with the prefix "0x" or "#x"); 0 if the key is
        /// not set or the value is no number.
        /// </summary>
        public int GetAsInt(string key)
        {
            string value = Get(key).Trim();
            int result;
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) || value.StartsWith("#x", StringComparison.OrdinalIgnoreCase))
            {
                return Int32.TryParse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result) ? result : 0;
            }
            return Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public void Set(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            lock (values)
            {
                values[key] = value;
            }
        }
    }
}
