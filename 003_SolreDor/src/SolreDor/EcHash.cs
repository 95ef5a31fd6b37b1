using System.Security.Cryptography;
using System.Text;

namespace SolreDor
{
    /// <summary>
    /// SHA-256 hashes, used to tell whether the ESI files behind the cache changed.
    /// </summary>
    internal static class EcHash
    {
        public static byte[] Compute(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(data ?? new byte[0]);
            }
        }

        /// <summary>Hash of the UTF-8 bytes of the text, as a string of hex digits.</summary>
        public static string Compute(string text)
        {
            byte[] hash = Compute(Encoding.UTF8.GetBytes(text ?? string.Empty));
            var sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }
}
