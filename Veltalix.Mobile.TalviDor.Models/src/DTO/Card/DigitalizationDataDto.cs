/*
 * Holds the three string parts of an encrypted digitalization payload: authentication data,
 * encrypted data and an ephemeral public key.
 */
using Newtonsoft.Json;

namespace Veltalix.Mobile.TalviDor.Models.DTO.Card
{
    public class DigitalizationDataDto
    {
        [JsonProperty("authentication_data")]
        public string AuthenticationData { get; set; }

        [JsonProperty("encrypted_data")]
        public string EncryptedData { get; set; }

        [JsonProperty("ephemeral_public_key")]
        public string EphemeralPublicKey { get; set; }
    }
}
