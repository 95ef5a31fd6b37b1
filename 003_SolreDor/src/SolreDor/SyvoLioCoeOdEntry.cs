using System;

namespace SolreDor
{
    /// <summary>
    /// Represents an OD-Object entry inside the cyclic data sets
    /// </summary>
    public class SyvoLioCoeOdEntry
    {
        /// <summary>
        /// Gets or sets the object entry sub index within the object
        /// </summary>
        public uint SubIndex { get; set; }

        /// <summary>
        /// Gets or sets the object entry name, can be empty or null if the string name can not be retrieved
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the support-data type, used for PDO mapping
        /// </summary>
        public uint CoEDataTypeIdx { get; set; }

        /// <summary>
        /// Gets or sets the possible enum values of the entry if available, otherwise null
        /// </summary>
        public SyvoLioCoeOdEnumDtor CoeOdEnumDescription { get; set; }

        /// <summary>
        /// Gets or sets the bit size of the object or the whole record, 0 if no object data is available at the slave (no size setting found)
        /// </summary>
        public uint BitSize { get; set; }

        /// <summary>
        /// Gets the entry value
        /// </summary>
        public SyvoLioCoeOdValue Value { get; protected set; }

        /// <summary>
        /// Gets the entry min value
        /// </summary>
        public SyvoLioCoeOdValue MinValue { get; protected set; }

        /// <summary>
        /// Gets the entry max value
        /// </summary>
        public SyvoLioCoeOdValue MaxValue { get; protected set; }

        /// <summary>
        /// Gets or sets the engineered data unit information, can be null (not set in slave object dictionary)
        /// </summary>
        public uint? Unit { get; set; }

        /// <summary>
        /// Gets the entry flags
        /// </summary>
        public SyvoLioCoeOdFlags Flags { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SyvoLioCoeOdEntry"/> class.
        /// </summary>
        public SyvoLioCoeOdEntry()
        {
            Value = new SyvoLioCoeOdValue();
            MinValue = new SyvoLioCoeOdValue();
            MaxValue = new SyvoLioCoeOdValue();
            Flags = new SyvoLioCoeOdFlags();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Updates the existing entry EcEntry by information from the slave, all objects must exist in the slave already
        /// </summary>
        /// <returns>True if successful, otherwise false</returns>
        public virtual bool UpdateEntryFromSlave()
        {
            return false;
        }

        /// <summary>
        /// Updates the entry stored in the master by the informaion the user wrote into the OD-object
        /// </summary>
        /// <param name="errorCode">The error code for the failed reason if an error occured</param>
        /// <param name="errorText">The error text for the failed reason if an error occured</param>
        /// <returns>True if we have successfully updated the slave configuration, otherwise false with the errorCode and errorText containing the reason</returns>
        public virtual bool UpdateEntryToSlave(out uint errorCode, out string errorText)
        {
            errorCode = 0;
            errorText = string.Empty;
            return false;
        }

        /// <summary>
        /// Converts a byte array, Unicode or ASCII dependant on the flag, in to a string, can handle also zero terminated strings (stops at \0) as it come from EC-Master
        /// </summary>
        /// <param name="text">The byte array holding the text</param>
        /// <param name="isUnicode">true if the byte-stream is unicode, otherwise it is assumed to be ASCII</param>
        /// <returns>The converted string, empty if no text is given</returns>
        public virtual string ConvertMasterString(byte[] text, bool isUnicode)
        {
            if (null == text || text.Length == 0)
            {
                return string.Empty;
            }

            if (isUnicode)
            {
                var fromEncoding = System.Text.Encoding.Unicode;
                var toEncoding = System.Text.Encoding.UTF8;
                text = System.Text.Encoding.Convert(fromEncoding, toEncoding, text);
            }

            var ascii = new System.Text.ASCIIEncoding();

            string result = isUnicode ? System.Text.Encoding.UTF8.GetString(text) : ascii.GetString(text);

            // cut the string at the zero termination
            if (result.IndexOf('\0') != -1)
            {
                result = result.Substring(0, result.IndexOf('\0'));
            }

            return result;
        }
    }
}
