/*
 * Hashes a string with SHA-256 over its UTF-8 bytes and returns the digest as 64 lowercase hex
 * characters; StackTraceUtil uses it to fingerprint stack text.
 */
using System.Security.Cryptography;
using System.Text;

namespace ApmDataCollection
{
    public static class ApmDataHelper
    {
        public static string ComputeSha256Hash(string rawData)
        {
            // Null, empty or whitespace-only input yields an empty string rather than a hash.
            if (string.IsNullOrWhiteSpace(rawData))
            {
                return string.Empty;
            }

            using (SHA256 sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Convert byte array to a string   
                StringBuilder builder = new StringBuilder();
                foreach (var item in bytes)
                {
                    // "x2" pads each byte to two lowercase digits, e.g. 10 becomes "0a".
                    builder.Append(item.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
