/*
 * Holds the data used to check one command: request and response byte arrays, an optional timeout,
 * a validation kind and an optional enabled flag. These are reached through plain get/set method
 * pairs with no checks.
 */
using SolreDor.Xml.Eni;

namespace App.Options
{
    /// <summary>
    /// Both arrays are stored and returned by reference, so a caller editing a returned array
    /// changes this object's data. For Timeout and Enabled, null means unset, which is distinct
    /// from 0 or false.
    /// </summary>
    internal class CommandData
    {
        public byte[] get_RequestBytes()
        {
            return this.requestBytes;
        }

        public void set_RequestBytes(byte[] value)
        {
            this.requestBytes = value;
        }

        public byte[] get_ResponseBytes()
        {
            return this.responseBytes;
        }

        public void set_ResponseBytes(byte[] value)
        {
            this.responseBytes = value;
        }

        public uint? get_Timeout()
        {
            return this.timeout;
        }

        public void set_Timeout(uint? value)
        {
            this.timeout = value;
        }

        public SyvoLioValidateType get_ValidateType()
        {
            return this.validateType;
        }

        public void set_ValidateType(SyvoLioValidateType value)
        {
            this.validateType = value;
        }

        public bool? get_Enabled()
        {
            return this.enabled;
        }

        public void set_Enabled(bool? value)
        {
            this.enabled = value;
        }

        // The validation under the names of the ENI Validate element (Data, DataMask) and the
        // short setters of the init command builder: A(byte[]) the expected data, a(byte[]) the
        // mask, A(uint?) the timeout and A(SyvoLioValidateType) the comparison.

        public byte[] Data
        {
            get { return this.requestBytes; }
            set { this.requestBytes = value; }
        }

        public byte[] DataMask
        {
            get { return this.responseBytes; }
            set { this.responseBytes = value; }
        }

        public void A(byte[] value)
        {
            this.requestBytes = value;
        }

        public void a(byte[] value)
        {
            this.responseBytes = value;
        }

        public void A(uint? value)
        {
            this.timeout = value;
        }

        public void A(SyvoLioValidateType value)
        {
            this.validateType = value;
        }

        private byte[] requestBytes;

        private byte[] responseBytes;

        private uint? timeout;

        private SyvoLioValidateType validateType;

        private bool? enabled;
    }
}
