/*
 * Hashes a string's UTF-8 bytes with SHA-256 and returns lowercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Veltalix.Mobile.TalviDor.Services.Extentions
{
    public static class HashExtensions
    {
        public static string ComputeSha256Hash(this string rawData)
        {
            // Create a SHA256   
            using var sha256Hash = SHA256.Create();

            // ComputeHash - returns byte array
            var bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData));

            // Convert byte array to a string   
            var builder = new StringBuilder();
            // Each byte becomes two hex digits, so the 32-byte digest always yields a 64-character
            // string.
            for (var i = 0; i < bytes.Length; i++)
            {
                builder.Append(bytes[i].ToString("x2"));
            }

            return builder.ToString();
        }
    }
}
