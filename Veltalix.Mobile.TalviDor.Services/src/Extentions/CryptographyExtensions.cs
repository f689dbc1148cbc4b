using Veltalix.Mobile.TalviDor.Models;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Veltalix.Mobile.TalviDor.Services.Extentions
{
    /// <summary>
    /// Uses the unpadded base64url form needed for code verifiers and challenges in the PKCE flow.
    /// </summary>
    public static class CryptographyExtensions
    {
        /// <summary>
        /// Converts the given bytes into Base 64 format.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        public static string ToBase64(this byte[] bytes)
        {
            // https://stackoverflow.com/questions/7124814/c-porting-google-dart-function-for-base64-encoding
            return Convert.ToBase64String(bytes)
                .Split('=')[0]
                .Replace('+', '-')
                .Replace('/', '_');
        }

        /// <summary>
        /// Creates the code challenge from the given code.
        /// </summary>
        /// <param name="codeVerifier">The code verifier.</param>
        /// <exception cref="ArgumentNullException"> codeVerifier.</exception>
        public static string CreateCodeChallenge(string codeVerifier)
        {
            // The challenge is the SHA-256 of the ASCII verifier, so it is always 43 characters
            // long.
            using var sha256 = SHA256.Create();

            return sha256
                .ComputeHash(Encoding.ASCII.GetBytes(codeVerifier))
                .ToBase64();
        }

        /// <summary>
        /// Generates the code verifier.
        /// </summary>
        public static string GenerateCodeVerifier()
        {
            using var rng = RandomNumberGenerator.Create();
            // 64 random bytes encode to 86 base64url characters, which is within the 43 to 128
            // length range allowed for a code verifier.
            var bytes = new byte[64];
            rng.GetBytes(bytes);

            return bytes.ToBase64();
        }

        /// <summary>
        /// This is standard padded base64, not the URL-safe form.
        /// </summary>
        public static string DeviceBase64Encode(string device)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(device));
        }
    }
}
