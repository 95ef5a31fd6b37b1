/*
 * Holds serializable proxy settings and turns them into a Uri and an ICredentials. Both builders
 * return null instead of a partial result when their inputs are missing; BuildUri also returns
 * null for an address that cannot be parsed.
 */
using System;
using System.Net;
using App.Strings;

namespace SolreDor
{
    /// <summary>
    /// Class of ProxyData.
    /// </summary>
    [Serializable]
    public class ProxyData
    {
        /// <summary>
        /// Gets or sets the value of mode.
        /// </summary>
        public uint Mode { get; set; }

        /// <summary>
        /// Gets or sets the value of request url.
        /// </summary>
        public string RequestUrl { get; set; }

        /// <summary>
        /// Gets or sets the value of url.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets the value of port.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the value of username.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the value of password.
        /// </summary>
        public string Password { get; set; }

        // Get Url
        internal Uri BuildUri()
        {
            try
            {
                if (string.IsNullOrEmpty(this.Url))
                    return null;

                // A positive Port is combined with Url through the StringTable format; a zero or
                // negative Port leaves Url as given.
                if (this.Port > 0)
                    return new Uri(string.Format(StringTable.Text380(), this.Url, this.Port));

                return new Uri(this.Url);
            }
            catch (Exception)
            {
                // Any failure while building, such as a UriFormatException for a malformed
                // address, gives null.
                return null;
            }
        }

        // Get credential
        internal System.Net.ICredentials BuildCredentials()
        {
            if (string.IsNullOrEmpty(this.Username))
                return null;

            // Credentials are created only when both Username and Password are non-empty;
            // otherwise null means none are supplied.
            if (string.IsNullOrEmpty(this.Password))
                return null;

            return new System.Net.NetworkCredential(this.Username, this.Password);
        }
    }
}
