using Veltalix.Mobile.TalviDor.Models.DTO.User;
using Newtonsoft.Json;
using System;
using System.Text;

namespace Veltalix.Mobile.TalviDor.Services.Login
{
    // https://auth0.com/docs/quickstart/backend/aspnet-core-webapi/01-authorization
    public static class JwtTokenExtensions
    {
        /// <summary>
        /// Turns base64url back into standard base64: swaps the two URL-safe characters and
        /// restores padding. For example, a length of 22 gets "==" to reach 24.
        /// </summary>
        private static byte[] Base64UrlDecode(string input)
        {
            var output = input;
            output = output.Replace('-', '+'); // 62nd char of encoding
            output = output.Replace('_', '/'); // 63rd char of encoding
            switch (output.Length % 4) // Pad with trailing '='s
            {
                case 0: break; // No pad chars in this case
                case 2: output += "=="; break; // Two pad chars
                case 3: output += "="; break; // One pad char
                // A remainder of 1 can never come from base64 encoding, so such input is rejected.
                default: throw new ArgumentNullException(nameof(input)); // Do not know how to pad this input, might not be base64
            }
            return Convert.FromBase64String(output); // Standard base64 decoder
        }

        /// <summary>
        /// Reads the payload segment only, without checking the signature; a token without a dot
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static string DecodeUsernameFromJwtToken(this string token)
        {
            var part = token.Split('.')[1]; // part with user name is second one
            var decodedPart = Base64UrlDecode(part);
            var jwtPartsAsJson = Encoding.UTF8.GetString(decodedPart, 0, decodedPart.Length);

            return JsonConvert.DeserializeObject<JwtToken>(jwtPartsAsJson).Username;
        }

        public static long DecodeExpiresAtFromJwtToken(this string token)
        {
            var part = token.Split('.')[1]; // part with user name is second one
            var decodedPart = Base64UrlDecode(part);
            var jwtPartsAsJson = Encoding.UTF8.GetString(decodedPart, 0, decodedPart.Length);

            return JsonConvert.DeserializeObject<JwtToken>(jwtPartsAsJson).ExpiresAt;
        }
    }
}
